/*
 * One map marker: position, text, and RGB foreground and background colors.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IMapMarker
    {
        ISimpleCoordinates Position { get; }
        string Text { get; }
        int RGBBackColor { get; }
        int RGBColor { get; }
    }
}
