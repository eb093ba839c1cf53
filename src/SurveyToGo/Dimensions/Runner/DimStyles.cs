/*
 * Holds the scriptable style objects for questions, categories and arbitrary enums, plus the style
 * object each entry refers to. DimQuestionStyles and DimCategoryStyles build one entry per enum
 * value in their constructors, while DimStyles builds its entries from a given enum type on first
 * access. DimStyle takes its starting columns and colour from its owning question or category and
 * creates its audio, cell, control and font sub-styles only when they are first read. It saves and
 * restores its state through DimSaveableData. Many of its properties only report "not implemented"
 * to the runner and return fixed values.
 */
using System;
using System.Collections.Generic;
using Interfaces = DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Holds one style per QuestionStyleTypes value, keyed by the value's integer, all created up
    /// front.
    /// </summary>
    public class DimQuestionStyles : DimBaseObject, Interfaces.IQuestionStyles
    {
        /// <summary>
        /// Keyed by the enum value as an int; the lookup key is that number, not the member name.
        /// </summary>
        Dictionary < int,Interfaces.IQuestionStyle> mStyles;

        public DimQuestionStyles(DimBaseObject inOwner):base(inOwner)
        {
            mStyles = new Dictionary<int, Interfaces.IQuestionStyle>();
            // Unboxing each value to int needs the enum's underlying type to be int. Members that
            // share a number overwrite the earlier entry, so Count is the number of distinct
            // values.
            foreach (int val in Enum.GetValues(typeof(DimEnums.QuestionStyleTypes)))
            {
                 mStyles[val] = new DimQuestionStyle(this);
            }
        }

        /// <summary>
        /// Returns "Item", so the indexer serves as the default member.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        #region IStyles Members

        /// <summary>
        /// Fixed once the constructor has run, since entries are never added or removed later.
        /// </summary>
        public int Count
        {
            get
            {
                return mStyles.Count;
            }
        }

        /// <summary>
        /// Integers index directly; anything else is parsed from its string form, so "2" and 2 give
        /// the same style. A key that is not present throws.
        /// </summary>
        public Interfaces.IQuestionStyle this[object inIndex]
        {
            get
            {
                if (inIndex is int)
                    return mStyles[((int)inIndex)];                
                // Anything that is not a boxed int takes this path. A non-numeric string throws a
                // FormatException and a null index throws on ToString. A boxed enum value also
                // lands here, where its ToString gives the member name rather than the number, so
                // the parse fails.
                return mStyles[int.Parse(inIndex.ToString())];
            }
        }

        #endregion

        #region IEnumerable<IStyle> Members

        /// <summary>
        /// Yields the dictionary's values in the dictionary's own order, which is not sorted by
        /// key.
        /// </summary>
        public IEnumerator<Interfaces.IQuestionStyle> GetEnumerator()
        {
            return mStyles.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns the same sequence as the generic enumerator above.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mStyles.Values.GetEnumerator();
        }

        #endregion

    }

    /// <summary>
    /// Category-level counterpart of the question styles, keyed by CategoryStyleTypes values.
    /// </summary>
    public class DimCategoryStyles : DimBaseObject, Interfaces.ICategoryStyles
    {
        /// <summary>
        /// Keyed by the CategoryStyleTypes values as ints, with the same overwrite rule for shared
        /// numbers as the question styles.
        /// </summary>
        Dictionary<int, Interfaces.ICategoryStyle> mStyles;

        public DimCategoryStyles(DimBaseObject inOwner): base(inOwner)
        {
            mStyles = new Dictionary<int, Interfaces.ICategoryStyle>();
            foreach (int val in Enum.GetValues(typeof(DimEnums.CategoryStyleTypes)))
            {
                mStyles[val] = new DimCategoryStyle(this);
            }
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        #region IStyles Members

        public int Count
        {
            get
            {
                return mStyles.Count;
            }
        }

        /// <summary>
        /// Same lookup rules as DimQuestionStyles: a boxed int indexes directly, anything else is
        /// parsed from its string form, and a missing key throws.
        /// </summary>
        public Interfaces.ICategoryStyle this[object inIndex]
        {
            get
            {
                if (inIndex is int)
                    return mStyles[((int)inIndex)];
                return mStyles[int.Parse(inIndex.ToString())];
            }
        }

        /// <summary>
        /// Turns on script indexing, which routes to CallGetIndexer below.
        /// </summary>
        public override bool SupportsIndexer
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// args[0] is a RunnerOperand and never a boxed int, so the lookup always goes through
        /// int.Parse on its string form. An empty args array throws, and any further arguments are
        /// ignored.
        /// </summary>
        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            // Script indexing uses only the first argument.
            return this[args[0]];
        }
        #endregion

        #region IEnumerable<IStyle> Members

        public IEnumerator<Interfaces.ICategoryStyle> GetEnumerator()
        {
            return mStyles.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mStyles.Values.GetEnumerator();
        }

        #endregion

    }

    /// <summary>
    /// Styles keyed by the values of a given enum type; filled on first access, every entry a
    /// static-control style.
    /// </summary>
    public class DimStyles: DimBaseObject, Interfaces.IStyles
    {
        /// <summary>
        /// Must be an enum type. This is checked only when Enum.GetValues runs on first access, not
        /// in the constructor.
        /// </summary>
        private Type mEnum;

        public DimStyles(DimBaseObject inOwner, Type inEnum)
            : base(inOwner)
        {
            mEnum = inEnum;
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        /// <summary>
        /// Stays null until InnerStyles is first read, so no styles exist for a collection that is
        /// never used.
        /// </summary>
        private Dictionary<int, Interfaces.IStyle> mStyles;
        private Dictionary<int, Interfaces.IStyle> InnerStyles
        {
            get
            {
                if (mStyles == null)
                {
                    mStyles = new Dictionary<int, Interfaces.IStyle>();
                    foreach (int val in Enum.GetValues(mEnum))
                    {
                        // Every entry gets a static control type whatever the enum value is, so
                        // each one starts out not selectable.
                        mStyles[val] = new DimStyle(this, DimEnums.ControlTypes.ctStatic);
                    }
                }
                return mStyles;
            }
        }


        #region IStyles Members

        /// <summary>
        /// Reading Count builds the dictionary if it does not exist yet.
        /// </summary>
        public int Count
        {
            get
            {
                return InnerStyles.Count;
            }
        }

        /// <summary>
        /// Same parse rules as the other collections, applied to the lazily built dictionary.
        /// </summary>
        public Interfaces.IStyle this[object inIndex]
        {
            get
            {
                if (inIndex is int)
                    return InnerStyles[((int)inIndex)];
                return InnerStyles[int.Parse(inIndex.ToString())];
            }
        }

        public override bool SupportsIndexer
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// As in DimCategoryStyles, the RunnerOperand argument is looked up through its string
        /// form.
        /// </summary>
        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            return this[args[0]];
        }

        #endregion

        #region IEnumerable<IStyle> Members

        public IEnumerator<Interfaces.IStyle> GetEnumerator()
        {
            return InnerStyles.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return InnerStyles.Values.GetEnumerator();
        }

        #endregion

    }

    /// <summary>
    /// Keeps one object's style state. Hidden, Columns, Color and Width are stored, while most
    /// other members only report "not implemented".
    /// </summary>
    public class DimStyle : DimBaseObject, Interfaces.IStyle
    {
        /// <summary>
        /// No default member: the object has no value of its own.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        /// <summary>
        /// The four sub-style fields stay null until their property is first read. Save and Restore
        /// treat null as "never used".
        /// </summary>
        private DimControlStyle mControl;
        private DimCellStyle mCell;
        private DimFontStyle mFont;
        private DimAudioStyle mAudioStyle;
        private bool mHidden;
        /// <summary>
        /// Passed to the control sub-style when it is created. NotSelectable and LabelHidden read
        /// it only while no control exists.
        /// </summary>
        private DimEnums.ControlTypes mType;

        /// <summary>
        /// These starting values match the defaults given in Save and Restore, so an untouched
        /// style writes none of these three keys.
        /// </summary>
        private string mColor = null;
        private string mWidth = null;
        private int mColumns = 1;

        public DimStyle(DimBaseObject inOwner, DimEnums.ControlTypes inType): base(inOwner)
        {
            // Takes the designer's columns and display colour as starting values; -1 means no
            // colour set.
            mType = inType;
            //We should capture default styles for questions and categories, so we can apply them when in emulator and respect them when in ScriptCheck.
            if (inOwner is DimQuestion && ((DimQuestion)inOwner).ExecuteQuestion != null)
            {
                // The question's execute object is the source of both starting values.
                ExecuteEngines.ExecuteQuestion eQ = ((DimQuestion)inOwner).ExecuteQuestion;
                // Columns always comes from the question, even when the question has no column
                // setting.
                Columns = eQ.LogicQuestion.NumOfColumns;
                if (eQ.LogicQuestion.DisplayColor != -1)
                {
                    // The stored int is unpacked as a 32-bit ARGB value before conversion to an
                    // HTML colour string. Because the result is no longer null, Save will store
                    // it.
                    Color = Logic.ColorTranslatorCompat.ToHtml(System.Drawing.Color.FromArgb(eQ.LogicQuestion.DisplayColor));
                }
            }
            else if (inOwner is DimCategory && ((DimCategory)inOwner).IAnswer != null)
            {
                // A category gives only a colour, so Columns keeps its starting value of 1.
                Logic.IAnswer eA = ((DimCategory)inOwner).IAnswer;
                if (eA.DisplayColor != -1)
                {
                    Color = Logic.ColorTranslatorCompat.ToHtml(System.Drawing.Color.FromArgb(eA.DisplayColor));
                }
            }
        }

        #region IStyle Members

        public DimEnums.Alignments Align
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Align");
                return DimEnums.Alignments.alDefault;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Align");
            }
        }

        /// <summary>
        /// Created on first read and then kept; Save writes it only after this point.
        /// </summary>
        public Interfaces.IAudioStyle Audio
        {
            get
            {
                if (mAudioStyle == null)
                    mAudioStyle = new DimAudioStyle(this);

                return mAudioStyle;
            }
        }

        public string BgColor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "BgColor");
                return String.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "BgColor");
            }
        }

        /// <summary>
        /// Created on first read and then kept.
        /// </summary>
        public Interfaces.ICellStyle Cell
        {
            get
            {
                if (mCell == null)
                    mCell = new DimCellStyle(this);
                return mCell;
            }
        }

        public string Color
        {
            get
            {
                return mColor;
            }
            set
            {
                mColor = value;
            }
        }

        /// <summary>
        /// No range check, so a zero or negative column count from the designer is stored as it is.
        /// </summary>
        public int Columns
        {
            get
            {
                return mColumns;
            }
            set
            {
                mColumns = value;
            }
        }

        /// <summary>
        /// Built with mType. Once it exists, NotSelectable and LabelHidden use the control's type
        /// instead of mType.
        /// </summary>
        public Interfaces.IControlStyle Control
        {
            get
            {
                if (mControl == null)
                    mControl = new DimControlStyle(this, mType);
                return mControl;
            }
        }

        public void CopyTo(Interfaces.IStyle Destination)
        {
            // Both overloads only report "not implemented", and Destination is left unchanged.
            CopyTo(Destination, false);
        }

        public void CopyTo(Interfaces.IStyle Destination, bool AllCascadedStyles)
        {
            Runner.DoEmulatorNotImplemented("DimStyle", "CopyTo");
        }

        public DimEnums.CursorTypes Cursor
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Cursor");
                return DimEnums.CursorTypes.crDefault;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Cursor");
            }
        }

        public DimEnums.ElementAlignments ElementAlign
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "ElementAlign");
                return DimEnums.ElementAlignments.eaDefault;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "ElementAlign");
            }
        }

        public Interfaces.IFontStyle Font
        {
            get
            {
                // The font style is built on the owning base object, not on this style.
                if (mFont == null)
                    mFont = new DimFontStyle(mBaseObject);
                return mFont;
            }
        }

        public string Height
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Height");
                return "0";
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Height");
            }
        }

        /// <summary>
        /// Feeds both NotSelectable and LabelHidden.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return mHidden;
            }
            set
            {
                mHidden = value;
            }
        }

        public string Image
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Image");
                return String.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Image");
            }
        }

        public DimEnums.ImagePositions ImagePosition
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "ImagePosition");
                return DimEnums.ImagePositions.ipNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "ImagePosition");
            }
        }

        public int Indent
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Indent");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Indent");
            }
        }

        public bool IsEmpty
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "IsEmpty");
                // Always reports empty, whatever the stored fields hold.
                return true;
            }
        }

        public DimEnums.Orientations Orientation
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Orientation");
                return DimEnums.Orientations.orDefault;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Orientation");
            }
        }

        public Interfaces.IStyle Parent
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Parent");
                // Always null, so scripts cannot walk up to a parent style.
                return null;
            }
        }

        public int Rows
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Rows");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "Rows");
            }
        }

        public bool UseCascadedStyles
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "UseCascadedStyles");
                return false;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "UseCascadedStyles");
            }
        }

        public DimEnums.VerticalAlignments VerticalAlign
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "VerticalAlign");
                return DimEnums.VerticalAlignments.vaDefault;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "VerticalAlign");
            }
        }

        public string Width
        {
            get
            {
                return mWidth;
            }
            set
            {
                mWidth = value;
            }
        }

        public int ZIndex
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "ZIndex");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimStyle", "ZIndex");
            }
        }

        #endregion

        public override DimSaveableData Save()
        {
            // Fields still at their defaults are not written, so restoring falls back to the same
            // defaults.
            DimSaveableData data = base.Save();
            data.SaveWithDefault("Hidden", mHidden, false);
            // For example, Columns 3 writes "Columns" = 3, while Columns 1 writes nothing.
            data.SaveWithDefault("Columns", mColumns, 1);
            // A null colour with a null default returns early in SaveWithDefault, so no key is
            // written.
            data.SaveWithDefault("Color", mColor, null);
            data.SaveWithDefault("Width", mWidth, null);
            // Sub-styles are saved only if they were created; empty results are dropped by the
            // indexer.
            if (mAudioStyle != null)
                data["AudioStyle"] = mAudioStyle.Save();
            // A sub-style whose Save returns empty data leaves no key, because the indexer drops
            // empty nested data.
            if (mCell != null)
                data["Cell"] = mCell.Save();
            if (mControl != null)
                data["ControlStyle"] = mControl.Save();
            if (mFont != null)
                data["Font"] = mFont.Save();

            return data;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            // The base state is restored first, then this class's fields.
            base.Restore(inRestoreInformation);
            // Missing keys reset fields to their defaults, so a restore overwrites any current
            // values instead of keeping them.
            mHidden = inRestoreInformation.LoadWithDefault("Hidden", false);
            mColumns = inRestoreInformation.LoadWithDefault("Columns", 1);
            // The (string)null argument fixes T as string, so the stored object is cast to string.
            mColor = inRestoreInformation.LoadWithDefault("Color", (string)null);
            mWidth = inRestoreInformation.LoadWithDefault("Width", (string)null);
            // A sub-style is restored only if it exists and its key was saved; otherwise it is
            // dropped and built again on next access.
            if (mAudioStyle != null && inRestoreInformation.ContainsKey("AudioStyle"))
                mAudioStyle.Restore((DimSaveableData)inRestoreInformation["AudioStyle"]);
            else
                mAudioStyle = null;

            // Saved cell data is ignored when this style has no cell yet. A cell that exists but
            // has no saved key is discarded, for example one that was read but saved as empty.
            if (mCell != null && inRestoreInformation.ContainsKey("Cell"))
                mCell.Restore((DimSaveableData)inRestoreInformation["Cell"]);
            else
                mCell = null;

            if (mControl != null && inRestoreInformation.ContainsKey("ControlStyle"))
                mControl.Restore((DimSaveableData)inRestoreInformation["ControlStyle"]);
            else
                mControl = null;

            if (mFont!=null && inRestoreInformation.ContainsKey("Font"))
                mFont.Restore((DimSaveableData)inRestoreInformation["Font"]);
            else
                mFont = null;
        }

        /// <summary>
        /// Unlike Font, this read never creates the font style, so callers must handle null.
        /// </summary>
        public DimFontStyle FontOrNull
        {
            get
            {
                return mFont;
            }
        }

        /// <summary>
        /// Hidden always wins. For example, with Hidden false, no control created and mType
        /// ctStatic, the result is true. After Control has been read, a non-static control that is
        /// not read-only gives false.
        /// </summary>
        public bool NotSelectable
        {
            get
            {
                // With no control created, the style's own type decides; a static or read-only
                // control also makes it not selectable.
                return (Hidden || (mControl == null ? mType == DimEnums.ControlTypes.ctStatic : mControl.Type == DimEnums.ControlTypes.ctStatic || mControl.ReadOnly));
            }
        }

        /// <summary>
        /// True only when hidden and the control is static; a hidden style with another control
        /// type gives false.
        /// </summary>
        public bool LabelHidden
        {
            // For example, with Hidden true and a control created with a non-static type, the
            // result is false even though the style is hidden.
            get
            {
                //hidden and static seems to produce a label that is rendered, even though it's hidden.
                return Hidden && (mControl == null ? mType == DimEnums.ControlTypes.ctStatic : mControl.Type == DimEnums.ControlTypes.ctStatic);
            }
        }
    }
}
