/*
 * The fields of SubjectAnswerDataFile plus a subject version; arrays of these feed
 * ISubjectAnswerDataRetriever.AddRange.
 */
namespace SurveyToGo.Storing
{
    public class SubjectAnswerDataLink
    {
        public string URL;
        public int SubjectID;
        public int SubjectVersion;
    }
}
