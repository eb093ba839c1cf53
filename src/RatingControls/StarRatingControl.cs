using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RatingControls
{
    /// <summary>
    /// A row of StarCount stars; a click on star n selects n stars (a click on the only selected
    /// star clears it). SelectedStarChanged is raised on each change.
    /// </summary>
    public class StarRatingControl : Control
    {
        #region Members
        private int mStarSize;
        private int mStarCount = 5;
        private int mSelectedStars = 0;
        private int mHoverStar = 0;
        private Color mSelectedColor = Color.Gold;
        private Color mOutlineColor = Color.DarkGray;
        private const int kSpacing = 4;
        #endregion

        public event EventHandler SelectedStarChanged;

        #region Constructor
        public StarRatingControl(int inStarSize)
        {
            mStarSize = Math.Max(8, inStarSize);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            UpdateSize();
        }
        #endregion

        #region Properties
        public int StarCount
        {
            get { return mStarCount; }
            set
            {
                mStarCount = Math.Max(1, value);
                if (mSelectedStars > mStarCount)
                    mSelectedStars = mStarCount;
                UpdateSize();
                Invalidate();
            }
        }

        public int SelectedStars
        {
            get { return mSelectedStars; }
            set
            {
                int lNew = Math.Max(0, Math.Min(value, mStarCount));
                if (lNew == mSelectedStars)
                    return;
                mSelectedStars = lNew;
                Invalidate();
                OnSelectedStarChanged();
            }
        }

        public Color SelectedColor
        {
            get { return mSelectedColor; }
            set
            {
                mSelectedColor = value.A == 0 ? Color.FromArgb(255, value) : value;
                Invalidate();
            }
        }
        #endregion

        #region Behaviour
        protected virtual void OnSelectedStarChanged()
        {
            if (SelectedStarChanged != null)
                SelectedStarChanged(this, EventArgs.Empty);
        }

        private void UpdateSize()
        {
            Size = new Size(mStarCount * (mStarSize + kSpacing) + kSpacing, mStarSize + 2 * kSpacing);
        }

        private int StarAt(Point inPt)
        {
            int lX = RightToLeft == RightToLeft.Yes ? Width - inPt.X : inPt.X;
            int lIdx = (lX - kSpacing / 2) / (mStarSize + kSpacing) + 1;
            return (lIdx < 1 || lIdx > mStarCount) ? 0 : lIdx;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int lStar = StarAt(e.Location);
            if (lStar != mHoverStar)
            {
                mHoverStar = lStar;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mHoverStar = 0;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!Enabled)
                return;
            int lStar = StarAt(e.Location);
            if (lStar == 0)
                return;
            SelectedStars = (lStar == mSelectedStars && lStar == 1) ? 0 : lStar;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }
        #endregion

        #region Painting
        private static PointF[] StarPoints(RectangleF inRect)
        {
            PointF[] lPts = new PointF[10];
            float lCx = inRect.X + inRect.Width / 2f;
            float lCy = inRect.Y + inRect.Height / 2f;
            float lOuter = inRect.Width / 2f;
            float lInner = lOuter * 0.4f;
            for (int i = 0; i < 10; i++)
            {
                double lAngle = -Math.PI / 2 + i * Math.PI / 5;
                float lR = (i % 2 == 0) ? lOuter : lInner;
                lPts[i] = new PointF(lCx + (float)(lR * Math.Cos(lAngle)), lCy + (float)(lR * Math.Sin(lAngle)));
            }
            return lPts;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int lLit = mHoverStar > 0 && Enabled ? mHoverStar : mSelectedStars;
            Color lFill = Enabled ? mSelectedColor : Color.FromArgb(160, mSelectedColor);
            using (SolidBrush lFillBrush = new SolidBrush(lFill))
            using (SolidBrush lEmptyBrush = new SolidBrush(Color.WhiteSmoke))
            using (Pen lPen = new Pen(mOutlineColor))
            {
                for (int i = 0; i < mStarCount; i++)
                {
                    int lX = kSpacing + i * (mStarSize + kSpacing);
                    if (RightToLeft == RightToLeft.Yes)
                        lX = Width - lX - mStarSize;
                    PointF[] lPts = StarPoints(new RectangleF(lX, kSpacing, mStarSize, mStarSize));
                    e.Graphics.FillPolygon(i < lLit ? lFillBrush : lEmptyBrush, lPts);
                    e.Graphics.DrawPolygon(lPen, lPts);
                }
            }
        }
        #endregion
    }
}
