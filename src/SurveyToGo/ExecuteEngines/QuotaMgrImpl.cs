using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// The quota manager a script gets from the engine (GetQuotaMgr); it answers from the engine's
	/// quota methods.
	/// </summary>
	public class QuotaMgrImpl : IQuotaMgr
	{
		private ExecuteEngine mEngine;

		public QuotaMgrImpl(ExecuteEngine inEngine)
		{
			mEngine = inEngine;
		}

		#region IQuotaMgr Members
		public bool HasFilledQuota(string inQuotaName)
		{
			return mEngine.HasFilledQuota(inQuotaName);
		}

		public bool HasCurrentSetQuota(string inQuotaName)
		{
			return mEngine.HasCurrentSetQuota(inQuotaName);
		}

		public IQuotaInfo[] QuotaInfo
		{
			get { return mEngine.GetQutoaInfos(); }
		}

		public int GetQuotaTotal(string inQuotaName)
		{
			return mEngine.GetQuotaTotal(inQuotaName);
		}

		public int GetQuotaCurrent(string inQuotaName)
		{
			return mEngine.GetQuotaCurrent(inQuotaName);
		}

		public bool Reload()
		{
			return mEngine.ReloadQuotas();
		}

		public string GetQuotaMessage(string inQuotaName)
		{
			return mEngine.GetQuotaMessage(inQuotaName);
		}
		#endregion
	}
}
