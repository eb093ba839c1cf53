/*
 * Lists the outcomes a question jump can yield, from next and submit to chapter.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public enum eJumpQuestionResult
    {
        ejqrNext,
        ejqrSubmit,
        ejqrCancel,
        ejqrFilter,
        ejqrNone,
        ejqrIndex,
        ejqrChapter
    }
}
