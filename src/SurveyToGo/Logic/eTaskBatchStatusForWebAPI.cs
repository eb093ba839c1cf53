namespace SurveyToGo.Logic
{
    /// <summary>
    /// task batch status
    /// </summary>
    public enum eTaskBatchStatusForWebAPI
    {
        /// <summary>
        /// active batch
        /// </summary>
        Active,
        /// <summary>
        /// non active batch
        /// </summary>
        NonActive,
        /// <summary>
        /// completed batch
        /// </summary>
        Completed,
    }
}
