using System;
using System.Data;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// The surveyor's last interview of a survey: its time (device ticks and up-time) and the
    /// current and previous locations, to measure the distance and time between interviews.
    /// A location not known is NaN, a time not known -1.
    /// </summary>
    public class SurveyorMeasurements
    {
        #region fields
        public string UserID;
        public Guid SurveyID;
        public Guid LastUniqueNum;
        public long DeviceTime;
        public long UpTime;
        public double CurrLatitude = double.NaN;
        public double CurrLongitude = double.NaN;
        public long CurrLocationTime = -1;
        public double PrevLatitude = double.NaN;
        public double PrevLongitude = double.NaN;
        public long PrevLocationTime = -1;
        #endregion

        internal static SurveyorMeasurements FromRow(DataRow inRow)
        {
            SurveyorMeasurements sm = new SurveyorMeasurements();
            sm.UserID = inRow["UserID"] as string;
            sm.SurveyID = (Guid)inRow["SurveyID"];
            sm.LastUniqueNum = inRow["LastUniqueNum"] is Guid ? (Guid)inRow["LastUniqueNum"] : Guid.Empty;
            sm.DeviceTime = GetLong(inRow["DeviceTime"]);
            sm.UpTime = GetLong(inRow["UpTime"]);
            sm.CurrLatitude = GetDouble(inRow["CurrLatitude"]);
            sm.CurrLongitude = GetDouble(inRow["CurrLongitude"]);
            sm.CurrLocationTime = GetLong(inRow["CurrLocationTime"]);
            sm.PrevLatitude = GetDouble(inRow["PrevLatitude"]);
            sm.PrevLongitude = GetDouble(inRow["PrevLongitude"]);
            sm.PrevLocationTime = GetLong(inRow["PrevLocationTime"]);
            return sm;
        }

        // the store keeps NaN as NULL
        private static double GetDouble(object inValue)
        {
            return inValue is DBNull ? double.NaN : Convert.ToDouble(inValue);
        }

        private static long GetLong(object inValue)
        {
            return inValue is DBNull ? -1 : Convert.ToInt64(inValue);
        }
    }
}
