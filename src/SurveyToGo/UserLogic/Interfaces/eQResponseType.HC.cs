/*
 * Names the shapes a question response can take: a single value, lists of IDs, numbers, texts, a
 * location, or image positions.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public enum eQResponseType
    {
        Single,
        MultiIDs,
        MultiNums,
        MultiDecimals,
        MultiTexts,
        Location,
        MultiMultiIDs,
        ValueDisplay,
        PositionTopicsOnImage,
        MultiPositionTopicsOnImage
    }
}
