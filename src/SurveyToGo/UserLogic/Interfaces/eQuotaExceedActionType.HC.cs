/*
 * Names the action taken when a quota is exceeded: none, cancel or filter.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eQuotaExceedActionType
    {
        None,
        Cancel,
        Filter
    }
}
