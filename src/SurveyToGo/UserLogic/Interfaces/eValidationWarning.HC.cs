/*
 * Marks a validation warning as hard (0) or soft (1).
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public enum eValidationWarning
    {
        evwHard,
        evwSoft
    }
}
