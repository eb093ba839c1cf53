namespace SurveyToGo.WebServices.Services.Clients {
    using System;
    using System.ComponentModel;

    // Completion delegates and result classes of the proxy's *Async members, as the proxy
    // generator writes them beside WSClients: each Result (and each out value) reads the
    // InvokeCompletedEventArgs.Results array in the order of the matching End method.
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    public class LoginCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal LoginCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public User outUser { get { this.RaiseExceptionIfNecessary(); return ((User)(this.results[1])); } }
    }

    public delegate void GenerateDeviceIDCompletedEventHandler(object sender, GenerateDeviceIDCompletedEventArgs e);

    public class GenerateDeviceIDCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GenerateDeviceIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    public delegate void GetPDAInstallURLCompletedEventHandler(object sender, GetPDAInstallURLCompletedEventArgs e);

    public class GetPDAInstallURLCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetPDAInstallURLCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public delegate void GetVersionCompletedEventHandler(object sender, GetVersionCompletedEventArgs e);

    public class GetVersionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public delegate void GetBucketDataCompletedEventHandler(object sender, GetBucketDataCompletedEventArgs e);

    public class GetBucketDataCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetBucketDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public System.Data.DataSet Result { get { this.RaiseExceptionIfNecessary(); return ((System.Data.DataSet)(this.results[0])); } }
    }

    public delegate void IsNewerPPCVerCompletedEventHandler(object sender, IsNewerPPCVerCompletedEventArgs e);

    public class IsNewerPPCVerCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal IsNewerPPCVerCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void GetPPCcabCompletedEventHandler(object sender, GetPPCcabCompletedEventArgs e);

    public class GetPPCcabCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetPPCcabCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public byte[] Result { get { this.RaiseExceptionIfNecessary(); return ((byte[])(this.results[0])); } }
    }

    public delegate void GetPPCcabNoCompCompletedEventHandler(object sender, GetPPCcabNoCompCompletedEventArgs e);

    public class GetPPCcabNoCompCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetPPCcabNoCompCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public byte[] Result { get { this.RaiseExceptionIfNecessary(); return ((byte[])(this.results[0])); } }
    }

    public delegate void GetPPCcabLinkCompletedEventHandler(object sender, GetPPCcabLinkCompletedEventArgs e);

    public class GetPPCcabLinkCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetPPCcabLinkCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public delegate void GenerateSIDCompletedEventHandler(object sender, GenerateSIDCompletedEventArgs e);

    public class GenerateSIDCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GenerateSIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    public delegate void GetSurveyAttachmentIDByExtRefNumCompletedEventHandler(object sender, GetSurveyAttachmentIDByExtRefNumCompletedEventArgs e);

    public class GetSurveyAttachmentIDByExtRefNumCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetSurveyAttachmentIDByExtRefNumCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public System.Guid Result { get { this.RaiseExceptionIfNecessary(); return ((System.Guid)(this.results[0])); } }
    }

    public delegate void GetSurveyAttachmentWithVersionCompletedEventHandler(object sender, GetSurveyAttachmentWithVersionCompletedEventArgs e);

    public class GetSurveyAttachmentWithVersionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetSurveyAttachmentWithVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public byte[] Result { get { this.RaiseExceptionIfNecessary(); return ((byte[])(this.results[0])); } }
        public int outMaxVersion { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[1])); } }
    }

    public delegate void GetAttachmentTypeByIDCompletedEventHandler(object sender, GetAttachmentTypeByIDCompletedEventArgs e);

    public class GetAttachmentTypeByIDCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetAttachmentTypeByIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    public delegate void InsServerLogsCompletedEventHandler(object sender, InsServerLogsCompletedEventArgs e);

    public class InsServerLogsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal InsServerLogsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    public delegate void InsMapLocationsCompletedEventHandler(object sender, InsMapLocationsCompletedEventArgs e);

    public class InsMapLocationsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal InsMapLocationsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }

    public delegate void AddResultsDataPDACompletedEventHandler(object sender, AddResultsDataPDACompletedEventArgs e);

    public class AddResultsDataPDACompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal AddResultsDataPDACompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int[] Result { get { this.RaiseExceptionIfNecessary(); return ((int[])(this.results[0])); } }
        public string outServerVer { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
        public SubjectReturnWire[] outSubjectReturn { get { this.RaiseExceptionIfNecessary(); return ((SubjectReturnWire[])(this.results[2])); } }
    }

    public delegate void AddResultsAttachmentsCompletedEventHandler(object sender, AddResultsAttachmentsCompletedEventArgs e);

    public class AddResultsAttachmentsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal AddResultsAttachmentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int[] Result { get { this.RaiseExceptionIfNecessary(); return ((int[])(this.results[0])); } }
    }

    public delegate void AppendResultAttachmentCompletedEventHandler(object sender, AppendResultAttachmentCompletedEventArgs e);

    public class AppendResultAttachmentCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal AppendResultAttachmentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public int outKnowPos { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[1])); } }
    }

    public delegate void DeleteResultAttachmentCompletedEventHandler(object sender, DeleteResultAttachmentCompletedEventArgs e);

    public class DeleteResultAttachmentCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal DeleteResultAttachmentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void GetSurveyorPackageByVerBlocksCompletedEventHandler(object sender, GetSurveyorPackageByVerBlocksCompletedEventArgs e);

    public class GetSurveyorPackageByVerBlocksCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetSurveyorPackageByVerBlocksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public System.Data.DataSet Result { get { this.RaiseExceptionIfNecessary(); return ((System.Data.DataSet)(this.results[0])); } }
        public string ioLogicVer { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
        public bool refGetAttachmentsAsURL { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[2])); } }
        public bool refGetSubjectAnswersAsURL { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[3])); } }
        public bool refGetBlocksASync { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[4])); } }
        public ItemRemovingInfo[] outSurveysToRemove { get { this.RaiseExceptionIfNecessary(); return ((ItemRemovingInfo[])(this.results[5])); } }
        public string outCookie { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[6])); } }
        public int outNumOfBlocks { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[7])); } }
        public int outNumOfItems { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[8])); } }
        public System.Nullable<System.DateTime> outServerProfileVersion { get { this.RaiseExceptionIfNecessary(); return ((System.Nullable<System.DateTime>)(this.results[9])); } }
    }

    public delegate void GetSurveyorPackageBlocksCompletedEventHandler(object sender, GetSurveyorPackageBlocksCompletedEventArgs e);

    public class GetSurveyorPackageBlocksCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetSurveyorPackageBlocksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public System.Data.DataSet Result { get { this.RaiseExceptionIfNecessary(); return ((System.Data.DataSet)(this.results[0])); } }
        public bool refGetAttachmentsAsURL { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
        public bool refGetSubjectAnswersAsURL { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[2])); } }
        public ItemRemovingInfo[] outItemsToRemove { get { this.RaiseExceptionIfNecessary(); return ((ItemRemovingInfo[])(this.results[3])); } }
        public string outCookie { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[4])); } }
        public int outNumOfBlocks { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[5])); } }
        public int outNumOfItems { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[6])); } }
        public System.Nullable<System.DateTime> outServerProfileVersion { get { this.RaiseExceptionIfNecessary(); return ((System.Nullable<System.DateTime>)(this.results[7])); } }
    }

    public delegate void GetBlockCompletedEventHandler(object sender, GetBlockCompletedEventArgs e);

    public class GetBlockCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetBlockCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public TransferBlock Result { get { this.RaiseExceptionIfNecessary(); return ((TransferBlock)(this.results[0])); } }
        public bool outNoUnit { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
    }

    public delegate void UpdateSurveyorsSyncCompletedCompletedEventHandler(object sender, UpdateSurveyorsSyncCompletedCompletedEventArgs e);

    public class UpdateSurveyorsSyncCompletedCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal UpdateSurveyorsSyncCompletedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string outError { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    public delegate void UploadDataCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void UploadDataInitiateChunksCompletedEventHandler(object sender, UploadDataInitiateChunksCompletedEventArgs e);

    public class UploadDataInitiateChunksCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal UploadDataInitiateChunksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public System.Guid outTicket { get { this.RaiseExceptionIfNecessary(); return ((System.Guid)(this.results[1])); } }
    }

    public delegate void UploadLogDataFileChunksCompletedEventHandler(object sender, UploadLogDataFileChunksCompletedEventArgs e);

    public class UploadLogDataFileChunksCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal UploadLogDataFileChunksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public bool outNewServer { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
        public bool outBlockUpload { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[2])); } }
    }

    public delegate void UploadDataChunksCompletedEventHandler(object sender, UploadDataChunksCompletedEventArgs e);

    public class UploadDataChunksCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal UploadDataChunksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void TestCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void RelevantTypesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void GetUserPendingMessagesCompletedEventHandler(object sender, GetUserPendingMessagesCompletedEventArgs e);

    public class GetUserPendingMessagesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetUserPendingMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public UserPendingMessagesWire[] Result { get { this.RaiseExceptionIfNecessary(); return ((UserPendingMessagesWire[])(this.results[0])); } }
    }

    public delegate void SendEmailCompletedEventHandler(object sender, SendEmailCompletedEventArgs e);

    public class SendEmailCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal SendEmailCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public string outError { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[1])); } }
    }

    public delegate void UploadSubjectProgressReportCompletedEventHandler(object sender, UploadSubjectProgressReportCompletedEventArgs e);

    public class UploadSubjectProgressReportCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal UploadSubjectProgressReportCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        public int Result { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
    }
}
