using System;
using System.Linq;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{ 
    /// <summary>
    /// Pseudo-question for the free-text box attached to one category of its parent question.
    /// </summary>
    public class DimQuestionOtherSpecify : DimQuestion
    {
        private DimCategory mCategory;
        private DimResponse mResponse;

        public DimQuestionOtherSpecify(DimScriptRunner inRunner, DimQuestion inParentQuestion, DimCategory inCategory) : base(inRunner, inParentQuestion, inCategory.Name, null)
        {
            mCategory = inCategory;
        }

        public override ExecuteQuestion ExecuteQuestion
        {
            get
            {
                // Has no engine question of its own; it shares the parent's.
                return mParentQuestion.ExecuteQuestion;
            }
        }

        internal int UserAnswerIndex
        {
            get
            {
                // The engine's answer numbering is 1-based while the category index is 0-based:
                // index 0 is answer 1.
                return mCategory.IAnswer.Index + 1;
            }
        }

        public override IResponse Response
        {
            get
            {
                if (mResponse == null)
                {
                    mResponse = new DimResponseOtherSpecify(this, mCategory);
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

        public override RunnerOperand CallGetMember(string inMember, RunnerOperand[] inArgs)
        {
            // Asking for the inner question name returns this question itself, not a member of it.
            if (!string.IsNullOrEmpty(inMember) &&
                ExecuteQuestion.LogicQuestion.DimensionsInnerQuestionVarName.Equals(inMember, StringComparison.InvariantCultureIgnoreCase))
            {
                return new RunnerOperand(this);
            }
            return base.CallGetMember(inMember, inArgs);
        }

        /// <summary>
        /// Any index returns this same object, so Q[x] and Q address the same box.
        /// </summary>
        public DimQuestionOtherSpecify this[object Index]
        {
            get
            {
                return this;
            }
        }

        public override string ToString()
        {
            return string.Format("DimQuestionOtherSpecify - Name: {0,-30}    FullName: {1}", VarName, FullName);
        }

        public override string QuestionName
        {
            get
            {
                return mCategory.Name;
            }
        }


        public override bool WasAnswered
        {
            get
            {
                return !Runner.GlobalFunctions.IsEmpty(((RunnerOperand)Response.Value).ToScriptable);
            }
        }

        public bool WasChosen
        {
            get
            {
                if (ParentQuestion is DimQuestionTopic)
                {
                    // Inside a topic grid, the choice check also needs the topic index.
                    return Runner.Engine.UserAccesiableUserLogic.ContainsChoice(this.ExecuteQuestion.mIdx + 1, ((DimQuestionTopic)ParentQuestion).UserTopicIndex, UserAnswerIndex);
                }
                else
                {
                    return Runner.Engine.UserAccesiableUserLogic.Contains(this.ExecuteQuestion.mIdx + 1, UserAnswerIndex);
                }
            }
        }

        public override void PreAsk()
        {
            // The initial value is copied in only while the box is still empty, so it never
            // overwrites a typed answer.
            if (Response.Initial != null && !WasAnswered)
            {
                Response.RawValue = Response.Initial;
            }
            // The engine question index is 1-based, hence mIdx + 1.
            Runner.Engine.UserAccesiableUserLogic.SetAnswerVisible(this.ExecuteQuestion.mIdx + 1, true, true, this.UserAnswerIndex);
        }

        public override DimProperties InnerProperties
        {
            get { return mCategory.InnerProperties; }
        }

        internal override void DoAsk(bool? inAllowSuperGrid)
        {
            Runner.Ask(this, false);
        }

        internal override void PostAsk()
        {
            base.PostAsk();
            Runner.Engine.UserAccesiableUserLogic.SetAnswerVisible(this.ExecuteQuestion.mIdx + 1, true);
        }

        protected override DimValidation InnerValidation
        {
            get
            {
                if (mValidation == null)
                {
                    mValidation = new DimValidationOtherSpecify(this, mCategory);                    
                }
                return mValidation;
            }
        }
        public override decimal RangeMax
        {
            get
            {
                // Scripted limits are read only once validation has been created; before that the
                // category settings apply.
                if (mValidation != null && (mValidation.MaxValue != null))
                {
                    // The cast assumes validation always returns a ScriptableDvar, which
                    // DimValidationOtherSpecify does.
                    return ((ScriptableDvar)mValidation.MaxValue).DVar.ToDec();
                }
                else
                {
                    return mCategory.IAnswer.OtherSpecRangeMax;
                }
            }
        }
        public override decimal RangeMin
        {
            get
            {
                if (mValidation != null && (mValidation.MinValue != null))
                {
                    return ((ScriptableDvar)mValidation.MinValue).DVar.ToDec();
                }
                else
                {
                    return mCategory.IAnswer.OtherSpecRangeMin;
                }
            }
        }

        public bool LimitRangeMin
        {
            get
            {
                if (mValidation != null)
                {
                    return ((DimValidationOtherSpecify)mValidation).LimitRangeMin;
                }
                return mCategory.IAnswer.OtherSpecRangeMinEnable;
            }
        }

        public bool LimitRangeMax
        {
            get
            {
                if (mValidation != null)
                {
                    return ((DimValidationOtherSpecify)mValidation).LimitRangeMax;
                }
                return mCategory.IAnswer.OtherSpecRangeMaxEnable;
            }
        }

        public override bool MustAnswer
        {
            get
            {
                if (mMustAnswer.HasValue)
                    return mMustAnswer.Value;

                // Required only when the interview demands answers and the category forbids an
                // empty box; an explicit setting overrides both.
                return (Runner.IOM.MustAnswer && !mCategory.IAnswer.OtherSpecAllowNull);
                
            }
        }

        public override int NumericPrecision
        {
            get
            {
                if (mValidation != null)
                {
                    return mValidation.Precision;
                }

                return mCategory.IAnswer.OtherSpecNumericPrecision;
            }
        }
        public override int NumericScale
        {
            get
            {
                if (mValidation != null)
                {
                    return mValidation.Scale;
                }

                return mCategory.IAnswer.OtherSpecNumericScale;
            }
        }
    }
}
