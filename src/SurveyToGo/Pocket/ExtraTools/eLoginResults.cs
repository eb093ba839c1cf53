/*
 * Lists login outcomes. The 14 members line up position by position with eResStringsLoginErr, from
 * LoggedIn at 0 to BadSID at 13.
 */
namespace SurveyToGo.Pocket.ExtraTools
{
    public enum eLoginResults
    {
        LoggedIn,
        NoOffLineUser,
        NoOnLineUser,
        ServerError,
        BadOnLineSettings,
        ProxyError,
        VersionError, 
        UnKnown, 
        EmptyCache, 
        TooManyCacheLogins, 
        AccountLocked,
        LoggedInFromCache,
        RestrictedDevice,
        BadSID
    }
}
