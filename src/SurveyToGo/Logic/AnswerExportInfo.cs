/*
 * Answer export record tied to its question's record; ToString yields "A - " plus VarName.
 */
namespace SurveyToGo.Logic
{
    public class AnswerExportInfo : BasicExportInfo
    {
        public QuestionExportInfo QuestionInfo;
        public Answer Answer;

        public override string ToString()
        {
            return "A - " + VarName;
        }        
    }
}
