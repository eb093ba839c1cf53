/*
 * Vertical alignment choices for grid rendering: top, center or bottom.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eRenderGridAlignment
    {
        Top,
        Center,
        Bottom
    }
}
