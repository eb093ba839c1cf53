/*
 * Pairs a survey name with its result count; instances sort by name alone, using culture-sensitive
 * string comparison.
 */
using System;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// Results of a survey
    /// </summary>
    public class SurveyResults : IComparable<SurveyResults>
    {
        public string SurveyName;
        public int ResultCount;

        public int CompareTo(SurveyResults other)
        {
            return this.SurveyName.CompareTo(other.SurveyName);
        }
    }
}
