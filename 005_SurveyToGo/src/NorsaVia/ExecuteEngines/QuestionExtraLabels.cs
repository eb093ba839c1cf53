using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
    /// <summary>
    /// Label texts for a question; labels never set read back as an empty string.
    /// </summary>
    public class QuestionExtraLabels
    {
        public enum eQuestionExtraLabel
        {
            Lower = 0,
            Middle = 1,
            Upper = 2,
            Total = 3,
            Remaining = 4,
            Irrelevant = 5
        }

        Dictionary<eQuestionExtraLabel, string> mText = new Dictionary<eQuestionExtraLabel, string>();

        public string this[eQuestionExtraLabel index]
        {
            get
            {
                string outValue;
                if (!mText.TryGetValue(index, out outValue))
                {
                    outValue = string.Empty;
                }
                return outValue;
            }
            set
            {
                mText[index] = value;
            }
        }

        /// <summary>
        /// Each pair of label variants maps to one slot. Values not listed fall back to Lower.
        /// </summary>
        public static eQuestionExtraLabel ConvertToQuestionLabel(eExtraLabel inExtraLabel)
        {
            eQuestionExtraLabel outLabelIndex = eQuestionExtraLabel.Lower;
            switch (inExtraLabel)
            {
                    //Remaining
                case eExtraLabel.eLRemaining2:
                case eExtraLabel.eLRemaining:
                    outLabelIndex = eQuestionExtraLabel.Remaining;
                    break;
                    //Total
                case eExtraLabel.eLTotal:
                case eExtraLabel.eLTotal2:
                    outLabelIndex = eQuestionExtraLabel.Total;
                    break;
                    //Lower
                case eExtraLabel.eLLower:
                case eExtraLabel.eLLower2:
                    outLabelIndex = eQuestionExtraLabel.Lower;
                    break;
                    //Middle
                case eExtraLabel.eLMiddle:
                case eExtraLabel.eLMiddle2:
                    outLabelIndex = eQuestionExtraLabel.Middle;
                    break;
                    //upper
                case eExtraLabel.eLUpper:
                case eExtraLabel.eLUpper2:
                    outLabelIndex = eQuestionExtraLabel.Upper;
                    break;
                    //irrelevant
                case eExtraLabel.eLIrrelevant:
                    outLabelIndex = eQuestionExtraLabel.Irrelevant;
                    break;
            }
            return outLabelIndex;
        }
    }
}
