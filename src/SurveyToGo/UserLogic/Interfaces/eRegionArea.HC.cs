/*
 * Names the region area shapes: none, polygon or circle.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eRegionAreaType
    {
        None,
        Polygon,
        Circle
    }

}
