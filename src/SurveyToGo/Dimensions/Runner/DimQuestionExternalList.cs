/*
 * Copies parts of this question's current answer into other questions during prep validation. The
 * constructor reads two optional question names from the backing question's logic properties. One
 * names the question that receives the answer's target text, the other the question that receives
 * its other-specify text. DoPrepValidate reads the current answer's single value display and
 * writes into whichever named questions are set, looking them up beside this question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DimRunner.Interfaces;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.ExecuteEngines;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimQuestionExternalList : DimQuestion
    {

        /// <summary>
        /// Name of the question that receives the answer's target text; stays null when the Target
        /// property is absent.
        /// </summary>
        private string mTarget;
        /// <summary>
        /// Name of the question that receives the other-specify text; stays null when
        /// TargetSpecifyValue is absent.
        /// </summary>
        private string mTarget_OS;

        /// <summary>
        /// Canonical constructor for a new DimQuestionExternalList object.
        /// </summary>
        /// <param name="inRunner">The DimScriptRunner to which this belongs</param>
        /// <param name="inParentQuestion">The parent question if this is a grid subitem</param>
        /// <param name="inName">The name of the question.</param>
        /// <param name="inQuestion">The backing question.</param>
        public DimQuestionExternalList(
            DimScriptRunner inRunner, 
            DimQuestion inParentQuestion, 
            string inName, 
            ExecuteQuestion inQuestion)
            : base(inRunner, inParentQuestion, inName, inQuestion)
        {
            // The enum member's name serves as the property key.
            string lName = eDimProps_QuestionRuntime.Target.ToString();
            // The null check lets construction proceed without a backing question, leaving both
            // targets unset.
            if (inQuestion != null && inQuestion.LogicQuestion.Properties.Contains(lName))
            {
                mTarget = (string)inQuestion.LogicQuestion.Properties[lName];
            }
            lName = eDimProps_QuestionRuntime.TargetSpecifyValue.ToString();
            if (inQuestion != null && inQuestion.LogicQuestion.Properties.Contains(lName))
            {
                mTarget_OS = (string)inQuestion.LogicQuestion.Properties[lName];
            }
        }

        public override string ToString()
        {
            return string.Format("DimQuestionExternalList - Name: {0,-30}    FullName: {1}", VarName, FullName);
        }

        #region Implemented Functions
        /// <summary>
        /// Perform the Prep operation on this very specific question.
        /// </summary>
        protected override void DoPrepValidate()
        {
            //using the current values assign the target questions
            if (!string.IsNullOrEmpty(mTarget) ||
                !string.IsNullOrEmpty(mTarget_OS))
            {
                string lValue;
                string lTarget;
                bool lOsAns;
                // Nothing is copied unless GetSingleValueDisplay reports success; lOsAns marks an
                // other-specify answer.
                if (ExecuteQuestion.CurrSubjectAnswer.ValueDisplay.GetSingleValueDisplay(out lValue, out lTarget, out lOsAns))
                {
                    // For a grid subitem, targets are found among the parent's questions,
                    // otherwise among the runner's top-level questions. A missing name throws
                    // KeyNotFoundException.
                    Dictionary<string, IQuestion> lQuestList = mParentQuestion != null 
                        ? mParentQuestion.Questions : ((DimQuestions)Runner.IOM.Questions).mQuestions;
                    if (!string.IsNullOrEmpty(mTarget)) lQuestList[mTarget].Response.Value = lTarget;
                    // The specify target is written only for an other-specify answer with
                    // non-empty additional text, so otherwise it keeps its earlier value.
                    if (!string.IsNullOrEmpty(mTarget_OS) && lOsAns && !string.IsNullOrEmpty(ExecuteQuestion.CurrSubjectAnswer.GetAdditionalText(ExecuteQuestion.LogicQuestion)))
                        lQuestList[mTarget_OS].Response.Value = ExecuteQuestion.CurrSubjectAnswer.GetAdditionalText(ExecuteQuestion.LogicQuestion);
                }
            }
        }
        #endregion //Implemented Functions
    }
}
