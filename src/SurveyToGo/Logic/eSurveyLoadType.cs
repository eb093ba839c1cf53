namespace SurveyToGo.Logic
{
    #region eSurveyLoadType

    /// <summary>
    /// What type to load?
    /// </summary>
    public enum eSurveyLoadType
    {
        /// <summary>
        /// Legacy
        /// </summary>
        Legacy,
        /// <summary>
        /// Part by part
        /// </summary>
        HalfStream,
        /// <summary>
        /// The whole survey at once
        /// </summary>
        FullStream,
    }

    #endregion eSurveyLoadType
}
