namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Category style pair: a style for the category and one for its label. Both are created lazily
    /// as static-control styles.
    /// </summary>
    public class DimCategoryStyle : DimBaseObject, DimRunner.Interfaces.ICategoryStyle
    {
        public DimStyle mStyle;
        public DimStyle mLabel;

        public DimCategoryStyle(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {

        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Style";
        }

        #region ICategoryStyle Members

        public DimRunner.Interfaces.IStyle Label
        {
            get
            {
                if (mLabel == null)
                {
                    mLabel = new DimStyle(this, DimEnums.ControlTypes.ctStatic);
                }
                return mLabel;
            }
        }

        public DimRunner.Interfaces.IStyle Style
        {
            get
            {
                if (mStyle == null)
                {
                    mStyle = new DimStyle(this, DimEnums.ControlTypes.ctStatic);
                }
                return mStyle;
            }
        }

        #endregion
    }
}
