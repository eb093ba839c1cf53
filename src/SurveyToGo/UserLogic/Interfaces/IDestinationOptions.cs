/*
 * Possible destinations as question indices, chapter IDs and other jump results, hidden by HideMe.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public interface IDestinationOptions
    {
        int [] QuestionIndices { get; }
        int [] ChapterIDs { get; }
        eJumpQuestionResult [] OtherOptions { get; }
    }
}
