namespace SurveyToGo.WebServices.Services.Clients {
    using System;
    using System.Xml.Serialization;

    // Wire types of the proxy that the generated files above leave out. Enum values travel
    // by name (XmlSerializer), so a member's name is its meaning on the wire.

    /// <summary>
    /// Why the server refused a call; returned in AuthInfoHeader.LoginError.
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eLoginError {
        None,
        NoLogin,
        NotLoggedin,
        NotAuthorized,
        NoCredits,
        AccountLocked,
        FEAccountLocked,
        DeviceRestricted,
        ERROR_INVALID_PASSWORD,
        ERROR_INVALID_EMAIL,
        ERROR_PASSWORD_LOCKOUT,
        INVALID_RESPONSE,
        UNAUTHORIZED_ACCESS,
        NOT_PAID,
        NOT_ACTIVE,
    }

    /// <summary>
    /// What UploadData/UploadDataInitiateChunks/UploadDataChunks carry.
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eDataType {
        Log,
        Database,
        DeviceStatus,
        SubjectActionLog,
        SubjectActionLogData,
        ServerLog,
        DownloadDebugInfo,
    }

    /// <summary>
    /// Kind of item in ItemVerInfo (what the client holds) and ItemRemovingInfo (what to drop).
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eItemType {
        SurveyItem,
        SubjectItem,
        Attachment,
        TaskBatch,
    }

    /// <summary>
    /// Kind of a TransferItemPart of a package block. The client keeps one table per kind in an
    /// array of 8, indexed by the value.
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eTransferItemType {
        SurveyItem,
        DirectAttachment,
        QuestionAttachmentItem,
        ServerSubjectAnswerAsFile,
        TransferURL,
        TransferSharedURL,
    }

    /// <summary>
    /// Table and column names of the survey files in a package DataSet.
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eSurveyDataNames {
        SurveyFiles,
        SurveyID,
        SurveyData,
    }

    /// <summary>
    /// Kind of client in UserLoginInfoHeader.ClientType.
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eAuthClientType {
        DataMerge3_Store,
    }

    /// <summary>
    /// Client capability flags in UserLoginInfoHeader.ClientFlags.
    /// </summary>
    [Flags]
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eAuthClientFlags {
        None = 0,
    }

    /// <summary>
    /// Names of the package DataSet tables the client reads by name; published through
    /// RelevantTypes. (XmlSerializer refuses an enum without members, and the proxy maps
    /// every method when it is first built.)
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eTableNames {
        Users,
        LocationProps,
        Subjects,
        SurveyorsInstancesSubjects,
        WebInstanceProps,
        PCInstanceProps,
        ProfileItemValues,
    }

    /// <summary>
    /// Names of the quota columns of GetBucketData that the client reads by name; published
    /// through RelevantTypes.
    /// </summary>
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public enum eColumnNames {
        BucketID,
        BucketName,
        CountCurr,
        CountTarget,
    }

    /// <summary>
    /// One GPS fix of a surveyor, sent in batches by InsMapLocations.
    /// </summary>
    [Serializable]
    [XmlType(Namespace="http://lorbenix.net/STG_WebServices")]
    public class UserLocationWire {

        private double latitudeField;

        private double longitudeField;

        private DateTime updateTimeField;

        private int sIDField;

        public double Latitude {
            get { return this.latitudeField; }
            set { this.latitudeField = value; }
        }

        public double Longitude {
            get { return this.longitudeField; }
            set { this.longitudeField = value; }
        }

        public DateTime UpdateTime {
            get { return this.updateTimeField; }
            set { this.updateTimeField = value; }
        }

        public int SID {
            get { return this.sIDField; }
            set { this.sIDField = value; }
        }
    }
}
