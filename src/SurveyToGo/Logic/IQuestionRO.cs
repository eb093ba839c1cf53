/*
 * These interfaces are read-only views of one question and of a collection of questions.
 * IQuestionRO is mostly get-only properties. It reaches outward to the survey, chapter, answers,
 * topics, attachments and properties through further RO interfaces. It also has methods for answer
 * ID/index translation, export column names and subject answers. Several of its methods are void
 * or take ref and out parameters, so an implementation can still change state or the caller's
 * variables. IQuestionsRO gives positional access, lookup by ID and an enumerator.
 */
using System;
using System.Collections.Generic;
using _System = System;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Every property here is get-only, so any state change made through this view has to come from
	/// one of its methods.
	/// </summary>
	public interface IQuestionRO
	{
		bool _DesignerLocked { get; }
		bool AddNotInListItem { get; }
		bool AdvanceAfterAttachments { get; }
		bool AllowDuplicateCodingsForAnswers { get; }
		bool AllowManualInput { get; }
		bool AllowMultipleGpsLocations { get; }
		bool AllowNull { get; }
		bool AltRowColors { get; }
		bool AlwaysResetBeforeShow { get; }
		eAmericanRenderMode AmericanRenderMode { get; }
		bool AnswerFromList { get; }
		int AnswerPanelHeight { get; }
		int AnswerRowSpace { get; }
		IAnswersRO AnswersRO { get; }
		int AnswersAttachmentSourceID { get; }
		int AnswerSpace { get; }
		bool AnswerTextIsNotTrivial { get; }
		string Attachments { get; }
		int AttachmentSourceID { get; }
		bool AutoAdvanceAfterAnswer { get; }
		int AutoAdvanceTimeOnQuestion { get; }
		bool AutoComplete { get; }
		int AutoCompleteLongFilterAnswersAfter { get; }
		bool AutoCompleteModeStartsWith { get; }
		bool AutoCompleteNotFullList { get; }
		bool AutomaticallyViewAttachments { get; }
		byte[] BinData { get; }
		bool CalcOnlyOneTime { get; }
		bool CalculateExpression { get; }
		int CalendarType { get; }
		bool CanExportAsText { get; }
		IChapterRO ChapterRO { get; }
		int ChapterID { get; }
		bool ClearInvisible { get; }
		/// <summary>
		/// The destination is the concrete Survey class, so only code holding a Survey, not just an
		/// ISurveyRO, can call this. The bool result is the only success signal the signature
		/// gives.
		/// </summary>
		bool CloneAllTranslations(Survey inDestinationSurvey, int inNewQuestionID, bool inFullClone);
		bool CodeAnsSepartly { get; }
		eQuestionType CodeGenQuestionType { get; }
		eCollectType CollectType { get; }
		string Comment { get; }
		bool CountersStartAsZero { get; }
		bool CustomQuestion { get; }
		string CustomQuestionAttachID { get; }
		string CustomQuestionClassName { get; }
		string CustomQuestionDllName { get; }
		string CustomQuestionLink { get; }
		eDateTimeFormat DateTimeFormat { get; }
		string DefaultShortID { get; }
		string DefaultVariableName { get; }
		eSkipBehavior DefaultSkipBehavior { get; }
		bool Deleted { get; }
		bool DimensionGridSourceIsNumeric { get; }
		string DimensionsInnerQuestionVarName { get; }
		bool DimensionsUseAnswersMultipleScales { get; }
		bool DimensionsUseAnswersNotFromScale { get; }
		bool DimensionsUseTopicsMultipleScales { get; }
		bool DimensionsUseTopicsNotFromScale { get; }
		string DimensionsUUID { get; }
		string DimensionsVarName { get; }
		bool DimIsLogical { get; }
		bool DisplayAttachmensInBody { get; }
		int DisplayColor { get; }
		bool DistribAlwaysIncludeAnswersWithLowPercent { get; }
		bool DistribHideAmountAnsweredCol { get; }
		bool DistribHideAverageInNumeric { get; }
		bool DistribHideAvgCol { get; }
		bool DistribHideMedianInNumeric { get; }
		bool DistribHidePctAnsweredCol { get; }
		bool DistribHidePctAnswersCol { get; }
		bool DistribHideRangeDataInNumeric { get; }
		bool DistribHideStdInNumeric { get; }
		bool DistribHideTotalCol { get; }
		bool DistribHideTotalRow { get; }
		bool DistribIncludeAnswersNotFromTopSelected { get; }
		bool DistribIngoreFlippTable { get; }
		bool DistribNumericAsAmerican { get; }
		bool DistribShowDoNotReportAnswersAsOthers { get; }
		bool DistribSortByDefault { get; }
		bool DoNoReportComments { get; }
		bool DoNotAutoFitAttachments { get; }
		bool DoNotAutoStartAttachment { get; }
		bool DoNotBreakToRangesDistrib { get; }
		bool DoNotClearAnswerWhenGoingBack { get; }
		bool DoNotIncludeAsDistrib { get; }
		bool DoNotIncludeAsPerformance { get; }
		bool DoNotIncludeAsVisit { get; }
		bool DoNotIncludeInAllQuestions { get; }
		bool DoNotIncludeInAllQuestionsComments { get; }
		bool DoNotIncludeInQuestionScores { get; }
		bool DoNotRandom { get; }
		bool DoNotRenderText { get; }
		bool DoNotReport { get; }
		bool DoNotReportAll { get; }
		bool DoNotReportOtherSpec { get; }
		bool DoNotReview { get; }
		bool DoNotShowGridHeader { get; }
		bool DoNotShowHScrollInList { get; }
		bool DoNotShowScrollInRTF { get; }
		bool DoNotShowShowAttachButton { get; }
		bool DoNotShowTopicHeaders { get; }
		bool DoNotShowToSurveyor { get; }
		bool DoNotShowVideoControls { get; }
		bool DoNotShowWhenNoAnswersTopics { get; }
		bool DoNotSmoothDistrib { get; }
		bool DoNotTranslate { get; }
		bool DoNotUseHtml { get;  }
		bool DoNotUseSurveyRTL { get; }
		bool DoNotUseSurveyShowInstruction { get; }
		bool DoNotUseSurveyShowInstructionAboveQuestion { get; }
		bool DontRenderQuestion { get; }
		/// <summary>
		/// Many Effective* members reappear without the prefix, and many also as OverrideSurvey*
		/// members. The interface fixes only their types, not how the variants relate, so read the
		/// variant the behavior depends on. The OverrideSurvey* members are all bool, even where
		/// the matching setting is an int, as with the two column counts.
		/// </summary>
		bool EffectiveAllowDuplicateCodingsForAnswers { get; }
		ePanelHeight EffectiveAnswerPanelHeightMode { get; }
		bool EffectiveClearInvisible { get; }
		bool EffectiveDesignerLocked { get; }
		bool EffectiveDoNotTranslate { get; }
		bool EffectiveEnforceHtmlForMixedAnswersAndTopics { get; }
		bool EffectiveExportMultipleOtherSpecify { get; }
		int EffectiveExtendScreenAnswerColumnCount { get; }
		bool EffectiveExtendScreenAnswersAboveTopics { get; }
		bool EffectiveExtendScreenShowInstructions { get; }
		bool EffectiveExtendScreenEnable { get; }
		bool EffectiveExtendScreenShowAnswerImages { get; }
		bool EffectiveExtendScreenShowAnswers { get; }
		bool EffectiveExtendScreenShowAnswersSummary { get; }
		bool EffectiveExtendScreenShowAttachments { get; }
		bool EffectiveExtendScreenShowQuestionText { get; }
		bool EffectiveExtendScreenShowTopicImages { get; }
		bool EffectiveExtendScreenShowTopics { get; }
		int EffectiveExtendScreenTopicColumnCount { get; }
		bool EffectiveKeepClickOrder { get; }
		/// <summary>
		/// Unlike the other Effective members this is a method, because it takes a particular
		/// answer and so can differ from one answer to the next.
		/// </summary>
		eOtherSpecifyType EffectiveOtherSpecifyType(IAnswer inAnswer);
		ePanelHeight EffectiveQuestionPanelHeightMode { get; }
		bool EffectiveReplaceMultiTopicVarsWithDimensionsVarsInExport { get; }
		bool EffectiveRTL { get; }
		bool EffectiveShouldExport { get; }
		bool EffectiveShowInstructions { get; }
		bool EffectiveShowInstructionsAboveQuestion { get; }
		bool EffectiveUseAdvancedAnswerTopicAlignment { get; }
		bool EffectiveUseAdvancedRenderingMode { get; }
		bool EffectiveUseCAWIGenericDesign { get; }
		bool EffectiveUseHTML { get; }
		bool EffectiveUseHTMLInAnswersAndTopics { get; }
		bool EffectiveUseRTF { get; }
		bool EnforceHtmlForMixedAnswersAndTopics { get; }
		bool EnforceImage { get; }
		bool Exportable { get; }
		bool ExportAsSingleColumn { get; }
		bool ExportAsText { get; }
		bool ExportAsVariable { get; }
		bool ExportBothWays { get; }
		bool ExportGPSAdditionalData { get; }
		bool ExportMultipleOtherSpecify { get; }
		bool ExportNullAsMissing { get; }
		bool ExportTopicsUnSplited { get; }
		int ExtendScreenAnswerColumnCount { get; }
		bool ExtendScreenAnswersAboveTopics { get; }
		bool ExtendScreenShowInstructions { get; }
		bool ExtendScreenEnable { get; }
		bool ExtendScreenShowAnswerImages { get; }
		bool ExtendScreenShowAnswers { get; }
		bool ExtendScreenShowAnswersSummary { get; }
		bool ExtendScreenShowAttachments { get; }
		bool ExtendScreenShowQuestionText { get; }
		bool ExtendScreenShowTopicImages { get; }
		bool ExtendScreenShowTopics { get; }
		int ExtendScreenTopicColumnCount { get; }
		bool ExtraBool1 { get; }
		bool ExtraBool2 { get; }
		int ExtraInt1 { get; }
		int ExtraInt2 { get; }
		string ExtraQuesText { get; }
		string ExtraText1 { get; }
		string ExtraText2 { get; }
		int FlagByAnswerCodeReleveantAnswerID { get; }
		bool FlipScale { get; }
		bool FlipTable { get; }
		bool RenderAsMaxDiff { get; }
		int FreeTextLimit { get; }
		int FreeTextLimitMin { get; }
		bool FreezeTopicHeader { get; }
		bool FullScreenVideo { get; }
		bool FullVolumeVideo { get; }
		/// <summary>
		/// Guid is a value type, so this can never return null; any "no attachment" case must be a
		/// Guid value the caller knows to check for.
		/// </summary>
		Guid GetAttachmentID(eQuestionCustomImages inType);
		int GetAttachmentSourceInfo(eQuestionAttachmentSourceType inType);
		/// <summary>
		/// Each GetCompressed* method takes no arguments, so any difference between two calls can
		/// come only from the question's own state.
		/// </summary>
		string GetCompressedAdditionalColumnName();
		string GetCompressedAnswerCommentColumnName();
		string GetCompressedColumnName();
		string GetCompressedScaleIDColumnName();
		string GetCompressedTopicOrderIDColumnName();
		string GetCompressedTopicScaleIDColumnName();
		string GetEMUName();
		/// <summary>
		/// This is a separate member from the parameterless overload, and implementers must provide
		/// both. A call passing a null literal binds to this string overload.
		/// </summary>
		string GetEMUName(string inIterationValue);
		/// <summary>
		/// outCustomHeight is an out parameter, so every normal return assigns it and callers need
		/// not initialize it first; the same holds for the Q panel variant below.
		/// </summary>
		ePanelHeight GetFinalAPanelModeAndHeight(out int outCustomHeight);
		ePanelHeight GetFinalQPanelModeAndHeight(out int outCustomHeight);
		/// <summary>
		/// Three results come back: the bool return plus isOnlyCarrier and outError, both out
		/// parameters that every normal return must set.
		/// </summary>
		bool GetHasDuplicateAnswerIDOrTopicID(out bool isOnlyCarrier, out string outError);
		bool GetHasQAParent();
		/// <summary>
		/// The elements come back typed as object, so callers must cast each one to the type they
		/// expect.
		/// </summary>
		object[] GetIdxAndText(int inIdxBase);
		int[] GetIterations();
		/// <summary>
		/// GetNextAnswerID and GetNextTopicID are methods, while NextAnswerID and NextTopicID
		/// further down are properties. The void SpecialSetNextAnswerID and SpecialSetNextTopicID
		/// take a new int. A holder of this read-only view can therefore still move these values,
		/// and the interface doesn't say whether the Get methods advance them.
		/// </summary>
		int GetNextAnswerID();
		int GetNextTopicID();
		/// <summary>
		/// Ten positional parameters with no defaults, so every call must supply each one.
		/// inTopicFilterIndex is int?, so null is a legal value distinct from every index.
		/// inAdditionalData is an interface type, so null is not excluded by the signature.
		/// </summary>
		ShortSubjectAnswer[] GetShortSubjectAnswers(bool inUseMissingValue, eTextType inType, SubjectAnswer inSubjectAnswer, bool inHideNullTopics, bool inConcatOtherSpec, bool inIgnoreIsNull, int inIterationID, ISubjectAdditionalData inAdditionalData, int? inTopicFilterIndex, bool inHidePII);
		/// <summary>
		/// Takes the exact same parameter list as GetShortSubjectAnswers, so a call can be switched
		/// between the two by changing only the method name.
		/// </summary>
		ShortSubjectAnswer[] GetShortSubjectAnswersWithErrors(bool inUseMissingValue, eTextType inType, SubjectAnswer inSubjectAnswer, bool inHideNullTopics, bool inConcatOtherSpec, bool inIgnoreIsNull, int inIterationID, ISubjectAdditionalData inAdditionalData, int? inTopicFilterIndex, bool inHidePII);
		string GetTextShort(int inMaxLen);
		string GetTopicsOrderString();
		int GlobalMax { get; }
		bool HasCodes { get; }
		bool HasHTML { get; }
		bool HasMultipleOtherSpec { get; }
		bool HasOtherSpecify { get; }
		bool HasScoresValues { get; }
		bool HasTopicOtherSpecify { get; }
		bool HasWebClientScript { get; }
		bool HideAnswerCheck { get; }
		bool HideAttachmentDetailsToolBar { get; }
		bool HideAttachmentPrevNext { get; }
		bool HideCurrentRate { get; }
		bool HideMinimumTimeCountdownBanner { get; }
		bool HideMMAction { get; }
		bool HideNavBack { get; }
		bool HideNumber { get; }
		bool HideQuestionIndex { get; }
		bool HideResetButton { get; }
		bool HideText { get; }
		int HtmlAnswersAttachmentSourceID { get; }
		int HtmlTopicsAttachmentSourceID { get; }
		int ID { get; }
		bool IgnoreClicksOnImages { get; }
		bool IgnoreTransparentRegions { get; }
		bool IgnoreValidationRulesOnDummy { get; }
		int ImageAlign { get; }
		int ImageTextProps { get; }
		bool IncludeInSelectedAnswers { get; }
		int InitialCounterValue { get; }
		string Instructions { get; }
		int InstructionsColor { get; }
		bool InstructionUseBold { get; }
		bool InstructionUseItalic { get; }
		bool InstructionUseUnderline { get; }
		ePanelHeight INTERNALAnswerPanelHeightMode { get; }
		bool INTERNALDontUseRTF { get; }
		bool INTERNALHasRTF { get; }
		IInternalPropsRO InternalPropsRO { get; }
		ePanelHeight INTERNALQuestionPanelHeightMode { get; }
		bool INTERNALUseCustomAPanelHeight { get; }
		bool INTERNALUseCustomQPanelHeight { get; }
		string InvalidError { get; }
		string IrrelevantColText { get; }
		bool IsActive { get; }
		bool IsAnswerScoreable { get; }
		bool IsAnswersQuestion { get; }
		bool IsCategorical { get; }
		bool IsChapterHeader { get; }
		bool IsCodesQuestion { get; }
		bool IsDefaultShortID { get; }
		bool IsExportable { get; }
		bool IsIrrelevantCol { get; }
		bool IsLegalVarName(string inVarName);
		bool IsMultiAnswers { get; }
		bool IsMultiCategorical { get; }
		bool IsNoClearAnswerWhenGoingBack { get; }
		bool IsNumericValue { get; }
		/// <summary>
		/// The null default belongs to this interface declaration: it applies when the call goes
		/// through an IQuestionRO reference, whatever default the implementing class declares.
		/// </summary>
		bool IsOtherSpecifyNumeric(IAnswer inAnswer = null);
		bool IsQAAll { get; }
		bool IsRelevantForFlagByAnswerCode { get; }
		/// <summary>
		/// Takes the concrete Question class rather than IQuestionRO, so code holding only two
		/// read-only views can't compare them directly.
		/// </summary>
		bool IsSameStructure(Question inQuestion);
		bool IsScoreable { get; }
		bool IsSingleCategorical { get; }
		bool IsSingleStopper { get; }
		bool IsSpecialCodedAnswers();
		bool IsTextQuestion { get; }
		bool IsTopicsQuestion { get; }
		bool IsUniqueCoding(IAnswer inOwner, decimal inCoding);
		bool IsUniqueVarName(IAnswer inOwner, string inVarName);
		int JumpInfo { get; }
		bool KeepClickOrder { get; }
		bool KeepCounterTimes { get; }
		bool LegacyAttachmentsInBody { get; }
		bool LimitCounter { get; }
		bool LimitFreeText { get; }
		bool LimitFreeTextMin { get; }
		string ListDisplay { get; }
		string ListSource { get; }
		int ListSourceID { get; }
		bool ListSourceLocation { get; }
		string ListSourceOtherSpecifyKeys { get; }
		/// <summary>
		/// The Dictionary type itself lets callers add or remove entries. Whether that touches the
		/// question's own data depends on whether the implementation hands out a shared instance.
		/// </summary>
		Dictionary<string, bool> ListSourceOtherSpecifyKeysDictionary { get; }
		bool ListSourceOtherSpecifyUseKeys { get; }
		bool ListSourceStore { get; }
		bool ListSourceSubjectStore { get; }
		bool ListSourceUL { get; }
		string ListValue { get; }
		/// <summary>
		/// inSet is passed by value, so unlike SaveNestedCollections this method can fill the
		/// caller's DataSet but can't swap it for another instance.
		/// </summary>
		bool LoadNestedCollections(System.Data.DataSet inSet, bool inFullLoad, bool inIgnoreInactives);
		bool LockAnswerAutomaticCoding { get; }
		/// <summary>
		/// LogicFlags and LogicFlags2 are uint, so values at or above 2^31 don't fit in int without
		/// an unchecked conversion.
		/// </summary>
		uint LogicFlags { get; }
		uint LogicFlags2 { get; }
		/// <summary>
		/// Void and parameterless, like MakeSureIsLoaded below. Any effect they have lands on the
		/// question or objects it reaches, which is why a read-only reference can still trigger
		/// changes.
		/// </summary>
		void UpdateChildVarNames();
		void MakeSureIsLoaded();
		eMapEditorType MapEditorType { get; }
		int MapsAttachmentSourceID { get; }
		int MapsCitiesAttachmentSourceID { get; }
		bool MediumSizeTextBox { get; }
		/// <summary>
		/// Part of the public contract under this exact name, so renaming it breaks every
		/// implementer and caller.
		/// </summary>
		int mIdx { get; }
		int MinimumTimeOnQuestion { get; }
		string MissingValue { get; }
		eMSExportProper MSExport { get; }
		bool MultimediaQuestionLimitAttachments { get; }
		bool MustReachGlobalMax { get; }
		bool MustWatchFullVideo { get; }
		bool NeutralCounterColors { get; }
		int NextAnswerID { get; }
		int NextTopicID { get; }
		bool NoButton { get; }
		string NoCoding { get; }
		int NormalizedImageHeight { get; }
		int NormalizedImageWidth { get; }
		bool NoRTFRTL { get; }
		bool NoSeconds { get; }
		bool NotIncludeInPrint { get; }
		bool NoUseBold { get; }
		eNumericEditorType NumericEditorType { get; }
		int NumericPrecision { get; }
		int NumericScale { get; }
		int NumOfColumns { get; }
		int NumTopicsInPage { get; }
		string OnChangeWebClientScript { get; }
		bool OnlyIntegerInput { get; }
		bool OnlyNumericInput { get; }
		bool OtherSpecAtEnd { get; }
		int OtherSpecCount { get; }
		string OtherSpecVarName { get; }
		bool OverrideSurveyAllowDuplicateCodingsForAnswers { get; }
		bool OverrideSurveyClearInvisible { get; }
		bool OverrideSurveyDoNotUseHtml { get; }
		bool OverrideSurveyEnforceHtmlForMixedAnswersAndTopics { get; }
		bool OverrideSurveyExtendScreenAnswerColumnCount { get; }
		bool OverrideSurveyExtendScreenAnswersAboveTopics { get; }
		bool OverrideSurveyExtendScreenShowInstructions { get; }
		bool OverrideSurveyExtendScreenEnable { get; }
		bool OverrideSurveyExtendScreenShowAnswerImages { get; }
		bool OverrideSurveyExtendScreenShowAnswers { get; }
		bool OverrideSurveyExtendScreenShowAnswersSummary { get; }
		bool OverrideSurveyExtendScreenShowAttachments { get; }
		bool OverrideSurveyExtendScreenShowQuestionText { get; }
		bool OverrideSurveyExtendScreenShowTopicImages { get; }
		bool OverrideSurveyExtendScreenShowTopics { get; }
		bool OverrideSurveyExtendScreenTopicColumnCount { get; }
		bool OverrideSurveyLockAnswerAutomaticCoding { get; }
		bool OverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport { get; }
		bool OverrideSurveyUseAdvancedAnswerTopicAlignment { get; }
		bool OverrideSurveyUseAdvancedRenderingMode { get; }
		bool PaintOnImageShowZoomControl { get; }
		string PerfText { get; }
		string PositionTopicsOnImageAreas { get; }
		bool PositionTopicsOnImageUnorderedMode { get; }
		IPropertiesRO PropertiesRO { get; }
		string PropertiesAsString { get; }
		bool QAReadOnly { get; }
		bool QuesStartsANewPage { get; }
		IQuestionAttachmentsRO QuestionAttachmentsRO { get; }
		IQuestionAttachmentsRO QuestionAttachmentsROIfLoaded { get; }
		eQuestionFontStyle QuestionFontStyle { get; }
		eQuestionFontStyle QuestionInstructionFontStyle { get; }
		string QuestionInternalPropsAsString { get; }
		eQuestionType QuestionType { get; }
		string QuestionTypeString { get; }
		bool RandomAnswers { get; }
		bool RandomAnswersAsCyclic { get; }
		bool Randomed { get; }
		int RandomGroup { get; }
		/// <summary>
		/// The _System alias resolves to the System namespace, so RangeMax and RangeMin are plain
		/// decimal. The alias keeps the namespace reachable even if something named System were in
		/// scope.
		/// </summary>
		_System.Decimal RangeMax { get; }
		_System.Decimal RangeMin { get; }
		int RankScaleEndColor { get; }
		int RankScaleStartColor { get; }
		int RatingStarsColor { get; }
		bool RecalcOnReview { get; }
		/// <summary>
		/// Nothing is returned, so the caller-created StringBuilder and the question itself are the
		/// only places a result of REIDANSWERS or REIDTOPICS can show up.
		/// </summary>
		void REIDANSWERS(System.Text.StringBuilder inSB);
		void REIDTOPICS(System.Text.StringBuilder inSB);
		string RemainGlobalMaxText { get; }
		bool RenderAsButtons { get; }
		bool RenderAsGraphic { get; }
		bool RenderAsLinkCloud { get; }
		bool RenderAsLinks { get; }
		bool RenderAsPath { get; }
		bool RenderAsPolygon { get; }
		bool RenderAsRankScale { get; }
		bool RenderAsRankScaleGrid { get; }
		bool RenderAsSlider { get; }
		bool RenderAsTable { get; }
		bool RenderAsHighlightBorder { get; }
		bool RenderAsTextHighlighting { get; }
		bool RenderAsTwoStatementsTable { get; }
		bool RenderCombo { get; }
		bool RenderFirstItemLeft { get; }
		bool RenderFirstItemTop { get; }
		/// <summary>
		/// RenderingFlags to RenderingFlags5 are 32-bit uint but RenderingFlags6 is a 64-bit long.
		/// Code that handles them together must widen to long or ulong first.
		/// </summary>
		uint RenderingFlags { get; }
		uint RenderingFlags2 { get; }
		uint RenderingFlags3 { get; }
		uint RenderingFlags4 { get; }
		uint RenderingFlags5 { get; }
		long RenderingFlags6 { get; }
		bool RenderList { get; }
		string RepairedVarName(string inVarName);
		bool ReplaceMultiTopicVarsWithDimensionsVarsInExport { get; }
		bool ReportAsLongText { get; }
		IChapterRO ReportChapterRO { get; }
		int ReportColor { get; }
		uint ReportFlags { get; }
		int ReportIndex { get; }
		string ReportText { get; }
		string ReportTitle { get; }
		bool ReportUnMergeAnswers { get; }
		string ReviewText { get; }
		string RTFText { get; }
		/// <summary>
		/// ioSet is passed by ref, so the implementation may replace the caller's DataSet variable
		/// with a different instance. Callers should use their variable after the call rather than
		/// an earlier copy of the reference.
		/// </summary>
		bool SaveNestedCollections(ref System.Data.DataSet ioSet);
		int ScaleID { get; }
		bool ScoreForUnanswered { get; }
		string ScoreName { get; }
		IChapterRO ScoringChapterRO { get; }
		bool SelectFromMapOffline { get; }
		bool SelectFromMapOfflineCities { get; }
		bool SetAsInterviewLocation { get; }
		string ShortID { get; }
		string ShortUserTextForTitle { get; }
		bool ShouldWriteScaleAnswers { get; }
		bool ShouldWriteScaleTopics { get; }
		bool ShowAddComment { get; }
		bool ShowAsPaintOnImage { get; }
		bool ShowAsPassword { get; }
		bool ShowAsSignature { get; }
		bool ShowAsVisitInfo { get; }
		bool ShowCapture { get; }
		bool ShowEndOfList { get; }
		bool ShowForwardButtonBeforeMinimumTimeHasElapsed { get; }
		bool ShowHeadersFlat { get; }
		bool ShowInstruction { get; }
		bool ShowInstructionAboveQuestion { get; }
		bool ShowNFC { get; }
		bool ShowRightStatementAligned { get; }
		bool ShowScaleNums { get; }
		bool ShowScan { get; }
		bool ShowSmallDTPicker { get; }
		bool ShowTableBorders { get; }
		bool ShowTotalNumeric { get; }
		bool ShowTotalNumericBottom { get; }
		bool SilentPhotoBackCamera { get; }
		bool SilentPhotoFrontCamera { get; }
		bool SilentRecording { get; }
		bool SilentScreenshot { get; }
		bool SilentVideoBackCamera { get; }
		bool SilentVideoFrontCamera { get; }
		bool SingleLineTextBox { get; }
		bool SmallAnswerText { get; }
		bool SmallRender { get; }
		bool SmallTopicText { get; }
		void SpecialSetNextAnswerID(int inNext);
		void SpecialSetNextTopicID(int inNext);
		bool StartEmpty { get; }
		bool SupportClientSide { get; }
		bool SupportGlobalMax { get; }
		bool SupportsOtherSpecify { get; }
		ISurveyRO SurveyRO { get; }
		Guid SurveyID { get; }
		int TargetImageOrigin { get; }
		int TextAlign { get; }
		bool TextHighlightingHighlightHidden { get; }
		bool TextHighlightingUnderlineVisible { get; }
		string TextHTML { get; }
		int TextImageRelation { get; }
		int TextPanelHeight { get; }
		int TopicHeaderRepeat { get; }
		bool TopicInline { get; }
		int TopicPercentage { get; }
		ITopicsRO TopicsRO { get; }
		int TopicsAttachmentSourceID { get; }
		int TopicScaleID { get; }
		/// <summary>
		/// Redeclaring ToString adds no real requirement: any class's inherited public
		/// Object.ToString already satisfies it. A class that doesn't override it therefore returns
		/// its type name.
		/// </summary>
		string ToString();
		string ToStringWithIdx();
		string TotalGlobalMax { get; }
		/// <summary>
		/// Each direction has a params int[] overload and an int[][] overload. An int[][] argument
		/// binds to the jagged one, while a list of ints or a single int[] binds to params; for
		/// example, (5, 9) arrives as new int[] { 5, 9 }. The single-value methods cover one item.
		/// </summary>
		int[] TranslateAnswerIDsToAnswerIndices(params int[] inIDs);
		int[][] TranslateAnswerIDsToAnswerIndices(int[][] inIDs);
		int TranslateAnswerIDToAnswerIndex(int inID);
		int TranslateAnswerIndexToAnswerID(int inIndex);
		int[] TranslateAnswerIndicesToAnswerIDs(params int[] inIndices);
		int[][] TranslateAnswerIndicesToAnswerIDs(int[][] inIndices);
		string TranslatedHtmlText { get; }
		string TranslatedInstructionText { get; }
		string TranslatedIrrelevantColText { get; }
		string TranslatedLowerText { get; }
		string TranslatedMiddleText { get; }
		string TranslatedRemainText { get; }
		string TranslatedReportText { get; }
		string TranslatedRtfText { get; }
		string TranslatedText { get; }
		string TranslatedTotalText { get; }
		string TranslatedUpperText { get; }
		bool TreatAsTimeSpan { get; }
		string ULValue { get; }
		_System.Decimal ULValueDec { get; }
		int ULValueInt { get; }
		bool UseAdvancedAnswerTopicAlignment { get; }
		bool UseAdvancedRenderingMode { get; }
		bool UseItalic { get; }
		bool UseNeutralBG { get; }
		bool UseScaleRandom { get; }
		bool UseUnderline { get; }
		string VariableName { get; }
		bool VideosInSequence { get; }
		bool WasAnswerFromList { get; }
		bool WasListSource { get; }
		int Weight { get; }
		bool WeightApplicable { get; }
		string YesCoding { get; }
    }

	/// <summary>
	/// GetEnumerator is declared without implementing IEnumerable&lt;IQuestionRO&gt;. foreach
	/// therefore works over an IQuestionsRO by pattern, but LINQ and APIs that expect
	/// IEnumerable&lt;T&gt; won't accept it directly.
	/// </summary>
	public interface IQuestionsRO
	{
		/// <summary>
		/// GetQuestion takes a position, while GetQuestionROByID takes a question ID. Both are int,
		/// so passing one where the other belongs compiles without complaint.
		/// </summary>
		IQuestionRO GetQuestion(int index);
        IEnumerator<IQuestionRO> GetEnumerator();
		int Count { get; }
		IQuestionRO GetQuestionROByID(int inQuesID);
	}
}
