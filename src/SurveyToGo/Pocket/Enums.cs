/*
 * Gathers the app-wide enums for connection state, device settings, event kinds, flow layouts, log
 * entry codes, multimedia file properties, result-upload error strings, startup mode and
 * per-subject log actions. None of them carries the Flags attribute, so each value stands for one
 * choice rather than a combination. Most members take implicit values that count up from zero in
 * declared order. eLogEntry and eSubjectLogAction set some values explicitly, which fixes where
 * their numbering starts or jumps.
 */
using System;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// Unknown is first, so it is the zero value and therefore the default of an unset field of
    /// this type.
    /// </summary>
    public enum eConnectionState
    {
        Unknown,
        Disconnected,
        Connected
    }

    public enum eDeviceSetting
    {
        SID,
        LastOnlineSyncUser,
        LastSyncedSubjectActionLogLineID,
        UniqueInstallationID
    }

    public enum eEventType
    {
        Open,
        Close,
        Progress
    }

    public enum eFlowStyle
    {
        Default,
        Switch,
        TopDown,
        LeftRight
    }

    public enum eLogEntry
    {
        /// <summary>
        /// PPCDB is pinned to -1, so PPCTRACE becomes 0 and each numbered entry's value equals its
        /// digits: PPC0001I is 1 and PPC0052E is 52.
        /// </summary>
        PPCDB = -1,
        PPCTRACE,
        PPC0001I,
        PPC0002E,
        PPC0003I,
        PPC0004E,
        PPC0005I,
        PPC0006I,
        PPC0007I,
        PPC0008E,
        PPC0009I,
        PPC0010I,
        PPC0011E,
        PPC0012I,
        PPC0013E,
        PPC0014I,
        PPC0015I,
        PPC0016E,
        PPC0017I,
        PPC0018W,
        PPC0019E,
        PPC0020E,
        PPC0021E,
        PPC0022E,
        PPC0023I,
        PPC0024I,
        PPC0025E,
        PPC0026I,
        PPC0027I,
        PPC0028E,
        PPC0029E,
        PPC0030I,
        PPC0031E,
        PPC0032I,
        PPC0033I,
        PPC0034E,
        PPC0035E,
        PPC0036E,
        PPC0037I,
        PPC0038I,
        PPC0039E,
        PPC0040E,
        PPC0041E,
        PPC0042W,
        PPC0043E,
        PPC0044E,
        PPC0045I,
        PPC0046I,
        PPC0047E,
        PPC0048I,
        PPC0049I,
        PPC0050E,
        PPC0051I,
        PPC0052E
    }

    /// <summary>
    /// Members run from 0 to 18 in declared order, so ID is 0 and IterationValue is 18. Being
    /// internal, this enum is visible only inside its own assembly.
    /// </summary>
    internal enum eMultimediaFilePropsEx
    {
        ID,
        FullPath,
        SubjectID,
        SurveyID,
        Uploaded,
        Idx,
        QuestionID,
        Name,
        Description,
        ByteTransfered,
        Flags,
        ServerID,
        Type,
        SurveyorID,
        IterationIdx,
        DeviceIndex,
        SurveyName,
        ClientAssignedID,
        IterationValue
    }

    public enum eResStringsResultsDal
    {
        err_ResultsDal_UploadResults_ServerVersion,
        err_ResultsDal_UploadResults,
        err_ResultsDal_UploadResults_with_reason
    }

    /// <summary>
    /// Normal is 0, so it is the default value of this type.
    /// </summary>
    public enum eStartupMode
    {
        Normal,
        FromSurveyLink
    }

    /// <summary>
    /// Each unnumbered member is one more than the one before, from Started at 0 to
    /// AttachmentCollectionSavedCanceled at 95. Inserting a member anywhere in that run shifts the
    /// value of every member after it.
    /// </summary>
    public enum eSubjectLogAction
    {
        Started,
        Saved,
        Stoped,
        Submitted,
        Filtered,
        Cancled,
        Continued,
        Editing,
        Exception,
        Deleted,
        Uploaded,
        MarkedAsComplete,
        AttachmentAdded,
        AttachmentRemoved,
        AttachmentHeaderUploaded,
        AttachmentDeleted,
        AttachmentDataPartSent,
        AttachmentDataComplete,
        AttachmentSaved,
        AttachmentNotSavedNotFound,
        AttachmentNotSavedTooBig,
        AttachmentDeletedByServer,
        SavedOnException,
        QuotaLimitReached,
        AttachmentSavedFailedFULL,
        TimeChanged,
        AppStarted,
        AppClosing,
        FailedSubject,
        CustomActionCalled,
        UploadFailed,
        AttachmentFileDeleted,
        IncorrectSubjectAnswerType,
        ReturnedToSurveyor,
        AttachmentCollectionSaving,
        QuotaActionChanged,
        BatteryLow,
        AttachmentSavedBackup,
        LocaleChanged,
        UploadedOffline,
        UploadOfflineFailed,
        OfflineSyncRestored,
        OfflineSyncRemoved,
        SupervisorImport,
        SyncedBySupervisor,
        UploadedBySupervisor,
        OfflineSyncAttachment,
        OfflineSyncAttachmentRestore,
        OfflineSyncAttachmentRemove,
        LoggedIn,
        SyncModeChanged,
        InProgressFixed,
        MarkedAsIncomplete,
        AttachmentRevertedToLocal,
        TaskIDCleared,
        QuotaCapture,
        QuotaCaptureFailed,
        DeleteSubjectLogicCancel,
        DeletedBecauseOfParent,
        FixSurveyorLongUserName,
        ReturnedToSurveyorSubjectAnswers,
        DBRestored,
        DBSaved,
        ErrorUploadWithEmptySurveyor,
        SurveyorIDChanged,
        SilentRecordingStart,
        SilentRecordingStop,
        DeleteSubjectFailed,
        AdminActionPerformed,
        DeviceSleep,
        DeviceWakeUp,
        DeviceShutDown,
        AutoStart,
        ConnectivityChanged,
        ConnectivityTest,
        PerformingSave,
        FreeSpaceLow,
        InitiatingSaveTask,
        InitiatingSaveTaskFail,
        CmdLineCall,
        AttachmentCollectionSaved,
        AttachmentCollectionDeleteIgnored,
        ClearingSubjectActionLog,
        QuotasFetched,
        QuotasInserted,
        QuotasReloaded,
        SyncSurveysStart,
        SyncSurveysEnd,
        SyncResultsStart,
        SyncResultsEnd,
        ServerLog,
        SoundRecorderError,
        ANRLogInfo,
        ConfigurationChanged,
        GPSInfo,
        AttachmentCollectionSavedCanceled,
        /// <summary>
        /// The task actions restart at 1000. This leaves room for 904 more implicit members after
        /// 95 before a value would collide with Task_InProgress.
        /// </summary>
        Task_InProgress = 1000,
        Task_SurveyStarted = 1001,
        Task_Completed = 1002,
        Task_MovedToUserTasks = 1003,
        Task_CommentAdded = 1004,
        Task_Canceled = 1005,
        Task_Reset = 1006,
        Task_Deleted = 1007,
        Task_SurveyStartedFailed = 1008,
        Task_SurveyContinued = 1009,
        Task_CanceledBySubject = 1010,
        Task_ClearSubjectAndStatusAfterFilter = 1011,
        Task_Synced = 1012
    }
}
