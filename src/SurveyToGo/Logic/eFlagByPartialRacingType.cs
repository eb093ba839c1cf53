/*
 * Partial racing flag modes: Percent is 0, Total is 1.
 */
namespace SurveyToGo.Logic
{
    public enum eFlagByPartialRacingType
    {
        Percent,
        Total,
    }
}
