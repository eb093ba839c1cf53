using System;
using System.Collections.Generic;
using System.Linq.Net20;

using SurveyToGo.Logic;

using static SurveyToGo.Logic.DimensionsLogic;

using SurveyToGo.Dimensions.Runner.DimEnums;

using Topic = SurveyToGo.Logic.Topic;
using Answer = SurveyToGo.Logic.Answer;
using ColorTranslatorCompat = SurveyToGo.Logic.ColorTranslatorCompat;
using DimRunner.Interfaces;


namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Script-side wrapper around one answer or topic of a question. It exposes the category object
    /// model, including visibility, ordering, label and style, plus any sub-categories, and it
    /// registers itself as the answer's execution provider.
    /// </summary>
    public class DimCategory : DimBasePropertiesObject, 
                               DimRunner.Interfaces.ICategory, 
                               System.Collections.Generic.IEnumerable<DimRunner.Interfaces.ICategory>,
                               SurveyToGo.Logic.IAnswerExecutionProviderWritable,
                               SurveyToGo.Logic.IAnswerExecutionProvider
	{
		private IAnswer mAnswer;
        private DimLabel mLabel;
		private DimQuestion mQuestion;
		private DimStyle mStyle;
		private bool mVisible;


        // Sub categories (+items)
        private DimCategories mSubCats;
        private DimCategory[] mSubs;

        // Parent category
        private DimCategory mParent;
        private DimCategories mParentCategories;

        private CategoryAttributes? mAttributes;


		/// <summary>
		/// Ownership runs both ways: the answer is told this object is its execution provider, so a
		/// null answer throws here.
		/// </summary>
		public DimCategory(DimQuestion inQuestion, IAnswer inAnswer, DimCategory inParent, DimCategories inParentCategories) :
				base(inQuestion)
		{
			mAnswer = inAnswer;
			mParent = inParent;
            mParentCategories = inParentCategories;

			mQuestion = inQuestion;
			// Starts hidden. This flag only applies while the question has no execution object;
			// otherwise visibility is read from that object.
			mVisible = false;

			mAnswer.ExecutionProviderWritable = this;
		}

        public void Clear()
        {
        }

        private string mProgramatticText;
        public string ProgramatticText
        {
            get { return mProgramatticText; }
            set { mProgramatticText = value; }
        }


        /// <summary>
        /// A null array is ignored, so a category that already has sub-categories keeps them. A
        /// non-null array (even an empty one) creates a fresh collection, which turns this category
        /// into a group for the default member and count.
        /// </summary>
        public void SetSubs(DimCategory[] inCats)
        {
            if (inCats != null)
            {
                mSubs = inCats;
                mSubCats = new DimCategories(mQuestion, inCats, this);
            }
        }

        /// <summary>
        /// A leaf category yields a single-element order holding its own answer index. A group
        /// delegates to its sub-categories.
        /// </summary>
        public int[] RandomOrder
        {
            get
            {
                if (mSubCats == null)
                {
                    return new int[] { this.mAnswer.Index };
                }
                else
                {
                    return mSubCats.RandomOrder;
                }
            }
        }

        public ILabel Label
        {
            get
            {
                if (mLabel == null)
                {
                    this.mLabel = new DimLabel(this.mQuestion, this);
                }
                return this.mLabel;
            }
        }



        /// <summary>
        /// Topics and plain answers keep properties in different classes, so the cast must match
        /// the runtime type. Anything that is neither a topic nor an answer throws an invalid cast.
        /// </summary>
        protected override DimProperties DoCreateProps()
        {
            if (this.mAnswer is Topic)
            {
                return new DimProperties(Runner, ((Topic)mAnswer).Properties);
            }
            return new DimProperties(Runner, ((Answer)mAnswer).Properties);
        }

        /// <summary>
        /// With inWithCreate false, a label that was never created is left alone rather than being
        /// built just to refresh it.
        /// </summary>
        public void RefreshText(bool inWithCreate)
        {
            if (inWithCreate)
            {
                ((DimLabel)this.Label).RefreshText();
            }
            else
            {
                if (mLabel != null)
                {
                    mLabel.RefreshText();
                }
            }

        }

        /// <summary>
        /// With no arguments, the default member is Coding for a leaf and Categories for a group.
        /// With any arguments it is the indexed Item.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            if ((inArgs == null) || (inArgs.Length == 0))
            {
                if (mSubCats == null)
                {
                    return "Coding";
                }
                else
                {
                    return "Categories";
                }
            }
            return "Item";
        }




        internal IAnswer IAnswer
        {
            get { return mAnswer; }
        }

        #region ICategory Members

        /// <summary>
        /// Other-specify answers are named by their specify variable rather than by the answer
        /// name.
        /// </summary>
        public string Name
        {
            get
            {
                return mAnswer.IsOtherSpecify ? mAnswer.DimensionsOtherSpecVar : mAnswer.DimensionsName;
            }
        }

        public IStyle Style
        {
            get
            {
                if (mStyle == null)
                {
                    mStyle = new DimStyle(this, DimUtils.GetControlType(mQuestion));
                }
                return mStyle;
            }
        }

        /// <summary>
        /// While the question is executing, the execution object is the source of truth. A
        /// temporarily invisible header still counts as visible.
        /// </summary>
        internal bool Visible
        {
            get
            {
                if (mQuestion.ExecuteQuestion == null)
                {
                    return mVisible;
                }
                else
                {
                    return (mAnswer is Topic ? mQuestion.ExecuteQuestion.IsTopicVisible(mAnswer.Index) : mQuestion.ExecuteQuestion.IsAnswerVisible(mAnswer.Index)) || mQuestion.IsTempInvisibleHeader(mAnswer);
                }
            }
        }

        /// <summary>
        /// Writes to the execution object when there is one and to the local flag otherwise. The
        /// children recurse with the same flag only when inWithChildren is set.
        /// </summary>
        internal void SetVisible(bool inValue, bool inWithChildren)
        {
            if (mQuestion.ExecuteQuestion != null)
            {
                if (mAnswer is Topic)
                {
                    mQuestion.ExecuteQuestion.SetVisibleTopic(mAnswer.Index, inValue, false);
                }
                else
                {
                    mQuestion.ExecuteQuestion.SetVisibleAnswer(mAnswer.Index, inValue, false);
                }
            }
            else
            {
                this.mVisible = inValue;
            }
            if (inWithChildren && (mSubs != null) && (mSubs.Length > 0))
            {
                foreach (DimCategory lSub in mSubs)
                {
                    lSub.SetVisible(inValue, inWithChildren);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("DimCategory: {0}[{1}]", this.Name, this.KeyCode);
        }

        public int Attributes
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCategory", "Attributes");
                return 0;
            }
        }

        public DimRunner.Interfaces.ICategories Categories
        {
            get {
                return mSubCats;
            }
        }

        public int CategoryType
        {
            get { return 0; }
        }

        /// <summary>
        /// Counts only the effectively visible sub-categories, so it can be lower than the number
        /// of subs. It is 0 for a leaf.
        /// </summary>
        public int Count
        {
            get
            {
                if (mSubCats == null)
                {
                    return 0;
                }
                return mSubCats.EffectiveVisibleCount;
            }
        }

        public object Factor
        {
            get
            {
                return this.mAnswer.Properties[global::SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionInternal.Factor.ToString()];
            }

        }

        public object Filter

        {
            get {
                if (mSubCats == null)
                {
                    return null;
                }
                else
                {
                    return mSubCats.Filter;
                }
            }
            // Setting a filter on a leaf category is silently ignored.
            set {
                if (mSubCats != null)
                {
                    mSubCats.InnerFilter = value;
                }
            }
        }

        public string FullName
        {
            get { return Name; }
        }

        public int Index
        {
            get { return this.mAnswer.Index; }
        }

        public string KeyCode
        {
            get { return this.mAnswer.Coding.ToString(); }
        }

        /// <summary>
        /// Returns -1 when there is no answer. KeyCode, by contrast, dereferences the answer
        /// without a check.
        /// </summary>
        public long Coding
        {
            get
            {
                if (mAnswer == null)
                {
                    return -1;
                }
                return (long)mAnswer.Coding;
            }
        }

        public OrderConstants OrderAll
        {
            get
            {
                if (mSubCats == null)
                {
                    return OrderConstants.oNormal;
                }
                return mSubCats.OrderAll;
            }
        }

        public OrderConstants Order
        {
            get
            {
                OrderConstants val = OrderConstants.oNormal;
                if (mSubCats != null)
                {
                    val = this.mSubCats.Order;
                }
                return val;
            }
            // Setting the order on a leaf category is silently ignored.
            set
            {
                if (mSubCats != null)
                {
                    mSubCats.SetOrderInner(value, false);
                }
            }
        }

        public IQuestion OtherQuestion
        {
            get
            {
                if (this.mQuestion == null)
                {
                    return null;
                }
                // The second argument differs from OtherQuestionInner, which passes false and
                // casts to the specify question type.
                return this.mQuestion.GetOtherSpec(this, true);
            }
        }


        public DimQuestionOtherSpecify OtherQuestionInner
        {
            get
            {
                if (this.mQuestion == null)
                {
                    return null;
                }
                return (DimQuestionOtherSpecify)this.mQuestion.GetOtherSpec(this, false);
            }
        }

        public DimRunner.Interfaces.ICategory Parent
        {
            get { return mParent; }
        }

        internal DimCategories ParentCategories
        {
            get { return mParentCategories; }
        }

        public object this[object Index]
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCategory", "Item");
                return null;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCategory", "Item");
            }
        }

        public object[] Value
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCategory", "Value");
                return null;
            }
        }

        #endregion

        #region IEnumerable<ICategory> Members

        public IEnumerator<DimRunner.Interfaces.ICategory> GetEnumerator()
        {
            if (mSubCats == null)
            {
                return Enumerable.Empty<DimRunner.Interfaces.ICategory>();
            }
            return ((IEnumerable<DimRunner.Interfaces.ICategory>)mSubCats).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region IDimSaveable Members

        /// <summary>
        /// Sub-categories, label and style are saved only if they have been created, so lazily
        /// built parts that were never touched leave no entry.
        /// </summary>
        public override DimSaveableData Save()
        {
            DimSaveableData lRes = base.Save();
            if (mSubCats != null)
            {
                lRes["SubCats"] = mSubCats.Save();
            }
            if (mLabel != null)
            {
                lRes["Label"] = mLabel.Save();
            }
            if (mStyle != null)
            {
                lRes["Style"] = mStyle.Save();
            }
            return lRes;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);
            // The sub-category collection may be rebuilt from mSubs so that saved sub-category
            // state has a target. When no entry was saved, existing subs are restored from null.
            if (inRestoreInformation.ContainsKey("SubCats"))
            {
                if (mSubCats == null)
                {
                    mSubCats = new DimCategories(this.mQuestion, this.mSubs, this);
                }
                mSubCats.Restore((DimSaveableData)inRestoreInformation["SubCats"]);
            }
            else if (mSubCats != null)
            {
                mSubCats.Restore(null);
            }
            // A label or style with no saved entry, or one not yet created, is dropped. It is then
            // recreated lazily with default state on the next access.
            if ((mLabel != null) && inRestoreInformation.ContainsKey("Label"))
            {
                mLabel.Restore((DimSaveableData)inRestoreInformation["Label"]);
            }
            else
            {
                mLabel = null;
            }
            if ((mStyle != null) && inRestoreInformation.ContainsKey("Style"))
            {
                mStyle.Restore((DimSaveableData)inRestoreInformation["Style"]);
            }
            else
            {
                mStyle = null;
            }
        }

        #endregion

        /// <summary>
        /// Falls back to Name only when there is no answer.
        /// </summary>
        public string TextForSort
        {
            get
            {
                if (mAnswer == null)
                {
                    return Name;
                }
                return mAnswer._FinalText;
            }
        }

        private DimStyle LabelStyleOrNull
        {
            get
            {
                if (mLabel == null)
                {
                    return null;
                }
                return mLabel.StyleOrNull;
            }
        }

        public void ResetTextProps()
        {

        }

        /// <summary>
        /// A color set on the label style overrides the answer's color and is parsed from HTML
        /// notation into ARGB. The setter is ignored.
        /// </summary>
        public int DisplayColor
        {
            get
            {
                if ((LabelStyleOrNull != null) && (LabelStyleOrNull.Color != null))
                {
                    return ColorTranslatorCompat.FromHtml(this.Label.Style.Color).ToArgb();
                }
                return mAnswer.DisplayColor;
            }
            set
            {
            }
        }

        /// <summary>
        /// Font effect bit 4 means bold. Without a label font, the answer's own flag applies.
        /// </summary>
        public bool UseBold
        {
            get
            {
                if ((LabelStyleOrNull == null) || (LabelStyleOrNull.FontOrNull == null))
                {
                    return mAnswer.UseBold;
                }
                return (Label.Style.Font.Effects & (int)FontEffects.feBold) != 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Font effect bit 2 means italic.
        /// </summary>
        public bool UseItalic
        {
            get
            {
                if ((LabelStyleOrNull == null) || (LabelStyleOrNull.FontOrNull == null))
                {
                    return mAnswer.UseItalic;
                }
                return (Label.Style.Font.Effects & (int)FontEffects.feItalic) != 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Font effect bit 1 means underline.
        /// </summary>
        public bool UseUnderline
        {
            get
            {
                if ((LabelStyleOrNull == null) || (LabelStyleOrNull.FontOrNull == null))
                {
                    return mAnswer.UseUnderline;
                }
                return (Label.Style.Font.Effects & (int)FontEffects.feUnderline) != 0;
            }
            set
            {
            }
        }
        public bool NotSelectable
        {
            get
            {
                return (mStyle != null) && mStyle.NotSelectable;
            }
        }
        public bool ReadOnly
        {
            get
            {
                // Reading the control here assumes that the style always supplies one.
                return (mStyle != null) && mStyle.Control.ReadOnly;
            }
        }

        public bool LabelHidden
        {
            get
            {
                // Hidden if either the category style or the label style hides the label.
                return ((mStyle != null) && mStyle.LabelHidden) || ((mLabel != null) && (mLabel.StyleOrNull != null) && mLabel.StyleOrNull.LabelHidden);
            }
        }


        /// <summary>
        /// Without an other-specify question, nullability follows the parent question's MustAnswer
        /// flag.
        /// </summary>
        public bool OtherSpecAllowNull
        {
            get
            {
                if (this.OtherQuestionInner == null)
                {
                    return !this.mQuestion.MustAnswer;
                }
                return !OtherQuestionInner.MustAnswer;
            }
        }

        /// <summary>
        /// Without an other-specify question, the range spans the whole decimal type. The Enable
        /// flags are then false.
        /// </summary>
        public decimal OtherSpecRangeMin
        {
            get
            {
                if (this.OtherQuestionInner == null)
                {
                    return decimal.MinValue;
                }
                return OtherQuestionInner.RangeMin;
            }
        }
        public decimal OtherSpecRangeMax
        {
            get
            {
                if (this.OtherQuestionInner == null)
                {
                    return decimal.MaxValue;
                }
                return OtherQuestionInner.RangeMax;
            }
        }

        public bool OtherSpecRangeMinEnable
        {
            get
            {
                return (this.OtherQuestionInner != null) && OtherQuestionInner.LimitRangeMin;
            }
        }
        public bool OtherSpecRangeMaxEnable
        {
            get
            {
                return (this.OtherQuestionInner != null) && OtherQuestionInner.LimitRangeMax;
            }
        }
        /// <summary>
        /// -1 means there is no other-specify question; the same holds for the scale.
        /// </summary>
        public int OtherSpecNumericPrecision
        {
            get
            {
                if (this.OtherQuestionInner == null)
                {
                    return -1;
                }
                return OtherQuestionInner.NumericPrecision;
            }
        }
        public int OtherSpecNumericScale
        {
            get
            {
                if (this.OtherQuestionInner == null)
                {
                    return -1;
                }
                return OtherQuestionInner.NumericScale;
            }
        }

        /// <summary>
        /// Returns an empty string when the property is absent. A present value that is not a
        /// string throws on the cast.
        /// </summary>
        public string BeforeText
        {
            get
            {
                string result = string.Empty;

                if (this.mAnswer.Properties.Contains(global::SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionRuntime.BeforeTextDiv.ToString()))
                {
                    result = (string)this.mAnswer.Properties[global::SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionRuntime.BeforeTextDiv.ToString()];
                }

                return result;
            }
        }

        public string AfterText
        {
            get
            {
                string result = string.Empty;

                if (this.mAnswer.Properties.Contains(global::SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionRuntime.AfterTextDiv.ToString()))
                {
                    result = (string)this.mAnswer.Properties[global::SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionRuntime.AfterTextDiv.ToString()];
                }

                return result;
            }
        }
    }
}
