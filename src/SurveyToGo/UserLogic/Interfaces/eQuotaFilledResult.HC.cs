/*
 * Lists the results of a filled quota: Default, Filter, Cancel or Nothing.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eQuotaFilledResult
    {
        Default,
        Filter,
        Cancel,
        Nothing
    }
}
