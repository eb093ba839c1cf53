/*
 * Read-only record of one child survey result: survey ID and name, timestamp, subject data and ID,
 * completion flag and device indexes.
 */
using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IChildSurveyResult
    {
        Guid SurveyID { get; }
        string SurveyName { get; }
        DateTime TimeStamp { get; }
        string SubjectData { get; }
        int SubjectID { get; }
        bool Completed { get; }
        string SurveyDeviceIndex { get; }
        string DeviceIndex { get; }
    }
}
