using System;
using System.ComponentModel;

namespace SurveyToGo.ServerClientEnums
{
    public enum eBillingProviders
    {
        None = 0,         // 0
        eSellerate = 1,   // 1
        ePlimus = 2,      // 2
        eToCheckOut = 3,  // 3
        ePaddle = 4,       // 4
        ePayPro = 5       // 5
    }

    public enum eBillingTransactionStatus
    {
        New,
        InProcess,
        Processed,
        Failed,
        PartialFailed,
        Canceled,
        Deleted,
        Error,
        Ignored
    }

    public enum eBillingTransactionHistoryAction
    {
        Recieved = 0,
        Processed = 1,
        MovedToError = 2,
        MovedToNew = 3,
        Canceled = 4,
        Deleted = 5
    }

    [Flags]
    public enum eBillingTransactionError
    {
        Unknown = 0,
        XmlDataCorrupted = 1,
        OrgNotFound = 1 << 1,
        OrgNotInPricingPlan = 1 << 2,
        OrgNotAllowedToBuy = 1 << 3,
        PackageNotFound = 1 << 4,
        DataEngineError = 1 << 5,
        OrderAlreadyExist = 1 << 6,
        UnknownRefferer = 1 << 7,
        CouldNotCreateSubscription = 1 << 8,
        CouldNotFulfillSubscription = 1 << 9,
        NoNeedToHandle = 1 << 10,
        CouldNotCancelSubscription = 1 << 11,
        CouldNotProcessSubscription = 1 << 12,
        OriginalChargeOrderDoesNotExist = 1 << 13,
        CouldNotChangeContract = 1 << 14,
        CouldNotUpdateDueDate = 1 << 15
    }

    public enum eBillingTransactionHistoryReason
    {
        /// <summary>
        /// Zero is the default for a reason that has not been assigned.
        /// </summary>
        Unknown = 0
    }

    /// <summary>
    /// Different reasons to update billing account
    /// </summary>
    public enum eBillingAccountAction
    {
        TransactionRecieved,
        TransactionCancled,
        SurveyUsed,
        Bonus,
        LorbenixAdded,
        LorbenixRemoved,
        TransferedToOtherOrg,
        ReceivedFromOtherOrg,
        DuplicateSubject,
        SubscriptionFulfilled,
        /// <summary>
        /// This uses a fixed, distant value so it stays clear of the sequential actions above it.
        /// </summary>
        AfterArchiving = 88888
    }

    public enum eBillingBIAccountAction
    {
        [Description("Subscription Fulfilled")]
        SubscriptionFulfilled,
        [Description("Subscription Renewed")]
        SubscriptionRenewed,
        [Description("Subscription Canceled")]
        SubscriptionCanceled,
        [Description("Subject Used")]
        SubjectUsed
    }

    /// <summary>
    /// Different Grouping per billing history
    /// </summary>
    public enum eBillingAccountGroupBy
    {
        Year,
        Quarter,
        Month,
        Week,
        Day
    }

    //! Connecting the survey to external system(s)
    /*! 
    * Flags describing which, if any, external systems the survey is connected to: used for Quotas for example
    */
    public enum eExternalSystems
    {
        /// <summary>
        /// None is -1 so that SurveyToGo can keep the value 0.
        /// </summary>
        None = -1,
        /// <summary>
        /// Indicate that the field #SubjectID contains a valid STG Identifier (H,C,S)ID
        /// </summary>
        SurveyToGo = 0,
        /// <summary>
        /// Indicates info that was downloaded from the Panels plugin and has need of translation/holding of record.
        /// </summary>
        Panels = 1,
        /// <summary>
        /// Indicates existance of the combination of Store Observation Sample and Samples
        /// </summary>
        StoreObservation = 2
    }

    /// <summary>
    /// Defines the export providers to be used to view/export data.
    /// </summary>
    public enum eExportProvider
    {
        Excel,
        /// <summary>
        /// Excel 2007 format; Excel 12
        /// </summary>
        Excel2007,
        SPSS,
        Word,
        XML,
        Access,
        /// <summary>
        /// Legacy from Quantum 3.0
        /// </summary>
        QuantumData,
        Custom,
        DataTable,
        /// <summary>
        /// Legacy from Quantum 3.0 - a schema definition for QuantumData
        /// </summary>
        QuantumMap,
        WordSurvey,
        /// <summary>
        /// .Net CSV - All columns and comma separation
        /// </summary>
        CSV,
        /// <summary>
        /// Data Definition File - SPSS support file - with export to .CSV - Columns, but comma separated data
        /// </summary>
        DDF,
        // Extended open formats - preliminaries: Total Data, Full Survey Structure, Simple CSV, Simple TSV, Simple "source"
        /// <summary>
        /// Any Answered data, comma separator. STG generates it.
        /// </summary>
        SimpleExport,
        /// <summary>
        /// Questionnaire structure (with subject ID's) without any results
        /// </summary>
        SimpleSurveyExport,
        /// <summary>
        /// Extended simple format open provider - comma separated, internally implemented as a dynamic CAPI format open object.
        /// </summary>
        SimpleCSV,
        /// <summary>
        /// Same as SimpleCSV, just the output data is tab separated
        /// </summary>
        SimpleTSV,
        /// <summary>
        /// Exported by Legacy TL code - preserved for format backward compatibility.
        /// </summary>
        LegacyCSV,
        /// <summary>
        /// SBJX export, legacy format
        /// </summary>
        SBJX,
        /// <summary>
        /// SPSS V20 with ReadStat
        /// </summary>
        SPSSV20,
        /// <summary>
        /// A free format wizard export - not one with known extension.
        /// </summary>
        FixedFile,
        /// <summary>
        /// Used ONLY (internally) to explicitly indicate no export provider will be aplied (needed for back compatibility with the wizard)
        /// </summary>
        None
    }
}
