/*
 * Defines the survey options that are switched on or off, each as an enum member with a fixed
 * integer value and a display label. Members 0 to 84, 97 to 105 and 124 to 137 take their label
 * from a System.ComponentModel Description attribute, which is metadata that can only be read
 * through reflection. Members 85 to 96, 106 to 123 and 138 to 149 use CheckedPropertyCustomField
 * instead. That attribute puts an eSections value and a column or flag member next to the label.
 * None (-1) and Last sit outside the labelled range and carry no attribute.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Every labelled member has an explicit value, so inserting or reordering declarations does
    /// not change any other member's number; only Last relies on implicit numbering.
    /// </summary>
    public enum eCheckedProperties
    {
        /// <summary>
        /// None is -1 so it can never equal a real option, since those start at 0; casting -1, or
        /// any other unlisted integer, to this enum does not throw, so validity has to be checked
        /// separately.
        /// </summary>
        None = -1,
        /// <summary>
        /// Labelled options start at 0 and run without gaps up to 149, even though the attribute
        /// style changes several times along the way.
        /// </summary>
        [Description("Show Top Panel")]
        ShowTopPanel = 0,
        [Description("Do Not Allow Early Completion")]
        Donotallowearlycompletion = 1,
        [Description("Chapter Navigate Freely")]
        Chapternavigatefreely = 2,
        [Description("ShortID as Question Index")]
        ShortIDasIndex = 3,
        [Description("Do Not Autogenerate Report Index")]
        Donotautogeneratereportindex = 4,
        [Description("Hide Back (In navigation control)")]
        HideBack = 5,
        /// <summary>
        /// The backslash-escaped quotes make the label show Requires Approval inside literal double
        /// quotes; the same escaping appears in later labels.
        /// </summary>
        [Description("Auto Approval Of Interviews (when checked off status will be \"Requires Approval\")")]
        AutoApproval = 6,
        [Description("Description in Title")]
        DescriptioninTitle = 7,
        [Description("Invisible in List")]
        InvisibleinList = 8,
        [Description("Do Not Allow To Modify (Completed Result)")]
        Donotallowtomodify = 9,
        [Description("Accept Multimedia")]
        AcceptMultimedia = 10,
        [Description("Add Shortcut")]
        AddShortcut = 11,
        /// <summary>
        /// Platform notes such as the PPC remark live only in the label text; nothing in this enum
        /// limits where the option applies.
        /// </summary>
        [Description("Chapter Locator (Not supported on PPC)")]
        ChapterLocator = 12,
        /// <summary>
        /// The member name ShowNumbers and its label Show Question Index differ; code refers to the
        /// name, users see the label.
        /// </summary>
        [Description("Show Question Index")]
        ShowNumbers = 13,
        [Description("Show Serial Indicator")]
        ShowSerialIndicator = 14,
        [Description("Prompt On Submit")]
        PrompOnSubmit = 15,
        [Description("Prompt On Cancel")]
        PromptOnCancel = 16,
        [Description("Prompt On Filter")]
        PromptOnFilter = 17,
        /// <summary>
        /// Name and label diverge here too: the member reads DoNotAllowSurveyorSave while the label
        /// speaks of hiding the Return To Me button, so search by the member name when tracing this
        /// option through code.
        /// </summary>
        [Description("Hide Return To Me Button (Does not affect Emulator)")]
        DoNotAllowSurveyorSave = 18,
        [Description("Hide Yellow Note Button (Does not affect Emulator)")]
        HideYellowNote = 19,
        /// <summary>
        /// HideFast and HideEnd have close labels: HideFast's label covers fast forward and rewind
        /// on PC and PocketPC, while HideEnd's mentions only fast forward; tell them apart by
        /// value, 20 and 21.
        /// </summary>
        [Description("Hide Fast Fwd/Rewind (In navigation control - only for PC/PocketPC) ")]
        HideFast = 20,
        [Description("Hide Fast Fwd (In navigation control)")]
        HideEnd = 21,
        [Description("Print Question Rules")]
        PrintRules = 22,
        [Description("Do Not Print Question Numbers")]
        DoNotPrintQuestionNumbers = 23,
        [Description("Do Not Show Collect Multimedia Button")]
        DoNotShowCollectMultiMedia = 24,
        [Description("Do Not Show Num Of Question (In navigation control)")]
        DoNotShowNumOfQuestions = 25,
        [Description("Allow Fast Subject Switching On Clients")]
        AllowFastSwitching = 26,
        [Description("Disallow Delete Results On Clients")]
        DisallowDeleteResults = 27,
        [Description("Show Question Instructions")]
        ShowQuestionInstructions = 28,
        [Description("Hide Child Surveys Menu/Button")]
        HideChildSurveyMenu = 29,
        /// <summary>
        /// The member name and the label read differently; the label says attachments are not moved
        /// to reports.
        /// </summary>
        [Description("Attachments are not moved to reports")]
        ResultAttachmentStartAsDoNotReport = 30,
        [Description("User cannot modify filtered subjects")]
        DoNotModifyFiltered = 31,
        [Description("Do Not Prompt Any Message On Cancel")]
        DoNotPromptAnyMsgOnCancel = 32,
        [Description("Do Not Prompt Any Message On Filter")]
        DoNotPromptAnyMsgOnFilter = 33,
        /// <summary>
        /// The NOT RECOMMENDED and Recommended notes here and further down are plain label text
        /// shown to users and change nothing in the enum itself.
        /// </summary>
        [Description("Do not use global script library (NOT RECOMMENDED)")]
        DoNotUseGlobalLib = 34,
        [Description("Do not use organization script library (NOT RECOMMENDED)")]
        DoNotUseOrgLib = 35,
        [Description("Show sound recorder bar (Android only)")]
        ShowSoundRecBar = 36,
        [Description("Show fast back/forward on android")]
        ShowAndroidFFFB = 37,
        [Description("Show take picture menu action (Android only)")]
        ShowPicButton = 38,
        [Description("Take picture menu action take multiple pictures (Android only)")]
        TakeMultiplePics = 39,
        [Description("Do not stretch survey logo")]
        DoNotStretchLogo = 40,
        [Description("Prompt for user comment when saving survey")]
        PromptForCommentWhenSavingSurvey = 41,
        [Description("Multi Selection Questions default to Export Null as Missing")]
        MultiSelectQuestionsExportNullAsMissingDefault = 42,
        /// <summary>
        /// DoNotUseHtml is labelled Ignore Html Formatting, and value 47 narrows the same idea to
        /// answers and topics; they are separate values, so one being set says nothing about the
        /// other.
        /// </summary>
        [Description("Ignore Html Formatting")]
        DoNotUseHtml = 43,
        [Description("Allow Delete Of Incomplete Interviews Only")]
        AllowDeleteOfIncompleteInterviewsOnly = 44,
        [Description("Show Surveyor Instructions above question")]
        ShowSurveyorInstructionsAboveQuestion = 45,
        [Description("Use Coding Format For Iteration Export")]
        UseCodingFormatForIterationExport = 46,
        [Description("Ignore HTML In Answers And Topics")]
        DoNotUseHtmlInAnswersAndTopics = 47,
        [Description("Allow Duplicate Codings For Topics/Answers")]
        AllowDuplicateCodingsForAnswers = 48,
        [Description("Accept NFC")]
        AcceptNFC = 49,
        [Description("Use Advanced Rendering Mode (Recommended)")]
        UseAdvancedRenderingMode = 50,
        [Description("Do Not Scale Android Images")]
        DoNotScaleAndroidImages = 51,
        [Description("Keep Previous Location Question City Search")]
        KeepPreviousGpsCitySearch = 52,
        [Description("Disallow Viewing Incomplete Interviews")]
        DisallowViewingIncompleteInterviews = 53,
        [Description("Lock Answer Automatic Coding")]
        LockAnswerAutomaticCoding = 54,
        [Description("Do not accept interviews and attachments once survey mode is set to close")]
        DontAcceptResultsAfterClosed = 55,
        [Description("Use Advanced Image Loading (Recommended)")]
        UseAdvancedImageLoading = 56,
        [Description("Disable question symbols")]
        DisableQuestionSymbols = 57,
        [Description("Watermark pictures taken with organization name")]
        WatermarkPicturesWithOrganizationName = 58,
        [Description("Watermark pictures taken with Subject Details")]
        WatermarkPicturesWithSubjectDetails = 59,
        [Description("Watermark pictures taken with date and time")]
        WatermarkPicturesWithDateAndTime = 60,
        [Description("Do not accept interviews and attachments if rejected by supervisor")]
        DontAcceptResultsSupervisorRejected = 61,
        [Description("Use Advanced Answer/Topic Alignment (Recommended)")]
        UseAdvancedAnswerTopicAlignment = 62,
        [Description("Enforce HTML For Mixed Answers And Topics (Recommended)")]
        EnforceHtmlForMixedAnswersAndTopics = 63,
        /// <summary>
        /// Members prefixed ExtendScreen form a group whose labels (Enable, Show Topics and so on)
        /// do not name the group, so any screen listing them must supply that context itself. The
        /// group is not contiguous: 64 to 72, then 80 and 103, so a range check on 64..72 alone
        /// would miss two of them.
        /// </summary>
        [Description("Enable")]
        ExtendScreenEnable = 64,
        [Description("Full Duplication")]
        ExtendScreenFullDuplication = 65,
        [Description("Show Question Text")]
        ExtendScreenShowQuestionText = 66,
        [Description("Show Answer Images")]
        ExtendScreenShowAnswerImages = 67,
        [Description("Show Topic Images")]
        ExtendScreenShowTopicImages = 68,
        [Description("Show Topics")]
        ExtendScreenShowTopics = 69,
        [Description("Show Answers")]
        ExtendScreenShowAnswers = 70,
        [Description("Show Attachments")]
        ExtendScreenShowAttachments = 71,
        [Description("Show Answers Summary")]
        ExtendScreenShowAnswersSummary = 72,
        [Description("Do Not Show Quota Tab On Device")]
        DoNotShowQuotaTabOnDevice = 73,
        [Description("Engine returns null for questions with data that were marked IsNull")]
        TreatIsNullAnswersAsNull = 74,
        /// <summary>
        /// MDDShowNamesInTestMode (75) has a production counterpart at 125; they are separate
        /// values.
        /// </summary>
        [Description("When survey is in test show Question names")]
        MDDShowNamesInTestMode = 75,
        [Description("Disallow Previewing Surveys")]
        DisallowPreviewOfSurvey = 76,
        [Description("Disallow Viewing Interviews")]
        DisallowViewingOfSubjects = 77,
        [Description("Request interviewer comment when stopping interview")]
        RequestStopComment = 78,
        [Description("Show interviewer stop comment in interviews lists")]
        ShowStopCommentInInterviewList = 79,
        /// <summary>
        /// Part of the ExtendScreen group despite its distant value of 80.
        /// </summary>
        [Description("Show Answers Above Topics")]
        ExtendScreenShowAnswersAboveTopics = 80,
        [Description("Captured Quotas Remain With Original Surveyor, Ignore Quota Targets If Assigned To Other Surveyors")]
        QuotasRemainWithOriginalSurveyor = 81,
        [Description("Display Restricted QA Chapters inline with regular QA Chapters")]
        ShowQAChaptersWithRestricted = 82,
        [Description("Always place Expression Questions in independent pages")]
        ExpressionsInTheirOwnPage = 83,
        [Description("Replace Topic Variables In Multi Topic Questions With Dimensions Variables")]
        ReplaceMultiTopicVarsWithDimensionsVarsInExport = 84,
        /// <summary>
        /// From 85 the label moves into CheckedPropertyCustomField: first an eSections value, then
        /// the label, then a Survey.SurveyInternalProps.eColumns member. In 85 to 96 each option
        /// names the column that shares its own name, so no two options in this run share a column.
        /// </summary>
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 1", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomData1)]
        ShowInReviewer_CustomData1 = 85,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 2", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomData2)]
        ShowInReviewer_CustomData2 = 86,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 3", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomData3)]
        ShowInReviewer_CustomData3 = 87,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 4", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomData4)]
        ShowInReviewer_CustomData4 = 88,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 5", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomData5)]
        ShowInReviewer_CustomData5 = 89,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 6", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomData6)]
        ShowInReviewer_CustomData6 = 90,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 1", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataInt1)]
        ShowInReviewer_CustomDataInt1 = 91,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 2", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataInt2)]
        ShowInReviewer_CustomDataInt2 = 92,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 3", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataInt3)]
        ShowInReviewer_CustomDataInt3 = 93,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 4", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataInt4)]
        ShowInReviewer_CustomDataInt4 = 94,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 5", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataInt5)]
        ShowInReviewer_CustomDataInt5 = 95,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 6", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataInt6)]
        ShowInReviewer_CustomDataInt6 = 96,
        /// <summary>
        /// Labels return to Description attributes for 97 to 105, between the two runs of reviewer
        /// options.
        /// </summary>
        [Description("Do Not Start Interview If Cancel Quotas Are Full")]
        DoNotStartInterviewIfQuotasAreFull = 97,
        [Description("Answer/Topic ShortID use Coding")]
        AnswerAndTopicShortIDUseCoding = 98,
        /// <summary>
        /// Like AutoApproval (6), this label refers to the Requires Approval status, but the two
        /// are distinct options with distinct values.
        /// </summary>
        [Description("Require Approval For Flagged Interviews (status will be \"Requires Approval\")")]
        ReviewFlaggedSubjects = 99,
        [Description("Allow Upload of Stopped Interviews")]
        AllowUploadOfStoppedInterviews = 100, 
        [Description("Treat \"ToString\" as Locale Invariant")]
        ULInvariantLocaleNewMode = 101,
        [Description("Allow Coding To Be Set As \"-1\"")]
        AllowCodingToBeSetAsMinusOne = 102,
        [Description("Show Instructions")]
        ExtendScreenShowInstructions = 103,
        [Description("Allow Duration and Visit for Empty Questions")]
        AllowDurationForEmptyQuestions = 104,
        [Description("Hide Language Menu")]
        HideLanguageMenu = 105,
        /// <summary>
        /// The PII reviewer options continue at 106 rather than after 96, so the Show in Reviewer
        /// members span 85 to 96 and 106 to 123, and a single range check cannot cover them.
        /// </summary>
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data PII 1", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataPII1)]
        ShowInReviewer_CustomDataPII1 = 106,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data PII 2", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataPII2)]
        ShowInReviewer_CustomDataPII2 = 107,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data PII 3", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataPII3)]
        ShowInReviewer_CustomDataPII3 = 108,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data PII Int 1", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataPIIInt1)]
        ShowInReviewer_CustomDataPIIInt1 = 109,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data PII Int 2", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataPIIInt2)]
        ShowInReviewer_CustomDataPIIInt2 = 110,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data PII Int 3", Survey.SurveyInternalProps.eColumns.ShowInReviewer_CustomDataPIIInt3)]
        ShowInReviewer_CustomDataPIIInt3 = 111,
        /// <summary>
        /// From 112 to 123 every option names the one ShowInReviewer_Flags column and adds false
        /// plus a distinct power of two. The value is 1 for Custom Data 7 and doubles each step to
        /// 2048 for Custom Data Int 12, so each of the twelve is a separate bit that does not
        /// overlap the others.
        /// </summary>
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 7", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 1L)]
        ShowInReviewer_CustomData7 = 112,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 8", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 2L)]
        ShowInReviewer_CustomData8 = 113,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 9", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 4L)]
        ShowInReviewer_CustomData9 = 114,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 10", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 8L)]
        ShowInReviewer_CustomData10 = 115,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 11", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 16L)]
        ShowInReviewer_CustomData11 = 116,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data 12", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 32L)]
        ShowInReviewer_CustomData12 = 117,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 7", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 64L)]
        ShowInReviewer_CustomDataInt7 = 118,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 8", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 128L)]
        ShowInReviewer_CustomDataInt8 = 119,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 9", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 256L)]
        ShowInReviewer_CustomDataInt9 = 120,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 10", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 512L)]
        ShowInReviewer_CustomDataInt10 = 121,
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 11", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 1024L)]
        ShowInReviewer_CustomDataInt11 = 122,
        /// <summary>
        /// 2048 is the twelfth bit; a further option sharing ShowInReviewer_Flags would need 4096
        /// to stay clear of all twelve.
        /// </summary>
        [CheckedPropertyCustomField(eSections.Reviewer, "Show in Reviewer: Custom Data Int 12", Survey.SurveyInternalProps.eColumns.ShowInReviewer_Flags, false, 2048L)]
        ShowInReviewer_CustomDataInt12 = 123,
        /// <summary>
        /// Name and label differ again: UseAdvancedQuotasHandling shows as Fast Quotas handling.
        /// </summary>
        [Description("Fast Quotas handling")]
        UseAdvancedQuotasHandling = 124,
        [Description("When survey is in production show Question names")]
        MDDShowNamesInProductionMode = 125,
        [Description("Use Extended (Review And Report) Answer/Topic Texts")]
        UseExtendedAnswerTopicTexts = 126,
        [Description("Print Question Scripts")]
        PrintScripts = 127,
        [Description("Use CAWI Client Side Scripts")]
        UseCAWIClientSideScripts = 128,
        [Description("Use Sheet Name In Quota Name For All Quotas")]
        UseSheetNameInFirstSheetQuotas = 129,
        [Description("Print Answer Coding instead of Index")]
        PrintCodings = 130,
        [Description("Do Not Export Headers")]
        DoNotExportHeaders = 131,
        [Description("Do not capture IP Address (CAWI)")]
        DontCaptureIP = 132,
        [Description("Include System Audio with Silent Recordings (PC Only)")]
        SilentRecordingIncludeSystemAudio = 133,
        /// <summary>
        /// The label speaks of an up-to-date Stop Question, while the member is named
        /// UseLastVisitedQuesID; value 135 that follows is a separate option.
        /// </summary>
        [Description("Use up-to-date \"Stop Question\"")]
        UseLastVisitedQuesID = 134,
        [Description("Use last visible question in page as \"Stop Question\"")]
        UseLastVisitedQuesAsLastVisible = 135,
        [Description("Captured Quotas ignored for incomplete interviews")]
        CapturedQuotasIgnoredForIncompleteInterviews = 136,
        [Description("Reduce the screen timeout as set on the OS from the Net Duration time")]
        ReduceScreenTimeoutFromNetDuration = 137,
        /// <summary>
        /// From 138 each option names a flag member (eSurveyFlags4, or eSurveyFlags5 at 149)
        /// instead of an eColumns entry. This form passes seven arguments: section, label, flag,
        /// true, then -1L where the reviewer options gave a bit value, then false and true.
        /// </summary>
        [CheckedPropertyCustomField(eSections.Scripting, "Run all Start Scripts when continuing an interview", eSurveyFlags4.RunAllStartScripts, true, -1L, false, true)]
        RunAllStartScripts = 138,
        [CheckedPropertyCustomField(eSections.Display, "Use CAWI Enhanced Design", eSurveyFlags4.UseCAWIGenericDesign, true, -1L, false, true)]
        UseCAWIGenericDesign = 139,
        /// <summary>
        /// The three-argument form used for 140 to 145 gives only section, label and flag, leaving
        /// out the extra values that the seven-argument form spells out.
        /// </summary>
        [CheckedPropertyCustomField(eSections.QualityControl, "Do not run Quality Control Flags for completed subjects", eSurveyFlags4.DoNotRunQCFlagsForCompletedSubjects)]
        DoNotRunQCFlagsForCompletedSubjects = 140,
        [CheckedPropertyCustomField(eSections.Interviewer, "Do not show 'Add From Gallery' button on multimedia questions", eSurveyFlags4.MultimediaQuestionHideAddFromGallery)]
        MultimediaQuestionHideAddFromGallery = 141,
        [CheckedPropertyCustomField(eSections.Interviewer, "Show locale dependent thousands separator for numeric questions", eSurveyFlags4.ShowNumericSeparators)]
        ShowNumericSeparators = 142,
        [CheckedPropertyCustomField(eSections.Display, "Split Grid Question on small devices into different pages", eSurveyFlags4.SplitGridQuestions)]
        SplitGridQuestions = 143,
        [CheckedPropertyCustomField(eSections.DataProcessing, "Allow Upload of Returned Interviews as Filtered (CAPI)", eSurveyFlags4.AllowUploadOfReturnedInterviewsAsFiltered)]
        AllowUploadOfReturnedInterviewsAsFiltered = 144,
        [CheckedPropertyCustomField(eSections.CAWI, "Limit Grid Questions width to container maximum", eSurveyFlags4.SetGridToMaxContainer)]
        SetGridToMaxContainer = 145,
        /// <summary>
        /// The option name ShowCAPIToCAWILink and the flag it names, DoNotShowCAPIToCAWILink, read
        /// as opposites. Its trailing booleans (true, false) are the reverse of those at 138 and
        /// 139, so keep both points in mind before changing the name or the arguments.
        /// </summary>
        [CheckedPropertyCustomField(eSections.CAWI, "Show CAPI to CAWI Link in Studio", eSurveyFlags4.DoNotShowCAPIToCAWILink, false, -1L, true, false)]
        ShowCAPIToCAWILink = 146,
        /// <summary>
        /// Four-argument form: the flag followed by a single true, as also at 149.
        /// </summary>
        [CheckedPropertyCustomField(eSections.SurveyBehavior, "Continue stopped subjects from the last page on changes that do not affect survey structure", eSurveyFlags4.ContinueSubjectsFromLastPageOnSmallChange, true)]
        ContinueSubjectsFromLastPageOnSmallChange = 147,
        /// <summary>
        /// ContinueNetDurationCounting reaches its flag through the eColumns.SurveyFlags5 column
        /// with bit value 2L, while 149 names an eSurveyFlags5 member directly.
        /// </summary>
        [CheckedPropertyCustomField(eSections.SurveyBehavior, "Continue Net Duration Counting For Returning Visits", Survey.SurveyInternalProps.eColumns.SurveyFlags5, false, 2L)]
        ContinueNetDurationCounting = 148,
        [CheckedPropertyCustomField(eSections.Display, "Always treat text as HTML", eSurveyFlags5.EnforceHTMLAlways, true)]
        EnforceHTMLAlways = 149,
        /// <summary>
        /// Last takes the value after whichever member precedes it, now 150 from EnforceHTMLAlways.
        /// New options must be declared above it with the next explicit value, or Last will end up
        /// equal to one of them.
        /// </summary>
        Last
    }
}
