using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimQuestionStyle : DimBaseObject, IQuestionStyle
    {
        /// <summary>
        /// No default member: the object has no value of its own.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        /// <summary>
        /// Each of the three parts is created on first access by its getter.
        /// </summary>
        public DimStyle mStyle;
        public DimStyles mLabels;
        public DimCategoryStyles mCategories;

        public DimQuestionStyle(DimBaseObject inBaseObject) : base(inBaseObject)
        {
        }

        public ICategoryStyles Categories
        {
            get 
            {
                if (mCategories == null)
                {
                    mCategories = new DimCategoryStyles(this);
                }

                return mCategories;
            }
        }

        public IStyles Labels
        {
            get 
            {
                if (mLabels == null)
                {
                    // The labels collection is keyed by the label style types.
                    mLabels = new DimStyles(this, typeof(DimEnums.LabelStylesTypes));
                }

                return mLabels;
            }
        }

        public IStyle Style
        {
            get 
            {
                if (mStyle == null)
                {
                    // The default style uses a static control.
                    mStyle = new DimStyle(this, DimEnums.ControlTypes.ctStatic);
                }

                return mStyle;
            }
        }
    }
}
