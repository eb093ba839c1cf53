/*
 * Pairs a quota's int ID with its name.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IQuotaInfo
    {
        int ID { get; }
        string QuotaName { get; }
    }
}
