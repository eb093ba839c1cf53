/*
 * Date, time, or both, as the values 0, 1 and 2.
 */
namespace SurveyToGo.Logic
{
    public enum eDateTimeFormat
    {
        OnlyDate = 0,
        OnlyTime = 1,
        DateAndTime = 2,
    }
}
