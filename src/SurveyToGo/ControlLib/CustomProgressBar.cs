using System;
using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib
{
    /// <summary>
    /// A flat progress bar that draws itself in BackColor/ForeColor with its Text centred on it;
    /// with RightToLeftLayout it fills from the right.
    /// </summary>
    public class CustomProgressBar : Control
    {
        #region Members
        private int mValue = 0;
        private int mMaximum = 100;
        private bool mRightToLeftLayout = false;
        #endregion

        #region Constructor
        public CustomProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }
        #endregion

        #region Properties
        public int Maximum
        {
            get { return mMaximum; }
            set
            {
                mMaximum = Math.Max(0, value);
                if (mValue > mMaximum)
                    mValue = mMaximum;
                Invalidate();
            }
        }

        public int Value
        {
            get { return mValue; }
            set
            {
                mValue = Math.Max(0, Math.Min(value, mMaximum));
                Invalidate();
            }
        }

        public bool RightToLeftLayout
        {
            get { return mRightToLeftLayout; }
            set
            {
                mRightToLeftLayout = value;
                Invalidate();
            }
        }
        #endregion

        #region Painting
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle lRect = ClientRectangle;
            if (lRect.Width <= 0 || lRect.Height <= 0)
                return;
            int lFill = mMaximum > 0 ? (int)((long)lRect.Width * mValue / mMaximum) : 0;
            Rectangle lFillRect = mRightToLeftLayout
                ? new Rectangle(lRect.Right - lFill, lRect.Y, lFill, lRect.Height)
                : new Rectangle(lRect.X, lRect.Y, lFill, lRect.Height);
            if (lFill > 0 && ForeColor.A > 0)
            {
                using (SolidBrush lBrush = new SolidBrush(ForeColor))
                    e.Graphics.FillRectangle(lBrush, lFillRect);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                TextFormatFlags lFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
                if (RightToLeft == RightToLeft.Yes)
                    lFlags |= TextFormatFlags.RightToLeft;
                TextRenderer.DrawText(e.Graphics, Text, Font, lRect, SystemColors.ControlText, lFlags);
            }
        }
        #endregion
    }
}
