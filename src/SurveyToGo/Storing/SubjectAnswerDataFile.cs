/*
 * A plain data holder pairing a URL with a subject ID; its public fields default to null and 0.
 */
namespace SurveyToGo.Storing
{
    public class SubjectAnswerDataFile
    {
        public string URL;
        public int SubjectID;
    }
}
