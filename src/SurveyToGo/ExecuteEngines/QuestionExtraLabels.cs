/*
 * Stores per-question label texts in a dictionary keyed by six slots, and maps the wider
 * eExtraLabel set onto those slots. The indexer setter adds or overwrites, so setting a slot twice
 * keeps the last text. A null value is stored and read back as null, unlike a slot that was never
 * set.
 */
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
            /// <summary>
            /// Total and Remaining are filled from the counters and numeric-grid variants, while
            /// Lower, Middle and Upper come from the matrix and scale variants.
            /// </summary>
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
                // TryGetValue avoids the KeyNotFoundException a plain dictionary read would throw
                // for a slot never set.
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
            // Lower is also the fallback, so a Lower result does not show whether the input was a
            // lower label or an unlisted value.
            eQuestionExtraLabel outLabelIndex = eQuestionExtraLabel.Lower;
            switch (inExtraLabel)
            {
                    //Remaining
                case eExtraLabel.NumericGridRemaining:
                case eExtraLabel.CountersRemaining:
                    outLabelIndex = eQuestionExtraLabel.Remaining;
                    break;
                    //Total
                case eExtraLabel.CountersTotal:
                case eExtraLabel.NumericGridTotal:
                    outLabelIndex = eQuestionExtraLabel.Total;
                    break;
                    //Lower
                case eExtraLabel.MatrixLower:
                case eExtraLabel.ScaleLower:
                    outLabelIndex = eQuestionExtraLabel.Lower;
                    break;
                    //Middle
                case eExtraLabel.MatrixMiddle:
                case eExtraLabel.ScaleMiddle:
                    outLabelIndex = eQuestionExtraLabel.Middle;
                    break;
                    //upper
                case eExtraLabel.MatrixUpper:
                case eExtraLabel.ScaleUpper:
                    outLabelIndex = eQuestionExtraLabel.Upper;
                    break;
                    //irrelevant
                case eExtraLabel.MatrixIrrelevant:
                    // MatrixIrrelevant is the only input that maps here; no scale variant exists
                    // for this slot.
                    outLabelIndex = eQuestionExtraLabel.Irrelevant;
                    break;
            }
            return outLabelIndex;
        }
    }
}
