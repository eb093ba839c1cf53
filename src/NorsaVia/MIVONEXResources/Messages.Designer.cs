namespace NorsaVia.MIVONEXResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Messages {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NorsaVia.MIVONEXResources.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AlertDeviceNotConnected {
            get {
                return ResourceManager.GetString("AlertDeviceNotConnected", resourceCulture);
            }
        }
        
        internal static string EEQuotaExceeded {
            get {
                return ResourceManager.GetString("EEQuotaExceeded", resourceCulture);
            }
        }
        
        internal static string EmuActionMenu {
            get {
                return ResourceManager.GetString("EmuActionMenu", resourceCulture);
            }
        }
        
        internal static string EmuChapterMenu {
            get {
                return ResourceManager.GetString("EmuChapterMenu", resourceCulture);
            }
        }
        
        internal static string EmuLanguagesMenu {
            get {
                return ResourceManager.GetString("EmuLanguagesMenu", resourceCulture);
            }
        }
        
        internal static string EmuMoreMenu {
            get {
                return ResourceManager.GetString("EmuMoreMenu", resourceCulture);
            }
        }
        
        internal static string err_ResultsDal_UploadResults {
            get {
                return ResourceManager.GetString("err_ResultsDal_UploadResults", resourceCulture);
            }
        }
        
        internal static string err_ResultsDal_UploadResults_ServerVersion {
            get {
                return ResourceManager.GetString("err_ResultsDal_UploadResults_ServerVersion", resourceCulture);
            }
        }
        
        internal static string GPS_Invalid_property {
            get {
                return ResourceManager.GetString("GPS_Invalid_property", resourceCulture);
            }
        }
        
        internal static string GPS_Status_Unknown {
            get {
                return ResourceManager.GetString("GPS_Status_Unknown", resourceCulture);
            }
        }
        
        internal static string Hide_GPS_status_button {
            get {
                return ResourceManager.GetString("Hide_GPS_status_button", resourceCulture);
            }
        }
        
        internal static string IsResourceIsHebrew {
            get {
                return ResourceManager.GetString("IsResourceIsHebrew", resourceCulture);
            }
        }
        
        internal static string IsResourceIsRTL {
            get {
                return ResourceManager.GetString("IsResourceIsRTL", resourceCulture);
            }
        }
        
        internal static string lbl_LoginForm_LoginPhase1 {
            get {
                return ResourceManager.GetString("lbl_LoginForm_LoginPhase1", resourceCulture);
            }
        }
        
        internal static string lbl_LoginForm_LoginPhase2 {
            get {
                return ResourceManager.GetString("lbl_LoginForm_LoginPhase2", resourceCulture);
            }
        }
        
        internal static string lbl_LoginForm_LoginPhase3 {
            get {
                return ResourceManager.GetString("lbl_LoginForm_LoginPhase3", resourceCulture);
            }
        }
        
        internal static string lbl_LoginForm_LoginPhase4 {
            get {
                return ResourceManager.GetString("lbl_LoginForm_LoginPhase4", resourceCulture);
            }
        }
        
        internal static string lbl_MainForm_ResultsCount {
            get {
                return ResourceManager.GetString("lbl_MainForm_ResultsCount", resourceCulture);
            }
        }
        
        internal static string lbl_MainForm_ResultsCountCompleted {
            get {
                return ResourceManager.GetString("lbl_MainForm_ResultsCountCompleted", resourceCulture);
            }
        }
        
        internal static string lbl_MainForm_ResultsCountFiltered {
            get {
                return ResourceManager.GetString("lbl_MainForm_ResultsCountFiltered", resourceCulture);
            }
        }
        
        internal static string lbl_MainForm_ResultsCountPartial {
            get {
                return ResourceManager.GetString("lbl_MainForm_ResultsCountPartial", resourceCulture);
            }
        }
        
        internal static string lbl_MainForm_SurveyNameErr {
            get {
                return ResourceManager.GetString("lbl_MainForm_SurveyNameErr", resourceCulture);
            }
        }
        
        internal static string lbl_SelectSurveyForm_CheckingForUpdates {
            get {
                return ResourceManager.GetString("lbl_SelectSurveyForm_CheckingForUpdates", resourceCulture);
            }
        }
        
        internal static string lbl_SelectSurveyForm_LoadingList {
            get {
                return ResourceManager.GetString("lbl_SelectSurveyForm_LoadingList", resourceCulture);
            }
        }
        
        internal static string lbl_SelectSurveyForm_LoadingSurvey {
            get {
                return ResourceManager.GetString("lbl_SelectSurveyForm_LoadingSurvey", resourceCulture);
            }
        }
        
        internal static string lbl_SelectSurveyForm_ToContinue {
            get {
                return ResourceManager.GetString("lbl_SelectSurveyForm_ToContinue", resourceCulture);
            }
        }
        
        internal static string lbl_SynStatBar_Results {
            get {
                return ResourceManager.GetString("lbl_SynStatBar_Results", resourceCulture);
            }
        }
        
        internal static string lbl_SynStatBar_Surveys {
            get {
                return ResourceManager.GetString("lbl_SynStatBar_Surveys", resourceCulture);
            }
        }
        
        internal static string lbl_SynStatBar_Version {
            get {
                return ResourceManager.GetString("lbl_SynStatBar_Version", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Flag_Charging {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Flag_Charging", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Flag_Critical {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Flag_Critical", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Flag_High {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Flag_High", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Flag_Low {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Flag_Low", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Flag_NoBat {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Flag_NoBat", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Flag_Unknown {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Flag_Unknown", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Status_Offline {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Status_Offline", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Status_Online {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Status_Online", resourceCulture);
            }
        }
        
        internal static string lbl_SysPwrCTrl_Status_Unkown {
            get {
                return ResourceManager.GetString("lbl_SysPwrCTrl_Status_Unkown", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_BadOnLineSettings {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_BadOnLineSettings", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_DBError {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_DBError", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_IncompVer {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_IncompVer", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_NoOnLineUser {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_NoOnLineUser", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_ProxyError {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_ProxyError", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_ServerError {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_ServerError", resourceCulture);
            }
        }
        
        internal static string msg_err_LoginForm_UnKnown {
            get {
                return ResourceManager.GetString("msg_err_LoginForm_UnKnown", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_BackupFailed {
            get {
                return ResourceManager.GetString("msg_err_MainForm_BackupFailed", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_BackupFailed_SD {
            get {
                return ResourceManager.GetString("msg_err_MainForm_BackupFailed_SD", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_ClearSurveyResults {
            get {
                return ResourceManager.GetString("msg_err_MainForm_ClearSurveyResults", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_NoQuestions {
            get {
                return ResourceManager.GetString("msg_err_MainForm_NoQuestions", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_QuotaFull {
            get {
                return ResourceManager.GetString("msg_err_MainForm_QuotaFull", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_RemoveResult {
            get {
                return ResourceManager.GetString("msg_err_MainForm_RemoveResult", resourceCulture);
            }
        }
        
        internal static string msg_err_MainForm_Synchronizing {
            get {
                return ResourceManager.GetString("msg_err_MainForm_Synchronizing", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_BadOnLineSettings {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_BadOnLineSettings", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_ConnectionErr {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_ConnectionErr", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_LoadFailed {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_LoadFailed", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_InvalidSurvey {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_InvalidSurvey", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_NoOnLineUser {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_NoOnLineUser", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_ProxyError {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_ProxyError", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_ServerError {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_ServerError", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_UnKnown {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_UnKnown", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_VersionError {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_VersionError", resourceCulture);
            }
        }
        
        internal static string msg_err_SelectSurveyForm_WrongVersion {
            get {
                return ResourceManager.GetString("msg_err_SelectSurveyForm_WrongVersion", resourceCulture);
            }
        }
        
        internal static string msg_MainForm_BackupSucceeded {
            get {
                return ResourceManager.GetString("msg_MainForm_BackupSucceeded", resourceCulture);
            }
        }
        
        internal static string msg_MainForm_ResultBeingUploaded {
            get {
                return ResourceManager.GetString("msg_MainForm_ResultBeingUploaded", resourceCulture);
            }
        }
        
        internal static string msg_MainForm_ResultsBeingUploaded {
            get {
                return ResourceManager.GetString("msg_MainForm_ResultsBeingUploaded", resourceCulture);
            }
        }
        
        internal static string msg_MainForm_ResultsUploaded {
            get {
                return ResourceManager.GetString("msg_MainForm_ResultsUploaded", resourceCulture);
            }
        }
        
        internal static string msg_OptionForm_Reboot {
            get {
                return ResourceManager.GetString("msg_OptionForm_Reboot", resourceCulture);
            }
        }
        
        internal static string msg_OptionsForm_ClearArchive {
            get {
                return ResourceManager.GetString("msg_OptionsForm_ClearArchive", resourceCulture);
            }
        }
        
        internal static string msg_OptionsForm_ConnectionFailed {
            get {
                return ResourceManager.GetString("msg_OptionsForm_ConnectionFailed", resourceCulture);
            }
        }
        
        internal static string msg_OptionsForm_ConnectionFailedAuth {
            get {
                return ResourceManager.GetString("msg_OptionsForm_ConnectionFailedAuth", resourceCulture);
            }
        }
        
        internal static string msg_OptionsForm_ConnectionFailedWeb {
            get {
                return ResourceManager.GetString("msg_OptionsForm_ConnectionFailedWeb", resourceCulture);
            }
        }
        
        internal static string msg_OptionsForm_ConnectionVerified {
            get {
                return ResourceManager.GetString("msg_OptionsForm_ConnectionVerified", resourceCulture);
            }
        }
        
        internal static string msg_PleaseFillReason {
            get {
                return ResourceManager.GetString("msg_PleaseFillReason", resourceCulture);
            }
        }
        
        internal static string QuestionFormSaved {
            get {
                return ResourceManager.GetString("QuestionFormSaved", resourceCulture);
            }
        }
        
        internal static string QuestionFormSurveyCanceled {
            get {
                return ResourceManager.GetString("QuestionFormSurveyCanceled", resourceCulture);
            }
        }
        
        internal static string QuestionFormSurveyFiltered {
            get {
                return ResourceManager.GetString("QuestionFormSurveyFiltered", resourceCulture);
            }
        }
        
        internal static string msg_SelectSurveyForm_SyncSurveysSuccess {
            get {
                return ResourceManager.GetString("msg_SelectSurveyForm_SyncSurveysSuccess", resourceCulture);
            }
        }
        
        internal static string msg_SelectSurveyForm_SyncVersionNoNeed {
            get {
                return ResourceManager.GetString("msg_SelectSurveyForm_SyncVersionNoNeed", resourceCulture);
            }
        }
        
        internal static string msg_SelectSurveyForm_SyncVersionSuccess {
            get {
                return ResourceManager.GetString("msg_SelectSurveyForm_SyncVersionSuccess", resourceCulture);
            }
        }
        
        internal static string msg_SelectSurveyForm_UploadResults {
            get {
                return ResourceManager.GetString("msg_SelectSurveyForm_UploadResults", resourceCulture);
            }
        }
        
        internal static string msg_SelectSurveyForm_UploadResultsSuccess {
            get {
                return ResourceManager.GetString("msg_SelectSurveyForm_UploadResultsSuccess", resourceCulture);
            }
        }
        
        internal static string msg_SysPwrCtrl_Frmt_MainMsg {
            get {
                return ResourceManager.GetString("msg_SysPwrCtrl_Frmt_MainMsg", resourceCulture);
            }
        }
        
        internal static string msg_ttl_LoginForm_LoginFailed {
            get {
                return ResourceManager.GetString("msg_ttl_LoginForm_LoginFailed", resourceCulture);
            }
        }
        
        internal static string msg_ttl_QuestionForm_Comments {
            get {
                return ResourceManager.GetString("msg_ttl_QuestionForm_Comments", resourceCulture);
            }
        }
        
        internal static string msg_ttl_QuestionForm_SureToCancel {
            get {
                return ResourceManager.GetString("msg_ttl_QuestionForm_SureToCancel", resourceCulture);
            }
        }
        
        internal static string msg_ttl_QuestionForm_SureToStop {
            get {
                return ResourceManager.GetString("msg_ttl_QuestionForm_SureToStop", resourceCulture);
            }
        }
        
        internal static string msg_ttl_SysPwrCtrl_MainMsg {
            get {
                return ResourceManager.GetString("msg_ttl_SysPwrCtrl_MainMsg", resourceCulture);
            }
        }
        
        internal static string mume_attach_data_fmt {
            get {
                return ResourceManager.GetString("mume_attach_data_fmt", resourceCulture);
            }
        }
        
        internal static string mume_attach_data_fmt_short {
            get {
                return ResourceManager.GetString("mume_attach_data_fmt_short", resourceCulture);
            }
        }
        
        internal static string mume_attach_data_na {
            get {
                return ResourceManager.GetString("mume_attach_data_na", resourceCulture);
            }
        }
        
        internal static string mume_attach_nodata {
            get {
                return ResourceManager.GetString("mume_attach_nodata", resourceCulture);
            }
        }
        
        internal static string NavigatorPosEnd {
            get {
                return ResourceManager.GetString("NavigatorPosEnd", resourceCulture);
            }
        }
        
        internal static string NavigatorPosFormatFull {
            get {
                return ResourceManager.GetString("NavigatorPosFormatFull", resourceCulture);
            }
        }
        
        internal static string PromptOnCancelText {
            get {
                return ResourceManager.GetString("PromptOnCancelText", resourceCulture);
            }
        }
        
        internal static string PromptOnFilterText {
            get {
                return ResourceManager.GetString("PromptOnFilterText", resourceCulture);
            }
        }
        
        internal static string PromptOnSubmitText {
            get {
                return ResourceManager.GetString("PromptOnSubmitText", resourceCulture);
            }
        }
        
        internal static string ques_LoginForm_OnLineCredentials {
            get {
                return ResourceManager.GetString("ques_LoginForm_OnLineCredentials", resourceCulture);
            }
        }
        
        internal static string ques_MainForm_ClearSurveyResults {
            get {
                return ResourceManager.GetString("ques_MainForm_ClearSurveyResults", resourceCulture);
            }
        }
        
        internal static string ques_MainForm_MarkAsComlpeted {
            get {
                return ResourceManager.GetString("ques_MainForm_MarkAsComlpeted", resourceCulture);
            }
        }
        
        internal static string ques_MainForm_RemoveResult {
            get {
                return ResourceManager.GetString("ques_MainForm_RemoveResult", resourceCulture);
            }
        }
        
        internal static string ques_MainForm_UploadSurveyResults {
            get {
                return ResourceManager.GetString("ques_MainForm_UploadSurveyResults", resourceCulture);
            }
        }
        
        internal static string QuestionFormSureToCancel {
            get {
                return ResourceManager.GetString("QuestionFormSureToCancel", resourceCulture);
            }
        }
        
        internal static string QuestionFormSureToCancelNoSave {
            get {
                return ResourceManager.GetString("QuestionFormSureToCancelNoSave", resourceCulture);
            }
        }
        
        internal static string ques_QuestionForm_SureToStop {
            get {
                return ResourceManager.GetString("ques_QuestionForm_SureToStop", resourceCulture);
            }
        }
        
        internal static string ques_SelectSurveyForm_CheckVersion {
            get {
                return ResourceManager.GetString("ques_SelectSurveyForm_CheckVersion", resourceCulture);
            }
        }
        
        internal static string ques_SelectSurveyForm_ClearResultsBeforeSync {
            get {
                return ResourceManager.GetString("ques_SelectSurveyForm_ClearResultsBeforeSync", resourceCulture);
            }
        }
        
        internal static string ques_SelectSurveyForm_ContinuePersisted {
            get {
                return ResourceManager.GetString("ques_SelectSurveyForm_ContinuePersisted", resourceCulture);
            }
        }
        
        internal static string ques_SelectSurveyForm_RetrievePackage {
            get {
                return ResourceManager.GetString("ques_SelectSurveyForm_RetrievePackage", resourceCulture);
            }
        }
        
        internal static string ques_SelectSurveyForm_UpdateVersion {
            get {
                return ResourceManager.GetString("ques_SelectSurveyForm_UpdateVersion", resourceCulture);
            }
        }
        
        internal static string ques_SelectSurveyForm_UploadResults {
            get {
                return ResourceManager.GetString("ques_SelectSurveyForm_UploadResults", resourceCulture);
            }
        }
        
        internal static string QuesNavSureGoToStart {
            get {
                return ResourceManager.GetString("QuesNavSureGoToStart", resourceCulture);
            }
        }
        
        internal static string QuestionFormCannotExit {
            get {
                return ResourceManager.GetString("QuestionFormCannotExit", resourceCulture);
            }
        }
        
        internal static string QuestionFormNavButtonSubmitText {
            get {
                return ResourceManager.GetString("QuestionFormNavButtonSubmitText", resourceCulture);
            }
        }
        
        internal static string QuestionFormNavButtonNextText {
            get {
                return ResourceManager.GetString("QuestionFormNavButtonNextText", resourceCulture);
            }
        }
        
        internal static string QuestionFormNavButtonBackText {
            get {
                return ResourceManager.GetString("QuestionFormNavButtonBackText", resourceCulture);
            }
        }
        
        internal static string InterviewStopComment {
            get {
                return ResourceManager.GetString("InterviewStopComment", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgEnterNumber {
            get {
                return ResourceManager.GetString("QuestionsErrMsgEnterNumber", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgEnterInteger {
            get {
                return ResourceManager.GetString("QuestionsErrMsgEnterInteger", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgSelectRate {
            get {
                return ResourceManager.GetString("QuestionsErrMsgSelectRate", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgExclusive {
            get {
                return ResourceManager.GetString("QuestionsErrMsgExclusive", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgSelectDate {
            get {
                return ResourceManager.GetString("QuestionsErrMsgSelectDate", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgBadDate {
            get {
                return ResourceManager.GetString("QuestionsErrMsgBadDate", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgBadTime {
            get {
                return ResourceManager.GetString("QuestionsErrMsgBadTime", resourceCulture);
            }
        }
        
        internal static string QuestionFormEditChildSurveyPopupFmt {
            get {
                return ResourceManager.GetString("QuestionFormEditChildSurveyPopupFmt", resourceCulture);
            }
        }
        
        internal static string InterviewStartPageRunButton {
            get {
                return ResourceManager.GetString("InterviewStartPageRunButton", resourceCulture);
            }
        }
        
        internal static string QuestionCounterResetButtonText {
            get {
                return ResourceManager.GetString("QuestionCounterResetButtonText", resourceCulture);
            }
        }
        
        internal static string QuestionCounterResetCaption {
            get {
                return ResourceManager.GetString("QuestionCounterResetCaption", resourceCulture);
            }
        }
        
        internal static string QuestionCounterResetText {
            get {
                return ResourceManager.GetString("QuestionCounterResetText", resourceCulture);
            }
        }
        
        internal static string QuestionDateTimeNow {
            get {
                return ResourceManager.GetString("QuestionDateTimeNow", resourceCulture);
            }
        }
        
        internal static string QuestionDateTimeToday {
            get {
                return ResourceManager.GetString("QuestionDateTimeToday", resourceCulture);
            }
        }
        
        internal static string QuestionErrMissingAnswer {
            get {
                return ResourceManager.GetString("QuestionErrMissingAnswer", resourceCulture);
            }
        }
        
        internal static string QuestionFormAction {
            get {
                return ResourceManager.GetString("QuestionFormAction", resourceCulture);
            }
        }
        
        internal static string QuestionFormActionMenu {
            get {
                return ResourceManager.GetString("QuestionFormActionMenu", resourceCulture);
            }
        }
        
        internal static string QuestionFormAddChild {
            get {
                return ResourceManager.GetString("QuestionFormAddChild", resourceCulture);
            }
        }
        
        internal static string QuestionFormAttach {
            get {
                return ResourceManager.GetString("QuestionFormAttach", resourceCulture);
            }
        }
        
        internal static string QuestionFormCamera {
            get {
                return ResourceManager.GetString("QuestionFormCamera", resourceCulture);
            }
        }
        
        internal static string QuestionSkipVideo {
            get {
                return ResourceManager.GetString("QuestionSkipVideo", resourceCulture);
            }
        }
        
        internal static string QuestionFormChapterMenu {
            get {
                return ResourceManager.GetString("QuestionFormChapterMenu", resourceCulture);
            }
        }
        
        internal static string QuestionFormChildSurvey {
            get {
                return ResourceManager.GetString("QuestionFormChildSurvey", resourceCulture);
            }
        }
        
        internal static string QuestionFormDeviceIDMenu {
            get {
                return ResourceManager.GetString("QuestionFormDeviceIDMenu", resourceCulture);
            }
        }
        
        internal static string QuestionFormEditAll {
            get {
                return ResourceManager.GetString("QuestionFormEditAll", resourceCulture);
            }
        }
        
        internal static string QuestionFormEditChild {
            get {
                return ResourceManager.GetString("QuestionFormEditChild", resourceCulture);
            }
        }
        
        internal static string QuestionFormEndOfListText {
            get {
                return ResourceManager.GetString("QuestionFormEndOfListText", resourceCulture);
            }
        }
        
        internal static string QuestionFormFastSwitch {
            get {
                return ResourceManager.GetString("QuestionFormFastSwitch", resourceCulture);
            }
        }
        
        internal static string QuestionFormFastSwitchAddNew {
            get {
                return ResourceManager.GetString("QuestionFormFastSwitchAddNew", resourceCulture);
            }
        }
        
        internal static string QuestionFormLanguages {
            get {
                return ResourceManager.GetString("QuestionFormLanguages", resourceCulture);
            }
        }
        
        internal static string QuestionFormMoreMenu {
            get {
                return ResourceManager.GetString("QuestionFormMoreMenu", resourceCulture);
            }
        }
        
        internal static string QuestionFormNote {
            get {
                return ResourceManager.GetString("QuestionFormNote", resourceCulture);
            }
        }
        
        internal static string QuestionFormPromptCollectMultimedia {
            get {
                return ResourceManager.GetString("QuestionFormPromptCollectMultimedia", resourceCulture);
            }
        }
        
        internal static string QuestionFormResetButton {
            get {
                return ResourceManager.GetString("QuestionFormResetButton", resourceCulture);
            }
        }
        
        internal static string QuestionFormSave {
            get {
                return ResourceManager.GetString("QuestionFormSave", resourceCulture);
            }
        }
        
        internal static string QuestionFormSaveForMe {
            get {
                return ResourceManager.GetString("QuestionFormSaveForMe", resourceCulture);
            }
        }
        
        internal static string QuestionFormSetLanguages {
            get {
                return ResourceManager.GetString("QuestionFormSetLanguages", resourceCulture);
            }
        }
        
        internal static string QuestionFormStop {
            get {
                return ResourceManager.GetString("QuestionFormStop", resourceCulture);
            }
        }
        
        internal static string QuestionFormSureToReset {
            get {
                return ResourceManager.GetString("QuestionFormSureToReset", resourceCulture);
            }
        }
        
        internal static string QuestionFormSurveyChangedWarning {
            get {
                return ResourceManager.GetString("QuestionFormSurveyChangedWarning", resourceCulture);
            }
        }
        
        internal static string QuestionFormTools {
            get {
                return ResourceManager.GetString("QuestionFormTools", resourceCulture);
            }
        }
        
        internal static string QuestionFormView {
            get {
                return ResourceManager.GetString("QuestionFormView", resourceCulture);
            }
        }
        
        internal static string QuestionFreeTextClear {
            get {
                return ResourceManager.GetString("QuestionFreeTextClear", resourceCulture);
            }
        }
        
        internal static string QuestionFreeTextLettersLeft {
            get {
                return ResourceManager.GetString("QuestionFreeTextLettersLeft", resourceCulture);
            }
        }
        
        internal static string QuestionFreeTextLettersNeeded {
            get {
                return ResourceManager.GetString("QuestionFreeTextLettersNeeded", resourceCulture);
            }
        }
        
        internal static string QuestionFreeTextTooLongRange {
            get {
                return ResourceManager.GetString("QuestionFreeTextTooLongRange", resourceCulture);
            }
        }
        
        internal static string QuestionFreeTextTooShort {
            get {
                return ResourceManager.GetString("QuestionFreeTextTooShort", resourceCulture);
            }
        }
        
        internal static string QuestionFreeTextTooLong {
            get {
                return ResourceManager.GetString("QuestionFreeTextTooLong", resourceCulture);
            }
        }
        
        internal static string QuestionGPSAltitude {
            get {
                return ResourceManager.GetString("QuestionGPSAltitude", resourceCulture);
            }
        }
        
        internal static string QuestionGPSBearing {
            get {
                return ResourceManager.GetString("QuestionGPSBearing", resourceCulture);
            }
        }
        
        internal static string QuestionGPSCapture {
            get {
                return ResourceManager.GetString("QuestionGPSCapture", resourceCulture);
            }
        }
        
        internal static string QuestionGPSEastOfTrueNorth {
            get {
                return ResourceManager.GetString("QuestionGPSEastOfTrueNorth", resourceCulture);
            }
        }
        
        internal static string QuestionGPSKPH {
            get {
                return ResourceManager.GetString("QuestionGPSKPH", resourceCulture);
            }
        }
        
        internal static string QuestionGPSLatitude {
            get {
                return ResourceManager.GetString("QuestionGPSLatitude", resourceCulture);
            }
        }
        
        internal static string QuestionGPSLongitude {
            get {
                return ResourceManager.GetString("QuestionGPSLongitude", resourceCulture);
            }
        }
        
        internal static string QuestionGPSNA {
            get {
                return ResourceManager.GetString("QuestionGPSNA", resourceCulture);
            }
        }
        
        internal static string QuestionGPSSpeed {
            get {
                return ResourceManager.GetString("QuestionGPSSpeed", resourceCulture);
            }
        }
        
        internal static string QuestionGPSTime {
            get {
                return ResourceManager.GetString("QuestionGPSTime", resourceCulture);
            }
        }
        
        internal static string QuestionGPSUnableToAcquireGPS {
            get {
                return ResourceManager.GetString("QuestionGPSUnableToAcquireGPS", resourceCulture);
            }
        }
        
        internal static string QuestionGPSUnknown {
            get {
                return ResourceManager.GetString("QuestionGPSUnknown", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaCaptureVideo {
            get {
                return ResourceManager.GetString("QuestionMultimediaCaptureVideo", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaClear {
            get {
                return ResourceManager.GetString("QuestionMultimediaClear", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaNext {
            get {
                return ResourceManager.GetString("QuestionMultimediaNext", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaPrev {
            get {
                return ResourceManager.GetString("QuestionMultimediaPrev", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaRecSound {
            get {
                return ResourceManager.GetString("QuestionMultimediaRecSound", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaAddFromGallery {
            get {
                return ResourceManager.GetString("QuestionMultimediaAddFromGallery", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaSureClear {
            get {
                return ResourceManager.GetString("QuestionMultimediaSureClear", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaTakePic {
            get {
                return ResourceManager.GetString("QuestionMultimediaTakePic", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaTakeDocument {
            get {
                return ResourceManager.GetString("QuestionMultimediaTakeDocument", resourceCulture);
            }
        }
        
        internal static string QuestionMultimediaTakeCustom {
            get {
                return ResourceManager.GetString("QuestionMultimediaTakeCustom", resourceCulture);
            }
        }
        
        internal static string QuestionMultiNumericGlobalMax {
            get {
                return ResourceManager.GetString("QuestionMultiNumericGlobalMax", resourceCulture);
            }
        }
        
        internal static string QuestionNumericClear {
            get {
                return ResourceManager.GetString("QuestionNumericClear", resourceCulture);
            }
        }
        
        internal static string QuestionNumericReset {
            get {
                return ResourceManager.GetString("QuestionNumericReset", resourceCulture);
            }
        }
        
        internal static string QuestionNumericResetButtonText {
            get {
                return ResourceManager.GetString("QuestionNumericResetButtonText", resourceCulture);
            }
        }
        
        internal static string QuestionNumericResetCaption {
            get {
                return ResourceManager.GetString("QuestionNumericResetCaption", resourceCulture);
            }
        }
        
        internal static string QuestionNumericResetText {
            get {
                return ResourceManager.GetString("QuestionNumericResetText", resourceCulture);
            }
        }
        
        internal static string QuestionNumericStore {
            get {
                return ResourceManager.GetString("QuestionNumericStore", resourceCulture);
            }
        }
        
        internal static string QuestionNumericSwitch {
            get {
                return ResourceManager.GetString("QuestionNumericSwitch", resourceCulture);
            }
        }
        
        internal static string QuestionRatingClear {
            get {
                return ResourceManager.GetString("QuestionRatingClear", resourceCulture);
            }
        }
        
        internal static string QuestionRatingStatusFmt {
            get {
                return ResourceManager.GetString("QuestionRatingStatusFmt", resourceCulture);
            }
        }
        
        internal static string QuestionsAddComment {
            get {
                return ResourceManager.GetString("QuestionsAddComment", resourceCulture);
            }
        }
        
        internal static string QuestionsAutoCompleteLong {
            get {
                return ResourceManager.GetString("QuestionsAutoCompleteLong", resourceCulture);
            }
        }
        
        internal static string QuestionScaleCurrRate {
            get {
                return ResourceManager.GetString("QuestionScaleCurrRate", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgAnswerTopics {
            get {
                return ResourceManager.GetString("QuestionsErrMsgAnswerTopics", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgCountTopics {
            get {
                return ResourceManager.GetString("QuestionsErrMsgCountTopics", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgEndOfListNotTicked {
            get {
                return ResourceManager.GetString("QuestionsErrMsgEndOfListNotTicked", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgGlobalMax {
            get {
                return ResourceManager.GetString("QuestionsErrMsgGlobalMax", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgNotAnswered {
            get {
                return ResourceManager.GetString("QuestionsErrMsgNotAnswered", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgNotGlobalMax {
            get {
                return ResourceManager.GetString("QuestionsErrMsgNotGlobalMax", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgRateTopics {
            get {
                return ResourceManager.GetString("QuestionsErrMsgRateTopics", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgSelectAnswer {
            get {
                return ResourceManager.GetString("QuestionsErrMsgSelectAnswer", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgSelectBetween {
            get {
                return ResourceManager.GetString("QuestionsErrMsgSelectBetween", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgValueAbove {
            get {
                return ResourceManager.GetString("QuestionsErrMsgValueAbove", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgValueBelow {
            get {
                return ResourceManager.GetString("QuestionsErrMsgValueBelow", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgTooManyDigits {
            get {
                return ResourceManager.GetString("QuestionsErrMsgTooManyDigits", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgTooManyDecimalDigits {
            get {
                return ResourceManager.GetString("QuestionsErrMsgTooManyDecimalDigits", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgTopicsSelectBetween {
            get {
                return ResourceManager.GetString("QuestionsErrMsgTopicsSelectBetween", resourceCulture);
            }
        }
        
        internal static string QuestionPositionTopicsOnImageNoMoreTopics {
            get {
                return ResourceManager.GetString("QuestionPositionTopicsOnImageNoMoreTopics", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgTimeTopics {
            get {
                return ResourceManager.GetString("QuestionsErrMsgTimeTopics", resourceCulture);
            }
        }
        
        internal static string QuestionsErrMsgValueBetween {
            get {
                return ResourceManager.GetString("QuestionsErrMsgValueBetween", resourceCulture);
            }
        }
        
        internal static string QuestionStopperLap {
            get {
                return ResourceManager.GetString("QuestionStopperLap", resourceCulture);
            }
        }
        
        internal static string QuestionStopperResetCaption {
            get {
                return ResourceManager.GetString("QuestionStopperResetCaption", resourceCulture);
            }
        }
        
        internal static string QuestionStopperResetText {
            get {
                return ResourceManager.GetString("QuestionStopperResetText", resourceCulture);
            }
        }
        
        internal static string QuestionStopperStart {
            get {
                return ResourceManager.GetString("QuestionStopperStart", resourceCulture);
            }
        }
        
        internal static string QuestionStopperStop {
            get {
                return ResourceManager.GetString("QuestionStopperStop", resourceCulture);
            }
        }
        
        internal static string QuestionYesNoNo {
            get {
                return ResourceManager.GetString("QuestionYesNoNo", resourceCulture);
            }
        }
        
        internal static string QuestionYesNoYes {
            get {
                return ResourceManager.GetString("QuestionYesNoYes", resourceCulture);
            }
        }
        
        internal static string Show_GPS_status_button {
            get {
                return ResourceManager.GetString("Show_GPS_status_button", resourceCulture);
            }
        }
        
        internal static string SureYouWantToClear {
            get {
                return ResourceManager.GetString("SureYouWantToClear", resourceCulture);
            }
        }
        
        internal static string TaskForm_EditButtonText {
            get {
                return ResourceManager.GetString("TaskForm_EditButtonText", resourceCulture);
            }
        }
        
        internal static string TaskForm_StartButtonText {
            get {
                return ResourceManager.GetString("TaskForm_StartButtonText", resourceCulture);
            }
        }
        
        internal static string TaskFrom_CompleteButtonText {
            get {
                return ResourceManager.GetString("TaskFrom_CompleteButtonText", resourceCulture);
            }
        }
        
        internal static string TaskListShower_All {
            get {
                return ResourceManager.GetString("TaskListShower_All", resourceCulture);
            }
        }
        
        internal static string uilogic_archive_ContentsFmt {
            get {
                return ResourceManager.GetString("uilogic_archive_ContentsFmt", resourceCulture);
            }
        }
        
        internal static string uilogic_archive_empty {
            get {
                return ResourceManager.GetString("uilogic_archive_empty", resourceCulture);
            }
        }
        
        internal static string ViewResultFormResultFmt {
            get {
                return ResourceManager.GetString("ViewResultFormResultFmt", resourceCulture);
            }
        }
        
        internal static string MetaBucketPivotEditorTotals {
            get {
                return ResourceManager.GetString("MetaBucketPivotEditorTotals", resourceCulture);
            }
        }
        
        internal static string MetaBucketPivotEditorSubjects {
            get {
                return ResourceManager.GetString("MetaBucketPivotEditorSubjects", resourceCulture);
            }
        }
        
        internal static string MetaBucketPivotEditorMustBe {
            get {
                return ResourceManager.GetString("MetaBucketPivotEditorMustBe", resourceCulture);
            }
        }
        
        internal static string MetaBucketPivotEditorMustBelong {
            get {
                return ResourceManager.GetString("MetaBucketPivotEditorMustBelong", resourceCulture);
            }
        }
    }
}
