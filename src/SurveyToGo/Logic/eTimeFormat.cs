namespace SurveyToGo.Logic
{
    /// <summary>
    /// time format
    /// </summary>
    public enum eTimeFormat
    {
        LocaleDependent = 0,
        Force24Hours = 1,
        Force12Hours = 2,
    }
}
