using System;
using System.Collections.Generic;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// One iteration of an iterating chapter: holds its own copy of the chapter's questions, which
    /// take their iteration value from it ("ChapterID:Iteration;" added to the outer iterations).
    /// </summary>
    public class DimQuestionIteration : DimQuestion
    {
        private int mIteration;
        private String mIterationName;

        public DimQuestionIteration(DimScriptRunner inRunner, DimQuestion inParentQuestion, String inName, int inIteration, String inIterationName)
            : base(inRunner)
        {
            this.mIteration = inIteration;
            this.mIterationName = inIterationName;
            this.Init(inRunner, inParentQuestion, inName, null);
        }

        public int Iteration { get { return this.mIteration; } }

        private Chapter LogicChapter { get { return ((DimQuestionChapter)this.mParentQuestion).LogicChapter; } }

        public override string ToString()
        {
            return String.Format("DimQuestionIteration - Name: {0,-30}    FullName: {1}", VarName, FullName);
        }

        public override DimEnums.QuestionTypes QuestionType { get { return DimEnums.QuestionTypes.qtBlock; } }

        public override Boolean IsContainer { get { return true; } }

        public override ExecuteEngines.ExecuteEngine ExecuteEngine { get { return this.Runner.Engine; } }

        /// <summary>
        /// An iteration has no categories of its own.
        /// </summary>
        protected override DimCategories CreateCategories()
        {
            return new DimCategories(this);
        }

        public override String IterationValue
        {
            get
            {
                String lOuter = this.mParentQuestion.IterationValue;
                return ChapterIterationValueBase.AddIterationToIterationValue(lOuter == null ? String.Empty : lOuter, this.LogicChapter.ID, this.mIteration);
            }
        }

        public override String UserIterationValue { get { return this.IterationValue; } }

        public override String ShortIterationVarName { get { return this.mIterationName; } }

        public override String IterationText
        {
            get { return this.LogicChapter.GetIterationName(this.mIteration, this.IterationValue, null); }
        }

        public override String GetIterationName(string inIterationValue)
        {
            return this.mParentQuestion.GetIterationName(inIterationValue);
        }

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
