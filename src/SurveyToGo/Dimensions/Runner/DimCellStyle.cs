namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Cell style object. Only RepeatHeader holds state; every other member reports itself as not
    /// emulated and returns a neutral value.
    /// </summary>
    public class DimCellStyle : DimBaseObject, DimRunner.Interfaces.ICellStyle
    {
        private int mRepeatHeader;

        public DimCellStyle(DimBaseObject inOwner)
            : base(inOwner)
        {

        }

        /// <summary>
        /// The default member is BorderStyle, which is itself not emulated.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "BorderStyle";
        }

        #region ICellStyle Members

        public string BgColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BgColor");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BgColor");
            }
        }

        public string BorderBottomColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderBottomColor");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderBottomColor");
            }
        }

        public DimEnums.BorderStyles BorderBottomStyle
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderBottomStyle");
                return DimEnums.BorderStyles.bsNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderBottomStyle");
            }
        }

        public int BorderBottomWidth
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderBottomWidth");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderBottomWidth");
            }
        }

        public string BorderColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderColor");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderColor");
            }
        }

        public string BorderLeftColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderLeftColor");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderLeftColor");
            }
        }

        public DimEnums.BorderStyles BorderLeftStyle
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderLeftStyle");
                return DimEnums.BorderStyles.bsNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderLeftStyle");
            }
        }

        public int BorderLeftWidth
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderLeftWidth");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderLeftWidth");
            }
        }

        public string BorderRightColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderRightColor");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderRightColor");
            }
        }

        public DimEnums.BorderStyles BorderRightStyle
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderRightStyle");
                return DimEnums.BorderStyles.bsNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderRightStyle");
            }
        }

        public int BorderRightWidth
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderRightWidth");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderRightWidth");
            }
        }

        public DimEnums.BorderStyles BorderStyle
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderStyle");
                return DimEnums.BorderStyles.bsNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderStyle");
            }
        }

        public string BorderTopColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderTopColor");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderTopColor");
            }
        }

        public DimEnums.BorderStyles BorderTopStyle
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderTopStyle");
                return DimEnums.BorderStyles.bsNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderTopStyle");
            }
        }

        public int BorderTopWidth
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderTopWidth");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderTopWidth");
            }
        }

        public int BorderWidth
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderWidth");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "BorderWidth");
            }
        }

        public int ColSpan
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "ColSpan");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "ColSpan");
            }
        }

        public string Height
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Height");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Height");
            }
        }

        /// <summary>
        /// Reports empty even though RepeatHeader may hold a value.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "IsEmpty");
                return true;
            }
        }

        public int Padding
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Padding");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Padding");
            }
        }

        public int PaddingBottom
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingBottom");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingBottom");
            }
        }

        public int PaddingLeft
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingLeft");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingLeft");
            }
        }

        public int PaddingRight
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingRight");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingRight");
            }
        }

        public int PaddingTop
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingTop");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "PaddingTop");
            }
        }

        /// <summary>
        /// The only stored member of the cell style. Any int is accepted and nothing validates it.
        /// </summary>
        public int RepeatHeader
        {
            get
            {
                return mRepeatHeader;
            }
            set
            {
                mRepeatHeader = value;
            }
        }

        public int RepeatSideHeader
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "RepeatSideHeader");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "RepeatSideHeader");
            }
        }

        public int RowSpan
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "RowSpan");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "RowSpan");
            }
        }

        public string Width
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Width");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Width");
            }
        }

        public bool Wrap
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Wrap");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimCellStyle", "Wrap");
            }
        }

        #endregion
    }
}
