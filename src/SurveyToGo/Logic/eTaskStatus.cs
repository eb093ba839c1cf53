namespace SurveyToGo.Logic
{
    /// <summary>
    /// task status
    /// </summary>
    public enum eTaskStatus
    {
        /// <summary>
        /// new task
        /// </summary>
        New,
        /// <summary>
        /// in progress task
        /// </summary>
        InProgress,
        /// <summary>
        /// assigned task
        /// </summary>
        Assigned,
        /// <summary>
        /// cancel request task
        /// </summary>
        CancelRequest,
        /// <summary>
        /// completed task
        /// </summary>
        Completed,
        /// <summary>
        /// canceled task
        /// </summary>
        Canceled,
        /// <summary>
        /// return to surveyor
        /// </summary>
        ReturnToSurveyor,
        /// <summary>
        /// Canceled by subject
        /// </summary>
        CanceledBySubject,
        /// <summary>
        /// SubjectDetached
        /// </summary>
        SubjectDetached,
    }
}
