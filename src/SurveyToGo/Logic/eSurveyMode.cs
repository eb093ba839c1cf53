namespace SurveyToGo.Logic
{
    /// <summary>
    /// survey mode type
    /// </summary>
    public enum eSurveyMode : byte
    {
        /// <summary>
        /// Draft survey mode
        /// </summary>
        Draft,
        /// <summary>
        /// Test survey mode
        /// </summary>
        Test,
        /// <summary>
        /// Production survey mode
        /// </summary>
        Production,
        /// <summary>
        /// closed survey
        /// </summary>
        Closed
    }
}
