/*
 * Wraps one inner control (a TextBox by default) between two auto-sized labels, one before it and
 * one after it, and lays the three out in a single row. Setting BeforeText, AfterText, MaximumSize
 * or Width goes through CalcWidth. Once a maximum width exists, CalcWidth fixes the wrapper to
 * that width, gives the inner control whatever the labels leave, and raises the height to the
 * tallest child. OnLayout then centres each child vertically and places them left to right, or
 * mirrored under RightToLeft. Text, focus and the TextChanged and GotFocus events are forwarded to
 * the inner control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace SurveyToGo.ControlLib.Pocket
{
    public class BeforeAfterWrapper : Control, IBeforeAfterControl
    {
        /// <summary>
        /// Minimum width of the inner control, and the width MaximumSize sets aside for it when
        /// capping each label.
        /// </summary>
        private const int kTextBoxWidth = 150;
              
        HtmlRenderer.HtmlLabel mBeforeLabel;
        HtmlRenderer.HtmlLabel mAfterLabel;
        Control mControl;
        
        public BeforeAfterWrapper() : this(new TextBox())
        {
        }
        
        /// <summary>
        /// The given control becomes the middle child, so the collection holds before, middle and
        /// after in that order. Layout is suspended while the three are added, so OnLayout runs
        /// once at ResumeLayout. CalcWidth does nothing here unless a MaximumSize with a positive
        /// width was already set.
        /// </summary>
        public BeforeAfterWrapper(Control inView)
        {
            mControl = inView;
            mBeforeLabel = new HtmlRenderer.HtmlLabel();
            mAfterLabel = new HtmlRenderer.HtmlLabel();
            mBeforeLabel.AutoSize = true;
            mBeforeLabel.TextAlign = ContentAlignment.MiddleLeft;
            mAfterLabel.AutoSize = true;
            mAfterLabel.TextAlign = ContentAlignment.MiddleLeft;
            mControl.MinimumSize = new Size(kTextBoxWidth, 0);

            this.SuspendLayout();
            this.Controls.Add(mBeforeLabel);
            this.Controls.Add(mControl);
            this.Controls.Add(mAfterLabel);
            this.Height = mControl.Height;
            this.CalcWidth();
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Hides the base Bounds so that after the base assignment the width also goes through the
        /// new Width setter. That setter turns it into a MaximumSize and a CalcWidth pass.
        /// </summary>
        public new Rectangle Bounds 
        {
            get { return base.Bounds; }
            set 
            { 
                base.Bounds = value;
                this.Width = value.Width;
            }
        }

        /// <summary>
        /// New label text changes the label's auto-sized width, so CalcWidth re-divides the fixed
        /// total width before layout resumes.
        /// </summary>
        public string BeforeText
        {
            get { return mBeforeLabel.Text; }
            set
            {
                SuspendLayout();
                mBeforeLabel.Text = value;
                CalcWidth();
                ResumeLayout(true);
            }
        }

        public string AfterText
        {
            get { return mAfterLabel.Text; }
            set
            {
                SuspendLayout();
                mAfterLabel.Text = value;
                CalcWidth();
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Each label is capped at the maximum width minus kTextBoxWidth; e.g. a width of 400 caps
        /// each label at 250.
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
                mAfterLabel.MaximumSize = new Size(value.Width - kTextBoxWidth, value.Height);
                mBeforeLabel.MaximumSize = new Size(value.Width - kTextBoxWidth, value.Height);
                CalcWidth();
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// This only acts when MaximumSize has a positive width. The inner control gets the
        /// remainder, e.g. 400 total with labels of 60 and 40 leaves 300. It writes base.Width
        /// rather than Width because the new Width setter sets MaximumSize, which calls back here.
        /// </summary>
        private void CalcWidth()
        {
            if (this.MaximumSize.Width > 0)
            {
                base.Width = this.MaximumSize.Width;
                mControl.Width = this.Width - mAfterLabel.Width - mBeforeLabel.Width;
                this.Height = Math.Max(mAfterLabel.Height, Math.Max(mBeforeLabel.Height, mControl.Height));
            }
        }

        /// <summary>
        /// The labels get the font explicitly, and the height is reset to the inner control's
        /// height rather than recomputed from all three children.
        /// </summary>
        public new Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                this.SuspendLayout();
                base.Font = value;
                mBeforeLabel.Font = value;
                mAfterLabel.Font = value;
                this.Height = mControl.Height;
                this.ResumeLayout(true);
            }
        }

        public new string Text
        {
            get {return mControl.Text;}
            set 
            {
                this.SuspendLayout();
                mControl.Text = value;
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Handlers are attached to the inner control, so the sender they receive is that control,
        /// not the wrapper.
        /// </summary>
        public new event EventHandler TextChanged
        {
            add { mControl.TextChanged += value; }
            remove { mControl.TextChanged -= value; }
        }

        public new event EventHandler GotFocus
        {
            add { mControl.GotFocus += value; }
            remove { mControl.GotFocus -= value; }
        }


        /// <summary>
        /// The width is stored as the maximum width, keeping the current maximum height. The
        /// MaximumSize setter then recaps the labels and CalcWidth applies the new width.
        /// </summary>
        public new int Width
        {
            get { return base.Width; }
            set { this.MaximumSize = new Size(value, this.MaximumSize.Height); }
        }

        public bool Focused { get { return mControl.Focused; } }
        

        public new bool Focus()
        {
            return mControl.Focus();
        }

        /// <summary>
        /// Each child is centred vertically; e.g. a height of 24 and a label of 14 gives Top 5.
        /// Left to right, the before label sits at 0, the control starts where it ends, and the
        /// after label starts where the control ends. Under RightToLeft the before label is pinned
        /// to the right edge, the control sits to its left, and the after label goes to 0.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            mBeforeLabel.Top = (this.Height - mBeforeLabel.Height) / 2;
            mAfterLabel.Top = (this.Height - mAfterLabel.Height) / 2;
            mControl.Top = (this.Height - mControl.Height) / 2;
            Control firstLabel, secondLabel;

            if (this.RightToLeft == RightToLeft.Yes)
            {
                firstLabel = mAfterLabel;
                secondLabel = mBeforeLabel;
                secondLabel.Left = this.Width - secondLabel.Width;
                mControl.Left = secondLabel.Left - mControl.Width;
                firstLabel.Left = 0;
            }
            else
            {
                firstLabel = mBeforeLabel;
                secondLabel = mAfterLabel;
                firstLabel.Left = 0;
                mControl.Left = firstLabel.Right;
                secondLabel.Left = mControl.Right;
            }
        }

        //
        // IBeforeAfterControl
        //
        public Control Ctrl { get { return this; } }
        /// <summary>
        /// The explicit IBeforeAfterControl members below forward to the Control members of the
        /// same name.
        /// </summary>
        public bool SupportsBeforeAfter { get { return true; } }
        Control IBeforeAfterControl.Parent { get { return Parent; } set { Parent = value; } }
        int IBeforeAfterControl.Height { get { return Height; } set { Height = value; } }
        Point IBeforeAfterControl.Location { get { return Location; } set { Location = value; } }
        int IBeforeAfterControl.Left { get { return Left; } set { Left = value; } }
        int IBeforeAfterControl.Right { get { return Right; } }
        int IBeforeAfterControl.Top { get { return Top; } set { Top = value; } }
        int IBeforeAfterControl.Bottom { get { return Bottom; } }
        bool IBeforeAfterControl.Visible { get { return Visible; } set { Visible = value; } }
        Padding IBeforeAfterControl.Margin { get { return Margin; } set { Margin = value; } }
    }
}
