/*
 * Copies a subject header's ID, survey ID, timestamp, subject data, completion flag and display
 * device indices into a flat record, together with a survey name passed in separately, and renders
 * it as one display line.
 */
using System;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket
{
    public class ChildSurveResult : IChildSurveyResult
    {
        public Guid SurveyID { get; set; }
        public string SurveyName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string SubjectData { get; set; }
        public Int32 SubjectID { get; set; }
        public bool Completed { get; set; }
        public string SurveyDeviceIndex { get; set; }
        public string DeviceIndex { get; set; }

        public ChildSurveResult(SubjectHeader inHeader, string inSurveyName)
        {
            SubjectData = inHeader.SubjectData;
            TimeStamp = inHeader.TimeStamp;
            SubjectID = inHeader.ID;
            SurveyID = inHeader.SurveyID;
            SurveyName = inSurveyName;
            Completed = inHeader.Completed;
            SurveyDeviceIndex = inHeader.GetSurveyDisplayDeviceIndex();
            DeviceIndex = inHeader.GetDisplayDeviceIndex();
        }

        public override string ToString()
        {
            // Incomplete results get a "* " prefix; for example, an unfinished subject 12 of
            // survey "Intake" with data "A1" renders as "* Intake 12 A1".
            return String.Format("{0}{1} {2} {3}", !Completed ? "* " : "", SurveyName, SubjectID, SubjectData);
        }
    }
}
