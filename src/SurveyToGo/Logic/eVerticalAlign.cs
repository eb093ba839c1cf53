/*
 * Three vertical alignments as plain sequential values 0 to 2, not flags, so only one applies at a
 * time.
 */
namespace SurveyToGo.Logic
{
    // ------------------------------------------------------------
    /// <summary>
    /// enum eVerticalAlign
    /// </summary>
    // ------------------------------------------------------------
    public enum eVerticalAlign
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    }
}
