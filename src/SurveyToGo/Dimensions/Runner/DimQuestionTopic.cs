/*
 * Lets the script runner ask one topic (category row) of a grid question as a question of its own.
 * The topic has no execute question of its own: it borrows the parent's, and locates its row from
 * the category's answer index. Asking runs in order PreAsk, DoAsk, PostAsk. PreAsk saves which
 * topics were hidden and leaves only this one visible. DoAsk snapshots the current subject answer
 * before handing the topic to the runner. PostAsk restores the saved visibility and passes a
 * non-empty snapshot to AddPrevious. Before validation, any other-specify text for this topic is
 * copied into its dependent question.
 */
using System;
using DimRunner.Interfaces;
using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner
{
	public class DimQuestionTopic : DimQuestion
	{ 
		/// <summary>
		/// The grid category this topic stands for; its answer index, name, properties and inner
		/// properties drive most members below.
		/// </summary>
		private DimCategory mCategory;
		private DimResponse mResponse = null;
		/// <summary>
		/// Clone of the subject answer taken in DoAsk and read in PostAsk.
		/// </summary>
		private SubjectAnswer mPrevious;
		/// <summary>
		/// Topic indices that were hidden before PreAsk, replayed in PostAsk; it stays null until
		/// PreAsk has run, so PostAsk depends on that order.
		/// </summary>
		private int[] mPreviousInvisibleTopics;

		/// <summary>
		/// The name comes from the category's answer variable, while the second constructor takes
		/// an explicit name and accepts any parent question.
		/// </summary>
		public DimQuestionTopic(DimScriptRunner inRunner, DimQuestionGrid inParentQuestion,
				DimCategory inCategory) : base(inRunner, inParentQuestion, inCategory.IAnswer.VariableName, null)
		{
			mCategory = inCategory;
		}

		public DimQuestionTopic(DimScriptRunner inRunner, DimQuestion inParentQuestion, DimCategory inCategory, 
			string inName) : base(inRunner, inParentQuestion, inName, null)
		{
			mCategory = inCategory;
		}

        internal override void WakeUpLazyLoading()
        {
            base.WakeUpLazyLoading();
        }

		/// <summary>
		/// Visibility changes made through this shared object act on the parent grid's execute
		/// question.
		/// </summary>
		public override ExecuteQuestion ExecuteQuestion
		{
			get { return mParentQuestion.ExecuteQuestion; }
		}

        /// <summary>
        /// One-based topic position, e.g. answer index 0 gives topic 1; WasAnswered pairs it with a
        /// question index shifted the same way.
        /// </summary>
        internal int UserTopicIndex
        {
            get { return mCategory.IAnswer.Index + 1; }
        }

        public override IResponse Response
        {
            get 
            {
                // Created on first read; every later read returns the same instance.
                if (mResponse == null)
                {
                    mResponse = new DimResponse(this);
                }
                return mResponse;
            }
        }

        public bool Visible
        {
            get
            {
                return ((DimCategories)mParentQuestion.Categories).IsVisible(mCategory);
            }
        }

        public override DimEnums.QuestionTypes QuestionType
        {
            get { return DimEnums.QuestionTypes.qtBlock; } 
        }

        public override string ToString()
        {
            return String.Format("DimQuestionTopic - Name: {0,-30}    FullName: {1}",
                VarName, FullName);
        }

        /// <summary>
        /// A bare reference with no arguments means the response, while any argument list means
        /// indexing through Item.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            if (inArgs == null || inArgs.Length == 0)
            {
                return "Response";
            }
            return "Item";
        }

        public override string QuestionName
        {
            get { return mCategory.Name; }
        }

        public override bool WasAnswered
        {
            get
            {
                return Runner.Engine.UserAccesiableUserLogic.AnsweredChoice(ExecuteQuestion.mIdx + 1, UserTopicIndex);
            }
        }

        public override void PreAsk()
        {
            base.PreAsk();
            // Copied to an array before the next calls change the visibility list, so PostAsk can
            // restore the earlier state.
            mPreviousInvisibleTopics = ExecuteQuestion.InvisibleTopicIndices.ToArray();
            // Paired with the -1 call in PostAsk; together with the saved list these calls leave
            // only this topic shown during the ask and undo that afterwards.
            ExecuteQuestion.SetVisibleTopic(-1, false, true);
            ExecuteQuestion.SetVisibleTopic(mCategory.IAnswer.Index, true, true);
        }

        public override DimProperties InnerProperties 
        {
            get { return mCategory.InnerProperties; }
        }

        internal override void DoAsk(bool? inAllowSuperGrid)
        {
            // Cloned so that answers given during this ask do not change the snapshot.
            mPrevious = ExecuteQuestion.CurrSubjectAnswer.Clone();
            Runner.Ask(this, false);
        }

        internal override void PostAsk()
        {
            base.PostAsk();
            // Order matters: everything is made visible first, then the topics hidden before
            // PreAsk are hidden again.
            ExecuteQuestion.SetVisibleTopic(-1, true, true);
            foreach (int visibleTopic in mPreviousInvisibleTopics)
            {
                ExecuteQuestion.SetVisibleTopic(visibleTopic, false, true);
            }
            // An empty or missing snapshot is skipped, so only real earlier answers are recorded
            // as previous.
            if (mPrevious != null && !mPrevious.IsEmpty())
            {
                ExecuteQuestion.CurrSubjectAnswer.AddPrevious(ExecuteQuestion.Topics, mPrevious);
            }
        }

        protected override DimCategories CreateCategories()
        {
            DimCategories result = base.CreateCategories();
            if (mParentQuestion != null)
            {
                // The topic's categories follow the order of the grid's answer categories.
                result.SetOrderBuddy(((DimQuestionGrid)mParentQuestion).AnswerCats);
            }
            return result;
        }

        protected override void DoPrepValidate()
        {
            base.DoPrepValidate();
            HandleOtherSpecDependencies();
        }

        internal void HandleOtherSpecDependencies()
        {
            // Applies only to a category that is an other-specify topic and not a plain answer.
            if (!mCategory.IAnswer.IsAnswer && mCategory.IAnswer.IsOtherSpecify)
            {
                object otherSpecVarNameO;
                // The dependent variable name is looked up in the answer's runtime properties; it
                // is used only when it is present and is a string.
                bool allPropsFetched = mCategory.IAnswer.Properties.TryGetValue(SurveyToGo.Logic.DimensionsLogic.eDimProps_AnswerRuntime.DependentVariable.ToString(), out otherSpecVarNameO);

                if (allPropsFetched)
                {
                    string otherSpecVarName = otherSpecVarNameO as string;
                    if (otherSpecVarName != null)
                    {
                        MultiTopicOtherSpecifyData data = ExecuteQuestion.CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(ExecuteQuestion.LogicQuestion);
                        // Any exception while finding or setting the dependent question is
                        // swallowed, so validation continues without the copy.
                        try
                        {
                            IQuestion otherSpecQ = Runner.IOM.Questions[otherSpecVarName];
                            if (otherSpecQ != null)
                            {
                                otherSpecQ.Response.Value = data.GetTopicValue(mCategory.IAnswer.ID);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        internal override DimCategories InnerCodes
        {
            get
            {
                if (mCodes == null)
                {
                    // Categorical logic questions pass true as the last flag, and all other
                    // questions pass null.
                    if (ExecuteQuestion.LogicQuestion.IsCategorical)
                    {
                        mCodes = new DimCategories(this, false, true, true);
                    }
                    else
                    {
                        mCodes = new DimCategories(this, false, true, null);
                    }
                }
                return mCodes;
            }
        }

        public override bool MustAnswer
        {
            get
            {
                // True only when the base flag is set and at least one sub-question must answer;
                // with no sub-questions the result is false. The setter changes only the base
                // flag.
                if (base.MustAnswer)
                {
                    foreach (DimQuestion subQ in QuestionsOrdered)
                    {
                        if (subQ.MustAnswer)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return false;
            }
            set
            {
                base.MustAnswer = value;
            }
        }
    }            
}
