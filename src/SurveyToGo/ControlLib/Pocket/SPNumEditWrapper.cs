/*
 * Places either a caller-supplied TextBox or a new SPNumEdit between a before label and an after
 * label in one row. The wrapper exposes that box's text, focus, events and TextBox settings as its
 * own. The TextBox property returns whichever box exists, so general members work in both modes.
 * The numeric members (InputType, Min, Max, Value, SetValue, AllowThousands) read mNum directly
 * and need the mode without a passed-in box. Setters mostly suspend and resume layout, and
 * OnLayout does the sizing: it grows the wrapper to fit its children and then positions them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace SurveyToGo.ControlLib.Pocket
{
    public class SPNumEditWrapper : Control, IBeforeAfterNumeric, IBeforeAfterTextBox, IBeforeAfterControl
    {
        /// <summary>
        /// Starting and minimum width of the inner box. OnLayout adds it to the label widths to get
        /// the wrapper's minimum width.
        /// </summary>
        private const int kTextBoxWidth = 100;
        
        HtmlRenderer.HtmlLabel mBeforeLabel;
        HtmlRenderer.HtmlLabel mAfterLabel;
        SPNumEdit mNum = null;
        TextBox   mTextBox = null;
        
        public SPNumEditWrapper(bool inTouchEnabled)
            : this(null, inTouchEnabled)
        {
        }
        
        /// <summary>
        /// A non-null inView sets only mTextBox and leaves mNum null; otherwise only mNum is
        /// created. Only the inner box is a tab stop, so tabbing lands on it rather than on the
        /// labels or the wrapper.
        /// </summary>
        public SPNumEditWrapper(TextBox inView, bool inTouchEnabled)
        {
            if (inView != null)
            {
                mTextBox = inView;
            }
            else
            {
                mNum = new SPNumEdit(inTouchEnabled);
            }

            mBeforeLabel = new HtmlRenderer.HtmlLabel();
            mBeforeLabel.AutoSize = true;
            mBeforeLabel.TextAlign = ContentAlignment.MiddleLeft;
            mBeforeLabel.TabStop = false;
            mAfterLabel = new HtmlRenderer.HtmlLabel();
            mAfterLabel.AutoSize = true;
            mAfterLabel.TextAlign = ContentAlignment.MiddleLeft;
            mAfterLabel.TabStop = false;
            TextBox.Width = kTextBoxWidth;
            TextBox.MinimumSize = new Size(kTextBoxWidth, 0);
            TextBox.TabStop = true;
            TabStop = false;

            this.SuspendLayout();
            this.Controls.Add(mBeforeLabel);
            this.Controls.Add(TextBox);
            this.Controls.Add(mAfterLabel);
            this.Height = TextBox.Height;
            this.ResumeLayout(true);
        }

        /// <summary>
        /// mNum is returned here as a TextBox, so every TextBox member below works on whichever box
        /// was chosen.
        /// </summary>
        TextBox TextBox
        {
            get { return mNum == null ? mTextBox : mNum; }
        }

        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }

        /// <summary>
        /// Reads mNum directly, so it needs the wrapper to have been built without an inView.
        /// </summary>
        public eSPNumEditType InputType
        {
            get { return mNum.InputType; }
            set { mNum.InputType = value; }
        }

        public string BeforeText
        {
            get { return mBeforeLabel.Text; }
            set 
            {
                SuspendLayout();
                mBeforeLabel.Text = value;
                ResumeLayout (true);
            }
        }

        public string AfterText
        {
            get { return mAfterLabel.Text; }
            set 
            {
                SuspendLayout();
                mAfterLabel.Text = value;
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Each label gets half the width left after the box, minus 3 for its gap; e.g. 300 caps
        /// each label at 97. No widths are applied to the children here; OnLayout places and sizes
        /// them.
        /// </summary>
        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                this.SuspendLayout();
                base.MaximumSize = value;
                mBeforeLabel.MaximumSize = new Size((value.Width - kTextBoxWidth) / 2 - 3, value.Height);
                mAfterLabel.MaximumSize = new Size((value.Width - kTextBoxWidth) / 2 - 3, value.Height);
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Only the inner box is resized. OnLayout can only raise base.Height to the tallest child,
        /// so this setter never shrinks the wrapper.
        /// </summary>
        public new int Height
        {
            get { return base.Height; }
            set
            {
                SuspendLayout();
                TextBox.Height = value;
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// A width smaller than the children need is raised again in OnLayout.
        /// </summary>
        public new int Width
        {
            get { return base.Width; }
            set
            {
                SuspendLayout();
                base.Width = value;
                ResumeLayout(true);
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                this.SuspendLayout();
                base.Font = value;
                // Only the two labels get the font explicitly here.
                mBeforeLabel.Font = value;
                mAfterLabel.Font = value;
                ResumeLayout(true);
            }
        }

        public override string Text
        {
            get { return TextBox.Text; }
            set
            {
                SuspendLayout();
                TextBox.Text = value;
                ResumeLayout (true);
            }
        }

        public decimal Min
        {
            get { return mNum.Min; }
            set { mNum.Min = value; }
        }

        public decimal Max
        {
            get { return mNum.Max; }
            set { mNum.Max = value; }
        }

        /// <summary>
        /// Hides Control.Select so callers select a character range inside the inner box.
        /// </summary>
        public new void Select(int start, int length)
        {
            TextBox.Select(start, length);
        }

        public decimal Value { get { return mNum.Value; } }

        /// <summary>
        /// Handlers attach to the inner box, so the sender is the box, not the wrapper.
        /// </summary>
        public new event EventHandler TextChanged
        {
            add { TextBox.TextChanged += value; }
            remove { TextBox.TextChanged -= value; }
        }

        public new event KeyPressEventHandler KeyPress
        {
            add { TextBox.KeyPress += value; }
            remove { TextBox.KeyPress -= value; }
        }

        public new event EventHandler GotFocus
        {
            add { TextBox.GotFocus += value; }
            remove { TextBox.GotFocus -= value; }
        }

        public BorderStyle BorderStyle
        {
            get { return TextBox.BorderStyle; }
            set { TextBox.BorderStyle = value; }
        }

        public bool AcceptsReturn
        {
            get { return TextBox.AcceptsReturn; }
            set { TextBox.AcceptsReturn = value; }
        }

        public bool Multiline
        {
            get { return TextBox.Multiline; }
            set { TextBox.Multiline = value; }
        }

        public bool ShortcutsEnabled
        {
            get { return TextBox.ShortcutsEnabled; }
            set { TextBox.ShortcutsEnabled = value; }
        }

        public ScrollBars ScrollBars
        {
            get { return TextBox.ScrollBars; }
            set { TextBox.ScrollBars = value; }
        }

        public bool WordWrap
        {
            get { return TextBox.WordWrap; }
            set { TextBox.WordWrap = value; }
        }

        public char PasswordChar
        {
            get { return TextBox.PasswordChar; }
            set { TextBox.PasswordChar = value; }
        }

        public new bool Focus()
        {
            return TextBox.Focus ();
        }

        /// <summary>
        /// Sizes first, then positions. The width grows to the labels' widths plus a 3-pixel gap
        /// for each non-empty label plus kTextBoxWidth; e.g. labels of 40 and 0 need 143. Left to
        /// right, the before label sits at 0 and the box starts 3 past it. The after label is
        /// pinned to the right edge, and the box is stretched to end 3 before it. For example, a
        /// width of 300 with labels of 40 and 30 gives a box from 43 to 267.
        /// </summary>
        protected override void OnLayout (LayoutEventArgs levent)
        {
            base.OnLayout (levent);

            base.Height = Math.Max (base.Height, Math.Max (mAfterLabel.Height, Math.Max (mBeforeLabel.Height, TextBox.Height)));
            base.Width = Math.Max (base.Width, (mAfterLabel.Width > 0 ? mAfterLabel.Width + 3 : 0) + (mBeforeLabel.Width > 0 ? mBeforeLabel.Width + 3 : 0) + kTextBoxWidth);
            if (Height > 0)
            {
                mBeforeLabel.Top = (Height - mBeforeLabel.Height) / 2;
                mAfterLabel.Top = (Height - mAfterLabel.Height) / 2;
                TextBox.Top = (Height - TextBox.Height) / 2;
                Control firstLabel, secondLabel;

                // Right to left, the before label is pinned to the right edge, and the box and
                // after label stack leftwards with the same gaps. The box keeps its current width
                // instead of being stretched.
                if (RightToLeft == RightToLeft.Yes)
                {
                    firstLabel = mAfterLabel;
                    secondLabel = mBeforeLabel;
                    secondLabel.Left = Width - secondLabel.Width;
                    TextBox.Left = secondLabel.Left - TextBox.Width - (secondLabel.Width > 0 ? 3 : 0);
                    firstLabel.Left = TextBox.Left - firstLabel.Width - (firstLabel.Width > 0 ? 3 : 0);
                }
                else
                {
                    firstLabel = mBeforeLabel;
                    secondLabel = mAfterLabel;
                    firstLabel.Left = 0;
                    TextBox.Left = firstLabel.Right + (firstLabel.Width > 0 ? 3 : 0);
                    secondLabel.Left = Width - secondLabel.Width;
                    TextBox.Width = secondLabel.Left - (secondLabel.Width > 0 ? 3 : 0) - TextBox.Left;
                }
            }
        }

        //
        // IBeforeAfterNumeric
        //
        public void SetValue(decimal inValue) { mNum.SetValue(inValue); }
        /// <summary>
        /// Every SetValue overload forwards to mNum, so these need the numeric mode.
        /// </summary>
        public void SetValue(int inValue) { mNum.SetValue(inValue); }
        public void SetValue(short inValue) { mNum.SetValue(inValue); }
        public void SetValue(double inValue) { mNum.SetValue(inValue); }
        public void SetValue(float inValue) { mNum.SetValue(inValue); }

        public Control Ctrl { get { return this; } }
        public void SelectAll() { TextBox.SelectAll(); }

        //
        // IBeforeAfterTextBox
        //
        public bool Focused { get { return TextBox.Focused; } }
        public bool SupportsBeforeAfter { get { return true; } }
        /// <summary>
        /// Forwards to mNum like the other numeric members.
        /// </summary>
        public bool AllowThousands { get { return mNum.AllowThousands; } set { mNum.AllowThousands = value; } }

        /// <summary>
        /// These explicit members forward to the Control members of the same name.
        /// </summary>
        Control IBeforeAfterControl.Parent { get { return Parent; } set { Parent = value; } }
        Point IBeforeAfterControl.Location { get { return Location; } set { Location = value; } }
        int IBeforeAfterControl.Left { get { return Left; } set { Left = value; } }
        int IBeforeAfterControl.Right { get { return Right; } }
        int IBeforeAfterControl.Top { get { return Top; } set { Top = value; } }
        int IBeforeAfterControl.Bottom { get { return Bottom; } }
        bool IBeforeAfterControl.Visible { get { return Visible; } set { Visible = value; } }
        Padding IBeforeAfterControl.Margin { get { return Margin; } set { Margin = value; } }
    }
}
