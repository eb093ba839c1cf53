using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Stored columns of a question (table "Questions"). sNames, sTypes and the two column
    /// switches stay in step: a column's position is its index in all four.
    /// </summary>
    public partial class Question
    {
        #region Stored fields
        protected int mID = -1;
        protected Guid mSurveyID = Guid.Empty;
        protected int mChapterID = -1;
        protected int mQuesIdx = -1;
        protected int mDeleted = 0;
        protected eQuestionType mQuestionType = eQuestionType.eqtYesNo;
        [CodeGen]
        public string mDescription = string.Empty;
        [CodeGen]
        public string mText = string.Empty;
        protected string mTextHTML = string.Empty;
        protected string mRTFText = string.Empty;
        [CodeGen]
        public string mShortID = string.Empty;
        protected string mVariableName = string.Empty;
        protected string mOtherSpecVarName = string.Empty;
        protected uint mLogicFlags = 0u;
        protected uint mLogicFlags2 = 0u;
        protected long mLogicFlags3 = 0L;
        protected uint mRenderingFlags = 0u;
        protected uint mRenderingFlags2 = 0u;
        protected uint mRenderingFlags3 = 0u;
        protected uint mRenderingFlags4 = 0u;
        protected uint mRenderingFlags5 = 0u;
        protected long mRenderingFlags6 = 0L;
        protected uint mReportFlags = 0u;
        protected uint mMSExport = 0u;
        protected int mScaleID = -1;
        protected int mTopicScaleID = -1;
        protected int mNextAnswerID = 0;
        protected int mNextTopicID = 0;
        protected decimal mRangeMin = 0m;
        protected decimal mRangeMax = 0m;
        [CodeGen]
        public bool mAllowFloat = false;
        [CodeGen]
        public bool mExcluded = false;
        protected bool mAllowNull = false;
        protected string mInstructions = string.Empty;
        protected string mComment = string.Empty;
        protected string mScoreName = string.Empty;
        protected int mWeight = 0;
        protected string mReportText = string.Empty;
        protected string mReportTitle = string.Empty;
        protected int mReportColor = -1;
        protected int mReportIndex = -1;
        protected string mReviewText = string.Empty;
        protected string mPerfText = string.Empty;
        protected string mExtraQuesText = string.Empty;
        protected string mIrrelevantColText = string.Empty;
        protected string mRemainGlobalMaxText = string.Empty;
        protected string mTotalGlobalMax = string.Empty;
        protected string mUpperText = string.Empty;
        protected string mLowerText = string.Empty;
        protected string mMiddleText = string.Empty;
        protected string mTotalText = string.Empty;
        protected string mBeforeText = string.Empty;
        protected string mAfterText = string.Empty;
        protected string mExtraText1 = string.Empty;
        protected string mExtraText2 = string.Empty;
        protected int mExtraInt1 = -1;
        protected int mExtraInt2 = -1;
        protected bool mExtraBool1 = false;
        protected bool mExtraBool2 = false;
        protected string mQuestionInternalPropsAsString = string.Empty;
        protected int mAnswerPanelHeight = -1;
        protected int mAnswerPanelWidthPercent = -1;
        protected int mAnswerRowSpace = -1;
        protected int mAnswerSpace = -1;
        protected int mTextPanelHeight = -1;
        protected ePanelHeight mINTERNALQuestionPanelHeightMode = ePanelHeight.Inherit;
        protected ePanelHeight mINTERNALAnswerPanelHeightMode = ePanelHeight.Inherit;
        protected int mAutoAdvanceTimeOnQuestion = 0;
        protected int mAutoCompleteLongFilterAnswersAfter = 0;
        protected byte[] mBinData = null;
        protected int mCalendarType = 0;
        protected string mComboBackColor = string.Empty;
        protected string mCustomQuestionAttachID = string.Empty;
        protected string mCustomQuestionClassName = string.Empty;
        protected string mCustomQuestionDllName = string.Empty;
        protected string mCustomQuestionLink = string.Empty;
        protected eDateTimeFormat mDateTimeFormat = default(eDateTimeFormat);
        protected eSkipBehavior mDefaultSkipBehavior = eSkipBehavior.ecsbDefault;
        protected string mDimensionsInnerQuestionVarName = string.Empty;
        protected string mDimensionsUUID = string.Empty;
        protected string mDimensionsVarName = string.Empty;
        protected int mDisplayColor = -1;
        protected int mExtendScreenAnswerColumnCount = 0;
        protected int mExtendScreenTopicColumnCount = 0;
        protected int mFlagByAnswerCodeReleveantAnswerID = -1;
        protected int mFreeTextLimit = 0;
        protected int mFreeTextLimitMin = 0;
        protected bool mLimitFreeText = false;
        protected bool mLimitFreeTextMin = false;
        protected int mGlobalMax = 0;
        protected string mGridBorderColor = string.Empty;
        protected int mGridBorderWidth = 1;
        protected string mGridCellAltBGColor = string.Empty;
        protected string mGridCellBGColor = string.Empty;
        protected string mGridCellOSBGColor = string.Empty;
        protected string mGridCellOSErrorBGColor = string.Empty;
        protected string mGridCellSelectedBGColor = string.Empty;
        protected string mGridHeaderColumnBGColor = string.Empty;
        protected string mGridHeaderCornerBGColor = string.Empty;
        protected string mGridHeaderRowBGColor = string.Empty;
        protected string mHighlightBorderColor = string.Empty;
        protected int mHighlightBorderWidth = 1;
        protected Guid mHeaderAttachment = Guid.Empty;
        protected int mImageAlign = 0;
        protected int mImageTextProps = 0;
        protected int mTextAlign = 0;
        protected int mTextImageRelation = 0;
        protected int mInitialCounterValue = 0;
        protected int mInstructionsColor = -1;
        protected string mInvalidError = string.Empty;
        protected int mJumpInfo = 0;
        protected string mListDisplay = string.Empty;
        protected string mListSource = string.Empty;
        protected string mListValue = string.Empty;
        protected int mListSourceID = -1;
        protected string mListSourceOtherSpecifyKeys = string.Empty;
        protected bool mListSourceOtherSpecifyUseKeys = false;
        protected eMapEditorType mMapEditorType = default(eMapEditorType);
        protected int mMinimumTimeOnQuestion = 0;
        protected string mMissingValue = string.Empty;
        protected string mMultimediaCustomExtensions = string.Empty;
        protected string mNoCoding = string.Empty;
        protected string mYesCoding = string.Empty;
        protected int mNumericPrecision = 0;
        protected int mNumericScale = 0;
        protected int mNumOfColumns = 1;
        protected int mNumTopicsInPage = 1;
        protected string mPositionTopicsOnImageAreas = string.Empty;
        protected string mRegionFillColor = string.Empty;
        protected int mNormalizedImageHeight = 0;
        protected int mNormalizedImageWidth = 0;
        protected int mTargetImageOrigin = 0;
        protected int mRandomGroup = -1;
        protected bool mRandomAnswers = false;
        protected int mRankScaleEndColor = -1;
        protected int mRankScaleStartColor = -1;
        protected int mRatingStarsColor = -1;
        protected string mShortUserTextForTitle = string.Empty;
        protected int mTopicHeaderRepeat = 0;
        protected int mTopicPercentage = 0;
        protected int mAttachmentSourceID = -1;
        protected int mTopicsAttachmentSourceID = -1;
        protected int mAnswersAttachmentSourceID = -1;
        protected int mHtmlTopicsAttachmentSourceID = -1;
        protected int mHtmlAnswersAttachmentSourceID = -1;
        protected int mMapsAttachmentSourceID = -1;
        protected int mMapsCitiesAttachmentSourceID = -1;
        protected string mAttachments = string.Empty;
        protected string mCustomImages = string.Empty;
        protected bool mMultimediaQuestionLimitAttachments = false;
        protected bool mReplaceMultiTopicVarsWithDimensionsVarsInExport = false;
        protected bool mOverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport = false;
        protected bool mAltRowColors = false;
        protected bool mCodeAnsSepartly = false;
        protected bool mDoNoReportComments = false;
        protected bool mHideNumber = false;
        protected bool mHideText = false;
        protected bool mIsActive = true;
        protected bool mIsIrrelevantCol = false;
        protected bool mQAReadOnly = false;
        protected bool mShowAsVisitInfo = false;
        protected bool mShowScaleNums = false;
        protected bool mShowSkipVideoButton = false;
        protected bool mDistribAlwaysIncludeAnswersWithLowPercent = false;
        protected bool mDistribHideAmountAnsweredCol = false;
        protected bool mDistribHideAverageInNumeric = false;
        protected bool mDistribHideAvgCol = false;
        protected bool mDistribHideMedianInNumeric = false;
        protected bool mDistribHidePctAnsweredCol = false;
        protected bool mDistribHidePctAnswersCol = false;
        protected bool mDistribHideRangeDataInNumeric = false;
        protected bool mDistribHideStdInNumeric = false;
        protected bool mDistribHideTotalCol = false;
        protected bool mDistribHideTotalRow = false;
        protected bool mDistribIncludeAnswersNotFromTopSelected = false;
        protected bool mDistribIngoreFlippTable = false;
        protected bool mDistribNumericAsAmerican = false;
        protected bool mDistribShowDoNotReportAnswersAsOthers = false;
        protected bool mDistribSortByDefault = false;
        protected bool mDoNotIncludeInAllQuestions = false;
        protected bool mDoNotIncludeInAllQuestionsComments = false;
        protected bool mDoNotIncludeInQuestionScores = false;
        protected string mOnChangeWebClientScript = string.Empty;
        #endregion Stored fields

        #region Stored values
        [CodeGen]
        public string TextHTML { get { return mTextHTML; } set { mTextHTML = value; } }
        [CodeGen]
        public string RTFText { get { return mRTFText; } set { mRTFText = value; } }
        [CodeGen]
        public string OtherSpecVarName { get { return mOtherSpecVarName; } set { mOtherSpecVarName = value; } }
        [CodeGen]
        public uint LogicFlags { get { return mLogicFlags; } set { mLogicFlags = value; } }
        [CodeGen]
        public uint LogicFlags2 { get { return mLogicFlags2; } set { mLogicFlags2 = value; } }
        [CodeGen]
        public long LogicFlags3 { get { return mLogicFlags3; } set { mLogicFlags3 = value; } }
        [CodeGen]
        public uint RenderingFlags { get { return mRenderingFlags; } set { mRenderingFlags = value; } }
        [CodeGen]
        public uint RenderingFlags2 { get { return mRenderingFlags2; } set { mRenderingFlags2 = value; } }
        [CodeGen]
        public uint RenderingFlags3 { get { return mRenderingFlags3; } set { mRenderingFlags3 = value; } }
        [CodeGen]
        public uint RenderingFlags4 { get { return mRenderingFlags4; } set { mRenderingFlags4 = value; } }
        [CodeGen]
        public uint RenderingFlags5 { get { return mRenderingFlags5; } set { mRenderingFlags5 = value; } }
        [CodeGen]
        public long RenderingFlags6 { get { return mRenderingFlags6; } set { mRenderingFlags6 = value; } }
        [CodeGen]
        public uint ReportFlags { get { return mReportFlags; } set { mReportFlags = value; } }
        [CodeGen]
        public int ScaleID { get { return mScaleID; } set { mScaleID = value; } }
        [CodeGen]
        public int TopicScaleID { get { return mTopicScaleID; } set { mTopicScaleID = value; } }
        [CodeGen]
        public decimal RangeMin { get { return mRangeMin; } set { mRangeMin = value; } }
        [CodeGen]
        public decimal RangeMax { get { return mRangeMax; } set { mRangeMax = value; } }
        [CodeGen]
        public bool AllowNull { get { return mAllowNull; } set { mAllowNull = value; } }
        [CodeGen]
        public string Instructions { get { return mInstructions; } set { mInstructions = value; } }
        [CodeGen]
        public string Comment { get { return mComment; } set { mComment = value; } }
        [CodeGen]
        public string ScoreName { get { return mScoreName; } set { mScoreName = value; } }
        [CodeGen]
        public int Weight { get { return mWeight; } set { mWeight = value; } }
        [CodeGen]
        public string ReportText { get { return mReportText; } set { mReportText = value; } }
        [CodeGen]
        public string ReportTitle { get { return mReportTitle; } set { mReportTitle = value; } }
        [CodeGen]
        public int ReportColor { get { return mReportColor; } set { mReportColor = value; } }
        [CodeGen]
        public int ReportIndex { get { return mReportIndex; } set { mReportIndex = value; } }
        [CodeGen]
        public string ReviewText { get { return mReviewText; } set { mReviewText = value; } }
        [CodeGen]
        public string PerfText { get { return mPerfText; } set { mPerfText = value; } }
        [CodeGen]
        public string ExtraQuesText { get { return mExtraQuesText; } set { mExtraQuesText = value; } }
        [CodeGen]
        public string IrrelevantColText { get { return mIrrelevantColText; } set { mIrrelevantColText = value; } }
        [CodeGen]
        public string RemainGlobalMaxText { get { return mRemainGlobalMaxText; } set { mRemainGlobalMaxText = value; } }
        [CodeGen]
        public string TotalGlobalMax { get { return mTotalGlobalMax; } set { mTotalGlobalMax = value; } }
        [CodeGen]
        public string UpperText { get { return mUpperText; } set { mUpperText = value; } }
        [CodeGen]
        public string LowerText { get { return mLowerText; } set { mLowerText = value; } }
        [CodeGen]
        public string MiddleText { get { return mMiddleText; } set { mMiddleText = value; } }
        [CodeGen]
        public string TotalText { get { return mTotalText; } set { mTotalText = value; } }
        [CodeGen]
        public string BeforeText { get { return mBeforeText; } set { mBeforeText = value; } }
        [CodeGen]
        public string AfterText { get { return mAfterText; } set { mAfterText = value; } }
        [CodeGen]
        public string ExtraText1 { get { return mExtraText1; } set { mExtraText1 = value; } }
        [CodeGen]
        public string ExtraText2 { get { return mExtraText2; } set { mExtraText2 = value; } }
        [CodeGen]
        public int ExtraInt1 { get { return mExtraInt1; } set { mExtraInt1 = value; } }
        [CodeGen]
        public int ExtraInt2 { get { return mExtraInt2; } set { mExtraInt2 = value; } }
        [CodeGen]
        public bool ExtraBool1 { get { return mExtraBool1; } set { mExtraBool1 = value; } }
        [CodeGen]
        public bool ExtraBool2 { get { return mExtraBool2; } set { mExtraBool2 = value; } }
        [CodeGen]
        public int AnswerPanelHeight { get { return mAnswerPanelHeight; } set { mAnswerPanelHeight = value; } }
        [CodeGen]
        public int AnswerPanelWidthPercent { get { return mAnswerPanelWidthPercent; } set { mAnswerPanelWidthPercent = value; } }
        [CodeGen]
        public int AnswerRowSpace { get { return mAnswerRowSpace; } set { mAnswerRowSpace = value; } }
        [CodeGen]
        public int AnswerSpace { get { return mAnswerSpace; } set { mAnswerSpace = value; } }
        [CodeGen]
        public int TextPanelHeight { get { return mTextPanelHeight; } set { mTextPanelHeight = value; } }
        [CodeGen]
        public ePanelHeight INTERNALQuestionPanelHeightMode { get { return mINTERNALQuestionPanelHeightMode; } set { mINTERNALQuestionPanelHeightMode = value; } }
        [CodeGen]
        public ePanelHeight INTERNALAnswerPanelHeightMode { get { return mINTERNALAnswerPanelHeightMode; } set { mINTERNALAnswerPanelHeightMode = value; } }
        [CodeGen]
        public int AutoAdvanceTimeOnQuestion { get { return mAutoAdvanceTimeOnQuestion; } set { mAutoAdvanceTimeOnQuestion = value; } }
        [CodeGen]
        public int AutoCompleteLongFilterAnswersAfter { get { return mAutoCompleteLongFilterAnswersAfter; } set { mAutoCompleteLongFilterAnswersAfter = value; } }
        [CodeGen]
        public byte[] BinData { get { return mBinData; } set { mBinData = value; } }
        [CodeGen]
        public int CalendarType { get { return mCalendarType; } set { mCalendarType = value; } }
        [CodeGen]
        public string ComboBackColor { get { return mComboBackColor; } set { mComboBackColor = value; } }
        [CodeGen]
        public string CustomQuestionAttachID { get { return mCustomQuestionAttachID; } set { mCustomQuestionAttachID = value; } }
        [CodeGen]
        public string CustomQuestionClassName { get { return mCustomQuestionClassName; } set { mCustomQuestionClassName = value; } }
        [CodeGen]
        public string CustomQuestionDllName { get { return mCustomQuestionDllName; } set { mCustomQuestionDllName = value; } }
        [CodeGen]
        public string CustomQuestionLink { get { return mCustomQuestionLink; } set { mCustomQuestionLink = value; } }
        [CodeGen]
        public eDateTimeFormat DateTimeFormat { get { return mDateTimeFormat; } set { mDateTimeFormat = value; } }
        [CodeGen]
        public eSkipBehavior DefaultSkipBehavior { get { return mDefaultSkipBehavior; } set { mDefaultSkipBehavior = value; } }
        [CodeGen]
        public string DimensionsInnerQuestionVarName { get { return mDimensionsInnerQuestionVarName; } set { mDimensionsInnerQuestionVarName = value; } }
        [CodeGen]
        public string DimensionsUUID { get { return mDimensionsUUID; } set { mDimensionsUUID = value; } }
        [CodeGen]
        public string DimensionsVarName { get { return mDimensionsVarName; } set { mDimensionsVarName = value; } }
        [CodeGen]
        public int DisplayColor { get { return mDisplayColor; } set { mDisplayColor = value; } }
        [CodeGen]
        public int ExtendScreenAnswerColumnCount { get { return mExtendScreenAnswerColumnCount; } set { mExtendScreenAnswerColumnCount = value; } }
        [CodeGen]
        public int ExtendScreenTopicColumnCount { get { return mExtendScreenTopicColumnCount; } set { mExtendScreenTopicColumnCount = value; } }
        [CodeGen]
        public int FlagByAnswerCodeReleveantAnswerID { get { return mFlagByAnswerCodeReleveantAnswerID; } set { mFlagByAnswerCodeReleveantAnswerID = value; } }
        [CodeGen]
        public int FreeTextLimit { get { return mFreeTextLimit; } set { mFreeTextLimit = value; } }
        [CodeGen]
        public int FreeTextLimitMin { get { return mFreeTextLimitMin; } set { mFreeTextLimitMin = value; } }
        [CodeGen]
        public bool LimitFreeText { get { return mLimitFreeText; } set { mLimitFreeText = value; } }
        [CodeGen]
        public bool LimitFreeTextMin { get { return mLimitFreeTextMin; } set { mLimitFreeTextMin = value; } }
        [CodeGen]
        public int GlobalMax { get { return mGlobalMax; } set { mGlobalMax = value; } }
        [CodeGen]
        public string GridBorderColor { get { return mGridBorderColor; } set { mGridBorderColor = value; } }
        [CodeGen]
        public int GridBorderWidth { get { return mGridBorderWidth; } set { mGridBorderWidth = value; } }
        [CodeGen]
        public string GridCellAltBGColor { get { return mGridCellAltBGColor; } set { mGridCellAltBGColor = value; } }
        [CodeGen]
        public string GridCellBGColor { get { return mGridCellBGColor; } set { mGridCellBGColor = value; } }
        [CodeGen]
        public string GridCellOSBGColor { get { return mGridCellOSBGColor; } set { mGridCellOSBGColor = value; } }
        [CodeGen]
        public string GridCellOSErrorBGColor { get { return mGridCellOSErrorBGColor; } set { mGridCellOSErrorBGColor = value; } }
        [CodeGen]
        public string GridCellSelectedBGColor { get { return mGridCellSelectedBGColor; } set { mGridCellSelectedBGColor = value; } }
        [CodeGen]
        public string GridHeaderColumnBGColor { get { return mGridHeaderColumnBGColor; } set { mGridHeaderColumnBGColor = value; } }
        [CodeGen]
        public string GridHeaderCornerBGColor { get { return mGridHeaderCornerBGColor; } set { mGridHeaderCornerBGColor = value; } }
        [CodeGen]
        public string GridHeaderRowBGColor { get { return mGridHeaderRowBGColor; } set { mGridHeaderRowBGColor = value; } }
        [CodeGen]
        public string HighlightBorderColor { get { return mHighlightBorderColor; } set { mHighlightBorderColor = value; } }
        [CodeGen]
        public int HighlightBorderWidth { get { return mHighlightBorderWidth; } set { mHighlightBorderWidth = value; } }
        [CodeGen]
        public Guid HeaderAttachment { get { return mHeaderAttachment; } set { mHeaderAttachment = value; } }
        [CodeGen]
        public int ImageAlign { get { return mImageAlign; } set { mImageAlign = value; } }
        [CodeGen]
        public int ImageTextProps { get { return mImageTextProps; } set { mImageTextProps = value; } }
        [CodeGen]
        public int TextAlign { get { return mTextAlign; } set { mTextAlign = value; } }
        [CodeGen]
        public int TextImageRelation { get { return mTextImageRelation; } set { mTextImageRelation = value; } }
        [CodeGen]
        public int InitialCounterValue { get { return mInitialCounterValue; } set { mInitialCounterValue = value; } }
        [CodeGen]
        public int InstructionsColor { get { return mInstructionsColor; } set { mInstructionsColor = value; } }
        [CodeGen]
        public string InvalidError { get { return mInvalidError; } set { mInvalidError = value; } }
        [CodeGen]
        public int JumpInfo { get { return mJumpInfo; } set { mJumpInfo = value; } }
        [CodeGen]
        public string ListDisplay { get { return mListDisplay; } set { mListDisplay = value; } }
        [CodeGen]
        public string ListSource { get { return mListSource; } set { mListSource = value; } }
        [CodeGen]
        public string ListValue { get { return mListValue; } set { mListValue = value; } }
        [CodeGen]
        public int ListSourceID { get { return mListSourceID; } set { mListSourceID = value; } }
        [CodeGen]
        public bool ListSourceOtherSpecifyUseKeys { get { return mListSourceOtherSpecifyUseKeys; } set { mListSourceOtherSpecifyUseKeys = value; } }
        [CodeGen]
        public eMapEditorType MapEditorType { get { return mMapEditorType; } set { mMapEditorType = value; } }
        [CodeGen]
        public int MinimumTimeOnQuestion { get { return mMinimumTimeOnQuestion; } set { mMinimumTimeOnQuestion = value; } }
        [CodeGen]
        public string MissingValue { get { return mMissingValue; } set { mMissingValue = value; } }
        [CodeGen]
        public string MultimediaCustomExtensions { get { return mMultimediaCustomExtensions; } set { mMultimediaCustomExtensions = value; } }
        [CodeGen]
        public string NoCoding { get { return mNoCoding; } set { mNoCoding = value; } }
        [CodeGen]
        public string YesCoding { get { return mYesCoding; } set { mYesCoding = value; } }
        [CodeGen]
        public int NumericPrecision { get { return mNumericPrecision; } set { mNumericPrecision = value; } }
        [CodeGen]
        public int NumericScale { get { return mNumericScale; } set { mNumericScale = value; } }
        [CodeGen]
        public int NumOfColumns { get { return mNumOfColumns; } set { mNumOfColumns = value; } }
        [CodeGen]
        public int NumTopicsInPage { get { return mNumTopicsInPage; } set { mNumTopicsInPage = value; } }
        [CodeGen]
        public string PositionTopicsOnImageAreas { get { return mPositionTopicsOnImageAreas; } set { mPositionTopicsOnImageAreas = value; } }
        [CodeGen]
        public int NormalizedImageHeight { get { return mNormalizedImageHeight; } set { mNormalizedImageHeight = value; } }
        [CodeGen]
        public int NormalizedImageWidth { get { return mNormalizedImageWidth; } set { mNormalizedImageWidth = value; } }
        [CodeGen]
        public int TargetImageOrigin { get { return mTargetImageOrigin; } set { mTargetImageOrigin = value; } }
        [CodeGen]
        public int RandomGroup { get { return mRandomGroup; } set { mRandomGroup = value; } }
        [CodeGen]
        public bool RandomAnswers { get { return mRandomAnswers; } set { mRandomAnswers = value; } }
        [CodeGen]
        public int RankScaleEndColor { get { return mRankScaleEndColor; } set { mRankScaleEndColor = value; } }
        [CodeGen]
        public int RankScaleStartColor { get { return mRankScaleStartColor; } set { mRankScaleStartColor = value; } }
        [CodeGen]
        public int RatingStarsColor { get { return mRatingStarsColor; } set { mRatingStarsColor = value; } }
        [CodeGen]
        public string ShortUserTextForTitle { get { return mShortUserTextForTitle; } set { mShortUserTextForTitle = value; } }
        [CodeGen]
        public int TopicHeaderRepeat { get { return mTopicHeaderRepeat; } set { mTopicHeaderRepeat = value; } }
        [CodeGen]
        public int TopicPercentage { get { return mTopicPercentage; } set { mTopicPercentage = value; } }
        [CodeGen]
        public int AttachmentSourceID { get { return mAttachmentSourceID; } set { mAttachmentSourceID = value; } }
        [CodeGen]
        public int TopicsAttachmentSourceID { get { return mTopicsAttachmentSourceID; } set { mTopicsAttachmentSourceID = value; } }
        [CodeGen]
        public int AnswersAttachmentSourceID { get { return mAnswersAttachmentSourceID; } set { mAnswersAttachmentSourceID = value; } }
        [CodeGen]
        public int HtmlTopicsAttachmentSourceID { get { return mHtmlTopicsAttachmentSourceID; } set { mHtmlTopicsAttachmentSourceID = value; } }
        [CodeGen]
        public int HtmlAnswersAttachmentSourceID { get { return mHtmlAnswersAttachmentSourceID; } set { mHtmlAnswersAttachmentSourceID = value; } }
        [CodeGen]
        public int MapsAttachmentSourceID { get { return mMapsAttachmentSourceID; } set { mMapsAttachmentSourceID = value; } }
        [CodeGen]
        public int MapsCitiesAttachmentSourceID { get { return mMapsCitiesAttachmentSourceID; } set { mMapsCitiesAttachmentSourceID = value; } }
        [CodeGen]
        public string Attachments { get { return mAttachments; } set { mAttachments = value; } }
        [CodeGen]
        public bool MultimediaQuestionLimitAttachments { get { return mMultimediaQuestionLimitAttachments; } set { mMultimediaQuestionLimitAttachments = value; } }
        [CodeGen]
        public bool ReplaceMultiTopicVarsWithDimensionsVarsInExport { get { return mReplaceMultiTopicVarsWithDimensionsVarsInExport; } set { mReplaceMultiTopicVarsWithDimensionsVarsInExport = value; } }
        [CodeGen]
        public bool OverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport { get { return mOverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport; } set { mOverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport = value; } }
        [CodeGen]
        public bool AltRowColors { get { return mAltRowColors; } set { mAltRowColors = value; } }
        [CodeGen]
        public bool CodeAnsSepartly { get { return mCodeAnsSepartly; } set { mCodeAnsSepartly = value; } }
        [CodeGen]
        public bool DoNoReportComments { get { return mDoNoReportComments; } set { mDoNoReportComments = value; } }
        [CodeGen]
        public bool HideNumber { get { return mHideNumber; } set { mHideNumber = value; } }
        [CodeGen]
        public bool HideText { get { return mHideText; } set { mHideText = value; } }
        [CodeGen]
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        [CodeGen]
        public bool IsIrrelevantCol { get { return mIsIrrelevantCol; } set { mIsIrrelevantCol = value; } }
        [CodeGen]
        public bool QAReadOnly { get { return mQAReadOnly; } set { mQAReadOnly = value; } }
        [CodeGen]
        public bool ShowAsVisitInfo { get { return mShowAsVisitInfo; } set { mShowAsVisitInfo = value; } }
        [CodeGen]
        public bool ShowScaleNums { get { return mShowScaleNums; } set { mShowScaleNums = value; } }
        [CodeGen]
        public bool ShowSkipVideoButton { get { return mShowSkipVideoButton; } set { mShowSkipVideoButton = value; } }
        [CodeGen]
        public bool DistribAlwaysIncludeAnswersWithLowPercent { get { return mDistribAlwaysIncludeAnswersWithLowPercent; } set { mDistribAlwaysIncludeAnswersWithLowPercent = value; } }
        [CodeGen]
        public bool DistribHideAmountAnsweredCol { get { return mDistribHideAmountAnsweredCol; } set { mDistribHideAmountAnsweredCol = value; } }
        [CodeGen]
        public bool DistribHideAverageInNumeric { get { return mDistribHideAverageInNumeric; } set { mDistribHideAverageInNumeric = value; } }
        [CodeGen]
        public bool DistribHideAvgCol { get { return mDistribHideAvgCol; } set { mDistribHideAvgCol = value; } }
        [CodeGen]
        public bool DistribHideMedianInNumeric { get { return mDistribHideMedianInNumeric; } set { mDistribHideMedianInNumeric = value; } }
        [CodeGen]
        public bool DistribHidePctAnsweredCol { get { return mDistribHidePctAnsweredCol; } set { mDistribHidePctAnsweredCol = value; } }
        [CodeGen]
        public bool DistribHidePctAnswersCol { get { return mDistribHidePctAnswersCol; } set { mDistribHidePctAnswersCol = value; } }
        [CodeGen]
        public bool DistribHideRangeDataInNumeric { get { return mDistribHideRangeDataInNumeric; } set { mDistribHideRangeDataInNumeric = value; } }
        [CodeGen]
        public bool DistribHideStdInNumeric { get { return mDistribHideStdInNumeric; } set { mDistribHideStdInNumeric = value; } }
        [CodeGen]
        public bool DistribHideTotalCol { get { return mDistribHideTotalCol; } set { mDistribHideTotalCol = value; } }
        [CodeGen]
        public bool DistribHideTotalRow { get { return mDistribHideTotalRow; } set { mDistribHideTotalRow = value; } }
        [CodeGen]
        public bool DistribIncludeAnswersNotFromTopSelected { get { return mDistribIncludeAnswersNotFromTopSelected; } set { mDistribIncludeAnswersNotFromTopSelected = value; } }
        [CodeGen]
        public bool DistribIngoreFlippTable { get { return mDistribIngoreFlippTable; } set { mDistribIngoreFlippTable = value; } }
        [CodeGen]
        public bool DistribNumericAsAmerican { get { return mDistribNumericAsAmerican; } set { mDistribNumericAsAmerican = value; } }
        [CodeGen]
        public bool DistribShowDoNotReportAnswersAsOthers { get { return mDistribShowDoNotReportAnswersAsOthers; } set { mDistribShowDoNotReportAnswersAsOthers = value; } }
        [CodeGen]
        public bool DistribSortByDefault { get { return mDistribSortByDefault; } set { mDistribSortByDefault = value; } }
        [CodeGen]
        public bool DoNotIncludeInAllQuestions { get { return mDoNotIncludeInAllQuestions; } set { mDoNotIncludeInAllQuestions = value; } }
        [CodeGen]
        public bool DoNotIncludeInAllQuestionsComments { get { return mDoNotIncludeInAllQuestionsComments; } set { mDoNotIncludeInAllQuestionsComments = value; } }
        [CodeGen]
        public bool DoNotIncludeInQuestionScores { get { return mDoNotIncludeInQuestionScores; } set { mDoNotIncludeInQuestionScores = value; } }
        [CodeGen]
        public string OnChangeWebClientScript { get { return mOnChangeWebClientScript; } set { mOnChangeWebClientScript = value; } }
        #endregion Stored values

        #region Basic SurveyObject Fields
        internal override object GetColumnData(int inIdx) {
            object retVal = null;
            switch (inIdx) {
                case 0: retVal = mID; break;
                case 1: retVal = mSurveyID; break;
                case 2: retVal = mChapterID; break;
                case 3: retVal = mQuesIdx; break;
                case 4: retVal = mDeleted; break;
                case 5: retVal = (int)mQuestionType; break;
                case 6: retVal = mDescription; break;
                case 7: retVal = mText; break;
                case 8: retVal = mTextHTML; break;
                case 9: retVal = mRTFText; break;
                case 10: retVal = mShortID; break;
                case 11: retVal = mVariableName; break;
                case 12: retVal = mOtherSpecVarName; break;
                case 13: retVal = mLogicFlags; break;
                case 14: retVal = mLogicFlags2; break;
                case 15: retVal = mLogicFlags3; break;
                case 16: retVal = mRenderingFlags; break;
                case 17: retVal = mRenderingFlags2; break;
                case 18: retVal = mRenderingFlags3; break;
                case 19: retVal = mRenderingFlags4; break;
                case 20: retVal = mRenderingFlags5; break;
                case 21: retVal = mRenderingFlags6; break;
                case 22: retVal = mReportFlags; break;
                case 23: retVal = mMSExport; break;
                case 24: retVal = mScaleID; break;
                case 25: retVal = mTopicScaleID; break;
                case 26: retVal = mNextAnswerID; break;
                case 27: retVal = mNextTopicID; break;
                case 28: retVal = mRangeMin; break;
                case 29: retVal = mRangeMax; break;
                case 30: retVal = mAllowFloat; break;
                case 31: retVal = mExcluded; break;
                case 32: retVal = mAllowNull; break;
                case 33: retVal = mInstructions; break;
                case 34: retVal = mComment; break;
                case 35: retVal = mScoreName; break;
                case 36: retVal = mWeight; break;
                case 37: retVal = mReportText; break;
                case 38: retVal = mReportTitle; break;
                case 39: retVal = mReportColor; break;
                case 40: retVal = mReportIndex; break;
                case 41: retVal = mReviewText; break;
                case 42: retVal = mPerfText; break;
                case 43: retVal = mExtraQuesText; break;
                case 44: retVal = mIrrelevantColText; break;
                case 45: retVal = mRemainGlobalMaxText; break;
                case 46: retVal = mTotalGlobalMax; break;
                case 47: retVal = mUpperText; break;
                case 48: retVal = mLowerText; break;
                case 49: retVal = mMiddleText; break;
                case 50: retVal = mTotalText; break;
                case 51: retVal = mBeforeText; break;
                case 52: retVal = mAfterText; break;
                case 53: retVal = mExtraText1; break;
                case 54: retVal = mExtraText2; break;
                case 55: retVal = mExtraInt1; break;
                case 56: retVal = mExtraInt2; break;
                case 57: retVal = mExtraBool1; break;
                case 58: retVal = mExtraBool2; break;
                case 59: retVal = this.PropertiesAsString; break;
                case 60: retVal = this.QuestionInternalPropsAsString; break;
                case 61: retVal = mAnswerPanelHeight; break;
                case 62: retVal = mAnswerPanelWidthPercent; break;
                case 63: retVal = mAnswerRowSpace; break;
                case 64: retVal = mAnswerSpace; break;
                case 65: retVal = mTextPanelHeight; break;
                case 66: retVal = (int)mINTERNALQuestionPanelHeightMode; break;
                case 67: retVal = (int)mINTERNALAnswerPanelHeightMode; break;
                case 68: retVal = mAutoAdvanceTimeOnQuestion; break;
                case 69: retVal = mAutoCompleteLongFilterAnswersAfter; break;
                case 70: retVal = mBinData; break;
                case 71: retVal = mCalendarType; break;
                case 72: retVal = mComboBackColor; break;
                case 73: retVal = mCustomQuestionAttachID; break;
                case 74: retVal = mCustomQuestionClassName; break;
                case 75: retVal = mCustomQuestionDllName; break;
                case 76: retVal = mCustomQuestionLink; break;
                case 77: retVal = (int)mDateTimeFormat; break;
                case 78: retVal = (int)mDefaultSkipBehavior; break;
                case 79: retVal = mDimensionsInnerQuestionVarName; break;
                case 80: retVal = mDimensionsUUID; break;
                case 81: retVal = mDimensionsVarName; break;
                case 82: retVal = mDisplayColor; break;
                case 83: retVal = mExtendScreenAnswerColumnCount; break;
                case 84: retVal = mExtendScreenTopicColumnCount; break;
                case 85: retVal = mFlagByAnswerCodeReleveantAnswerID; break;
                case 86: retVal = mFreeTextLimit; break;
                case 87: retVal = mFreeTextLimitMin; break;
                case 88: retVal = mLimitFreeText; break;
                case 89: retVal = mLimitFreeTextMin; break;
                case 90: retVal = mGlobalMax; break;
                case 91: retVal = mGridBorderColor; break;
                case 92: retVal = mGridBorderWidth; break;
                case 93: retVal = mGridCellAltBGColor; break;
                case 94: retVal = mGridCellBGColor; break;
                case 95: retVal = mGridCellOSBGColor; break;
                case 96: retVal = mGridCellOSErrorBGColor; break;
                case 97: retVal = mGridCellSelectedBGColor; break;
                case 98: retVal = mGridHeaderColumnBGColor; break;
                case 99: retVal = mGridHeaderCornerBGColor; break;
                case 100: retVal = mGridHeaderRowBGColor; break;
                case 101: retVal = mHighlightBorderColor; break;
                case 102: retVal = mHighlightBorderWidth; break;
                case 103: retVal = mHeaderAttachment; break;
                case 104: retVal = mImageAlign; break;
                case 105: retVal = mImageTextProps; break;
                case 106: retVal = mTextAlign; break;
                case 107: retVal = mTextImageRelation; break;
                case 108: retVal = mInitialCounterValue; break;
                case 109: retVal = mInstructionsColor; break;
                case 110: retVal = mInvalidError; break;
                case 111: retVal = mJumpInfo; break;
                case 112: retVal = mListDisplay; break;
                case 113: retVal = mListSource; break;
                case 114: retVal = mListValue; break;
                case 115: retVal = mListSourceID; break;
                case 116: retVal = mListSourceOtherSpecifyKeys; break;
                case 117: retVal = mListSourceOtherSpecifyUseKeys; break;
                case 118: retVal = (int)mMapEditorType; break;
                case 119: retVal = mMinimumTimeOnQuestion; break;
                case 120: retVal = mMissingValue; break;
                case 121: retVal = mMultimediaCustomExtensions; break;
                case 122: retVal = mNoCoding; break;
                case 123: retVal = mYesCoding; break;
                case 124: retVal = mNumericPrecision; break;
                case 125: retVal = mNumericScale; break;
                case 126: retVal = mNumOfColumns; break;
                case 127: retVal = mNumTopicsInPage; break;
                case 128: retVal = mPositionTopicsOnImageAreas; break;
                case 129: retVal = mRegionFillColor; break;
                case 130: retVal = mNormalizedImageHeight; break;
                case 131: retVal = mNormalizedImageWidth; break;
                case 132: retVal = mTargetImageOrigin; break;
                case 133: retVal = mRandomGroup; break;
                case 134: retVal = mRandomAnswers; break;
                case 135: retVal = mRankScaleEndColor; break;
                case 136: retVal = mRankScaleStartColor; break;
                case 137: retVal = mRatingStarsColor; break;
                case 138: retVal = mShortUserTextForTitle; break;
                case 139: retVal = mTopicHeaderRepeat; break;
                case 140: retVal = mTopicPercentage; break;
                case 141: retVal = mAttachmentSourceID; break;
                case 142: retVal = mTopicsAttachmentSourceID; break;
                case 143: retVal = mAnswersAttachmentSourceID; break;
                case 144: retVal = mHtmlTopicsAttachmentSourceID; break;
                case 145: retVal = mHtmlAnswersAttachmentSourceID; break;
                case 146: retVal = mMapsAttachmentSourceID; break;
                case 147: retVal = mMapsCitiesAttachmentSourceID; break;
                case 148: retVal = mAttachments; break;
                case 149: retVal = mCustomImages; break;
                case 150: retVal = mMultimediaQuestionLimitAttachments; break;
                case 151: retVal = mReplaceMultiTopicVarsWithDimensionsVarsInExport; break;
                case 152: retVal = mOverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport; break;
                case 153: retVal = mAltRowColors; break;
                case 154: retVal = mCodeAnsSepartly; break;
                case 155: retVal = mDoNoReportComments; break;
                case 156: retVal = mHideNumber; break;
                case 157: retVal = mHideText; break;
                case 158: retVal = mIsActive; break;
                case 159: retVal = mIsIrrelevantCol; break;
                case 160: retVal = mQAReadOnly; break;
                case 161: retVal = mShowAsVisitInfo; break;
                case 162: retVal = mShowScaleNums; break;
                case 163: retVal = mShowSkipVideoButton; break;
                case 164: retVal = mDistribAlwaysIncludeAnswersWithLowPercent; break;
                case 165: retVal = mDistribHideAmountAnsweredCol; break;
                case 166: retVal = mDistribHideAverageInNumeric; break;
                case 167: retVal = mDistribHideAvgCol; break;
                case 168: retVal = mDistribHideMedianInNumeric; break;
                case 169: retVal = mDistribHidePctAnsweredCol; break;
                case 170: retVal = mDistribHidePctAnswersCol; break;
                case 171: retVal = mDistribHideRangeDataInNumeric; break;
                case 172: retVal = mDistribHideStdInNumeric; break;
                case 173: retVal = mDistribHideTotalCol; break;
                case 174: retVal = mDistribHideTotalRow; break;
                case 175: retVal = mDistribIncludeAnswersNotFromTopSelected; break;
                case 176: retVal = mDistribIngoreFlippTable; break;
                case 177: retVal = mDistribNumericAsAmerican; break;
                case 178: retVal = mDistribShowDoNotReportAnswersAsOthers; break;
                case 179: retVal = mDistribSortByDefault; break;
                case 180: retVal = mDoNotIncludeInAllQuestions; break;
                case 181: retVal = mDoNotIncludeInAllQuestionsComments; break;
                case 182: retVal = mDoNotIncludeInQuestionScores; break;
                case 183: retVal = mOnChangeWebClientScript; break;
            }
            return retVal;
        }

        /// <summary>
        /// A DBNull (a column missing from an older table) leaves the field at its default.
        /// Returns false for an unknown index.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData) {
            if (inData == null || inData is DBNull) {
                return inIdx >= 0 && inIdx < sNames.Length;
            }
            bool retVal = true;
            switch (inIdx) {
                case 0: mID = Convert.ToInt32(inData); break;
                case 1: mSurveyID = (inData is Guid) ? (Guid)inData : new Guid(Convert.ToString(inData)); break;
                case 2: mChapterID = Convert.ToInt32(inData); break;
                case 3: mQuesIdx = Convert.ToInt32(inData); break;
                case 4: mDeleted = Convert.ToInt32(inData); break;
                case 5: mQuestionType = (eQuestionType)Convert.ToInt32(inData); break;
                case 6: mDescription = (inData as string) ?? string.Empty; break;
                case 7: mText = (inData as string) ?? string.Empty; break;
                case 8: mTextHTML = (inData as string) ?? string.Empty; break;
                case 9: mRTFText = (inData as string) ?? string.Empty; break;
                case 10: mShortID = (inData as string) ?? string.Empty; break;
                case 11: mVariableName = (inData as string) ?? string.Empty; break;
                case 12: mOtherSpecVarName = (inData as string) ?? string.Empty; break;
                case 13: mLogicFlags = Convert.ToUInt32(inData); break;
                case 14: mLogicFlags2 = Convert.ToUInt32(inData); break;
                case 15: mLogicFlags3 = Convert.ToInt64(inData); break;
                case 16: mRenderingFlags = Convert.ToUInt32(inData); break;
                case 17: mRenderingFlags2 = Convert.ToUInt32(inData); break;
                case 18: mRenderingFlags3 = Convert.ToUInt32(inData); break;
                case 19: mRenderingFlags4 = Convert.ToUInt32(inData); break;
                case 20: mRenderingFlags5 = Convert.ToUInt32(inData); break;
                case 21: mRenderingFlags6 = Convert.ToInt64(inData); break;
                case 22: mReportFlags = Convert.ToUInt32(inData); break;
                case 23: mMSExport = Convert.ToUInt32(inData); break;
                case 24: mScaleID = Convert.ToInt32(inData); break;
                case 25: mTopicScaleID = Convert.ToInt32(inData); break;
                case 26: mNextAnswerID = Convert.ToInt32(inData); break;
                case 27: mNextTopicID = Convert.ToInt32(inData); break;
                case 28: mRangeMin = Convert.ToDecimal(inData); break;
                case 29: mRangeMax = Convert.ToDecimal(inData); break;
                case 30: mAllowFloat = Convert.ToBoolean(inData); break;
                case 31: mExcluded = Convert.ToBoolean(inData); break;
                case 32: mAllowNull = Convert.ToBoolean(inData); break;
                case 33: mInstructions = (inData as string) ?? string.Empty; break;
                case 34: mComment = (inData as string) ?? string.Empty; break;
                case 35: mScoreName = (inData as string) ?? string.Empty; break;
                case 36: mWeight = Convert.ToInt32(inData); break;
                case 37: mReportText = (inData as string) ?? string.Empty; break;
                case 38: mReportTitle = (inData as string) ?? string.Empty; break;
                case 39: mReportColor = Convert.ToInt32(inData); break;
                case 40: mReportIndex = Convert.ToInt32(inData); break;
                case 41: mReviewText = (inData as string) ?? string.Empty; break;
                case 42: mPerfText = (inData as string) ?? string.Empty; break;
                case 43: mExtraQuesText = (inData as string) ?? string.Empty; break;
                case 44: mIrrelevantColText = (inData as string) ?? string.Empty; break;
                case 45: mRemainGlobalMaxText = (inData as string) ?? string.Empty; break;
                case 46: mTotalGlobalMax = (inData as string) ?? string.Empty; break;
                case 47: mUpperText = (inData as string) ?? string.Empty; break;
                case 48: mLowerText = (inData as string) ?? string.Empty; break;
                case 49: mMiddleText = (inData as string) ?? string.Empty; break;
                case 50: mTotalText = (inData as string) ?? string.Empty; break;
                case 51: mBeforeText = (inData as string) ?? string.Empty; break;
                case 52: mAfterText = (inData as string) ?? string.Empty; break;
                case 53: mExtraText1 = (inData as string) ?? string.Empty; break;
                case 54: mExtraText2 = (inData as string) ?? string.Empty; break;
                case 55: mExtraInt1 = Convert.ToInt32(inData); break;
                case 56: mExtraInt2 = Convert.ToInt32(inData); break;
                case 57: mExtraBool1 = Convert.ToBoolean(inData); break;
                case 58: mExtraBool2 = Convert.ToBoolean(inData); break;
                case 59: this.PropertiesAsString = (inData as string) ?? string.Empty; break;
                case 60: this.QuestionInternalPropsAsString = (inData as string) ?? string.Empty; break;
                case 61: mAnswerPanelHeight = Convert.ToInt32(inData); break;
                case 62: mAnswerPanelWidthPercent = Convert.ToInt32(inData); break;
                case 63: mAnswerRowSpace = Convert.ToInt32(inData); break;
                case 64: mAnswerSpace = Convert.ToInt32(inData); break;
                case 65: mTextPanelHeight = Convert.ToInt32(inData); break;
                case 66: mINTERNALQuestionPanelHeightMode = (ePanelHeight)Convert.ToInt32(inData); break;
                case 67: mINTERNALAnswerPanelHeightMode = (ePanelHeight)Convert.ToInt32(inData); break;
                case 68: mAutoAdvanceTimeOnQuestion = Convert.ToInt32(inData); break;
                case 69: mAutoCompleteLongFilterAnswersAfter = Convert.ToInt32(inData); break;
                case 70: mBinData = inData as byte[]; break;
                case 71: mCalendarType = Convert.ToInt32(inData); break;
                case 72: mComboBackColor = (inData as string) ?? string.Empty; break;
                case 73: mCustomQuestionAttachID = (inData as string) ?? string.Empty; break;
                case 74: mCustomQuestionClassName = (inData as string) ?? string.Empty; break;
                case 75: mCustomQuestionDllName = (inData as string) ?? string.Empty; break;
                case 76: mCustomQuestionLink = (inData as string) ?? string.Empty; break;
                case 77: mDateTimeFormat = (eDateTimeFormat)Convert.ToInt32(inData); break;
                case 78: mDefaultSkipBehavior = (eSkipBehavior)Convert.ToInt32(inData); break;
                case 79: mDimensionsInnerQuestionVarName = (inData as string) ?? string.Empty; break;
                case 80: mDimensionsUUID = (inData as string) ?? string.Empty; break;
                case 81: mDimensionsVarName = (inData as string) ?? string.Empty; break;
                case 82: mDisplayColor = Convert.ToInt32(inData); break;
                case 83: mExtendScreenAnswerColumnCount = Convert.ToInt32(inData); break;
                case 84: mExtendScreenTopicColumnCount = Convert.ToInt32(inData); break;
                case 85: mFlagByAnswerCodeReleveantAnswerID = Convert.ToInt32(inData); break;
                case 86: mFreeTextLimit = Convert.ToInt32(inData); break;
                case 87: mFreeTextLimitMin = Convert.ToInt32(inData); break;
                case 88: mLimitFreeText = Convert.ToBoolean(inData); break;
                case 89: mLimitFreeTextMin = Convert.ToBoolean(inData); break;
                case 90: mGlobalMax = Convert.ToInt32(inData); break;
                case 91: mGridBorderColor = (inData as string) ?? string.Empty; break;
                case 92: mGridBorderWidth = Convert.ToInt32(inData); break;
                case 93: mGridCellAltBGColor = (inData as string) ?? string.Empty; break;
                case 94: mGridCellBGColor = (inData as string) ?? string.Empty; break;
                case 95: mGridCellOSBGColor = (inData as string) ?? string.Empty; break;
                case 96: mGridCellOSErrorBGColor = (inData as string) ?? string.Empty; break;
                case 97: mGridCellSelectedBGColor = (inData as string) ?? string.Empty; break;
                case 98: mGridHeaderColumnBGColor = (inData as string) ?? string.Empty; break;
                case 99: mGridHeaderCornerBGColor = (inData as string) ?? string.Empty; break;
                case 100: mGridHeaderRowBGColor = (inData as string) ?? string.Empty; break;
                case 101: mHighlightBorderColor = (inData as string) ?? string.Empty; break;
                case 102: mHighlightBorderWidth = Convert.ToInt32(inData); break;
                case 103: mHeaderAttachment = (inData is Guid) ? (Guid)inData : new Guid(Convert.ToString(inData)); break;
                case 104: mImageAlign = Convert.ToInt32(inData); break;
                case 105: mImageTextProps = Convert.ToInt32(inData); break;
                case 106: mTextAlign = Convert.ToInt32(inData); break;
                case 107: mTextImageRelation = Convert.ToInt32(inData); break;
                case 108: mInitialCounterValue = Convert.ToInt32(inData); break;
                case 109: mInstructionsColor = Convert.ToInt32(inData); break;
                case 110: mInvalidError = (inData as string) ?? string.Empty; break;
                case 111: mJumpInfo = Convert.ToInt32(inData); break;
                case 112: mListDisplay = (inData as string) ?? string.Empty; break;
                case 113: mListSource = (inData as string) ?? string.Empty; break;
                case 114: mListValue = (inData as string) ?? string.Empty; break;
                case 115: mListSourceID = Convert.ToInt32(inData); break;
                case 116: mListSourceOtherSpecifyKeys = (inData as string) ?? string.Empty; break;
                case 117: mListSourceOtherSpecifyUseKeys = Convert.ToBoolean(inData); break;
                case 118: mMapEditorType = (eMapEditorType)Convert.ToInt32(inData); break;
                case 119: mMinimumTimeOnQuestion = Convert.ToInt32(inData); break;
                case 120: mMissingValue = (inData as string) ?? string.Empty; break;
                case 121: mMultimediaCustomExtensions = (inData as string) ?? string.Empty; break;
                case 122: mNoCoding = (inData as string) ?? string.Empty; break;
                case 123: mYesCoding = (inData as string) ?? string.Empty; break;
                case 124: mNumericPrecision = Convert.ToInt32(inData); break;
                case 125: mNumericScale = Convert.ToInt32(inData); break;
                case 126: mNumOfColumns = Convert.ToInt32(inData); break;
                case 127: mNumTopicsInPage = Convert.ToInt32(inData); break;
                case 128: mPositionTopicsOnImageAreas = (inData as string) ?? string.Empty; break;
                case 129: mRegionFillColor = (inData as string) ?? string.Empty; break;
                case 130: mNormalizedImageHeight = Convert.ToInt32(inData); break;
                case 131: mNormalizedImageWidth = Convert.ToInt32(inData); break;
                case 132: mTargetImageOrigin = Convert.ToInt32(inData); break;
                case 133: mRandomGroup = Convert.ToInt32(inData); break;
                case 134: mRandomAnswers = Convert.ToBoolean(inData); break;
                case 135: mRankScaleEndColor = Convert.ToInt32(inData); break;
                case 136: mRankScaleStartColor = Convert.ToInt32(inData); break;
                case 137: mRatingStarsColor = Convert.ToInt32(inData); break;
                case 138: mShortUserTextForTitle = (inData as string) ?? string.Empty; break;
                case 139: mTopicHeaderRepeat = Convert.ToInt32(inData); break;
                case 140: mTopicPercentage = Convert.ToInt32(inData); break;
                case 141: mAttachmentSourceID = Convert.ToInt32(inData); break;
                case 142: mTopicsAttachmentSourceID = Convert.ToInt32(inData); break;
                case 143: mAnswersAttachmentSourceID = Convert.ToInt32(inData); break;
                case 144: mHtmlTopicsAttachmentSourceID = Convert.ToInt32(inData); break;
                case 145: mHtmlAnswersAttachmentSourceID = Convert.ToInt32(inData); break;
                case 146: mMapsAttachmentSourceID = Convert.ToInt32(inData); break;
                case 147: mMapsCitiesAttachmentSourceID = Convert.ToInt32(inData); break;
                case 148: mAttachments = (inData as string) ?? string.Empty; break;
                case 149: mCustomImages = (inData as string) ?? string.Empty; break;
                case 150: mMultimediaQuestionLimitAttachments = Convert.ToBoolean(inData); break;
                case 151: mReplaceMultiTopicVarsWithDimensionsVarsInExport = Convert.ToBoolean(inData); break;
                case 152: mOverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport = Convert.ToBoolean(inData); break;
                case 153: mAltRowColors = Convert.ToBoolean(inData); break;
                case 154: mCodeAnsSepartly = Convert.ToBoolean(inData); break;
                case 155: mDoNoReportComments = Convert.ToBoolean(inData); break;
                case 156: mHideNumber = Convert.ToBoolean(inData); break;
                case 157: mHideText = Convert.ToBoolean(inData); break;
                case 158: mIsActive = Convert.ToBoolean(inData); break;
                case 159: mIsIrrelevantCol = Convert.ToBoolean(inData); break;
                case 160: mQAReadOnly = Convert.ToBoolean(inData); break;
                case 161: mShowAsVisitInfo = Convert.ToBoolean(inData); break;
                case 162: mShowScaleNums = Convert.ToBoolean(inData); break;
                case 163: mShowSkipVideoButton = Convert.ToBoolean(inData); break;
                case 164: mDistribAlwaysIncludeAnswersWithLowPercent = Convert.ToBoolean(inData); break;
                case 165: mDistribHideAmountAnsweredCol = Convert.ToBoolean(inData); break;
                case 166: mDistribHideAverageInNumeric = Convert.ToBoolean(inData); break;
                case 167: mDistribHideAvgCol = Convert.ToBoolean(inData); break;
                case 168: mDistribHideMedianInNumeric = Convert.ToBoolean(inData); break;
                case 169: mDistribHidePctAnsweredCol = Convert.ToBoolean(inData); break;
                case 170: mDistribHidePctAnswersCol = Convert.ToBoolean(inData); break;
                case 171: mDistribHideRangeDataInNumeric = Convert.ToBoolean(inData); break;
                case 172: mDistribHideStdInNumeric = Convert.ToBoolean(inData); break;
                case 173: mDistribHideTotalCol = Convert.ToBoolean(inData); break;
                case 174: mDistribHideTotalRow = Convert.ToBoolean(inData); break;
                case 175: mDistribIncludeAnswersNotFromTopSelected = Convert.ToBoolean(inData); break;
                case 176: mDistribIngoreFlippTable = Convert.ToBoolean(inData); break;
                case 177: mDistribNumericAsAmerican = Convert.ToBoolean(inData); break;
                case 178: mDistribShowDoNotReportAnswersAsOthers = Convert.ToBoolean(inData); break;
                case 179: mDistribSortByDefault = Convert.ToBoolean(inData); break;
                case 180: mDoNotIncludeInAllQuestions = Convert.ToBoolean(inData); break;
                case 181: mDoNotIncludeInAllQuestionsComments = Convert.ToBoolean(inData); break;
                case 182: mDoNotIncludeInQuestionScores = Convert.ToBoolean(inData); break;
                case 183: mOnChangeWebClientScript = (inData as string) ?? string.Empty; break;
                default: retVal = false; break;
            }
            return retVal;
        }

        internal override int GetNumOfCols() {
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx) {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx) {
            return sTypes[inIdx];
        }

        private readonly static Type[] sTypes = new Type[] { typeof(int),
            typeof(Guid),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(uint),
            typeof(uint),
            typeof(long),
            typeof(uint),
            typeof(uint),
            typeof(uint),
            typeof(uint),
            typeof(uint),
            typeof(long),
            typeof(uint),
            typeof(uint),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(decimal),
            typeof(decimal),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(bool),
            typeof(bool),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(byte[]),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(bool),
            typeof(bool),
            typeof(int),
            typeof(string),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(Guid),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(string),
            typeof(bool),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(bool),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(int),
            typeof(string),
            typeof(string),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(bool),
            typeof(string) };

        private readonly static string[] sNames = new string[] { "ID",
            "SurveyID",
            "ChapterID",
            "Idx",
            "Deleted",
            "QuestionType",
            "Description",
            "Text",
            "TextHTML",
            "RTFText",
            "ShortID",
            "VariableName",
            "OtherSpecVarName",
            "LogicFlags",
            "LogicFlags2",
            "LogicFlags3",
            "RenderingFlags",
            "RenderingFlags2",
            "RenderingFlags3",
            "RenderingFlags4",
            "RenderingFlags5",
            "RenderingFlags6",
            "ReportFlags",
            "MSExport",
            "ScaleID",
            "TopicScaleID",
            "NextAnswerID",
            "NextTopicID",
            "RangeMin",
            "RangeMax",
            "AllowFloat",
            "Excluded",
            "AllowNull",
            "Instructions",
            "Comment",
            "ScoreName",
            "Weight",
            "ReportText",
            "ReportTitle",
            "ReportColor",
            "ReportIndex",
            "ReviewText",
            "PerfText",
            "ExtraQuesText",
            "IrrelevantColText",
            "RemainGlobalMaxText",
            "TotalGlobalMax",
            "UpperText",
            "LowerText",
            "MiddleText",
            "TotalText",
            "BeforeText",
            "AfterText",
            "ExtraText1",
            "ExtraText2",
            "ExtraInt1",
            "ExtraInt2",
            "ExtraBool1",
            "ExtraBool2",
            "PropertiesAsString",
            "QuestionInternalPropsAsString",
            "AnswerPanelHeight",
            "AnswerPanelWidthPercent",
            "AnswerRowSpace",
            "AnswerSpace",
            "TextPanelHeight",
            "INTERNALQuestionPanelHeightMode",
            "INTERNALAnswerPanelHeightMode",
            "AutoAdvanceTimeOnQuestion",
            "AutoCompleteLongFilterAnswersAfter",
            "BinData",
            "CalendarType",
            "ComboBackColor",
            "CustomQuestionAttachID",
            "CustomQuestionClassName",
            "CustomQuestionDllName",
            "CustomQuestionLink",
            "DateTimeFormat",
            "DefaultSkipBehavior",
            "DimensionsInnerQuestionVarName",
            "DimensionsUUID",
            "DimensionsVarName",
            "DisplayColor",
            "ExtendScreenAnswerColumnCount",
            "ExtendScreenTopicColumnCount",
            "FlagByAnswerCodeReleveantAnswerID",
            "FreeTextLimit",
            "FreeTextLimitMin",
            "LimitFreeText",
            "LimitFreeTextMin",
            "GlobalMax",
            "GridBorderColor",
            "GridBorderWidth",
            "GridCellAltBGColor",
            "GridCellBGColor",
            "GridCellOSBGColor",
            "GridCellOSErrorBGColor",
            "GridCellSelectedBGColor",
            "GridHeaderColumnBGColor",
            "GridHeaderCornerBGColor",
            "GridHeaderRowBGColor",
            "HighlightBorderColor",
            "HighlightBorderWidth",
            "HeaderAttachment",
            "ImageAlign",
            "ImageTextProps",
            "TextAlign",
            "TextImageRelation",
            "InitialCounterValue",
            "InstructionsColor",
            "InvalidError",
            "JumpInfo",
            "ListDisplay",
            "ListSource",
            "ListValue",
            "ListSourceID",
            "ListSourceOtherSpecifyKeys",
            "ListSourceOtherSpecifyUseKeys",
            "MapEditorType",
            "MinimumTimeOnQuestion",
            "MissingValue",
            "MultimediaCustomExtensions",
            "NoCoding",
            "YesCoding",
            "NumericPrecision",
            "NumericScale",
            "NumOfColumns",
            "NumTopicsInPage",
            "PositionTopicsOnImageAreas",
            "PositionTopicsOnImageRegionFillColor",
            "NormalizedImageHeight",
            "NormalizedImageWidth",
            "TargetImageOrigin",
            "RandomGroup",
            "RandomAnswers",
            "RankScaleEndColor",
            "RankScaleStartColor",
            "RatingStarsColor",
            "ShortUserTextForTitle",
            "TopicHeaderRepeat",
            "TopicPercentage",
            "AttachmentSourceID",
            "TopicsAttachmentSourceID",
            "AnswersAttachmentSourceID",
            "HtmlTopicsAttachmentSourceID",
            "HtmlAnswersAttachmentSourceID",
            "MapsAttachmentSourceID",
            "MapsCitiesAttachmentSourceID",
            "Attachments",
            "CustomImages",
            "MultimediaQuestionLimitAttachments",
            "ReplaceMultiTopicVarsWithDimensionsVarsInExport",
            "OverrideSurveyReplaceMultiTopicVarsWithDimensionsVarsInExport",
            "AltRowColors",
            "CodeAnsSepartly",
            "DoNoReportComments",
            "HideNumber",
            "HideText",
            "IsActive",
            "IsIrrelevantCol",
            "QAReadOnly",
            "ShowAsVisitInfo",
            "ShowScaleNums",
            "ShowSkipVideoButton",
            "DistribAlwaysIncludeAnswersWithLowPercent",
            "DistribHideAmountAnsweredCol",
            "DistribHideAverageInNumeric",
            "DistribHideAvgCol",
            "DistribHideMedianInNumeric",
            "DistribHidePctAnsweredCol",
            "DistribHidePctAnswersCol",
            "DistribHideRangeDataInNumeric",
            "DistribHideStdInNumeric",
            "DistribHideTotalCol",
            "DistribHideTotalRow",
            "DistribIncludeAnswersNotFromTopSelected",
            "DistribIngoreFlippTable",
            "DistribNumericAsAmerican",
            "DistribShowDoNotReportAnswersAsOthers",
            "DistribSortByDefault",
            "DoNotIncludeInAllQuestions",
            "DoNotIncludeInAllQuestionsComments",
            "DoNotIncludeInQuestionScores",
            "OnChangeWebClientScript" };
        #endregion Basic SurveyObject Fields
    }
}
