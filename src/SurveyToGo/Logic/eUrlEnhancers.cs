namespace SurveyToGo.Logic
{
    /// <summary>
    /// eUrlEnhancers
    /// </summary>
    public enum eUrlEnhancers
    {
        /// <summary>
        /// Combination of userId +DateTime.Now
        /// </summary>
        UserUnique = 0,
        /// <summary>
        /// Ticket
        /// </summary>
        Ticket = 1,
        /// <summary>
        /// GID of the interview subject
        /// </summary>
        SubjectID = 2,
        /// <summary>
        /// GID of the interview instance
        /// </summary>
        InstanceID = 3,
        /// <summary>
        /// UserName
        /// </summary>
        UserName = 4,
        /// <summary>
        /// currently used quota name
        /// </summary>
        QuotaName = 5,
        /// <summary>
        /// currently used quota details
        /// </summary>
        QuotaDetails = 6,
        /// <summary>
        /// Error Reason
        /// </summary>
        ErrorReason = 7
    }
}
