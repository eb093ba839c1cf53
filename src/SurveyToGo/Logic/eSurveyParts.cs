using System;


namespace SurveyToGo.Logic
{
    #region eSurveyParts

    /// <summary>
    /// What to load?
    /// </summary>
    [Flags]
    public enum eSurveyParts
    {
        /// <summary>
        /// Questions
        /// </summary>
        Questions = 1,
        /// <summary>
        /// Answers
        /// </summary>
        Answers = 2,
        /// <summary>
        /// Topics
        /// </summary>
        Topics = 4,
        /// <summary>
        /// Chapters
        /// </summary>
        Chapters = 8,
        /// <summary>
        /// Bucket Names
        /// </summary>
        BucketNames = 16,
        /// <summary>
        /// Attachments
        /// </summary>
        Attachments = 32,
        /// <summary>
        /// Scores
        /// </summary>
        Scores = 64,
        /// <summary>
        /// Score Parts
        /// </summary>
        ScoreParts = 128,
        /// <summary>
        /// Reoport Groups
        /// </summary>
        ReportGroups = 256,
        /// <summary>
        /// Child Surveys
        /// </summary>
        ChildSurveys = 512,
        /// <summary>
        /// Support Scaled
        /// </summary>
        SurveyScales = 1024,
        /// <summary>
        /// Question Attachments
        /// </summary>
        QuestionAttachments = 2048,
        /// <summary>
        /// Languages
        /// </summary>
        SurveyLanguages = 4096,
        /// <summary>
        /// Translation
        /// </summary>
        SurveyTexts = 8192,
        /// <summary>
        /// Survey Main
        /// </summary>
        SurveyMain = 16384,
        /// <summary>
        /// Meta Buckets
        /// </summary>
        MetaBuckets = 32768,
        /// <summary>
        /// Question/Chapter Report, Question/Answer ErrorText, and Question/Answer/Topic Scripter instructions
        /// </summary>
        ExtendedAnswerTopicTexts = 65536,
        /// <summary>
        /// Web Props
        /// </summary>
        WebProps = 131072,
        /// <summary>
        /// Instance Props
        /// </summary>
        InstanceProps = 262144,
        /// <summary>
        /// Geo Regions
        /// </summary>
        GeoRegions = 524288,
        /// <summary>
        /// Take it all
        /// </summary>
        All = int.MaxValue
    }

    #endregion ePartsSurvey
}
