/*
 * Declares five [Flags] enums whose members are single bits, so many on/off options travel
 * together as one integer or long. eSurveyFlags2, eSurveyFlags3 and eWebInstanceFlags are
 * int-backed, while eSurveyFlags4 and eSurveyFlags5 are long-backed. A caller sets an option with
 * |, clears it with & ~, and tests it with & or HasFlag. The enums share no state and need no call
 * order. Because [Flags] is applied, ToString on a combined value lists the set member names
 * separated by commas.
 */
using System;

namespace SurveyToGo.Logic
{
    #region Flags

    /// <summary>
    /// Each member is a distinct bit, so values combine with | and are tested with HasFlag or
    /// &amp;. The type is int-backed and uses bits 0 to 30. Only bit 31 remains, and it would
    /// make the value negative.
    /// </summary>
    [Flags]
    public enum eSurveyFlags2
    {
        /// <summary>
        /// Bit 0. eSurveyFlags2 has no zero member, so a value with no options set, such as
        /// default(eSurveyFlags2), prints as "0" rather than as a name.
        /// </summary>
        DoNotPrintQuestionNumbers = 1,
        PrintRules = 2,
        DoNotShowCollectMultiMedia = 4,
        DoNotShowNumOfQuestions = 8,
        /// <summary>
        /// Example: PrintRules | IsSurveyRTL is 2 + 16 = 18. Then (18 &amp; 16) != 0 reads this bit
        /// as set, while (18 &amp; 1) is 0, so DoNotPrintQuestionNumbers reads as clear.
        /// </summary>
        IsSurveyRTL = 16,
        MainScoreIsFromSubScores = 32,
        SubScoresAreFlat = 64,
        AllowFastSwitch = 128,
        DisallowDeleteSubjects = 256,
        WasEverInProduction = 512,
        HideQuestionInstructions = 1024,
        ShowHTMLEditor = 2048,
        HideQuestionInstructionsPrint = 4096,
        HideChildSurveyMenu = 8192,
        ResultAttachmentStartAsDoNotReport = 16384,
        GlobalQuotas = 32768,
        LiveQuotas = 65536,
        DoNotModifyFiltered = 131072,
        DoNotPromptAnyMsgOnCancel = 262144,
        DoNotPromptAnyMsgOnFilter = 524288,
        DoNotUseOrgScript = 1048576,
        DoNotUseGlobalScript = 2097152,
        ShowSoundRec = 4194304,
        HideButtons = 8388608,
        FullScreen = 16777216,
        ShowResetButton = 33554432,
        DoNotRequirePassForReset = 67108864,
        ShowAndroidFFFB = 134217728,
        ShowPicButton = 268435456,
        TakeMultiplePics = 536870912,
        /// <summary>Completed interviews are counted (set on a new survey).</summary>
        CountCompleted = 1073741824,
    }

    /// <summary>
    /// Same int layout as eSurveyFlags2: bits 0 to 30, with bit 31 unused. It also has no None
    /// member, so an empty set is just 0.
    /// </summary>
    [Flags]
    public enum eSurveyFlags3
    {
        DoNotStretchLogo = 1,
        UseQuestionShortIDAsAnswerTopicVariableOLDFORMAT = 2,
        UseQuestionShortIDAsAnswerTopicVariableWithQuestionID = 4,
        KeepAllVisitedAnswers = 8,
        WasImportedFromDimensions = 16,
        DoNotScaleAndroidImages = 32,
        PromptForComment = 64,
        ExportNullAsMissingDefault = 128,
        DoNotUseHtml = 256,
        AllowDeleteOfIncompleteInterviewsOnly = 512,
        ShowSurveyorInstructionsAboveQuestion = 1024,
        UseCodingFormatForIterationExport = 2048,
        DoNotUseHtmlInAnswersAndTopics = 4096,
        AllowDuplicateCodingsForAnswers = 8192,
        AcceptNFC = 16384,
        UseAdvancedRenderingMode = 32768,
        KeepPreviousGpsCitySearch = 65536,
        DisallowViewingIncompleteInterviews = 131072,
        AllowEmptyHtmlText = 262144,
        UseAnswerTopicIDForVarName = 524288,
        NavButtonsSizeLarge = 1048576,
        NavButtonsSizeExtraLarge = 2097152,
        LockAnswerAutomaticCoding = 4194304,
        DontAcceptResultsAfterClosed = 8388608,
        EnableQuestionSymbols = 16777216,
        UseAdvancedImageLoading = 33554432,
        WasImportedFromDimensionsRunAs = 67108864,
        WatermarkPicturesWithDateAndTime = 134217728,
        WatermarkPicturesWithSubjectDetails = 268435456,
        WatermarkPicturesWithOrganizationName = 536870912,
        DontAcceptResultsSupervisorRejected = 1073741824,
    }

    /// <summary>
    /// Backed by long because its members run up to bit 59. Casting a value to int keeps only the
    /// low 32 bits, so AllowDurationForEmptyQuestions and every later member are lost.
    /// </summary>
    [Flags]
    public enum eSurveyFlags4 : long
    {
        /// <summary>
        /// HasFlag(None) is true for any value, so test for "no options set" with == None instead.
        /// </summary>
        None = 0,
        DoNotUseAdvancedAnswerTopicAlignment = 1,
        DoNotEnforceHtmlForMixedAnswersAndTopics = 2,
        FlagIfNoGPS = 4,
        MDDSlim = 8,
        FlagIfFakeGPS = 16,
        UseAdvancedQuotasDimensions = 32,
        TreatIsNullAnswersAsNull = 64,
        MDDShowNamesInTestMode = 128,
        DissallowViewingInterviews = 256,
        DissallowViewingSurveys = 512,
        RequestStopComment = 1024,
        ShowStopCommentInInterviewList = 2048,
        HasFilteredMetaBuckets = 4096,
        QuotasRemainWithOriginalSurveyor = 8192,
        ShowQAChaptersWithRestricted = 16384,
        HideInterviewStatistics = 32768,
        RunButtonColorEnabled = 65536,
        ExpressionsInTheirOwnPage = 131072,
        DoNotStartInterviewIfQuotasAreFull = 262144,
        VariableNameUseQuestionVariableName = 524288,
        VariableNameUseCoding = 1048576,
        AnswerAndTopicShortIDUseCoding = 2097152,
        SupportNewVariableDefaultsModel = 4194304,
        AllowUploadOfStoppedInterviews = 8388608,
        GDPRLimitGPSAccuracy = 16777216,
        GDPRSubjectLocationIsPII = 33554432,
        KioskSyncSurveys = 67108864,
        ULInvariantLocaleNewMode = 134217728,
        AllowCodingToBeSetAsMinusOne = 268435456,
        UseAdvancedQuotasDisableUL = 536870912,
        UseAdvancedQuotasNoExpressionRules = 1073741824,
        /// <summary>
        /// 2147483648 is 2^31, one above int.MaxValue, and is the first member an int could not
        /// hold.
        /// </summary>
        UseAdvancedQuotasMultiSelect = 2147483648,
        AllowDurationForEmptyQuestions = 4294967296,
        UseAdvancedQuotasHandling = 8589934592,
        MDDShowNamesInProductionMode = 17179869184,
        PrintScripts = 34359738368,
        UseCAWIClientSideScripts = 68719476736,
        UseSheetNameInFirstSheetQuotas = 137438953472,
        PrintCodings = 274877906944,
        DoNotExportHeaders = 549755813888,
        GDPRLimitAllAccuracy = 1099511627776,
        SilentRecordingIncludeSystemAudio = 2199023255552,
        UseLastVisitedQuesID = 4398046511104,
        UseLastVisitedQuesAsLastVisible = 8796093022208,
        CapturedQuotasIgnoredForIncompleteInterviews = 17592186044416,
        ReduceScreenTimeoutFromNetDuration = 35184372088832,
        RunAllStartScripts = 70368744177664,
        UseCAWIGenericDesign = 140737488355328,
        ApplyFormatToOtherSpecifyVariable = 281474976710656,
        UseConstantQuestionVarName = 562949953421312,
        DoNotRunQCFlagsForCompletedSubjects = 1125899906842624,
        MultimediaQuestionHideAddFromGallery = 2251799813685248,
        ShowNumericSeparators = 4503599627370496,
        AutoAdvanceAfterAnswerDisable = 9007199254740992,
        SplitGridQuestions = 18014398509481984,
        AllowUploadOfReturnedInterviewsAsFiltered = 36028797018963968,
        SetGridToMaxContainer = 72057594037927936,
        DoNotShowCAPIToCAWILink = 144115188075855872,
        ContinueSubjectsFromLastPageOnSmallChange = 288230376151711744,
        /// <summary>
        /// This is 2^59, the highest bit in use. Bits 60 to 62 remain free, and bit 63 would make
        /// the long negative.
        /// </summary>
        LimitConcurrentInterviews = 576460752303423488,
    }

    /// <summary>
    /// Long-backed, although its members use only bits 0 to 16.
    /// </summary>
    [Flags]
    public enum eSurveyFlags5 : long
    {
        None = 0,
        DontCaptureIP = 1,
        ContinueNetDurationCounting = 2,
        /// <summary>
        /// Bits 2 to 5 share the CAWIFlipyFlip_ prefix but are separate bits, so the type itself
        /// lets any mix of them be set together.
        /// </summary>
        CAWIFlipyFlip_Enable = 4,
        CAWIFlipyFlip_AlwaysSplit = 8,
        CAWIFlipyFlip_FlipyFlip = 16,
        CAWIFlipyFlip_NeverSplit = 32,

        /// <summary>
        /// From here on, each Skip member is followed by its Overide member at the next bit. Camera
        /// is 64 and 128, microphone 256 and 512, and so on up to location at 16384 and 32768.
        /// </summary>
        PermissionsSkipCamera = 64,
        PermissionsSkipCameraOveride = 128,
        PermissionsSkipMicrophone = 256,
        PermissionsSkipMicrophoneOveride = 512,
        PermissionsSkipPhotosVideo = 1024,
        PermissionsSkipPhotosVideoOveride = 2048,
        PermissionsSkipMusicAudio = 4096,
        PermissionsSkipMusicAudioOveride = 8192,
        PermissionsSkipLocation = 16384,
        PermissionsSkipLocationOveride = 32768,

        EnforceHTMLAlways = 65536,
    }

    /// <summary>
    /// Int-backed, using bits 0 to 15, with no zero member. Example: UseMyFinishHtml |
    /// UseMyCancelHtml is 2 + 4 = 6, which ToString shows as "UseMyFinishHtml, UseMyCancelHtml".
    /// </summary>
    [Flags]
    public enum eWebInstanceFlags
    {
        UseDefaultPages = 1,
        UseMyFinishHtml = 2,
        UseMyCancelHtml = 4,
        UseMyFilterHtml = 8,
        UseMyNonActiveHtml = 16,
        UseMyErrorHtml = 32,
        UseMyAlreadyConductedHtml = 64,
        UseCustomCss = 128,
        UseMyFullQuotaHtml = 256,
        UseCustomJS = 512,
        UseBuiltInTheme = 1024,
        UseMyExpiredHtml = 2048,
        UseMyStopHtml = 4096,
        SavedInSurveyXML = 8192,
        UseGenericTheme = 16384,
        UseMyCAPIPageHtml = 32768,
    }

    #endregion Flags
}
