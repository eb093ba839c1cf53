using System;
using System.Collections.Generic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using DimRunner.Interfaces;
using SurveyToGo.UserLogic;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.UserLogic.Interfaces;
using DimRunner;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Grid (loop) question: each topic is a sub-question, and a separate category list holds the
    /// answer columns.
    /// </summary>
    public class DimQuestionGrid : DimQuestion
    {
        private DimCategories mAnswersCats;
        private SubjectAnswer mPrevious;
        private bool mWasNotNormalAnswers;
        private bool mWasNotNormalTopics;
        /// <summary>
        /// True only between DoAsk and PostAsk, and only when clearing was not turned off and there
        /// was no previous answer.
        /// </summary>
        private bool mClearInvisibleState = false;
        /// <summary>
        /// A ClearInvisibleValues value on the question overrides the survey's. It is null when
        /// neither holds a bool.
        /// </summary>
        private bool? mClearInvisibleProperty;

        public DimQuestionGrid(DimScriptRunner inRunner, DimQuestion inParentQuestion, string inName, ExecuteQuestion inQuestion)
            : base(inRunner, inParentQuestion, inName, inQuestion)
        {
            Properties qp = inQuestion.LogicQuestion.Properties;
            object o;
            if (qp.TryGetValue(eDimProps_QuestionRuntime.ClearInvisibleValues.ToString(), out o) && o is bool)
            {
                mClearInvisibleProperty = (bool)o;
            }
            else
            {
                Properties sp = inQuestion.LogicQuestion.Survey.Properties;
                if (sp.TryGetValue(eDimProps_QuestionRuntime.ClearInvisibleValues.ToString(), out o) && o is bool)
                {
                    mClearInvisibleProperty = (bool)o;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0} - Name: {1,-30}    FullName: {2}", "DimQuestionGrid", VarName, FullName);
        }


        internal override void WakeUpLazyLoading()
        {
            base.WakeUpLazyLoading();

            foreach (DimQuestionTopic q in Questions.Values)
            {
                q.WakeUpLazyLoading();
            }
        }

        #region Overridden Members

        internal override DimCategories InnerCodes
        {
            get
            {
                // Created on first use here, instead of by the base getter.
                if (mCodes == null)
                {
                    mCodes = new DimCategories(this);
                }

                return mCodes;
            }
        }
      
        protected override void DoPrepValidate()
        {
            foreach (DimQuestionTopic q in this)
            {
                q.PrepValidate();
            }
        }

        public override bool Validate()
        {
            bool result = false;

            // Stops at the first topic that fails validation. With no topics, result stays false,
            // and the base check cannot make it true.
            foreach (DimQuestionTopic q in this)
            {
                result = q.Validate();
                if (!result)
                {
                    break;
                }
            }

            result &= base.Validate();

            return result;
        }

        public override bool WasAnswered
        {
            get
            {
                // True only when every topic was answered. An empty grid counts as unanswered.
                bool result = false;

                foreach (DimQuestionTopic q in this)
                {
                    result = q.WasAnswered;
                    if (!result)
                    {
                        break;
                    }
                }

                return result;
            }
        }

        public override bool ClearInvisible
        {
            get
            {
                return mClearInvisibleState;
            }
        }
        protected override void DoSpecRefresh(bool inWithCreate)
        {
            base.DoSpecRefresh(inWithCreate);

            if (inWithCreate)
            {
                // Without create, refresh only answer categories that already exist, so none are
                // built just to refresh them.
                AnswerCats.RefreshText(inWithCreate);
            }
            else
            {
                if (mAnswersCats != null)
                {
                    mAnswersCats.RefreshText(inWithCreate);
                }
            }
        }

        public override void PreAsk()
        {
            base.PreAsk();

            foreach (DimCategory c in AnswerCats)
            {
                c.RefreshText(true);
            }

            //Do sorting only in the case that it's different from oNormal
            if (Categories.OrderAll != DimEnums.OrderConstants.oNormal || mWasNotNormalTopics)
            {
                if (Categories.OrderAll == DimEnums.OrderConstants.oNormal)
                {
                    mWasNotNormalTopics = false;
                    ExecuteQuestion.ResetSortTopics();
                }
                else
                {
                    mWasNotNormalTopics = true;
                    ExecuteQuestion.RandomizeTopics(null, InnerCategories.RandomOrder, false);
                }
            }

            //Do sorting only in the case that it's different from oNormal
            if (AnswerCats.OrderAll != DimEnums.OrderConstants.oNormal || mWasNotNormalAnswers)
            {
                if (AnswerCats.OrderAll == DimEnums.OrderConstants.oNormal)
                {
                    mWasNotNormalAnswers = false;
                    ExecuteQuestion.ResetSortAnswers();
                }
                else
                {
                    mWasNotNormalAnswers = true;
                    ExecuteQuestion.RandomizeAnswers(null, AnswerCats.RandomOrder, false);
                }
            }

            // Initial values are set only on first asking, so they never overwrite answers given
            // earlier.
            if (!WasAnswered)
            {
                foreach (DimQuestion q in this.QuestionsOrdered)
                {
                    q.SetInitial();
                }
            }
        }

        #endregion

        internal override void DoAsk(bool? inAllowSuperGrid)
        {
            // Keep a copy of the current answer unless clearing applies, meaning the property
            // allows it and the answer is null.
            if (mClearInvisibleProperty.HasValue && !mClearInvisibleProperty.Value || !ExecuteQuestion.CurrSubjectAnswer.IsNullAnswer)
            {
                mClearInvisibleState = false;
                mPrevious = ExecuteQuestion.CurrSubjectAnswer.Clone();
            } else
            {
                mClearInvisibleState = true;
                mPrevious = null;
            }

            Runner.Ask(this, false);
        }


        internal override void PostAsk()
        {
            base.PostAsk();
            mClearInvisibleState = false;

            // PostAsk puts the saved answer back as the previous value for the topics, so values
            // of hidden topics are not lost.
            if (mPrevious != null && !mPrevious.IsEmpty())
            {
                ExecuteQuestion.CurrSubjectAnswer.AddPrevious(ExecuteQuestion.Topics, mPrevious);
            }
        }

        public override bool MustAnswer
        {
            get
            {
                // A grid requires an answer only if it is itself mandatory and at least one
                // visible ordered topic is mandatory.
                if (base.MustAnswer)
                {
                    foreach (DimQuestion q in QuestionsOrdered)
                    {
                        if (q.MustAnswer)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                base.MustAnswer = value;
            }
        }

        public override IDimScriptable BaseScriptable
        {
            get
            {
                return new ScriptableDvar(Runner, null);
            }
        }

        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            DimCategory c = null;

            if (args[0] != null)
            {
                DVar indexValue = args[0].ToDvar();

                if (!DVar.IsNullOrEmpty(indexValue))
                {
                    if (indexValue.IsNumericType)
                    {
                        int index = indexValue.ToInt();
                        index = FixIndex(index);

                        c = this.InnerCategories[new RunnerOperand(Runner, index)] as DimCategory;
                    }
                    else
                    {
                        string index = indexValue.ToString();

                        // A "{name}" form has its braces removed before lookup, and a found
                        // category replaces the argument so the base indexer gets the category
                        // itself.
                        if (index.StartsWith("{") && index.EndsWith("}"))
                        {
                            index = index.Substring(1, index.Length - 2);
                        }

                        c = this.InnerCategories[new RunnerOperand(Runner, index)] as DimCategory;
                        if (c != null)
                        {
                            args[0] = new RunnerOperand(Runner, c);
                        }
                    }
                }
            }

            if (c == null)
            {
                c = this.InnerCategories[args[0]] as DimCategory;
            }

            // A header category cannot be indexed directly. With exactly one child, the call goes
            // to that child, and with several it throws.
            if (c != null && c.IAnswer.IsHeader)
            {
                if (c.Count == 1)
                {
                    DimCategory child = ((DimCategories)c.Categories).FindFilteredItemByIndex(0);
                    return new RunnerOperand(Runner, CallGetIndexer(new RunnerOperand[] { new RunnerOperand(Runner, child) }));
                }
                else
                {
                    throw new Exception("Cannot access Indexer using multiple children");
                }

            }
            else
            {
                return base.CallGetIndexer(args);
            }
        }


        public override List<object> QuestionsOrdered
        {
            get
            {
                List<object> result = new List<object>();

                List<object> q = base.QuestionsOrdered;

                // The base order is reused only when it has one entry per category and the order
                // is ascending. Otherwise, visible, non-header categories are walked in category
                // order.
                if (q != null && this.Categories.Count == q.Count && Categories.Order == DimEnums.OrderConstants.oNormal)
                {
                    foreach (object o in q)
                    {
                        result.Add(o);
                    }
                }
                else
                {
                    foreach (DimCategory c in InnerCategories.GetAllCategories())
                    {
                        if (!c.IAnswer.IsHeader && c.Visible)
                        {
                            result.Add(Questions[c.Name]);
                        }
                    }
                }

                return result;
            }
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return QuestionsOrdered.GetEnumerator();
        }

        public override QuestionTypes QuestionType
        {
            get
            {
                if (ExecuteQuestion.LogicQuestion.DimensionGridSourceIsNumeric)
                {
                    return QuestionTypes.qtLoopNumeric;
                }
                else
                {
                    return QuestionTypes.qtLoopCategorical;
                }
            }
        }

        public override bool ReadOnly(IAnswer inAnswer)
        {
            bool result = false;

            if (inAnswer == null)
            {
                result = base.ReadOnly(inAnswer);
            }
            else if (inAnswer.ReadOnly)
            {
                result = true;
            }
            else if (!inAnswer.IsAnswer)
            {
                // Topic rows are read-only when the topic's inner question control is read-only.
                DimQuestion q = MyIndexer(inAnswer.DimensionsName, true) as DimQuestion;

                result = q != null && ((DimQuestion)q[ExecuteQuestion.LogicQuestion.DimensionsInnerQuestionVarName]).Style.Control.ReadOnly;
            }

            return result;
        }

        public override bool NotSelectable(IAnswer inAnswer)
        {
            bool result = false;

            if (inAnswer.NotSelectable)
            {
                result = true;
            }
            else
            {
                DimCategory c;

                if (inAnswer.IsAnswer)
                {
                    c = (DimCategory)AnswerCats[inAnswer.DimensionsName];
                }
                else
                {
                    c = GetCategoryOrCode(inAnswer.DimensionsName);
                }

                result = c != null && c.NotSelectable;
            }

            return result;
        }


        protected override int FixIndex(int inIndex)
        {
            if (ExecuteQuestion.LogicQuestion.DimensionGridSourceIsNumeric)
            {
                // Numeric-source grids use 1-based script indexes: 1 becomes 0, and 0 or negative
                // clamps to 0.
                return Math.Max(inIndex - 1, 0);
            }
            else
            {
                return base.FixIndex(inIndex);
            }
        }

        public override bool NotSelectable2(IAnswer inTopic, IAnswer inAnswer)
        {
            bool result = false;

            if (inAnswer.NotSelectable)
            {
                result = true;
            }
            else
            {
                DimQuestion q = MyIndexer(inTopic.DimensionsName, true) as DimQuestion;
                DimCategory c = q != null ? q.GetCategoryOrCode(inAnswer.DimensionsName) : null;

                result = c != null && c.NotSelectable;
            }

            return result;
        }

        public override bool LabelHidden(IAnswer inAnswer)
        {
            DimCategory c;

            if (inAnswer.IsAnswer)
            {
                c = (DimCategory)AnswerCats[inAnswer.DimensionsName];
            }
            else
            {
                c = GetCategoryOrCode(inAnswer.DimensionsName);
            }

            return c != null && c.LabelHidden;
        }

        public override bool LabelHidden(IAnswer inTopic, IAnswer inAnswer)
        {
            DimQuestion q = MyIndexer(inTopic.DimensionsName, true) as DimQuestion;
            DimCategory c = q != null ? q.GetCategoryOrCode(inAnswer.DimensionsName) : null;

            return c != null && c.LabelHidden;
        }

        public override float TopicPercentage
        {
            get
            {
                // Topic column width is kept when the table is flipped or headers are shown, and
                // is 0 only when headers are hidden on an unflipped grid.
                if (ExecuteQuestion.LogicQuestion.FlipTable || !ExecuteQuestion.LogicQuestion.DoNotShowTopicHeaders)
                {
                    return base.TopicPercentage;
                }
                else
                {
                    return 0F;
                }
            }
        }

        public override bool DoNotShowGridHeader
        {
            get
            {
                if (ExecuteQuestion.LogicQuestion.FlipTable)
                {
                    return ExecuteQuestion.LogicQuestion.DoNotShowTopicHeaders;
                }
                else
                {
                    return base.DoNotShowGridHeader;
                }
            }
        }

        public DimCategories AnswerCats
        {
            get
            {
                if (mAnswersCats == null)
                {
                    mAnswersCats = new DimCategories(this, false, true, null);
                }
                return mAnswersCats;
            }
        }

        public override DimSaveableData Save()
        {
            DimSaveableData result = base.Save();

            // Each topic's non-empty state is nested under its question name. A topic with empty
            // state is left out and is skipped on restore.
            if (this.Questions != null && this.Questions.Count > 0)
            {
                foreach (DimQuestionTopic q in this.Questions.Values)
                {
                    DimSaveableData sd = q.Save();

                    if (sd != null && !sd.IsEmpty)
                    {
                        if (result == null)
                        {
                            result = new DimSaveableData();
                        }

                        result[q.QuestionName] = sd;
                    }
                }
            }

            return result;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            if (this.Questions != null && this.Questions.Count > 0)
            {
                foreach (DimQuestionTopic q in this.Questions.Values)
                {
                    if (inRestoreInformation.ContainsKey(q.QuestionName))
                    {
                        q.Restore((DimSaveableData)inRestoreInformation[q.QuestionName]);
                    }
                }
            }
        }
    }
}
