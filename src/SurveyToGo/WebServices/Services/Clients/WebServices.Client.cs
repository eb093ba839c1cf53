namespace SurveyToGo.WebServices.Services.Clients {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using SurveyToGo.ServerClientEnums;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://lorbenix.net/STG_WebServices", IsNullable=false)]
    public class UserLoginInfoHeader : System.Web.Services.Protocols.SoapHeader {
        
        private string computerNameField;
        
        private string hardwareIDField;
        
        private string organizationField;
        
        private string userNameField;
        
        private string extRefNumField;
        
        private string clientNameField;
        
        private string passwordField;
        
        private string keyField;
        
        private string clientVersionField;
        
        private string appNameField;
        
        private eAuthClientType clientTypeField;
        
        private bool isActiveField;
        
        private int deviceIDField;
        
        private int sIDField;
        
        private eAuthClientFlags clientFlagsField;
        
        private string oSVersionField;
        
        private string oSNameField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        /// <remarks/>
        public string HardwareID {
            get {
                return this.hardwareIDField;
            }
            set {
                this.hardwareIDField = value;
            }
        }
        
        /// <remarks/>
        public string Organization {
            get {
                return this.organizationField;
            }
            set {
                this.organizationField = value;
            }
        }
        
        /// <remarks/>
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        public string ExtRefNum {
            get {
                return this.extRefNumField;
            }
            set {
                this.extRefNumField = value;
            }
        }
        
        /// <remarks/>
        public string ClientName {
            get {
                return this.clientNameField;
            }
            set {
                this.clientNameField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string ClientVersion {
            get {
                return this.clientVersionField;
            }
            set {
                this.clientVersionField = value;
            }
        }
        
        /// <remarks/>
        public string AppName {
            get {
                return this.appNameField;
            }
            set {
                this.appNameField = value;
            }
        }
        
        /// <remarks/>
        public eAuthClientType ClientType {
            get {
                return this.clientTypeField;
            }
            set {
                this.clientTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        /// <remarks/>
        public int DeviceID {
            get {
                return this.deviceIDField;
            }
            set {
                this.deviceIDField = value;
            }
        }
        
        /// <remarks/>
        public int SID {
            get {
                return this.sIDField;
            }
            set {
                this.sIDField = value;
            }
        }
        
        /// <remarks/>
        public eAuthClientFlags ClientFlags {
            get {
                return this.clientFlagsField;
            }
            set {
                this.clientFlagsField = value;
            }
        }
        
        /// <remarks/>
        public string OSVersion {
            get {
                return this.oSVersionField;
            }
            set {
                this.oSVersionField = value;
            }
        }
        
        /// <remarks/>
        public string OSName {
            get {
                return this.oSNameField;
            }
            set {
                this.oSNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class CAPISubjectProgressReportWire {
        
        private bool partialField;
        
        private bool byUserField;
        
        private int subjectIDField;
        
        private int deletedField;
        
        private System.Guid uniqueNumField;
        
        private int versionField;
        
        private System.Guid surveyIDField;
        
        private string userIDField;
        
        private bool completedField;
        
        private int lastVisitedQuesIDField;
        
        private int flagsField;
        
        private long flags2Field;
        
        private long qualityControlFlagField;
        
        private int canceledOutField;
        
        private int filteredOutField;
        
        private int exceededQuotaField;
        
        private int statusField;
        
        private bool testField;
        
        private System.DateTime visitStartField;
        
        private System.DateTime submitTimeField;
        
        private int clientDurationField;
        
        private int surveyVersionField;
        
        private string nameField;
        
        private string subjectDataField;
        
        private string secondsFromLastInterviewField;
        
        private string metersFromLastInterviewField;
        
        private string latitudeField;
        
        private string longitudeField;
        
        public CAPISubjectProgressReportWire() {
            this.lastVisitedQuesIDField = -1;
            this.canceledOutField = -1;
            this.filteredOutField = -1;
            this.exceededQuotaField = -1;
            this.nameField = "";
            this.subjectDataField = "";
        }
        
        /// <remarks/>
        public bool Partial {
            get {
                return this.partialField;
            }
            set {
                this.partialField = value;
            }
        }
        
        /// <remarks/>
        public bool ByUser {
            get {
                return this.byUserField;
            }
            set {
                this.byUserField = value;
            }
        }
        
        /// <remarks/>
        public int SubjectID {
            get {
                return this.subjectIDField;
            }
            set {
                this.subjectIDField = value;
            }
        }
        
        /// <remarks/>
        public int Deleted {
            get {
                return this.deletedField;
            }
            set {
                this.deletedField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid UniqueNum {
            get {
                return this.uniqueNumField;
            }
            set {
                this.uniqueNumField = value;
            }
        }
        
        /// <remarks/>
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid SurveyID {
            get {
                return this.surveyIDField;
            }
            set {
                this.surveyIDField = value;
            }
        }
        
        /// <remarks/>
        public string UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
        
        /// <remarks/>
        public bool Completed {
            get {
                return this.completedField;
            }
            set {
                this.completedField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int LastVisitedQuesID {
            get {
                return this.lastVisitedQuesIDField;
            }
            set {
                this.lastVisitedQuesIDField = value;
            }
        }
        
        /// <remarks/>
        public int Flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
            }
        }
        
        /// <remarks/>
        public long Flags2 {
            get {
                return this.flags2Field;
            }
            set {
                this.flags2Field = value;
            }
        }
        
        /// <remarks/>
        public long QualityControlFlag {
            get {
                return this.qualityControlFlagField;
            }
            set {
                this.qualityControlFlagField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int CanceledOut {
            get {
                return this.canceledOutField;
            }
            set {
                this.canceledOutField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int FilteredOut {
            get {
                return this.filteredOutField;
            }
            set {
                this.filteredOutField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int ExceededQuota {
            get {
                return this.exceededQuotaField;
            }
            set {
                this.exceededQuotaField = value;
            }
        }
        
        /// <remarks/>
        public int Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public bool Test {
            get {
                return this.testField;
            }
            set {
                this.testField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime VisitStart {
            get {
                return this.visitStartField;
            }
            set {
                this.visitStartField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime SubmitTime {
            get {
                return this.submitTimeField;
            }
            set {
                this.submitTimeField = value;
            }
        }
        
        /// <remarks/>
        public int ClientDuration {
            get {
                return this.clientDurationField;
            }
            set {
                this.clientDurationField = value;
            }
        }
        
        /// <remarks/>
        public int SurveyVersion {
            get {
                return this.surveyVersionField;
            }
            set {
                this.surveyVersionField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("")]
        public string SubjectData {
            get {
                return this.subjectDataField;
            }
            set {
                this.subjectDataField = value;
            }
        }
        
        /// <remarks/>
        public string SecondsFromLastInterview {
            get {
                return this.secondsFromLastInterviewField;
            }
            set {
                this.secondsFromLastInterviewField = value;
            }
        }
        
        /// <remarks/>
        public string MetersFromLastInterview {
            get {
                return this.metersFromLastInterviewField;
            }
            set {
                this.metersFromLastInterviewField = value;
            }
        }
        
        /// <remarks/>
        public string Latitude {
            get {
                return this.latitudeField;
            }
            set {
                this.latitudeField = value;
            }
        }
        
        /// <remarks/>
        public string Longitude {
            get {
                return this.longitudeField;
            }
            set {
                this.longitudeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class UserPendingMessagesWire {
        
        private int idField;
        
        private eUserPendingMessagesType msgTypeField;
        
        private System.DateTime dateField;
        
        private string dataField;
        
        /// <remarks/>
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public eUserPendingMessagesType MsgType {
            get {
                return this.msgTypeField;
            }
            set {
                this.msgTypeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class TransferItemPart {
        
        private System.Guid itemIDField;
        
        private int partIdxField;
        
        private int itemPartCountField;
        
        private byte[] partDataField;
        
        private eTransferItemType typeField;
        
        private int versionField;
        
        /// <remarks/>
        public System.Guid ItemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        /// <remarks/>
        public int PartIdx {
            get {
                return this.partIdxField;
            }
            set {
                this.partIdxField = value;
            }
        }
        
        /// <remarks/>
        public int ItemPartCount {
            get {
                return this.itemPartCountField;
            }
            set {
                this.itemPartCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PartData {
            get {
                return this.partDataField;
            }
            set {
                this.partDataField = value;
            }
        }
        
        /// <remarks/>
        public eTransferItemType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class TransferBlock {
        
        private int sizeField;
        
        private int idxField;
        
        private int countField;
        
        private TransferItemPart[] partsField;
        
        /// <remarks/>
        public int Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public int Idx {
            get {
                return this.idxField;
            }
            set {
                this.idxField = value;
            }
        }
        
        /// <remarks/>
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        /// <remarks/>
        public TransferItemPart[] Parts {
            get {
                return this.partsField;
            }
            set {
                this.partsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class ItemRemovingInfo {
        
        private System.Guid itemIDField;
        
        private int itemIDIntField;
        
        private eItemType typeField;
        
        /// <remarks/>
        public System.Guid ItemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        /// <remarks/>
        public int ItemIDInt {
            get {
                return this.itemIDIntField;
            }
            set {
                this.itemIDIntField = value;
            }
        }
        
        /// <remarks/>
        public eItemType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class ItemVerInfo {
        
        private System.Guid itemIDField;
        
        private int itemIDIntField;
        
        private int versionField;
        
        private eItemType typeField;
        
        /// <remarks/>
        public System.Guid ItemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        /// <remarks/>
        public int ItemIDInt {
            get {
                return this.itemIDIntField;
            }
            set {
                this.itemIDIntField = value;
            }
        }
        
        /// <remarks/>
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        public eItemType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class ResultAttachmentWire {
        
        private int attachIDField;
        
        private int subjectIDField;
        
        private byte[] dataField;
        
        private int typeField;
        
        private System.Guid surveyIDField;
        
        private int idxField;
        
        private string nameField;
        
        private int questionIDField;
        
        private int flagsField;
        
        private string descriptionField;
        
        private bool isCompleteField;
        
        private int sizeField;
        
        private bool dataTooBigField;
        
        private string mimeTypeField;
        
        private int iterationIdxField;
        
        private string iterationValueField;
        
        private byte rotationField;
        
        private System.Guid clientAssignedIDField;
        
        private System.DateTime createdDateField;
        
        /// <remarks/>
        public int AttachID {
            get {
                return this.attachIDField;
            }
            set {
                this.attachIDField = value;
            }
        }
        
        /// <remarks/>
        public int SubjectID {
            get {
                return this.subjectIDField;
            }
            set {
                this.subjectIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        /// <remarks/>
        public int Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid SurveyID {
            get {
                return this.surveyIDField;
            }
            set {
                this.surveyIDField = value;
            }
        }
        
        /// <remarks/>
        public int Idx {
            get {
                return this.idxField;
            }
            set {
                this.idxField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public int QuestionID {
            get {
                return this.questionIDField;
            }
            set {
                this.questionIDField = value;
            }
        }
        
        /// <remarks/>
        public int Flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public bool IsComplete {
            get {
                return this.isCompleteField;
            }
            set {
                this.isCompleteField = value;
            }
        }
        
        /// <remarks/>
        public int Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public bool DataTooBig {
            get {
                return this.dataTooBigField;
            }
            set {
                this.dataTooBigField = value;
            }
        }
        
        /// <remarks/>
        public string MimeType {
            get {
                return this.mimeTypeField;
            }
            set {
                this.mimeTypeField = value;
            }
        }
        
        /// <remarks/>
        public int IterationIdx {
            get {
                return this.iterationIdxField;
            }
            set {
                this.iterationIdxField = value;
            }
        }
        
        /// <remarks/>
        public string IterationValue {
            get {
                return this.iterationValueField;
            }
            set {
                this.iterationValueField = value;
            }
        }
        
        /// <remarks/>
        public byte Rotation {
            get {
                return this.rotationField;
            }
            set {
                this.rotationField = value;
            }
        }

        /// <remarks/>
        public System.Guid ClientAssignedID {
            get {
                return this.clientAssignedIDField;
            }
            set {
                this.clientAssignedIDField = value;
            }
        }

        /// <remarks/>
        public System.DateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class SubjectReturnWire {
        
        private int subjectIDField;
        
        private int versionField;
        
        public SubjectReturnWire() {
            this.subjectIDField = -1;
            this.versionField = -1;
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int SubjectID {
            get {
                return this.subjectIDField;
            }
            set {
                this.subjectIDField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class ServerLogWire {
        
        private string messageField;
        
        private System.DateTime updateTimeField;
        
        private int sIDField;
        
        /// <remarks/>
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime UpdateTime {
            get {
                return this.updateTimeField;
            }
            set {
                this.updateTimeField = value;
            }
        }
        
        /// <remarks/>
        public int SID {
            get {
                return this.sIDField;
            }
            set {
                this.sIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class SecurityRolesPermissionsWire {
        
        private System.Guid itemIDField;
        
        private int itemTypeField;
        
        private long readRightsField;
        
        private long writeRightsField;
        
        private long fullRightsField;
        
        /// <remarks/>
        public System.Guid ItemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        /// <remarks/>
        public int ItemType {
            get {
                return this.itemTypeField;
            }
            set {
                this.itemTypeField = value;
            }
        }
        
        /// <remarks/>
        public long ReadRights {
            get {
                return this.readRightsField;
            }
            set {
                this.readRightsField = value;
            }
        }
        
        /// <remarks/>
        public long WriteRights {
            get {
                return this.writeRightsField;
            }
            set {
                this.writeRightsField = value;
            }
        }
        
        /// <remarks/>
        public long FullRights {
            get {
                return this.fullRightsField;
            }
            set {
                this.fullRightsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    public class User {
        
        private SecurityRolesPermissionsWire securityRolesPermissionsField;
        
        private string firstNameField;
        
        private string lastNameField;
        
        private bool useSecurityRolesField;
        
        private int flagsField;
        
        private int deviceIDField;
        
        private string orgPropsFlagsField;
        
        private string orgPropsFlags2Field;
        
        private string orgPropsRightsField;
        
        private string orgMaxFileSizeField;
        
        private string userNameField;
        
        private string passwordField;
        
        private string userIDField;
        
        private string orgIDField;
        
        private string extRefNumField;
        
        private string orgEnglishNameField;

        private string extRefIDField;

        private bool isActiveField;
        
        private bool isSurveyorField;
        
        private eUserType userTypeField;
        
        private int userTypeIntField;
        
        private bool isLockedField;
        
        private int attemptsField;
        
        private System.DateTime createdDateField;
        
        /// <remarks/>
        public SecurityRolesPermissionsWire SecurityRolesPermissions {
            get {
                return this.securityRolesPermissionsField;
            }
            set {
                this.securityRolesPermissionsField = value;
            }
        }
        
        /// <remarks/>
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        /// <remarks/>
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        /// <remarks/>
        public bool UseSecurityRoles {
            get {
                return this.useSecurityRolesField;
            }
            set {
                this.useSecurityRolesField = value;
            }
        }
        
        /// <remarks/>
        public int Flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
            }
        }
        
        /// <remarks/>
        public int DeviceID {
            get {
                return this.deviceIDField;
            }
            set {
                this.deviceIDField = value;
            }
        }
        
        /// <remarks/>
        public string OrgPropsFlags {
            get {
                return this.orgPropsFlagsField;
            }
            set {
                this.orgPropsFlagsField = value;
            }
        }
        
        /// <remarks/>
        public string OrgPropsFlags2 {
            get {
                return this.orgPropsFlags2Field;
            }
            set {
                this.orgPropsFlags2Field = value;
            }
        }
        
        /// <remarks/>
        public string OrgPropsRights {
            get {
                return this.orgPropsRightsField;
            }
            set {
                this.orgPropsRightsField = value;
            }
        }
        
        /// <remarks/>
        public string OrgMaxFileSize {
            get {
                return this.orgMaxFileSizeField;
            }
            set {
                this.orgMaxFileSizeField = value;
            }
        }
        
        /// <remarks/>
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
        
        /// <remarks/>
        public string OrgID {
            get {
                return this.orgIDField;
            }
            set {
                this.orgIDField = value;
            }
        }
        
        /// <remarks/>
        public string ExtRefNum {
            get {
                return this.extRefNumField;
            }
            set {
                this.extRefNumField = value;
            }
        }
        
        /// <remarks/>
        public string OrgEnglishName {
            get {
                return this.orgEnglishNameField;
            }
            set {
                this.orgEnglishNameField = value;
            }
        }
        
        /// <remarks/>
        public string ExtRefID {
            get {
                return this.extRefIDField;
            }
            set {
                this.extRefIDField = value;
            }
        }
        
        /// <remarks/>
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        /// <remarks/>
        public bool IsSurveyor {
            get {
                return this.isSurveyorField;
            }
            set {
                this.isSurveyorField = value;
            }
        }
        
        /// <remarks/>
        public eUserType UserType {
            get {
                return this.userTypeField;
            }
            set {
                this.userTypeField = value;
            }
        }
        
        /// <remarks/>
        public int UserTypeInt {
            get {
                return this.userTypeIntField;
            }
            set {
                this.userTypeIntField = value;
            }
        }
        
        /// <remarks/>
        public bool IsLocked {
            get {
                return this.isLockedField;
            }
            set {
                this.isLockedField = value;
            }
        }
        
        /// <remarks/>
        public int Attempts {
            get {
                return this.attemptsField;
            }
            set {
                this.attemptsField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lorbenix.net/STG_WebServices")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://lorbenix.net/STG_WebServices", IsNullable=false)]
    public class AuthInfoHeader : System.Web.Services.Protocols.SoapHeader {
        
        private eLoginError loginErrorField;
        
        private bool hasPendingMessagesField;
        
        private bool accountLockedField;
        
        private bool notAuthorizedField;
        
        private bool notLoggedinField;
        
        private bool noCreditsField;

        private bool deletedSurveyField;
        
        private bool showErrorMessageField;
        
        private string errorMessageField;
        
        private string serverVersionField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public eLoginError LoginError {
            get {
                return this.loginErrorField;
            }
            set {
                this.loginErrorField = value;
            }
        }
        
        /// <remarks/>
        public bool HasPendingMessages {
            get {
                return this.hasPendingMessagesField;
            }
            set {
                this.hasPendingMessagesField = value;
            }
        }
        
        /// <remarks/>
        public bool AccountLocked {
            get {
                return this.accountLockedField;
            }
            set {
                this.accountLockedField = value;
            }
        }
        
        /// <remarks/>
        public bool NotAuthorized {
            get {
                return this.notAuthorizedField;
            }
            set {
                this.notAuthorizedField = value;
            }
        }
        
        /// <remarks/>
        public bool NotLoggedin {
            get {
                return this.notLoggedinField;
            }
            set {
                this.notLoggedinField = value;
            }
        }
        
        /// <remarks/>
        public bool NoCredits {
            get {
                return this.noCreditsField;
            }
            set {
                this.noCreditsField = value;
            }
        }
        
        /// <remarks/>
        public bool DeletedSurvey {
            get {
                return this.deletedSurveyField;
            }
            set {
                this.deletedSurveyField = value;
            }
        }
        
        /// <remarks/>
        public bool ShowErrorMessage {
            get {
                return this.showErrorMessageField;
            }
            set {
                this.showErrorMessageField = value;
            }
        }
        
        /// <remarks/>
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        /// <remarks/>
        public string ServerVersion {
            get {
                return this.serverVersionField;
            }
            set {
                this.serverVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
}
