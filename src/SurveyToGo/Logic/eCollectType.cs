/*
 * Collected media kinds; Unknown is 0, and the rest count up from 1 to 7.
 */
namespace SurveyToGo.Logic
{
    public enum eCollectType
    {
        Unknown = 0,
        Picture,
        Sound,
        Video,
        Document,
        Custom,
        Gps,
        Signature,
    }
}
