/*
 * Holds one survey theme: a record identity (org, project, numeric ID, name, flag bits) plus a
 * serialized property string handed to the InternalPropsColumn base, which every typed getter and
 * setter here reads and writes by enum key. Each look value (colors, fonts, sizes, styles, images,
 * layout floats) is resolved by Effective* methods. They check this theme first, then an optional
 * selected theme, then a default theme, then a hard-coded fallback. Fonts join three separately
 * stored values (family, style, size) through the ThemeCustomField attribute on each eFontProp
 * member. Several getters use -1 or an empty string or Guid to mean "not set".
 */
using System;
using System.Data;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Layout and media values live in the base property store under eColumns keys. Colors, fonts,
    /// sizes and styles live under their own enum keys, so two enums sharing a member name such as
    /// QuestionFont address different entries.
    /// </summary>
    public class Theme : InternalPropsColumn
    {
        /// <summary>
        /// Bit values combined in mFlags: Delete is bit 0 (1) and Default is bit 1 (2), so a
        /// deleted default theme stores 3.
        /// </summary>
        [Flags]
        public enum eFlags : long
        {
             None = 0
            ,Delete =  1 << 0
            ,Default =  1 << 1
        }

        /// <summary>
        /// Keys for layout and media values; GetColumnType gives each one its stored type (string,
        /// bool, Guid or float).
        /// </summary>
        public enum eColumns
        {
             Description
            ,NoLogoResize
            ,Logo
            ,CSS
            ,JS
            ,InnerTopMargin
            ,InnerWidth
            ,InnerMaxWidth
            ,BackgroundImage
            ,InnerBackgroundImage
        }

        // Colors

        public enum eColorProp
        {
             /// <summary>
             /// Each color is stored as a 32-bit ARGB int; see GetColor and SetColor.
             /// </summary>
             Primary
            ,Secondary
            ,Background
            ,QuestionFont
            ,AnswerFont
            ,TopicFont
            ,ErrorFont
            ,ProgressIndicationFont
            ,InstructionFont
            ,ClearFont
            ,PrimaryButtonsFont
            ,SecondaryButtonsFont
            ,SurveyTitleFont
            ,PageIndicationFont
            ,HelpFont
            ,VersionPoweredFont
            ,DefaultFont
            ,InnerBackground
            ,FooterBackground
        }

        // Fonts

        public enum eFontProp
        {
             /// <summary>
             /// The attribute ties a font to its color, size and style keys by name, not by number.
             /// eFontProp.DefaultFont is 0 while eSizesProp.DefaultFont and eStyleProp.DefaultFont
             /// are 13, so casting between these enums would pick the wrong entry.
             /// </summary>
             [ThemeCustomField(eColorProp.DefaultFont, eSizesProp.DefaultFont, eStyleProp.DefaultFont, typeof(string), "")]
             DefaultFont
            ,[ThemeCustomField(eColorProp.QuestionFont, eSizesProp.QuestionFont, eStyleProp.QuestionFont, typeof(string), "")]
             QuestionFont
            ,[ThemeCustomField(eColorProp.AnswerFont, eSizesProp.AnswerFont, eStyleProp.AnswerFont, typeof(string), "")]
             AnswerFont
            ,[ThemeCustomField(eColorProp.TopicFont, eSizesProp.TopicFont, eStyleProp.TopicFont, typeof(string), "")]
             TopicFont
            ,[ThemeCustomField(eColorProp.ErrorFont, eSizesProp.ErrorFont, eStyleProp.ErrorFont, typeof(string), "")]
             ErrorFont
            ,[ThemeCustomField(eColorProp.ProgressIndicationFont, eSizesProp.ProgressIndicationFont, eStyleProp.ProgressIndicationFont, typeof(string), "")]
             ProgressIndicationFont
            ,[ThemeCustomField(eColorProp.InstructionFont, eSizesProp.InstructionFont, eStyleProp.InstructionFont, typeof(string), "")]
             InstructionFont
            ,[ThemeCustomField(eColorProp.ClearFont, eSizesProp.ClearFont, eStyleProp.ClearFont, typeof(string), "")]
             ClearFont
            ,[ThemeCustomField(eColorProp.PrimaryButtonsFont, eSizesProp.PrimaryButtonsFont, eStyleProp.PrimaryButtonsFont, typeof(string), "")]
             PrimaryButtonsFont
            ,[ThemeCustomField(eColorProp.SecondaryButtonsFont, eSizesProp.SecondaryButtonsFont, eStyleProp.SecondaryButtonsFont, typeof(string), "")]
             SecondaryButtonsFont
            ,[ThemeCustomField(eColorProp.SurveyTitleFont, eSizesProp.SurveyTitleFont, eStyleProp.SurveyTitleFont, typeof(string), "")]
             SurveyTitleFont
            ,[ThemeCustomField(eColorProp.PageIndicationFont, eSizesProp.PageIndicationFont, eStyleProp.PageIndicationFont, typeof(string), "")]
             PageIndicationFont
            ,[ThemeCustomField(eColorProp.HelpFont, eSizesProp.HelpFont, eStyleProp.HelpFont, typeof(string), "")]
             HelpFont
            ,[ThemeCustomField(eColorProp.VersionPoweredFont, eSizesProp.VersionPoweredFont, eStyleProp.VersionPoweredFont, typeof(string), "")]
             VersionPoweredFont
        }
        /// <summary>
        /// Font sizes are stored as floats, with -1f meaning unset; see GetSizeOrDefault.
        /// </summary>
        public enum eSizesProp
        {
             QuestionFont
            ,AnswerFont
            ,TopicFont
            ,ErrorFont
            ,ProgressIndicationFont
            ,InstructionFont
            ,ClearFont
            ,PrimaryButtonsFont
            ,SecondaryButtonsFont
            ,SurveyTitleFont
            ,PageIndicationFont
            ,HelpFont
            ,VersionPoweredFont
            ,DefaultFont
        }
        /// <summary>
        /// Font styles are stored as ints that EffectiveFont casts to System.Drawing.FontStyle
        /// bits, with -1 meaning unset.
        /// </summary>
        public enum eStyleProp
        {
             QuestionFont
            ,AnswerFont
            ,TopicFont
            ,ErrorFont
            ,ProgressIndicationFont
            ,InstructionFont
            ,ClearFont
            ,PrimaryButtonsFont
            ,SecondaryButtonsFont
            ,SurveyTitleFont
            ,PageIndicationFont
            ,HelpFont
            ,VersionPoweredFont
            ,DefaultFont
        }

        /// <summary>
        /// Attribute carried by each eFontProp member. EffectiveFont fetches it with
        /// CustomField.Get to find the matching color, size and style keys.
        /// </summary>
        public class ThemeCustomField : CustomField
        {
            public Theme.eColorProp Color { get; private set; }
            public Theme.eSizesProp Size { get; private set; }
            public Theme.eStyleProp Style { get; private set; }
            /// <summary>
            /// Both name strings passed to CustomField are empty; on eFontProp the value type is
            /// string and the default is an empty string.
            /// </summary>
            public ThemeCustomField(Theme.eColorProp inColor, Theme.eSizesProp inSize, Theme.eStyleProp inStyle, Type inValueType = null, object inValueDefault = null)
                : base("", "", inValueType, inValueDefault) 
            {
                Color = inColor;
                Size = inSize;
                Style = inStyle;
            }
        }

        /// <summary>
        /// Stays null, like mID staying -1, when the theme is built from a props string alone.
        /// </summary>
        private string mOrgID = null;
        public Guid ProjectID { get; private set; }
        private int mID = -1;
        private string mName;
        /// <summary>
        /// Bit set from eFlags, read and changed only through Deleted and Default in this class.
        /// </summary>
        private long mFlags;
        private FontSerializer fontSerializer = new FontSerializer();

        /// <summary>
        /// Builds a theme from its property string only: OrgID is null, ID is -1, ProjectID is
        /// Guid.Empty, Name is null and Flags is 0.
        /// </summary>
        public Theme(string inValues)
            : base(inValues)
        {
   
        }

        public Theme(string inOrgID, Guid inProjectID, int inID, string inName, long inFlags, string inValues)
            : base(inValues)
        {
            mOrgID = inOrgID;
            ProjectID = inProjectID;
            mID = inID;
            mName = inName;
            mFlags = inFlags;
        }

        /// <summary>
        /// Reads only the first row; an empty table throws on Rows[0]. Each cast needs the column
        /// to hold exactly that type, so a DBNull or an Int32 Flags column throws
        /// InvalidCastException.
        /// </summary>
        public Theme(DataTable inTable)
            : base(inTable.Rows[0]["Props"].ToString())
        {
            mOrgID = (string)inTable.Rows[0]["OrgID"];
            ProjectID = (Guid)inTable.Rows[0]["ProjectID"];
            mID = (int)inTable.Rows[0]["ID"];
            mName = (string)inTable.Rows[0]["ThemeName"];
            mFlags = (Int64)inTable.Rows[0]["Flags"];
        }

        public string OrgID
        {
            get { return mOrgID; }
        }
        public int ID
        {
            get { return mID; }
        }
        /// <summary>
        /// Tells the base store which CLR type backs each key: colors and styles are int, sizes are
        /// float, fonts are string. An enum of any other type yields null, and a non-enum argument
        /// throws.
        /// </summary>
        public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
        {
            Type retVal = null;
            if (inColumnEnum.GetType().IsEnum)
            {
                // Boxing through object is needed because a generic TEnum cannot be cast straight
                // to Enum or eColumns.
                var kEnum = (Enum)(object)inColumnEnum;
                if (inColumnEnum is eColumns)
                {
                    switch ((eColumns)(object)kEnum)
                    {
                        case eColumns.Description: retVal = typeof(string); break;
                        case eColumns.NoLogoResize: retVal = typeof(Boolean); break;
                        case eColumns.Logo:
                        case eColumns.CSS:
                        case eColumns.JS:
                        case eColumns.BackgroundImage:
                        case eColumns.InnerBackgroundImage:
                            retVal = typeof(Guid); break;
                        case eColumns.InnerTopMargin:
                        case eColumns.InnerWidth:
                        case eColumns.InnerMaxWidth:
                            retVal = typeof(float); break;
                    }
                }
                else if (inColumnEnum is eFontProp)
                {
                    retVal = typeof(string);
                }
                else if (inColumnEnum is eStyleProp)
                {
                    retVal = typeof(int);
                }
                else if (inColumnEnum is eSizesProp)
                {
                    retVal = typeof(float);
                }
                else if (inColumnEnum is eColorProp)
                {
                    retVal = typeof(int);
                }
            }
            else
            {
                throw new Exception("Unsupported Type!");
            }

            return retVal;
        }

        public long Flags
        {
            get { return mFlags; }
        }

        public bool Deleted
        {
            // Set when the Delete bit (value 1) is on, whatever the other bits hold.
            get { return 0 != (mFlags & (long)eFlags.Delete); }
            // Utils.UpdateFlags sets or clears only the given bit in mFlags.
            set { Utils.UpdateFlags(ref mFlags, (long)eFlags.Delete, value); }
        }
        public bool Default
        {
            get { return 0 != (mFlags & (long)eFlags.Default); }
            set { Utils.UpdateFlags(ref mFlags, (long)eFlags.Default, value); }
        }
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        public string Description
        {
            get { return GetString(eColumns.Description, string.Empty); }
            set { SetStringOrClear(eColumns.Description, value, string.Empty); }
        }
        
        public bool NoLogoResize
        {
            get { return GetBool(eColumns.NoLogoResize, false); }
            set { SetBool(eColumns.NoLogoResize, value); }
        }

        /// <summary>
        /// The nullable GetBool overload returns null when this theme or the selected theme has no
        /// stored value, so an explicit false still wins. The default theme is read through its
        /// property, which already turns "unset" into false.
        /// </summary>
        public bool EffectiveNoLogoResize(Theme inDefaultTheme, Theme inSelectedTheme)
        {
            return GetBool(eColumns.NoLogoResize) ?? inSelectedTheme?.GetBool(eColumns.NoLogoResize) ?? inDefaultTheme?.NoLogoResize ?? false;
        }

        public Guid Logo
        {
            get { return GetGuid(eColumns.Logo, Guid.Empty); }
            set { SetGuidOrClear(eColumns.Logo, value); }
        }

        public Guid BackgroundImage
        {
            get { return GetGuid(eColumns.BackgroundImage, Guid.Empty); }
            set { SetGuidOrClear(eColumns.BackgroundImage, value); }
        }

        public Guid InnerBackgroundImage
        {
            get { return GetGuid(eColumns.InnerBackgroundImage, Guid.Empty); }
            set { SetGuidOrClear(eColumns.InnerBackgroundImage, value); }
        }

        public Guid CSS
        {
            get { return GetGuid(eColumns.CSS, Guid.Empty); }
            set { SetGuidOrClear(eColumns.CSS, value); }
        }

        public Guid JS
        {
            get { return GetGuid(eColumns.JS, Guid.Empty); }
            set { SetGuidOrClear(eColumns.JS, value); }
        }

        public float InnerTopMargin
        {
            // -1f is both the unset result and the clear marker passed to the setter; callers
            // compare against it rather than null.
            get { return GetFloat(eColumns.InnerTopMargin, -1f); }
            set { SetFloatOrClear(eColumns.InnerTopMargin, value, -1f); }
        }

        /// <summary>
        /// Same chain as EffectiveNoLogoResize. Example: own unset, selected holds 20, default
        /// holds 10, so the result is 20. With every theme unset, or no themes given, the result is
        /// -1f.
        /// </summary>
        public float EffectiveInnerTopMargin(Theme inDefaultTheme, Theme inSelectedTheme)
        {
            return GetFloat(eColumns.InnerTopMargin) ?? inSelectedTheme?.GetFloat(eColumns.InnerTopMargin) ?? inDefaultTheme?.InnerTopMargin ?? -1f;
        }

        public float InnerWidth
        {
            get { return GetFloat(eColumns.InnerWidth, -1f); }
            set { SetFloatOrClear(eColumns.InnerWidth, value, -1f); }
        }

        public float EffectiveInnerWidth(Theme inDefaultTheme, Theme inSelectedTheme)
        {
            return GetFloat(eColumns.InnerWidth) ?? inSelectedTheme?.GetFloat(eColumns.InnerWidth) ?? inDefaultTheme?.InnerWidth ?? -1f;
        }

        public float InnerMaxWidth
        {
            get { return GetFloat(eColumns.InnerMaxWidth, -1f); }
            set { SetFloatOrClear(eColumns.InnerMaxWidth, value, -1f); }
        }

        public float EffectiveInnerMaxWidth(Theme inDefaultTheme, Theme inSelectedTheme)
        {
            return GetFloat(eColumns.InnerMaxWidth) ?? inSelectedTheme?.GetFloat(eColumns.InnerMaxWidth) ?? inDefaultTheme?.InnerMaxWidth ?? -1f;
        }
        
        #region Utils

        #region Default
        /// <summary>
        /// This theme's own default font size, used when a specific font has no size.
        /// </summary>
        private float DefaultFontSizeInner
        {
            get { return GetFloat(eSizesProp.DefaultFont, -1f); }
            set { SetFloatOrClear(eSizesProp.DefaultFont, value, -1f); }
        }
        /// <summary>
        /// Passing -1f clears the size through the same marker the getters use.
        /// </summary>
        public void SetSize(eSizesProp inSize, float inValue)
        {
            SetFloatOrClear(inSize, inValue, -1f);
        }
        private float GetSizeOrDefault(eSizesProp inSize)
        {
            bool hasSize = false;
            return GetSizeOrDefault(inSize, ref hasSize);
        }
        /// <summary>
        /// Returns the specific size or, failing that, this theme's DefaultFont size, which may
        /// itself be -1f. refHasSize is only ever OR-ed to true, and only when the specific size is
        /// set. Example: QuestionFont unset and DefaultFont 12 gives 12 and leaves the flag
        /// unchanged.
        /// </summary>
        private float GetSizeOrDefault(eSizesProp inSize, ref bool refHasSize)
        {
            var size = GetFloat(inSize, -1f);
            refHasSize |= size != -1f;
            if (size == -1f)
            {
                return DefaultFontSizeInner;
            }
            return size;
        }

        private int DefaultFontStyleInner
        {
            get { return GetInt(eStyleProp.DefaultFont, -1); }
            set { SetIntOrClear(eStyleProp.DefaultFont, value, -1); }
        }
        /// <summary>
        /// Passing -1 clears the style entry.
        /// </summary>
        public void SetStyle(eStyleProp inStyle, int inValue)
        {
            SetIntOrClear(inStyle, inValue, -1);
        }
        private int GetStyleOrDefault(eStyleProp inStyle)
        {
            bool hasStyle = false;
            return GetStyleOrDefault(inStyle, ref hasStyle);
        }
        /// <summary>
        /// Mirrors GetSizeOrDefault for styles: the specific style, else this theme's DefaultFont
        /// style, else -1; the flag turns true only for a specific value.
        /// </summary>
        private int GetStyleOrDefault(eStyleProp inStyle, ref bool refHasStyle)
        {
            var style = GetInt(inStyle, -1);
            refHasStyle |= style != -1;
            if (style == -1)
            {
                return DefaultFontStyleInner;
            }
            return style;
        }

        #endregion Default

        #region Colors
        /// <summary>
        /// Returns null when no value is stored, so callers can tell "unset" from any real color,
        /// including transparent black (ARGB 0).
        /// </summary>
        public System.Drawing.Color? GetColor(eColorProp inColor)
        {
            var colorValue = GetInt(inColor);
            return colorValue.HasValue ? System.Drawing.Color.FromArgb(colorValue.Value) : (System.Drawing.Color?)null;
        }

        /// <summary>
        /// A null color clears the entry instead of storing a value.
        /// </summary>
        public void SetColor(eColorProp inColor, System.Drawing.Color? inValue)
        {
            if (inValue.HasValue)
            {
                SetInt(inColor, inValue.Value.ToArgb());
            }
            else
            {
                Clear(inColor);
            }
        }

        private System.Drawing.Color EffectiveColorNonFont(Theme inDefaultTheme, Theme inSelectedTheme, eColorProp inColor)
        {
            bool hasValue;
            return EffectiveColorNonFont(inDefaultTheme, inSelectedTheme, inColor, out hasValue);
        }

        /// <summary>
        /// Resolves own, then selected, then default, then White. Either theme argument may be
        /// null. outHasValue reports only whether this theme sets the color itself.
        /// </summary>
        private System.Drawing.Color EffectiveColorNonFont(Theme inDefaultTheme, Theme inSelectedTheme, eColorProp inColor, out bool outHasValue)
        {
            outHasValue = false;

            // Any exception while reading or converting yields White; outHasValue keeps whatever
            // was assigned before the failure.
            try
            {
                var propColor = GetColor(inColor);
                var selectedColor = inSelectedTheme?.GetColor(inColor);
                var defColor = inDefaultTheme?.GetColor(inColor);
                outHasValue = propColor.HasValue;

                return propColor.HasValue ? propColor.Value : 
                                            selectedColor.HasValue ? selectedColor.Value :
                                            defColor.HasValue ? defColor.Value :
                                            System.Drawing.Color.White;
            }
            catch (Exception)
            {
                return System.Drawing.Color.White;
            }
        }

        public System.Drawing.Color EffectiveColor(Theme inDefaultTheme, Theme inSelectedTheme, eColorProp inFontColor)
        {
            bool hasValue;
            return EffectiveColor(inDefaultTheme, inSelectedTheme, inFontColor, out hasValue);
        }

        /// <summary>
        /// Picks a fallback chain by color kind. Background and button colors fall back to White.
        /// ClearFont and HelpFont fall back to the Primary color. All other font colors fall back
        /// to the default theme's DefaultFont color. outHasValue is true only when this theme sets
        /// the requested key itself.
        /// </summary>
        public System.Drawing.Color EffectiveColor(Theme inDefaultTheme, Theme inSelectedTheme, eColorProp inFontColor, out bool outHasValue)
        {
            outHasValue = false;

            switch (inFontColor)
            {
                case eColorProp.Primary:
                case eColorProp.Secondary:
                case eColorProp.Background: 
                case eColorProp.InnerBackground:
                case eColorProp.FooterBackground:
                { return EffectiveColorNonFont(inDefaultTheme, inSelectedTheme, inFontColor, out outHasValue); }

                // The order is own specific, own Primary, selected specific, selected Primary,
                // default specific, default Primary. Example: own HelpFont unset, own Primary red,
                // selected HelpFont blue gives red.
                case eColorProp.ClearFont:
                case eColorProp.HelpFont:
                {
                    var fontColor = GetColor(inFontColor);
                    // Taken before the Primary substitution, so an inherited Primary does not
                    // count as an own value.
                    outHasValue = fontColor.HasValue;

                    var fontSelColor = inSelectedTheme?.GetColor(inFontColor);

                    if (!fontColor.HasValue)
                    {
                        fontColor = GetColor(eColorProp.Primary);
                    }
                    if (!fontSelColor.HasValue)
                    {
                        fontSelColor = inSelectedTheme?.GetColor(eColorProp.Primary);
                    }

                    // inDefaultTheme is dereferenced here without a null check, so the font paths
                    // need a default theme. If that theme also lacks Primary, .Value throws
                    // InvalidOperationException.
                    var defColor = inDefaultTheme.GetColor(inFontColor);

                    return fontColor.HasValue ? fontColor.Value :
                           fontSelColor.HasValue ? fontSelColor.Value :
                           defColor.HasValue ? defColor.Value :
                           inDefaultTheme.GetColor(eColorProp.Primary).Value;
                }

                // Covers DefaultFont and every other font color. Example: own and selected
                // QuestionFont unset, default QuestionFont unset, default DefaultFont gray gives
                // gray.
                default:
                {
                    var fontColor = GetColor(inFontColor);
                    var fontSelColor = inSelectedTheme?.GetColor(inFontColor);
                    var defColor = inDefaultTheme.GetColor(inFontColor);

                    var retVal = fontColor.HasValue ? fontColor.Value :
                            fontSelColor.HasValue ? fontSelColor.Value :
                            defColor.HasValue ? defColor.Value :
                            inDefaultTheme.GetColor(eColorProp.DefaultFont).Value;

                    outHasValue = fontColor.HasValue;
                    return retVal;
                }
            }
       }
        #endregion Colors

        #region Fonts

        /// <summary>
        /// The empty string stands for no default family; setting it clears the entry.
        /// </summary>
        public string DefaultFont
        {
            get { return GetString(eFontProp.DefaultFont, string.Empty); }
            set { SetStringOrClear(eFontProp.DefaultFont, value, string.Empty); }
        }
        public void SetFont(eFontProp inFont, string inValue)
        {
            SetStringOrClear(inFont, inValue, string.Empty);
        }
        public string GetFontOrDefault(eFontProp inFont)
        {
            bool hasFont = false;
            return GetFontOrDefault(inFont, ref hasFont);
        }
        /// <summary>
        /// Returns the specific family, else this theme's DefaultFont, which may be empty.
        /// refHasFont turns true only for a non-empty specific family.
        /// </summary>
        public string GetFontOrDefault(eFontProp inFont, ref bool refHasFont)
        {
            var font = GetString(inFont, string.Empty);
            refHasFont |= !string.IsNullOrEmpty(font);
            if (string.IsNullOrEmpty(font))
            {
                return DefaultFont;
            }
            return font;
        }

        public System.Drawing.Font EffectiveFont(Theme inDefault, Theme inSelectedTheme, eFontProp inFont, System.Drawing.FontFamily[] inCustom)
        {
            bool hasFont;
            return EffectiveFont(inDefault, inSelectedTheme, inFont, inCustom, out hasFont);
        }

        /// <summary>
        /// All three Or-Default calls for this theme share outHasFont, so it becomes true if this
        /// theme sets the family, style or size of this font directly. A value reached only through
        /// the theme's own DefaultFont does not count.
        /// </summary>
        public System.Drawing.Font EffectiveFont(Theme inDefault, Theme inSelectedTheme, eFontProp inFont, System.Drawing.FontFamily[] inCustom, out bool outHasFont)
        {
            outHasFont = false;

            // Supplies the style and size keys paired with inFont, since the three values are
            // stored under different enums.
            var customField = CustomField.Get<ThemeCustomField>(inFont);
            // Each theme first resolves its own DefaultFont fallback. So this theme's DefaultFont
            // outranks the selected theme's specific value. A missing selected theme passes null,
            // -1 and -1f, which GetEffectiveFont treats as unset.
            return GetEffectiveFont(GetFontOrDefault(inFont, ref outHasFont),
                                    GetStyleOrDefault(customField.Style, ref outHasFont),
                                    GetSizeOrDefault(customField.Size, ref outHasFont),
                                    inDefault.GetFontOrDefault(inFont),
                                    inDefault.GetStyleOrDefault(customField.Style),
                                    inDefault.GetSizeOrDefault(customField.Size),
                                    inSelectedTheme?.GetFontOrDefault(inFont),
                                    inSelectedTheme?.GetStyleOrDefault(customField.Style)   ?? -1,
                                    inSelectedTheme?.GetSizeOrDefault(customField.Size)     ?? -1f,
                                    inCustom);
        }

        /// <summary>
        /// inSelectedTheme is not consulted; only this theme's DefaultFont, then the default
        /// theme's, is used.
        /// </summary>
        public string EffectiveDefaultFont(Theme inDefault, Theme inSelectedTheme = null)
        {
            if (string.IsNullOrEmpty(DefaultFont))
            {
                return inDefault.DefaultFont;
            }

            return DefaultFont;
        }

        /// <summary>
        /// Chooses each of family, style and size separately in the order own, selected, default. A
        /// font can therefore mix a family from one theme with a size from another.
        /// </summary>
        private System.Drawing.Font GetEffectiveFont(string inFamily, int inStyle, float inSize, 
                                                     string inDefFamily, int inDefStyle, float inDefSize,
                                                     string inSelFamily, int inSelStyle, float inSelSize,
                                                     System.Drawing.FontFamily[] inCustom)
        {
            System.Drawing.FontFamily customFont;
            string family    = !string.IsNullOrEmpty(inFamily) ? inFamily :
                               !string.IsNullOrEmpty(inSelFamily) ? inSelFamily :
                               inDefFamily;

            // The int is cast straight to FontStyle bits. If every level is -1, the cast gives an
            // undefined style value.
            System.Drawing.FontStyle style = (System.Drawing.FontStyle)( inStyle != -1 ? inStyle :
                                                                         inSelStyle != -1 ? inSelStyle :
                                                                         inDefStyle );

            float size       = inSize != -1f ? inSize :
                               inSelSize != -1f ? inSelSize :
                               inDefSize;

            // Font construction throws for a size of zero or less, among other bad input. The
            // catch then builds a Segoe UI font, using 14 when the size is not positive. Example:
            // every size -1f gives Segoe UI at 14.
            try
            {
                // A family found by name in inCustom is built from that FontFamily object, so
                // fonts supplied in the array are used by reference rather than looked up by name.
                if(null != inCustom && IsFontCustom(family, inCustom, out customFont))
                {
                    return new System.Drawing.Font(customFont, size, style);
                }
                else
                {
                    return new System.Drawing.Font(family, size, style);
                }
            }
            catch (Exception)
            {
                //fail safe
                return new System.Drawing.Font("Segoe UI", size > 0f ? size : 14f, style);
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive Name match. The first match wins, and a null
        /// inFamily matches nothing unless a family's Name is null.
        /// </summary>
        private bool IsFontCustom(string inFamily, System.Drawing.FontFamily[] inCustom, out System.Drawing.FontFamily outFamily)
        {
            bool retVal = false;
            outFamily = null;
            foreach(var font in inCustom)
            {
                if (font.Name == inFamily)
                {
                    retVal = true;
                    outFamily = font;
                    break;
                }
            }
            return retVal;
        }

        #endregion Fonts

        /// <summary>
        /// With Theme arguments this calls the Theme overload below, not the Guid one.
        /// </summary>
        public Guid EffectiveLogo(Theme inDefaultTheme, Theme inSelectedTheme, Guid inPropsLogo)
        {
            bool hasValue;
            return EffectiveLogo(inDefaultTheme, inSelectedTheme, inPropsLogo, out hasValue);
        }

        /// <summary>
        /// Works on logo IDs already resolved by the caller. Guid.Empty means unset, and
        /// inPropsLogo ranks above both the selected and default logos. Example: own empty, props
        /// logo set, selected set gives the props logo.
        /// </summary>
        public Guid EffectiveLogo(Guid inDefaultTheme, Guid inSelectedTheme, Guid inPropsLogo, out bool outHasValue)
        {
            outHasValue = false;

            var retVal = Guid.Empty;
            try
            {
                // True when this theme or the caller's own logo supplies the value, not when it
                // comes from either fallback.
                outHasValue = Logo != Guid.Empty || inPropsLogo != Guid.Empty;
                retVal = Logo != Guid.Empty ? Logo :
                         inPropsLogo != Guid.Empty ? inPropsLogo :
                         inSelectedTheme != Guid.Empty ? inSelectedTheme :
                         inDefaultTheme;
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Same order as the Guid overload, but own and selected are read as nullables, so only an
        /// unset entry falls through. The default theme is read through Logo, which gives
        /// Guid.Empty when unset.
        /// </summary>
        public Guid EffectiveLogo(Theme inDefaultTheme, Theme inSelectedTheme, Guid inPropsLogo, out bool outHasValue)
        {
            outHasValue = false;

            var retVal = Guid.Empty;
            try
            {
                var propLogo = GetGuid(eColumns.Logo);
                var selectedLogo = inSelectedTheme?.GetGuid(eColumns.Logo);


                outHasValue = propLogo.HasValue || inPropsLogo != Guid.Empty;
                // inDefaultTheme is not null-checked. If it is null and reached, the exception is
                // caught and Guid.Empty is returned with outHasValue already assigned.
                retVal = propLogo.HasValue ? propLogo.Value :
                         inPropsLogo != Guid.Empty ? inPropsLogo :
                         selectedLogo.HasValue ? selectedLogo.Value :
                         inDefaultTheme.Logo;
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Resolves own, then selected, then default, then Guid.Empty. Both theme arguments may be
        /// null, and outHasValue reports only this theme's own value.
        /// </summary>
        public Guid EffectiveBackgroundImage(Theme inDefaultTheme, Theme inSelectedTheme, out bool outHasValue)
        {
            outHasValue = false;

            var retVal = Guid.Empty;
            try
            {
                var propImage = GetGuid(eColumns.BackgroundImage);
                var selectedImage = inSelectedTheme?.GetGuid(eColumns.BackgroundImage);                
                outHasValue = propImage.HasValue;
                retVal = propImage.HasValue ? propImage.Value :
                         selectedImage.HasValue ? selectedImage.Value :
                         inDefaultTheme?.BackgroundImage ?? Guid.Empty;
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Same chain as EffectiveBackgroundImage, applied to the InnerBackgroundImage key.
        /// </summary>
        public Guid EffectiveInnerBackgroundImage(Theme inDefaultTheme, Theme inSelectedTheme, out bool outHasValue)
        {
            outHasValue = false;

            var retVal = Guid.Empty;
            try
            {
                var propImage = GetGuid(eColumns.InnerBackgroundImage);
                var selectedImage = inSelectedTheme?.GetGuid(eColumns.InnerBackgroundImage);
                outHasValue = propImage.HasValue;
                retVal = propImage.HasValue ? propImage.Value :
                         selectedImage.HasValue ? selectedImage.Value :
                         inDefaultTheme?.InnerBackgroundImage ?? Guid.Empty;
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        #endregion Utils
    }
}
