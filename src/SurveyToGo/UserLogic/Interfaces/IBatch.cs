/*
 * Read-only batch: ID, name, color, and an area given by type, circle radius or polygon points.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IBatch
    {
        int ID { get; }
        string Name { get; }
        string Color { get; }
        eRegionAreaType AreaType { get; }
        int CircleRadius { get; }
        IBatchPolygonPoint[] Polygon { get; }
    }
}
