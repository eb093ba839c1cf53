/*
 * Horizontal alignments; Center is 2, coming after Right rather than between Left and Right.
 */
namespace SurveyToGo.Logic
{
    public enum eHorizontalAlign
    {
        Left,
        Right,
        Center,
    }
}
