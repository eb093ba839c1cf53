using System;

namespace SurveyToGo.Logic
{
    #region Topic Report Flags
    /// <summary>
    /// Topic report flags
    /// </summary>
    [Flags]
    public enum eTopicReportFlags
    {
        /// <summary>
        /// empty
        /// </summary>
        None = 0,
        /// <summary>
        /// do not report
        /// </summary>
        DoNotReportTopic = 1,
    }
    #endregion
}
