namespace SurveyToGo.Logic
{
    /// <summary>
    /// text type
    /// </summary>
    public enum eTextType
    {
        Default = 0,
        Text = 1,
        ReviewText = 2,
        ReportText = 3,
    }
}
