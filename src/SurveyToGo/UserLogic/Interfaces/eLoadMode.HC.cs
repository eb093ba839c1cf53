/*
 * Names how often a load happens: once per session, survey or subject.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eLoadMode
    {
        OnceForSession,
        OnceForSurvey,
        OnceForSubject
    }
}
