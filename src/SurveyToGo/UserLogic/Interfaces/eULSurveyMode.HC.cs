/*
 * Names the survey modes: Draft, Test, Production and Closed.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eULSurveyMode
    {
        Draft,
        Test,
        Production,
        Closed
    }
}
