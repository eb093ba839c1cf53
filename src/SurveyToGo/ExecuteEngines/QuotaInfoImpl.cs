/*
 * A quota's id and name, both set once by the constructor without validation and exposed read-only
 * through the interface.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	public class QuotaInfoImpl : IQuotaInfo
	{
		private string mName;
		private int mID;

		public QuotaInfoImpl(int inID, string inName)
		{
			mID = inID;
			mName = inName;
		}
		#region IQuotaInfo Members
		public int ID { get { return mID; } }

		public string QuotaName { get { return mName; } }
		#endregion
	}
}
