using System;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// One iteration of an iterating chapter: holds its own copy of the chapter's questions, which
    /// take their iteration value from it ("ChapterID:Iteration;" added to the outer iterations).
    /// </summary>
    public class DimQuestionIteration : DimQuestionContainer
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
    }
}
