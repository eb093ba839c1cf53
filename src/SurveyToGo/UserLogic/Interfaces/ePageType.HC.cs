/*
 * Names the special pages an interview can show, such as cancel, error, filter or full quota.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum ePageType
    {
        Cancel,
        Error,
        Filter,
        Finish,
        NonActive,
        AlreadyConducted,
        FullQuotaPage
    }
}
