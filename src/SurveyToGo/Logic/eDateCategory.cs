/*
 * Date range choices; Today is listed first but has the value 6.
 */
namespace SurveyToGo.Logic
{
    public enum eDateCategory
    {
        Today = 6,
        Last7Days = 0,
        ThisWeek = 1,
        LastWeek = 2,
        LastMonth = 3,
        Last2Month = 4,
        Custom = 5,
    }
}
