/*
 * Ten generic page kinds, numbered explicitly 0 to 9, from the cancel page through the CAPI page.
 */
namespace SurveyToGo.Logic
{
    public enum eExtraPages
    {
        GenericCancelPage = 0,
        GenericErrorPage = 1,
        GenericFilterPage = 2,
        GenericFinishPage = 3,
        GenericNonActivePage = 4,
        GenericAlreadyConductedPage = 5,
        GenericFullQuotaPage = 6,
        GenericExpiredPage = 7,
        GenericStopPage = 8,
        GenericCAPIPage = 9,
    }
}
