using System;

namespace SurveyToGo.Logic
{
    #region Answer Report Flags
    /// <summary>
    /// Answer report flags (Answer.ReportFlags; the column topics keep eTopicReportFlags in)
    /// </summary>
    [Flags]
    public enum eAnswerReportFlags
    {
        /// <summary>
        /// empty
        /// </summary>
        None = 0,
        /// <summary>
        /// do not report the answer
        /// </summary>
        DoNotReportAnswer = 1,
        /// <summary>
        /// do not report the answer's other-specify text
        /// </summary>
        DoNotReportOtherSpec = 2,
    }
    #endregion
}
