namespace SurveyToGo.Logic
{
    /// <summary>
    /// tasks types
    /// </summary>
    public enum eTaskTypeForWebAPI
    {
        /// <summary>
        /// Assigned task
        /// </summary>
        Assigned,
        /// <summary>
        /// User initiated task
        /// </summary>
        UserInitiated,
        /// <summary>
        /// Alternative task
        /// </summary>
        Alternative,
    }
}
