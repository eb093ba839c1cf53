/*
 * Kinds of export column, numbered explicitly 0 to 9, with Extra as the zero default.
 */
namespace SurveyToGo.Logic
{
    public enum eExportColumnType
    {
        Extra = 0,
        FullAnswer = 1,
        AnswerDetail = 2,
        OtherSpecify = 3,
        Score = 4,
        SubjectStoreField = 5,
        LocationStoreField = 6,
        GPSLatLong = 7,
        PostionTopicOnImageRegionInfo = 8,
        OtherSpecifyTopic = 9,
    }
}
