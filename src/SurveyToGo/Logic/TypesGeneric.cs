using System;
using System.ComponentModel;

namespace SurveyToGo.Logic {
    [Flags]
    public enum eSubjectFlags : int {
        None = 0x0,
        IsReturned = 0x00000001,
        FirstTimeOpenedAfterReturned = 0x00000002,
        KeepTest = 0x00000004,
        /// <summary>this subject was saved for another surveyor in this device</summary>
        SavedForSurveyor = 0x00000008,
        /// <summary>quality control disabled by the surveyor manually</summary>
        QAManualCalc = 0x00000010,
        /// <summary>this subject was manually completed by the user on the client</summary>
        WasManuallyCompletedOnClient = 0x00000020,
        /// <summary>this subject was edited after it was completed</summary>
        WasEditedOnClient = 0x00000040,

        //this subject has pending multimedia attachments
        HasPendingAttachments = 0x00000080,

        /// <summary>this subject was modified and currently has the dirty flag ON</summary>
        WasModifiedOnClient = 0x00000100,

        /// <summary>this subject was was filled in test mode or holiday and should not be billed</summary>
        DoNotBillDueToFilter = 0x00000200,

        /// <summary>at least one question was under version change (advanced features)</summary>
        VersionChange = 0x00000400,

        /// <summary>the user was notified about the version change</summary>
        ShowVersionChange = 0x00000800,

        /// <summary>this subject was reloaded/restored from the draft file to the system database</summary>
        Restored = 0x00001000,

        /// <summary>This subject was reloaded/restored from the draft file to the system database, but it was already completed before the restoration. This flag can assist in numbers reconcilation</summary>
        CompletedOnRestore = 0x00002000,

        /// <summary>this subject was artifcialy generated for testing purposes</summary>
        IsDummyGenerated = 0x00004000,

        /// <summary>the serialization files for this subject were moved to a previous version format (using Survey To Go service/utility)</summary>
        SerBagMoved = 0x00008000,
                
        WasUploadedByOtherSurveyor = 0x00010000,

        /// <summary>this subject was marked as failed due to exception cought to avoid odd subjects in server</summary>
        FailedOnClient = 0x00020000,

        /// <summary>there were two exceptions serializing this subject, meaning that some of the answers are in danger of being lost or saved incompletely</summary>
        SerBagSerializeError = 0x00040000,

        /// <summary>the system encountered exceptions deserializing this subject answers</summary>
        SerBagDeserializeError = 0x00080000,

        /// <summary>the survey was "invalidated" for automatic updates for a specific reason and advenced end user involement is required (import process, for instance) </summary>
        WasImported = 0x00100000,

        /// <summary>This subject was flagged by software location </summary>
        GpsLocationSoftware = 0x00200000,
        /// <summary>The subject was flagged by hardware location</summary>
        GpsLocationHardware = 0x00400000,

        /// <summary>The subject was flagged as disabled for location updates, so it should not be updated if a question having this flag on its advanced settings will be updated  </summary>
        DisableAutomaticGPSUpdates = 0x00800000,
        
        /// <summary>This subject was stopped without being saved in the PC edition when a survey under version change is in progress </summary>
        WasStoppedWithoutSave = 0x01000000,

        WasRunAsDimensions = 0x02000000,
        /// <summary>This subject was flagged by fake GPS</summary>
        FakeGPS = 0x04000000,

        /// <summary>This subject was filtered by a quota and was not downloaded to the client</summary>
        FilteredByQuota = 0x08000000,

        /// <summary>This subject was marked to indicate that follow-up subjects are attached to it</summary>
        HasFollowupChild = 0x10000000,

        /// <summary>This subject was filled by a non original surveyor</summary>
        NotOriginalSurveyor = 0x20000000,

        /// <summary>The mode of this client was changed to test during the interview (online/offline test)</summary>
        ModeChangedToTest = 0x40000000
    }

    /// <summary>
    /// Additional subject survey flags goes here...
    /// Notice that since the CAPI approach is to use Guid keys instead of int32,
    /// there is a need to keep in sync the corresponding subjects on clients and
    /// server (using SubjectKey columns instead of simple "pk only" Id column).
    /// </summary>
    [Flags]
    public enum eSubjectFlags2:ulong //changed to ulong on 05-Mar-2018
    {
        None = 0x0,

        /// <summary>Set by the PC during upload/offline-upload, to make sure an answer are sent to server, even though a follow up can change them after desired downloading occured </summary>
        IsUploadAfterStopped = 0x1,
        
        IsDirty = 0x2,

        WasCanceled = 0x4,

        LocationIsPII = 0x8,

        /// <summary>Added for billing routines on 28-03-2013</summary>
        NotBilledDueToSpecialSurvey = 0x10,

        /// <summary>this subject is not ready for upload</summary>
        SurveySyncedWhileSubjectInProgress = 0x20,

        /// <summary>Flags this survey to be checked for auto bakcheck</summary>
        MarkedForAutoBackcheck = 0x40,

        //ADDED ON 05-MAR-2018 ----------------
        /// <summary>Platform of the survey creation</summary>
        Android = 0x00000080,
        /// <summary>Platform of the survey creation</summary>
        PC = 0x00000100,
        /// <summary>Platform of the survey creation</summary>
        Web = 0x00000200,
        /// <summary>Platform of the survey creation</summary>
        Emulator = 0x00000400,
        /// <summary>Platform of the survey creation</summary>
        IOS = 0x00000800,
        /// <summary>Platform of the survey creation</summary>
        Xamarin = 0x00001000,

        PlatformFlagsMask = Android + PC + Web + Emulator + IOS + Xamarin + MAUI,

        AttachmentsFullyUploaded = 0x00002000,

        FinishByScript = 0x00004000,
        FinishByQuota = 0x00008000,
        FinishByRule = 0x00010000,
        FinishByUser = 0x00020000,

        FinishByFlagMask = FinishByScript + FinishByQuota + FinishByRule + FinishByUser,

        /// <summary>Set by the PC during upload/offline-upload for it to be billed as a complete interview on the server</summary>
        IsUploadAfterStoppedBilled = 0x00040000,

        /// <summary>sets the subject to completed state upon opening it for edit, if it was completed before FirstTimeOpenedAfterReturned was set  </summary>
        FirstTimeOpenedAfterReturnedWasCompleted = 0x00080000,
        /// <summary>V4  Platform of the survey creation</summary>
        MAUI = 0x00100000,
        /// <summary>Causes duration evaluation to back-track to the initial duration that was captured by the application and continue to count from there accounting no established network duration and not neccesarily the previously accumulated value as desired by design. </summary>
        ContinueNetDurationCounting = 0x00200000

    }

    public enum eSubjectFinishedBy
    {
        None = 0,
        FinishByScript = 1,
        FinishByQuota = 2,
        FinishByRule = 3,
        FinishByUser = 4
    }

    public enum eSubjectStatus
    {
        None = 0,
        ObservationGood = 1,
        InternalProcess1 = 2,
        InternalProcess2 = 3,
        MoveToReports = 4,
        PendingReview = 5,
        ObservationInProgress = 6,
        Canceled = 7,
        OfficeHandeling = 8,
        ReturnedToObserver = 9,
        Expired = 10,
        InternalApproved = 11,
        ObserverHandling = 12,
        FilledByNonAssignedSurveyor = 13,
        CustomRO1 = 14,
        CustomRO2 = 15,
        CustomRO3 = 16,
        CustomRO4 = 17,
        CustomRO5 = 18,
        CustomRW1 = 19,
        CustomRW2 = 20,
        CustomRW3 = 21,
        CustomRW4 = 22,
        CustomRW5 = 23,
        ObserverInProgress = 24,
        PendingCompletion = 25,
        Partial = 26
    }

    public enum eSubjectSupervisorState
    {
        None = 0,
        Approved = 1,
        Rejected = 2
    }

    /// <summary>
    /// Additional flags for a survey attachment (unrelated to advanced)
    /// </summary>
    [Flags]
    public enum eSurveyAttachmentFlags {
        /// <summary>No flags</summary>
        None = 0x0,
        /// <summary>Do not upload this item - it was probably deleted from the survey</summary>
        DoNotCopy = 0x00000001,
        /// <summary>Do not show this attachment (used when an attachment is open by default - question panel loaded, cope with DoNotAutoStartAttachment to override. This one makes visibility switchable in rule only. see PropertyEvaluation for more. </summary>
        NotVisible = 0x00000002,
        /// <summary>Indicates that the attachment was removed by the designer, not recomended to use for same version but kept for backwards compatibility</summary>
        REMOVED = 0x00000004,
    }

    [Flags]
    public enum eSurveyAttachmentDataFlags
    {
        None = 0x00000000,
        DataMovedToAmazon = 0x00000001,
        DataIsZeroLength = 0x00000002,
        DataLocalPath = 0x00000004
    }

    public enum eSurveyAttachmentType
    {
        Unknown = 0,
        Picture = 1,
        CustomQuestion = 2,
        ExtensionDLL = 3,
        LocationStore = 4,
        Logo = 5,
        LogoBG = 6,
        SubjectStore = 7,
        Video = 8,
        Sound = 9,
        WordDoc = 10,
        HTML = 11,
        ExcelFile = 12,
        PCLogo = 13,
        LocationStoreSqlLite = 14,
        SubjectStoreSqlLite = 15,
        FlashFile = 16,
        OfflineMaps = 17,
        Font = 18,
        CSS = 19,
        JS = 20,
        CAWIHeaderLogo = 21,
        CAWIFinishLogo = 22,
        CAWIHeaderLogoSecondary = 23,
        CAWIThemeLogo = 24,
        CAWIThemeCSS = 25,
        CAWIThemeJS = 26,
        CAWIBackgroundImage = 27,
        CAWIInnerBackgroundImage = 28
    }

    [Flags]
    public enum eSurveyFlags {
        ShowHeaderPanel = 0x00000001,//2^0 = 1
        HideBack = 0x00000002,//2^1 = 2
        AcceptMultimedia = 0x00000004,//2^2 = 4
        DontAllowEarlyCompletion = 0x00000008,//2^3 = 8
        Review = 0x00000010,//2^4 = 16
        AddShortcut = 0x00000020,//2^5 = 32
        HideEnd = 0x00000040,//2^6 = 64
        ChpaterJumpsAreWild = 0x00000080,//2^7 = 128
        UseDescriptionInTitle = 0x00000100,//2^8 = 256
        ShowChapterLocation = 0x00000200,//2^9 = 512
        RunInLoop = 0x00000400,//2^10 = 1024
        NotVisibleInList = 0x00000800,//2^11 = 2048
        ShowQuestionIndices = 0x00001000,//2^12 = 4096
        UseShortIDAsIdx = 0x00002000,//2^13 = 8192
        DontAllowEdit = 0x00004000,//2^14 = 16384
        ShowSerialIndicator = 0x00008000,//2^15 = 32768
        NoAutomaticReportIndexGen = 0x00010000,//2^16 = 65536

        PromptOnCancel = 0x00080000,//2^19 = 524288
        PromptOnFilter = 0x00100000,//2^20 = 1048576
        PromptOnSubmit = 0x00200000,//2^21 = 2097152

        DoNotAllowSurveyorSave = 0x00400000,//2^22 = 4194304
        DoNotClearInvisible = 0x00800000,//2^23 = 8388608
        HideYellowNote = 0x01000000,//2^24 = 16777216.
        HideSaveButton = 0x02000000,//2^25 = 33554432.
        DontAllowCancel = 0x04000000,//2^26 = 67108864.
        HideFast = 0x10000000,//2^28 = 268435456
        DefaultUseCustomQPanelHeight = 536870912,//2^29 = 536870912
        DefaultUseCustomAPanelHeight = 1073741824//2^30 = 1073741824
    }


    public enum ePanelHeight
    {
        Inherit = -1,
        Auto = -2,
        Small = -3,
        Regular = -4,
        Big = -5,
        Huge = -6,
        MaxPage = -7,
        /// <summary>used for resizing otherwise arranged containers</summary>
        Last = -8,
        /// <summary>any positive value otherwise interpreted as height</summary>
        Custom = 0
    };  

    [Flags]
    public enum eQuestionAttachmentFlags {
        /// <summary>Should Play Media attachment w/o displaying any marquee/indication on UI</summary>
        PlaySoundNoUI = 0x00000001,
        //added at 06-03-2014
        /// <summary>Flags this attachment not to be exported or sent to FRS, but can be played on device (private attachments?</summary>
        PrivateQuestonAttachment = 0x00000002
    }

    public enum eQuestionCustomImages
    {
        None = 0,
        dblScaleLowImage = 1,
        dblScaleHighImage = 2,
        dblScaleThumb = 3,
        dblCounterItem = 4,
        dblScaleMiddleImage = 5,
        dblRankScaleLeftBar = 6,
        dblRankScaleBottomBar = 7,
        dblTopicsOnImage_Target = 8,
        dblTopicsOnImage_Pin = 9,
        dblAttachmentHeader = 10,
        dblScaleAboveImage = 11
    }

    /// <summary>
    /// Defines whetherhod of contacting GPS device and how markup visible on map
    /// </summary>
    public enum eMapEditorType
    {
        [Description("Retrieve GPS location")]
        NoMap = 0,

        [Description("Silently Retrieve GPS location")]
        NoMapSilent = 1,

        [Description("Allow selection on map")]
        EditableMap = 2,

        [Description("Display read-only map")]
        ReadOnlyMap = 3
    }

    public enum eRegionAreaType
    {
        None = 0,
        Polygon = 1,
        Circle = 2
    }

    public enum eNavButtonsSize
    {
        [Description("Regular (default)")]
        Regular = 0,
        [Description("Large")]
        Large = 1,
        [Description("Extra Large")]
        ExtraLarge = 2
    }

    public enum eNavFlags
    {
        None = 0,
        ShowHomeEnd = 0x00000001,
        ShowCancel = 0x00000002,
        ShowProgressBar = 0x00000004,
        ShowClearButton = 0x00000008,
        NoShowBack = 0x00000010,
        HideNavigationForTestLinks = 0x00000020,
        BottomProgress = 0x00000040,
        HideContactUs = 0x00000080,
        HideVisitWebSite = 0x00000100,
        FixedBackNext = 0x00000200
    }

    /// <summary>
    /// Help options of a web survey (WebInstanceProp.HelpOptions).
    /// </summary>
    [Flags]
    public enum eHelpOptions
    {
        None = 0,
        ShowLink = 0x00000001,
        NoShowVersion = 0x00000002,
        NoShowFooter = 0x00000004
    }

    public enum eProgressFromat
    {
        [Description("Percent")]
        Precent = 0,
        [Description("X/Y")]
        PageCount = 1,
        [Description("No count indication")]
        Empty = 2
    }

    /// <summary>
    /// flags for rendering and behavior 
    /// </summary>
    [Flags]
    public enum eRenderingFlags
    {
        RenderAsCombo = 0x00000001,//2^0 = 1
        AutoAdvanceAfterAnswer = 0x00000002,//2^1 = 2
        DontRender =0x00000004,//2^2 = 4

        SingleLineTextBox = 0x00000008,//2^3 = 8

        MediumSizeTextBox = 0x00000010,//2^4 = 16

        StartsANewPage = 0x00000020,//2^5 = 32

        ShowNumericPanel = 0x00000040,//2^6 = 64

        ShowAsPassword = 0x00000080,//2^7 = 128

        ShowAddComment = 0x00000100,//2^8 = 256
        
        SmallRender = 0x00000200,//2^9 = 512

        AutoComplete = 0x00000400,//2^10 = 1024

        ShowAsCalc = 0x00000800,//2^11 = 2048

        HideNavBack = 0x00001000,//2^12 = 4096

        AutoCompleteNotFullList = 0x00002000, //2^13 = 8192
        /// <summary>this is for identification only, in case a custom question has been detached and we need to re-attach a compatible dll to it (taken from a new version of the original survey) is issues such as version changes arise (advanced status) </summary>
        CustomQuestion = 0x00004000,//2^14 = 16384

        /// <summary>Render as a List</summary>
        RenderList = 0x00008000,//2^15 = 32768

        /// <summary>Position of the first item in a list displayed at the left</summary>
        RenderFirstItemLeft = 0x00010000,//2^16 = 65536

        RenderFirstItemTop = 0x00020000,//2^17 = 131072

        FreezeTopicHeader = 0x00040000, //2^18 = 262144

        DoNotRenderText = 0x00080000,//2^19 = 524288

        /// <summary>Working as a signature pad, to be converted into a photo/image - C</summary>
        ShowAsSignature = 0x00100000,//2^20 = 1048576

        /// <summary>The answer was taken from a list source during runtime (was evaluated to yield ranges) GetAnswerFromList</summary>
        AnswerFromList = 0x00200000, //2^21 = 2097152

        /// <summary>Shows a smaller version of the date time picker GetShowSmallDTPicker - C</summary>
        ShowSmallDTPicker = 0x00400000,//2^22 = 4194304

        /// <summary>Uses graphics to render graphs / charts / scales GetRenderAsGraphic - C</summary>
        RenderAsGraphic = 0x00800000,//2^23 = 8388608

        /// <summary>Used to render with as a serial links (scales only) - C</summary>
        RenderAsLinks = 0x01000000,//2^24 = 16777216
        
        /// <summary>Used to render as a report (in v4.0 only?) - GetDoNotIncludeInPrint - C</summary>
        NotIncludeInPrint = 0x02000000,//2^25 = 33554432

        /// <summary>Used to render as a clouds of links (v4.0 scales only) - C</summary>
        RenderAsLinkCloud = 0x04000000,//2^26 = 67108864

        /// <summary>Displays an addtional text field on every answer for runtime - C</summary>
        AddNotInListItem = 0x08000000, //2^27  = 134217728

        /// <summary>Caused generates a set of buttons instead default check-boxes</summary>
        RenderAsButtons = 0x10000000, //2^28  = 268435456

        /// <summary>Enforce rendering a questions using a topic image as attachment </summary>
        EnforceImage = 0x20000000, //2^29  = 536870912

        //ADDED ON 01-02-2015 ODD SPOT IN THE ENUM
        /// <summary>Defines UI layout of element rendering (UL left)</summary>
        ListSourceUL = 0x40000000 //2^30  = 1073741824
    };

    /// <summary>
    /// Additional flags for rendering (2nd enumeration)
    /// </summary>
    [Flags]
    public enum eRenderingFlags2
    {
        None = 0,

        FlipScale = 0x00000001,
        TopicInline = 0x00000002,
        NoSeconds = 0x00000004,
        StartEmpty = 0x00000008,
        ListSourceLocation = 0x00000010,

        ///added at 15-12-2012
        NoButton = 0x00000020,

        //added at 27-01-2013, mainly for surveys converted from FRS, where question indexing is not an issue
        HideQuestionIndex = 0x00000040,

        //added at 01-02-2015
        ListSourceSubjectStore = 0x00000080,
        ListSourceStore = 0x00000100,
        
        //added above 01-06-2015
        ShowAsPaintOnImage = 0x00002000,
       
        //added 17-08-2015 - used to override the survey's clear invisible questions settings
        OverrideSurveyClearInvisible = 0x00004000,

        ClearInvisible = 0x00008000,

        /// <summary>Open keyboard in numbers</summary>
        OnlyNumericInput = 0x00010000,

        /// <summary>Open keyboard in integer only </summary>
        OnlyIntegerInput = 0x00020000,

        //this flag used to indicate that currently a survey was converted from Word document (no RTF), but could be used to question basis
        DontUseRTF = 0x00040000,

        UseCustomQPanelHeight = 0x00080000,

        HasRTF = 0x00100000,

        UseCustomAPanelHeight = 0x00200000,

        DisplayAttachmensInBody = 0x00400000,

        DoNotAutoFitAttachments = 0x00800000,

        /// <summary>For question that addressed scale property eavluation using "set random" rule function </summary>
        UseScaleRandom = 0x01000000,

        /// <summary>relevant for YesNo questions, indicated that interviewer can have the option of typing its own answer</summary>
        AllowManualInput = 0x02000000,

        /// <summary>This flag is used to limit the amount of counters (used especially VS web)</summary>
        LimitCounter = 0x04000000,

        HideAttachmentPrevNext = 0x08000000,
        
        DoNotShowHScrollInList = 0x10000000,

        DoNotShowScrollInRTF= 0x20000000,

        NoRTFRTL = 0x40000000
    };

    /// <summary>
    /// Additional flags for rendering. This enum is used only since refactoring, so please don't abuse it - its for thin questions !
    /// </summary>
    [Flags]
    public enum eRenderingFlags3
    {
        None = 0,
        /// <summary>Use <see cref="Dimension.UseRTFDefaultOrder"/>to evaluate default</summary>
        DoNotUseSurveyRTL = 0x00000001,
        /// <summary>Renders the answer list as table - mainly FREE TEXTS</summary>
        RenderAsTable = 0x00000002,
        /// <summary>Prevents the topic panel from showing when they are no answer or topics inside</summary>
        DoNotShowWhenNoAnswersTopics = 0x00000004,

        /// <summary>Do not apply bold formatting to the question preview</summary>
        NoUseBold = 0x00000008,
        /// <summary>Overrides use survey and causes formatting as underline in question preview</summary>
        UseUnderline = 0x00000010,
        /// <summary>Overrides use survey and causes formatting as italic in question preview</summary>
        UseItalic = 0x00000020,
        ShowTotalNumeric = 0x00000040,
        
        //2-6-2015
        /// <summary>If an image with an attachment is recognized in the form, don't play the attachment in full screen when the form is displayed. instead there will be a message requesting that the user pressed on the attachment image </summary>
        DoNotAutoStartAttachment = 0x00000080,

        //added feb-2016
        /// <summary>CollectImages - label flipped for easy reading</summary>
        CollectPictures = 0x00000100,
        CollectSounds = 0x00000200,

        //added jun-2016
        InsUseBold = 0x00000400,
        InsUseUnderline = 0x00000800,
        InsUseItalic = 0x00001000,
        DoNotUseSurveyShowInstruction = 0x00002000,
        ShowInstruction = 0x00004000,

        //added jun-2016
        HideMMAction = 0x00008000,
        FullScreenVideo = 0x00010000,
        FullVolumeVideo = 0x00020000,
        VideosInSequence = 0x00040000,

        //added sep-2016
        MustWatchFullVideo = 0x00080000,
        DoNotShowVideoControls = 0x00100000,

        //added sep-2016
        ShowEndOfList = 0x00200000,

        FlipTable = 0x00400000,

        DoNotTranslate = 0x00800000,

        //added sep-2016
        CollectVideos = 0x01000000,

        //added mar-2017
        ShowScan = 0x02000000,
        ShowCaputre = 0x04000000,

        //added aug-2017
        AutomaticlyViewAttachments = 0x08000000,

        //added nov-2017
        AdvanceAfterAttachments = 0x10000000,

        //added mar-2018
        DoNotShowShowAttachButton = 0x20000000,

        //added feb-2025
        UseNeutralBG = 0x40000000  //Style flags

    };

    /// <summary>
    /// Additional flags for rendering. This enum is used only since refactoring, so please don't abuse it - its for thin questions !
    /// </summary>
    [Flags]
    public enum eRenderingFlags4
    {
        None = 0,
        HideAnswerCheck = 0x00000001,

        //added at 06-03-2017
        HideCurrentRate = 0x00000002,

        //added at 29-03-2017
        SetAsInterviewLocation = 0x00000004,

        //added at 18-04-2017
        SelectFromMap = 0x00000008,

        SmallAnswerText = 0x00000010,
        SmallTopicText = 0x00000020,

        //added 12.4.2017
        HideResetButton = 0x00000040,

        HideAttachmentDetailsToolBar = 0x00000080,

        //added on 13.6.2017, to make sure that if answer color is red, we'll not render in red counter styles
        NeutralCounterColors = 0x00000100,

        //added on 26.6.2017, use legacy attachment to render attachments as in the old days of the app
        LegacyAttachmentsInBody = 0x00000200,

        //added on 01.08.2017, to make sure that answers will not trigger validation
        IgnoreValidationRulesOnDummy = 0x00000400,

        //added on 21.08.2017, render as a scale
        RenderAsRankScale = 0x00000800,

        //added on 30.08.2017, store that somerespondent's answers were taken from list
        WasAnswerFromList = 0x00001000,
        
        InheritUseHtml = 0x00002000,

        DoNotUseHtml = 0x00004000,

        OverrideSurveyDoNotUseHtml = 0x00008000,

        DoNotUseSurveyShowInstructionAboveQuestion = 0x00010000,

        ShowInstructionAboveQuestion = 0x00020000,

        //18.4.2018
        SelectFromMapOffline = 0x00040000,

        //added on 8-11-2018
        AllowMultipleGpsLocations = 0x00080000,

        //added on 13-11-2018
        ExportAsSingleColumn = 0x00100000,
        RenderAsPath = 0x00200000,

        //ADDED ON 16-01-2019
        RenderAsPolygon = 0x00400000,
        ShowNFC = 0x00800000,
        
        //ADDED ON 23-04-2019
        RenderAsRankScaleGrid = 0x01000000,

        //add on 30-04-2019
        //this is for backwards compatibility under V3.3 for the transition to V3.4, until 30-04-2020 to be set only by the device, we cannot clear this flag!
        WasListSource = 0x02000000,
        
        //ADDED ON 21-09-2019
        //CAWISettings - advanced rendering mode of an answer/topic - for CAWI, enable editing in Advanced rendering mode
        //question || answer/topics
        UseAdvancedAnswerTopicAlignment = 0x04000000,
        UseAdvancedRenderingMode = 0x08000000,
        OverrideSurveyUseAdvancedRenderingMode = 0x10000000,
        ShowTableBorders = 0x20000000,
        RenderAsTwoStatementsTable = 0x40000000  //Style flags
    };

    [Flags]
    public enum eShowInReviewer_Flags : long {
        None = 0,
        CustomData7 = 0x00000001, //2^0
        CustomData8 = 0x00000002, //2^1
        CustomData9 = 0x00000004, //2^2
        CustomData10 = 0x00000008, //2^3
        CustomData11 = 0x00000010, //2^4
        CustomData12 =    0x00000020, //2^5
        CustomDataInt7 =  0x00000040, //2^6
        CustomDataInt8 =  0x00000080, //2^7
        CustomDataInt9 =  0x00000100, //2^8
        CustomDataInt10 = 0x00000200, //2^9
        CustomDataInt11 = 0x00000400, //2^10
        CustomDataInt12 = 0x00000800, //2^11
    }

    [Flags]
    public enum ePCInstancePropFlags:int
    {
        //added since v4 on 07-02-2018
        PCClientMaximized = 0x2,
        PCWindowIsFixedSize = 0x4,
        HorizontalFlowLayout = 0x8,
        IsTableLayout = 0x10,
        HideClock = 0x20,
        HideButtons = 0x40,
        HideControlBox = 0x80,
        HideStatusPanel = 0x100,
        TakeFullScreen = 0x200,
        ShowResetButton = 0x400,
        RunInLoop = 0x800,
        HideVirtualKeyboard = 0x1000,
        NoPassForReset = 0x2000,
        DoNotSaveQuestionFormSize = 0x4000
    }

    public enum ePCProfileProps
    {
        Tasks_DoNotShowExportButton = 1,
        Tasks_DoNotAllowMovingBetweenTasks = 2,
        Tasks_DoNotAllowSendingCancelRequests = 3,
        Tasks_DoNotAllowAddingComments = 4,
        Keyb_ShowKeyb = 5,
        Keyb_AutoPop = 6,
        //Sync_AutoSync removed (was there once)
        Sync_BatchSize = 7,
        Sync_Version = 9,
        Location_UseGPS = 10,
        Location_AlwaysAttempToUpdate = 11,
        Location_ConstantSampling = 12,
        Location_SamplingFrequency = 13,
        Location_DoNotUseOldReadings = 14,
        Location_StaleTimeOut = 15,
        Location_Diagnostic = 16,
        UseNewAudioRecording = 17,
        FlipCameraOrder = 18,
        TouchEnabledTextBox = 19,

        //added in v2.09
        Sync_Surveys = 20,
        Sync_Results = 21,
        AutoSync = 22,
        Sync_Interval = 23,
        Tasks_DoNotAllowReset = 24,
        BreakServerSubjectsToFiles = 25,
        AdvancedConnection_GetAttachmentsAsURL = 26,
        AdvancedConnection_GetSubjectAnswersAsURL = 27,
        AdvancedConnection_GetBlocksAsync = 28,
        Tasks_HideFutureTasks = 29,

        //upadted on 24-05-2013
        SupportMinimize = 30,

        //updated on 14-08-2013 (V3)
        General_ServerAddress = 31,
        General_ServerURL = 32,

        //updated on 05-01-2015
        General_ServerHTTPSOverride = 33,
        General_ServerHTTPS = 34


    }

    public enum eOtherSpecifyType {
        NormalTextBox = 0,
        BigTextBox = 1,
        Numeric = 2,
        Integer = 3
    }

    public enum eQuestionFontStyle {
        Default = 0,
        Regular = 1,
        Italic = 2,
        Underline = 3,

        BoldItalic = 4,
        BoldUnderline = 5,
        BoldItalicUnderline = 6,
        ItalicUnderline = 7
    }

    public enum eSkipBehavior {
        ecsbDefault = 0,
        ecsbClearRange = 1,
        ecsbLeaveRange = 2
    }

    public enum eOtherSpecifyError {
        None,
        Empty,
        NotInRange,
        BelowRange,
        AboveRange,
        Precision,
        Scale,
        NotInteger,
        NotNumeric,
    }

    public enum ePositionFormat {
       Empty,
       Small,
       Full
    }


    public enum eSections : int
    {
        [Description("Survey Behavior")]
        SurveyBehavior,
        Scripting,
        Display,
        [Description("Quality Control")]
        QualityControl,
        Interviewer,
        [Description("Data Processing")]
        DataProcessing,
        Printing,
        [Description("Extended Screen")]
        ExtendedScreen,
        Export,
        Reviewer,
        CAWI

    }

    public enum eNumericProperties
    {
        [Description("Extend Screen Answer Column Count")]
        ExtendScreenAnswerColumnCount,
        [Description("Extend Screen Topic Column Count")]
        ExtendScreenTopicColumnCount,
        [NumericPropertyCustomField(eSections.Interviewer, "Limit Amount of Concurrent Interviews", eSurveyFlags4.LimitConcurrentInterviews, 1.0, 1.0)]
        LimitConcurrentInterviewsCount,

    }


    public enum eNumericEditorType {
        [Description("Text box")]
        TextBox,
        [Description("Text box with numeric panel")]
        TextBoxWithNumericPanel,
        [Description("Calculator")]
        Calculator,
        [Description("Rating bar")]
        RatingBar,
        Slider
    }

    public enum eSubjectClientUIState {//updated originally on 19-02-2012
        Filtered,
        Partial,
        Completed
    }
    public enum eQualityControlFlag {
        [Description("Not Flagged")]
        NotFlagged,
        [Description("By Script")]
        ByScript,
        [Description("By Duration")]
        ByDuration,
        [Description("By Review")]
        ByReview,
        [Description("No GPS Was Captured")]
        ByNoGps,
        [Description("Fake GPS Was Recognized During Interview")]
        ByFakeGPS
    }

    [Flags]
    public enum eQualityControlFlagNew : long
    {
        //Choosing even numbers ( flags with three zeros at the end), to avoid too much modification of the display in client settings info view
        //do not edit these values without versioning
        //and in setup we allow up to 32 (long) flags after which we need to review the setup configuration of this flag viiwer down
        //Also Please note that there are not less than 3 duplicated copies of this enum in the system

        [Description("Not Flagged")]
        NotFalgged = 0x0,
        [Description("By Script")]
        ByScript = (1L << 0),
        [Description("By Duration")]
        ByDuration = (1L << 1),
        [Description("By Review")]
        ByReview = (1L << 2), 
        [Description("No GPS Was Captured")]
        ByNoGps = (1L << 3), //this flag is on always when GPS was not captured, for backwards compatibility, and ByGPSCapturedAtEnd could be on on the same time
        [Description("Fake GPS Was Recognized During Interview")]
        ByFakeGPS = (1L << 4),
        [Description("Straight lining ")]
        StraightLining = (1L << 5),
        [Description("Short Open Ended Answer")]
        ShortOpenEnededAnswer = (1L << 6),
        [Description("Too Many Subject Sessions")]
        TooManySessions = (1L << 7),     
        [Description("Odd Hours")]
        OddHours = (1L << 8),
        [Description("By Answer Code")]
        ByAnswerCode = (1L << 9),
        //added 08-03-2014
        [Description("By Runtime Script Error")]
        ByRuntimeScriptError = (1L << 10),
        //added 08-03-2014
        [Description("By Clock Change")]
        ByClockChange = (1L << 11),

        //added 18-10-2014
        [Description("Question Taking Too Long")]
        ByQuestionTakingTooLong = (1L<<12),

        //added on 15-02-2021
        [Description("By GPS and Local Date Difference")]
        ByGPSTimeDifferenceDate = (1L << 13),

        //added on 15-03-2021
        [Description("By Stale GPS Time")]
        ByGPSTimeDifferenceStale = (1L << 14),

        //added on 15-03-2021
        [Description("By GPS Services Off")]
        ByGPSServicesOff = (1L << 15),





        //Added to DB during Synced Structure QC Enhancements on 28-12-2022
        [Description("By No Silent Recordings")]
        ByNoSilentRecordings = (1L << 16),
        [Description("By Device Rooted")]
        ByDeviceRooted = (1L << 17),
        [Description("By Backtracking")]
        ByBacktracking = (1L << 18),
        [Description("By GPS Captured At Interview End")]
        ByGPSCapturedAtEnd = (1L << 19),
        [Description("By Partial Racing")]
        FlaggedByPartialRacing = (1L << 20),
        [Description("By GPS Accuracy")]
        ByGPSAccuracy = (1L << 21),
        [Description("By Task Location")]
        ByTaskLocation = (1L << 22)
    }

    [Flags]
    public enum eRenderingFlags5
    {
        None = 0,
        SelectFromMapOfflineCities = 0x00000001,
        //not supported added on 13-03-2017
        ShowAsRatingBar = 0x00000002,

        IsMapReadOnly = 0x00000004,


        //Update on 05-01-2015
        RenderAsSlider = 0x00000008,                      
        //UI Flags
        HideMinimumTimeCountdownBanner = 0x00000010,      
        ShowForwardButtonBeforeMinimumTimeHasElapsed = 0x00000020,

        
        /// <summary>Feb-2018</summary>
        IgnoreTransparentRegions = 0x00000040,

        //Update Mar-2018
        IgnoreClicksOnImages = 0x00000080,

        //Update on 02-12-2018, Text Highlighting
        RenderAsTextHighlighting = 0x00000100,
        TextHighlightingUnderlineVisible = 0x00000200,
        TextHighlightingHighlightHidden = 0x00000400,

        //Update Apr-2019
        AutoCompleteModeStartsWith = 0x00000800,

        //added v4.1.18 to allow per question enhanced alignment independant of the survey default settings (OverrideSurveyUseAdvancedAnswerTopicAlignment)
        DoNotOverrideSurveyUseAdvancedAnswerTopicAlignment = 0x00001000,

        //added v4.1.18
        DoNotEnforceHtmlForMixedAnswersAndTopics = 0x00002000,
        DoNotOverrideSurveyEnforceHtmlForMixedAnswersAndTopics = 0x00004000,

        //added v4.1.30
        PaintOnImageShowZoomControl = 0x00008000,


        //added v4.1.30.001 - replicating CAWI tags to the windows client design page - extended screen
        ExtendScreenEnable = 0x00010000,
        OverrideSurveyExtendScreenEnable = 0x00020000,
        ExtendScreenShowQuestionText = 0x00040000,
        OverrideSurveyExtendScreenShowQuestionText = 0x00080000,
        ExtendScreenShowAnswerImages = 0x00100000,
        OverrideSurveyExtendScreenShowAnswerImages = 0x00200000,
        ExtendScreenShowTopics = 0x00400000,
        OverrideSurveyExtendScreenShowTopics = 0x00800000,
        ExtendScreenShowAnswers = 0x01000000,
        OverrideSurveyExtendScreenShowAnswers = 0x02000000,
        ExtendScreenShowAttachments = 0x04000000,
        OverrideSurveyExtendScreenShowAttachments = 0x08000000,
        OverrideSurveyExtendScreenAnswerColumnCount = 0x10000000,
        OverrideSurveyExtendScreenTopicColumnCount = 0x20000000,
        ExtendScreenShowAnswersSummary = 0x40000000 //1073741824

    };

    [Flags]
    public enum eRenderingFlags6 : long
    {
        None = 0x0L,
        ExtendScreenShowTopicImages = 0x00000001L,
        OverrideSurveyExtendScreenShowTopicImages = 0x00000002L,

        //Added 17-01-2020 BFC [163] - New properties to control Grid question rendering in advanced displays
        //new UI flags for grid question rendering in an advanced display   
        //if this flag is ON - we command not to render the grid column header text
        //e.g. no RedColumns/BlueColumns/GreenColumns, just the colors
        DoNotShowGridHeader = 0x00000004,

        OverrideSurveyExtendScreenShowAnswersSummary = 0x00000008,
        //hide topic headers (as the value displayed in the titles of topics.)
        DoNotShowTopicHeaders =    0x00000010,

        //26-03-2020
        //Update [72] - Support a new mode for position on image question - unordered
        PositionTopicsOnImageUnorderedMode = 0x00000020,

        //added V4.1.36 19-08-2020
        ExtendScreenAnswersAboveTopics = 0x00000040,
        OverrideSurveyExtendScreenAnswersAboveTopics = 0x00000080,

        //added V4.1.38 15-10-2020
        ShowHeadersFlat = 0x00000100,
        //added V4.1.38 15-10-2020
        ShowRightStatementAligned = 0x00000200,
        //added V4.1.38 15-10-2020
        RenderAsHighlightBorder = 0x00000400,

        //added V4.1.38 16-10-2020 Silent Capture
        SilentCaptureResult = 0x00000800,

        //added V4.1.38 28-10-2020 Attachmnet Header/H2 - Support a new mode for containing attachment width 
        HeaderAttachmentFullWidth = 0x00001000,

        //added 16-02-2021
        HeaderImageAttachAutoAdvanceOnClick = 0x00002000,

        //added 03-10-2021
        ForceExactColumnCount = 0x00004000,

        //added 25-05-2022
        RenderScaleAsTable = 0x00008000,

        //added 04-07-2022
        Force24HoursFormat = 0x00010000,

        //added 04-07-2022
        Force12HoursFormat = 0x00020000,

        ExtendScreenShowInstructions = 0x00040000,

        OverrideSurveyExtendScreenShowInstructions = 0x00080000,

        AllowHorizontalScrolling = 0x00100000, //1048576

        //added 13-12-2023
        UseCAWIGenericDesign = 0x00200000, //2097152

        //added 13-12-2023
        OverrideSurveyUseCAWIGenericDesign = 0x00400000, //4194304

        //added 18-12-2023
        MultimediaQuestionHideAddFromGallery = 0x00800000, //8388608

        //added 18-12-2023
        OverrideSurveyMultimediaQuestionHideAddFromGallery = 0x01000000, //16777216

        //added 03-01-2024
        ShowNumericSeparators = 0x02000000, //33554432

        //added 03-01-2024
        OverrideSurveyShowNumericSeparators = 0x04000000, //67108864

        //added 04-01-2024
        ShowTotalNumericBottom = 0x08000000, //134217728

        //added 04-01-2024
        RenderAsMaxDiff = 0x10000000, //268435456

        //added 18-01-2024
        SplitGridQuestions = 0x20000000L, //536870912

        //added 18-01-2024
        OverrideSurveySplitGridQuestions = 0x40000000L, //1073741824

        //added 01-03-2024
        CollectDocument = 0x80000000L,  //2147483648

        CollectCustom = 0x100000000L,

        //added 12-06-2024
        SetGridToMaxContainer = 0x200000000L,

        //added 12-06-2024
        OverrideSurveySetGridToMaxContainer = 0x400000000L,

        //added 30-06-2024
        SelectFromMapOfflineCitiesOnline = 0x800000000L,

        //added 20-08-2024
        RenderAsExpanded = 0x1000000000L,

        //added 20-08-2024
        RenderAsCarousel = 0x2000000000L,

        //added 23-08-2024
        GradualTopicHighlighting = 0x4000000000L,

        //added 26-09-2024
        CAWIFlipyFlip_FlipyFlip = 0x8000000000L,

        //added 26-09-2024
        CAWIFlipyFlip_Default = 0x10000000000L,

        //added 26-09-2024
        CAWIFlipyFlip_AlwaysSplit = 0x20000000000L,

        //added 26-09-2024
        CAWIFlipyFlip_NeverSplit = 0x40000000000L,

        //added 26-09-2024
        PresentTopicsHorizontally = 0x80000000000L,

        //added 27-09-2024
        ShowRegionsBorder = 0x100000000000L,

        EnforceHTMLAlways = 0x200000000000L,
        OverrideSurveyEnforceHTMLAlways = 0x400000000000L,
    }

    [Flags]
    public enum eReportFlags
    {
        None = 0,
        DoNotReportAnswer = 0x00000001,
        DoNotReportOtherSpec = 0x00000002
    }

    [Flags]
    public enum eScalesFlags
    {
        DesignerLocked = 0x00000001,
        LockAnswerAutomaticCoding = 0x00000002,
        OverrideSurveyLockAnswerAutomaticCoding = 0x00000004
    }

    public enum eScoreBonus {//updated originally on 13-11-2012
        None = 0,
        SubjectBonus = 1,
        ScoreBonus = 2,
        QuestionWeight = 3,
        ScoreWeight = 4
    }


    public enum eScorePartType : byte {
        Score = 0,
        Question = 1
    }

    [Flags]
    public enum eScoreFlags {
        None = 0x0
    }

    public enum ePropFieldType
    {
        String = 0,
        Number = 1,
        Bool = 2,
        Date = 3,
        Text = 4,
        Decimal = 5,
    }

    public enum ePropKnownType : short
    {
        Unknown = 0,
        FullAddress = 1,
        Latitude = 2,
        Longitude = 3,
        Country = 4,
        State = 5,
        City = 6,
        ZipCode = 7,
        Street = 8,
        HouseNo = 9,
        Phone = 10,
        MobilePhone = 11
    }

    public enum eQuestionType
    {
        eqtYesNo = 0,
        eqtAmerican = 1,
        eqtNumeric = 2,
        eqtFreeText = 3,
        eqtMultiSelect = 4,
        eqtRating = 5,
        eqtScale = 6,
        eqtMatrix = 7,
        eqtMultiTopics = 8,
        eqtNoQuestion = 9,
        eqtDateTime = 10,
        eqtCounters = 11,
        eqtStopper = 12,
        eqtMassiveMultiSelect = 13,
        eqtExpression = 14,
        eqtMultiText = 15,
        eqtMultiNumeric = 16,
        eqtMultimedia = 17,
        eqtMultiTopicsSelect = 18,
        eqtGPSQuestion = 19,
        eqtListSource = 20,
        //Update on 26-03-2020
        eqtPositionTopicsOnImage = 21,
        eqtMultiPositionTopicsOnImage = 22,
        eqtNumOfTypes = 23
    }

 
   public enum eQuestionAttachmentSourceType {
        Question = 0,
        Topics = 1,
        Answers = 2,
        HtmlTopics = 3,
        HtmlAnswers = 4,
        Maps = 5,
        MapsCities = 6
   }

    [Flags]
    public enum eStudioFlags1 : long
    {
        None = 0,

        ExportMSNewMode = 0x00000001,
        ExportMSAsMultiVariable = 0x00000002,
        ExportMSAsCheckedUnchecked = 0x00000004,
        ExportMSAsSingleVariable = 0x00000008
    }

    [Flags]
    public enum eMSExportProper {
        None = 0x0,
        ExportMSAsMultiVariable = 0x00000001,
        ExportMSAsCheckedUnchecked = 0x00000002,
        ExportMSAsSingleVariable = 0x00000004
    }

    [Flags]
    public enum eLogicFlags2 : int {
        DesignerLocked = 0x00000001, //2^0 = 1
        HasCodes = 0x00000002, //2^1 = 2
        DimIsLogical = 0x00000004, //2^2 = 4
        ExportAsVariable = 0x00000008, //2^3 = 8
        ExportNullAsMissing = 0x00000010, //2^4 = 16
        RandomAnswersAsCyclic = 0x00000020, //2^5 = 32
        SilentRecording = 0x00000040,//2^6 = 64
        OverrideSurveyAllowDuplicateCodingsForAnswers = 0x00000080,//2^7 = 128
        AllowDuplicateCodingsForAnswers = 0x00000100,//2^8 = 256
        ExportGPSAdditionalData = 0x00000200,//2^9 = 512
        LockAnswerAutomaticCoding = 0x00000400, //2^10 = 1024
        OverrideSurveyLockAnswerAutomaticCoding = 0x00000800, //2^11 = 2048
        ExportMultipleOtherSpecify = 0x00001000, //2^12 = 4096

        SilentPhotoBackCamera = 0x00002000, //2^13 = 8192
        SilentPhotoFrontCamera = 0x00004000, //2^14 = 16384
        SilentVideoBackCamera = 0x00008000, //2^15 = 32768
        SilentVideoFrontCamera = 0x00010000, //2^16

        DimensionGridSourceIsNumeric = 0x00020000, //2^17 = 131072
        DimensionsUseAnswersMultipleScales = 0x00040000, //2^18 = 262144
        DimensionsUseAnswersNotFromScale = 0x00080000, //2^19 = 524288
        DimensionsUseTopicsMultipleScales = 0x00100000, //2^20 = 1048576
        DimensionsUseTopicsNotFromScale = 0x00200000, //2^21 = 2097152

        NotIsDefaultVariableName = 0x00400000, //2^22 = 4194304
        NotIsDefaultOtherSpecVarName = 0x00800000, //2^23 = 8388608
        NotIsDefaultShortID = 0x01000000, //2^24 = 16777216

        //new flag 14-03-2017
        ContainsPersonallyIdentifiableInformation = 0x02000000, //2^25 = 33554432
        //new flag 04-06-2017
        IgnoreFlagByQuestionTakingTooLong = 0x04000000, //2^26 = 67108864

        //new flag 18-10-2018
        GDPRConsent = 0x08000000, //2^27 = 134217728

        //new flag 18-10-2018
        GDPRUniqueIdentityKey = 0x10000000, //2^28 = 268435456

        //new flag 11-09-2019
        SupportsDynamicRefresh = 0x20000000, //2^29 = 536870912

        //new flag 08-11-2019
        IsReadOnly = 0x40000000 //2^30 = 1073741824
   }

    [Flags]
    public enum eLogicFlags3 : long
    {
        //2^0 = 1
        SilentScreenshot = 0x00000001, 
        //V4.1 GEO QUESTION
        GeoRegionQuestion = 0x00000002 //2^1 = 2
    }
}
