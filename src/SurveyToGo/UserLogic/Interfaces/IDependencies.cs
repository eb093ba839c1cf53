/*
 * Question indices and chapter IDs, as two int arrays, hidden by HideMe.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public interface IDependencies
    {
        int[] QuestionIndices { get; }
        int[] ChapterIDs { get; }
    }
}
