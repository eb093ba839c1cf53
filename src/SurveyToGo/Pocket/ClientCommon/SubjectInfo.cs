/*
 * Holds one respondent's identifying numbers and builds a device-scoped label from them.
 */
using System;

namespace SurveyToGo.Pocket.ClientCommon
{
    public class SubjectInfo
    {
        public Guid SurveyID;
        public int DeviceIndex;
        public int SID;
        public int SubjectID;
        public bool Completed;
        /// <summary>
        /// Example: SID 12 and DeviceIndex 3 give "D12-3". A SID of 0 or less, or a DeviceIndex of
        /// -1, gives an empty string.
        /// </summary>
        public string GetDeviceIndex()
        {
            string retVal = string.Empty;
            if (SID > 0 && DeviceIndex != -1)
            {
                retVal = "D" + SID.ToString() + "-" + DeviceIndex.ToString();
            }
            return retVal;
        }
    }
}
