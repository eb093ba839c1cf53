/*
 * One topic's placement on an image: X and Y, time to answer, color, and region index and title.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ITopicOnImagePositioning
    {
        int TopicID { get; set; }
        int X { get; set; }
        int Y { get; set; }
        long TimeToAnswer { get; set; }
        int PositionColor { get; set; }
        int RegionIndex { get; set; }
        string RegionTitle { get; set; }
    }
}
