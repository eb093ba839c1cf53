/*
 * Basic position: validity and fake flags, latitude and longitude as numbers and strings, an
 * address, and IsEx with Ex for the fuller ICoordinates view.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ISimpleCoordinates
    {
        // Properties
        bool IsEx { get; }
        ICoordinates Ex { get; }
        bool IsValid { get; }
        bool IsFake { get; }
        double Latitude { get; }
        double Longitude { get; }
        string LatitudeAsString { get; }
        string LongitudeAsString { get; }
        string AsString { get; }
        string Address { get; }
     }
}
