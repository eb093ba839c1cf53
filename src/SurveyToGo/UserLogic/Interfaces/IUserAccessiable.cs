using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Exposed to COM so script hosts can call members through late binding. The generic ToDVar and
    /// ToArray cannot be reached that way, because COM has no generic methods.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IUserAccessiable
    {
        /// <summary>
        /// Everything in the Singles region and above is read-only unless it declares a setter.
        /// Scripts can read interview state here but cannot replace it.
        /// </summary>
        string CAWIInterviewURL { get; }
        string RootDir { get; }
        int CurrQues { get; }
        IChapterInfo CurrChapter { get; }
        string SDCardDir { get; }
        // Conversion functions
        DVar[] ToDVar<T>(T[] inArray);

        /// <summary>
        /// Reverses ToDVar. Converting with one and back with the other should give an array of the
        /// same length and element type T.
        /// </summary>
        T[] ToArray<T>(DVar[] inArray);

        //User attachment functions
        int UserAttachmentCount { get;}
        bool IsReviewer { get; }
        bool IsAutoResolve { get; }
        bool IsManualResolve { get; }
        bool IsEmulator { get; }
        bool IsDummyDataGenerator { get; }
        /// <summary>
        /// These flags describe the run mode. They have no setter, so script logic can branch on
        /// them but never switch them.
        /// </summary>
        bool IsGoingBack { get; }

        #region Singles
        bool HasTask { get; }
        int[] CurrPageQuestions { get; }
        bool HasLocationID { get; }
        ITask Task { get; }
        /// <summary>
        /// One of the few settable flags in this region. A value written here stays until a script
        /// writes it again.
        /// </summary>
        bool ShowAddUserAttachment { get; set; }
        bool SubjectMarkedForAutoBackcheck { get; set; }
        ITopBanner TopBanner { get; }
        IExtendScreenMgr ExtendScreenMgr { get; }
        ISoundRec SoundRec { get; }
        IVideoRec VideoRec { get; }
        IVariables Vars { get; }
        IVariables GlobalVars { get; }
        IVariables SurveyGlobalVars { get; }
        IVariables UserGlobalVars { get; }
        IVariables SurveyUserGlobalVars { get; }
        /// <summary>
        /// Carries the HideMe attribute, like the other members marked that way in this interface.
        /// Keep the attribute when moving or overloading it, so they stay grouped.
        /// </summary>
        [Impl.HideMe]
        bool TreatIsNullAnswersAsNull { get;set; }
        #endregion

        #region String
        /// <summary>
        /// The string helpers mirror System.String operations under lower-case names. Scripts go
        /// through these wrappers instead of calling string members directly.
        /// </summary>
        string[] stringSplit(string inString, string inSeperator);
        string stringJoin(string inSeperator, string[] inAray);
        string stringToLower(string inA);
        string stringToUpper(string inA);
        /// <summary>
        /// Returns an int in the System.String.Compare style: negative, zero or positive. The
        /// second overload adds case-insensitivity.
        /// </summary>
        int stringCompare(string inA, string inB);
        int stringCompare(string inA, string inB, bool inIgnoreCase);
        /// <summary>
        /// Returns int, so the result has to fit the 32-bit range.
        /// </summary>
        int intParse(string inA);
        string stringTrim(string inA);
        int stringIndexOf(string inFull, string inPart);
        bool stringContains(string inFull, string inPart);
        bool stringContains(string inFull, string inPart, bool inIgnoreCase);
        string stringReplace(string inString, string inFind, string inReplace);
        #endregion

        bool IsFileExist(string inLocalPath);
        IDownloadMgr DownloadMgr { get;}

        bool IsNullOrEmpty(string inString);

        #region Common Functions
        /// <summary>
        /// Both branches are DVar arguments, so both are evaluated before the call. Iff only
        /// chooses between values that already exist; it does not skip work.
        /// </summary>
        DVar Iff(bool inCondition, DVar inTrue, DVar inFalse);
        int Random(int inMax);
        string CreateGUID();
        /// <summary>
        /// Returns System.Guid, while CreateGUID returns a string. Callers that compare the two
        /// need to convert one side first.
        /// </summary>
        System.Guid CreateGUIDFromString(string inGuid);
        /// <summary>
        /// Do Store related actions
        /// </summary>
        DVar StoreFunc(int inStoreID, int inFuncCode, params DVar[] inParams);
        #endregion
 
        #region Questions Parameters

        #region Common used Functions
        bool IsAllDigits(string inTest);
        bool IsEMail(string inEmail);
        bool IsRegEx(string inRegEx, string inText);
        #endregion

        #region Aggregation & Comparision functions
        /// <summary>
        /// The non-Iter form and the Iter form take the same leading arguments. The Iter form adds
        /// the iteration last, as an int here and as a string in the later overloads.
        /// </summary>
        bool ContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx);
        bool ContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, int inIter);
        bool NotContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx);
        bool NotContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, int inIter);

        /// <summary>
        /// Checks if a single choice is selected or the multiple choice contains the inValue.
        /// </summary>
        bool Contains(int inQuesIdx, Object inValue);

        /// <summary>
        /// Checks if a topic has a value or a topic has a value that is contained
        /// in multiple selected topics in a grid.
        /// </summary>
        bool ContainsChoice(int inQuesIdx, int inTopicIndex, Object inValue);
        /// <summary>
        /// The iteration is the last parameter here but comes before the params values in
        /// ContainsChoiceIterOneOf. The params array must stay last, so the order differs between
        /// the two families.
        /// </summary>
        bool ContainsChoiceIter(int inQuesIdx, int inTopicIndex, Object inValue, int inIter);

        /// <summary>
        /// Checks if a topic has a value from the params or a topic has a value from params values that is contained
        /// in multiple selected topics in a grid.
        /// </summary>
        bool ContainsChoiceOneOf(int inQuesIdx, int inTopicIndex, params Object[] inValue);
        /// <summary>
        /// inIter sits before the params array because C# requires params to be the final
        /// parameter.
        /// </summary>
        bool ContainsChoiceIterOneOf(int inQuesIdx, int inTopicIndex, int inIter, params Object[] inValue);

        /// <summary>
        /// Checks if a single choice is selected or the multiple choice contains any of the values from params.
        /// </summary>
        bool ContainsOneOf(int inQuesIdx, params Object[] inValues);

        bool ContainsIter(int inQuesIdx, Object inValue, int inIter);
        /// <summary>
        /// Same ordering rule as ContainsChoiceIterOneOf: iteration first, then the params values.
        /// </summary>
        bool ContainsIterOneOf(int inQuesIdx, int inIter, params Object[] inValues);

        /// <summary>
        /// Checks if ANY of questions in group contain the value
        /// </summary>
        bool ContainsAnyIter(int inQuesIdx, Object inValue);

        bool NotContains(int inQuesIdx, Object inValue);
        bool NotContainsIter(int inQuesIdx, Object inValue, int inIter);

        /// <summary>
        /// Overloads object.Equals by name. With an int and an object argument, it resolves to this
        /// member, not the inherited single-argument Equals.
        /// </summary>
        bool Equals(int inQuesIdx, Object inValue);
        /// <summary>
        /// Checks if ANY of questions in group are equals to the value
        /// </summary>
        bool EqualsAnyIter(int inQuesIdx, Object inValue);
        #endregion

        #region Answering Functions
        /// <summary>
        /// Check if the question was answered
        /// </summary>
        bool Answered(int inQuesIdx);
        bool AnsweredIter(int inQuesIdx, int inIteration);
        /// <summary>
        /// The bool overload makes explicit how a null answer is counted. The one-argument form is
        /// the variant without that choice.
        /// </summary>
        bool Answered(int inQuesIdx, bool inTakeNullIntoAccount);
        bool AnsweredIter(int inQuesIdx, int inIteration, bool inTakeNullIntoAccount);
        /// <summary>
        /// Check if the question has iterations and the iterations of the question were answered
        /// </summary>
        bool AnsweredAnyIter(int inQuesIdx);
        /// <summary>
        /// Same null-handling choice as Answered(int, bool), applied across iterations.
        /// </summary>
        bool AnsweredAnyIter(int inQuesIdx, bool inTakeNullIntoAccount);

        /// <summary>
        /// Check if the question was not answered
        /// </summary>
        bool NotAnswered(int inQuesIdx);
        /// <summary>
        /// Counterpart of AnsweredIter. No bool overload is declared, so there is no null-handling
        /// choice here.
        /// </summary>
        bool NotAnsweredIter(int inQuesIdx, int inIteration);
        #endregion
        #endregion

        #region Interface Manipulations

        #region Visibility Methods
        /// <summary>
        /// Show/Hide the answer idx in a question
        /// </summary>
        void SetAnswerVisible(int inQuesIdx, bool inShow);
        void SetAnswerVisible(int inQuesIdx, int inAnswerIdx, bool inShow);
        /// <summary>
        /// Shared pattern for the visibility setters that take inShow, inReset and a params array.
        /// inShow is applied to the listed indices, and inReset decides whether the other items are
        /// reset first. An empty params array means no indices are listed.
        /// </summary>
        void SetAnswerVisible(int inQuesIdx, bool inShow, bool inReset, params int[] inArray);
        bool IsAnswerVisible(int inQuesIdx, int inAnserIdx);
        /// <summary>
        /// Is the inAnswerIdx a header?
        /// </summary>
        bool IsAnswerHeader(int inQuesIdx, int inAnserIdx);
        bool AreAllAnswersVisible(int inQuesIdx);
        bool IsAnyAnswerVisible(int inQuesIdx);
        /// <summary>
        /// Show/Hide the topics in a question
        /// </summary>
        void SetTopicVisible(int inQuesIdx, bool inShow);
        void SetTopicVisible(int inQuesIdx, int inTopicIdx, bool inShow);
        /// <summary>
        /// Same inShow, inReset, params pattern as SetAnswerVisible, applied to topics.
        /// </summary>
        void SetTopicVisible(int inQuesIdx, bool inShow, bool inReset, params int[] inArray);
        bool IsTopicVisible(int inQuesIdx, int inTopicIdx);

        /// <summary>
        /// Show/Hide Answers per topic in grid
        /// </summary>
        void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx, bool inShow);
        /// <summary>
        /// Grid form: visibility is set per answer inside one topic, not across the whole question.
        /// </summary>
        void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, bool inShow, bool inReset, params int[] inArray);
        bool IsTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx);
        /// <summary>
        /// Is the inTopicIdx a header?
        /// </summary>
        bool IsTopicHeader(int inQuesIdx, int inTopicIdx);

        bool AreAllTopicsVisible(int inQuesIdx);
        bool IsAnyTopicVisible(int inQuesIdx);

        #endregion

        #region Logic methods

        #region Set operations
        /// <summary>
        /// Values are passed as params DVar. A multiple-choice answer takes several values, and a
        /// single answer takes one.
        /// </summary>
        bool SetAnswer(int inQuesIdx, params DVar[] inValues);
        bool SetAnswerIter(int inQuesIdx, int inIter, params DVar[] inValues);
        bool SetAnswerChoice(int inQuesIdx, int inTopic, params DVar[] inValues);
        bool SetAnswerChoiceIter(int inQuesIdx, int inTopic, int inIter, params DVar[] inValues);
        /// <summary>
        /// Obsolete: callers get a compiler warning. The replacement takes AnswerWithAdditionalText
        /// items instead of one inData string shared by all values.
        /// </summary>
        [Obsolete("Use SetAnswerWithAdditionalTexts instead")]
        bool SetAnswerWithAdditional(int inQuesIdx, string inData, params DVar[] inValues);
        [Obsolete("Use SetAnswerWithAdditionalTextsIter instead")]
        bool SetAnswerWithAdditionalIter(int inQuesIdx, int inIter, string inData, params DVar[] inValues);
        /// <summary>
        /// ClearAnswer removes the value; ClearWasAnswered is a separate call for the answered
        /// mark. The two are declared apart, so clearing one does not imply the other.
        /// </summary>
        void ClearAnswer(int inQuesIdx);
        void ClearWasAnswered(int inQuesIdx);
        void ClearAnswerIter(int inQuesIdx, int inIter);
        void ClearWasAnsweredIter(int inQuesIdx, int inIter);
        /// <summary>
        /// Create a QR Code
        /// </summary>
        string CreateQRCode(string inData, int inWidth, int inHeight);
        #endregion

        #region Texts
        /// <summary>
        /// The params DVar values fill the format placeholders of the question text. GetText
        /// returns the formatted result, and GetOriginalText returns the text before formatting.
        /// </summary>
        void SetTextFormat(int inQuesIdx, params DVar[] inValues);
        void SetText(int inQuesIdx, string inText);
        /// <summary>
        /// Get the question formatted text
        /// </summary>
        string GetText(int inQuesIdx);
        /// <summary>
        /// Get the question original text
        /// </summary>
        string GetOriginalText(int inQuesIdx);
        /// <summary>
        /// inPlainText asks for the text without markup. The three-argument form also picks the
        /// language by inLanguageID.
        /// </summary>
        string GetOriginalText(int inQuesIdx, bool inPlainText);
        string GetOriginalText(int inQuesIdx, bool inPlainText, int inLanguageID);

        /// <summary>
        /// Set the format of an answer.
        /// </summary>
        void SetAnswerTextFormat(int inQuesIdx, int inAnswerIdx, params DVar[] inValues);
        /// <summary>
        /// Override the answer text
        /// </summary>
        void SetAnswerText(int inQuesIdx, int inAnswerIdx, string inText);
        /// <summary>
        /// Reset the answer text
        /// </summary>
        void ResetAnswerText(int inQuesIdx);
        /// <summary>
        /// Reset topic text
        /// </summary>
        void ResetTopicText(int inQuesIdx);
        /// <summary>
        /// Reset the answer text
        /// </summary>
        void ResetAnswerText(int inQuesIdx, int inAnswerIdx);
        /// <summary>
        /// Reset topic text
        /// </summary>
        void ResetTopicText(int inQuesIdx, int inTopicIdx);
        /// <summary>
        /// Appends to the current answer text. ResetAnswerText reverts both this and SetAnswerText.
        /// </summary>
        void AppendAnswerText(int inQuesIdx, int inAnswerIdx, string inText);
        /// <summary>
        /// Get the answer original text
        /// </summary>
        string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx);
        string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool inPlainText);
        string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool inPlainText, int inLanguageID);

        /// <summary>
        /// Set the format of a Topic (grid).
        /// </summary>
        void SetTopicTextFormat(int inQuesIdx, int inTopicIdx, params DVar[] inValues);
        /// <summary>
        /// Override the topic text
        /// </summary>
        void SetTopicText(int inQuesIdx, int inTopicIdx, string inText);
        void AppendTopicText(int inQuesIdx, int inTopicIdx, string inText);
        /// <summary>
        /// Get the topic original text
        /// </summary>
        string GetTopicOriginalText(int inQuesIdx, int inTopicIdx);
        string GetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool inPlainText);
        string GetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool inPlainText, int inLanguageID);


        /// <summary>
        /// Returns the current topic text, as opposed to GetTopicOriginalText.
        /// </summary>
        string TopicText(int inQuesIdx, int inTopicIdx);
        #endregion

        bool SubjectPropEquals(string inPropName, Object inValue);
        bool NotSubjectPropEquals(string inPropName, Object inValue);
        /// <summary>
        /// ePlatform lets one script branch on the device it runs on.
        /// </summary>
        bool IsPlatform(ePlatform inPlatform);
        eSurveyStatus SubjectMode { get; }

        #region Advanced Grid Operations
        /// <summary>
        /// The Check methods return whether topics match the listed values. The GetNumOf methods
        /// return how many topics match the same test.
        /// </summary>
        bool CheckTopicsValues(int inQuesIdx, params int[] inValues);
        bool CheckTopicsNotValues(int inQuesIdx, params int[] inValues);
        int GetNumOfTopicsWithValues(int inQuesIdx, params int[] inValues);
        int GetNumOfTopicsWithNotValues(int inQuesIdx, params int[] inValues);
        bool CheckTopicsMaxValue(int inQuesIdx, int inMaxValue);
        bool CheckTopicsMinValue(int inQuesIdx, int inMinValue);
        /// <summary>
        /// Counts topics whose value is at most inMaxValue, the count form of CheckTopicsMaxValue.
        /// </summary>
        int GetNumOfTopicsNotAboveValue(int inQuesIdx, int inMaxValue);
        int GetNumOfTopicsNotBelowValue(int inQuesIdx, int inMinValue);

        #endregion
        int SumMulti(int inQuesIdx);
        int SumMulti(int inQuesIdx, int inOffset);
        /// <summary>
        /// inOffset is applied to the sum, and the listed answers are left out of it. The shorter
        /// overloads have no exclusions.
        /// </summary>
        int SumMulti(int inQuesIdx, int inOffset, params int[] inIgnoreAnswers);
        bool IsOtherSpecRepeated(int inQuesIdx, int inOtherSpec);
        bool SetAnswerMatchByCoding(int inQuesIdx, int inValue);
        /// <summary>
        /// The two bool flags set the match direction and what to select when nothing matches. The
        /// two-argument overload uses the defaults.
        /// </summary>
        bool SetAnswerMatchByCoding(int inQuesIdx, int inValue, bool inMatchTopToBottom, bool inDefaultToLastAnswer);

        #region GPS Functions
        ISimpleCoordinates GPSAnswer(int inQuesIdx);

        /// <summary>
        /// Each iteration-aware method has an int overload and a string overload. The string form
        /// takes a full iteration path, as built by CreateMultiIterationsString.
        /// </summary>
        ISimpleCoordinates GPSAnswerIter(int inQuesIdx, int inIter);
        ISimpleCoordinates GPSAnswerIter(int inQuesIdx, string inIter);

        /// <summary>
        /// The plural form returns every coordinate set stored for the question. The singular form
        /// returns one.
        /// </summary>
        ISimpleCoordinates[] GPSAnswers(int inQuesIdx);
        ISimpleCoordinates[] GPSAnswersIter(int inQuesIdx, int inIter);
        ISimpleCoordinates[] GPSAnswersIter(int inQuesIdx, string inIter);

        void GPSSetAnswer(int inQuesIdx, ISimpleCoordinates inCoords);
        void GPSSetAnswerIter(int inQuesIdx, int inIter, ISimpleCoordinates inCoords);
        void GPSSetAnswerIter(int inQuesIdx, string inIter, ISimpleCoordinates inCoords);

        /// <summary>
        /// params allows a single coordinate or many. Passing none gives an empty array.
        /// </summary>
        void GPSSetAnswers(int inQuesIdx,params ISimpleCoordinates[] inCoords);
        void GPSSetAnswersIter(int inQuesIdx, int inIter, params ISimpleCoordinates[] inCoords);
        void GPSSetAnswersIter(int inQuesIdx, string inIter, params ISimpleCoordinates[] inCoords);
        #endregion

        bool HasRepeatAnswers(int inQuesIdx);
        /// <summary>
        /// The listed answers are not counted when looking for repeats.
        /// </summary>
        bool HasRepeatAnswers(int inQuesIdx, params int[] inIgnoreAnswers);
        #endregion

        #endregion

        #region Value Converter Functions
        /// <summary>
        /// Today and Now are read on each access, so two reads can differ.
        /// </summary>
        DVar Today { get; }
        DVar Now { get; }
        [Impl.HideMe]
        DVar Date(string inDate);
        [Impl.HideMe]
        DVar CreateDate(string inDate);
        /// <summary>
        /// CreateJustDate, CreateJustTime and CreateDateAndTime each build a DVar from a string and
        /// keep only the named part.
        /// </summary>
        DVar CreateJustDate(string inValue);
        DVar CreateJustTime(string inValue);

        DVar CreateDateAndTime(string inValue);
        #endregion

        #region Questions Hard Coded Functions

        #region CheckBox/Radio functions
        /// <summary>
        /// How many answers were selected. 
        /// </summary>
        [Obsolete("Use NumOfSelectedChoices or GetAnswerCount")]
        int NumOfChoices(int inQuesIdx);
        /// <summary>
        /// Preferred over the obsolete NumOfChoices.
        /// </summary>
        int NumOfSelectedChoices(int inQuesIdx);
        /// <summary>
        /// How many answers were selected in a topic
        /// </summary>
        int NumOfSelectedChoicesChoice(int inQuesIdx, int inTopic); //Grid
        int NumOfSelectedChoicesIter(int inQuesIdx, int inIter);
        /// <summary>
        /// The grid form counts selections inside one topic. inTopic comes before inIter.
        /// </summary>
        int NumOfSelectedChoicesChoiceIter(int inQuesIdx, int inTopic, int inIter); //Grid
        [Obsolete("Please use GettAnswerChoiceIdx instead")]
        int AnswerChoiceIdx(int inQuesIdx, string inAnswerText);
        [Obsolete("Please use GetAnswerChoiceIdxByCode instead")]
        int AnswerChoiceIdxByCode(int inQuesIdx, string inAnswerText);
        /// <summary>
        /// Looks up by answer text. GetAnswerChoiceIdxByCode looks up by answer code, so renaming
        /// texts does not change code lookups.
        /// </summary>
        int GetAnswerChoiceIdx(int inQuesIdx, string inAnswerText);
        int GetAnswerChoiceIdxByCode(int inQuesIdx, string inAnswerCode);
        /// <summary>
        /// Get the Nth selected answer
        /// </summary>
        DVar AnswerChoice(int inQuesIdx, int inChoiceIdx);
        bool AnsweredChoice(int inQuesIdx, int inChoiceIdx);
        bool AnsweredChoiceIter(int inQuesIdx, int inChoiceIdx, int inIterIdx);
        /// <summary>
        /// inFullIteration is the string iteration path, as opposed to the int index overload
        /// above.
        /// </summary>
        bool AnsweredChoiceIter(int inQuesIdx, int inChoiceIdx, string inFullIteration);
        /// <summary>
        /// Get the Nth answer in topic
        /// </summary>
        DVar AnswerChoiceSelection(int inQuesIdx, int inTopicIdx, int inChoiceIdx); //Grid
        DVar AnswerChoiceIter(int inQuesIdx, int inChoiceIdx, int inIter);
        /// <summary>
        /// Get the Nth selected answer in a topic
        /// </summary>
        DVar AnswerChoiceSelectionIter(int inQuesIdx, int inTopicIdx, int inChoiceIdx, int inIter); //Grid
        /// <summary>
        /// Returns the code of the answer at inAnswerIdx, whether or not it is selected.
        /// </summary>
        string AnswerCode(int inQuesIdx, int inAnswerIdx);
        bool HasOtherSpec(int inQuesIdx);
        bool IsOtherSpec(int inQuesIdx, int inAnsIdx);

        #region Open Ended
        string SelectedAnswerText(int inQuesIdx);
        string SelectedAnswerTextIter(int inQuesIdx, int inIter);

        /// <summary>
        /// inUseOtherSpecText controls whether other-specify text replaces the answer text in the
        /// result.
        /// </summary>
        string SelectedAnswerText(int inQuesIdx, bool inUseOtherSpecText);
        string SelectedAnswerTextIter(int inQuesIdx, int inIter, bool inUseOtherSpecText);

        string SelectedAnswerChoiceText(int inQuesIdx, int inChoiceIdx); //Grid
        string SelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, int inIter); //Grid

        #region Codes
        string SelectedAnswerCode(int inQuesIdx);
        string SelectedAnswerChoiceCode(int inQuesIdx, int inChoiceIdx);
        #endregion
        #endregion

        #endregion
        /// <summary>
        /// Returns the answer text by index, regardless of selection. SelectedAnswerText returns
        /// the selected one.
        /// </summary>
        string AnswerText(int inQuesIdx, int inAnswerIdx);
        [Obsolete("Use AdditionalAnswerText instead")]
        string AdditionalText(int inQuesIdx);
        [Obsolete("Use AdditionalAnswerTextIter instead")]
        string AdditionalTextIter(int inQuesIdx, int inIter);
        /// <summary>
        /// Obsolete; the replacement returns a string, not a DVar.
        /// </summary>
        [Obsolete("Use AdditionalAnswerText instead")]
        DVar AdditionalValue(int inQuesIdx);
        [Obsolete("Use AdditionalAnswerTextIter instead")]
        DVar AdditionalValueIter(int inQuesIdx, int inIter);

        /// <summary>
        /// Answer value for Single, integer, double or date
        /// </summary>
        DVar Answer(int inQuesIdx);
        /// <summary>
        /// String-path overloads of AnswerIter are declared further down.
        /// </summary>
        DVar AnswerIter(int inQuesIdx, int inIter);
        /// <summary>
        /// Get number of topics in inQuesId
        /// </summary>
        int GetTopicCount(int inQuesIdx);
        /// <summary>
        /// Counts only topics that are visible now, so the result changes after the SetTopicVisible
        /// calls.
        /// </summary>
        int GetVisibleTopicCount(int inQuesIdx);
        /// <summary>
        /// Get the number of answers in a question
        /// </summary>
        int GetAnswerCount(int inQuesIdx);
        /// <summary>
        /// Get the number of visible answers in a question
        /// </summary>
        int GetVisibleAnswerCount(int inQuesIdx);
        #endregion

        #region Survey/Subject Parameters
        /// <summary>
        /// Get the Survey name of the current running interview
        /// </summary>
        DVar SurveyName { get;}
        /// <summary>
        /// Get the Survey description of the current running interview
        /// </summary>
        DVar SurveyDescription { get; }
        /// <summary>
        /// Get the Survey ID of the current running interview
        /// </summary>
        System.Guid SurveyID { get;}
        /// <summary>
        /// Get whether this is a live or a demo interview.
        /// </summary>
        eULSurveyMode SurveyMode { get; }
        /// <summary>
        /// Get the client data from the survey.
        /// </summary>
        DVar SurveyClientData { get; }
        /// <summary>
        /// The surveyor fields are read-only DVar values taken from the running interview.
        /// </summary>
        DVar SurveyorExtRefID { get;}
        DVar SurveyorName { get;}
        DVar SurveyorFirstName { get;}
        DVar SurveyorLastName { get;}
        DVar Ticket { get;}
        DVar SubjectProp(string inPropName);
        ISubjectProps GetSubjectProps();
        IBaseSubjectProps GetBaseSubjectProps();
        /// <summary>
        /// Reads props from another store by store id, sub-store and unique key instead of the
        /// current subject.
        /// </summary>
        ISubjectProps GetExternalSubjectProps(int inStoreID, string inSubStore, string inUserUnique);
        DVar ExternParam(string inParamName);
        /// <summary>
        /// OutputParams can be written; InputParams is read-only through IVariablesRO.
        /// </summary>
        IVariables OutputParams { get; }
        IVariablesRO InputParams { get; }
        /// <summary>
        /// Returns a new variables container, separate from Vars and the global variable sets.
        /// </summary>
        IVariables CreateVars();
        void SetSubjectLocationID(int inLocationID, int inLocationStoreID);
        /// <summary>
        /// Overload without inLocationStoreID.
        /// </summary>
        void SetSubjectLocationID(int inLocationID);
        ILocationProps GetLocationProps();
        ILocationProps FindLocationByID(int inLocationID);
        string SubjectData { get;set;}
        string ExtRefNum { get; set; }
        DVar VisitStart { get; set; }
        DVar VisitEnd { get;set;}
        DVar VisitDay { get;set;}
        DVar VisitEndDay { get;set;}
        DVar VisitStartDay { get;set;}
        DVar TimeStamp { get; }
        DVar SubmitTime { get; }
        DVar UploadTime { get; }
        #region Reviewer Commands
        /// <summary>
        /// Settable score used by the reviewer flow.
        /// </summary>
        double QAScore { get;set;}
        #endregion
        string SurveyorComment { get; set; }
        string FreeScenarioName { get; set; }
        /// <summary>
        /// Adds to SurveyorComment instead of replacing it, as the setter does.
        /// </summary>
        void AppendSurveyorComment(string inAddition);
        #endregion

        bool IsChapterVisible(int inChapterIdx);
        void SetChapterVisible(int inChapterIdx, bool inShow);
        IChapterInfo GetChapter(int inChapterIdx);
        IChapterInfo QuestionChapter(int inQuesIdx);
        IChapterInfo GetRootChapter();
        IChapterInfo[] GetAllChapters();
        int[] GetAllQuestions();
        IChapterInfo[] GetNotCompletedChapters();
        string GetNotCompletedChaptersAsString();
        /// <summary>
        /// Refreshes the table of contents after chapter visibility or text changes.
        /// </summary>
        void UpdateTOC();

        #region Attachments
        /// <summary>
        /// attachment name will be used to get: description+size+prefetch
        /// information about the attachment
        /// </summary>
        string GetAttachment(string inAttachmentName);
        /// <summary>
        /// Looked up by name, like GetAttachment. HasAttachment can be checked before either call.
        /// </summary>
        string GetAttachmentID(string inAttachmentName);
        bool HasAttachment(string inAttachmentName);//True if inAttachmentName exists
        DVar ExtFunc(string inAttachmentName, int inFunctionCode, params DVar[] inParams);
        /// <summary>
        /// Same calling form as ExtFunc, but returns an array of DVar instead of one.
        /// </summary>
        DVar[] ExtFuncArray(string inAttachmentName, int inFunctionCode, params DVar[] inParams);

        bool AttachFile(string inFilePath);
        /// <summary>
        /// The pairs differ by verb: File versus Copy. The Copy forms attach a copy of the file at
        /// inFilePath.
        /// </summary>
        bool AttachCopy(string inFilePath);
        bool AttachFile(string inFilePath, string inDesc, string inName, bool inLinkToQuestion);
        bool AttachCopy(string inFilePath, string inDesc, string inName, bool inLinkToQuestion);
        /// <summary>
        /// inExt gives the extension of the linked content, since a link has no file path to take
        /// it from.
        /// </summary>
        bool AttachLink(string inLink, string inDesc, string inName, bool inLinkToQuestion, string inExt);
        #endregion

        #region UL functionality

        /// <summary>
        /// Fill inList with inListName from current UL
        /// </summary>
        int FillFromUL(IListSource ioList, string inListName);

        #region Attachments
        /// <summary>
        /// Gets table defs from a DB on an attachment
        /// </summary>
        ITable GetTableFromAttachment(string inAttachmentName, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder);
        /// <summary>
        /// Adds inGroup for grouping. Otherwise the same as the six-argument form.
        /// </summary>
        ITable GetTableFromAttachment(string inAttachmentName, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder, string inGroup);


        /// <summary>
        /// Fill inList from a DB on an attachment
        /// </summary>
        int FillFromAttachment(IListSource ioList, string inAttachmentName, string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere, string inOrder);
        /// <summary>
        /// inDefaultGroupBy appears only on the longest Fill overloads, next to inGroup.
        /// </summary>
        int FillFromAttachment(IListSource ioList, string inAttachmentName, string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);
        #endregion

        #region Locations
        ITable GetTableFromLocation();
        ITable GetTableFromLocation(string inColumns, string inWhere, string inOrder);
        ITable GetTableFromLocation(string inColumns, string inWhere, string inOrder, string inGroup);
        /// <summary>
        /// Fill inList from location.
        /// </summary>
        int FillFromLocation(IListSource ioList);
        /// <summary>
        /// Fill inList from location that matchs the inFilterColumn in inCompare.
        /// </summary>
        int FillFromLocationFilter(IListSource ioList, string inFilterColumn, DVar inCompare);
        /// <summary>
        /// Fill inList from location that match the inFilterColumn in inCompare and display the inTextExp and value inValExp
        /// </summary>
        int FillFromLocationFilter(IListSource ioList, string inTextExp, string inValExp, string inFilterColumn, DVar inCompare);
        /// <summary>
        /// Groups by inGroup instead of filtering.
        /// </summary>
        int FillFromLocationGroup(IListSource ioList, string inGroup);
        /// <summary>
        /// Fill inList from location filtered by inWhere and sorted by inOrder
        /// </summary>
        int FillFromLocation(IListSource ioList, string inWhere, string inOrder);
        /// <summary>
        /// Fill inList from location with text inTextExp and value inValExp
        /// </summary>
        int FillFromLocation(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder);
        int FillFromLocation(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);
        #endregion

        #region QA Attachments
        /// <summary>
        /// Gets table defs from a Store
        /// </summary>
        ITable GetTableFromStore(string inStoreName);
        ITable GetTableFromStore(string inStoreName, string inColumns, string inWhere, string inOrder);
        ITable GetTableFromStore(string inStoreName, string inColumns, string inWhere, string inOrder, string inGroup);

        /// <summary>
        /// Fill inList from Store.
        /// </summary>
        int FillFromStore(IListSource ioList, string inStoreName);
        int FillFromStoreFilter(IListSource ioList, string inStoreName, string inFilterColumn, DVar inCompare);
        int FillFromStoreFilter(IListSource ioList, string inStoreName, string inTextExp, string inValExp, string inFilterColumn, DVar inCompare);
        int FillFromStoreGroup(IListSource ioList, string inStoreName, string inGroup);
        /// <summary>
        /// Fill inList from Store.
        /// </summary>
        int FillFromStore(IListSource ioList, string inStoreName, string inWhere, string inOrder);
        /// <summary>
        /// Fill inList from Store.
        /// </summary>
        int FillFromStore(IListSource ioList, string inStoreName, string inTextExp, string inValExp, string inWhere, string inOrder);
        int FillFromStore(IListSource ioList, string inStoreName, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);
        
        /// <summary>
        /// Fill inList from a Store.
        /// </summary>
        int FillFromStore(IListSource ioList, int inStoreID, string inSubStore, string inTextExp, string inValExp, string inWhere, string inOrder);
        /// <summary>
        /// Addresses the store by numeric id and sub-store. The other FillFromStore overloads use a
        /// name.
        /// </summary>
        int FillFromStore(IListSource ioList, int inStoreID, string inSubStore, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup);

        #endregion

        #region Files
        ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable);
        /// <summary>
        /// Gets table defs from a DB in a File.
        /// </summary>
        ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder);
        ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder, string inGroup);

        /// <summary>
        /// The filter overload takes a column and a DVar to compare, instead of a where string.
        /// </summary>
        int FillFromDBFileFilter(IListSource ioList, string inFilePath, string inDBPass, string inTable, string inTextExp, string inValExp, string inFilterColumn, DVar inCompare);
        int FillFromDBFileGroup(IListSource ioList, string inFilePath, string inDBPass, string inTable, string inGroup);
        /// <summary>
        /// Fill inList from a DB in a File.
        /// </summary>
        int FillFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere, string inOrder);
        int FillFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);
        #endregion

        #region Subject Store
        ITable GetTableFromSubjectStore();
        ITable GetTableFromSubjectStore(string inColumns, string inWhere, string inOrder);
        ITable GetTableFromSubjectStore(string inColumns, string inWhere, string inOrder, string inGroup);

        /// <summary>
        /// Fill inList from Subject Store.
        /// </summary>
        int FillFromSubjectStore(IListSource ioList);
        int FillFromSubjectStoreFilter(IListSource ioList, string inFilterColumn, DVar inCompare);
        int FillFromSubjectStoreFilter(IListSource ioList, string inTextExp, string inValExp, string inFilterColumn, DVar inCompare);
        int FillFromSubjectStoreGroup(IListSource ioList, string inGroup);
        /// <summary>
        /// Fill inList from Subject Store filtered by inWhere and sorted by inOrder.
        /// </summary>
        int FillFromSubjectStore(IListSource ioList, string inWhere, string inOrder);
        /// <summary>
        /// Fill inList from Subject Store with text inTextExp and value inValExp.
        /// </summary>
        int FillFromSubjectStore(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder);
        int FillFromSubjectStore(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy);
        #endregion 
        #endregion

        #region Common Functions

        void ResetQuestion(int inQuesIdx);

        #region List Manipulations
        /// <summary>
        /// Returns an empty IListSource for the Fill methods to populate.
        /// </summary>
        IListSource CreateEmptyList();
        #endregion

        #endregion

        #region Sub Interface
        /// <summary>
        /// Returns another IUserAccessiable, so calls can be chained up through the parents.
        /// </summary>
        IUserAccessiable Parent { get; }
        #endregion

        #region Serial Port Functionality
        ISerial GetSerial(string inPort);
        /// <summary>
        /// Declared next to GetSerial with the same argument; the Try prefix names the variant to
        /// use when the port may be missing.
        /// </summary>
        ISerial TryGetSerial(string inPort);
        #endregion Serial Port

        #region User defined attachment and Special Interview Opening Functions
        bool AttachUserFile(string inPrompt);
        bool AttachUserCopy(string inPrompt);
        /// <summary>
        /// Prompt-based forms of AttachFile and AttachCopy: the user picks the file.
        /// </summary>
        bool AttachUserFile(string inPrompt, string inDesc, string inName, bool inLinkToQuestion);
        bool AttachUserCopy(string inPrompt, string inDesc, string inName, bool inLinkToQuestion);
        string CreateAttachment();
        string CreateAttachment(string inDir);
        string CreateAttachment(string inDesc, string inName);
        /// <summary>
        /// inDir sets where the attachment is created. The returned string identifies it.
        /// </summary>
        string CreateAttachment(string inDir, string inDesc, string inName, bool inLinkToQuestion);
        string[] GetAttachedFiles();
        string[] GetAttachedFilesNames();
        string GetAttachmentByName(string inName);
        void RemoveAttachment(string inFile);
        void RemoveAttachmentByName(string inName);
        /// <summary>
        /// Opens an http address in the device's browser.
        /// </summary>
        /// <returns>True if succeeded</returns>
        bool BrowseTo(string inURL);
        /// <summary>
        /// Redirects to inURL.
        /// </summary>
        void RedirectTo(string inURL);
        /// <summary>
        /// Same as RedirectTo(string inURL) but will allow to specify which question to return to.
        /// </summary>
        void RedirectTo(string inURL, int inQuestionIndexToReturnTo);

        /// <summary>
        /// Creates an Intent info object that can be used with StartIntent
        /// </summary>
        /// <returns>IIntentInfo</returns>
        IIntentInfo CreateIntentInfo();

        /// <summary>
        /// Starts an intent with inTicket and the info created by CreateIntentInfo().
        /// </summary>
        /// <returns>True if succeeded.</returns>
        bool StartIntent(string inTicket, IIntentInfo inInfo);

        /// <summary>
        /// Open an external process with inParams.
        /// </summary>
        bool RunProcess(string inFile, string inParams);
        /// <summary>
        /// Open a file previously added with either AttachFile or AttachCopy. And pass the params to it.
        /// </summary>
        bool RunFile(string inFile, string inParams);
        #endregion

        #region DVar Generation
        /// <summary>
        /// Controls the creation of a DVar and its type according to the value
        /// </summary>
        DVar CreateDVar(Object o);
        #endregion

        #region Locations
        /// <summary>
        /// Read-only; ClearSubjectGPSLocation and the setter below change the stored subject
        /// location.
        /// </summary>
        bool SubjectHasFakeLocation { get; }
        void ClearSubjectGPSLocation();
        ISimpleCoordinates SubjectGPSLocation { get;set;}
        #endregion

        #region GPS Functions
        /// <summary>
        /// Creates coordinates from latitude and longitude
        /// </summary>
        ISimpleCoordinates CreateCoords(double inLatitude, double inLongitude);
        /// <summary>
        /// Creates coordinates from latitude and longitude with an optional address
        /// </summary>
        ISimpleCoordinates CreateCoords(double inLatitude, double inLongitude, string inAddress);
        /// <summary>
        /// Creates coordinates from latitude and longitude degrees, minutes and seconds
        /// </summary>
        ISimpleCoordinates CreateCoords(int inLatDegrees, int inLatMinutes, double inLatSeconds, int inLongDegrees, int inLongMinutes, double inLongSeconds);
        /// <summary>
        /// Creates coordinates from latitude and longitude degrees, minutes and seconds with an optional address
        /// </summary>
        ISimpleCoordinates CreateCoords(int inLatDegrees, int inLatMinutes, double inLatSeconds, int inLongDegrees, int inLongMinutes, double inLongSeconds, string inAddress);

        [Impl.HideMe]
        ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude);
        [Impl.HideMe]
        ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude, string inAddress);
        [Impl.HideMe]
        ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes, double inLongSeconds, int inLatDegrees, int inLatMinutes, double inLatSeconds);
        [Impl.HideMe]
        ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes, double inLongSeconds, int inLatDegrees, int inLatMinutes, double inLatSeconds, string inAddress);

        /// <summary>
        /// Returns the last GPS reading.
        /// </summary>
        ICoordinates GetGPSLocation();

        /// <summary>
        /// Returns the last GPS information.
        /// </summary>
        IGPSInfo GetGPSInfo();
        /// <summary>
        /// Open the GPS device.
        /// </summary>
        /// <returns>True if succeeded</returns>
        bool OpenGPS();
        /// <summary>
        /// Returns true if GPS open returned True.
        /// </summary>
        bool GPSOpen { get; }

        /// <summary>
        /// Is the airplane mode enabled.
        /// </summary>
        bool IsAirplaneModeEnabled { get; }

        /// <summary>
        /// Are location services enabled
        /// </summary>
        bool IsLocationServicesEnabled { get; }

        /// <summary>
        /// Show the native location services settings
        /// </summary>
        void ShowLocationServicesSettings();

        /// <summary>
        /// Close the connection to the GPS device
        /// </summary>
        bool CloseGPS();
        #endregion

        #region Time Functions
        /// <summary>
        /// Each returns a double in its own unit. A one-minute gap gives 60000 from
        /// TimeDiffMilliSeconds, 60 from TimeDiffSeconds and 1 from TimeDiffMinutes.
        /// </summary>
        double TimeDiffMilliSeconds(DVar inDate1, DVar inDate2);
        double TimeDiffSeconds(DVar inDate1, DVar inDate2);
        double TimeDiffMinutes(DVar inDate1, DVar inDate2);
        double TimeDiffHours(DVar inDate1, DVar inDate2);
        double TimeDiffDays(DVar inDate1, DVar inDate2);
        double TimeDiffMonths(DVar inDate1, DVar inDate2);
        double TimeDiffYears(DVar inDate1, DVar inDate2);
        #endregion

        #region System Texts
        void SetPageTextFormat(ePageType inPage, params DVar[] inValues);
        void SetPageText(ePageType inPage, string inText);
        /// <summary>
        /// Get the page text
        /// </summary>
        string GetPageText(ePageType inPage);
        #endregion

        #region Message Box Functionality
        /// <summary>
        /// inMilliSeconds is in milliseconds: 1000 is one second.
        /// </summary>
        void Sleep(int inMilliSeconds);
        void Prompt(string inPrompt);
        /// <summary>
        /// Ask returns the pressed button as eAskResult. AsyncAsk returns nothing, and its answer
        /// is tied to inTicket.
        /// </summary>
        eAskResult Ask(string inPrompt, eAskButtons inButtons);
        void Prompt(DVar inPrompt);
        void StopS();
        eAskResult Ask(DVar inPrompt, eAskButtons inButtons);
        /// <summary>
        /// inTicket is what identifies this prompt once the answer comes back.
        /// </summary>
        void AsyncAsk(string inTicket, DVar inPrompt, eAskButtons inButtons);
        #endregion

        #region Execution Control
        void DoCustomAction(string inActionName);
        #endregion

        #region Score Question
        /// <summary>
        /// Check if the question is included in the scoring.
        /// </summary>
        bool IsQuestionScored(int inQuesIdx);
        /// <summary>
        /// Include/Exclude the question from the scoring calcuation
        /// </summary>
        void SetQuestionScored(int inQuesIdx, bool inIncluded);
        #endregion

        #region Font / stlye
        void SetQuestionFontScale(int inQuestion, eFontSize inFontSize);
        void SetAnswerFontScale(int inQuestion, eFontSize inFontSize);
        void SetTopicFontScale(int inQuestion, eFontSize inFontSize);

        /// <summary>
        /// Allows to customise the font for each individual question in surveys
        /// </summary>
        /// <param name="inQuestion">Question to change the font for</param>
        /// <param name="inValue">Percentage to set</param>
        void SetQuestionFontScalePercent(int inQuestion, int inValue);
        /// <summary>
        /// Allows to customise the font for each individual question's answers in surveys
        /// </summary>
        /// <param name="inQuestion">Question to change the font for</param>
        /// <param name="inValue">Percentage to set</param>
        void SetQuestionAnswerFontScalePercent(int inQuestion, int inValue);
        /// <summary>
        /// Allows to customise the font for each individual question's topics in surveys
        /// </summary>
        /// <param name="inQuestion">Question to change the font for</param>
        /// <param name="inValue">Percentage to set</param>
        void SetQuestionTopicFontScalePercent(int inQuestion, int inValue);
        #endregion

        #region Debug Functions

        #region Error functions
        string LastError { get; }
        #endregion

        #region Q/V Reference numbers and names
        /// <summary>
        /// QRef and VRef go from index or name to a reference number; VarName goes from index to
        /// name.
        /// </summary>
        int QRef(int inQuesIdx);
        int VRef(string inVariableName);
        string VarName(int inQuesIdx); 
        #endregion

        #endregion

        #region Visibility Chains
        void FilterAnswersByAnswers(int inTargetQuesIdx, params int[] inSourceIndices);
        void FilterTopicsByAnswers(int inTargetQuesIdx, params int[] inSourceIndices);
        /// <summary>
        /// Same inShow and inReset meaning as the SetAnswerVisible overloads, driven by the answers
        /// of the source questions.
        /// </summary>
        void FilterAnswersByAnswers(int inTargetQuesIdx, bool inShow, params int[] inSourceIndices);
        void FilterTopicsByAnswers(int inTargetQuesIdx, bool inShow, params int[] inSourceIndices);
        void FilterAnswersByAnswers(int inTargetQuesIdx, bool inShow, bool inReset, params int[] inSourceIndices);
        void FilterTopicsByAnswers(int inTargetQuesIdx, bool inShow, bool inReset, params int[] inSourceIndices);

        /// <summary>
        /// inSourceIdx is one source question, and inValues lists the topic values that drive the
        /// filter.
        /// </summary>
        void FilterAnswersByTopics(int inTargetQuesIdx, int inSourceIdx, params int[] inValues);
        void FilterTopicsByTopics(int inTargetQuesIdx, int inSourceIdx, params int[] inValues);
        void FilterAnswersByTopics(int inTargetQuesIdx, bool inShow, int inSourceIdx, params int[] inValues);
        void FilterTopicsByTopics(int inTargetQuesIdx, bool inShow, int inSourceIdx, params int[] inValues);
        void FilterAnswersByTopics(int inTargetQuesIdx, bool inShow, bool inReset, int inSourceIdx, params int[] inValues);
        void FilterTopicsByTopics(int inTargetQuesIdx, bool inShow, bool inReset, int inSourceIdx, params int[] inValues);
        #endregion

        #region Random & Sort
        void SortAnswers(int inQuesIdx);
        void SortAnswers(int inQuesIdx, bool inDesc);
        int[] RandomizeAnswers(int inQuesIdx);
        /// <summary>
        /// Supplying inRandomArray fixes the order instead of drawing a new one. The returned array
        /// is the order that was applied.
        /// </summary>
        int[] RandomizeAnswers(int inQuesIdx, int[] inRandomArray);

        void SortTopics(int inQuesIdx);
        void SortTopics(int inQuesIdx, bool inDesc);
        int[] RandomizeTopics(int inQuesIdx);
        int[] RandomizeTopics(int inQuesIdx, int[] inRandomArray);

        #region Helpers for Sorting
        /// <summary>
        /// ioResult and ioIdx are ref parameters, updated in place by the call.
        /// </summary>
        bool DoCyclicJump(int[] inArrayQ, int inStart, int inEnd, int inJumpAtEnd, ref eJumpQuestionResult ioResult, ref int ioIdx);
        /// <summary>
        /// Returns the position after inCurrPos in a cyclic array, wrapping to the start after the
        /// end.
        /// </summary>
        int GetNextCyclicArrayPosition(int[] inArray, int inCurrPos);
        int[] CreateRandomCyclicArray(int inSize);
        int[] CreateCyclicArray(int inSize, int inStart);
        int[] CreateRandomArray(int inSize);
        /// <summary>
        /// The second overload bounds the values by inMinValue and inMaxValue.
        /// </summary>
        int[] CreateRandomArray(int inSize, int inMinValue, int inMaxValue);
        int[] RandomizeArray(int[] inArray);
        int[] ExpandSeqArray(int[] inArray, int inLength);
        /// <summary>
        /// IntArrayToString and StringToIntArray convert in opposite directions, so an array can be
        /// stored as text and read back.
        /// </summary>
        string IntArrayToString(int[] inArray);
        int[] StringToIntArray(string inString);
        #endregion
        #endregion

        #region Answers to arrays
        int[] GetAnswers(int inQuesIdx);
        int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx);

        int[] GetAnswers(int inQuesIdx, bool inRandom);
        int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx, bool inRandom);

        /// <summary>
        /// inMaxSize caps how many answers are returned; inRandom shuffles them.
        /// </summary>
        int[] GetAnswers(int inQuesIdx, int inMaxSize, bool inRandom);
        int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx, int inMaxSize, bool inRandom);

        int[] GetAnswersIter(int inQuesIdx, int inIter);
        int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter);

        int[] GetAnswersIter(int inQuesIdx, int inIter, bool inRandom);
        int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter, bool inRandom);

        int[] GetAnswersIter(int inQuesIdx, int inIter, int inMaxSize, bool inRandom);
        int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter, int inMaxSize, bool inRandom);

        bool InArray(int inValue, int[] inArray);
        /// <summary>
        /// The int and DVar forms compare different types. Pick the one matching the values.
        /// </summary>
        bool InArray(DVar inValue, params DVar[] inArray);
        int[] CreateIntArray(params int[] inParams);
        DVar[] CreateArray(params DVar[] inParams);
        /// <summary>
        /// Returns the position of inValue in the array.
        /// </summary>
        int IndexOfInt(int inValue, params int[] inArray);
        int IndexOf(DVar inValue, params DVar[] inArray);
        #endregion

        #region Multiple visibility visibility
        /// <summary>
        /// The Pos forms take no index, only the values string.
        /// </summary>
        ItemVisibleRef AVRef(int inAnsIdx, string inValues);
        ItemVisibleRef AVPosRef(string inValues);
        ItemVisibleRef TVRef(int inTopicIdx, string inValues);
        ItemVisibleRef TVPosRef(string inValues);

        void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, params ItemVisibleRef[] inAVRefs);
        void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, bool inShow, params ItemVisibleRef[] inAVRefs);
        /// <summary>
        /// Same inShow and inReset pattern, applied to topics for each ItemVisibleRef.
        /// </summary>
        void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, bool inShow, bool inReset, params ItemVisibleRef[] inAVRefs);

        void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, params ItemVisibleRef[] inAVRefs);
        void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, bool inShow, params ItemVisibleRef[] inAVRefs);
        void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, bool inShow, bool inReset, params ItemVisibleRef[] inAVRefs);

        bool IsMatch(string inValues, DVar inMatch);
        /// <summary>
        /// inMatchEmpty decides whether an empty inMatch counts as a match.
        /// </summary>
        bool IsMatch(string inValues, DVar inMatch, bool inMatchEmpty);
        #endregion

        #region Iterations
        #region Query

        /// <summary>
        /// Return the iterations of inChapterIndex
        /// </summary>
        int[] GetChapterIterations(int inChapterIndex);
        int[] GetQuestionIterations(int inQuesIdx);
        string[] GetChapterIterationsNames(int inChapterIndex);
        string[] GetQuestionIterationsNames(int inQuesIdx);
        /// <summary>
        /// IterationName and IterationIndex describe the iteration running now.
        /// </summary>
        string IterationName { get; }
        int IterationIndex { get; }
        #endregion
        #endregion

        #region Device and Subject Identities

        /// <summary>
        /// Identifier of the interview on the device.
        /// </summary>
        int SID { get; }

        /// <summary>
        /// Device Index used for identifying an interview on the device.
        /// </summary>
        int DeviceIndex { get; }

        /// <summary>
        /// The current interview number on the device.
        /// </summary>
        int SurveyIndex { get; }

        /// <summary>
        /// String forms of the indices, for display.
        /// </summary>
        string DisplaySurveyIndex { get; }

        string DisplayDeviceIndex { get; }

        IULValues ULValues { get; }

        IUIMgr UIMgr { get; }

        void OpenUserSelection(string inTag);

        IConnectionMgr ConnectionMgr { get; }

        /// <summary>
        /// Returns a list of quotas for a given survey
        /// </summary>
        IExternalQuotaMgr GetQuotasForSurvey(System.Guid inSurveyID);

        IQuotaMgr QuotaMgr { get; }

        IChildMgr ChildMgr { get; }

        IExecutionMgr ExecutionMgr { get; }

        /// <summary>
        /// Manages Field language switch options (e.g. current language, languages list, switch language)
        /// </summary>
        ILanguageMgr LanguageMgr { get; }

        /// <summary>
        /// Manages Survey timers
        /// </summary>
        ITimers Timers { get; }

        IFileMonitors FileMonitors { get; }
        #endregion

        #region Trace
        /// <summary>
        /// Format placeholders are filled from the params DVar values, like stringFormat.
        /// </summary>
        void Trace(string inFormat, params DVar[] inParams);

        #endregion

        #region Round, Floor, Number Formatting
        /// <summary>
        /// Both return DVar, so the result keeps the DVar type instead of becoming a double.
        /// </summary>
        DVar Round(DVar inValue);
        DVar Floor(DVar inValue);

        /// <summary>
        /// Formats number with a decimal point and 'inDecimalNumbers' number of digits after it.
        /// </summary>
        /// <param name="inValue">Value to be formatted</param>
        /// <param name="inDecimalNumbers">Number of digits after decimal point</param>
        /// <param name="inTrailingZeros">If set to false, the function will not display trailing zeroes</param>
        string FormatNumber(DVar inValue, int inDecimalNumbers, bool inTrailingZeros);

        /// <summary>
        /// Formats number according to the invariant culture with a decimal point and 'inDecimalNumbers' number of
        /// digits after it.
        /// </summary>
        /// <param name="inValue">Value to be formatted</param>
        /// <param name="inDecimalNumbers">Number of digits after decimal point</param>
        /// <param name="inTrailingZeros">If set to false, the function will not display trailing zeroes</param>
        string FormatNumberInvariant(DVar inValue, int inDecimalNumbers, bool inTrailingZeros);

        /// <summary>
        /// Formats with DVar arguments in the String.Format style.
        /// </summary>
        string stringFormat(string inFormat, params DVar[] inParams);
        #endregion

        #region Locate Address and Reverse Geo Coding
        /// <summary>
        /// Finds coordinates for a human readable address.
        /// </summary>
        ISimpleCoordinates LocateAddress(string inAddress);
        /// <summary>
        /// Finds the address components for the given coordinates.
        /// </summary>
        string[] GetAddressInfo(ISimpleCoordinates inCoords);
        #endregion

        bool SnapPicture(bool inFrontCamera);
        /// <summary>
        /// inVideoAttachmentLength is a long. The Attachment form names an attachment, and the
        /// LocalPath form takes a path.
        /// </summary>
        string StartFrontFacingCameraAttachment(string inAttachmentNameToCapture, string inVideoAttachment, long inVideoAttachmentLength);
        string StartFrontFacingCameraLocalPath(string inAttachmentNameToCapture, string inVideoAttachmentPath, long inVideoAttachmentLength);

        string StartFrontFacingCameraAttachment(string inAttachmentNameToCapture, string inVideoAttachment, bool inShowControls, long inVideoAttachmentLength);
        string StartFrontFacingCameraLocalPath(string inAttachmentNameToCapture, string inVideoAttachmentPath, bool inShowControls, long inVideoAttachmentLength);

        /// <summary>
        /// Create a marker for the MapMarker
        /// </summary>
        /// <param name="inBackgroundColorRGB">0xFF00FF</param>
        /// <param name="inTextColorRGB">0xFFFF40</param>
        IMapMarker CreateMapMarker(ISimpleCoordinates position, string text, int inBackgroundColorRGB, int inTextColorRGB);
        /// <summary>
        /// Overload without colours.
        /// </summary>
        IMapMarker CreateMapMarker(ISimpleCoordinates position, string text);

        /// <summary>
        /// Use this call to allow the Interview Summary to show.
        /// </summary>
        void ShowInterviewSummary();

        #region UI labels
        void SetExtraLabelTextFormat(int inQuesIdx, eExtraLabel inExtraLabel, params DVar[] inValues);
        void SetExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel, string inText);
        string GetExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel);
        string GetExtraLabelOriginalText(int inQuesIdx, eExtraLabel inExtraLabel);
        string GetExtraLabelOriginalText(int inQuesIdx, eExtraLabel inExtraLabel, int inLanguageID);

        void SetInstructionsTextFormat(int inQuesIdx, params DVar[] inValues);
        void SetInstructionsText(int inQuesIdx, string inText);
        string GetInstructionsText(int inQuesIdx);
        string GetInstructionsOriginalText(int inQuesIdx);
        string GetInstructionsOriginalText(int inQuesIdx, int inLanguageID);

        #endregion

        #region External List Question

        /// <summary>
        /// This function sets answer value and text for current question index. 
        /// </summary>
        bool AddExternalListAnswer(int inQuesIdx, string inValue, string inDisplay);
        /// <summary>
        /// Allows to set the answer for a question inside a repeat with external list
        /// </summary>
        bool AddExternalListAnswerIter(int inQuesIdx, string inValue, string inDisplay, int inIteration);
        /// <summary>
        /// The string overload takes the full iteration path.
        /// </summary>
        bool AddExternalListAnswerIter(int inQuesIdx, string inValue, string inDisplay, string inFullIteration);
        /// <summary>
        /// This function sets answer code for current question index with an OtherSpecify answer
        /// </summary>
        bool AddExternalListAnswerOtherSpecify(int inQuesIdx, string inAnswerCode, string inOtherSpecify);
        /// <summary>
        /// Allows to set the answer for a question inside a repeat with external list OtherSpecify
        /// </summary>
        bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inAnswerCode, string inOtherSpecify, int inIteration);
        bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inAnswerCode, string inOtherSpecify, string inFullIteration);
        /// <summary>
        /// This function sets answer value and display text for current question index. 
        /// </summary>
        bool AddExternalListAnswerOtherSpecify(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify);
        /// <summary>
        /// Allows to set the answer for a question inside a repeat with external list
        /// </summary>
        bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify, int inIteration);
        bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify, string inFullIteration);
        #endregion

        /// <summary>
        /// Builds the string iteration path that the string-inIter overloads take.
        /// </summary>
        string CreateMultiIterationsString(params int[] inIterations);

        string GetParentIterationName(int inParentLevel);
        /// <summary>
        /// inParentLevel selects how many levels up to read.
        /// </summary>
        int GetParentIterationIndex(int inParentLevel);
        string GetParentIterationIndexPath(int inParentLevel);

        bool ContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, string inIter);
        bool NotContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, string inIter);
        /// <summary>
        /// Checks if a topic has a value or a topic has a value that is contained
        /// in multiple selected topics in a grid, using FullIteration.
        /// </summary>
        bool ContainsChoiceIter(int inQuesIdx, int inTopicIndex, Object inValue, string inIter);
        bool ContainsChoiceIterOneOf(int inQuesIdx, int inTopicIndex, string inIter, params object[] inValue);
        bool ContainsIter(int inQuesIdx, Object inValue, string inIter);
        bool ContainsIterOneOf(int inQuesIdx, string inIter, params Object[] inValues);
        bool NotContainsIter(int inQuesIdx, Object inValue, string inIter);
        bool AnsweredIter(int inQuesIdx, string inIteration, bool inTakeNullIntoAccount);
        bool AnsweredIter(int inQuesIdx, string inIteration);
        bool NotAnsweredIter(int inQuesIdx, string inIteration);
        bool SetAnswerIter(int inQuesIdx, string inIter, params DVar[] inValues);
        [Obsolete("Use SetAnswerWithAdditionalTextsIter instead")]
        bool SetAnswerWithAdditionalIter(int inQuesIdx, string inIter, string inData, params DVar[] inValues);
        bool SetAnswerChoiceIter(int inQuesIdx, int inTopic, string inIter, params DVar[] inValues);
        void ClearAnswerIter(int inQuesIdx, string inIter);
        void ClearWasAnsweredIter(int inQuesIdx, string inIter);
        int NumOfSelectedChoicesIter(int inQuesIdx, string inIter);
        int NumOfSelectedChoicesChoiceIter(int inQuesIdx, int inTopic, string inIter); //Grid
        DVar AnswerChoiceIter(int inQuesIdx, int inChoiceIdx, string inIter);
        DVar AnswerChoiceSelectionIter(int inQuesIdx, int inTopicIdx, int inChoiceIdx, string inIter); //Grid
        string SelectedAnswerTextIter(int inQuesIdx, string inIter, bool inUseOtherSpecText);
        string SelectedAnswerTextIter(int inQuesIdx, string inIter);
        string SelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, string inIter); //Grid
        [Obsolete("Use AdditionalAnswerTextIter instead")]
        string AdditionalTextIter(int inQuesIdx, string inIter);
        DVar AnswerIter(int inQuesIdx, string inIter);
        /// <summary>
        /// Adds inAllowNullAnswer before inIter. Unlike the other Iter overloads, the iteration is
        /// not the second argument.
        /// </summary>
        [Impl.HideMe]
        DVar AnswerIter(int inQuesIdx, bool inAllowNullAnswer, string inIter);
        int[] GetAnswersIter(int inQuesIdx, string inIter);
        int[] GetAnswersIter(int inQuesIdx, string inIter, bool inRandom);
        int[] GetAnswersIter(int inQuesIdx, string inIter, int inMaxSize, bool inRandom);

        int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inIter);
        int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inIter, bool inRandom);
        int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inIter, int inMaxSize, bool inRandom); 
        bool EqualsIter(int inQuesIdx, object inValue, string inFullIteration);
        [Obsolete("Use AdditionalAnswerTextIter instead")]
        DVar AdditionalValueIter(int inQuesIdx, string inIter);
        /// <summary>
        /// Check if question being answered supports on codes answers
        /// </summary>
        bool IsCodesAnswer(int inQuesIdx);
        /// <summary>
        /// Check if question being answered supports on codes answers per iteration
        /// </summary>
        bool IsCodesAnswerIter(int inQuesIdx, int inIter);
        /// <summary>
        /// Check if question being answered supports on codes answers per iteration
        /// </summary>
        bool IsCodesAnswerIter(int inQuesIdx, string inFullIteration);
        /// <summary>
        /// Check if question being answered supports on codes answers per iteration
        /// </summary>
        [Impl.HideMe]
        bool IsCodesAnswerIter(int inQuesIdx, string inFullIteration, bool inTakeNullIntoAccount);
        /// <summary>
        /// Set a value to codes answer
        /// </summary>
        bool SetAnswerCode(int inQuesIdx, string inCode);
        /// <summary>
        /// Set a value to codes answer
        /// </summary>
        bool SetAnswerCodeIter(int inQuesIdx, string inCode, int inIteration);
        /// <summary>
        /// Set a value to codes answer
        /// </summary>
        bool SetAnswerCodeIter(int inQuesIdx, string inCode, string inFullIteration); 

        /// <summary>
        /// Sends SMS to inPhoneNumber with inTextToSend. 
        /// Returns true on success false on failure
        /// </summary>
        bool SendSMSMessage(string inPhoneNumber, string inTextToSend);
        /// <summary>
        /// Identical to SendSMSMessage function except that it will not popup any messagebox to the user during run time.
        /// </summary>
        bool SendSMSMessageSilent(string inPhoneNumber, string inTextToSend);
        /// <summary>
        /// Sends an e-mail through inProviderName
        /// </summary>
        string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage);
        /// <summary>
        /// Identical to SendEmail function with possiblity to send HTML formated Email
        /// </summary>
        string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML);
        /// <summary>
        /// Issue a call to Web Service according to the options IWebServiceOptions
        /// </summary>
        string WebServiceGet(string inUrl);
        /// <summary>
        /// Returns the response as a string.
        /// </summary>
        string WebServiceGet(string inUrl, IWebServiceOptions inOptions);
        [Impl.HideMe]
        void WebServiceGet(string inUrl, IWebServiceOptions inOptions, Object inAction);
        /// <summary>
        /// The Sync form returns an IWebServiceResult instead of a plain string.
        /// </summary>
        IWebServiceResult WebServiceGetSync(string inUrl, IWebServiceOptions inOptions);

        /// <summary>
        /// Issue a POST command to a Web Service with data in inData
        /// </summary>
        string WebServicePost(string inUrl, string inData);
        string WebServicePost(string inUrl, string inData, IWebServiceOptions inOptions);
        [Impl.HideMe]
        void WebServicePost(string inUrl, string inData, IWebServiceOptions inOptions, Object inAction);
        IWebServiceResult WebServicePostSync(string inUrl, string inData, IWebServiceOptions inOptions);

        /// <summary>
        /// Creates the options object passed to the overloads above.
        /// </summary>
        IWebServiceOptions CreateWSOptions();
        #region Device ID
        /// <summary>
        /// Retrieves The Device ID
        /// </summary>
        int DeviceID { get;}
        #endregion

        #region File IO
        /// <summary>
        /// Writes the inText into a file with the path of inFileName.
        /// </summary>
        void WriteFileText(string inFileName, string inText);

        /// <summary>
        /// inAttachToInterview also attaches the written file to the interview.
        /// </summary>
        void WriteFileText(string inFileName, string inText, bool inAttachToInterview);

        void AppendFileText(string inFileName, string inText);

        /// <summary>
        /// The read calls return void, so they hand back no content directly.
        /// </summary>
        void ReadFileText(string inFileName);

        void ReadFileLines(string inFileName);

        void ReadFileBytes(string inFileName);

        /// <summary>
        /// Returns int, limiting the reported size to the 32-bit range.
        /// </summary>
        int GetFileSize(string inFileName);
        #endregion

        #region Byte[] and Base64 encoding converters
        /// <summary>
        /// Converts a byte[] into a Base64 encoded string.
        /// </summary>
        string BytesToBase64(byte[] inBytes);
        /// <summary>
        /// Converts a Base64 encoded string into a byte[]
        /// </summary>
        byte[] Base64ToBytes(string inBase64);
        #endregion

        #region String/Device Version Functions
        /// <summary>
        /// Compares a version value (i.e. 3.7.1234.1) against the device version.
        /// </summary>
        bool GetDeviceVersionAtLeast(string inOtherVersion);
        /// <summary>
        /// Return the device version as a string
        /// </summary>
        string DeviceVersion { get;}
        /// <summary>
        /// Compare two versions
        /// </summary>
        int CompareSTGVersion(string inVersion1, string inVersion2);
        /// <summary>
        /// Return the version of the survey as Integer type
        /// </summary>
        int SurveyVersion { get;}
        #endregion

        #region Rotation
        /// <summary>
        /// Returns the new order as an array. ResetSortAnswers and ResetSortTopics undo sorting and
        /// rotation.
        /// </summary>
        int[] RotateAnswers(int inQuesIdx);
        int[] RotateTopics(int inQuesIdx);
        void ResetSortAnswers(int inQuesIdx);
        void ResetSortTopics(int inQuesIdx);
        #endregion

        #region Mutli Open Ended
        /// <summary>
        /// Appends to the open-ended text instead of replacing it.
        /// </summary>
        bool AppendOpenEndedText(int inQuesIdx, string inText);
        bool AppendOpenEndedTextIter(int inQuesIdx, int inIter, string inText);
        bool AppendOpenEndedTextIter(int inQuesIdx, string inIter, string inText);
        bool AppendOpenEndedTextChoice(int inQuesIdx, int inTopic, string inText);
        bool AppendOpenEndedTextChoiceIter(int inQuesIdx, int inTopic, int inIter, string inText);
        bool AppendOpenEndedTextChoiceIter(int inQuesIdx, int inTopic, string inIter, string inText);
        #endregion

        #region Pre-Population
        /// <summary>
        /// Clears the answer to this question on all iterations
        /// </summary>
        void ClearAnswerAllIterations(int inQuesIdx);
        /// <summary>
        /// Allows to clear the "WasAnswered" property on a single question on all iterations
        /// </summary>
        void ClearWasAnsweredAllIterations(int inQuesIdx); 
        #endregion

        #region Outlook
        void AddCalendarEntry(DVar inStartTime, DVar inEndTime, string inTitle, string inDescription);

        void AddAlarmEntry(DVar inStartTime, string inMessage);
        #endregion

        #region Mega Answers
        [Impl.HideMe]
        DVar[] MegaGetAnswer(int inQuesIdx, bool inTakeNullIntoAccount, int? inTopicIndex, int? inUserIterIdx, bool inAsCoding, string inFullIteration, out bool outIsCode);
        [Impl.HideMe]
        bool MegaSetAnswer(int inQuesIdx, int? inTopicIndex, int? inUserIterIdx, string inFullIteration, string inAdditionalData, bool inIsCodesAnswers, params DVar[] inValues);
        #endregion

        #region Image Positioning answers
        ITopicOnImagePositioning ImagePositionAnswer(int inQuesIdx, int inTopicIdx);
        ITopicOnImagePositioning ImagePositionAnswerIter(int inQuesIdx, int inIter, int inTopicIdx);
        ITopicOnImagePositioning ImagePositionAnswerIter(int inQuesIdx, string inIter, int inTopicIdx);
        /// <summary>
        /// Stores X and Y, a long time value and a colour for one topic.
        /// </summary>
        void ImagePositionSetAnswer(int inQuesIdx, int inTopicIDx, int inX, int inY, long inTime, int inColor);
        void ImagePositionSetAnswerIter(int inQuesIdx, int inIter, int inTopicIDx, int inX, int inY, long inTime, int inColor);
        void ImagePositionSetAnswerIter(int inQuesIdx, string inIter, int inTopicIDx, int inX, int inY, long inTime, int inColor);
        #endregion

        /// <summary>
        /// DisplayInfo contains the Device Display Settings
        /// </summary>
        DisplayInfo DisplayInfo { get; }

        /// <summary>
        /// Use this function to parse Json
        /// </summary>
        object ParseJson(string inJson);

        /// <summary>
        /// Use this function to parse Xml
        /// </summary>
        object ParseXml(string inXml);

        /// <summary>
        /// Return the question's type.
        /// </summary>
        eULQuestionType GetQuestionType(int inQuesIdx);
        /// <summary>
        /// Returns the name of inEnum
        /// </summary>
        string GetEnumName(Enum inEnum);
        /// <summary>
        /// Extracts Additional Answer Text according to the answer identifier.
        /// </summary>
        string AdditionalAnswerText(int inQuesIdx, string inAnswerIdentifier);
        /// <summary>
        /// The iteration-aware overloads put inIter last.
        /// </summary>
        string AdditionalAnswerTextIter(int inQuesIdx, string inAnswerIdentifier, string inIter);
        string AdditionalAnswerTextIter(int inQuesIdx, string inAnswerIdentifier, int inIter);
        /// <summary>
        /// Extracts Additional Topic Text according to topic index.
        /// </summary>
        string TopicAdditionalText(int inQuesIdx, int inTopicIndex);
        string TopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, string inIter);
        string TopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, int inIter);
        /// <summary>
        /// Extracts Additional Answer text for a multi grid answer according to an answer identifier.
        /// </summary>
        string ChoiceAdditionalAnswerText(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier);
        string ChoiceAdditionalAnswerTextIter(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, string inIter);
        string ChoiceAdditionalAnswerTextIter(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, int inIter);
        /// <summary>
        /// Replaces current answer with multiple additional texts.
        /// </summary>
        bool SetAnswerWithAdditionalTexts(int inQuesIdx, params AnswerWithAdditionalText[] inValues);
        bool SetAnswerWithAdditionalTextsIter(int inQuesIdx, string inIter, params AnswerWithAdditionalText[] inValues);
        bool SetAnswerWithAdditionalTextsIter(int inQuesIdx, int inIter, params AnswerWithAdditionalText[] inValues);
        /// <summary>
        /// Sets Additional Text for the topic itself
        /// </summary>
        bool SetTopicAdditionalText(int inQuesIdx, int inTopicIndex, string inText);
        bool SetTopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, string inIter, string inText);
        bool SetTopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, int inIter, string inText);
        /// <summary>
        /// Sets Topic's Additional Texts for its answers
        /// </summary>
        bool SetAnswerChoiceAdditionalTexts(int inQuesIdx, int inTopicIndex, params AnswerWithAdditionalText[] inValues);
        bool SetAnswerChoiceAdditionalTextsIter(int inQuesIdx, int inTopicIndex, string inIter, params AnswerWithAdditionalText[] inValues);
        bool SetAnswerChoiceAdditionalTextsIter(int inQuesIdx, int inTopicIndex, int inIter, params AnswerWithAdditionalText[] inValues);
        /// <summary>
        /// Builds the AnswerWithAdditionalText items used by the SetAnswerWithAdditionalTexts
        /// calls.
        /// </summary>
        AnswerWithAdditionalText CreateAnswerWithAdditional(string inAnswerIdentifier, string inAdditional);
        /// <summary>
        /// Sets Additional Text of a single selection
        /// </summary>
        bool SetSelectedAnswerAdditionalText(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText);
        bool SetSelectedAnswerAdditionalTextIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, int inIter);
        bool SetSelectedAnswerAdditionalTextIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, string inIter);
        /// <summary>
        /// Overrides Additional Text of a single selection question
        /// </summary>
        bool SetSelectedAnswerAdditionalTextOverride(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText);
        bool SetSelectedAnswerAdditionalTextOverrideIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, int inIter);
        bool SetSelectedAnswerAdditionalTextOverrideIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, string inIter);
        /// <summary>
        /// Overrides additional text of a single selection grid question
        /// </summary>
        bool SetSelectedAnswerChoiceAdditionalTextOverride(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText);
        bool SetSelectedAnswerChoiceAdditionalTextOverrideIter(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText, int inIter);
        bool SetSelectedAnswerChoiceAdditionalTextOverrideIter(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText, string inIter);
        /// <summary>
        /// Disables the automatic GPS updates
        /// </summary>
        bool DisableAutomaticGPSUpdates { get; set; }

        /// <summary>
        /// Flag the interview for reviewer.
        /// </summary>
        void FlagInterview(string inComment);

        /// <summary>
        /// Clear a previously set Flag.
        /// </summary>
        void ClearFlag();
        /// <summary>
        /// Creates a new random order of the chapter iterations.
        /// </summary>
        bool ReRandomizeIterations(int inChapterIdx);

        #region Properties
        /// <summary>
        /// Access the running survey's properties.
        /// </summary>
        IVariables GetPropertySurvey();
        /// <summary>
        /// The Iter overloads below take either an iteration index or an iteration value string.
        /// </summary>
        IVariables GetPropertyQuestion(int inQuesIdx);
        /// <summary>
        /// Access the inner variables of the Question with Iterations
        /// </summary>
        IVariables GetPropertyQuestionIter(int inQuesIdx, int inIterationIndex);
        IVariables GetPropertyQuestionIter(int inQuesIdx, string inIterationValue);
        IVariables GetPropertyAnswer(int inQuesIdx, int inAnswerIdx);
        IVariables GetPropertyAnswerIter(int inQuesIdx, int inAnswerIdx, int inIterationIndex);
        IVariables GetPropertyAnswerIter(int inQuesIdx, int inAnswerIdx, string inIterationValue);
        IVariables GetPropertyTopic(int inQuesIdx, int inTopicIndex);
        IVariables GetPropertyTopicIter(int inQuesIdx, int inTopicIndex, int inIterationIndex);
        IVariables GetPropertyTopicIter(int inQuesIdx, int inTopicIndex, string inIterationValue);
        #endregion

        #region Attachments
        /// <summary>
        /// Get the number of attachments that are linked to questions.
        /// </summary>
        int GetAttachedFilesCount();

        /// <summary>
        /// Get the paths of the attachments linked to a question.
        /// </summary>
        string[] GetAttachedFiles(int inQuesIndex);
        /// <summary>
        /// The int overload takes an index; the string overload takes the iteration value.
        /// </summary>
        string[] GetAttachedFilesIter(int inQuesIndex, int inIterationIndex);
        string[] GetAttachedFilesIter(int inQuesIndex, string inIterationValue);

        /// <summary>
        /// Get all the names of attachments linked to question.
        /// </summary>
        string[] GetAttachedFilesNames(int inQuesIndex);
        string[] GetAttachedFilesNamesIter(int inQuesIndex, int inIterationIndex);
        string[] GetAttachedFilesNamesIter(int inQuesIndex, string inIterationValue);

        /// <summary>
        /// Get the number of attachments linked to a question.
        /// </summary>
        int GetAttachedFilesCount(int inQuesIndex);
        int GetAttachedFilesCountIter(int inQuesIndex, int inIterationIndex);
        int GetAttachedFilesCountIter(int inQuesIndex, string inIterationValue);
        #endregion

        #region Size&Duration
        /// <summary>
        /// Get Attachment Size
        /// </summary>
        int GetAttachmentSizeInKB(string inattachName);
        
        /// <summary>
        /// Get Recording Duration in seconds from recording attachment.
        /// </summary>
        int GetRecordingLengthInSeconds(string inattachName);

        #endregion

        #region Culture specific date parsing
        /// <summary>
        /// Syntax: inDateFormat e.g. dd/MM/yyyy hh:mm:ss should follow global .NET date formatting.
        /// </summary>
        DVar ParseDate(String inDateFormat, String inDate);
        /// <summary>
        /// Syntax: inDateFormat e.g. dd/MM/yyyy hh:mm:ss should follow global .NET date formatting.
        /// </summary>
        DVar ParseDate(String inDateFormat, String inDate, bool inInvariant);
        #endregion

        #region Device Manager
        /// <summary>
        /// Device-level operations are exposed through this manager.
        /// </summary>
        IDeviceMgr DeviceMgr { get; }
        #endregion

        #region QA
        /// <summary>
        /// Set and Get pair, keyed by eInterviewExtraField.
        /// </summary>
        void SetInterviewExtraField(eInterviewExtraField inField, DVar inValue);

        DVar GetInterviewExtraField(eInterviewExtraField inField);

        #endregion

        #region ViewAttachment
        /// <summary>
        /// Launches a new screen to view an attachment.
        /// </summary>
        void ViewAttachment(string inAttachmentName);

        #endregion
        #region Question Navigation Timestamp Functions
        /// <summary>
        /// Get the last timestamp a question was navigated to.
        /// </summary>
        DVar GetQuestionTimestamp(int inQuesIndex);
        /// <summary>
        /// The int form takes an iteration index; the string form takes the iteration value.
        /// </summary>
        DVar GetQuestionTimestampIter(int inQuesIndex, int inIterationIndex);
        DVar GetQuestionTimestampIter(int inQuesIndex, string inIterationValue);
        /// <summary>
        /// Get the number of times user went to question during the interview.
        /// </summary>
        int GetQuestionVisitCount(int inQuesIndex);
        int GetQuestionVisitCountIter(int inQuesIndex, int inIterationIndex);
        int GetQuestionVisitCountIter(int inQuesIndex, string inIterationValue);
        /// <summary>
        /// Number of seconds the question was visible.
        /// </summary>
        int GetQuestionDuration(int inQuesIndex);
        int GetQuestionDurationIter(int inQuesIndex, int inIterationIndex);
        int GetQuestionDurationIter(int inQuesIndex, string inIterationValue);
        #endregion

        #region Text Properties
        void ResetAnswerTextProps(int inQuesIndex, int inAnswerIndex);
        void ResetTopicTextProps(int inQuesIndex, int inTopicIndex);
        /// <summary>
        /// The colour is passed as an HTML colour string.
        /// </summary>
        void SetAnswerColor(int inQuesIndex, int inAnswerIndex, String inHtmlColor);
        void SetAnswerBold(int inQuesIndex, int inAnswerIndex, bool inValue);
        void SetAnswerUnderline(int inQuesIndex, int inAnswerIndex, bool inValue);
        void SetAnswerItalic(int inQuesIndex, int inAnswerIndex, bool inValue);

        void SetTopicColor(int inQuesIndex, int inTopicIndex, String inHtmlColor);
        void SetTopicBold(int inQuesIndex, int inTopicIndex, bool inValue);
        void SetTopicUnderline(int inQuesIndex, int inTopicIndex, bool inValue);
        void SetTopicItalic(int inQuesIndex, int inTopicIndex, bool inValue);
        #endregion

        #region Randomization / Sorting
        /// <summary>
        /// These return the random order currently applied, as index arrays.
        /// </summary>
        int[] GetQuestionsRandomOrder(int inQuesIndex);
        int[] GetQuestionAnswersRandomOrder(int inQuesIndex);
        int[] GetQuestionTopicsRandomOrder(int inQuesIndex);
        #endregion

        #region Read Only Property
        /// <summary>
        /// Read-only can be set per question or per chapter.
        /// </summary>
        void SetQuestionReadOnly(int inQuesIndex, bool inValue);
        void SetChapterReadOnly(int inChapterIndex, bool inValue);
        /// <summary>
        /// Returns the random order of the chapters.
        /// </summary>
        int[] GetChaptersRandomOrder(int inChapterIndex);
        #endregion

        #region Chapters - Groups.
        void SetChapterTextFormat(int inChapterIndex, params DVar[] inValues);
        void SetChapterText(int inChapterIndex, string inText);
        string GetChapterText(int inChapterIndex);
        string GetChapterOriginalText(int inChapterIndex);
        string GetChapterOriginalText(int inChapterIndex, bool inPlainText);
        /// <summary>
        /// The language overload uses Boolean, the same type as bool.
        /// </summary>
        string GetChapterOriginalText(int inChapterIndex, Boolean inPlainText, int inLanguageID);
        #endregion

        #region QC Flags
        /// <summary>
        /// Query, turn on and off QC flags as well as get recorded QC flags and the number of them.
        /// </summary>
        IQCSurveyFlags GetSurveyQCFlags();
        #endregion
    }
}
