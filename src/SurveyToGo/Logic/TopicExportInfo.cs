/*
 * Topic export record tied to its question's record; GetText and TextReport return the topic's
 * review or report text, falling back to "T - " plus VarName when empty.
 */
namespace SurveyToGo.Logic
{
    public class TopicExportInfo : BasicExportInfo
    {
        public QuestionExportInfo QuestionInfo;
        public Topic Topic;

        public override string ToString()
        {
            return "T - " + VarName;
        }

        public string GetText()
        {
            string aReturn = Topic.ReviewText;

            // Null or empty text both trigger the fallback.
            if (string.IsNullOrEmpty(aReturn))
                aReturn = ToString();

            return aReturn;
        }

        public string TextReport
        {
            get
            {
                string aReturn = Topic.ReportText;

                if (string.IsNullOrEmpty(aReturn))
                    aReturn = ToString();

                return aReturn;
            }
        }
    }
}
