/*
 * Map view settings, namely satellite mode, zoom level and center, plus AddMarker for IMapMarker
 * entries.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IMapCallback
    {
        bool Satellite { get; set; }
        int ZoomLevel { get; set; }
        ISimpleCoordinates MapCenter { get; set; }

        void AddMarker(IMapMarker inMarker);
    }
}
