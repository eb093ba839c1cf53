/*
 * Plain sequential reason codes from 0 to 13, not flags, so a task holds exactly one of them.
 */
namespace SurveyToGo.Logic
{
    /// <summary>
    /// task cancel reason
    /// </summary>
    public enum eTaskCancelReason
    {
        None = 0,
        LocationNotFound = 1,
        LocationClosed = 2,
        LocationDenied = 3,
        Other = 4,
        /// <summary>
        /// The nine user-defined reasons run consecutively, so UserDefinedReason_n equals n + 4;
        /// for example, _9 is 13.
        /// </summary>
        UserDefinedReason_1 = 5,
        UserDefinedReason_2 = 6,
        UserDefinedReason_3 = 7,
        UserDefinedReason_4 = 8,
        UserDefinedReason_5 = 9,
        UserDefinedReason_6 = 10,
        UserDefinedReason_7 = 11,
        UserDefinedReason_8 = 12,
        UserDefinedReason_9 = 13,
    }
}
