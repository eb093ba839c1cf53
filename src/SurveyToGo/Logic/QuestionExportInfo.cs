/*
 * Export record for one question in one iteration, holding the question, iteration data and lists
 * of topic and answer records. ID joins the question ID with the numeric IterationID, FullID with
 * the IterationValue text, and FullVarName prefixes the iteration name.
 */
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class QuestionExportInfo : BasicExportInfo
    {
        public string IterationName;

        public Question mQuestion;
        public Question Question
        {
            get { return mQuestion; }
            set { mQuestion = value; }
        }

        public List<TopicExportInfo> Topics;
        public List<AnswerExportInfo> Answers;

        public int IterationID;
        public string IterationValue; // actual value of the iteration. May be different from ID.

        /// <summary>
        /// Question ID 12 with IterationID 3 gives "12_3"; Question must be set or this throws.
        /// </summary>
        public override string ID
        {
            get
            {
                return Question.ID.ToString() + "_" + IterationID.ToString();
            }
        }

        public string FullVarName
        {
            get
            {
                // With no iteration name the plain variable name is used, else e.g. "Loop1_Q5".
                if(string.IsNullOrEmpty(IterationName))
                    return mQuestion.VariableName;
                else
                    return IterationName + "_" + mQuestion.VariableName;
            }
        }

        public string FullID
        {
            get
            {
                string aReturn = mQuestion.ID.ToString() + "_";
                // A missing IterationValue is written as -1, giving e.g. "12_-1".
                if(string.IsNullOrEmpty(IterationValue))
                    aReturn += "-1";
                else
                    aReturn += IterationValue;
                return aReturn;
            }
        }

        public override string Text
        {
            get
            {
                return Question.GetQuestionText(eTextType.Default, mQuestion, IterationID, false);
            }
        }

        public string TextReport
        {
            get
            {
                return Question.GetQuestionText(eTextType.ReportText, mQuestion, IterationID, false);
            }
        }

        public override string ToString()
        {
            // IterationID -1 prints without the bracketed iteration.
            if(IterationID == -1)
                return "Q - " + VarName;
            else
                return string.Format("Q - [{0}]-{1}", IterationID, VarName);            
        }
    }
}
