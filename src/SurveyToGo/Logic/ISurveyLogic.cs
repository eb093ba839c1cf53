/*
 * Declares contracts for reaching a survey and its parts. ISurveyData returns a Survey from two
 * Load overloads, one of which takes a full-load switch. ISurveyExecutionProvider exposes the
 * current language and attachments, and its writable extension adds setters, allocation of
 * per-answer and per-question providers, and Clear. ISurveyRO is a large read-only view of survey
 * settings, counters, texts, translation lookups and child collections. The collection interfaces
 * for scales, languages, texts, surveys and topics each give access by position, most add lookups
 * by ID, name, code or key, and ITranslatable pairs get-only source HTML with settable translated
 * strings.
 */
namespace SurveyToGo.Logic
{
    using System;

    using System.Collections;
    using System.Collections.Generic;

    public interface ISurveyData
    {
        Survey Load(bool inFullLoad);
        Survey Load();
    }

    #region Survey Logic

    /// <summary>
    /// Exposes the current language both as an ID and as a SurveyLanguage object. The interface
    /// leaves keeping CurrentLanguageID and CurrLang in step to the implementation.
    /// </summary>
    public interface ISurveyExecutionProvider
    {
        int CurrentLanguageID { get; }
        SurveyLanguage CurrLang { get; }
        Attachments Attachments { get; }
    }

    /// <summary>
    /// Redeclares the three base properties with new so that they gain setters. With ordinary
    /// implicit implementation, one public property satisfies both interfaces. An explicit
    /// implementation could instead return different values depending on whether the caller holds
    /// the base type or the writable type.
    /// </summary>
    public interface ISurveyExecutionProviderWritable : ISurveyExecutionProvider
    {
        new int CurrentLanguageID { get; set; }
        new SurveyLanguage CurrLang { get; set; }
        new Attachments Attachments { get; set; }

        /// <summary>
        /// Answers come in as the IAnswer interface, but questions come in as the concrete Question
        /// class. Question providers can therefore be allocated only for Question or its
        /// subclasses.
        /// </summary>
        IAnswerExecutionProviderWritable AllocateAnswerExecutionProvider(IAnswer inAnswer);
        IQuestionExecutionProviderWritable AllocateQuestionExecutionProvider(Question inQuestion);
        void Clear();
    }

    /// <summary>
    /// Every property here is get-only. Methods that report problems write into a caller-supplied
    /// StringBuilder or an out parameter rather than returning the message text.
    /// </summary>
    public interface ISurveyRO
    {
        // get methods
        string Name { get; }
        string Description { get; }
        string ClientData { get; }
        bool ShowHtmlEditorSOFeature { get; }
        bool ShowHtmlEditorIsWeb { get; }
        bool DesignMode { get; }
        IEnumerable<IQuestionInfoRO> GetAllQuestionsRO();
        IEnumerable<IQuestionInfoRO> GetAllQuestionsROIgnoreIter();
        double ClientDurationDifferenceWarningLengthInMinutes { get; }
        bool HasQuotas { get; }
        ePanelHeight INTERNALDefaultQuestionPanelHeightMode { get; }
        bool CheckForUnorderedIndices();
        bool FindDuplicateIDs(System.Text.StringBuilder ioBuilder);

        /// <summary>
        /// The finding comes back as the bool result, with a second flag in outOnlyQuestion. C#
        /// requires every implementation to assign that out parameter on each normal return path.
        /// </summary>
        bool CheckForBadHTML(bool inFix, System.Text.StringBuilder ioBuilder, out bool outOnlyQuestion);
        ePanelHeight INTERNALDefaultAnswerPanelHeightMode { get; }

        Guid ID { get; }
        IScoreRO RootScoreRO { get; }
        bool ShowHeaderPanel { get; }
        bool HideBack { get; }
        bool HideEnd { get; }
        bool ChpaterJumpsAreWild { get; }
        bool UseDescriptionInTitle { get; }
        bool ShowChapterLocation { get; }
        bool RunInLoop { get; }
        bool NotVisibleInList { get; }
        bool ShowQuestionIndices { get; }
        bool UseShortIDAsIdx { get; }
        bool DontAllowEdit { get; }
        bool DisallowViewingIncompleteInterviews { get; }
        bool DisallowViewingInterviews { get; }
        bool DisallowViewingSurveys { get; }
        bool RequestStopComment { get; }
        bool ShowStopCommentInInterviewList { get; }
        bool QuotasRemainWithOriginalSurveyor { get; }
        bool ShowQAChaptersWithRestricted { get; }
        bool HasFilteredMetaBuckets { get; }
        bool AllowEmptyHtmlText { get; }
        bool ShowSerialIndicator { get; }
        bool NoAutomaticReportIndexGen { get; }
        bool PromptOnCancel { get; }
        bool PromptOnFilter { get; }
        bool PromptOnSubmit { get; }
        bool DoNotAllowSurveyorSave { get; }
        bool DoNotClearInvisible { get; }
        bool AcceptMultimedia { get; }
        /// <summary>
        /// Pairs such as AcceptMultimedia and EffetiveAcceptMultimedia, or
        /// AllowDuplicateCodingsForAnswers and EffectiveAllowDuplicateCodingsForAnswers, expose a
        /// plain setting beside a separate Effective value. The MDDShowNames properties follow the
        /// same pattern. The interface does not say how the Effective value is derived, so the two
        /// may differ.
        /// </summary>
        bool EffetiveAcceptMultimedia { get; }
        bool DontAllowEarlyCompletion { get; }
        bool Review { get; }
        bool AddShortcut { get; }
        bool HideYellowNote { get; }
        bool HideSaveButton { get; }
        bool DoNotAllowCancel { get; }
        bool HideFast { get; }
        bool INTERNALDefaultUseCustomQPanelHeight { get; }
        bool INTERNALDefaultUseCustomAPanelHeight { get; }
        bool PrintRules { get; }
        bool DoNotPrintQuestionNumbers { get; }
        bool HideQuestionInstructions { get; }
        bool ShowHTMLEditor { get; }
        bool HideQuestionInstructionsPrint { get; }
        bool HideChildSurveyMenu { get; }
        bool ResultAttachmentStartAsDoNotReport { get; }
        bool GlobalQuotas { get; }
        bool LiveQuotas { get; }
        bool DoNotModifyFiltered { get; }
        bool DoNotShowNumOfQuestions { get; }
        bool IsSurveyRTL { get; }
        bool MainScoreIsFromSubScores { get; }
        bool SubScoresAreFlat { get; }
        bool AllowFastSwitch { get; }
        bool DisallowDeleteSubjects { get; }
        bool WasEverInProduction { get; }
        bool DoNotPromptAnyMsgOnCancel { get; }
        bool DoNotPromptAnyMsgOnFilter { get; }
        bool DoNotUseOrgScript { get; }
        bool DoNotUseGlobalScript { get; }
        bool ShowSoundRec { get; }
        bool TakeMultiplePics { get; }
        bool ShowPicButton { get; }
        bool HideButtons { get; }
        bool HideInterviewStatistics { get; }
        bool RunButtonColorEnabled { get; }
        bool ExpressionsInTheirOwnPage { get; }
        bool DoNotStartInterviewIfQuotasAreFull { get; }
        bool ReplaceMultiTopicVarsWithDimensionsVarsInExport { get; }
        bool FullScreen { get; }
        bool ShowResetButton { get; }
        bool DoNotRequirePassForReset { get; }
        bool ShowAndroidFFFB { get; }
        bool UseQuestionShortIDAsAnswerTopicVariable { get; }
        bool DoNotScaleAndroidImages { get; }
        bool WasImportedFromDimensions { get; }
        bool WasImportedFromDimensionsRunAs { get; }
        bool RunAsDimensions { get; }
        bool KeepAllVisitedAnswers { get; }
        bool LockAnswerAutomaticCoding { get; }
        eNavButtonsSize NavButtonsSize { get; }
        eVariableNameType TopicAnswerVariableNameType { get; }
        bool PromptForComment { get; }
        bool ExportNullAsMissingDefault { get; }
        bool DoNotUseHtml { get; }
        bool AllowDeleteOfIncompleteInterviewsOnly { get; }
        bool UseCodingFormatForIterationExport { get; }
        bool DoNotUseHtmlInAnswersAndTopics { get; }
        bool EffectiveAllowDuplicateCodingsForAnswers { get; }
        bool AllowDuplicateCodingsForAnswers { get; }
        bool UseAdvancedRenderingMode { get; }
        bool UseAdvancedAnswerTopicAlignment { get; }
        bool EnforceHtmlForMixedAnswersAndTopics { get; }
        bool VariableNameUseQuestionVariableName { get; }
        bool VariableNameUseCoding { get; }
        bool AnswerAndTopicShortIDUseCoding { get; }
        bool SupportNewVariableDefaultsModel { get; }
        bool EffectiveMDDShowNamesInTestMode { get; }
        bool EffectiveMDDShowNamesInProductionMode { get; }
        bool MDDShowNamesInTestMode { get; }
        bool MDDShowNamesInProductionMode { get; }
        bool TreatIsNullAnswersAsNull { get; }
        bool KeepPreviousGpsCitySearch { get; }
        bool AcceptNFC { get; }
        bool ShowSurveyorInstructionsAboveQuestion { get; }
        bool DoNotStretchLogo { get; }
        bool IsRTL { get; }
        bool HasQuestionTextHebrew();



        bool DoNotShowCollectMultiMedia { get; }
        bool Sealed { get; }
        bool ReadOnly { get; }
        bool Randomed { get; }
        bool HalfRandomed { get; }
        DateTime TimeCreated { get; }
        DateTime TimeModified { get; }
        DateTime TimeSealed { get; }
        bool Deleted { get; }
        byte[] ULAssembly { get; }
        string ULClassName { get; }
        string GetULClassName();
        string ULSource { get; }
        bool RestrictSPSS { get; }
        string OCVersionLastSaved { get; }
        string ExtraText1 { get; }
        bool ExtraBool1 { get; }
        bool ExtraBool2 { get; }
        int ExtraInt1 { get; }
        int ExtraInt2 { get; }
        int NumOfQuestionsInPage { get; }
        int Version { get; }
        string STGVersion { get; }
        byte[] ULAssemblyData { get; }
        string DefaultChapterDesc { get; }
        int ExternalSystem { get; }
        string NmlAfterSubmitText { get; }
        int NmlExtraInt1 { get; }
        int NmlExtraInt2 { get; }
        string NmlExtraText1 { get; }
        string NmlExtraText2 { get; }
        uint NmlExtraFlags { get; }
        string NmlDefaultChapterClosing { get; }
        IChapterRO RootChapterRO { get; }
        IMetaBucketRO RootMetaBucketRO { get; }
        /// <summary>
        /// The Next...ID properties only read a value through this interface. The GetNext...ID
        /// methods further down are separate members, and whether those methods advance a counter
        /// is up to the implementation.
        /// </summary>
        int NextQuestionID { get; }
        int NextChapterID { get; }
        int NextScoreID { get; }
        int LocationStoreID { get; }
        int NextScaleID { get; }
        eSurveyMode SurveyMode { get; }
        int DefTextPanelHeight { get; }
        int DefAnswerPanelHeight { get; }
        /// <summary>
        /// Flag words come in three widths: NmlExtraFlags, SurveyFlags2 and SurveyFlags3 are uint,
        /// while SurveyFlags4 is long. Tests on high bits of SurveyFlags4 need long masks such as
        /// 1L &lt;&lt; 40. On an int, 1 &lt;&lt; 40 shifts by 40 mod 32 and yields 256.
        /// </summary>
        uint SurveyFlags2 { get; }
        uint SurveyFlags3 { get; }
        long SurveyFlags4 { get; }
        int NumOfQuestionsPDA { get; }
        int NumOfQuestionsPC { get; }
        int NumOfQuestionsSmartPhone { get; }
        int NextLangID { get; }
        string QuestionCounterResetText { get; }
        string QuestionNumericResetText { get; }
        string QuestionStopperResetText { get; }
        string QuestionFormSurveyCanceled { get; }
        string QuestionFormSurveyFiltered { get; }
        string QuestionFormCanotExit { get; }
        string QuestionFormSureToCancelNoSave { get; }
        string QuestionFormSureToCancel { get; }
        string QuestionFormSaved { get; }
        string PromptOnSubmitText { get; }
        string PromptOnCancelText { get; }
        string PromptOnFilterText { get; }
        int StartWithLangID { get; }
        eClientTypes ClientTypes { get; }
        string MDDScript { get; }
        string MDDScriptOps { get; }
        string MDDScriptRouting { get; }
        string PropertiesAsString { get; }
        IPropertiesRO PropertiesRO { get; }
        int FlagIfDuredLessThan { get; }
        int FlagIfDuredMoreThan { get; }
        string SurveyInternalPropsAsString { get; }
        IInternalPropsRO InternalPropsRO { get; }
        bool FlagIfNoGPS { get; }
        bool FlagIfFakeGPS { get; }
        int FlagIfFreeTextCharLessThan { get; }
        bool ApplyOpenEndedFlagForGrid { get; }
        bool UseProgressBarInNavigation { get; }
        bool FlagSingleChoice { get; }
        bool FlagClockChanged { get; }
        bool FlagQuestionTakingTooLong { get; }
        int FlagQuestionTakingTooLongLength { get; }
        bool FlagGPSTimeDifferenceDate { get; }
        bool FlagGPSTimeDifferenceStale { get; }
        bool HideSurveyTopBanner { get; }
        int FlagIfSessionsAmountOver { get; }
        double FlagIfConductedAfter { get; }
        double FlagIfConductedBefore { get; }
        int FlagByAnswerCodeCode { get; }
        int FlagByAnswerCodePrecentage { get; }
        int SilentRecordingLimitInSeconds { get; }
        int SilentVideoLimitInSeconds { get; }
        bool MDDSlim { get; }
        bool UseAdvancedQuotasDimensions { get; }
        bool ExtendScreenEnable { get; }
        bool ExtendScreenFullDuplication { get; }
        bool ExtendScreenShowQuestionText { get; }
        bool ExtendScreenShowAnswers { get; }
        bool ExtendScreenShowAttachments { get; }
        bool ExtendScreenShowAnswerImages { get; }
        bool ExtendScreenShowTopicImages { get; }
        bool ExtendScreenShowTopics { get; }
        bool ExtendScreenShowAnswersSummary { get; }
        bool ExtendScreenAnswersAboveTopics { get; }
        bool ExtendScreenShowInstructions { get; }
        bool DoNotShowQuotaTabOnDevice { get; }
        int SurveyLogicVersion { get; }
        int ExtendScreenAnswerColumnCount { get; }
        int ExtendScreenTopicColumnCount { get; }
        /// <summary>
        /// ISurveyExecutionProvider also declares a CurrentLanguageID. A class implementing both
        /// interfaces with one public property of that name serves both.
        /// </summary>
        int CurrentLanguageID { get; }
        bool DontAcceptResultsAfterClosed { get; }
        bool DontAcceptResultsSupervisorRejected { get; }
        bool UseAdvancedImageLoading { get; }
        bool EnableQuestionSymbols { get; }
        bool WatermarkPicturesWithSubjectDetails { get; }
        bool WatermarkPicturesWithOrganizationName { get; }
        bool WatermarkPicturesWithDateAndTime { get; }
        ISurveyLanguageRO CurrentLanguageRO { get; }
        bool Deployed { get; }

        // Methods
        SurveyInfoRow NewSurveyInfoRow();
        int GetNextQuesID();
        int GetNextScoreID();
        int GetNextScaleID();
        int GetNexLangID();
        int GetNextChapterID();


        IQuestionsRO QuestionsRO { get; }
        IBucketNamesRO BucketNamesRO { get; }
        IAttachmentsRO AttachmentsRO { get; }
        IScoresRO ScoresROIfLoaded { get; }
        IScoresRO ScoresRO { get; }
        IReportGroupsRO ReportGroupsRO { get; }
        IChildSurveysRO ChildSurveysRO { get; }
        ISurveyScalesRO SurveyScalesRO { get; }
        ISurveyLanguagesRO SurveyLanguagesRO { get; }
        ISurveyTextsRO SurveyTextsRO { get; }
        bool SurveyHasQuotaSheetIteration { get; }
        string GetTranslatedBucketMessage(int inBucketID, string inOriginalText);
        bool HasScores { get; }
        string GetTranslatedValidationText(int inQuestionID, string inOriginalText, int inValidationID);
        /// <summary>
        /// Each overload takes the untranslated default text along with the item, sub-type and
        /// language ID, so the caller must already hold that text. The overload is chosen at
        /// compile time by the static type of the first argument; a variable typed IAnswer matches
        /// none of them and does not compile.
        /// </summary>
        string GetTranslatedText(Question inQuestion, eSurveyTextSubType inSubType, int inLangID, string inDefault);
        string GetTranslatedText(Topic inTopic, eSurveyTextSubType inSubType, int inLang, string inDefault);
        string GetTranslatedText(Answer inAnswer, eSurveyTextSubType inSubType, int inLang, string inDefault);
        string GetTranslatedText(Chapter inChapter, eSurveyTextSubType inSubType, int inLang, string inDefault);
        bool ShouldShowRTFEditor { get; }
        bool ShouldShowRTF { get; }
        bool ShouldShowIterationIDIsScaleCoding { get; }

        /// <summary>
        /// These four T properties have no plain-named counterpart in this interface. The twelve T
        /// properties below each match a property above, for example QuestionCounterResetTextT with
        /// QuestionCounterResetText and QuestionFormCannotExitT with QuestionFormCanotExit.
        /// </summary>
        string QuestionFormAddChildSurveyT { get; }
        string QuestionFormEditChildSurveyT { get; }
        string QuestionFormDoFastSwitchT { get; }
        string QuestionFormFastSwitchAddNewT { get; }

        string QuestionCounterResetTextT { get; }
        string QuestionNumericResetTextT { get; }
        string QuestionStopperResetTextT { get; }
        string QuestionFormSurveyCanceledT { get; }
        string QuestionFormSurveyFilteredT { get; }
        string QuestionFormCannotExitT { get; }
        string QuestionFormSureToCancelNoSaveT { get; }
        string QuestionFormSureToCancelT { get; }
        string QuestionFormSavedT { get; }
        string PromptOnSubmitTextT { get; }
        string PromptOnCancelTextT { get; }
        string PromptOnFilterTextT { get; }
        string GetSurveyUIText(eUIPartsSubType inSubType, bool inUseResourceIfNoText);
        /// <summary>
        /// This overload offers no way to choose inUseResourceIfNoText, so the implementation fixes
        /// that switch.
        /// </summary>
        string GetSurveyUIText(eUIPartsSubType inSubType);
        /// <summary>
        /// These methods sit beside the MDDScriptOps and MDDScriptRouting properties. They return
        /// uncompressed strings for routing and ops, and a compressed byte form for the ops script
        /// only.
        /// </summary>
        string GetMDDScriptRoutingUncompressed();
        string GetMDDScriptOpsUncompressed();
        byte[] GetMDDScriptOpsCompressedBytes();
        bool GetSurveyContainNestedLoops();
        string RunButtonColor { get; }
        string RunButtonTextColor { get; }

        bool IsTrivialScore();
    }

    /// <summary>
    /// The scale links back to its survey twice, as the SurveyRO object and as the SurveyID Guid.
    /// </summary>
    public interface ISurveyScaleRO
    {
        ISurveyRO SurveyRO { get; }
        bool IsActive { get; }
        int NextAnswerID { get; }
        string DimensionsUUID { get; }
        bool Deleted { get; }
        int Flags { get; }
        string Description { get; }
        string Name { get; }
        int ScaleID { get; }
        Guid SurveyID { get; }
        bool CloneAllTranslations(Survey inDestinationSurvey, int inNewScaleID);
        string ToString();
        /// <summary>
        /// The result comes back as the bool return plus two out parameters, which every
        /// implementation must assign before a normal return.
        /// </summary>
        bool GetHasDuplicateAnswerID(out bool isOnlyCarrier, out string outError);
        IAnswersRO AnswersRO { get; }
        bool DesignerLocked { get; }
        /// <summary>
        /// The scale has its own LockAnswerAutomaticCoding and an override switch against the
        /// survey-level setting of the same name. How the Effective value combines them is left to
        /// the implementation.
        /// </summary>
        bool EffectiveLockAnswerAutomaticCoding { get; }
        bool LockAnswerAutomaticCoding { get; }
        bool OverrideSurveyLockAnswerAutomaticCoding { get; }
        /// <summary>
        /// The coding is a decimal, so fractional codings such as 2.5 are representable, and 2.5m
        /// == 2.50m is true.
        /// </summary>
        bool IsUniqueCoding(IAnswer inOwner, decimal inCoding);
    }

    /// <summary>
    /// A position and a ScaleID are different numbers, so GetScale(3) need not return the scale
    /// whose ScaleID is 3.
    /// </summary>
    public interface ISurveyScalesRO
    {
        ISurveyScaleRO GetScale(int index);
        ISurveyScaleRO GetScaleROByID(int inScaleID);
        ISurveyScaleRO GetScaleROByName(string inScaleName);
    }


    public interface ISurveyLanguageRO
    {
        int Flags { get; }
        string CustomFontData { get; }
        string DimName { get; }
        bool IsDefault { get; }
        Guid SurveyID { get; }
        int LangID { get; }
        int LangCode { get; }
        string LangNetCode { get; }
        string Name { get; }
        bool IsRTLCodeGen { get; }
        bool UseCustomFont { get; }
        bool CustomFontAttachment { get; }
        bool CustomFontPath { get; }
        bool IsRTL { get; }
        bool IsActive { get; }
        string ToString();
    }

    /// <summary>
    /// As with scales, GetLanguage takes a position while GetByIDRO takes an ID.
    /// GetByPartialNetCodeRO accepts part of a net code but returns a single language even if
    /// several could fit.
    /// </summary>
    public interface ISurveyLanguagesRO
    {
        ISurveyLanguageRO GetLanguage(int index);
        ISurveyLanguageRO GetStartupLanguageRO();
        ISurveyLanguageRO GetDefaultLanguageRO();
        ISurveyLanguageRO GetByIDRO(int inID);
        ISurveyLanguageRO GetByNetCodeRO(string inNetCode);
        ISurveyLanguageRO GetByPartialNetCodeRO(string inNetCode);
    }

    public interface ISurveyTextRO
    {
        Guid SurveyID { get; }
        int LangID { get; }
        int ItemID { get; }
        int ParentItemID { get; }
        eSurveyTextItemType ItemType { get; }
        /// <summary>
        /// SubType is a plain int here, while the GetTranslatedText methods take
        /// eSurveyTextSubType, so moving between the two needs an explicit cast.
        /// </summary>
        int SubType { get; }
        string Text { get; }
        bool IsActive { get; }
    }

    public interface ISurveyTextsRO
    {
        ISurveyTextRO GetSurveyText(int index);
        /// <summary>
        /// The five arguments match the ISurveyTextRO fields LangID, ItemID, ParentItemID, ItemType
        /// and SubType, with the sub-type passed as an int.
        /// </summary>
        ISurveyTextRO GetTextOR(int inLangID, int inItemID, int inItemParentID, eSurveyTextItemType inItemType, int inItemSubType);
    }


    /// <summary>
    /// Being internal, this interface can be named or implemented only within its own assembly.
    /// IsSameStructure compares against the concrete Surveys class rather than an interface.
    /// </summary>
    internal interface ISurveysRO
    {
        ISurveyRO GetSurvey(int index);
        bool IsSameStructure(Surveys inSurveys);
    }

    /// <summary>
    /// Topics are exposed as IAnswerRO, the same type used for answers. FindByIndex returns an int,
    /// FindByIndexRO also hands back the topic through an out parameter, and GetTopicROByIndex
    /// returns the topic itself.
    /// </summary>
    public interface ITopicsRO
    {
        IAnswerRO GetTopicRO(int index);
        bool IsSameStructure(Topics inTopics);
        int FindByIndex(int inIdx);
        IAnswerRO GetTopicROByIndex(int inIdx);
        int FindByIndexRO(int inIdx, out IAnswerRO outTopic);
        IAnswerRO GetTopicROByID(int inID);
        int GetActiveTopicsCount();
        IAnswerRO[] GetIAnswerROArray();
        /// <summary>
        /// C# takes a default argument value from the static type at the call site. A call through
        /// a class reference therefore uses that class's own default for inClone, which may differ
        /// from false.
        /// </summary>
        List<IAnswerRO> GetIAnswerROList(bool inClone = false);
        int ExtendScreenHiddenTopicCount { get; }
    }

    /// <summary>
    /// TextHTML is get-only while both translated strings can be set. Through this interface,
    /// translation code can write TranslatedText and TranslatedHtmlText but cannot change the
    /// source text.
    /// </summary>
    public interface ITranslatable
    {
        string TextHTML { get; }
        string TranslatedText { get; set; }
        string TranslatedHtmlText { get; set; }
    }

    #endregion
}
