/*
 * Distinguishes None from the ExceedTarget and ExceedExceed kinds of quota excess.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eQuotaExceedType
    {
        None,
        ExceedTarget,
        ExceedExceed
    }
}
