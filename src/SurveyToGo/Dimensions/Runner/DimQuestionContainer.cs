using System;
using System.Collections.Generic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// A question made of other questions (a chapter or one of its iterations): asking it asks
    /// all its children on one page.
    /// </summary>
    public abstract class DimQuestionContainer : DimQuestion
    {
        protected DimQuestionContainer(DimScriptRunner inRunner)
            : base(inRunner)
        {
        }

        public override Boolean IsContainer { get { return true; } }

        public override ExecuteEngines.ExecuteEngine ExecuteEngine { get { return this.Runner.Engine; } }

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
        /// Answered when every child is; an empty container counts as unanswered.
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
    }
}
