/*
 * Quota queries by name, covering filled and current-set checks, totals, current counts and
 * messages, plus quota info and Reload.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IQuotaMgr
    {
        bool HasFilledQuota(string inQuotaName);
        bool HasCurrentSetQuota(string inQuotaName);
        IQuotaInfo[] QuotaInfo { get; }
        int GetQuotaTotal(string inQuotaName);
        int GetQuotaCurrent(string inQuotaName);
        bool Reload();
        string GetQuotaMessage(string inQuotaName);
    }
}
