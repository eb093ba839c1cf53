/*
 * Declares resource string keys for the login, options and survey selection forms. Each enum
 * numbers its keys from zero in declared order. The key names use prefixes such as lbl, msg,
 * msg_err, msg_ttl and ques to mark the kind of text, and any lookup by value depends on that
 * order staying fixed.
 */
namespace SurveyToGo.Pocket.Forms
{
    public enum eResStringsLogin
    {
        lbl_LoginForm_LoginPhase1,
        lbl_LoginForm_LoginPhase2,
        lbl_LoginForm_LoginPhase3,
        lbl_LoginForm_LoginPhase4,
        msg_err_LoginForm_DBError,
        msg_err_LoginForm_IncompVer,
        ques_LoginForm_OnLineCredentials,
        msg_ttl_LoginForm_LoginFailed,
        msg_LginFrom_LoginCachedUserMode
    }

    /// <summary>
    /// These 14 keys follow the same order as eLoginResults, so a login result's integer value
    /// equals the value of its message key. For example, ProxyError and
    /// msg_err_LoginForm_ProxyError are both 5, and BadSID pairs with msg_err_LoginForm_sidError at
    /// 13.
    /// </summary>
    public enum eResStringsLoginErr
    {
        msg_err_LoginForm_LoggedIn,
        msg_err_LoginForm_NoOffLineUser,
        msg_err_LoginForm_NoOnLineUser,
        msg_err_LoginForm_ServerError,
        msg_err_LoginForm_BadOnLineSettings,
        msg_err_LoginForm_ProxyError,
        msg_err_LoginForm_VersionError,
        msg_err_LoginForm_UnKnown,
        msg_err_LoginForm_EmptyCache,
        msg_err_LoginForm_TooManyCacheLogins,
        msg_err_LoginForm_AccountLocked,
        msg_err_LoginForm_LoggedInFromCache,
        msg_err_LoginForm_RestrictedDevice,
        msg_err_LoginForm_sidError
    }

    public enum eResStringsOptions
    {
        msg_OptionsForm_ConnectionVerified,
        msg_OptionsForm_ConnectionFailed,
        msg_OptionsForm_ConnectionFailedWeb,
        msg_OptionsForm_ConnectionFailedAuth,
        msg_OptionForm_Reboot,
        msg_OptionsForm_ClearArchive,
        msg_OptionsForm_NoSelectedCamera,
        msg_OptionsForm_NoSelectedMic
    }

    /// <summary>
    /// Survey selection keys run from 0 to 17. Inserting one shifts the value of every key after
    /// it.
    /// </summary>
    public enum eResStringsSelectSurvey
    {
        lbl_SelectSurveyForm_ToContinue,
        lbl_SelectSurveyForm_LoadingList,
        ques_SelectSurveyForm_ContinuePersisted,
        msg_err_SelectSurveyForm_WrongVersion,
        lbl_SelectSurveyForm_LoadingSurvey,
        ques_SelectSurveyForm_RetrievePackage,
        ques_SelectSurveyForm_CheckVersion,
        ques_SelectSurveyForm_UploadResults,
        msg_SelectSurveyForm_UploadResultsSuccess,
        ques_SelectSurveyForm_ClearResultsBeforeSync,
        msg_SelectSurveyForm_SyncSurveysSuccess,
        lbl_SelectSurveyForm_CheckingForUpdates,
        ques_SelectSurveyForm_UpdateVersion,
        msg_SelectSurveyForm_SyncVersionSuccess,
        msg_SelectSurveyForm_SyncVersionNoNeed,
        msg_err_SelectSurveyForm_ConnectionErr,
        msg_err_SelectSurveyForm_LoadFailed,
        msg_err_SelectSurveyForm_InvalidSurvey
    }
}
