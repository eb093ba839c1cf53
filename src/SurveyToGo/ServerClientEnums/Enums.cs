using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;


namespace SurveyToGo.ServerClientEnums
{
    public enum eExecuteSubjectType
    {
        All,
        Subjects,
        UserSubjects
    };

    //! Defines the mode of data tabulation for the external dashboard resource
    public enum eExternalDashboardMode
    {
        [Description("Regular Tabulation")]
        Regular,
        [Description("Cross Tabulation")]
        Cross
    };

    //! Defines the behavior flags of data processing of the external dashboard resource
    [Flags]
    public enum eExternalDashboardFlags
    {
        /// <summary>
        /// The bit values must match the matching flags used by the data processing code.
        /// </summary>
        None = 0,
        // NOTE: This value should correspond to EXCLUDE_NO_ANSWER flag 
        // in the \Core\DirectXML\DBCommonColumns.cs
        ExcludeNoAnswer = 1 << 0,
        // NOTE: This value should correspond to EXCLUDE_FILTERED_SUBJECTS flag 
        // in the \Core\DirectXML\DBCommonColumns.cs
        ExcludeFilteredSubjects = 1 << 1
    };

    [Flags]
    public enum eBackCheckFlags
    {
        None = 0,
        /// <summary>
        /// The two options are independent bits and may be combined.
        /// </summary>
        AssignBySurveyor = 1 << 0,
        OnlyMarkedInterviews = 1 << 1
    };
}

namespace SurveyToGo.ServerClientEnums
{
    /// <summary>
    /// Set of possible download overide options. Additional descriptions give additional information as needed.
    /// </summary>
    public enum eAssignMode
    {
        /// <summary>
        /// Donwload the complete set
        /// </summary>
        Ignore = -1,
        Test = 1,
        Production = 2,
        /// <summary>
        /// 255 covers both single modes as bits: Test (1) and Production (2) are both set within
        /// it.
        /// </summary>
        Both = 255
    };
}

namespace SurveyToGo.ServerClientEnums
{
    //! Describe the result of the comparison operation evaluation
    public enum eComparisonOps
    {
        Lesser = 0,
        Greater = 1,
        EqualsLesser = 2,
        EqualsGreater = 3,
        Equals = 4,
        NotEquals = 5,
        Contains = 6,
        NotContains = 7,
        Answered = 8,
        NotAnswered = 9,
		Any = 10		
    };

    //! Indicates The BI connector type
    public enum eBIConnectorType
    {
        [Description("")]
        None,
        [Description("Google Data")]
        GoogleData,
        [Description("Power BI")]
        PowerBI
    };
}

namespace SurveyToGo.ServerClientEnums
{
    public enum eAttachFileAction
    {
        Link = 0,
        Copy = 1,
        Move = 2
    };
}

namespace SurveyToGo.ServerClientEnums
{
    //! Describe the result of the query evaluation
    public enum eExecuteResult
    {
        eerOK,
        eerConducted,
        eerSurveyClosed,
        eerPartial,
        eerIgnore,
        eerNoUsed,
        eerAquired,
        eerCanceled,
        eerFiltered,
		eerSubjectDeleted
    };

    //! Describe the possible errors when query evaluation fails
    /*! 
     * Client Engine uses this type of enumeration to describe the possible errors
     * when the query evaluation is fails for any reason
    */
    public enum eExecuteError
    {
        Unknown = 0,
        Permissions,
        MissingIdentifier,
        InvalidHID,
        SubjectMissing,
        PreviewOfCAPItoCAWI
    }

    [Flags]
    public enum eClientPlatform
    {
        None,
        /// <summary>
        /// Bit 0 is Web. None (0) is the empty set.
        /// </summary>
        Web = 1,		/// Desktop Silverlight - remote execution
        PC = 1 << 1,	/// CAPI 3.1 - runs directly on the surface   
        PDA = 1 << 2,	/// CAPI 3.0 - runs directly on the surface
        MobileWeb = 1 << 3,     /// Silverlight Mobile - remote execution 
        SmartPhone = 1 << 4,	/// CEFormat mostly - runs directly on the surface
        Android = 1 << 5,
        Xamarin = 1 << 6, // a.k.a. mobile based JS-enabled platform
        MAUI = 1 << 7, // .NET MAUI mobile platform

        /// <summary>
        /// Composite values are sums of distinct single bits, so they act the same as OR. Adding a
        /// platform means updating these sums.
        /// </summary>
        AllWindows = Web + PC + PDA + MobileWeb + SmartPhone,
        AllJSEnabled = PC + PDA + SmartPhone + Android + Xamarin + MAUI, 
        All = Web + PC + PDA + MobileWeb + SmartPhone + Android + Xamarin + MAUI
    };

    /// <summary>
    /// Universal use access types for organizations, project
    /// </summary>
    public enum eAccessType
    {
        eatNone = 0,
        eatRead = 1,
        eatWrite = 2,
        eatExecute = 4,
        eatRetrieveResults = 8,
        eatDeleteResults = 16,
        eatRetrieveAggregated = 32,
        /// <summary>
        /// eatAll is 63, the OR of all six rights.
        /// </summary>
        eatAll = (eatRead | eatWrite | eatExecute | eatRetrieveResults | eatDeleteResults | eatRetrieveAggregated)
    };

    /// <summary>
    /// Set of attachment types that the attachment system differentiates.
    /// </summary>
    public enum eAttachmentType
    {
        None,
        Picture,
        Sound,
        Video,
        Text,
        Signiture,
        Font,
        Document,
        Custom
    };

    public enum eAuditAction
    {
        [Description("Delete Survey")]
        DeleteSurvey = 1,
        [Description("Subject Store - Delete Branches")]
        SubjectStore_DisableBranches = 2,	/// Parameter: "K:final bool", "B:final bool"
        [Description("Subject Store - Enable Branches")]
        SubjectStore_EnableBranches = 3,	/// Parameter: "K:final bool", "B:final bool"
        [Description("Subject Store - Override Data")]
        SubjectStore_OverrideData = 4,	/// Parameter: <SubjectStore_OverrideData-XML-Format/> [B,K,Q] additional parameters
        [Description("Delete User")]
        DeleteUser = 5,
        [Description("Delete Group")]
        DeleteGroup = 6,
        [Description("Remove Survey")]
        RemoveSurvey = 7,	/// SurveyName:String|PackageID:[1..n]|*|
        [Description("Subject Store - Modify Store")]
        SubjectStore_ModifyStore = 8, /// [ID: OLD] SubjectStore_Name:String, Added:bool, Removed:bool, TablesCount:int, BranchesCount:int
        [Description("Subject Store - Delete Store")]
        SubjectStore_DeleteStore = 9, /// [ID: OLD] SubjectStore_Name:String
        [Description("Password Policy")]
        PasswordPolicy = 10,	/// [ID: OLD] PwdPolicy:String
        [Description("Activate User")]
        ActivateUser = 11,	/// AtIndex:[1..n]
        [Description("Deactivate User")]
        DecativateUser = 12,	/// AtIndex:[1..n]
        [Description("Rename User")]
        RenameUser = 13,
        [Description("Delete Results")]
        DeleteResults = 14,	/// *|Status:Int|{SurveyCount:Int,ResultsCount:Int|} * Status: 1/2/4 All/Selected/Surveys SelectedSurveys: Count:Int( SurveyName*Count:Int) + V2 ResultsCount
        [Description("Subject Store - Change Data")]
        SubjectStore_ChangeData = 15, /// Parameter: <SubjectStore_ChangeData-XML-Format/>
        [Description("Unlock User")]
        UnblockUser = 16,		/// AtIndex:[1..n]
        [Description("Block User")]
        BlockUser = 17,		/// AtIndex:[1..n]
        [Description("Archive & Download")]
        ArchiveWithDownload = 18, /// SurveyName:String [B,K,Q] And Auto Download?
        [Description("Archive - No Download")]
        ArchiveNODownload = 19, /// SurveyName:String [B,K,Q] And Auto Download?
        [Description("Archive, Link & Download")]
        LinkfyWithDownload = 20, /// SurveyName:String [B,K,Q] And Auto Download?
        [Description("Archive, Link - No Download")]
        LinkfyNODownload = 21, /// SurveyName:String [B,K,Q] And Auto Download?
        [Description("Restore Subjects")]
        RestoreSubjects = 22, /// *|SurveyGUID:Guid|SurveyName:String|SubjectsCount: Int

        // from Studio - server side audit for security inflicted changes
        [Description("Delete Project")]
        DeleteProject = 23,
        [Description("Survey Removed by Project")]
        SurveyRemovedByProject = 24,

        OrgFlagsChanged = 25,
        [Description("Removed User From Notification Group")]
        UserRemovedFromNotification = 26,
        [Description("Added User To Notification Group")]
        UserAddedToNotification = 27,
        [Description("OpDataColumns changed")]
        OpDataColumnsChanged = 28, /// Columns Changed with Data Export Wizard
        [Description("User password changed")]
        UserPasswordChanged = 29,
        [Description("Add User")]
        AddUser = 30, /// User/s added to database
        [Description("Subscription Add User")]
        SubscriptionNewUser = 31, /// User added after subscription get fulfilled
        /// <summary>
        /// Members after this one have implicit values 33, 34 and so on. Inserting or reordering
        /// members shifts every stored audit code that follows.
        /// </summary>
        ColumnsChanged = 32, /// Columns Changed with Data Export Wizard
        [Description("Add Group")]
        AddGroup,
        [Description("Updated Group")]
        UpdatedGroup,
        [Description("Added Client Restriction")]
        AddedClientRestriction,
        [Description("Updated Client Restriction")]
        UpdatedClientRestriction,
        [Description("Removed Client Restriction")]
        RemovedClientRestriction,
        [Description("Restored Of Test Subject That Are Production")]
        RestoreFalseTest,
        [Description("Studio Login")]
        StudioLogin,    // from request with Source of Studio                                  
        [Description("Added Client Restriction Cluster")]
        AddedClientRestrictionCluster,
        [Description("Updated Client Restriction Cluster")]
        UpdatedClientRestrictionCluster,
        [Description("Removed Client Restriction Cluster")]
        RemovedClientRestrictionCluster,
        [Description("GDPR Compliance")]
        GDPRCompliance, // GDPR flags of org - was cahnged
        [Description("GDPR DP Officer details UR")]
        GDPRDPOfficer,  // GDPR DP Officer details URL was changed
        [Description("GDPR Privacy Policy UR")]
        GDPRPrivacyPolicy, // GDPR Privacy Policy URL was changed
        [Description("GDPR Lead Supervisory Authority (LSA) URL")]
        GDPRLeadSupervisingAuth, // GDPR LSA URL was changed
        [Description("Email Connector Added")]
        EmailProviderAdded,
        [Description("Email Connector Settings Updated")]
        EmailProviderUpdated,
        [Description("Email Connector Removed")]
        EmailProviderRemoved,
        [Description("Allow Fake GPS Apps Enabled Changed")]
        AllowFakeGPSEnabledChanged,
        [Description("Allow Fake GPS Apps List Changed")]
        AllowFakeGPSListChanged,
        [Description("Project Creator Default Security Role Changed")]
        NewProjDefaultRoleIDChanged,
        [Description("Security Assignment Modification")]
        SecurityAssignmentModification,
        [Description("External Dashboard Link Removed")]
        ExternalDashboardLinkRemoved,
        [Description("ASCII File “Export Map” Deleted")]
        FixedFileMapDeleted,
        [Description("Scheduled Export Settings Changed")]
        ScheduledExportChanged,
        [Description("Scheduled Export Created")]
        ScheduledExportCreated,
        [Description("Scheduled Export Deleted")]
        ScheduledExportDeleted,
        [Description("Quota Changes")]
        QuotaChanges,
        [Description("Complete Results")]   
        CompleteResults,
        [Description("Add User To Group")]
        AddUserToGroup,
        [Description("Remove User From Group")]
        RemoveUserFromGroup,
        [Description("Add User Security Roles")]
        AddUserSecurityRoles,
        [Description("Remove User Security Roles")]
        RemoveUserSecurityRoles,
        [Description("Add Group Security Roles")]
        AddGroupSecurityRoles,
        [Description("Remove Group Security Roles")]
        RemoveGroupSecurityRoles,
        [Description("STG Insights Assignment Changed")] 
        InsightsAssignmentsChanged,
        [Description("SMS Connector Added")]
        SMSProviderAdded,
        [Description("SMS Connector Settings Updated")]
        SMSProviderUpdated,
        [Description("SMS Connector Removed")]
        SMSProviderRemoved,
        [Description("Update Group Name")]
        UpdateGroupName,   
    };

    /// <summary>
    /// Enabled and InActive are single bits, and Disabled is 0.
    /// </summary>
    public enum eBackCheckState
    {
        /// <summary>
        /// Never was enabled - had survey created before this feature was activated
        /// </summary>
        Disabled = 0,
        /// <summary>
        /// Active and Enabled
        /// </summary>
        Enabled = 1 << 0,
        /// <summary>
        /// Was enabled but current org flags have it disabled
        /// </summary>
        InActive = 1 << 1
    }

}
