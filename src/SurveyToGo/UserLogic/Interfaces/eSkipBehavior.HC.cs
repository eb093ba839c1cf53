/*
 * Skip behavior choices: default, clear the range, or leave it.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public enum eULSkipBehavior
    {
        ecsbDefault,
        ecsbClearRange,
        ecsbLeaveRange
    }
}
