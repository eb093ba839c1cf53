namespace SurveyToGo.Logic
{
    /// <summary>
    /// object type that can be saved in order to be used in EventLog
    /// </summary>
    public enum eSurveyObjectType
    {
        /// <summary>
        /// Answer
        /// </summary>
        esotAnswer,
        /// <summary>
        /// Organization
        /// </summary>
        esotOrganization,
        /// <summary>
        /// Subject Answer
        /// </summary>
        esotSubjectAnswer,
        /// <summary>
        /// question
        /// </summary>
        esotQuestion,
        /// <summary>
        /// subject
        /// </summary>
        esotSubject,
        /// <summary>
        /// survey
        /// </summary>
        esotSurvey
    }
}
