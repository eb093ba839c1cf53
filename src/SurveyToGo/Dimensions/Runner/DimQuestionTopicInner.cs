using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Inner level of a topic grid; it shares the parent's inner categories instead of building its
    /// own.
    /// </summary>
    class DimQuestionTopicInner : DimQuestionTopic
    {
        public DimQuestionTopicInner(DimScriptRunner inRunner, DimQuestionTopic inParentQuestion, DimCategory inCategory, string inName)
            : base(inRunner, inParentQuestion, inCategory, inName) 
        {
        }

        public override string ToString()
        {
            return string.Format("DimQuestionTopicInner - Name: {0,-30}    FullName: {1}", VarName, FullName);
        }

        protected override DimCategories CreateCategories()
        {
            return mParentQuestion.InnerCategories;
        }

        public override string QuestionName
        {
            get 
            {
                return VarName;
            }
        }

        public override bool MustAnswer
        {
            get
            {
                if (mMustAnswer.HasValue)
                    return mMustAnswer.Value;

                // Without an engine question, only the interview's MustAnswer setting decides.
                return (Runner.IOM.MustAnswer && (ExecuteQuestion == null || !this.ExecuteQuestion.LogicQuestion.AllowNull)); 
            }
        }
    }
}
