/*
 * One read-only latitude and longitude pair, the point type of IBatch.Polygon.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IBatchPolygonPoint
    {
        double Latitude { get; }
        double Longitude { get; }
    }
}
