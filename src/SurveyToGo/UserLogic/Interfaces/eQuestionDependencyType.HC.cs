/*
 * Names the kinds of dependency between questions: entrance, jump, validation, expression, start
 * and end.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public enum eQuestionDependencyType
    {
        eqdtEntrance,
        eqdtJump,
        eqdtValidation,
        eqdtExpression,
        eqdtStart,
        eqdtEnd
    }
}
