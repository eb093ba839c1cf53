using System;
using System.Collections.Generic;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// A chapter of the survey seen as a block (or, when the chapter iterates, a loop) question.
    /// Its children are the chapter's questions and sub-chapters, or one iteration node per
    /// iteration; asking it asks them all on one page. The iterations are its categories.
    /// </summary>
    public class DimQuestionChapter : DimQuestion
    {
        private Chapter mLogicChapter;

        public DimQuestionChapter(DimScriptRunner inRunner, DimQuestion inParentQuestion, String inName, Chapter inChapter)
            : base(inRunner)
        {
            this.mLogicChapter = inChapter;
            this.Init(inRunner, inParentQuestion, inName, null);
        }

        public Chapter LogicChapter { get { return this.mLogicChapter; } }

        public override string ToString()
        {
            return String.Format("DimQuestionChapter - Name: {0,-30}    FullName: {1}", VarName, FullName);
        }

        public override DimEnums.QuestionTypes QuestionType
        {
            get
            {
                if (!this.mLogicChapter.HasIteration)
                    return DimEnums.QuestionTypes.qtBlock;
                return this.mLogicChapter.IterationSourceIsScale ? DimEnums.QuestionTypes.qtLoopCategorical : DimEnums.QuestionTypes.qtLoopNumeric;
            }
        }

        public override Boolean IsContainer { get { return true; } }

        public override ExecuteEngines.ExecuteEngine ExecuteEngine { get { return this.Runner.Engine; } }

        /// <summary>
        /// The categories are the chapter's iterations (none when it does not iterate).
        /// </summary>
        protected override DimCategories CreateCategories()
        {
            return new DimCategories(this, this.mLogicChapter);
        }

        /// <summary>
        /// Visible while one of its children is.
        /// </summary>
        public override Boolean IsVisible
        {
            get
            {
                foreach (DimQuestion lQues in this.QuestionsOrdered)
                {
                    if (lQues.IsVisible)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Answered when every child is; an empty chapter counts as unanswered.
        /// </summary>
        public override bool WasAnswered
        {
            get
            {
                bool lRetVal = false;
                foreach (DimQuestion lQues in this.QuestionsOrdered)
                {
                    lRetVal = lQues.WasAnswered;
                    if (!lRetVal)
                        break;
                }
                return lRetVal;
            }
        }

        internal override void DoAsk(bool? inAllowSuperGrid)
        {
            List<object> lQuestions = this.QuestionsOrdered;
            if (lQuestions != null && lQuestions.Count > 0)
            {
                foreach (DimQuestion lQues in lQuestions)
                    lQues.Ask(false, inAllowSuperGrid, false);
            }
            else
            {
                this.Runner.Ask(this, false);
            }
        }

        internal override void PostAsk()
        {
            foreach (DimQuestion lQues in this.QuestionsOrdered)
                lQues.PostAsk();
        }

        /// <summary>
        /// The name of the iteration an iteration value ("ChapterID:Iteration;..." from the
        /// outermost chapter in) points at, joined with its outer iterations' names.
        /// </summary>
        public override String GetIterationName(string inIterationValue)
        {
            return this.mLogicChapter.GetIterationName(ChapterIterationValueBase.GetLastIterationIDFromIterationValue(inIterationValue), inIterationValue, null);
        }
    }
}
