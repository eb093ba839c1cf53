namespace SurveyToGo.ServerClientEnums
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;

    #region eTransactionType

    /// <summary>
    /// Type of Vindicia transaction
    /// </summary>
    public enum eTransactionType
    {
        /// <summary>
        /// Zero is the default, so an unset transaction type reads as NOT_FOUND. The members after
        /// it are numbered in order (CHARGE = 1 up to CANCELLATION_REFUND = 8); since these are
        /// stored codes, add new members only at the end.
        /// </summary>
        NOT_FOUND = 0,
        CHARGE,
        CANCELLATION,
        RECURRING,
        SUBSCRIPTION_CHARGE_FAILURE,
        REFUND,
        CONTRACT_CHANGE,
        CANCEL_ON_RENEWAL,
        CANCELLATION_REFUND
    }

    #endregion

    #region eHistoryActionType

    /// <summary>
    /// The values are implicit, from SubscriptionCreated = 0 to SubscriptionCanceledWithRefund =
    /// 14. Inserting or reordering members renumbers every later stored history row.
    /// </summary>
    public enum eOrgSubscriptionHistoryAction
    {
        SubscriptionCreated = 0,
        SubscriptionCanceled,
        SubscriptionReCurrent,
        SubscriptionToCancel,
        SubscriptionMailSent,
        SubscriptionCancellationMailSent,
        SubscriptionCanceledAfterMailSent,
        SubscriptionChargeFailure,
        ContractChange,
        DueDateUpdated,
        RecurringAfterChargeFailure,
        ActivateInactiveSubscription,
        SubscriptionCanceledByUser,
        SubscriptionDeactivatedRecurrent,
        SubscriptionCanceledWithRefund,
    }

    public enum eUserPendingMessagesType
    {
        SendLog = 0
    }

    /// <summary>
    /// Pending is zero, so it is the absence of both bits rather than a bit of its own.
    /// HasFlag(Pending) is always true; test for Pending by comparing the whole value with 0.
    /// </summary>
    [Flags]
    public enum eUserPendingMessagesState
    {
        Pending = 0,
        Read = 1,
        /// <summary>
        /// Read and HandledByCRM are independent bits, so a message can carry both (value 3).
        /// </summary>
        HandledByCRM = 2
    }

    /// <summary>
    /// The values are implicit, from ProjectPipeAdded = 0 to ProjectPipeStageInstanceRemoved = 12.
    /// Append new actions at the end so stored codes keep their meaning.
    /// </summary>
    public enum eProjectPipeHistoryAction
    {
        ProjectPipeAdded = 0,
        ProjectPipeChanged,
        ProjectPipeRemoved,
        ProjectPipeStageAdded,
        ProjectPipeStageChanged,
        ProjectPipeStageRemoved,
        ProjectAssigned,
        ProjectUnassigned,
        ProjectAssignedChanged,
        ProjectCurrentStageChanged,
        ProjectPipeStageInstanceAdded,
        ProjectPipeStageInstanceChanged,
        ProjectPipeStageInstanceRemoved
    }

    #endregion eHistoryActionType

    #region eSecuriyRolesHistoryActionType

    public enum eSecurityRolesHistoryAction
    {
        Add = 0,
        Update = 1,
        Remove = 2
    }

    public enum eSecurityRolesAssignmentsHistoryAction
    {
        Assigned = 0,
        Unassigned = 1,
        RoleDeleted = 2,
        ItemDeleted = 3,
        UserDeleted = 4,
        GroupDeleted = 5
    }

    #endregion eSecuriyRolesHistoryActionType

    #region eServerOrgSubscriptionsEnums

    /// <summary>
    /// Vindicia Subscription status
    /// </summary>
    public enum eSubscriptionStatus
    {
        /// <summary>
        /// Description texts are shared by several statuses: "Canceled" covers ToCancel,
        /// CancelMailSent and ToCancelAfterMailSent. Mapping a displayed text back to a status is
        /// therefore ambiguous.
        /// </summary>
        [Description("Pending processing")]
        New = 0,
        Active = 1, //recurring
        Inactive = 2, // non-recurring inactive
        [Description("Canceled")]
        ToCancel = 3, //recurring till end period
        /// <summary>
        /// MailSent is shown to users as "Active" even though its comment relates it to
        /// cancellation at the end of the period.
        /// </summary>
        [Description("Active")]
        MailSent = 4, //to cancel end period
        [Description("Canceled")]
        CancelMailSent = 5, //canceled end period with mail
        [Description("Canceled")]
        ToCancelAfterMailSent = 6, //cancel request for end of period with mail already sent - in such case - just cancel at once
        [Description("Payment failed, please check")]
        ChargeFailure = 7, // set by AccountUpdater when credit card expired and found new
        /// <summary>
        /// The three invoice statuses (8 to 10) follow a separate cancellation path from the
        /// card-based statuses above.
        /// </summary>
        CancelDateSetInvoice = 8, // Subscription bought with Invoice Only, cancel date was set 30 days after current date
        ToCancelInvoice = 9, // Subscription bought with Invoice Only, trying to cancel (MAX( sub_start_date , now ) + 30 days ) 
        CancelMailSentInvoice = 10, // Sent a mail with reminder about cancellation after 30 days

    };

    /// <summary>
    /// User friendly status
    /// </summary>
    public enum eOrgSubscriptionsUserStatus
    {
        None = 0,
        /// <summary>
        /// Values are implicit: None = 0, PendingCancelation = 1, Canceled = 2.
        /// </summary>
        [Description("Pending Cancellation")]
        PendingCancelation,
        Canceled
    }

    #endregion

    #region Security Roles

    /// <summary>
    /// Each default role is a single bit, so a role value can combine several of them. CustomRole =
    /// 1 sets a role apart from the built-in ones.
    /// </summary>
    [Flags]
    public enum eSecurityRolesFlags
    {
        None = 0,
        CustomRole = 1,
        [Description("Project Manager")]
        DefaultProjectManager = 2,
        [Description("Scripter")]
        DefaultScripter = 4,
        [Description("Fieldwork Manager")]
        DefaultFieldworkManager = 8,
        [Description("Data Processing")]
        DefaultDataProcessing = 16,
        [Description("Quality Control")]
        DefaultQualityControl = 32,
        [Description("Project Admin")]
        DefaultProjectAdmin = 64,
        [Description("Organization Administrator")]
        DefaultOrgAdmin = 128,
        /// <summary>
        /// The project and organization variants share display texts ("Fieldwork Manager", "Quality
        /// Control", "Scripter"). A description alone does not identify the role's scope.
        /// </summary>
        [Description("Fieldwork Manager")]
        DefaultOrgFieldworkManager = 256,
        [Description("Organization Security Admin")]
        DefaultOrgSecurityAdmin = 512,
        [Description("Quality Control")]
        DefaultOrgQualityControl = 1024,
        [Description("Scripter")]
        DefaultOrgScripter = 2048,
    }


    public enum eSecurityRolesType
    {
        Organization = 0,
        Project = 1,
        Survey = 2,
        Report = 3
    }

    /// <summary>
    /// Full = 3 has the same number as Read | Write, but this enum is not marked [Flags]. Treat the
    /// values as ordered levels rather than combinable bits.
    /// </summary>
    public enum eSecurityRolesRights
    {
        None = 0,
        Read = 1,
        Write = 2,
        Full = 3
    }

    /// <summary>
    /// The enum is backed by long, leaving room for sections beyond bit 31.
    /// </summary>
    [Flags]
    public enum eSecurityRolesSectionsOrg : long
    {
        /// <summary>
        /// None = -1 sets every bit of the long, so a bitwise test against None matches every
        /// section. Any = 0 is the empty set.
        /// </summary>
        None = -1, // Abort!
        Any = 0,
        GpsTrackingShowLatest = 0x0001,
        GpsTrackingShowRoute = 0x0002,
        AdditionalDataLists = 0x0004,
        LibraryOrganizationScripts = 0x0008,
        Operations = 0x0010,
        StudioUsersAndGroups = 0x0020,
        Security = 0x0040,
        SurveyToGoAccount = 0x0080,
        CustomersAndProjects = 0x0100,
        Tasks = 0x0200,
        Locations = 0x0400,
        Payments = 0x0800,
        SurveyorUsersAndGroups = 0x1000,
        SupervisorUsersAndGroups = 0x2000,
        ProjectPipeManagement = 0x4000,
        Dashboards = 0x8000,
        VersionManagement = 0x10000,
        SurveyorSupport = 0x20000,
        UserBulkDelete = 0x40000,
        LibraryRenderingPackages = 0x80000,
        LibraryLanguages = 0x100000,
        CAWIThemes = 0x200000,
        SurveyToGoAccountAttachmentsPII = 0x400000,
        ArchivedSurveysManagement = 0x800000,
    };

    [Flags]
    public enum eSecurityRolesSectionsProjects : long
    {
        /// <summary>
        /// As in the organization sections, None = -1 has all bits set and Any = 0 has none.
        /// </summary>
        None = -1, // Abort!
        Any = 0,
        Operations = 0x0001,
        Survey = 0x0002,
        Surveyors = 0x0004,
        CollectedData = 0x0008,
        Quotas = 0x0010,
        Tabulation = 0x0020, //unused
        Assignments = 0x0040,
        CollectedAttachments = 0x0080,
        Dashboards = 0x0100,
        Rounds = 0x0200,
        Security = 0x0400,
        SubjectAssignments = 0x0800,
        AdTrack = 0x1000,
        OperationsReviewAttachments = 0x2000,
        GpsTrackingShowLatest = 0x4000,
        GpsTrackingShowRoute = 0x8000,
        ProjectPipeStageManagement = 0x10000,
        OperationsReviewInterviewData = 0x20000,
        OperationsReviewInterviewStatus = 0x40000,
        OperationsReviewQualityControlTab = 0x80000,
        OperationsReviewQualityControlTabRestricted = 0x100000,
        OperationsDownloadAttachments = 0x200000, // Might be not used, use 'OperationsReviewAttachments' instead
        OperationsReviewInterviewDataPII = 0x400000,
        CollectedDataPII = 0x800000,
        CAWIParticipants = 0x1000000,
        CAWISettings = 0x2000000,
        SurveyMode = 0x4000000,
        DashboardsPII = 0x8000000,
        ManageTranslations = 0x10000000,
        CAWIIncompletes = 0x20000000,
        ManagePasscodes = 0x40000000,
        /// <summary>
        /// ReviewSurveyTexts is bit 31. Members from here on fit only because the enum is backed by
        /// long; under an int base they would not compile.
        /// </summary>
        ReviewSurveyTexts = 0x80000000,
        /// <summary>
        /// Bit 32 and above; values from here on cannot pass through an int without losing bits.
        /// </summary>
        DashboardsSubjectsProgressReport = 0x100000000,
        CAWIThemes = 0x200000000,
        AttachmentsPII = 0x400000000,
        ArchivedSurveysManagement = 0x800000000
    };

    #endregion

    #region eProfileType

    /// <summary>
    /// Profile file type
    /// </summary>
    public enum eProfileType
    {
        /// <summary>
        /// All = 0 is the default value and means every profile type.
        /// </summary>
        All = 0, // include all profiles
        General = 1,
        ReportsSiteProject = 2,
        PDAAppProject = 3,
        GeneralProject = 4,
        GeneralReport = 5,
        Survey = 6,
        StatsSite = 7,
        StatsSiteSurvey = 8,
        ReportsSite = 9,
        ReportsSiteReport = 10,
        DCMCGeneralSettings = 11, // defined in DCMCGeneralSettings.cs
        PCSurveyorSettings = 12,  // defined in DCMCGeneralSettings.cs

        OrgCodeLibrary = 13,    // defined in DCMCCodeLibrary
        GlobalCodeLibrary = 14,  // defined in DCMCCodeLibrary

        DesignerSettings = 15,  // defined in DesignerOptions.cs
        AndroidSurveyorSettings = 16,  // defined in AndroidOptions.cs
        KPISettings = 17,
        OrgLanguages = 18,
        /// <summary>
        /// MauiSurveyorSettings = 19 exists here but has no counterpart in eUserProfileType.
        /// Casting 19 to that enum yields an unnamed value.
        /// </summary>
        MauiSurveyorSettings = 19, // defined in DCMCGeneralSettings.cs

        /// <summary>
        /// External = 150 sits apart from the sequential range and is excluded from the combined
        /// result set, as its comment states.
        /// </summary>
        External = 150, // This is a generic profile scope (currently used for standard codes) and it isn't part of the union all resultset

        /// <summary>
        /// None = 99999 is far outside the real range, so it cannot collide with a future
        /// sequential profile type.
        /// </summary>
        None = 99999
    }; // eProfileType

    #endregion eProfileType

    #region eImportPackageParts

    public enum eImportPackageParts
    {
        Attachments = 0,
    }; // eImportPackageParts

    #endregion eImportPackageParts

    #region eNotifiedFilterFlags

    /// <summary>
    /// Notified status filter
    /// </summary>
    [Flags]
    public enum eNotifiedFilterFlags
    {
        None = 0,
        /// <summary>
        /// With Excludes clear the filter includes the listed items; setting the bit inverts its
        /// meaning.
        /// </summary>
        Excludes = 0x1, // if absent - includes
        Manual = 0x2,
        All = 0x4
    };

    #endregion eNotifiedFilterFlags

    #region eNotifyGroupType

    /// <summary>
    /// Alert Message Group flags Enum
    /// </summary>
    public enum eNotifyGroupType
    {
        /// <summary>
        /// Values are implicit: None = 0 (user groups) through FullQuota = 4. Append only, since
        /// these are stored codes.
        /// </summary>
        None, // user groups
        InterviewBalanceAndStorage, // default group
        Invoices,
        ITAndSolutionAlerts,
        FullQuota
    };

    #endregion eNotifyGroupType

    #region eNotifyMethod

    /// <summary>
    /// Notification delivery method
    /// </summary>
    public enum eNotifyMethod
    {
        Mail = 0,
        SMS = 1,
        /// <summary>
        /// SMSConnector carries the description "SMS", the same text a caller might show for SMS =
        /// 1. A display text does not tell the two apart.
        /// </summary>
        [Description("SMS")]
        SMSConnector = 2
    };

    #endregion eNotifyMethod

    #region eManualEntryFilterableProps

    /// <summary>
    /// Server filterable properties
    /// </summary>
    public enum eManualEntryFilterableProps
    {
        /// <summary>
        /// Email = 1 and Phone = 2 are implicit; keep the order, because callers pass these numbers
        /// to the server.
        /// </summary>
        Name = 0, //varchar(50)
        Email, //varchar(MAX_ME_ADDRESS_LEN)
        Phone //varchar(MAX_ME_NB_LEN)

    }; // eManualEntryFilterableProps

    #endregion eManualEntryFilterableProps

    #region eSAState

    /// <summary>
    /// Subject answers state
    /// </summary>
    public enum eSAState
    {
        /// <summary>
        /// Values are implicit, from Legacy = 0 to DataInAmazonDeleted = 3.
        /// </summary>
        Legacy = 0, // use the subject answers as they are
        DataInAmazon, // Use the data that is stored in Amazon
        Building, // 'Amazon building' flag
        DataInAmazonDeleted, // Data that was in amazon but deleted

    };

    #endregion eSAState

    #region eExtraColNames

    /// <summary>
    /// Universal extra column names used by various stored procedures. Whithin approperiate stored procedures they returned as NULLs
    /// </summary>
    public enum eExtraColNames
    {
        /// <summary>
        /// Members are numbered in order from STG_Ticket = 0 to STG_SMSNotifys = 30. Append new
        /// columns at the end so existing numbers stay fixed.
        /// </summary>
        STG_Ticket = 0,
        STG_Assigned,
        STG_Notifys,
        STG_Date,
        STG_Status,
        STG_MailOpen, //MailReports
        MailNotifSuccess,
        MailNotifError,
        Users_OrgName, // For security purposes, calling SP can request organization name
        Users_UserName, // For security purposes, calling SP can request user name
        Users_HashedPassword, // Used by user settings
        Users_OrgID,
        Users_UserID,
        Users_OrgPropsFlags,
        Users_OrgPropsRights,
        Users_OrgMaxFileSize,
        Users_ExtRefID, // Reference ID for security/login purposes
        Users_OrgPropsPassword,
        Users_OrgPropsLoginAttemptsCount,
        Users_HashedPasswordAlt,
        Users_UserType, // eUserType
        Users_FirstName,
        Users_LastName,
        Users_IsCachedUser,
        Users_OrgPropsFlags2,
        Users_ServerFeatureVersion,
        Users_IgnoreFakeGPSList,
        STG_SubjectID, // Subject ID
        STG_ExpirationDate, // Quota expiration date
        STG_ExtraProps, // Could be used for special cases to store some custom information
        STG_SMSNotifys,
        IsPasswordSetByUser // client-side Users cache: the user set the cached password himself
    }; // eExtraColNames

    #endregion eExtraColName

    #region eUserFlags

    /// <summary>
    /// User flags
    /// </summary>
    [Flags]
    public enum eUserFlags
    {
        /// <summary>
        /// Each member is a single bit, so a user can carry several flags at once.
        /// </summary>
        None = 0,

        MustChangePasword = 0x1,
        HasPendingMessage = 0x2,
        IsSecretUser = 0x4,
        IsSuperUser = 0x8,         // Full system access
        IsOrganizationAdmin = 0x10,  // Superuser within a certain organization
        IsDomainAdmin = 0x20,
        IsOrganizationAdminReadOnly = 0x40,
        IsPasscodeUser = 0x80,
        PreventStudioAccess = 0x100, // Useful for surveyors that work with other tools/API, but can't log in PC/Android Studio
        /// <summary>
        /// The SSOLogin_Not* bits (0x200 to 0x4000) are per their comments used as server response
        /// codes on a failed login. They pair with the eOrgFlags2.SSOLogin_* settings.
        /// </summary>
        SSOLogin_NotSSO = 0x200, // Used when surveyor uses SSO and login fails. This is the server response code.
        SSOLogin_NotLegacy = 0x400, // Used when surveyor uses old account login and login fails. This is the server response code.
        SSOLogin_NotStudio = 0x800, // Used when surveyor uses Studio and login fails. This is the server response code.
        SSOLogin_NotApps = 0x1000, // Used when surveyor uses Apps and login fails. This is the server response code.
        SSOLogin_NotInsights = 0x2000, // Used when surveyor uses Insights and login fails. This is the server response code.
        SSOLogin_NotAPI = 0x4000 // Used when surveyor uses API and login fails. This is the server response code.
    };

    #endregion eUserFlags

    #region eImageRotation

    public enum eImageRotation
    {
        /// <summary>
        /// NotSet = 0 is distinct from RotateNoneFlipNone = 1. A default value therefore means "no
        /// rotation recorded", not "no rotation".
        /// </summary>
        NotSet = 0,
        RotateNoneFlipNone = 1,
        Rotate90FlipNone,
        Rotate180FlipNone,
        Rotate270FlipNone
    }; // eImageRotation

    #endregion eImageRotation

    #region eSubjectLockState

    /// <summary>
    /// Subject locking state
    /// </summary>
    public enum eSubjectLockState
    {
        /// <summary>
        /// Only Unlocked is zero; every other state is a lock reason numbered implicitly from 1 to
        /// 7.
        /// </summary>
        Unlocked = 0, // Subject is unlocked
        SbjAnswerArchive,
        SbjAnswerUpdate,
        ServerSubjectUpdate,
        ReadingAnswers,
        WebResultInProgress,
        WebResultsAnswerUpdate,
        WebResultsReadingAnswers
    }; // eSubjectLockState

    #endregion eSubjectLockState

    #region eFolderType

    /// <summary>
    /// Folder types
    /// </summary>
    public enum eFolderType
    {
        Surveys = 0,
        SubjectStores = 1
    }; // eFolderType

    #endregion eFolderType

    #region eFolderItemType

    /// <summary>
    /// Folders list items types
    /// </summary>
    public enum eFolderItemType
    {
        /// <summary>
        /// None = -1 keeps the default value 0 meaning Survey. A zero-initialized item type is
        /// therefore a survey, not "none".
        /// </summary>
        None = -1,
        Survey = 0,
        Attachment,
        External,
        SubjectStore,
    }; // eFolderItemType

    #endregion eFolderItemType

    #region eSubjectState

    /// <summary>
    /// Subject state
    /// </summary>
    public enum eSubjectState
    {
        /// <summary>
        /// Unknown = -1 lies outside the stored range. The default value 0 is New.
        /// </summary>
        Unknown = -1,
        New = 0,
        InProcess = 1,
        Processed = 2,
        Removed = 3,
        /// <summary>
        /// States 4 to 6 are successive archiving steps for a subject.
        /// </summary>
        Archiving_locked = 4,
        Archiving_ziped = 5,
        Archiving_archived = 6
    }; // eSubjectState

    #endregion eSubjectState

    #region eSubjectArchiveState

    /// <summary>
    /// Subject archive state
    /// </summary>
    public enum eSubjectArchiveState
    {
        Legacy = 0,
        FullData = 1,
        Failed = 2,
        AnswersStart = 3,
        AnswersArchived = 4
    }; // eSubjectArchiveState

    #endregion eSubjectArchiveState

    #region eSubjectAnswersReadFlags

    /// <summary>
    /// Flags to further specify the return of Subject anwers
    /// </summary>
    [Flags]
    public enum eSubjectAnswersReadFlags
    {
        None = 0,
        UseHTTPS = 0x1, // Use HTTP for Amazon S3 links
        WithNoLock = 0x2, // Force SQL RecordSet to use NoLock to avoid hang/"Transaction (Process ID...) was deadlocked" errors
    }

    #endregion eSubjectAnswersReadFlags

    #region eSubjectAnswersReadType

    /// <summary>
    /// Return type of the subject anwers
    /// </summary>
    public enum eSubjectAnswersReadType
    {
        /// <summary>
        /// The four modes are mutually exclusive values, not flags.
        /// </summary>
        S3OrRedirect = 0, // Return an Amazon S3 link, if not redirect the user to another URL and return subject answers
        S3OrDirect = 1, // Return an Amazon S3 link, if not return the subject answers directly
        LocalRedirect = 2, // Don't Return Amazon S3 link, redirect the user to another URL and return subject answers
        DirectXML = 3 // Return the subject answers directly within the HTML
    }; // eSubjectAnswersReadType

    #endregion eSubjectAnswersReadType

    #region eStdUserRights

    /// <summary>
    /// User rights
    /// </summary>
    [Flags]
    public enum eStdUserRights
    {
        /// <summary>
        /// Bits 0x10 to 0x80 and 0x200 are not assigned in this enum.
        /// </summary>
        esurNone = 0,
        esurManageRights = 0x1,
        esurManageUsers = 0x2,
        esurManageFolders = 0x4,
        esurCreateSurvey = 0x8,

        esurManageSubjStores = 0x100,
        esurExternalAuth = 0x400,
        esurAssign = 0x800,
        esurNotify = 0x1000,
        esurSamples = 0x2000,

        esurExt1 = 0x4000,
        esurExt2 = 0x8000,
        esurExt3 = 0x10000,
        esurExt4 = 0x20000,

        esurExt5 = 0x40000,
        esurCust1 = 0x80000,
        esurCust2 = 0x100000,

        esurCanManagePayements = 0x200000,
        esurCanViewPaymentData = 0x400000,
        esurCanChangePaymentData = 0x800000,

        esurCanManageOrgs = 0x1000000,
        esurCanBuy = 0x2000000,  // User can buy bamdwidth, new organizations etc
        esurDoNotAllowResultExport = 0x4000000,
        /// <summary>
        /// esurLast = 0x8000000 marks the end of the grantable rights. eNonGrantStdUserRights
        /// starts at this same bit.
        /// </summary>
        esurLast = 0x8000000
    };

    /// <summary>
    /// Non grantable user specific rights
    /// </summary>
    public enum eNonGrantStdUserRights
    {
        esurCreateOrgs = 0x8000000, //!<  User can create new organization within organization tree
        engsurDisRegardOrganization = 0x10000000, //!< User can use tables without checking organizations
        engsurDisRegardAll = 0x20000000, //!< User can use any table or server table by name without any organization check
        engsurDontAudit = 0x40000000 //!< User can turn off audit
    }; // eNonGrantStdUserRights

    #endregion eStdUserRights

    #region eStdOrgRights

    /// <summary>
    /// Organization rights
    /// </summary>
    [Flags]
    public enum eStdOrgRights
    {
        None = 0,
        CanBuyOwn = 0x1,        // Organization can buy own bandwidth/form/organizations
        CanCreateOrgs = 0x2,        // Organization can create more organization under it
        CanManageOrgs = 0x4,        // Admin Organization, organization is admin
        CanUseNoBrandedPCClient = 0x8,  // Organization can use no branding on PC client
        CanUseNoBrandedPocketClient = 0x10, // Organization can use no branding on Android formerly(pocket) client
        CanUseHTTPS = 0x20, // Organization wants to use encrypted data instead of HTTP
        DonotBillForFiltered = 0x40, // Do not bill for filtered surveys
        /// <summary>
        /// Per its comment, this right gates setting the enhanced-security server flag for the
        /// portal client.
        /// </summary>
        CanUseEnhancedClientSecurity = 0x80, // eServerFlags2.EnhancedSecurity can't be set for portal client if organization wasn't granted this right
        CanManageVersions = 0x100, // Organization/user can manage versions on Portal.
    }; // eStdOrgRights

    #endregion eStdOrgRights

    #region eOrgFlags

    /// <summary>
    /// Flags per Organization item
    /// </summary>
    [Flags]
    public enum eOrgFlags
    {
        /// <summary>
        /// This enum is int-backed and its highest member is bit 30 (0x40000000). Bit 31 cannot be
        /// declared as a positive int literal, which is why further organization flags live in
        /// eOrgFlags2.
        /// </summary>
        None = 0,
        NoPocketBranding = 0x1, // On Android survetyors
        NoPCBranding = 0x2,    // On PC (deprecated) surveyors
        NoSimpleProjects = 0x4,    // Does not use simple projects (no longer used)
        FullProjects = 0x8,    // Does use full projects
        SurveyorNodeTestProdMode = 0x10,   //Organization-Wide preference to display "Test Projects" for login to Studio
        SupportFolderView = 0x20, // Organization can view their folders via support
        ClientGoesToTasks = 0x40, // At the login page - app will display Tasks, instead of collected data
        ClientHideTasks = 0x80, // At the login page - app will display Collected data by default 
        DoNotAskPDAUpgrade = 0x100, // Do not ask user to upgrade their app
        DoNotCheckServerConnectivity = 0x200, // Do not connectivity tests
        ClientUseHTTPS = 0x400, // Client part will use HTTPS
        DoNotCreateFullTemplate = 0x800, // Server will not create full template
        DoNotLimitTransactionTime = 0x1000, // Server would not limit how long does it take to upload data
        QuotasIgnoreCanceled = 0x2000, // Server would not count cancelled surveys while returning number of remaining surveys
        SurveyorsCannotLoginToStudio = 0x4000, // 'Desktop Studio' - client will be blocked from login
        IgnoreQAResp = 0x8000, // Don't check for QA responsibility (Data processing role) when working with subjects
        EnforceSubjectStateFilter = 0x10000, // Enforce locations filter and denying any change to subjects that are locked or restricted from current user
        UseAmazonStorage = 0x20000, // Use Amazon storage for attachments
        SurveyorsCannotEditOptions = 0x40000, // Surveyors cannot edit Options in Studio
        AllowUploadResultsFromOtherSurveyors = 0x80000, // Allow uploading results having another surveyor ID signed to a task
        LockUserOnTooManyLoginAttempts = 0x100000, // Lock user, if there were too many failed login attempts
        UseAlternativeEncryption = 0x200000, // Use this flag if we want to encrypt data via Mobile Products/Password with AES or any other algorithms instead of existing if needed. 

        UseSecurityRoles = 0x400000, // New security roles/groups model - Organization part. Additional flag ORGINFO.Flags1->eOrgSecurityRolesFlags.Enabled should be set to 1 if Organization must use this feature.

        EnableAndroidProfiles = 0x800000, // Enable Android profiles.
        HideNodesForWhichUserDoesntHaveAccessTo = 0x1000000,
        /// <summary>
        /// This flag and eOrgFlags2.NeverRedirectSubjectAnswersStudio are related; per the
        /// comments, this one takes precedence.
        /// </summary>
        ServeSubjectAnswersAsDirectXMLStudio = 0x2000000, // Serve subject answers as direct XML via Studio. Overrides bit-wise flag eOrgFlags2.ServeSubjectAnswersAsDirectXMLStudio
        NeverRedirectAttachments = 0x4000000, // Never redirect attachments to other URL (temporarily either serves attachment as is or within the request)
        EnableSyncToSupervisor = 0x8000000, // Enable Sync to Supervisor
        StudioUserEmailMandatory = 0x10000000, // Require email field completed for Studio Users
        DoNotAutoCloseUnusedSurveys = 0x20000000, // Don't close pending surveys in Admin Insights if last interview wasn't recorded longer than 5 months ago.
        DoNotAllowExternalSurveyAttachments = 0x40000000, // Exclude attachments that are external links from allowedExternalSurveyAttachments
    }; // eOrgFlags

    /// <summary>
    /// DCMC
    /// Organization monitor flags
    /// </summary>
    [Flags]
    public enum eOrgFlags2 : Int64
    {
        /// <summary>
        /// eOrgFlags2 is backed by Int64, so members at bit 31 and above fit.
        /// </summary>
        None = 0,
        IgnoreSubjectStatusFilterViewing = 0x0001,
        FixCorruptedAudioResultAttachments = 0x0002, // Some audio attachments weren't zipped properly and therfore downloaded as zip files and not mpeg
                                                     // that flag activates the code that checks if the result audio attachment is invalid abd tries to find the original address
        IgnoreQARespForTasks = 0x0004, // IgnoreQAResp flag is fails silently for Tasks. That is why have added a new bit-wise flag to deal with this scenario. 
        NeverRedirectSrvAttachments = 0x0008,
        IgnoreSubjectStatusFilterModifing = 0x0010, // Ignore subject status and allow modifying operations even if user has subject filters
        IgnoreSubjectStatusFilterViewingQA = 0x0020, // New flags since `IgnoreSubjectStatusFilterViewing` by itself supports more than two values and impacts everyone, not only QA users.
        IgnoreSubjectStatusFilterModifingQA = 0x0040, // New flags since `IgnoreSubjectStatusFilterModifing` by itself supports more than two values and impacts everyone, not only QA users.
        NeverRedirectSubjectAnswersStudio = 0x0080, // Never redirect subject anwers to other URL (temporarily either serves them AS IS or within the request). Overriden by bit-wise flag eOrgFlags.ServeSubjectAnswersAsDirectXMLStudio
        AllowBuddyGroups = 0x0100, // Allow users to create and/or edit 'Buddy Groups'
        ClientLoginRestrictions = 0x0200,  // Clien might be restricted or not to log in using specific login IDs (supportd when the client is AndroidSurveyor, Fiedlwork Manager, MAUI Surveyor Modos iOS or Web Surveyors).
        /// <summary>
        /// ClientLoginRestrictionsIsBlacklist, DoNotClientLoginRestrictionsBlockUnknown and
        /// ClientLoginRestrictionsIsGraylist are only meaningful when ClientLoginRestrictions
        /// (0x200) is set.
        /// </summary>
        ClientLoginRestrictionsIsBlacklist = 0x0400, // Specify if login IDs in the restriction table are restricted     #ifdef(ClientLoginRestrictions)
        DoNotClientLoginRestrictionsBlockUnknown = 0x0800, // Block by default any login ID not in the restriction table (supported for AndroidSurveyor, MAUI Surveyor iOS and Fieldwork Manager)                  #ifdef(ClientLoginRestrictions)
        ServeSubjectAnswersAsDirectXMLClients = 0x1000, // Serve subject answers via S3 or plain link (allow HTTPS). 
        NeverRedirectSubjectAnswersClients = 0x2000,
        IgnoreSubjectStatusFilterBlockModifing = 0x4000, //Edit locations even if subject status is set to blocked, such as 'modify' or 'no response'
        AllowReturnToSurveyorForFilteredSubjects = 0x8000, // Allow Admin Operations > CAWI Participants reset, this can be used for trial
        EnableFieldworkManagement = 0x10000, // Enables Fieldwork Management Web Application

        /* 
            The following two flags are meant for the same cause in case of nested QA Responsibilities:
            - UseNestedQAResponsibilities - the new one, use new features (see details below), data checks and validations
            - IgnoreQAResp - the old one - don't check for Q&RA at all
        */
        UseNestedQAResponsibilities = 0x20000,  /* When it's true:
                                                    1. Use user rights for 'Data Processing' and 'Quality Control'
                                                    2. Download all for one round of all surveys for Operations > QC
                                                    3. Download a single survey for Operations > QC (renamed to Operations > Interview Data)
                                                    4. Set Open state for rounds of surveys as per user QC rights (Operations > Interview Analyzer and Operations > Interview Data)
                                                    5. Add or not 'Open' button on Operations > QC table depending on user rights
                                                    6. Require additional confirmation on Operations > QC > Close if user isn't a superuser or QC manager of this survey.
                                                    7. Allow modifying rounds of surveys generated depending of user QC rights when downloading interviews in Operations > Interview Analyzer (it was set to true for all users before this flag implementation)                                                
                                                */

        DoNotExportPIIVariables = 0x40000, /* Don't export PII variables within surveys where that data is possible to export, such as Tabulation, Interview Data, etc.
                                            Note that it doesn't prevent from viewing PII data where specifically defined by PII checkers, such as Operations > Control Center, Operations > Interview Map, Operations > Status Board, etc. */

        GDPRComplience = 0x80000, /* Do not allow viewing metadata variables when PII is enabled for organization */

        AllowBlockingSurveyorsByVersion = 0x100000, // AndroidStudio can be blocked by version. 
        AllowBlockingSurveyorsByDevVersion = 0x200000, // AndroidStudio can be blocked by version. Additionally specify dev or public version in the same table.
        AllowBlockingSurveyorsByRootVersion = 0x400000, // AndroidStudio can be blocked by version. Additionally specify root product name.

        /* Since a rendering package might remove PII textual data, silent recording flags can appear among PII attachments, this flag can obfuscate their info when accessed via Storage or Operations > Result data. */
        ObfuscateSilentRecordings = 0x800000,

        IgnoreFakeGPSEnable = 0x1000000,

        ShowSilentAttachmentsCount = 0x2000000, // It toggles case-to-case attachment count display, but it returns additional info - number of silent attachments  
        BlockLoginWhenMissingSID = 0x4000000, // Block surveyors from login if settings do not contain SID and organization has quotas
        SurveyorsCannotLoginToFWM = 0x8000000, // Block surveyors from loging in to Fieldwork Manager
        LockOrganizationName = 0x10000000,  // Only SuperUsers can change Organization Name
        ClientLoginRestrictionsIsGraylist = 0x20000000, // Specify if login IDs in the restriction table are may be restricted - if not in slient, check should consider existense of a user, similar to #OrganizationUsers                            #ifdef(ClientLoginRestrictions)
        ForcePermissionsCheck = 0x40000000,  // Allow new permission dialog, and do not allow skip if flags are not set
        /// <summary>
        /// Bit 31 (0x80000000); it fits only because of the Int64 base.
        /// </summary>
        AllowOverwritingInterviewsWithOlderVersions = 0x80000000,  // Allow overwrite interviews with older application version
        SSOLogin_OnlySSO = 0x100000000, // Allow surveyors to log in via SSO only
        /// <summary>
        /// Per its comment, when neither SSOLogin_OnlySSO nor SSOLogin_SSOAndLegacy is set, OnlySSO
        /// applies. The absence of both bits therefore still means SSO only.
        /// </summary>
        SSOLogin_SSOAndLegacy = 0x200000000, // Allow surveyors to log in via both, SSO and legacy. If the specified action is missing from both flags, SSOLogin_OnlySSO is applied.
        /// <summary>
        /// SSOLogin_Studio to SSOLogin_API (bits 34 to 37) select which clients the SSO rule
        /// covers.
        /// </summary>
        SSOLogin_Studio = 0x400000000,  // Allow surveyors to log in Studio via SSO or legacy (if specified) server only
        SSOLogin_Apps = 0x800000000,  // Allow surveyors to log in C#, iOS app and Fieldwork Manager via SSO or legacy (if specified) server only
        SSOLogin_Insights = 0x1000000000, // Allow surveyors to log in Insights (login, registration, 'reset password') via SSO or legacy server  (if specified) server only
        SSOLogin_API = 0x2000000000, // Allow surveyors to log in API via SSO or legacy (if specified) server only
        /// <summary>
        /// The PermissionsSkip* bits occupy bits 38 to 42.
        /// </summary>
        PermissionsSkipCamera = 0x4000000000, // Skip requesting camera permission
        PermissionsSkipMicrophone = 0x8000000000, // Skip requesting microphone permission
        PermissionsSkipPhotosVideo = 0x10000000000, // Skip requesting photos and video permission
        PermissionsSkipMusicAudio = 0x20000000000, // Skip requesting music and audio permission
        PermissionsSkipLocation = 0x40000000000, // Skip requesting location permission
    };

    /// <summary>
    /// Organization link to the info page flags
    /// </summary>
    [Flags]
    public enum eOrgInfoURLFlags
    {
        None = 0,
        /// <summary>
        /// SetShowToUser and ShowToUser are separate bits: one requests that the flag be set, the
        /// other holds it.
        /// </summary>
        DoNotChangeURL = 0x1,  // Do not change origanal URL
        SetShowToUser = 0x2,  // Set ShowToUser flag
        ShowToUser = 0x4, // Show URL to the end user (surveyor)
    }; // eOrgInfoURLFlags

    #endregion eOrgFlags

    #region ePackageFlags

    /// <summary>
    /// Flags per organization monitor item
    /// </summary>
    [Flags]
    public enum ePackageFlags
    {
        None = 0,
        Recurring = 0x1
    };

    #endregion ePackageFlags

    #region eGroupFlags

    /// <summary>
    /// User Groups bit flags
    /// </summary>
    [Flags]
    public enum eGroupFlags
    {
        None = 0,
        BuddyGroup = 0x1, // Buddy Group (can view GPS of otehr group users)
    }; // eGroupFlags

    #endregion eGroupFlags

    #region ePackageType

    /// <summary>
    /// Values are implicit, from Simple = 0 to Insights = 5, and are referenced from the attributes
    /// in ePackageType.
    /// </summary>
    public enum eParentPackageType
    {
        Simple = 0,
        BackCompSub,
        Results,
        Storage,
        BI,
        Insights
    }

    /// <summary>
    /// Organization monitor package types
    /// </summary>
    public enum ePackageType
    {
        /// <summary>
        /// The PackageType attribute ties each package to a parent type. Several packages can share
        /// one parent: MonthlyBISubscription and YearlyBISubscription both map to BI.
        /// </summary>
        [PackageType(eParentPackageType.Simple, false, "")]
        Simple = 0,

        [PackageType(eParentPackageType.BackCompSub, false, "")]
        Subscription,

        [PackageType(eParentPackageType.Results, false, "")]
        ResultsSubscription,

        [PackageType(eParentPackageType.Storage, true, "")]
        StorageSubscription,

        [PackageType(eParentPackageType.BI, true, "")]
        MonthlyBISubscription,

        [PackageType(eParentPackageType.BI, true, "")]
        YearlyBISubscription,

        /// <summary>
        /// The two Insights packages differ only in the last attribute argument ("basic" or
        /// "professional").
        /// </summary>
        [PackageType(eParentPackageType.Insights, true, "basic")]
        STGInsightsSubscriptionBasic,

        [PackageType(eParentPackageType.Insights, true, "professional")]
        STGInsightsSubscriptionAdvanced

    }

    #endregion ePackageType

    #region eMailDispacherStatus

    /// <summary>
    /// What is the state of the report?
    /// </summary>
    public enum eMailDispacherStatus
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change stored codes.
        /// </summary>
        New = 0,				// Newly created
        InProccess = 1,		// Started proccesing
        Completed = 2,		    // Mail was sent!
        Error = 3,				// Last attempt error
    };

    #endregion eMailDispacherStatus

    #region eMailNotificationFlags

    /// <summary>
    /// Mail notification flags
    /// </summary>
    [Flags]
    public enum eMailNotificationFlags
    {
        None = 0,
        URLIsFilePaths = 0x1, // this flag tells the notification engine that the url is passed as file paths (not actual file content)
    }; // eMailNotificationFlags

    #endregion eMailNotificationFlags

    #region eNodeDesignMode

    /// <summary>
    /// Flags to tell what sub-mode is currently in the Node class - Keep around for backcompatibility 
    /// </summary>
    public enum eNodeDesignMode
    {
        /// <summary>
        /// Values are implicit, from none = 0 to delete = 3.
        /// </summary>
        none = 0,
        newNode,
        update,								// Called on selectd item
        delete
    }; // eNodeDesignMode

    #endregion eNodeDesignMode

    #region eUserGroupWS

    public enum eUserGroupWS
    {
        User = 0,
        Group = 1,
        Both = 2
    }

    /// <summary>
    /// User group type flags
    /// </summary>
    [Flags]
    public enum eUserGroupTypeWS
    {
        /// <summary>
        /// The members are not all distinct bits. Org = 0x03 equals Office | Surveyor, so
        /// HasFlag(Org) is true only when both of those bits are set.
        /// </summary>
        Office = 0x01,	            // user for pocket agent
        Surveyor = 0x02,	        // user for pc browser survey console
        Org = 0x03,	            // organization members
        Customer = 0x4,	            // search for otler customer
        /// <summary>
        /// Evaluates to 0x7, because Org adds no bit beyond Office and Surveyor.
        /// </summary>
        All = Office | Surveyor | Org | Customer, // all
        Supervisor = 0x8, // user for supervisor sync
        /// <summary>
        /// Evaluates to 0x3 | 0x8 = 0xB.
        /// </summary>
        OrgWithSupervisor = Org | Supervisor, // all + Customer
        /// <summary>
        /// Evaluates to 0xF: every defined bit.
        /// </summary>
        AllWithSupervisor = Office | Surveyor | Org | Customer | Supervisor, // all + Customer
    }; // eUserGroupTypeWS

    #endregion eUserGroupWS

    #region eUserType

    /// <summary>
    /// What type of user is this?
    /// </summary>
    public enum eUserType
    {
        /// <summary>
        /// Values are explicit, and the default value 0 is an organization user.
        /// </summary>
        Organization = 0,			// Organization SysAdmin, available on all systems
        Surveyor = 1,				// Surveyor
        Supervisor = 2,             // Supervisor
        Reports = 3,                // Users that only see stats
    }; // eUserType

    #endregion eUserType

    #region eUDFFieldType

    /// <summary>
    /// Field type flags
    /// </summary>
    public enum eUDFFieldType
    {
        Instance = 0,		// Instance defererred UDFs
        Question = 1,		// Question sequential number defererred UDFs

        // Use eSubScope:		Project-Project specific on organization/folder level
        //						Survey-Survey specific on organization/folder/survey level

        euftLast,
        euftNone = 255
    }; // eUDFFieldType

    #endregion eUDFFieldType

    #region eUDFValueType

    /// <summary>
    /// Field value type
    /// </summary>
    public enum eUDFValueType
    {
        Integer = 0,			// Integer
        ShortString = 1,		// Short neumeric (80 Characters)
        List = 2,			// List of items
        Boolean = 3,		// Boolean values
        DateTime = 4,		// Date time
        String = 5,			// Any string
        Decimal = 6,		// Decimal neumeric

        /// <summary>
        /// euvtLast is implicitly 7, one past Decimal = 6; euvtNone = 255 lies outside that range.
        /// </summary>
        euvtLast,
        euvtNone = 255
    }; // eUDFValueType

    #endregion eUDFValueType

    #region eUDFScope

    /// <summary>
    /// Scope type flags
    /// </summary>
    public enum eUDFScope
    {
        Server = 0,  // Server
        Organization = 1,  // Organization
        Folder = 2,  // Folder
        Survey = 3,  // Survey

        /// <summary>
        /// eusLast is implicitly 4, one past Survey = 3; eusNone = 255 lies outside that range.
        /// </summary>
        eusLast,
        eusNone = 255
    }; // eUDFScope

    #endregion eUDFScope

    #region eAttachmentFlags

    /// <summary>
    /// special flags
    /// </summary>
    [Flags]
    public enum eResultAttachmentFlags
    {
        None = 0,
        HideFromReports = 0x00000001,	//attachment is flagged as do not show in reports
        IsDataRemoved = 0x00000002, //it is the flag for attachments shown on the archived surveys. Since the user has removed the attachment data from the survey it isn't stored in the protocol. By storing the flag with the attachment our server application knows that the attachment is no longer available and it can show approperiately.
        IsLink = 0x00000004, //it is a flag that shows that the attachment isn't real but instead a link for externally stored attachment. That can be used when Studio user want to completly eliminate attachment from the interview data.
        IsSavedLocally = 0x00000008,
        BySystem = 0x00000010,
        IsSilentRecording = 0x00000020,
        AddedAfterCancel = 0x00000040, // Attachment has been added after survey cancellation - We want to avoid charging for added interview even if user clicks 'Back' instead of 'Cancel'
        LegacyCamera = 0x00000080, // Tells us when 'Camera' tool other if two situations:
                                   // - Attachment is optional and has been added of subtracted
                                   // - The older, one-time camera mechanism has been used (for example, a device question with a back a front camera or post hoc image)
                                   // Since the two, Media File Answer and old Camera have the same underlying server structure (attachment), we have to define which one is which. In the future bit-wise flags will be changed to the single choise options.
        CorruptRecording = 0x100, // Server has tried to download a part from S3 and stitch, but data hasn't been found. 
        /// <summary>
        /// Bits 0x4000 to 0x8000000 are not assigned. The Lorbenix flags sit apart at bits 28 to
        /// 30.
        /// </summary>
        RunningScreenshots = 0x200, // Questionnaire has Running Screenshots flag enabled
        StitchedRecording = 0x400, // Recording was stitched
        StitchedRecordingWithCorruptFile = 0x800,
        StitchedRecordingWithCorruptFileWithoutBeep = 0x1000,
        PII = 0x2000, // If the attachment contains PII

        /// <summary>
        /// The three Lorbenix bits are the highest in this int-backed enum. Bit 31 would not fit as
        /// a positive int literal.
        /// </summary>
        LorbenixEncrypted = 0x10000000, // Surveyor sent an Android specific way of Doobling
        LorbenixRandom = 0x20000000, // Surveyor couldn't smoothly double file, so the server should do it during a background process
        LorbenixDelete = 0x40000000, // Surveyor moved file to Recently Deleted Data So Doobling is unnecessary
    }; // eResultAttachmentFlags

    #endregion eAttachmentFlags

    #region eUDFFlags

    /// <summary>
    /// UDF behaviour and gui flags
    /// </summary>
    [Flags]
    public enum eUDFFlags
    {
        None = 0,
        MustFill = 0x1   // Field is mandatory for filling
    }; // eUDFFlags

    #endregion eUDFFlags

    #region eSpecialFolder

    /// <summary>
    /// Special subject store IDs
    /// </summary>
    public enum eSpeicalSubjStoreID
    {
        /// <summary>
        /// These IDs are fixed codes from 0 to 7, not flags.
        /// </summary>
        STGAnonymous = 0,  // For Anonymous surveyor, sent by surveyors
        STGFree = 1,  // For free surveyors - should be assigned to the free motor
        STGWebSurveyor = 2,
        STGAnonymousUniqueLinks = 3,		//!< Should be used for surveys that uses unique links and surveyor didn't authenticate himself. Organization must have opened a project canvas with a save results to the folder flag
        STGAnonymousUniqueLinksAccessed = 4,    //!< Should be used for surveys that uses unique links and surveyor didn't authenticate himself but unique link flag has been set to 'accessed' stated
        STGAnonymousUniqueLinksFake = 5, // Fake flag for eSurveyorAccessState.UniqueFakeAccess
        STGAnonymousUniqueCAPILink = 6,		// CAPI link that hasn't been accessed yet
        STGAnonymousUniqueCAPILinkAccessed = 7, // CAPI link that has been accessed
    }; // eSpecialFolder

    #endregion eSpecialFolder

    #region eStgStoreType

    /// <summary>
    /// Store types
    /// </summary>
    public enum eStgStoreType
    {
        Subjects = 0,		// Fully stored Subjects
        Locations = 1,		// Locations
        Sample = 2,        // Sample within a store
        CAWIParticipants = 3, //CAWI Participants
        /// <summary>
        /// Unknown = 9999 lies outside the sequential range 0 to 3.
        /// </summary>
        Unknown = 9999,
    }; // eStgStoreType

    #endregion eStgStoreType

    #region eStgStoreFlags

    [Flags]
    public enum eStgStoreFlags
    {
        None = 0,
        StoreWithLocProps = 0x00000001,	//Subjects has their particular location properties
    }; // eStgStoreFlags

    #endregion eStgStoreFlags

    #region eServerFlags

    [Flags]
    public enum eServerFlags
    {
        None = 0,
        KeepPartialQuotas = 0x00000001,	//If set - quotan calculations retrun partial res instead of None
    }; // eServerFlags

    #endregion eServerFlags

    #region eRegisterError

    /// <summary>
    /// Error type on authentication
    /// </summary>
    public enum eRegisterError
    {
        /// <summary>
        /// Error is implicitly 0, so a default or uninitialized result reads as Error rather than
        /// Success. Success is 1.
        /// </summary>
        Error,
        Success,
        MissingUserName,
        MissingPassword,
        MissingEmail,
        MissingOrgName,
        BadEmail,
        OrgNameExists,
        MailExists,
        ServerBlock
    }; // eRegisterError

    #endregion eRegisterError

    #region eReportUpdates

    /// <summary>
    /// Backed by long although only two bits are used.
    /// </summary>
    [Flags]
    public enum eReportUpdatesFlags : long
    {
        None = 0,
        Followup = 0x1,
        Retry = 0x2
    }; // eReportUpdatesFlags

    public enum eReportUpdatesItemType
    {
        Survey = 0,
        Subject = 1,
        SAData = 2
    }; // eReportUpdatesItemType

    #endregion eReportUpdates

    #region eSubjectAction

    /// <summary>
    /// What is the item, Used to assemble the undo log
    /// </summary>
    [Flags]
    public enum eSubjectAction : ulong
    {
        None = 0,
        StatusChanged = 0x0000000000000001,
        SubmitTimeChanged = 0x0000000000000002,
        TimeStampChanged = 0x0000000000000004,
        ReviewerCommentChanged = 0x0000000000000008,
        AnswerDataChanged = 0x0000000000000010,
        RoundChanged = 0x0000000000000020,
        LocationChanged = 0x0000000000000040,
        Deleted = 0x0000000000000080,
        ModeChanged = 0x0000000000000100,
        SubjectDataChanged = 0x0000000000000200,
        ExtRefChanged = 0x0000000000000400,
        ScoresChanged = 0x0000000000000800,
        QAScoreChanged = 0x0000000000001000,
        FreeScenarioName = 0x0000000000002000,
        SurveyorIDChange = 0x0000000000004000,
        InternalCommentModified = 0x0000000000008000,
        CustomAction = 0x0000000000010000, // Represents action taken from add-ons, plugins or similar applications
        QAManualCalc = 0x0000000000020000, // QA Score has been submitted for manual calculation
        QuotasWereModified = 0x0000000000040000, // Attached quotas has changed for this subject
        AttachmentAdded = 0x0000000000080000,
        AttachmentRemoved = 0x0000000000100000,
        AttachmentFlagsChanged = 0x0000000000200000,
        AttachmentsArchived = 0x0000000000400000, // All of the attachments were archived. Use eSubjectPendingDataModifyFlags if you want to archive a single attachment.
        AttachmentDataChanged = 0x0000000000800000,
        AttachmentsMadeIntoLinks = 0x0000000001000000, // All of the attachments were converted into links.
        LocationStoreIDChanged = 0x0000000002000000,
        AttachmentsUnArchived = 0x0000000004000000,
        AttachmentRotationChanged = 0x0000000008000000,
        AttachmentsCompleted = 0x0000000010000000,
        DeviceAttachmentRemoved = 0x0000000020000000,
        SujbectRestored = 0x0000000040000000,
        OrigUTCMinsChanged = 0x0000000080000000,
        LatLongChanged = 0x0000000100000000,
        SubjectCustomColumnsChanged = 0x0000000200000000,
        SubjectNameChanged = 0x0000000400000000,
        /// <summary>
        /// Bit 35 (0x800000000).
        /// </summary>
        NotOriginalSurveyor = 0x0000000800000000, /* When organization has SUBJINFO.Flags1->SOSubjFlags_NOT_ASSIGN_TO_OP_QC exclude any data for current user as QC unless they are superuser or the editor of the interview or have a proper security role assigned qc.with_unassigned = true 
                                                                                          This flag is set when editor is different to the editor of the question and are not superusers */
        QualityControlFlagChanged = 0x0001000000000, // Used to track QualityControlFlagChanged
        Flags2Changed = 0x0002000000000, // Used to track changes in eSubjectFlags2
        TaskIDChanged = 0x0004000000000, // Used on Android Studio to track History entries.
        SetAsCompleted = 0x0008000000000, // The status has changed from SecondarySampleReceived to SecondarySampleCompleted

    };

    #endregion eSubjectAction

    #region eTaskAction

    /// <summary>
    /// Task history attriute
    /// </summary>
    [Flags]
    public enum eTaskAction
    {
        None = 0,
        /// <summary>
        /// Each member is one bit, so a single task history entry can record several changed
        /// fields. PropsAccuracyChanged (0x10000) continues the sequence directly after 0x8000.
        /// </summary>
        AssignChanged = 0x0000001,	//Assign ID was changed
        StatusChanged = 0x0000002,	//status changed
        SurveyChanged = 0x0000004,	//Survey ID was changed
        TaksUploaded = 0x0000008,	//Task was submitted
        CommentChanged = 0x0000010,	//Comment was changed
        DueDateChanged = 0x0000020,	//Due date was changed
        StartDateChanged = 0x0000040,	//Start date was changed
        NameChanged = 0x0000080,	//Name was changed
        ExtRefIDChanged = 0x0000100,	//ExtRefID
        FreeScenarioNameChanged = 0x0000200,	//Scenario was changed
        LocationIDChanged = 0x0000400, //Location ID was changed
        FlagsChanged = 0x0000800,	//Flags changed
        TaskDataChanged = 0x0001000,	//Task data was changed
        SubjectIDChanged = 0x0002000,	//Subject ID is linked
        PropsFlagsChanged = 0x0004000,	//Props flag has changed
        PropsGraceChanged = 0x0008000,	//dPropsGrace has changed
        PropsAccuracyChanged = 0x00010000,//dPropsAccuracy has changed
        PropsAgeChanged = 0x00020000,//dPropsAge has changed
        PropsLatChanged = 0x00040000,//dPropsLat has changed
        PropsLongChanged = 0x00080000,//dPropsLong has changed
    }

    #endregion eTaskAction

    #region eSOFeature

    public enum eSOFeature
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a named feature and a default value maps to no
        /// feature.
        /// </summary>
        SavedReports = 1,  // Cross survey and Cross Subject saved reports ability - allow inserting grids to MS Office documents or web pages
        CustomFields = 2,  // Ability to create additional User Defined Fields for projects/surveys/interviews
        SimpleNotifications = 3,  // Set up alerts for daily surveys with limited filtering choices
        SMSNotifcations = 4,  //Adding SMS alerts throughout the system
        RuleNotifications = 5,  // Advanced alert system for daily stats based on prader rules. This includes surveyors, locations, interviewing time and much more
        Tasks = 6,  // Sending of tasks from the Portal
        MailReports = 7,  // Advanced email distribution for reports, including surveyor notifications and daily update report 
        SmartNotifications = 8, //Smart notifications that includes surveyor notifications, survey complete notifications and alert messages
        LinkedReports = 9,  // Broadcasting your reports to websites through secure books (requires Web Part Pack)
        AdvancedReportPack_I = 10, // Advanced Report Type Engine - geared towards unbalanced and health reports
        SurveyorPayments = 11, // Track payments for your surveyors based on an interview amount
        Tabulation = 12, // Cross-Tabulation - similar to SPSS - allow the interviewer to create cross-tabs based on the questionnaire and the basic profile
        ProjectSamples = 13, // Surveyors and Managers can insert a sample into an interviewer mid-survey

        AccessWebReports = 14,  // Cross Survey and Cross Subject Report joins access via the Internet

        SubjectAssign = 15, // Surveyor Management Web Part - ability to assing surveyors to predefined subjects (stores)
        AdTrack = 16, // Advanced Report Type Engine - geared towards commercial success rates reports

        NotifyReport = 17, //To check for having a email report

        TripleS = 18,
        Dimensions = 19,
        DummyDataGenerator = 20,
        MetaBuckets = 21,
        NestedLoops = 22,
        KPI = 23,
        Fieldworks = 24,
        AutoBackCheck = 25,
        HTMLQuestion = 26,
        DimensionsCreateMDD = 27,
        SurveyCompare = 28,
        RunAsDimensions = 29,

        SupervisorSync = 30,
        SuperGrid = 31,
        ProjectPipes = 32,
        InterviewerProductivityMetrics = 33,
        WebSurveys = 34,
        FieldworkManagement = 35,
        ExternalDashboards = 36,
        CustomRenderPackage = 37,
        EmailProviderType_SMTPServer = 38,
        CustomJavaScript = 39,
        ImportWord = 40,
        SendEmails = 41,
        ScheduledExports = 42,
        PopupInvitations = 43,
        AutoCloseSurvey = 44,
        SurveyCustomVariables = 45,
        ArchiveByMonthProject = 46,
        PasscodeLogin = 47, // Passcode login/token
        QuotaNotifications = 48,
        WebClientSideScripts = 49,
        CAWIBuiltInTheme = 50,
        AllowUploadOfStoppedInterviews = 51, // Allow uploading of stopped interviews - Only have set cancelled if organization isn't feature enabled
        AllowUploadOfStoppedInterviewsChangeStatus = 52, // Allow uploading of stopped interviews by changing subject status
        ImportXML = 53,
        SubjectsProgressReport = 54,
        CAWIThemes = 55,
        ReportingConsole = 56, // Allow user to get access to the Reporting Console tool if feature is activated
        DataConnectors = 57,
        STGInsights = 58,
        SurveyArchiving = 59,
        SurveyorsMeasurements = 60,
        GeoGuidance = 61,
        SSOTokens = 62 // Wether SSO Token is active organization-wise

    };// eSOFeature

    #endregion eSOFeature

    #region eSOProjectSurveyorType

    public enum eSOProjectSurveyorType
    {
        Production = 0,
        Test = 1,
        /// <summary>
        /// Both = 255 is not Production | Test; the enum is a set of plain codes, not flags.
        /// </summary>
        Both = 255
    };// eSOProjectSurveyorType

    #endregion eSOProjectSurveyorType

    #region ePasswordPolicyFlags

    [Flags]
    public enum ePasswordPolicyFlags : Int64
    {
        None = 0,
        DoNotEnforceExisting = 0x00000001  // Don't force to change existing passwords that don't match the policy criteria
    }; // ePasswordPolicyFlags

    #endregion ePasswordPolicyFlags

    #region eSOSurveyFlags

    /// <summary>
    /// Survey flags
    /// </summary>
    [Flags]
    public enum eSOSurveyFlags
    {
        /// <summary>
        /// The bits below are independent, so a survey can be both archived and a template.
        /// </summary>
        None = 0,
        HasNonDefaultAssignments = 0x00000001, // Survey should be shown under Client By Survey tree
        HasNonDefaultRights = 0x00000002, // Survey is not shown under Client By Survey tree
        IsTemplate = 0x00000004, // Survey is a template for creation of other surveys
        EditByOwner = 0x00000008, // If set survey will attemt to use the organization of the user
        DisableConnectors = 0x00000010, // Set to not assing this survey to labguage connectors
        Archived = 0x00000020, // Survey is archived
        /// <summary>
        /// The mask clears IsTemplate and EditByOwner and keeps every other bit. ~(0x4 | 0x8) =
        /// ~0xC, so flags 0x2D masked give 0x21 (HasNonDefaultAssignments | Archived).
        /// </summary>
        DONOTCOPYMASK = (~(IsTemplate | EditByOwner))
    }; // eSOSurveyFlags
    #endregion eSOSurveyFlags

    #region eUserProfileType

    /// <summary>
    /// Profile file type
    /// </summary>
    public enum eUserProfileType
    {
        All = 0, // include all profiles
        General = 1,
        ReportsSiteProject = 2,
        PDAAppProject = 3,
        GeneralProject = 4,
        GeneralReport = 5,
        Survey = 6,
        StatsSite = 7,
        StatsSiteSurvey = 8,
        ReportsSite = 9,
        ReportsSiteReport = 10,
        DCMCGeneralSettings = 11, // defined in DCMCGeneralSettings.cs
        PCSurveyorSettings = 12,  // defined in DCMCGeneralSettings.cs

        OrgCodeLibrary = 13,    // defined in DCMCCodeLibrary
        GlobalCodeLibrary = 14,  // defined in DCMCCodeLibrary

        DesignerSettings = 15,  // defined in DesignerOptions.cs
        AndroidSurveyorSettings = 16,  // defined in AndroidOptions.cs
        KPISettings = 17,
        OrgLanguages = 18,

        External = 150 // This is a generic profile scope (currently used for standard codes) and it isn't part of the union all resultset

    }; // eUserProfileType

    #endregion eUserProfileType

    #region eUserProfileScopeType

    /// <summary>
    /// User Profile scope types
    /// </summary>
    public enum eUserProfileScopeType
    {
        /// <summary>
        /// Values run from the widest scope (Server = 0) to the narrowest (User = 4).
        /// </summary>
        Server = 0,
        Org = 1,
        ExtRefNum = 2,
        Group = 3,
        User = 4
    }; // eUserProfileScopeType

    #endregion eUserProfileScopeType

    #region eScheduledExportState

    /// <summary>
    /// Deleted is a state value (2), so a deleted export remains a stored row distinct from a
    /// disabled one.
    /// </summary>
    public enum eScheduledExportState
    {
        Disabled = 0,
        Enabled = 1,
        Deleted = 2
    }

    #endregion eScheduledExportState

    #region eScheduledExportFlags

    [Flags]
    public enum eScheduledExportFlags
    {
        None = 0,
        SendAsZip = 0x00000001,
        AlwaysSendAsLink = 0x00000002,
        RunAtChanged = 0x00000004,

        /// <summary>
        /// The seven day bits run from 0x8 (Sunday) to 0x200 (Saturday), directly above the three
        /// option bits.
        /// </summary>
        Day_Sunday = 0x00000008,
        Day_Monday = 0x00000010,
        Day_Tuesday = 0x00000020,
        Day_Wednesday = 0x00000040,
        Day_Thursday = 0x00000080,
        Day_Friday = 0x00000100,
        Day_Saturday = 0x00000200,
        /// <summary>
        /// The union of the seven day bits: 0x8 + 0x10 + 0x20 + 0x40 + 0x80 + 0x100 + 0x200 =
        /// 0x3F8. AND with it to read the scheduled days only; a result of 0 means no day is
        /// selected.
        /// </summary>
        Day_Mask = 0x000003F8,
    };


    #endregion eScheduledExportFlags

    #region eQuotaNotificationScopeType

    public enum eQuotaNotificationScopeType
    {
        /// <summary>
        /// Values run from the widest scope (Server = 0) to the narrowest (User = 5).
        /// </summary>
        Server = 0, // Server
        Org = 1,    // Organization
        Project = 2,
        Survey = 3,
        Group = 4,
        User = 5
    }

    #endregion eQuotaNotificationScopeType

    #region eQuotaNotificationFlags

    /// <summary>
    /// There is no zero member, so default(eQuotaNotificationFlags) is an unnamed value meaning no
    /// notification.
    /// </summary>
    [Flags]
    public enum eQuotaNotificationFlags
    {
        NotifyWhenFull = 0x0001,
        NotifyOnThreshold = 0x0002
    }

    #endregion eQuotaNotificationFlags

    #region eQuotaNotificationType

    /// <summary>
    /// Uses the same numbers as eQuotaNotificationFlags, but as single choices rather than
    /// combinable bits.
    /// </summary>
    public enum eQuotaNotificationType
    {
        NotifyWhenFull = 0x0001,
        NotifyOnThreshold = 0x0002
    }

    #endregion eQuotaNotificationType

    #region eSMSProviderType

    public enum eSMSProviderType
    {
        None = 0,
        Twilio = 1
    }

    #endregion eSMSProviderType

    #region eQuotasProgressColumnNames

    public enum eQuotasProgressColumnNames
    {
        /// <summary>
        /// Values are implicit, from BucketName = 0 to CountIncomplete = 10. Append new columns at
        /// the end so existing numbers stay fixed.
        /// </summary>
        BucketName = 0,
        InstanceID,
        SurveyID,
        UserID,
        BucketID,

        CountCurr,
        CountTarget,
        CountExceedUnits,
        ExceedAction,
        UserName,
        CountIncomplete
    }

    #endregion eQuotasProgressColumnNames

    #region eInsightAssignmentPermissions

    [Flags]
    public enum eInsightAssignmentPermissions : long
    {
        /// <summary>
        /// Each permission is one bit (1 &lt;&lt; n) in a long.
        /// </summary>
        None = 0,

        [Description("Customers Overview")]
        CustomersOverview = (1 << 0),

        [Description("Projects Overview")]
        ProjectsOverview = (1 << 1),

        [Description("Projects Health")]
        ProjectsHealth = (1 << 2),

        [Description("Completion Statistics")]
        CompletionStatistics = (1 << 3),

        [Description("Organization Overview")]
        OrganizationOverview = (1 << 4),

        Tabulation = (1 << 5),

        [Description("Progress Report")]
        ProgressReport = (1 << 6),

        [Description("Quotas Tracking")]
        QuotasTracking = (1 << 7),
        Locations = (1 << 8),
        [Description("Fieldwork Analyzer")]
        SurveyorsMeasurements = (1 << 9),

        /// <summary>
        /// long.MaxValue &gt;&gt; 1 is 0x3FFFFFFFFFFFFFFF, which sets bits 0 to 61. All therefore
        /// also covers permissions added later up to bit 61, not only the ten declared here.
        /// </summary>
        All = long.MaxValue >> 1
    }

    #endregion eInsightAssignmentPermissions

    #region eVersionManagment

    public enum eVersionManagmentAction
    {
        AddedVersion = 0,
        UpdatedVersion = 1,
        AssignedVersion = 2
    }

    public enum eVersionManagmentClientType
    {
        Studio = 0,
        Android = 1,
        PC = 2,
        AndroidFieldwork = 3
    }

    public enum eVersionManagmentState
    {
        /// <summary>
        /// __None = 0 keeps the default value apart from the real states 1 to 3.
        /// </summary>
        __None = 0,
        Public = 1,
        Hidden = 2,
        Retracted = 3
    }

    #endregion eVersionManagment

}
