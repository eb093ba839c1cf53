namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>A survey quota as the server counts it: its bucket, name, current count and target.</summary>
    public class SurveyQuotaInfo
    {
        #region fields
        public string QuotaName;
        public int CountCurr;
        public int CountTarget;
        public int QuotaID;
        #endregion

        public SurveyQuotaInfo(string inQuotaName, int inCountCurr, int inCountTarget, int inQuotaID)
        {
            QuotaName = inQuotaName;
            CountCurr = inCountCurr;
            CountTarget = inCountTarget;
            QuotaID = inQuotaID;
        }
    }
}
