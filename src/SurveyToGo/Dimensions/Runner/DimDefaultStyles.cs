namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Root of the default styles. Every member is created lazily on first access, and the default
    /// member is Default.
    /// </summary>
    public class DimDefaultStyles : DimBaseObject, DimRunner.Interfaces.IDefaultStyles
    {
        private DimStyle mDefault;
        private DimStyle mNavigation;
        private DimStyles mGrids;
        private DimStyles mLabels;
        private DimCategoryStyles mCategories;
        private DimQuestionStyles mQuestions;

        public DimDefaultStyles(DimScriptRunner inRunner)
            : base(inRunner)
        {

        }

        #region IDefaultStyles Members

        public DimRunner.Interfaces.IStyle Default
        {
            get
            {
                if (mDefault == null)
                {
                    mDefault = new DimStyle(this, DimEnums.ControlTypes.ctStatic);
                }
                return mDefault;
            }
        }

        public DimRunner.Interfaces.IStyles Grids
        {
            get
            {
                if (mGrids == null)
                {
                    mGrids = new DimStyles(this, typeof(DimEnums.GridStyleTypes));
                }
                return mGrids;
            }
        }

        public DimRunner.Interfaces.IStyles Labels
        {
            get
            {
                if (mLabels == null)
                {
                    mLabels = new DimStyles(this, typeof(DimEnums.LabelStylesTypes));
                }
                return mLabels;
            }
        }

        public DimRunner.Interfaces.IStyle Navigation
        {
            get
            {
                if (mNavigation == null)
                {
                    mNavigation = new DimStyle(this, DimEnums.ControlTypes.ctStatic);
                }
                return mNavigation;
            }
        }

        public DimRunner.Interfaces.ICategoryStyles Categories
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

        public DimRunner.Interfaces.IQuestionStyles Questions
        {
            get
            {
                if (mQuestions == null)
                {
                    mQuestions = new DimQuestionStyles(this);
                }
                return mQuestions;
            }
        }

        #endregion

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Default";
        }

        #region IDefaultStyles Members

        public object GetDefaultStylesXML()
        {
            return GetDefaultStylesXML(false);
        }

        /// <summary>
        /// The flag has no effect; the call is reported as not emulated and returns null.
        /// </summary>
        public object GetDefaultStylesXML(bool UseCascadedStyles)
        {
            Runner.DoEmulatorNotImplemented("DimDefaultStyles", "GetDefaultStylesXML");
            return null;
        }

        #endregion
    }
}
