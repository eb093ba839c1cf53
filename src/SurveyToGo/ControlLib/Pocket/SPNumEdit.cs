using System;
using System.Windows.Forms;
using System.Globalization;
using SurveyToGo.ControlLib.TouchTextBox;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// Text box that accepts only numbers of the type in InputType, within Min..Max, optionally
    /// shown with group separators as the user types.
    /// </summary>
    public class SPNumEdit : TouchTextBox.TouchTextBox, IBeforeAfterNumeric
    {
        #region Members
        private eSPNumEditType m_inpType;
        private decimal m_min;
        private decimal m_max;
        private decimal m_empty;

        private bool mValidateOnKeyPressed = false;

        private bool mIgnore = false;

        /// <summary>
        /// Separators are read once from the UI culture when the type loads. Later culture changes
        /// do not affect them.
        /// </summary>
        public static readonly string sDecimalPointSign = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
        public static readonly string sGroupSign = CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;

        #endregion


        #region Constructor
        public SPNumEdit(bool inTouchEnable)
            : base(inTouchEnable)
        {
            // Construct default properties
            m_min = new decimal(-1, -1, -1, true, 0);
            m_max = new decimal(-1, -1, -1, false, 0);

            // disable the context menu for numeric edit, the cut, copy paste of the numbers can help to bypass the text validation.
            this.ContextMenu = new ContextMenu();

            InputType = eSPNumEditType.Integer;
        }
        #endregion


        #region Properties
        public eSPNumEditType InputType
        {
            get { return m_inpType; }
            // Changing the type resets Min and Max to unbounded. Set the type before the range.
            set
            {
                m_inpType = value;
                m_min = new decimal(-1, -1, -1, true, 0);
                m_max = new decimal(-1, -1, -1, false, 0);
            }
        }

        public bool AllowThousands { get; set; }

        private NumberStyles NumberStyle { get { return AllowThousands ? NumberStyles.AllowThousands : NumberStyles.None; } }


        public decimal EmptyValue
        {
            get { return m_empty; }
            set { m_empty = value; }
        }

        public decimal Min
        {
            get { return m_min; }
            set { m_min = value; }
        }

        public decimal Max
        {
            get { return m_max; }
            set { m_max = value; }
        }

        public bool ValidateOnKeyPressed
        {
            get { return mValidateOnKeyPressed; }
            set { mValidateOnKeyPressed = value; }
        }

        /// <summary>
        /// Text with group separators removed, for parsing.
        /// </summary>
        private string TextClean { get { return base.Text != null ? base.Text.Replace(sGroupSign, string.Empty) : base.Text; } }

        public override string Text
        {
            get { return base.Text; }
            // Values that fail type or range validation are silently ignored, and the old text is
            // kept.
            set { 
                if(IsValid(value, true, true))
                    base.Text = value;
            }
        }

        public decimal Value
        {
            get
            {
                // Returns EmptyValue when the text is empty, fails parsing, or falls outside
                // Min..Max.
                if (base.Text != string.Empty && IsValid(TextClean, false, true))
                    return decimal.Parse(TextClean);

                return m_empty;
            }
        }

        /// <summary>
        /// Returns true when there is a valid value, not when the text is empty.
        /// </summary>
        public bool HasValue()
        {
            return (base.Text != string.Empty && IsValid(TextClean, false, true));
        }

        /// <summary>
        /// Writes straight to base.Text, skipping validation and range checks.
        /// </summary>
        public  void SetValue(decimal inValue)
        {
            base.Text = inValue.ToString();
        }

        public void SetValue(int inValue)
        {
            base.Text = inValue.ToString();
        }

        public void SetValue(short inValue)
        {
            base.Text = inValue.ToString();
        }
        
        public void SetValue(double inValue)
        {
            base.Text = inValue.ToString();
        }

        public void SetValue(float inValue)
        {
            base.Text = inValue.ToString();
        }

        #endregion


        #region Methods
        /// <summary>
        /// user allows a lone "-" as an in-progress entry. validateMinMax adds the range check
        /// after a successful parse. An empty string is always valid.
        /// </summary>
        private bool IsValid(string val, bool user, bool validateMinMax)
        {
            decimal testval = default(decimal);
            bool isValid = true;

            // Don't waste time with empty string
            if (val.Equals(string.Empty))
            {
                return isValid;
            }

            //if the first time the user is entering the numeric string, check the minus sign only.
            if (user && val.Equals("-"))
            {
                return isValid;
            }

            try
            {
                switch (m_inpType)
                {
                    case eSPNumEditType.Currency:
                        // FORMATTING: If edit control supports thousands, we have to accept "No styles". Otherwise, user will be able to escape validation
                        testval = decimal.Parse (val, NumberStyles.Number | NumberStyle);

                        // CURRENCY: Allow as many decimal places as it's useful for currency values, but no more
                        int fPoint = val.IndexOf (sDecimalPointSign);
                        // The substring includes the separator itself, so a length of 3 or less
                        // means at most two decimals. For example, "1.25" passes and "1.255"
                        // fails.
                        if (fPoint != -1)
                            isValid = val.Substring (fPoint).Length <= 3;
                        break;
                    case eSPNumEditType.Single:
                        // Single and Double parse without the NumberStyle flags, so group
                        // separators make these types fail. Double uses the default culture
                        // styles.
                        testval = (decimal)float.Parse(val, NumberStyles.Float);
                        break;
                    case eSPNumEditType.Double:
                        testval = (decimal)double.Parse(val);
                        break;
                    case eSPNumEditType.Decimal:
                        // DECIMAL: We allow to type in thousands if thousands are allowed
                        testval = decimal.Parse(val, NumberStyles.Number | NumberStyle);
                        break;
                    case eSPNumEditType.SmallInteger:
                        testval = short.Parse(val, NumberStyles.Integer | NumberStyle);
                        break;
                    case eSPNumEditType.Integer:
                        testval = int.Parse(val, NumberStyles.Integer | NumberStyle);
                        break;
                    case eSPNumEditType.LargeInteger:
                        testval = long.Parse(val, NumberStyles.Integer | NumberStyle);
                        break;
                    default:
                        // An unknown type throws here and is caught below, so the input is treated
                        // as invalid.
                        throw new ApplicationException();
                }
            }
            catch
            {
                isValid = false;
            }

            if (isValid && validateMinMax)
            {
                try
                {
                    isValid = testval >= m_min && testval <= m_max;
                }
                catch
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char charPressed = e.KeyChar;

            // Discard control characters, we want to stay in control!
            if (!char.IsControl(charPressed))
            {
                // Letter characters are not allowed
                if (char.IsLetter(charPressed) || charPressed == ' ')
                {
                    e.Handled = true;
                    return;
                }
                else
                {
                    // Validate the resulting string if the user were to accept this key
                    string final = base.Text.Substring(0, base.SelectionStart) + charPressed.ToString() + base.Text.Substring(base.SelectionStart + base.SelectionLength);

                    if (!IsValid(final, true, mValidateOnKeyPressed))
                    {
                        e.Handled = true;
                    }
                }
            }

            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // AllowThousands indicates we will be dealing with numeric values that may
            // include group separators (thousands, likely), so they are redisplayed
            // to the user as the string is typed. The string is reformatted in real time
            // and the caret position is restored afterwards.

            if (AllowThousands && !mIgnore && !string.IsNullOrEmpty(base.Text))
            {
                try
                {
                    // mIgnore stops the base.Text assignment below from re-entering this reformat.
                    mIgnore = true;

                    int digitsBeforeCaret = 0;

                    // Counts non-separator characters before the caret, so the caret can be
                    // restored to the same logical spot once separators move.
                    for (int i = 0; i < base.SelectionStart && i < base.Text.Length; i++)
                        if (base.Text[i] != sGroupSign[0])
                            digitsBeforeCaret++;

                    NumberFormatInfo nf = new NumberFormatInfo() { NumberDecimalSeparator = sDecimalPointSign, NumberGroupSeparator = sGroupSign };

                    // Check how many decimal places we should take care of, counting
                    // the digits typed after the decimal point
                    int dec = base.Text.IndexOf(sDecimalPointSign);
                    // For example, "1234.5" has 1 decimal place and is shown as "1,234.5" with
                    // separator ",".
                    int decimalPlaces = (dec != -1) ? (base.Text.Length - dec - 1) : 0;

                    // Set new control text formatted with n decimal places and
                    // thousands separator. A trailing decimal point that was just typed
                    // is kept, so the user knows it is ready to accept decimals.
                    // A lone minus sign is left as typed. Partial entries are reformatted without
                    // the Min..Max check, so values still being typed are kept.
                    string clean = TextClean;
                    if (clean != "-")
                    {
                        decimal shown = IsValid(clean, false, false) ? decimal.Parse(clean) : Value;
                        base.Text = shown.ToString(String.Format("N{0}", decimalPlaces), nf) + (base.Text.EndsWith(sDecimalPointSign) ? sDecimalPointSign : string.Empty);
                    }

                    // Now restore the caret position, counting the same number of
                    // non-separator characters as before the reformat.
                    
                    int digitsPassed = 0;

                    int j=0;
                    for(; digitsPassed < digitsBeforeCaret && j < base.Text.Length; j++)
                        if (base.Text[j] != sGroupSign[0])
                            digitsPassed++;

                    // Advances j over the same number of non-separator characters. For example,
                    // with 4 characters before the caret in "12345", the caret lands after
                    // "1,234".
                    base.SelectionStart = j;
                }
                finally
                {
                    mIgnore = false;
                }
            }
        }

        #endregion Methods

        #region IBeforeAfterNumeric
        public Control Ctrl { get { return this; } }
        public string AfterText { get { return string.Empty; } set { } }
        public string BeforeText { get { return string.Empty; } set { } }
        public bool SupportsBeforeAfter { get { return false; } }

        #region Thousands key handling

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (AllowThousands)
                switch(keyData)
                {
                    case Keys.V | Keys.Control:
                    case Keys.V | Keys.Control | Keys.Shift:
                    // Blocks paste and cut key combinations while thousands formatting is on,
                    // since pasted text would skip key-by-key validation.
                    case Keys.Space | Keys.Shift | Keys.Back | Keys.MButton | Keys.LButton:
                    case Keys.X | Keys.Control:
                        return true;
                }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #endregion
    }
}
