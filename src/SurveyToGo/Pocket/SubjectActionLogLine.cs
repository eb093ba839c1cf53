/*
 * Builds one action log entry from a SQL CE reader row by column position, so the query's column
 * order must match the reads below.
 */
using System;
using System.Data.SqlServerCe;
using System.Xml;

namespace SurveyToGo.Pocket
{
    public class SubjectActionLogLine
    {
        public int     ID          { get; set; }
        public string  UserID      { get; set; }
        public int     Action      { get; set; }
        public Guid    SurveyID    { get; set; }
        public string  SurveyName  { get; set; }
        public string  DeviceIndex { get; set; }
        public string  Comment     { get; set; }
        public string  StrDate     { get; set; }

        public SubjectActionLogLine(SqlCeDataReader inRdr)
        {
            int i = 0;

            ID           = inRdr.GetInt32(i++);
            // Read now but used only as the fallback for StrDate.
            var dtParsed = inRdr.GetDateTime(i++);
            UserID       = inRdr.GetString(i++);
            Action       = inRdr.GetInt32(i++);
            SurveyID     = inRdr.GetGuid(i++);
            ++i; // survey name is set by outside missing from q.
            DeviceIndex  = inRdr.GetString(i++);
            Comment      = inRdr.GetString(i++);

            // The date is kept as text: the stored string column when it is non-empty, otherwise
            // the date column written with XmlConvert in local-time form.
            if (inRdr.IsDBNull(i))
            {
                StrDate = XmlConvert.ToString(dtParsed, XmlDateTimeSerializationMode.Local);
                ++i;
            }
            else
            {
                var strObtained = inRdr.GetString(i++); // in too locale dependent format 
                StrDate         = string.IsNullOrEmpty(strObtained) 
                                ? XmlConvert.ToString(dtParsed, XmlDateTimeSerializationMode.Local) 
                                : strObtained;
            }
        }
    }
}
