/*
 * Quota totals and current counts by name, with the last update time, minutes since then, a local
 * flag and Reload.
 */
using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IExternalQuotaMgr
    {
        bool IsLocal { get; }
        DateTime LastUpdateTime { get; }
        int MinutesAfterLastUpdate { get; }
        IQuotaInfo[] QuotaInfo { get; }
        int GetQuotaTotal(string inQuotaName);
        int GetQuotaCurrent(string inQuotaName);
        bool Reload();
    }
}
