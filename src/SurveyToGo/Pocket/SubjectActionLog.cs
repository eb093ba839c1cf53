using System;
using System.Xml;

namespace SurveyToGo.Pocket
{
    /// <summary>One line of the subject action log, as SubjectLogManager records it.</summary>
    public class SubjectActionLog
    {
        #region fields
        public DateTime Date;
        public string UserID;
        public eSubjectLogAction Action;
        public Guid SurveyID;
        public string SurveyName;
        public string DeviceIndex;
        public string Comment;
        public string StrDate;
        #endregion

        public SubjectActionLog(DateTime inDate, string inUserID, eSubjectLogAction inAction, Guid inSurveyID, string inSurveyName, string inDeviceIndex, string inComment)
        {
            Date = inDate;
            UserID = inUserID;
            Action = inAction;
            SurveyID = inSurveyID;
            SurveyName = inSurveyName;
            DeviceIndex = inDeviceIndex;
            Comment = inComment;
            // the date as sent to the server, free of the device's locale
            StrDate = XmlConvert.ToString(inDate, XmlDateTimeSerializationMode.Local);
        }
    }
}
