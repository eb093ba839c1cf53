/*
 * Declares the contract a survey script uses to work with a running interview, plus the small
 * supporting interfaces, a struct and the enums that contract's signatures use. The central
 * interface addresses questions by an int index and looped content by a string iteration
 * identifier, and answers and topics by indexes inside a question. Through it a script reads and
 * writes stored answers, shows or hides answers, topics and chapters, and overrides displayed
 * texts. It also reaches navigation, attachments, GPS, web requests, languages and child surveys.
 * Several variable stores share the IVariables and IVariablesRO shapes declared below it.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    using Impl;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Questions are passed as int indexes (inQuesIdx), while some members take question IDs
    /// instead (inQuesId, inQuestionID), so a caller has to supply the kind each parameter names.
    /// </summary>
    [HideMe]
    public interface IUserLogicSurveyInterface
    {
        #region Fields

        string CAWIInterviewURL { get; }

        IList<SurveyQuestion> Questions { get; }

        /// <summary>
        /// CompiledScript is typed object and is settable, so a reader has to cast it back to
        /// whatever type was stored. CompiledScriptLock is exposed beside it as a get-only object,
        /// and a C# lock statement can use any such reference as its monitor.
        /// </summary>
        object CompiledScript { get; set; }

        object CompiledScriptLock { get; }

        #endregion Fields

        #region Methods

        void OpenUserSelection(string inTag);
        /// <summary>
        /// Two overloads: this one takes a single message, and the next also takes a fuller error
        /// text alongside the short one.
        /// </summary>
        void ReportScriptError(string inError);
        void ReportScriptError(string inError, string inFullError);
        IULValues GetULValues();
        
        /// <summary>
        /// These mode flags are get-only, so a script can read them but cannot switch the mode it
        /// runs under.
        /// </summary>
        bool IsEmulator { get; }
        bool IsDummyDataGenerator { get; }
        bool IsDebug { get; }
        bool IsReviewer { get; }
        bool IsAutoResolve { get; }
        bool IsManualResolve { get; }

        /// <summary>
        /// Answer setters take the iteration as a string, so the same question index can hold a
        /// separate answer for each iteration of a loop.
        /// </summary>
        void SetSubjectAnswerCatchProp(int inQuesIdx, string inIteration, bool inIsCatchProp);
        void SetSubjectAnswerData(int inQuesIdx, string inData, string inAdditionalText, string inIterationID);
        /// <summary>
        /// SetAnsersVisible applies one visibility value to every answer index in the array.
        /// SetAnserVisible does the same for a single index.
        /// </summary>
        void SetAnsersVisible(int inQuesIdx, int[] inAnsIdx, bool inVisible);
        void SetAnserVisible(int inQuesIdx, int inAnsIdx, bool inVisible);
        bool IsAnswerVisible(int inQuesIdx, int inTopicIdx);
        bool IsAnswerHeader(int inQuesIdx, int inTopicIdx);
        bool AnyAnswerVisible(int inQuesIdx);
        void SetTopicsVisible(int inQuesIdx, int[] inTopicIdx, bool inVisible);
        void SetTopicVisible(int inQuesIdx, int inTopicIdx, bool inVisible);
        bool IsTopicVisible(int inQuesIdx, int inTopicIdx);
        /// <summary>
        /// Grid-style visibility is addressed by a question, topic and answer index triple, which
        /// is separate from the per-answer and per-topic flags above.
        /// </summary>
        void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx, bool inVisible);
        bool IsTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx);
        bool IsTopicHeader(int inQuesIdx, int inTopicIdx);
        bool AnyTopicVisible(int inQuesIdx);
        string GetPageText(ePageType inPage);
        void SetPageText(ePageType inPage, string inText);
        eULQuestionType GetQuestionType(int inQuesIdx);
        eQResponseType GetResponseType(int inQuesIdx);       

        /// <summary>
        /// The containment checks are split by how the answer is stored: choice IDs, multi IDs per
        /// topic, int, decimal, string and value/display pairs. A caller must use the one matching
        /// the question's response type.
        /// </summary>
        bool SubjectAnswerContainsChoiceID(int inQuesIdx, int inChoice, string inIterID);
        bool SubjectAnswerContainsChoiceMultiIDs(int inQuesIdx, int inChoice, string inIterID);
        bool SubjectAnswerContainsChoiceMultiIDs(int inQuesIdx, int inTopicIdx, int inChoice, string inIterID);
        bool SubjectAnswerContainsChoiceNumeric(int inQuesIdx, int inChoice, string inIterID);
        bool SubjectAnswerContainsChoiceDecimal(int inQuesIdx, decimal inChoice, string inIterID);
        bool SubjectAnswerContainsChoiceString(int inQuesIdx, string inChoice, string inIterID);
        bool SubjectAnswerContainsValueDisplay(int inQuesIdx, string inValue, string inIteration);
        /// <summary>
        /// The inCreate flag is passed to every array getter in this family. The jagged int[][]
        /// holds one inner array per topic, which matches the setter overload that replaces a
        /// single topic's int[].
        /// </summary>
        int[][] SubjectAnswerChoicesMultiIDs(int inQuesIdx, string inIterationID, bool inCreate);
        void SetSubjectAnswerChoicesMultiIDs(int inQuesId, int[][] inChoices, string inAdditionalData, string inIterationID);
        void SetSubjectAnswerChoicesMultiIDs(int inQuesId, int inTopicIndex, int[] inChoices, string inAdditionalData, string inIterationID);
        int[] SubjectAnswerChoicesIDs(int inQuesIdx, string inIterationID, bool inCreate);
        void SetSubjectAnswerChoicesIDs(int inQuesId, int[] inChoices, string inAdditionalData, string inIterationID);
        /// <summary>
        /// This overload takes a topic index and a single int for that topic, whereas the overload
        /// above takes an array for the whole answer.
        /// </summary>
        void SetSubjectAnswerChoicesIDs(int inQuesId, int inTopicIndex, int inChoices, string inAdditionalData, string inIterationID);
        int[] SubjectAnswerChoicesNumeric(int inQuesIdx, string inIterationID, bool inCreate);
        void SetSubjectAnswerChoicesNumeric(int inQuesIdx, int[] inChoices, string inIterationID);
        decimal[] SubjectAnswerChoicesDecimal(int inQuesIdx, string inIterationID, bool inCreate);
        void SetSubjectAnswerChoicesDecimal(int inQuesIdx, decimal[] inChoices, string inIterationID);
        String[] SubjectAnswerChoicesString(int inQuesIdx, string inIterationID, bool inCreate);
        void SetSubjectAnswerChoicesString(int inQuesIdx, String[] inChoices, string inIterationID);
        /// <summary>
        /// Value/display answers come back through an out array of ListSourceAnswer rather than
        /// through a return value.
        /// </summary>
        void SubjectAnswerValueDisplay(int inQuesIdx, string inIterationID, out ListSourceAnswer[] outValueDisplays);
        void SetSubjectAnswerValueDisplay(int inQuesIdx, string[] inValues, string inAdditionalData, string inIterationID);
        void AddSubjectAnswerValueDisplay(int inQuesIdx, string inValue, string inDisplay, string inIteration);
        void AddSubjectAnswerValueDisplayOtherSpecify(int inQuesIdx, int inAnswerID, string inOtherSpecify, string inIteration);
        void AddSubjectAnswerValueDisplayOtherSpecify(int inQuesIdx, string inValue, string inDisplay, string inOtherSpecify, string inIteration);
        void SetSubjectAnswerOtherSpecifyTexts(int inQuestionIdx, string inIteration, Dictionary<string, string> inSpecs);
        /// <summary>
        /// The topic index is int? so a caller can pass null for an answer that is not per topic.
        /// The answer is named by a string identifier, and the bool result reports the outcome
        /// while inAllowSet is passed in as a flag.
        /// </summary>
        bool ReplaceSubjectAnswerOtherSpecifyText(int inQuestionIdx, int? inTopicIndex, string inIteration, string inAnswerIdentifier, string inText, bool inAllowSet);
        /// <summary>
        /// Three separate clears: the answered marker only, the whole answer for one iteration, and
        /// one topic's choice within an iteration.
        /// </summary>
        void ClearWasAnswered(int inQuesIdx, string inIterationID);
        void ClearAnswer(int inQuesIdx, string inIterationID);
        void ClearAnswerChoice(int inQuesIdx, int inTopicIndex, string inIterationID);
        /// <summary>
        /// Subject and location data come back as ADO.NET DataRow objects. The three-argument
        /// overload picks a subject row by store ID, sub-store string and a unique user string.
        /// </summary>
        DataRow GetSubjectRow();
        DataRow GetBaseSubjectRow();
        DataRow GetSubjectRow(int inStoreID, string inSubStoreID, string inUserUnique);
        DataRow GetLocationRow();
        DataRow GetLocationRowByID(int inLocationID);
        /// <summary>
        /// These lookups report success through outIsOK instead of through the int they return, so
        /// check outIsOK before using the result. The by-ID variant also reports
        /// outIsOtherSpecifyNumeric.
        /// </summary>
        int GetAnswerIdx(int inQuesIdx, string inAnswerText, out bool outIsOK);
        int GetAnswerIdxByID(int inQuesIdx, int inAnswerID, out bool outIsOK, out bool outIsOtherSpecifyNumeric);
        int GetAnswerIdxByCode(int inQuesIdx, string inAnswerCode, out bool outIsOK);
        int GetAnswerIDByCode(int inQuesIdx, string inAnswerCode, out bool outIsOK);
        string GetAnswerCode(int inQuesIdx, int inAnsIdx);
        string GetAnswerCodeByID(int inQuesIdx, int inAnswerID);
        /// <summary>
        /// inTakeNullIntoAccount is bool?, so a caller may pass null as well as true or false.
        /// WasAnswered and WasAnsweredAnyIteration take the same tri-state argument.
        /// </summary>
        bool IsCodesAnswer(int inQuesIdx, string inIteration, bool? inTakeNullIntoAccount);
        bool IsOtherSpec(int inQuesIdx, int inAnsIdx);
        bool HasOtherSpec(int inQuesIdx);
        /// <summary>
        /// Resets a text for one answer index. ResetAnswerTextProps further down takes the same two
        /// indexes.
        /// </summary>
        void ResetAnswerText(int inQuesIdx, int inAnswerIdx);
        void ResetTopicText(int inQuesIdx, int inTopicIndex);
        /// <summary>
        /// The text getters for answers, topics, questions and chapters share two optional
        /// arguments. inPlainText is bool? and inLanguageID is int?, so null can be passed for
        /// either.
        /// </summary>
        string GetAnswerText(int inQuesIdx, int inAnsIdx, bool? inPlainText, int? inLanguageID);
        /// <summary>
        /// The display-text getters and setters sit beside the text getters. Each Format variant
        /// takes params DVar[], so values can be listed inline, for example
        /// SetQuestionDisplayTextFormat(q, a, b).
        /// </summary>
        string GetAnswerDisplayText(int inQuesIdx, int inAnsIdx);
        void SetAnswerDisplayText(int inQuesIdx, int inAnsIdx, string inText);
        void SetAnswerDisplayTextFormat(int inQuesIdx, int inTopicIdx, params DVar[] inValues);
        void AppendAnswerText(int inQuesIdx, int inAnsIdx, string inText);
        /// <summary>
        /// The question is passed here as an ID together with an iteration value string, and the
        /// bool result reports the outcome of the capture.
        /// </summary>
        bool SnapPicture(bool useFrontCamera, string inLabel, int inQuestionID, string inIterationValue);
        string GetTopicText(int inQuesIdx, int inTopicIdx, bool? inPlainText, int? inLanguageID);
        int GetTopicID(int inQuesIdx, int inTopicIdx);
        string GetTopicDisplayText(int inQuesIdx, int inTopicIdx);
        void SetTopicDisplayText(int inQuesIdx, int inTopicIdx, string inText);
        void SetTopicDisplayTextFormat(int inQuesIdx, int inTopicIdx, params DVar[] inValues);
        string GetQuestionVarName(int inQuesIdx);
        string GetQuestionText(int inQuesIdx, bool? inPlainText, int? inLanguageID);
        string GetQuestionDisplayText(int inQuesIdx);
        void SetQuestionDisplayText(int inQuesIdx, string inText);
        void SetQuestionDisplayTextFormat(int inQuesIdx, params DVar[] inParams);
        /// <summary>
        /// Extra labels are chosen by the eExtraLabel enum declared at the end of this file, and
        /// each has the same text, display-text and format trio as questions do.
        /// </summary>
        string GetQuestionExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel, int? inLanguageID);
        string GetQuestionExtraLabelDisplayText(int inQuesIdx, eExtraLabel inExtraLabel);
        void SetQuestionExtraLabelDisplayText(int inQuesIdx, eExtraLabel inExtraLabel, string inText);
        void SetQuestionExtraLabelDisplayTextFormat(int inQuesIdx, eExtraLabel inExtraLabel, params DVar[] inParams);
        string GetQuestionInstructionsText(int inQuesIdx, int? inLanguageID);
        string GetQuestionInstructionsDisplayText(int inQuesIdx);
        void SetQuestionInstructionsDisplayText(int inQuesIdx, string inText);
        void SetQuestionInstructionsDisplayTextFormat(int inQuesIdx, params DVar[] inParams);
        ePlatform GetPlatform();
        /// <summary>
        /// The value is passed as object together with an eComparisonOps operator, so one method
        /// covers every answer type.
        /// </summary>
        int GetServerAnswerCount(int inQuestionIdx, object inValue, eComparisonOps inComparision);
        int[] GetCurrPageQuestions(bool inIncludeChapterIntros);
        /// <summary>
        /// Follows the try-pattern: the bool return tells whether the named parameter exists, and
        /// its text arrives in outParam.
        /// </summary>
        bool GetExternParam(string inParamName, out string outParam);
        /// <summary>
        /// OutputParams is typed IVariables and so can be written, while InputParams is typed
        /// IVariablesRO and exposes reading only.
        /// </summary>
        IVariables OutputParams { get; }
        IVariablesRO InputParams { get; }

        IVariables CreateVars();
        DVar GetQuestionUDF(int inQuestionIdx, string inUDFName);
        DVar GetInstanceUDF(string inUDFName);
        string[] GetList(string inListID);
        DVar GetInfo(eInfoType inType);
        /// <summary>
        /// A generic entry point: the store and a numeric function code are passed as ints,
        /// arguments go as object[], and the result is object, so the caller casts it.
        /// </summary>
        object StoreFunc(int inStoreID, int inFuncCode, object[] inParams);
        eSurveyStatus SurveyStatus { get; }
        string GetSubjectData();
        void SetSubjectData(string inData);
        string GetSubjectExtRefNum();
        void SetSubjectExtRefNum(string inExtRefNum);
        /// <summary>
        /// Dates are selected by eDateType, declared below, and GetDate and SetDate use the same
        /// selector.
        /// </summary>
        DateTime GetDate(eDateType inDateType);
        void SetDate(eDateType inDateType, DateTime inValue);
        double GetQAScore();
        void SetQAScore(double inQAScore);
        string GetSurveorComment();
        void SetSurveyorComment(string inComment);
        string GetFreeScenarioName();
        void SetFreeScenarioName(string inScenarioName);
        void AppendSurveyorComment(string inAddition);
        bool ShowAddUserAttachment { get; set; }
        bool SubjectMarkedForAutoBackcheck { get; set; }
        void SetSubjectLocationID(int inLocationID, int inLocationStoreID);
        ISoundRec SoundRec { get; }
        ISoundRec SoundRecUL { get; }
        IVideoRecEx VideoRec { get; }
        ITopBanner TopBanner { get; }
        ITask Task { get; }
        /// <summary>
        /// Each of these variable stores has the same IVariables shape, and they differ only by
        /// which store the getter returns.
        /// </summary>
        IVariables Vars { get; }
        IVariables Globals { get; }
        IVariables SurveyGlobals { get; }
        IVariables UserGlobals { get; }
        IVariables SurveyUserGlobals { get; }
        ITimers Timers { get; }
        IFileMonitors FileMonitors { get; }
        bool TreatIsNullAnswersAsNull { get; set; }
        /// <summary>
        /// Chapters can be reached from a question index, a chapter index, a chapter ID or the
        /// root, and all of these return IChapterInfo.
        /// </summary>
        IChapterInfo GetQuestionChapter(int inQuestionIdx);
        IChapterInfo GetChapter(int inChapterIdx);
        IChapterInfo GetChapterUsingID(int inChapterID);
        IChapterInfo GetRootChapter();
        IChapterInfo[] GetAllChapters();
        int[] GetAllQuestions();
        void UpdateTOC();
        bool GetChapterVisiblity(int inChapterIdx);
        void SetChapterVisiblity(int inChapterIdx, bool inVisible);
        string GetAttachmentFileName(string inAttachmentName);
        string GetAttachmentID(string inAttachmentName);
        bool HasAttachment(string inAttachmentName);
        IExtensionDll GetExtension(string inAttachmentName);
        /// <summary>
        /// The attach methods return bool and give failure text through out outError.
        /// AttachLinkToSubject takes a question ID and an extension string as well.
        /// </summary>
        bool AttachFileToSubject(string inFileName, bool inCopy, string inDescription, string inName, bool inLinkToQuestion, string inExtraInfo, out string outError);
        bool AttachLinkToSubject(string inURL, string inDescription, string inName, bool inLinkToQuestion, int inQuestionID, string inExt, string inExtraInfo, out string outError);
        bool AttachWithPrompt(bool inCopy, string inPrompt, string inDesc, string inName, bool inLinkToQuestion, string inExtraInfo, out string outError);
        int GetUserAttachCount();

        /// <summary>
        /// The io prefix marks a list passed in to be filled, and each FillList method returns an
        /// int.
        /// </summary>
        int FillListFromUL(IListSource ioList, string inName, int inQuestionIdx);

        /// <summary>
        /// The database readers take query pieces as separate strings (columns, where, order,
        /// group) and return a DataTable. The matching FillList methods take text and value
        /// expressions plus an inDefaultGroupBy flag instead of a column list.
        /// </summary>
        DataTable GetDBAttachment(string inAttahmentName, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder, string inGroup);
        int FillListFromDBAttachment(IListSource ioList, string inAttahmentName, string inDBPass, string inTable, string inTextExp, string inValueExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);

        DataTable GetDBLocation(string inColumns, string inWhere, string inOrder, string inGroup);
        int FillListFromLocation(IListSource ioList, string inTextExp, string inValueExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);

        DataTable GetDBStore(string inStoreName, string inColumns, string inWhere, string inOrder, string inGroup);
        int FillListFromStore(IListSource ioList, string inStoreName, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);

        DataTable GetDBSubjectStore(string inColumns, string inWhere, string inOrder, string inGroup);
        int FillListFromSubjectStore(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);

        DataTable GetDBFromDBFile(string inFilePath, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder, string inGroup);
        int FillListFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);

        /// <summary>
        /// This overload of FillListFromStore selects the store by int ID and a sub-store string
        /// instead of by name, and it has no inDefaultGroupBy flag.
        /// </summary>
        int FillListFromStore(IListSource ioList, int inStoreID, string inSubStore, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup);

        /// <summary>
        /// Subject lifecycle calls. Most take the question index the action is raised from, and
        /// ResetSubject and SaveSubject take no arguments.
        /// </summary>
        void ResetQuestion(int inQuestionIdx);
        void ResetSubject();
        void SaveSubject();
        void FilterSubject(int inFilterQuestionIndex);
        void SubmitSubject(int inQuestionIndex);
        void StopSubject(int inQuestionIndex);
        void CancelSubject(int inCancelQuestionIndex);
        void StopSubjectWithMessage(int inQuestionIndex);
        IUserAccessiable GetParent();
        /// <summary>
        /// inJustVisible picks whether hidden answers or topics are counted. GetRange returns the
        /// question's bounds through two out ints.
        /// </summary>
        int GetAnswerCount(int inQuestionIdx, bool inJustVisible);
        int GetTopicCount(int inQuestionIdx, bool inJustVisible);
        void GetRange(int inQuestionIdx, out int outMin, out int outMax);
        /// <summary>
        /// GetSerial and TryGetSerial both take a port name and return ISerial.
        /// </summary>
        ISerial GetSerial(string inPort);
        ISerial TryGetSerial(string inPort);

        eULSupportFlags GetSupportFlags();

        string CreateFile(string inDir);
        string[] GetAttachments();
        string[] GetAttachmentNames();
        bool RemoveAttachment(string inPath, string inExtraInfo);
        string GetAttachmentByName(string inName);
        bool BrowseTo(string inURL);
        void RedirectTo(string inURL, int inQuestionIndexToReturnTo);
        bool RunProcess(string inProcName, string inParams);
        bool RunFile(string inProcName, string inParams);
        bool GetSubjectHasFakeLocation();

        /// <summary>
        /// Both overloads take longitude before latitude. In the second, each coordinate is split
        /// into int degrees, int minutes and double seconds, so 34°46'30" is passed as 34, 46,
        /// 30.0.
        /// </summary>
        ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude, string inAddress);
        ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes, double inLongSeconds, int inLatDegrees, int inLatMinutes, double inLatSeconds, string inAddress);
        ISimpleCoordinates GetSubjectGPSCoordinates();
        void SetSubjectGPSCoordinates(ISimpleCoordinates inCoordinates);

        /// <summary>
        /// OpenGPS and CloseGPS return bool, and GPSOpen reports the current state.
        /// </summary>
        ICoordinates GetGPSCoordinates();
        IGPSInfo GetGPSInfo();
        bool IsAirplaneModeEnabled { get; }
        bool IsLocationServicesEnabled { get; }
        void ShowLocationServicesSettings();
        bool OpenGPS();
        bool GPSOpen { get; }
        bool CloseGPS();
        void ShowCamera();
        void Sleep(int inMilliSeconds);
        void Prompt(string inPrompt);
        /// <summary>
        /// AsyncAsk returns void and carries a ticket string, while Ask returns an eAskResult
        /// directly. StartIntent near the end of this interface also takes a ticket.
        /// </summary>
        void AsyncAsk(string inTicket, string inPrompt, eAskButtons inButtons);
        eAskResult Ask(string inPrompt, eAskButtons inButtons);
        Guid CreateGUID();
        /// <summary>
        /// Takes the data string and the image width and height as ints, and returns a string.
        /// </summary>
        string CreateQRCode(string inData, int inWidth, int inHeight);
        void DoCustomAction(string inActionName);
        int FillListFromChildSurveys(IListSource ioList, string inChildName, bool inIncludeComplete, bool inIncludeIncomplete);
        int FillListFromChildSurveysNames(IListSource ioList);
        /// <summary>
        /// Child surveys are named by string and individual child interviews by int subject ID.
        /// StartChildSurvey and MoveToChildSurvey pass variables as read-only IVariablesRO.
        /// </summary>
        bool StartChildSurvey(string inChildName, IVariablesRO inVars);
        void MoveToChildSurvey(string inChildName, IVariablesRO inVars, int inQuesIndex);
        void DeleteChildSurvey(string inChildName, int inSubjectID);
        bool EditChildSurvey(string inChildName, int inSubjectID, IVariablesRO inExternalParams);
        int GetChildSurveyCount(string inChildName);
        int[] GetChildSurveys(string inChildName, bool inComplete, bool inIncomplete);
        bool IsQuestionIncludedInScores(int inQuestionIdx);
        void SetQuestionIncludedInScores(int inQuestionIdx, bool inIncluded);
        int GetQuestionIndexByVariableName(string inVarName);

        string GetLastError();
        /// <summary>
        /// Takes a format string with params object[] arguments, and GetLastError returns the
        /// stored text.
        /// </summary>
        void SetLastError(string inErrorFmt, params Object[] inParams);

        void SortAnswers(int inQuestionIdx, bool inDesc);
        void SortTopics(int inQuestionIdx, bool inDesc);
        string IntArrayToString(int[] inArray);
        int[] StringToIntArray(string inString);
        /// <summary>
        /// inRandom defaults to null, so callers may omit it. Passing their own Random instance
        /// lets them control the sequence used.
        /// </summary>
        int[] RandomizeArray(int[] inArray, Random inRandom = null);
        int[] RandomizeAnswers(int inQuestionIdx, int[] inOrder, bool inRotate);
        int[] RandomizeTopics(int inQuestionIdx, int[] inOrder, bool inRotate);
        void ResetSortAnswers(int inQuestionIdx);
        void ResetSortTopics(int inQuestionIdx);
        /// <summary>
        /// Builds an int array of inSize positions starting at inStartValue, and inRotate is passed
        /// through as a flag.
        /// </summary>
        int[] CreateRandomPositionArray(int inSize, int inStartValue, bool inRotate, Random inRandom = null);
        DateTime FixTime(DateTime dateTime);
        /// <summary>
        /// SetCurrentIteration takes an int and returns bool. Iteration IDs elsewhere in this
        /// interface are mostly strings.
        /// </summary>
        bool SetCurrentIteration(int inIteration);
        int GetCurrentIterationID();
        string GetCurrentIterationValue();
        string GetCurrentIterationName();
        string GetParentIterationName(int inChapterID, int inParentLevel);
        int GetParentIterationIndexUser(int inChapterID, int inParentLevel);
        string GetParentIterationIndexPath(int inChapterID, int inParentLevel);
        int GetCurrentIterationIdxUser();
        int GetIterationIdxUser(int inChapterID, int inIterationID, bool inFromUserLogic);
        string GetIterationName(int inChapterID, int inIterationID, bool inFromUserLogic);
        string GetSubjectAnswerData(int inQuesIdx, string inIteration, bool? inAllowNullAnswer);
        string GetSubjectAnswerData(int inQuesIdx, string inIteration);
        bool WasAnswered(int inQuesIdx, string inIterationID, bool? inTakeNullIntoAccount);
        bool WasAnsweredAnyIteration(int inQuesIdx, bool? inTakeNullIntoAccount);
        /// <summary>
        /// The Obsolete variant returns the iteration ID as int. The two overloads after it return
        /// a string, from a single index or from a full int[] path.
        /// </summary>
        int GetIterationIdByIdxObsolete(int inQuesIdx, int inIdx);
        string GetIterationIdByIdx(int inQuesIdx, int inIdx);
        string GetIterationIdByIdx(int inQuesIdx, int[] inFullIteration);
        bool IsGoingBack();

        /// <summary>
        /// Language IDs are strings in these setters and getters, whereas GetDefaultLanguageID and
        /// GetStartupLanguageID further down return int.
        /// </summary>
        bool IsDefaultLanguage();
        string GetCurrentLanguageID();
        string GetCurrentLanguageNetCode();
        string GetCurrentLanguageName();
        bool LanguageMenuVisible { get; set; }

        int FillListFromAvailableLanguages(IListSource ioList);
        bool SetLanguageByID(string inLangID);
        bool SetLanguageByNetCode(string inLangCode);
        bool TryToSetLangByCurrentSetting();
        string GetCurrentUINetCode();
        string GetCurrentNetCode();
        bool ExtendScreenSetLanguageByID(string inLangID);
        bool ExtendScreenSetLanguageByNetCode(string inLangCode);

        IPositionTopicsOnImageAnswer GetPositionTopicsOnImageAnswer(string inIteration, int inQuestionIdx);
        void SetTopicOnImagePositioning(int inQuesIdx, string inIterID, int inTopicIDx, int inX, int inY, long inTime, int inColor);

        int GetFirstQuestionShowing();
        /// <summary>
        /// inDoNotValidate is bool?, so null can be passed as well as true or false.
        /// </summary>
        void GotoQuestion(int inQuestionIndex, bool? inDoNotValidate);
        void GotoChapter(int inChapterIdx, bool? inDoNotValidate);
        void GotoNext();
        void GotoPrev();
        object GetEEQ(int inQuestionIndex);
        IUIMgr GetUIMgr();
        IConnectionMgr GetConnectionMgr();
        /// <summary>
        /// Overloaded by argument: with a survey Guid it returns IExternalQuotaMgr, and without one
        /// it returns IQuotaMgr.
        /// </summary>
        IExternalQuotaMgr GetQuotaMgr(Guid inSurveyID);
        IQuotaMgr GetQuotaMgr();
        IExecutionMgr GetExecutionMgr();

        int GetCurrentlyDisplayedQuestion();
        /// <summary>
        /// A format string with params DVar[] values, in the same shape as the display-text Format
        /// methods.
        /// </summary>
        void Trace(string inFormat, params DVar[] inParams);
        string GetRootDir();
        string GetSDCard();
        string FixLocalPath(string iPath);
        IDownloadMgr GetDownLoadMgr();
        IExtendScreenMgr GetExtendScreenMgr();
        void ClearSubjectGPSLocation();
        int GetDefaultLanguageID();
        int GetStartupLanguageID();
        /// <summary>
        /// GetGPSAnswer returns one coordinate and GetGPSAnswers returns an array. GPSSetAnswer
        /// takes params, so one or several coordinates can be listed inline.
        /// </summary>
        ISimpleCoordinates GetGPSAnswer(int inQuesIdx, string iterID);
        ISimpleCoordinates[] GetGPSAnswers(int inQuesIdx, string iterID);
        void GPSSetAnswer(int inQuesIdx, string iterID, params ISimpleCoordinates[] inCoords);
        ISimpleCoordinates LocateAddress(string inAddress);
        /// <summary>
        /// Two ways to scale fonts: an int percent per part, or an eFontSize step per part (see the
        /// enum at the end).
        /// </summary>
        void SetQuestionFontScalePercent(int inQuesIdx, int inValue);
        void SetQuestionTopicFontScalePercent(int inQuesIdx, int inValue);
        void SetQuestionAnswerFontScalePercent(int inQuesIdx, int inValue);
        void SetQuestionFontScale(int inQuestion, eFontSize inFontSize);
        void SetAnswerFontScale(int inQuestion, eFontSize inFontSize);
        void SetTopicFontScale(int inQuestion, eFontSize inFontSize);
        bool SendSMSMessage(string inPhoneNumber, string intTextToSend, bool inIsSilent);
        void ShowInterviewSummary();
        string[] GetAllPossibleIterations(int inQuesIdx);
        string CreateMultiIterationsString(int[] inIterations);
        IWebServiceOptions CreateWSOptions();
        /// <summary>
        /// The async calls take an Action&lt;IWebServiceResult&gt; callback and return a string.
        /// The Sync variants return the IWebServiceResult directly.
        /// </summary>
        string WebServicePost(string inUrl, string inData, IWebServiceOptions inOptions, Action<IWebServiceResult> inAction);
        string WebServiceGet(string inUrl, IWebServiceOptions inOptions, Action<IWebServiceResult> inAction);

        IWebServiceResult WebServicePostSync(string inUrl, string inData, IWebServiceOptions inOptions);
        IWebServiceResult WebServiceGetSync(string inUrl, IWebServiceOptions inOptions);

        string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML);
        /// <summary>
        /// The overload with inAttachToInterview adds a flag to the plain write. The Read methods
        /// return void, so their content is not delivered through the return value.
        /// </summary>
        void WriteFileText(string inFileName, string inText);
        void WriteFileText(string inFileName, string inText, bool inAttachToInterview);
        void AppendFileText(string inFileName, string inText);
        void ReadFileText(string inFileName);
        void ReadFileLines(string inFileName);
        void ReadFileBytes(string inFileName);
        string AppVersion { get; }
        void AppendOpenEndedText(int inQuesIdx, string inFullIteration, string inText);
        void AppendOpenEndedTextChoice(int inQuesIdx, int inTopicIdx, string inFullIteration, string inText);
        void ClearAnswerAllIterations(int inQuesIdx);
        void ClearWasAnsweredAllIterations(int inQuesIdx);
        DisplayInfo GetDisplayInfo();
        /// <summary>
        /// Both parsers return object, so callers cast the result.
        /// </summary>
        object ParseJson(string inJson);
        object ParseXml(string inXml);
        string GetSubjectAnswerOtherSpec(int inQuesIdx, int? inTopicIndex, string inAnswerIdentifier, string inIter);
       
        bool DisableAutomaticGPSUpdates { get; set; }
        void FlagInterview(string inComment);
        void ClearFlag();
        bool EnableQuestionSymbols { get; }
        bool ReRandomizeIterations(int inChapterIdx);

        /// <summary>
        /// Property bags are returned as IVariables, scoped to the survey, a question, an answer or
        /// a topic, and all but the survey one take an iteration value.
        /// </summary>
        IVariables GetPropertySurvey();
        IVariables GetPropertyQuestion(int inQuesIdx, string inIterationValue);
        IVariables GetPropertyAnswer(int inQuesIdx, int inAnswerIdx, string inIterationValue);
        IVariables GetPropertyTopic(int inQuesIdx, int inTopicIndex, string inIterationValue);

        int GetAttachedFilesCount();
        string[] GetAttachedFiles(int inQuesIndex, string iterID);
        string[] GetAttachedFilesNames(int inQuesIndex, string iterID);
        int GetAttachedFilesCount(int inQuesIndex, string iterID);
        /// <summary>
        /// Size is returned in kilobytes and recording length in seconds, both as int.
        /// </summary>
        int GetAttachmentSizeInKB(string inAttachName);
        int GetRecordingLengthInSeconds(string inAttachName);

        IDeviceMgr GetDeviceMgr();
        void SetInterviewExtraField(eInterviewExtraField inField, DVar inValue);
        DVar GetInterviewExtraField(eInterviewExtraField inField);
        string FormatResponse(DVar inValue);
        void ViewAttachment(string inAttachmentName);
        /// <summary>
        /// Named measurements are keyed by a string. Start, Stop, Value and Clear take the same
        /// key, and Stop and Value return int.
        /// </summary>
        int NetDuration { get; }
        void NetDurationMeasureStart(string inKey);
        int NetDurationMeasureStop(string inKey);
        int NetDurationMeasureValue(string inKey);
        void NetDurationMeasureClear(string inKey);

        /// <summary>
        /// Per-question statistics take the question index and iteration ID.
        /// </summary>
        DVar GetQuestionTimestamp(int inQuesIndex, string inIterID);
        int GetQuestionVisitCount(int inQuesIndex, string inIterID);
        int GetQuestionDuration(int inQuesIndex, string inIterID);
        void ResetAnswerTextProps(int inQuesIndex, int inAnswerIndex);
        void ResetTopicTextProps(int inQuesIndex, int inTopicIndex);
        /// <summary>
        /// Colour is passed as an HTML colour string, and bold, underline and italic are set per
        /// answer or topic by bool.
        /// </summary>
        void SetAnswerColor(int inQuesIndex, int inAnswerIndex, string inHTMLColor);
        void SetAnswerBold(int inQuesIndex, int inAnswerIndex, bool inValue);
        void SetAnswerUnderline(int inQuesIndex, int inAnswerIndex, bool inValue);
        void SetAnswerItalic(int inQuesIndex, int inAnswerIndex, bool inValue);
        void SetTopicColor(int inQuesIndex, int inTopicIndex, string iHTMLnColor);
        void SetTopicBold(int inQuesIndex, int inTopicIndex, bool inValue);
        void SetTopicUnderline(int inQuesIndex, int inTopicIndex, bool inValue);
        void SetTopicItalic(int inQuesIndex, int inTopicIndex, bool inValue);
        /// <summary>
        /// Random orders are returned as int arrays for questions, answers, topics and chapters.
        /// </summary>
        int[] GetQuestionsRandomOrder(int inQuesIndex);
        int[] GetQuestionAnswersRandomOrder(int inQuesIndex);
        int[] GetQuestionTopicsRandomOrder(int inQuesIndex);
        void SetQuestionReadOnly(int inQuesIndex, bool inValue);
        void SetChapterReadOnly(int inChapterIndex, bool inValue);
        int[] GetChaptersRandomOrder(int inChapterIndex);
        string GetChapterText(int inChapterIndex, bool? inPlainText, int? inLanguageID);
        string GetChapterDisplayText(int inChapterIndex);
        void SetChapterDisplayText(int inChapterIndex, string inText);
        void SetChapterDisplayTextFormat(int inChapterIndex, params DVar[] inParams);

        /// <summary>
        /// IntentInfo objects come from CreateIntentInfo and are passed to StartIntent with a
        /// ticket.
        /// </summary>
        IQCSurveyFlags GetSurveyQCFlags();
        IIntentInfo CreateIntentInfo();
        bool StartIntent(string inTicket, IIntentInfo inInfo);

        #endregion Methods
    }

    /// <summary>
    /// Adds writing to the read-only variable contract: an indexer with a setter, SetValue and
    /// Clear.
    /// </summary>
    public interface IVariables : IVariablesRO
    {
        /// <summary>
        /// Redeclares the indexer with a setter, hiding the get-only one in IVariablesRO. Through
        /// an IVariablesRO reference only reading is available.
        /// </summary>
        DVar this[string inVariableName] { get; set; }
        void SetValue(string inName, string inValue);
        void Clear(string inVariableName);
    }

    public interface IVariablesRO 
    {
        /// <summary>
        /// Count and Names describe the defined variables. IsDefined checks one name, and GetValue
        /// reads it as a string where the indexer returns a DVar.
        /// </summary>
        int Count { get; }
        string[] Names { get; }
        DVar this[string inVariableName] { get; }
        string GetValue(string inName);
        bool IsDefined(string inVariableName);
    }

    /// <summary>
    /// Basic video capture contract: a capturing flag, start and stop calls returning bool, and a
    /// settable IsPII flag.
    /// </summary>
    public interface IVideoRec
    {
        bool Capturing { get; }
        bool StartCapturing(bool useFrontCamera);
        bool StopCapturing();
        bool IsPII { get; set; }
    }
    
    /// <summary>
    /// Extends capture with calls that record which question and iteration the capture belongs to.
    /// </summary>
    public interface IVideoRecEx : IVideoRec
    {
        /// <summary>
        /// Start takes a camera choice, an int index, a question ID, an iteration value, a reason
        /// string and the IsPII flag. Stop takes the same identifying values without the camera and
        /// IsPII.
        /// </summary>
        bool StartCapturingEx(bool inUseFronCamera, int inIndex, int inQuestionID, string inIterationValue, string inReason, bool inIsPII);
        bool StopCapturingEx(int inIndex, int inQuestionID, string inIterationValue, string inReason);
        /// <summary>
        /// Declared with new, so it hides IVideoRec.IsPII. An implementing class may supply the two
        /// separately, and a caller holding an IVideoRec reference reaches the base member.
        /// </summary>
        new bool IsPII { get; set; }
        /// <summary>
        /// Reports the current capture's source through out parameters, both question index and
        /// question ID. The bool return tells whether the values are valid.
        /// </summary>
        bool GetCaptureSource(out bool outUseFrontCamera, out int outQuestionIndex, out int outQuestionID, out string outIterationValue, out bool outIsPII);
    }
    
    /// <summary>
    /// Options passed to the web service calls. Headers and FormData are get-only IVariables, so
    /// callers fill the returned stores rather than replacing them.
    /// </summary>
    public interface IWebServiceOptions
    {
        string ContentType { get; set; }
        IVariables Headers { get; }
        int WebServiceConnectionTimeout { get; set; }
        IVariables FormData { get; }
    }

    /// <summary>
    /// Result of a web service call: body text, an error flag, the HTTP status code and the content
    /// type.
    /// </summary>
    public interface IWebServiceResult
    {
        string Result { get; }
        bool IsError { get; }
        int HttpStatusCode { get; }
        string ContentType { get; }
    }
    
    /// <summary>
    /// A mutable struct with public fields, so assignment copies it and changing a copy leaves the
    /// original unchanged. Values defaults to null.
    /// </summary>
    public struct ItemVisibleRef
    {
        public int ItemIdx;
        public string Values;
    }

    /// <summary>
    /// Starts at 0, so OKCancel = 0, YesNoCancel = 1 and YesNo = 2.
    /// </summary>
    public enum eAskButtons
    {
        OKCancel = 0,
        YesNoCancel,
        YesNo
    }

    /// <summary>
    /// None = 0 is also default(eAskResult), so an unset result reads as None.
    /// </summary>
    public enum eAskResult
    {
        None = 0,
        OK,
        Yes,
        No,
        Cancel
    }

    public enum eAttachmentSource
    {
        easDefault = 0
    }

    /// <summary>
    /// Values are explicit from 0 to 8, so stored numbers stay fixed if members are reordered.
    /// </summary>
    public enum eAttachmentType
    {
        None = 0,
        Picture = 1,
        Sound = 2,
        Video = 3,
        Text = 4,
        Signature = 5,           
        Font = 6,
        Document = 7,
        Custom = 8
    }

    /// <summary>
    /// Starts at 1, so default(eChapterDependencyType) is 0, which matches no named member.
    /// </summary>
    [HideMe]
    public enum eChapterDependencyType
    {
        ecdtEntrance = 1,
        ecdtLoop,
        ecdtStart,
        ecdtEnd
    }

    /// <summary>
    /// Implicit values run from Start = 0 to VisitEnd = 7, so inserting a member shifts every value
    /// after it.
    /// </summary>
    [HideMe]
    public enum eDateType
    {
        Start,
        End,
        Visit,
        Timestamp,
        Submit,
        Upload,
        VisitStart,
        VisitEnd
    }

    public enum eDeviceType
    {
        Desktop,
        Tablet,
        Mobile
    }

    [HideMe]
    public enum eEnterChapterResult
    {
        eecrEnter,
        eecrSkip,
        eecrNotImpl
    }

    [HideMe]
    public enum eEnterQuestionResult
    {
        eeqrEnter,
        eeqrSkip,
        eeqrNotImpl
    }

    /// <summary>
    /// Implicit values run from MatrixLower = 0 to NumericGridRemaining = 10, and
    /// GetQuestionExtraLabelText and the related methods select labels by these.
    /// </summary>
    public enum eExtraLabel
    {
        MatrixLower,
        MatrixMiddle,
        MatrixUpper,
        MatrixIrrelevant,
        ScaleLower,
        ScaleMiddle,
        ScaleUpper,
        CountersTotal,
        CountersRemaining,
        NumericGridTotal,
        NumericGridRemaining
    }

    /// <summary>
    /// Steps are not contiguous: -4, -2, -1, 0, 2, 8, 14. Casting any other int, such as 1, yields
    /// an unnamed value.
    /// </summary>
    public enum eFontSize
    {
        XSmall = -4,
        Smaller = -2,
        Small = -1,
        Regular = 0,
        Large = +2,
        Largest = +8,
        XLarge = +14,
    }
}
