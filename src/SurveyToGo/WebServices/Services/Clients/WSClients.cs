#pragma warning disable 1591

namespace SurveyToGo.WebServices.Services.Clients {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using SurveyToGo.ServerClientEnums;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSClientsSoap", Namespace="http://lorbenix.net/STG_WebServices")]
    public class WSClients : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private UserLoginInfoHeader userLoginInfoHeaderValueField;
        
        private AuthInfoHeader authInfoHeaderValueField;
        
        private System.Threading.SendOrPostCallback LoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateDeviceIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPDAInstallURLOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBucketDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsNewerPPCVerOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPPCcabOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPPCcabNoCompOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPPCcabLinkOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateSIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSurveyAttachmentIDByExtRefNumOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSurveyAttachmentWithVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAttachmentTypeByIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback InsServerLogsOperationCompleted;
        
        private System.Threading.SendOrPostCallback InsMapLocationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddResultsDataPDAOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddResultsAttachmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AppendResultAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteResultAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSurveyorPackageByVerBlocksOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSurveyorPackageBlocksOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBlockOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSurveyorsSyncCompletedOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadDataInitiateChunksOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadLogDataFileChunksOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadDataChunksOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestOperationCompleted;
        
        private System.Threading.SendOrPostCallback RelevantTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserPendingMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadSubjectProgressReportOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public WSClients() {
            this.Url = "http://localhost/stg_Ws_Db/wsclients.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public UserLoginInfoHeader UserLoginInfoHeaderValue {
            get {
                return this.userLoginInfoHeaderValueField;
            }
            set {
                this.userLoginInfoHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        public AuthInfoHeader AuthInfoHeaderValue {
            get {
                return this.authInfoHeaderValueField;
            }
            set {
                this.authInfoHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event LoginCompletedEventHandler LoginCompleted;
        
        /// <remarks/>
        public event GenerateDeviceIDCompletedEventHandler GenerateDeviceIDCompleted;
        
        /// <remarks/>
        public event GetPDAInstallURLCompletedEventHandler GetPDAInstallURLCompleted;
        
        /// <remarks/>
        public event GetVersionCompletedEventHandler GetVersionCompleted;
        
        /// <remarks/>
        public event GetBucketDataCompletedEventHandler GetBucketDataCompleted;
        
        /// <remarks/>
        public event IsNewerPPCVerCompletedEventHandler IsNewerPPCVerCompleted;
        
        /// <remarks/>
        public event GetPPCcabCompletedEventHandler GetPPCcabCompleted;
        
        /// <remarks/>
        public event GetPPCcabNoCompCompletedEventHandler GetPPCcabNoCompCompleted;
        
        /// <remarks/>
        public event GetPPCcabLinkCompletedEventHandler GetPPCcabLinkCompleted;
        
        /// <remarks/>
        public event GenerateSIDCompletedEventHandler GenerateSIDCompleted;
        
        /// <remarks/>
        public event GetSurveyAttachmentIDByExtRefNumCompletedEventHandler GetSurveyAttachmentIDByExtRefNumCompleted;
        
        /// <remarks/>
        public event GetSurveyAttachmentWithVersionCompletedEventHandler GetSurveyAttachmentWithVersionCompleted;
        
        /// <remarks/>
        public event GetAttachmentTypeByIDCompletedEventHandler GetAttachmentTypeByIDCompleted;
        
        /// <remarks/>
        public event InsServerLogsCompletedEventHandler InsServerLogsCompleted;
        
        /// <remarks/>
        public event InsMapLocationsCompletedEventHandler InsMapLocationsCompleted;
        
        /// <remarks/>
        public event AddResultsDataPDACompletedEventHandler AddResultsDataPDACompleted;
        
        /// <remarks/>
        public event AddResultsAttachmentsCompletedEventHandler AddResultsAttachmentsCompleted;
        
        /// <remarks/>
        public event AppendResultAttachmentCompletedEventHandler AppendResultAttachmentCompleted;
        
        /// <remarks/>
        public event DeleteResultAttachmentCompletedEventHandler DeleteResultAttachmentCompleted;
        
        /// <remarks/>
        public event GetSurveyorPackageByVerBlocksCompletedEventHandler GetSurveyorPackageByVerBlocksCompleted;
        
        /// <remarks/>
        public event GetSurveyorPackageBlocksCompletedEventHandler GetSurveyorPackageBlocksCompleted;
        
        /// <remarks/>
        public event GetBlockCompletedEventHandler GetBlockCompleted;
        
        /// <remarks/>
        public event UpdateSurveyorsSyncCompletedCompletedEventHandler UpdateSurveyorsSyncCompletedCompleted;
        
        /// <remarks/>
        public event UploadDataCompletedEventHandler UploadDataCompleted;
        
        /// <remarks/>
        public event UploadDataInitiateChunksCompletedEventHandler UploadDataInitiateChunksCompleted;
        
        /// <remarks/>
        public event UploadLogDataFileChunksCompletedEventHandler UploadLogDataFileChunksCompleted;
        
        /// <remarks/>
        public event UploadDataChunksCompletedEventHandler UploadDataChunksCompleted;
        
        /// <remarks/>
        public event TestCompletedEventHandler TestCompleted;
        
        /// <remarks/>
        public event RelevantTypesCompletedEventHandler RelevantTypesCompleted;
        
        /// <remarks/>
        public event GetUserPendingMessagesCompletedEventHandler GetUserPendingMessagesCompleted;
        
        /// <remarks/>
        public event SendEmailCompletedEventHandler SendEmailCompleted;
        
        /// <remarks/>
        public event UploadSubjectProgressReportCompletedEventHandler UploadSubjectProgressReportCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/Login", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Login(out User outUser) {
            object[] results = this.Invoke("Login", new object[0]);
            outUser = ((User)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLogin(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Login", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndLogin(System.IAsyncResult asyncResult, out User outUser) {
            object[] results = this.EndInvoke(asyncResult);
            outUser = ((User)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void LoginAsync() {
            this.LoginAsync(null);
        }
        
        /// <remarks/>
        public void LoginAsync(object userState) {
            if ((this.LoginOperationCompleted == null)) {
                this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginOperationCompleted);
            }
            this.InvokeAsync("Login", new object[0], this.LoginOperationCompleted, userState);
        }
        
        private void OnLoginOperationCompleted(object arg) {
            if ((this.LoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoginCompleted(this, new LoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GenerateDeviceID", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GenerateDeviceID() {
            object[] results = this.Invoke("GenerateDeviceID", new object[0]);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGenerateDeviceID(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GenerateDeviceID", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGenerateDeviceID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GenerateDeviceIDAsync() {
            this.GenerateDeviceIDAsync(null);
        }
        
        /// <remarks/>
        public void GenerateDeviceIDAsync(object userState) {
            if ((this.GenerateDeviceIDOperationCompleted == null)) {
                this.GenerateDeviceIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateDeviceIDOperationCompleted);
            }
            this.InvokeAsync("GenerateDeviceID", new object[0], this.GenerateDeviceIDOperationCompleted, userState);
        }
        
        private void OnGenerateDeviceIDOperationCompleted(object arg) {
            if ((this.GenerateDeviceIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateDeviceIDCompleted(this, new GenerateDeviceIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetPDAInstallURL", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPDAInstallURL(int inMajorOSVersion, int inPlatform) {
            object[] results = this.Invoke("GetPDAInstallURL", new object[] {
                        inMajorOSVersion,
                        inPlatform});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPDAInstallURL(int inMajorOSVersion, int inPlatform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPDAInstallURL", new object[] {
                        inMajorOSVersion,
                        inPlatform}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPDAInstallURL(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPDAInstallURLAsync(int inMajorOSVersion, int inPlatform) {
            this.GetPDAInstallURLAsync(inMajorOSVersion, inPlatform, null);
        }
        
        /// <remarks/>
        public void GetPDAInstallURLAsync(int inMajorOSVersion, int inPlatform, object userState) {
            if ((this.GetPDAInstallURLOperationCompleted == null)) {
                this.GetPDAInstallURLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPDAInstallURLOperationCompleted);
            }
            this.InvokeAsync("GetPDAInstallURL", new object[] {
                        inMajorOSVersion,
                        inPlatform}, this.GetPDAInstallURLOperationCompleted, userState);
        }
        
        private void OnGetPDAInstallURLOperationCompleted(object arg) {
            if ((this.GetPDAInstallURLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPDAInstallURLCompleted(this, new GetPDAInstallURLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetVersion", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetVersion() {
            object[] results = this.Invoke("GetVersion", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetVersion(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetVersion", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetVersionAsync() {
            this.GetVersionAsync(null);
        }
        
        /// <remarks/>
        public void GetVersionAsync(object userState) {
            if ((this.GetVersionOperationCompleted == null)) {
                this.GetVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionOperationCompleted);
            }
            this.InvokeAsync("GetVersion", new object[0], this.GetVersionOperationCompleted, userState);
        }
        
        private void OnGetVersionOperationCompleted(object arg) {
            if ((this.GetVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionCompleted(this, new GetVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetBucketData", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetBucketData(System.Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns) {
            object[] results = this.Invoke("GetBucketData", new object[] {
                        inSurveyID,
                        inAsInfo,
                        inSupportsPartialQuotas,
                        inDoNotTakeExtraBucketsColumns});
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetBucketData(System.Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBucketData", new object[] {
                        inSurveyID,
                        inAsInfo,
                        inSupportsPartialQuotas,
                        inDoNotTakeExtraBucketsColumns}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetBucketData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetBucketDataAsync(System.Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns) {
            this.GetBucketDataAsync(inSurveyID, inAsInfo, inSupportsPartialQuotas, inDoNotTakeExtraBucketsColumns, null);
        }
        
        /// <remarks/>
        public void GetBucketDataAsync(System.Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns, object userState) {
            if ((this.GetBucketDataOperationCompleted == null)) {
                this.GetBucketDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBucketDataOperationCompleted);
            }
            this.InvokeAsync("GetBucketData", new object[] {
                        inSurveyID,
                        inAsInfo,
                        inSupportsPartialQuotas,
                        inDoNotTakeExtraBucketsColumns}, this.GetBucketDataOperationCompleted, userState);
        }
        
        private void OnGetBucketDataOperationCompleted(object arg) {
            if ((this.GetBucketDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBucketDataCompleted(this, new GetBucketDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/IsNewerPPCVer", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsNewerPPCVer(string inClientVer, int inPlatform) {
            object[] results = this.Invoke("IsNewerPPCVer", new object[] {
                        inClientVer,
                        inPlatform});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIsNewerPPCVer(string inClientVer, int inPlatform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsNewerPPCVer", new object[] {
                        inClientVer,
                        inPlatform}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndIsNewerPPCVer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void IsNewerPPCVerAsync(string inClientVer, int inPlatform) {
            this.IsNewerPPCVerAsync(inClientVer, inPlatform, null);
        }
        
        /// <remarks/>
        public void IsNewerPPCVerAsync(string inClientVer, int inPlatform, object userState) {
            if ((this.IsNewerPPCVerOperationCompleted == null)) {
                this.IsNewerPPCVerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsNewerPPCVerOperationCompleted);
            }
            this.InvokeAsync("IsNewerPPCVer", new object[] {
                        inClientVer,
                        inPlatform}, this.IsNewerPPCVerOperationCompleted, userState);
        }
        
        private void OnIsNewerPPCVerOperationCompleted(object arg) {
            if ((this.IsNewerPPCVerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsNewerPPCVerCompleted(this, new IsNewerPPCVerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetPPCcab", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetPPCcab(string inVersionType, int inPlatform) {
            object[] results = this.Invoke("GetPPCcab", new object[] {
                        inVersionType,
                        inPlatform});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPPCcab(string inVersionType, int inPlatform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPPCcab", new object[] {
                        inVersionType,
                        inPlatform}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetPPCcab(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPPCcabAsync(string inVersionType, int inPlatform) {
            this.GetPPCcabAsync(inVersionType, inPlatform, null);
        }
        
        /// <remarks/>
        public void GetPPCcabAsync(string inVersionType, int inPlatform, object userState) {
            if ((this.GetPPCcabOperationCompleted == null)) {
                this.GetPPCcabOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPPCcabOperationCompleted);
            }
            this.InvokeAsync("GetPPCcab", new object[] {
                        inVersionType,
                        inPlatform}, this.GetPPCcabOperationCompleted, userState);
        }
        
        private void OnGetPPCcabOperationCompleted(object arg) {
            if ((this.GetPPCcabCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPPCcabCompleted(this, new GetPPCcabCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetPPCcabNoComp", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetPPCcabNoComp(string inVersionType, int inPlatform) {
            object[] results = this.Invoke("GetPPCcabNoComp", new object[] {
                        inVersionType,
                        inPlatform});
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPPCcabNoComp(string inVersionType, int inPlatform, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPPCcabNoComp", new object[] {
                        inVersionType,
                        inPlatform}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetPPCcabNoComp(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPPCcabNoCompAsync(string inVersionType, int inPlatform) {
            this.GetPPCcabNoCompAsync(inVersionType, inPlatform, null);
        }
        
        /// <remarks/>
        public void GetPPCcabNoCompAsync(string inVersionType, int inPlatform, object userState) {
            if ((this.GetPPCcabNoCompOperationCompleted == null)) {
                this.GetPPCcabNoCompOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPPCcabNoCompOperationCompleted);
            }
            this.InvokeAsync("GetPPCcabNoComp", new object[] {
                        inVersionType,
                        inPlatform}, this.GetPPCcabNoCompOperationCompleted, userState);
        }
        
        private void OnGetPPCcabNoCompOperationCompleted(object arg) {
            if ((this.GetPPCcabNoCompCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPPCcabNoCompCompleted(this, new GetPPCcabNoCompCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetPPCcabLink", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPPCcabLink(string inVersionType) {
            object[] results = this.Invoke("GetPPCcabLink", new object[] {
                        inVersionType});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPPCcabLink(string inVersionType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPPCcabLink", new object[] {
                        inVersionType}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPPCcabLink(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPPCcabLinkAsync(string inVersionType) {
            this.GetPPCcabLinkAsync(inVersionType, null);
        }
        
        /// <remarks/>
        public void GetPPCcabLinkAsync(string inVersionType, object userState) {
            if ((this.GetPPCcabLinkOperationCompleted == null)) {
                this.GetPPCcabLinkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPPCcabLinkOperationCompleted);
            }
            this.InvokeAsync("GetPPCcabLink", new object[] {
                        inVersionType}, this.GetPPCcabLinkOperationCompleted, userState);
        }
        
        private void OnGetPPCcabLinkOperationCompleted(object arg) {
            if ((this.GetPPCcabLinkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPPCcabLinkCompleted(this, new GetPPCcabLinkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GenerateSID", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GenerateSID() {
            object[] results = this.Invoke("GenerateSID", new object[0]);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGenerateSID(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GenerateSID", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGenerateSID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GenerateSIDAsync() {
            this.GenerateSIDAsync(null);
        }
        
        /// <remarks/>
        public void GenerateSIDAsync(object userState) {
            if ((this.GenerateSIDOperationCompleted == null)) {
                this.GenerateSIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGenerateSIDOperationCompleted);
            }
            this.InvokeAsync("GenerateSID", new object[0], this.GenerateSIDOperationCompleted, userState);
        }
        
        private void OnGenerateSIDOperationCompleted(object arg) {
            if ((this.GenerateSIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GenerateSIDCompleted(this, new GenerateSIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetSurveyAttachmentIDByExtRefNum", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid GetSurveyAttachmentIDByExtRefNum(int inType, int inExtRefNum) {
            object[] results = this.Invoke("GetSurveyAttachmentIDByExtRefNum", new object[] {
                        inType,
                        inExtRefNum});
            return ((System.Guid)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSurveyAttachmentIDByExtRefNum(int inType, int inExtRefNum, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSurveyAttachmentIDByExtRefNum", new object[] {
                        inType,
                        inExtRefNum}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Guid EndGetSurveyAttachmentIDByExtRefNum(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Guid)(results[0]));
        }
        
        /// <remarks/>
        public void GetSurveyAttachmentIDByExtRefNumAsync(int inType, int inExtRefNum) {
            this.GetSurveyAttachmentIDByExtRefNumAsync(inType, inExtRefNum, null);
        }
        
        /// <remarks/>
        public void GetSurveyAttachmentIDByExtRefNumAsync(int inType, int inExtRefNum, object userState) {
            if ((this.GetSurveyAttachmentIDByExtRefNumOperationCompleted == null)) {
                this.GetSurveyAttachmentIDByExtRefNumOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSurveyAttachmentIDByExtRefNumOperationCompleted);
            }
            this.InvokeAsync("GetSurveyAttachmentIDByExtRefNum", new object[] {
                        inType,
                        inExtRefNum}, this.GetSurveyAttachmentIDByExtRefNumOperationCompleted, userState);
        }
        
        private void OnGetSurveyAttachmentIDByExtRefNumOperationCompleted(object arg) {
            if ((this.GetSurveyAttachmentIDByExtRefNumCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSurveyAttachmentIDByExtRefNumCompleted(this, new GetSurveyAttachmentIDByExtRefNumCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetSurveyAttachmentWithVersion", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetSurveyAttachmentWithVersion(System.Guid inAttachment, int inPlatform, int inMinVersion, out int outMaxVersion) {
            object[] results = this.Invoke("GetSurveyAttachmentWithVersion", new object[] {
                        inAttachment,
                        inPlatform,
                        inMinVersion});
            outMaxVersion = ((int)(results[1]));
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSurveyAttachmentWithVersion(System.Guid inAttachment, int inPlatform, int inMinVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSurveyAttachmentWithVersion", new object[] {
                        inAttachment,
                        inPlatform,
                        inMinVersion}, callback, asyncState);
        }
        
        /// <remarks/>
        public byte[] EndGetSurveyAttachmentWithVersion(System.IAsyncResult asyncResult, out int outMaxVersion) {
            object[] results = this.EndInvoke(asyncResult);
            outMaxVersion = ((int)(results[1]));
            return ((byte[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSurveyAttachmentWithVersionAsync(System.Guid inAttachment, int inPlatform, int inMinVersion) {
            this.GetSurveyAttachmentWithVersionAsync(inAttachment, inPlatform, inMinVersion, null);
        }
        
        /// <remarks/>
        public void GetSurveyAttachmentWithVersionAsync(System.Guid inAttachment, int inPlatform, int inMinVersion, object userState) {
            if ((this.GetSurveyAttachmentWithVersionOperationCompleted == null)) {
                this.GetSurveyAttachmentWithVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSurveyAttachmentWithVersionOperationCompleted);
            }
            this.InvokeAsync("GetSurveyAttachmentWithVersion", new object[] {
                        inAttachment,
                        inPlatform,
                        inMinVersion}, this.GetSurveyAttachmentWithVersionOperationCompleted, userState);
        }
        
        private void OnGetSurveyAttachmentWithVersionOperationCompleted(object arg) {
            if ((this.GetSurveyAttachmentWithVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSurveyAttachmentWithVersionCompleted(this, new GetSurveyAttachmentWithVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetAttachmentTypeByID", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetAttachmentTypeByID(System.Guid inAttachmentID) {
            object[] results = this.Invoke("GetAttachmentTypeByID", new object[] {
                        inAttachmentID});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAttachmentTypeByID(System.Guid inAttachmentID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAttachmentTypeByID", new object[] {
                        inAttachmentID}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetAttachmentTypeByID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GetAttachmentTypeByIDAsync(System.Guid inAttachmentID) {
            this.GetAttachmentTypeByIDAsync(inAttachmentID, null);
        }
        
        /// <remarks/>
        public void GetAttachmentTypeByIDAsync(System.Guid inAttachmentID, object userState) {
            if ((this.GetAttachmentTypeByIDOperationCompleted == null)) {
                this.GetAttachmentTypeByIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAttachmentTypeByIDOperationCompleted);
            }
            this.InvokeAsync("GetAttachmentTypeByID", new object[] {
                        inAttachmentID}, this.GetAttachmentTypeByIDOperationCompleted, userState);
        }
        
        private void OnGetAttachmentTypeByIDOperationCompleted(object arg) {
            if ((this.GetAttachmentTypeByIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAttachmentTypeByIDCompleted(this, new GetAttachmentTypeByIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/InsServerLogs", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InsServerLogs(ServerLogWire[] inWires) {
            object[] results = this.Invoke("InsServerLogs", new object[] {
                        inWires});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginInsServerLogs(ServerLogWire[] inWires, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InsServerLogs", new object[] {
                        inWires}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndInsServerLogs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void InsServerLogsAsync(ServerLogWire[] inWires) {
            this.InsServerLogsAsync(inWires, null);
        }
        
        /// <remarks/>
        public void InsServerLogsAsync(ServerLogWire[] inWires, object userState) {
            if ((this.InsServerLogsOperationCompleted == null)) {
                this.InsServerLogsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsServerLogsOperationCompleted);
            }
            this.InvokeAsync("InsServerLogs", new object[] {
                        inWires}, this.InsServerLogsOperationCompleted, userState);
        }
        
        private void OnInsServerLogsOperationCompleted(object arg) {
            if ((this.InsServerLogsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsServerLogsCompleted(this, new InsServerLogsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/InsMapLocations", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InsMapLocations(UserLocationWire[] inWires) {
            object[] results = this.Invoke("InsMapLocations", new object[] {
                        inWires});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginInsMapLocations(UserLocationWire[] inWires, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InsMapLocations", new object[] {
                        inWires}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndInsMapLocations(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void InsMapLocationsAsync(UserLocationWire[] inWires) {
            this.InsMapLocationsAsync(inWires, null);
        }
        
        /// <remarks/>
        public void InsMapLocationsAsync(UserLocationWire[] inWires, object userState) {
            if ((this.InsMapLocationsOperationCompleted == null)) {
                this.InsMapLocationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsMapLocationsOperationCompleted);
            }
            this.InvokeAsync("InsMapLocations", new object[] {
                        inWires}, this.InsMapLocationsOperationCompleted, userState);
        }
        
        private void OnInsMapLocationsOperationCompleted(object arg) {
            if ((this.InsMapLocationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsMapLocationsCompleted(this, new InsMapLocationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/AddResultsDataPDA", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int[] AddResultsDataPDA(System.Data.DataSet inResults, string inOtherSurveyorUserID, out string outServerVer, out SubjectReturnWire[] outSubjectReturn) {
            object[] results = this.Invoke("AddResultsDataPDA", new object[] {
                        inResults,
                        inOtherSurveyorUserID});
            outServerVer = ((string)(results[1]));
            outSubjectReturn = ((SubjectReturnWire[])(results[2]));
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddResultsDataPDA(System.Data.DataSet inResults, string inOtherSurveyorUserID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddResultsDataPDA", new object[] {
                        inResults,
                        inOtherSurveyorUserID}, callback, asyncState);
        }
        
        /// <remarks/>
        public int[] EndAddResultsDataPDA(System.IAsyncResult asyncResult, out string outServerVer, out SubjectReturnWire[] outSubjectReturn) {
            object[] results = this.EndInvoke(asyncResult);
            outServerVer = ((string)(results[1]));
            outSubjectReturn = ((SubjectReturnWire[])(results[2]));
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public void AddResultsDataPDAAsync(System.Data.DataSet inResults, string inOtherSurveyorUserID) {
            this.AddResultsDataPDAAsync(inResults, inOtherSurveyorUserID, null);
        }
        
        /// <remarks/>
        public void AddResultsDataPDAAsync(System.Data.DataSet inResults, string inOtherSurveyorUserID, object userState) {
            if ((this.AddResultsDataPDAOperationCompleted == null)) {
                this.AddResultsDataPDAOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddResultsDataPDAOperationCompleted);
            }
            this.InvokeAsync("AddResultsDataPDA", new object[] {
                        inResults,
                        inOtherSurveyorUserID}, this.AddResultsDataPDAOperationCompleted, userState);
        }
        
        private void OnAddResultsDataPDAOperationCompleted(object arg) {
            if ((this.AddResultsDataPDACompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddResultsDataPDACompleted(this, new AddResultsDataPDACompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/AddResultsAttachments", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int[] AddResultsAttachments(ResultAttachmentWire[] inAttachments) {
            object[] results = this.Invoke("AddResultsAttachments", new object[] {
                        inAttachments});
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddResultsAttachments(ResultAttachmentWire[] inAttachments, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddResultsAttachments", new object[] {
                        inAttachments}, callback, asyncState);
        }
        
        /// <remarks/>
        public int[] EndAddResultsAttachments(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public void AddResultsAttachmentsAsync(ResultAttachmentWire[] inAttachments) {
            this.AddResultsAttachmentsAsync(inAttachments, null);
        }
        
        /// <remarks/>
        public void AddResultsAttachmentsAsync(ResultAttachmentWire[] inAttachments, object userState) {
            if ((this.AddResultsAttachmentsOperationCompleted == null)) {
                this.AddResultsAttachmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddResultsAttachmentsOperationCompleted);
            }
            this.InvokeAsync("AddResultsAttachments", new object[] {
                        inAttachments}, this.AddResultsAttachmentsOperationCompleted, userState);
        }
        
        private void OnAddResultsAttachmentsOperationCompleted(object arg) {
            if ((this.AddResultsAttachmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddResultsAttachmentsCompleted(this, new AddResultsAttachmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/AppendResultAttachment", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AppendResultAttachment(int inAttachID, System.Guid inSurveyID, int inKnownPos, bool inLast, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] inData, out int outKnowPos) {
            object[] results = this.Invoke("AppendResultAttachment", new object[] {
                        inAttachID,
                        inSurveyID,
                        inKnownPos,
                        inLast,
                        inData});
            outKnowPos = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAppendResultAttachment(int inAttachID, System.Guid inSurveyID, int inKnownPos, bool inLast, byte[] inData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AppendResultAttachment", new object[] {
                        inAttachID,
                        inSurveyID,
                        inKnownPos,
                        inLast,
                        inData}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndAppendResultAttachment(System.IAsyncResult asyncResult, out int outKnowPos) {
            object[] results = this.EndInvoke(asyncResult);
            outKnowPos = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void AppendResultAttachmentAsync(int inAttachID, System.Guid inSurveyID, int inKnownPos, bool inLast, byte[] inData) {
            this.AppendResultAttachmentAsync(inAttachID, inSurveyID, inKnownPos, inLast, inData, null);
        }
        
        /// <remarks/>
        public void AppendResultAttachmentAsync(int inAttachID, System.Guid inSurveyID, int inKnownPos, bool inLast, byte[] inData, object userState) {
            if ((this.AppendResultAttachmentOperationCompleted == null)) {
                this.AppendResultAttachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAppendResultAttachmentOperationCompleted);
            }
            this.InvokeAsync("AppendResultAttachment", new object[] {
                        inAttachID,
                        inSurveyID,
                        inKnownPos,
                        inLast,
                        inData}, this.AppendResultAttachmentOperationCompleted, userState);
        }
        
        private void OnAppendResultAttachmentOperationCompleted(object arg) {
            if ((this.AppendResultAttachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AppendResultAttachmentCompleted(this, new AppendResultAttachmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/DeleteResultAttachment", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteResultAttachment(int inAttachID, System.Guid inSurveyID, int inSubjectID, string inReason) {
            object[] results = this.Invoke("DeleteResultAttachment", new object[] {
                        inAttachID,
                        inSurveyID,
                        inSubjectID,
                        inReason});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDeleteResultAttachment(int inAttachID, System.Guid inSurveyID, int inSubjectID, string inReason, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteResultAttachment", new object[] {
                        inAttachID,
                        inSurveyID,
                        inSubjectID,
                        inReason}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndDeleteResultAttachment(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteResultAttachmentAsync(int inAttachID, System.Guid inSurveyID, int inSubjectID, string inReason) {
            this.DeleteResultAttachmentAsync(inAttachID, inSurveyID, inSubjectID, inReason, null);
        }
        
        /// <remarks/>
        public void DeleteResultAttachmentAsync(int inAttachID, System.Guid inSurveyID, int inSubjectID, string inReason, object userState) {
            if ((this.DeleteResultAttachmentOperationCompleted == null)) {
                this.DeleteResultAttachmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteResultAttachmentOperationCompleted);
            }
            this.InvokeAsync("DeleteResultAttachment", new object[] {
                        inAttachID,
                        inSurveyID,
                        inSubjectID,
                        inReason}, this.DeleteResultAttachmentOperationCompleted, userState);
        }
        
        private void OnDeleteResultAttachmentOperationCompleted(object arg) {
            if ((this.DeleteResultAttachmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteResultAttachmentCompleted(this, new DeleteResultAttachmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetSurveyorPackageByVerBlocks", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetSurveyorPackageByVerBlocks(ItemVerInfo[] inClientSurveys, ref string ioLogicVer, int inRetry, int inPlatform, bool inSupportsPartialQuotas, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> inProfileVersion, ref bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, ref bool refGetSubjectAnswersAsURL, ref bool refGetBlocksASync, out ItemRemovingInfo[] outSurveysToRemove, out string outCookie, out int outNumOfBlocks, out int outNumOfItems, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> outServerProfileVersion) {
            object[] results = this.Invoke("GetSurveyorPackageByVerBlocks", new object[] {
                        inClientSurveys,
                        ioLogicVer,
                        inRetry,
                        inPlatform,
                        inSupportsPartialQuotas,
                        inProfileVersion,
                        refGetAttachmentsAsURL,
                        inDoNotTakeExtraBucketsColumns,
                        inBreakServerSubjectsToFiles,
                        refGetSubjectAnswersAsURL,
                        refGetBlocksASync});
            ioLogicVer = ((string)(results[1]));
            refGetAttachmentsAsURL = ((bool)(results[2]));
            refGetSubjectAnswersAsURL = ((bool)(results[3]));
            refGetBlocksASync = ((bool)(results[4]));
            outSurveysToRemove = ((ItemRemovingInfo[])(results[5]));
            outCookie = ((string)(results[6]));
            outNumOfBlocks = ((int)(results[7]));
            outNumOfItems = ((int)(results[8]));
            outServerProfileVersion = ((System.Nullable<System.DateTime>)(results[9]));
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSurveyorPackageByVerBlocks(ItemVerInfo[] inClientSurveys, string ioLogicVer, int inRetry, int inPlatform, bool inSupportsPartialQuotas, System.Nullable<System.DateTime> inProfileVersion, bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, bool refGetSubjectAnswersAsURL, bool refGetBlocksASync, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSurveyorPackageByVerBlocks", new object[] {
                        inClientSurveys,
                        ioLogicVer,
                        inRetry,
                        inPlatform,
                        inSupportsPartialQuotas,
                        inProfileVersion,
                        refGetAttachmentsAsURL,
                        inDoNotTakeExtraBucketsColumns,
                        inBreakServerSubjectsToFiles,
                        refGetSubjectAnswersAsURL,
                        refGetBlocksASync}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetSurveyorPackageByVerBlocks(System.IAsyncResult asyncResult, out string ioLogicVer, out bool refGetAttachmentsAsURL, out bool refGetSubjectAnswersAsURL, out bool refGetBlocksASync, out ItemRemovingInfo[] outSurveysToRemove, out string outCookie, out int outNumOfBlocks, out int outNumOfItems, out System.Nullable<System.DateTime> outServerProfileVersion) {
            object[] results = this.EndInvoke(asyncResult);
            ioLogicVer = ((string)(results[1]));
            refGetAttachmentsAsURL = ((bool)(results[2]));
            refGetSubjectAnswersAsURL = ((bool)(results[3]));
            refGetBlocksASync = ((bool)(results[4]));
            outSurveysToRemove = ((ItemRemovingInfo[])(results[5]));
            outCookie = ((string)(results[6]));
            outNumOfBlocks = ((int)(results[7]));
            outNumOfItems = ((int)(results[8]));
            outServerProfileVersion = ((System.Nullable<System.DateTime>)(results[9]));
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetSurveyorPackageByVerBlocksAsync(ItemVerInfo[] inClientSurveys, string ioLogicVer, int inRetry, int inPlatform, bool inSupportsPartialQuotas, System.Nullable<System.DateTime> inProfileVersion, bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, bool refGetSubjectAnswersAsURL, bool refGetBlocksASync) {
            this.GetSurveyorPackageByVerBlocksAsync(inClientSurveys, ioLogicVer, inRetry, inPlatform, inSupportsPartialQuotas, inProfileVersion, refGetAttachmentsAsURL, inDoNotTakeExtraBucketsColumns, inBreakServerSubjectsToFiles, refGetSubjectAnswersAsURL, refGetBlocksASync, null);
        }
        
        /// <remarks/>
        public void GetSurveyorPackageByVerBlocksAsync(ItemVerInfo[] inClientSurveys, string ioLogicVer, int inRetry, int inPlatform, bool inSupportsPartialQuotas, System.Nullable<System.DateTime> inProfileVersion, bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, bool refGetSubjectAnswersAsURL, bool refGetBlocksASync, object userState) {
            if ((this.GetSurveyorPackageByVerBlocksOperationCompleted == null)) {
                this.GetSurveyorPackageByVerBlocksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSurveyorPackageByVerBlocksOperationCompleted);
            }
            this.InvokeAsync("GetSurveyorPackageByVerBlocks", new object[] {
                        inClientSurveys,
                        ioLogicVer,
                        inRetry,
                        inPlatform,
                        inSupportsPartialQuotas,
                        inProfileVersion,
                        refGetAttachmentsAsURL,
                        inDoNotTakeExtraBucketsColumns,
                        inBreakServerSubjectsToFiles,
                        refGetSubjectAnswersAsURL,
                        refGetBlocksASync}, this.GetSurveyorPackageByVerBlocksOperationCompleted, userState);
        }
        
        private void OnGetSurveyorPackageByVerBlocksOperationCompleted(object arg) {
            if ((this.GetSurveyorPackageByVerBlocksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSurveyorPackageByVerBlocksCompleted(this, new GetSurveyorPackageByVerBlocksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetSurveyorPackageBlocks", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetSurveyorPackageBlocks(ItemVerInfo[] inClientItems, int inRetry, int inPlatform, bool inSupportsPartialQuotas, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> inProfileVersion, ref bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, ref bool refGetSubjectAnswersAsURL, out ItemRemovingInfo[] outItemsToRemove, out string outCookie, out int outNumOfBlocks, out int outNumOfItems, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> outServerProfileVersion) {
            object[] results = this.Invoke("GetSurveyorPackageBlocks", new object[] {
                        inClientItems,
                        inRetry,
                        inPlatform,
                        inSupportsPartialQuotas,
                        inProfileVersion,
                        refGetAttachmentsAsURL,
                        inDoNotTakeExtraBucketsColumns,
                        refGetSubjectAnswersAsURL});
            refGetAttachmentsAsURL = ((bool)(results[1]));
            refGetSubjectAnswersAsURL = ((bool)(results[2]));
            outItemsToRemove = ((ItemRemovingInfo[])(results[3]));
            outCookie = ((string)(results[4]));
            outNumOfBlocks = ((int)(results[5]));
            outNumOfItems = ((int)(results[6]));
            outServerProfileVersion = ((System.Nullable<System.DateTime>)(results[7]));
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSurveyorPackageBlocks(ItemVerInfo[] inClientItems, int inRetry, int inPlatform, bool inSupportsPartialQuotas, System.Nullable<System.DateTime> inProfileVersion, bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool refGetSubjectAnswersAsURL, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSurveyorPackageBlocks", new object[] {
                        inClientItems,
                        inRetry,
                        inPlatform,
                        inSupportsPartialQuotas,
                        inProfileVersion,
                        refGetAttachmentsAsURL,
                        inDoNotTakeExtraBucketsColumns,
                        refGetSubjectAnswersAsURL}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetSurveyorPackageBlocks(System.IAsyncResult asyncResult, out bool refGetAttachmentsAsURL, out bool refGetSubjectAnswersAsURL, out ItemRemovingInfo[] outItemsToRemove, out string outCookie, out int outNumOfBlocks, out int outNumOfItems, out System.Nullable<System.DateTime> outServerProfileVersion) {
            object[] results = this.EndInvoke(asyncResult);
            refGetAttachmentsAsURL = ((bool)(results[1]));
            refGetSubjectAnswersAsURL = ((bool)(results[2]));
            outItemsToRemove = ((ItemRemovingInfo[])(results[3]));
            outCookie = ((string)(results[4]));
            outNumOfBlocks = ((int)(results[5]));
            outNumOfItems = ((int)(results[6]));
            outServerProfileVersion = ((System.Nullable<System.DateTime>)(results[7]));
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetSurveyorPackageBlocksAsync(ItemVerInfo[] inClientItems, int inRetry, int inPlatform, bool inSupportsPartialQuotas, System.Nullable<System.DateTime> inProfileVersion, bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool refGetSubjectAnswersAsURL) {
            this.GetSurveyorPackageBlocksAsync(inClientItems, inRetry, inPlatform, inSupportsPartialQuotas, inProfileVersion, refGetAttachmentsAsURL, inDoNotTakeExtraBucketsColumns, refGetSubjectAnswersAsURL, null);
        }
        
        /// <remarks/>
        public void GetSurveyorPackageBlocksAsync(ItemVerInfo[] inClientItems, int inRetry, int inPlatform, bool inSupportsPartialQuotas, System.Nullable<System.DateTime> inProfileVersion, bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool refGetSubjectAnswersAsURL, object userState) {
            if ((this.GetSurveyorPackageBlocksOperationCompleted == null)) {
                this.GetSurveyorPackageBlocksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSurveyorPackageBlocksOperationCompleted);
            }
            this.InvokeAsync("GetSurveyorPackageBlocks", new object[] {
                        inClientItems,
                        inRetry,
                        inPlatform,
                        inSupportsPartialQuotas,
                        inProfileVersion,
                        refGetAttachmentsAsURL,
                        inDoNotTakeExtraBucketsColumns,
                        refGetSubjectAnswersAsURL}, this.GetSurveyorPackageBlocksOperationCompleted, userState);
        }
        
        private void OnGetSurveyorPackageBlocksOperationCompleted(object arg) {
            if ((this.GetSurveyorPackageBlocksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSurveyorPackageBlocksCompleted(this, new GetSurveyorPackageBlocksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetBlock", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TransferBlock GetBlock(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync, out bool outNoUnit) {
            object[] results = this.Invoke("GetBlock", new object[] {
                        inCookie,
                        inBlockIdx,
                        inGetAttachmentsAsURL,
                        inGetSubjectAnswersAsURL,
                        inGetBlocksASync});
            outNoUnit = ((bool)(results[1]));
            return ((TransferBlock)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetBlock(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBlock", new object[] {
                        inCookie,
                        inBlockIdx,
                        inGetAttachmentsAsURL,
                        inGetSubjectAnswersAsURL,
                        inGetBlocksASync}, callback, asyncState);
        }
        
        /// <remarks/>
        public TransferBlock EndGetBlock(System.IAsyncResult asyncResult, out bool outNoUnit) {
            object[] results = this.EndInvoke(asyncResult);
            outNoUnit = ((bool)(results[1]));
            return ((TransferBlock)(results[0]));
        }
        
        /// <remarks/>
        public void GetBlockAsync(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync) {
            this.GetBlockAsync(inCookie, inBlockIdx, inGetAttachmentsAsURL, inGetSubjectAnswersAsURL, inGetBlocksASync, null);
        }
        
        /// <remarks/>
        public void GetBlockAsync(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync, object userState) {
            if ((this.GetBlockOperationCompleted == null)) {
                this.GetBlockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBlockOperationCompleted);
            }
            this.InvokeAsync("GetBlock", new object[] {
                        inCookie,
                        inBlockIdx,
                        inGetAttachmentsAsURL,
                        inGetSubjectAnswersAsURL,
                        inGetBlocksASync}, this.GetBlockOperationCompleted, userState);
        }
        
        private void OnGetBlockOperationCompleted(object arg) {
            if ((this.GetBlockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBlockCompleted(this, new GetBlockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/UpdateSurveyorsSyncCompleted", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateSurveyorsSyncCompleted(string inCookie, out string outError) {
            object[] results = this.Invoke("UpdateSurveyorsSyncCompleted", new object[] {
                        inCookie});
            outError = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateSurveyorsSyncCompleted(string inCookie, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateSurveyorsSyncCompleted", new object[] {
                        inCookie}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUpdateSurveyorsSyncCompleted(System.IAsyncResult asyncResult, out string outError) {
            object[] results = this.EndInvoke(asyncResult);
            outError = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateSurveyorsSyncCompletedAsync(string inCookie) {
            this.UpdateSurveyorsSyncCompletedAsync(inCookie, null);
        }
        
        /// <remarks/>
        public void UpdateSurveyorsSyncCompletedAsync(string inCookie, object userState) {
            if ((this.UpdateSurveyorsSyncCompletedOperationCompleted == null)) {
                this.UpdateSurveyorsSyncCompletedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSurveyorsSyncCompletedOperationCompleted);
            }
            this.InvokeAsync("UpdateSurveyorsSyncCompleted", new object[] {
                        inCookie}, this.UpdateSurveyorsSyncCompletedOperationCompleted, userState);
        }
        
        private void OnUpdateSurveyorsSyncCompletedOperationCompleted(object arg) {
            if ((this.UpdateSurveyorsSyncCompletedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateSurveyorsSyncCompletedCompleted(this, new UpdateSurveyorsSyncCompletedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/UploadData", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UploadData(int inSID, eDataType inType, string inData) {
            this.Invoke("UploadData", new object[] {
                        inSID,
                        inType,
                        inData});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadData(int inSID, eDataType inType, string inData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadData", new object[] {
                        inSID,
                        inType,
                        inData}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndUploadData(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void UploadDataAsync(int inSID, eDataType inType, string inData) {
            this.UploadDataAsync(inSID, inType, inData, null);
        }
        
        /// <remarks/>
        public void UploadDataAsync(int inSID, eDataType inType, string inData, object userState) {
            if ((this.UploadDataOperationCompleted == null)) {
                this.UploadDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadDataOperationCompleted);
            }
            this.InvokeAsync("UploadData", new object[] {
                        inSID,
                        inType,
                        inData}, this.UploadDataOperationCompleted, userState);
        }
        
        private void OnUploadDataOperationCompleted(object arg) {
            if ((this.UploadDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadDataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/UploadDataInitiateChunks", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadDataInitiateChunks(int inSID, eDataType inType, string inData, bool inIsCompleted, out System.Guid outTicket) {
            object[] results = this.Invoke("UploadDataInitiateChunks", new object[] {
                        inSID,
                        inType,
                        inData,
                        inIsCompleted});
            outTicket = ((System.Guid)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadDataInitiateChunks(int inSID, eDataType inType, string inData, bool inIsCompleted, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadDataInitiateChunks", new object[] {
                        inSID,
                        inType,
                        inData,
                        inIsCompleted}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUploadDataInitiateChunks(System.IAsyncResult asyncResult, out System.Guid outTicket) {
            object[] results = this.EndInvoke(asyncResult);
            outTicket = ((System.Guid)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadDataInitiateChunksAsync(int inSID, eDataType inType, string inData, bool inIsCompleted) {
            this.UploadDataInitiateChunksAsync(inSID, inType, inData, inIsCompleted, null);
        }
        
        /// <remarks/>
        public void UploadDataInitiateChunksAsync(int inSID, eDataType inType, string inData, bool inIsCompleted, object userState) {
            if ((this.UploadDataInitiateChunksOperationCompleted == null)) {
                this.UploadDataInitiateChunksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadDataInitiateChunksOperationCompleted);
            }
            this.InvokeAsync("UploadDataInitiateChunks", new object[] {
                        inSID,
                        inType,
                        inData,
                        inIsCompleted}, this.UploadDataInitiateChunksOperationCompleted, userState);
        }
        
        private void OnUploadDataInitiateChunksOperationCompleted(object arg) {
            if ((this.UploadDataInitiateChunksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadDataInitiateChunksCompleted(this, new UploadDataInitiateChunksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/UploadLogDataFileChunks", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadLogDataFileChunks(string inData, System.Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial, out bool outNewServer, out bool outBlockUpload) {
            object[] results = this.Invoke("UploadLogDataFileChunks", new object[] {
                        inData,
                        inUniqueDeviceInstallID,
                        inDeviceInfo,
                        inSIDs,
                        inIsNotInitial});
            outNewServer = ((bool)(results[1]));
            outBlockUpload = ((bool)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadLogDataFileChunks(string inData, System.Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadLogDataFileChunks", new object[] {
                        inData,
                        inUniqueDeviceInstallID,
                        inDeviceInfo,
                        inSIDs,
                        inIsNotInitial}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUploadLogDataFileChunks(System.IAsyncResult asyncResult, out bool outNewServer, out bool outBlockUpload) {
            object[] results = this.EndInvoke(asyncResult);
            outNewServer = ((bool)(results[1]));
            outBlockUpload = ((bool)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadLogDataFileChunksAsync(string inData, System.Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial) {
            this.UploadLogDataFileChunksAsync(inData, inUniqueDeviceInstallID, inDeviceInfo, inSIDs, inIsNotInitial, null);
        }
        
        /// <remarks/>
        public void UploadLogDataFileChunksAsync(string inData, System.Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial, object userState) {
            if ((this.UploadLogDataFileChunksOperationCompleted == null)) {
                this.UploadLogDataFileChunksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadLogDataFileChunksOperationCompleted);
            }
            this.InvokeAsync("UploadLogDataFileChunks", new object[] {
                        inData,
                        inUniqueDeviceInstallID,
                        inDeviceInfo,
                        inSIDs,
                        inIsNotInitial}, this.UploadLogDataFileChunksOperationCompleted, userState);
        }
        
        private void OnUploadLogDataFileChunksOperationCompleted(object arg) {
            if ((this.UploadLogDataFileChunksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadLogDataFileChunksCompleted(this, new UploadLogDataFileChunksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/UploadDataChunks", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadDataChunks(eDataType inType, System.Guid inTicket, string inData, bool inIsCompleted) {
            object[] results = this.Invoke("UploadDataChunks", new object[] {
                        inType,
                        inTicket,
                        inData,
                        inIsCompleted});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadDataChunks(eDataType inType, System.Guid inTicket, string inData, bool inIsCompleted, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadDataChunks", new object[] {
                        inType,
                        inTicket,
                        inData,
                        inIsCompleted}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUploadDataChunks(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadDataChunksAsync(eDataType inType, System.Guid inTicket, string inData, bool inIsCompleted) {
            this.UploadDataChunksAsync(inType, inTicket, inData, inIsCompleted, null);
        }
        
        /// <remarks/>
        public void UploadDataChunksAsync(eDataType inType, System.Guid inTicket, string inData, bool inIsCompleted, object userState) {
            if ((this.UploadDataChunksOperationCompleted == null)) {
                this.UploadDataChunksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadDataChunksOperationCompleted);
            }
            this.InvokeAsync("UploadDataChunks", new object[] {
                        inType,
                        inTicket,
                        inData,
                        inIsCompleted}, this.UploadDataChunksOperationCompleted, userState);
        }
        
        private void OnUploadDataChunksOperationCompleted(object arg) {
            if ((this.UploadDataChunksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadDataChunksCompleted(this, new UploadDataChunksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/Test", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Test() {
            this.Invoke("Test", new object[0]);
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginTest(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Test", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public void EndTest(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void TestAsync() {
            this.TestAsync(null);
        }
        
        /// <remarks/>
        public void TestAsync(object userState) {
            if ((this.TestOperationCompleted == null)) {
                this.TestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestOperationCompleted);
            }
            this.InvokeAsync("Test", new object[0], this.TestOperationCompleted, userState);
        }
        
        private void OnTestOperationCompleted(object arg) {
            if ((this.TestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/RelevantTypes", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RelevantTypes(eTableNames inTableName, eColumnNames inColName, eExecuteResult inExecuteResult, eSurveyDataNames inSurveyDataNames) {
            this.Invoke("RelevantTypes", new object[] {
                        inTableName,
                        inColName,
                        inExecuteResult,
                        inSurveyDataNames});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRelevantTypes(eTableNames inTableName, eColumnNames inColName, eExecuteResult inExecuteResult, eSurveyDataNames inSurveyDataNames, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RelevantTypes", new object[] {
                        inTableName,
                        inColName,
                        inExecuteResult,
                        inSurveyDataNames}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndRelevantTypes(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void RelevantTypesAsync(eTableNames inTableName, eColumnNames inColName, eExecuteResult inExecuteResult, eSurveyDataNames inSurveyDataNames) {
            this.RelevantTypesAsync(inTableName, inColName, inExecuteResult, inSurveyDataNames, null);
        }
        
        /// <remarks/>
        public void RelevantTypesAsync(eTableNames inTableName, eColumnNames inColName, eExecuteResult inExecuteResult, eSurveyDataNames inSurveyDataNames, object userState) {
            if ((this.RelevantTypesOperationCompleted == null)) {
                this.RelevantTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRelevantTypesOperationCompleted);
            }
            this.InvokeAsync("RelevantTypes", new object[] {
                        inTableName,
                        inColName,
                        inExecuteResult,
                        inSurveyDataNames}, this.RelevantTypesOperationCompleted, userState);
        }
        
        private void OnRelevantTypesOperationCompleted(object arg) {
            if ((this.RelevantTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RelevantTypesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/GetUserPendingMessages", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserPendingMessagesWire[] GetUserPendingMessages() {
            object[] results = this.Invoke("GetUserPendingMessages", new object[0]);
            return ((UserPendingMessagesWire[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUserPendingMessages(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserPendingMessages", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public UserPendingMessagesWire[] EndGetUserPendingMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserPendingMessagesWire[])(results[0]));
        }
        
        /// <remarks/>
        public void GetUserPendingMessagesAsync() {
            this.GetUserPendingMessagesAsync(null);
        }
        
        /// <remarks/>
        public void GetUserPendingMessagesAsync(object userState) {
            if ((this.GetUserPendingMessagesOperationCompleted == null)) {
                this.GetUserPendingMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUserPendingMessagesOperationCompleted);
            }
            this.InvokeAsync("GetUserPendingMessages", new object[0], this.GetUserPendingMessagesOperationCompleted, userState);
        }
        
        private void OnGetUserPendingMessagesOperationCompleted(object arg) {
            if ((this.GetUserPendingMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUserPendingMessagesCompleted(this, new GetUserPendingMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [Lorbenix.GenLib.WebServices.Extensions.CompressExtensionAttribute(true)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/SendEmail", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, System.Guid inSurveyID, out string outError) {
            object[] results = this.Invoke("SendEmail", new object[] {
                        inProviderName,
                        inSubject,
                        inFrom,
                        inTo,
                        inCC,
                        inBCC,
                        inMessage,
                        inIsMessageHTML,
                        inSurveyID});
            outError = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, System.Guid inSurveyID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendEmail", new object[] {
                        inProviderName,
                        inSubject,
                        inFrom,
                        inTo,
                        inCC,
                        inBCC,
                        inMessage,
                        inIsMessageHTML,
                        inSurveyID}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndSendEmail(System.IAsyncResult asyncResult, out string outError) {
            object[] results = this.EndInvoke(asyncResult);
            outError = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SendEmailAsync(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, System.Guid inSurveyID) {
            this.SendEmailAsync(inProviderName, inSubject, inFrom, inTo, inCC, inBCC, inMessage, inIsMessageHTML, inSurveyID, null);
        }
        
        /// <remarks/>
        public void SendEmailAsync(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, System.Guid inSurveyID, object userState) {
            if ((this.SendEmailOperationCompleted == null)) {
                this.SendEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendEmailOperationCompleted);
            }
            this.InvokeAsync("SendEmail", new object[] {
                        inProviderName,
                        inSubject,
                        inFrom,
                        inTo,
                        inCC,
                        inBCC,
                        inMessage,
                        inIsMessageHTML,
                        inSurveyID}, this.SendEmailOperationCompleted, userState);
        }
        
        private void OnSendEmailOperationCompleted(object arg) {
            if ((this.SendEmailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendEmailCompleted(this, new SendEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserLoginInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthInfoHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://lorbenix.net/STG_WebServices/UploadSubjectProgressReport", RequestNamespace="http://lorbenix.net/STG_WebServices", ResponseNamespace="http://lorbenix.net/STG_WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UploadSubjectProgressReport(CAPISubjectProgressReportWire[] inWires) {
            object[] results = this.Invoke("UploadSubjectProgressReport", new object[] {
                        inWires});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadSubjectProgressReport(CAPISubjectProgressReportWire[] inWires, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadSubjectProgressReport", new object[] {
                        inWires}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndUploadSubjectProgressReport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void UploadSubjectProgressReportAsync(CAPISubjectProgressReportWire[] inWires) {
            this.UploadSubjectProgressReportAsync(inWires, null);
        }
        
        /// <remarks/>
        public void UploadSubjectProgressReportAsync(CAPISubjectProgressReportWire[] inWires, object userState) {
            if ((this.UploadSubjectProgressReportOperationCompleted == null)) {
                this.UploadSubjectProgressReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadSubjectProgressReportOperationCompleted);
            }
            this.InvokeAsync("UploadSubjectProgressReport", new object[] {
                        inWires}, this.UploadSubjectProgressReportOperationCompleted, userState);
        }
        
        private void OnUploadSubjectProgressReportOperationCompleted(object arg) {
            if ((this.UploadSubjectProgressReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadSubjectProgressReportCompleted(this, new UploadSubjectProgressReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}

#pragma warning restore 1591
