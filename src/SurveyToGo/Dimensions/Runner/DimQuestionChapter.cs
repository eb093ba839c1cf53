using System;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// A chapter of the survey seen as a block (or, when the chapter iterates, a loop) question.
    /// Its children are the chapter's questions and sub-chapters, or one iteration node per
    /// iteration; asking it asks them all on one page. The iterations are its categories.
    /// </summary>
    public class DimQuestionChapter : DimQuestionContainer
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

        /// <summary>
        /// The categories are the chapter's iterations (none when it does not iterate).
        /// </summary>
        protected override DimCategories CreateCategories()
        {
            return new DimCategories(this, this.mLogicChapter);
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
