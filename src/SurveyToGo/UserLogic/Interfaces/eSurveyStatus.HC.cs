/*
 * Names survey edit states, from New through completed, returned and observer in progress.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eSurveyStatus { 
        New,
        EditNotCompleted,
        EditCompleted,
        EditTextReturn,
        EditReturned,
        EditObserverInProgress
    }
}
