using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// A number box fed by the keyboard or by a NumericInputPanel (calculator keypad). The panel
    /// is either given through NumericPanel (shared, e.g. by a calculator) or, with OwnNumeric,
    /// created by the box and dropped down under it in its parent at InputPanelBounds.
    /// Value is kept within Minimum..Maximum; ValueChanged is raised on each text change.
    /// </summary>
    public class NumericTextBox : TouchTextBox.TouchTextBox, IBeforeAfterControl
    {
        #region Members
        private NumericInputPanel mNumericPanel = null;
        private NumericInputPanel mOwnPanel = null;
        private bool mOwnNumeric = false;
        private bool mDroppedDown = false;
        private Rectangle mInputPanelBounds = Rectangle.Empty;
        private bool mAllowDecimal = true;
        private bool mClearOnNextInput = false;
        private decimal mMinimum = decimal.MinValue;
        private decimal mMaximum = decimal.MaxValue;
        private string mF1Text = "F1";
        private string mF2Text = "F2";
        private string mF3Text = "F3";
        private string mClearText = "Clear";
        private bool mSyncing = false;
        #endregion

        public event EventHandler ValueChanged;

        #region Constructor
        public NumericTextBox(bool inTouchEnabled)
            : base(inTouchEnabled)
        {
            // No paste menu: pasted text would skip the key filter.
            this.ContextMenu = new ContextMenu();
        }
        #endregion

        #region IBeforeAfterControl
        public Control Ctrl
        {
            get { return this; }
        }

        /// <summary>
        /// Always empty: a wrapper shows the texts around this box (SupportsBeforeAfter is false).
        /// </summary>
        public string BeforeText
        {
            get { return string.Empty; }
            set { }
        }

        public string AfterText
        {
            get { return string.Empty; }
            set { }
        }

        public bool SupportsBeforeAfter
        {
            get { return false; }
        }
        #endregion

        #region Properties
        public bool AllowDecimal
        {
            get { return mAllowDecimal; }
            set
            {
                mAllowDecimal = value;
                if (ActivePanel != null)
                    ActivePanel.AllowDecimal = value;
                // A whole-number box drops the fraction it holds.
                if (!mAllowDecimal && Text.IndexOf(ControlUtil.sDecimalPointSign) != -1)
                {
                    decimal lVal;
                    if (decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out lVal))
                        Text = decimal.Truncate(lVal).ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        public decimal Minimum
        {
            get { return mMinimum; }
            set { mMinimum = value; }
        }

        public decimal Maximum
        {
            get { return mMaximum; }
            set { mMaximum = value; }
        }

        /// <summary>
        /// The number shown; 0 when the text is empty or not a number. Setting it shows the value
        /// within Minimum..Maximum.
        /// </summary>
        public decimal Value
        {
            get
            {
                decimal lVal;
                if (decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out lVal))
                    return lVal;
                return 0;
            }
            set
            {
                decimal lVal = Math.Max(mMinimum, Math.Min(mMaximum, value));
                if (!mAllowDecimal)
                    lVal = decimal.Truncate(lVal);
                Text = lVal.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The next digit typed (or pressed on the panel) replaces the text instead of adding to it.
        /// </summary>
        public bool ClearOnNextInput
        {
            get { return mClearOnNextInput; }
            set
            {
                mClearOnNextInput = value;
                if (ActivePanel != null)
                    ActivePanel.ClearOnNextInput = value;
            }
        }

        /// <summary>
        /// A keypad given from outside; its presses go to this box. Null detaches it.
        /// </summary>
        public NumericInputPanel NumericPanel
        {
            get { return mNumericPanel; }
            set
            {
                if (mNumericPanel != null)
                    mNumericPanel.TextChanged -= Panel_TextChanged;
                mNumericPanel = value;
                if (mNumericPanel != null)
                    AttachPanel(mNumericPanel);
            }
        }

        /// <summary>
        /// The box makes and shows its own keypad (see DroppedDown).
        /// </summary>
        public bool OwnNumeric
        {
            get { return mOwnNumeric; }
            set
            {
                mOwnNumeric = value;
                if (!mOwnNumeric)
                {
                    DroppedDown = false;
                    DisposeOwnPanel();
                }
            }
        }

        public Rectangle InputPanelBounds
        {
            get { return mInputPanelBounds; }
            set
            {
                mInputPanelBounds = value;
                if (mOwnPanel != null)
                    mOwnPanel.Bounds = value;
            }
        }

        /// <summary>
        /// Shows or hides the own keypad under the box, at InputPanelBounds.
        /// </summary>
        public bool DroppedDown
        {
            get { return mDroppedDown; }
            set
            {
                if (value && (!mOwnNumeric || Parent == null))
                    return;
                mDroppedDown = value;
                if (mDroppedDown)
                {
                    if (mOwnPanel == null)
                    {
                        mOwnPanel = new NumericInputPanel(false);
                        mOwnPanel.ShowFLine = false;
                        AttachPanel(mOwnPanel);
                    }
                    mOwnPanel.F1Text = mF1Text;
                    mOwnPanel.F2Text = mF2Text;
                    mOwnPanel.F3Text = mF3Text;
                    mOwnPanel.ClearText = mClearText;
                    mOwnPanel.Bounds = mInputPanelBounds;
                    Control lHost = PanelHost;
                    if (mOwnPanel.Parent != lHost)
                        lHost.Controls.Add(mOwnPanel);
                    mOwnPanel.Visible = true;
                    mOwnPanel.BringToFront();
                }
                else if (mOwnPanel != null)
                {
                    mOwnPanel.Visible = false;
                }
            }
        }

        public string F1Text { get { return mF1Text; } set { mF1Text = value; if (mOwnPanel != null) mOwnPanel.F1Text = value; } }
        public string F2Text { get { return mF2Text; } set { mF2Text = value; if (mOwnPanel != null) mOwnPanel.F2Text = value; } }
        public string F3Text { get { return mF3Text; } set { mF3Text = value; if (mOwnPanel != null) mOwnPanel.F3Text = value; } }
        public string ClearText { get { return mClearText; } set { mClearText = value; if (mOwnPanel != null) mOwnPanel.ClearText = value; } }

        public new bool ReadOnly
        {
            get { return base.ReadOnly; }
            set
            {
                base.ReadOnly = value;
                if (ActivePanel != null)
                    ActivePanel.ReadOnly = value;
            }
        }

        /// <summary>
        /// Where the own keypad goes: the box's parent, or, when the box sits in a before/after
        /// wrapper, the wrapper's parent (InputPanelBounds is in its coordinates).
        /// </summary>
        private Control PanelHost
        {
            get { return (Parent is IBeforeAfterControl && Parent.Parent != null) ? Parent.Parent : Parent; }
        }

        private NumericInputPanel ActivePanel
        {
            get { return mNumericPanel ?? mOwnPanel; }
        }
        #endregion

        #region Panel link
        private void AttachPanel(NumericInputPanel inPanel)
        {
            inPanel.TextChanged -= Panel_TextChanged;
            mSyncing = true;
            inPanel.Text = Text;
            mSyncing = false;
            inPanel.AllowDecimal = mAllowDecimal;
            inPanel.ClearOnNextInput = mClearOnNextInput;
            inPanel.ReadOnly = ReadOnly;
            inPanel.TextChanged += Panel_TextChanged;
        }

        private void Panel_TextChanged(object sender, EventArgs e)
        {
            if (mSyncing)
                return;
            NumericInputPanel lPanel = (NumericInputPanel)sender;
            mSyncing = true;
            mClearOnNextInput = lPanel.ClearOnNextInput;
            Text = lPanel.Text;
            mSyncing = false;
        }

        private void DisposeOwnPanel()
        {
            if (mOwnPanel != null)
            {
                mOwnPanel.TextChanged -= Panel_TextChanged;
                if (mOwnPanel.Parent != null)
                    mOwnPanel.Parent.Controls.Remove(mOwnPanel);
                mOwnPanel.Dispose();
                mOwnPanel = null;
            }
        }
        #endregion

        #region Input
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char lChar = e.KeyChar;
            if (char.IsControl(lChar))
            {
                base.OnKeyPress(e);
                return;
            }
            string lSep = ControlUtil.sDecimalPointSign;
            bool lOk = char.IsDigit(lChar)
                || (lChar == '-' && SelectionStart == 0 && mMinimum < 0)
                || (mAllowDecimal && lSep.Length == 1 && lChar == lSep[0] && (mClearOnNextInput || Text.IndexOf(lSep) == -1));
            if (!lOk)
            {
                e.Handled = true;
                return;
            }
            if (mClearOnNextInput)
            {
                mClearOnNextInput = false;
                if (ActivePanel != null)
                    ActivePanel.ClearOnNextInput = false;
                Text = string.Empty;
            }
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            NumericInputPanel lPanel = ActivePanel;
            if (!mSyncing && lPanel != null && lPanel.Text != Text)
            {
                mSyncing = true;
                lPanel.Text = Text;
                mSyncing = false;
            }
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (mOwnNumeric && !mDroppedDown)
                DroppedDown = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                NumericPanel = null;
                DisposeOwnPanel();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
