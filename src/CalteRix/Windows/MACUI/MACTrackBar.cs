using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalteRix.Windows.MACUI
{
    /// <summary>
    /// A horizontal track bar drawing its own track, ticks (TickStyle), tick numbers
    /// (TextTickStyle) and thumb (ThumbImage, or a plain box of TrackerSize). Mouse, arrows,
    /// PageUp/PageDown (LargeChange) move it; ValueChanged is raised on each change.
    /// </summary>
    public class MACTrackBar : Control
    {
        #region Members
        private int mMinimum = 0;
        private int mMaximum = 10;
        private int mValue = 0;
        private int mLargeChange = 5;
        private Image mThumbImage = null;
        private Size mTrackerSize = new Size(10, 20);
        private TickStyle mTickStyle = TickStyle.BottomRight;
        private TickStyle mTextTickStyle = TickStyle.None;
        private bool mDragging = false;
        private const int kTickLength = 4;
        #endregion

        public event ValueChangedHandler ValueChanged;

        #region Constructor
        public MACTrackBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(200, 45);
        }
        #endregion

        #region Properties
        public int Minimum
        {
            get { return mMinimum; }
            set
            {
                mMinimum = value;
                if (mMaximum < mMinimum) mMaximum = mMinimum;
                if (mValue < mMinimum) Value = mMinimum;
                Invalidate();
            }
        }

        public int Maximum
        {
            get { return mMaximum; }
            set
            {
                mMaximum = value;
                if (mMinimum > mMaximum) mMinimum = mMaximum;
                if (mValue > mMaximum) Value = mMaximum;
                Invalidate();
            }
        }

        public int Value
        {
            get { return mValue; }
            set
            {
                int lNew = Math.Max(mMinimum, Math.Min(mMaximum, value));
                if (lNew == mValue)
                    return;
                mValue = lNew;
                Invalidate();
                OnValueChanged(mValue);
            }
        }

        public int LargeChange
        {
            get { return mLargeChange; }
            set { mLargeChange = Math.Max(1, value); }
        }

        public Image ThumbImage
        {
            get { return mThumbImage; }
            set
            {
                mThumbImage = value;
                Invalidate();
            }
        }

        public Size TrackerSize
        {
            get { return mTrackerSize; }
            set
            {
                mTrackerSize = value;
                Invalidate();
            }
        }

        public TickStyle TickStyle
        {
            get { return mTickStyle; }
            set
            {
                mTickStyle = value;
                Invalidate();
            }
        }

        public TickStyle TextTickStyle
        {
            get { return mTextTickStyle; }
            set
            {
                mTextTickStyle = value;
                Invalidate();
            }
        }
        #endregion

        #region Geometry
        private Size ThumbSize
        {
            get { return mThumbImage != null ? mThumbImage.Size : mTrackerSize; }
        }

        private int TrackLeft { get { return ThumbSize.Width / 2 + 1; } }
        private int TrackRight { get { return Width - ThumbSize.Width / 2 - 2; } }
        private int TrackY { get { return Height / 2; } }

        private int ValueToX(int inValue)
        {
            int lRange = mMaximum - mMinimum;
            int lPos = lRange == 0 ? 0 : (int)((long)(TrackRight - TrackLeft) * (inValue - mMinimum) / lRange);
            return RightToLeft == RightToLeft.Yes ? TrackRight - lPos : TrackLeft + lPos;
        }

        private int XToValue(int inX)
        {
            int lWidth = Math.Max(1, TrackRight - TrackLeft);
            int lPos = RightToLeft == RightToLeft.Yes ? TrackRight - inX : inX - TrackLeft;
            double lRatio = Math.Max(0, Math.Min(1, (double)lPos / lWidth));
            return mMinimum + (int)Math.Round(lRatio * (mMaximum - mMinimum));
        }

        private Rectangle ThumbRect
        {
            get
            {
                Size lSize = ThumbSize;
                return new Rectangle(ValueToX(mValue) - lSize.Width / 2, TrackY - lSize.Height / 2, lSize.Width, lSize.Height);
            }
        }
        #endregion

        #region Input
        protected virtual void OnValueChanged(int inValue)
        {
            if (ValueChanged != null)
                ValueChanged(this, inValue);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Focus();
            mDragging = true;
            Value = XToValue(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mDragging)
                Value = XToValue(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mDragging = false;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int lStep = RightToLeft == RightToLeft.Yes ? -1 : 1;
            switch (e.KeyCode)
            {
                case Keys.Right: case Keys.Up: Value += lStep; break;
                case Keys.Left: case Keys.Down: Value -= lStep; break;
                case Keys.PageUp: Value += mLargeChange; break;
                case Keys.PageDown: Value -= mLargeChange; break;
                case Keys.Home: Value = mMinimum; break;
                case Keys.End: Value = mMaximum; break;
                default: return;
            }
            e.Handled = true;
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics lGr = e.Graphics;
            int lY = TrackY;
            Rectangle lTrack = new Rectangle(TrackLeft, lY - 2, Math.Max(1, TrackRight - TrackLeft), 4);
            ControlPaint.DrawBorder3D(lGr, lTrack, Border3DStyle.Sunken);

            Size lThumb = ThumbSize;
            using (Pen lPen = new Pen(Enabled ? ForeColor : SystemColors.GrayText))
            using (SolidBrush lTextBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                int lCount = mMaximum - mMinimum;
                int lEvery = Math.Max(1, lCount / Math.Max(1, (TrackRight - TrackLeft) / 6));
                for (int v = mMinimum; v <= mMaximum; v += lEvery)
                {
                    int lX = ValueToX(v);
                    int lTop = lY - lThumb.Height / 2 - 2;
                    int lBottom = lY + lThumb.Height / 2 + 2;
                    if (mTickStyle == TickStyle.TopLeft || mTickStyle == TickStyle.Both)
                        lGr.DrawLine(lPen, lX, lTop - kTickLength, lX, lTop);
                    if (mTickStyle == TickStyle.BottomRight || mTickStyle == TickStyle.Both)
                        lGr.DrawLine(lPen, lX, lBottom, lX, lBottom + kTickLength);
                    if (mTextTickStyle != TickStyle.None)
                    {
                        string lText = v.ToString();
                        SizeF lSize = lGr.MeasureString(lText, Font);
                        if (mTextTickStyle == TickStyle.TopLeft || mTextTickStyle == TickStyle.Both)
                            lGr.DrawString(lText, Font, lTextBrush, lX - lSize.Width / 2, lTop - kTickLength - lSize.Height);
                        if (mTextTickStyle == TickStyle.BottomRight || mTextTickStyle == TickStyle.Both)
                            lGr.DrawString(lText, Font, lTextBrush, lX - lSize.Width / 2, lBottom + kTickLength);
                    }
                }
            }

            Rectangle lThumbRect = ThumbRect;
            if (mThumbImage != null)
                lGr.DrawImage(mThumbImage, lThumbRect);
            else
                ControlPaint.DrawButton(lGr, lThumbRect, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            if (Focused && ShowFocusCues)
                ControlPaint.DrawFocusRectangle(lGr, Rectangle.Inflate(lThumbRect, 1, 1));
        }
        #endregion
    }
}
