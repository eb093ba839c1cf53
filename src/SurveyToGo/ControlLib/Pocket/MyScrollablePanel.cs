/*
 * Shows a virtual area taller than the panel by hosting children on an inner panel and sliding
 * that panel up beside a vertical scrollbar. Callers add children through Controls, which returns
 * the inner panel's collection, and report the content bottom with SetLimit. CalcScrollDims turns
 * the hidden height into a scrollbar range counted in steps of Dimension pixels. Each value change
 * moves the inner panel's Top to minus the value times the step, clamped at the content bottom.
 * The Scroll* methods convert control positions into scroll values.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public sealed class MyScrollablePanel : Panel
    {
        /// <summary>
        /// The panel only stores this value and never reads it.
        /// </summary>
        private int mIndexEx = -1; 
        private Panel mInnerPanel = null;
        private ScrollBar mVerScroll = null;

        private int mVerScrollWidth = 13;

        public int IndexEx
        {
            get { return mIndexEx; }
            set { mIndexEx = value; }
        }
        Control.ControlCollection mRealCollection = null;

        int mBottom;
        int mDim = kDim;
        bool mRightAligned = false;
        bool mScrollNeeded = false;

        public MyScrollablePanel()
        {
            this.Text = "Vallevex-SP";

            mInnerPanel = new Panel();
            mInnerPanel.Text = ("Vallevex-SP-Inner");

            mVerScroll = new VScrollBar();
            mVerScroll.ValueChanged += new EventHandler(mVerScroll_ValueChanged);

            

            // base.Controls is required here, because the Controls property below would place the
            // scrollbar and inner panel inside the inner panel itself.
            mRealCollection = base.Controls;
            mRealCollection.Add(mInnerPanel);
            mRealCollection.Add(mVerScroll);

            mInnerPanel.Location = new Point(0, 0);
            mInnerPanel.Height = this.Height;

            mVerScroll.Value = 0;
            mRightAligned = false;
            mScrollNeeded = false;
            SetSizePos();

            // Until SetLimit runs, the content bottom equals the height, so no scrolling is
            // needed.
            mBottom = this.Height;
        }
        const int kDim = 5;

        bool mDisposed = false;
        protected override void Dispose(bool disposing)
        {
            mDisposed = disposing;
            base.Dispose(disposing);
        }

        public bool ScrollVisible { get { return mScrollNeeded; } }

        public int ScrollWidth
        {
            get { return mVerScrollWidth; }
            set 
            { 
                mVerScrollWidth = value;
                CalcScrollDims();
            }
        }

        public bool RightAligned
        {
            get { return mRightAligned; }
            set { mRightAligned = value; SetSizePos(); }
        }

        public Control.ControlCollection Controls
        {
            get { return mInnerPanel.Controls; }
        }
        public Panel InnerPanel
        {
            get { return mInnerPanel; }
        }

        /// <summary>
        /// Takes the content bottom in inner-panel pixels, and the inner panel is kept at least as
        /// tall as the outer panel. Any real change returns the view to the top. Either
        /// CalcScrollDims reports a visibility switch and has already zeroed the value, or the
        /// value is zeroed here.
        /// </summary>
        public void SetLimit(int inBottom)
        {
            if (mBottom != inBottom)
            {
                mInnerPanel.Top = 0;
                mBottom = inBottom;
                mInnerPanel.Height = Math.Max(mBottom, Height);
                if (!CalcScrollDims())
                {
                    mVerScroll.Value = 0;
                }
            }
        }
        public void ScrollControlToTop(Control inControl)
        {
            ScrollControlToTop(inControl, 0);
        }
        /// <summary>
        /// The control's origin is mapped through screen coordinates into inner-panel coordinates,
        /// so this works for controls nested at any depth.
        /// </summary>
        public void ScrollControlToTop(Control inControl, int inDistanceFromTop)
        {
            if ((inControl != null) && (mScrollNeeded))
            {
                Point scrPoint = inControl.PointToScreen(new Point(0, 0));
                Point pos = mInnerPanel.PointToClient(scrPoint);
                ScrollToVirtualPosition(pos.Y+inDistanceFromTop);
            }
        }
        public void ScrollControlToView(Control inControl)
        {
            if (inControl != null && mScrollNeeded)
            {
                Rectangle viewRect = GetViewableRect();
                Rectangle ctrlRect = GetConrolBounds(inControl);
                // If the control is above the view, it is scrolled so its top sits kDim pixels
                // below the view top. If it is below, the expression equals the control's bottom
                // minus the view height plus kDim, so its bottom lands just inside the view.
                if (viewRect.Top > ctrlRect.Top)
                {
                    ScrollToVirtualPosition(ctrlRect.Top - kDim);
                }
                else if (viewRect.Bottom < ctrlRect.Bottom)
                {
                    ScrollToVirtualPosition(ctrlRect.Top - (viewRect.Height - ctrlRect.Height) + kDim);
                }
            }
        }


        private void RefreshScrollBar()
        {
            try
            {
                if (mVerScroll.Value == 0) { mInnerPanel.Top = 0; }
                else
                {
                    // Example with height 100, content bottom 300 and step 5: value 41 gives 205,
                    // clamped to 200, so Top becomes -200 and the content's last row meets the
                    // bottom edge.
                    int newVirtTop = mVerScroll.Value * mDim;
                    if (newVirtTop < 0) { newVirtTop = 0; }
                    else if (newVirtTop > mBottom - Height) { newVirtTop = mBottom - Height; }
                    mInnerPanel.Top = -newVirtTop;
                }
            }
            catch { }
        }
        public bool IsControlVisible(Control inControl)
        {
            if (inControl == null) { return false; }
            Rectangle viewRect = GetViewableRect();
            Rectangle ctrlRect = GetConrolBounds(inControl);
            return viewRect.IntersectsWith(ctrlRect);
        }
        public bool IsControlInFullView(Control inControl)
        {
            if (inControl == null) { return false; }
            Rectangle viewRect = GetViewableRect();
            Rectangle ctrlRect = GetConrolBounds(inControl);
            return viewRect.Contains(ctrlRect);
        }
        public void ScrollToVirtualPosition(int inPos)
        {
            // Maps a pixel offset proportionally onto the scroll range. With the numbers above,
            // maxY is 200 and maxScroll is 41, so position 100 gives 20.5, truncated to 20 and
            // then clamped to ScrollMin..ScrollMax.
            int maxY = mBottom - Height;
            int maxScroll = (maxY / mDim) + 1;
            if (mScrollNeeded)
            {
                ScrollPos = Math.Max(ScrollMin, Math.Min(ScrollMax, (int)(((double)inPos / maxY) * maxScroll)));
            }
        }
        public int ScrollPos
        {
            get
            {
                return mVerScroll.Value;
            }
            set
            {
                // ScrollBar throws if the value lies outside Minimum..Maximum. A change raises
                // ValueChanged, which moves the inner panel.
                mVerScroll.Value = value;
            }
        }
        public int Dimension
        {
            get { return mDim; }
            set 
            { 
                if (mDim != value)
                {
                    mDim = value;
                    CalcScrollDims();
                }
            }
        }
        public int ScrollMin
        { get { return mVerScroll.Minimum; } }

        /// <summary>
        /// This is the highest value reachable by dragging, because the thumb spans LargeChange
        /// units; with Maximum 57 and LargeChange 17 it is 41.
        /// </summary>
        public int ScrollMax
        { get { return (mVerScroll.Maximum - mVerScroll.LargeChange) + 1; } }

        /// <summary>
        /// Returns true only when scrollbar visibility switched. Example with height 100, bottom
        /// 300 and step 5: 200 hidden pixels give 41 positions, the view spans 20 steps, a page is
        /// 17 (85 percent), Maximum is 41+17-1=57, and SmallChange is 5. When no scrolling is
        /// needed, the old range is kept and only the bar's width drops to zero.
        /// </summary>
        private bool CalcScrollDims()
        {
            bool isNeeded = (mBottom > Height);
            bool changeFlag = false;
            if (isNeeded)
            {
                int height = mBottom - Height;
                int mymaximum = (height / mDim) + 1;
                int wheelsize = Height / mDim;
                mVerScroll.Minimum = 0;
                int largeSize = Math.Max(1, (int)(wheelsize * .85));
                mVerScroll.Maximum = mymaximum + largeSize  - 1;
                mVerScroll.SmallChange = Math.Max(1, (wheelsize / 4));
                mVerScroll.LargeChange = largeSize;
            }
            if (mScrollNeeded != isNeeded)
            {
                mVerScroll.Value = 0;
                mScrollNeeded = isNeeded;
                changeFlag = true;
            }
            SetSizePos();
            return changeFlag;
        }
        private int GetVerScrollWidth()
        {
            if (!mScrollNeeded) { return 0; }
            else { return mVerScrollWidth; }
        }
        /// <summary>
        /// The bar gets its width only while scrolling is needed, and sits on the left when
        /// RightAligned. The inner panel's current Top is kept so the scroll offset survives.
        /// </summary>
        private void SetSizePos()
        {
            mInnerPanel.Width = Width - GetVerScrollWidth();
            mVerScroll.Size = new Size(GetVerScrollWidth(), Size.Height);
            if (mRightAligned)
            {
                mInnerPanel.Location = new Point(GetVerScrollWidth(), mInnerPanel.Top);
                mVerScroll.Location = new Point(0, 0);
            }
            else
            {
                mVerScroll.Location = new Point(Width - GetVerScrollWidth(), 0);
                mInnerPanel.Location = new Point(0, mInnerPanel.Top);
            }
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The range must match the new height before the offset is clamped against it.
            CalcScrollDims();
            RefreshScrollBar();
        }
        private void mVerScroll_ValueChanged(object sender, EventArgs e)
        {
            RefreshScrollBar();
        }
        private Rectangle GetViewableRect()
        {
            // Get the Rectangle of the parent (in screen coords)
            Rectangle rect = this.ClientRectangle;
            rect = RectangleToScreen(rect);
            // Translate it to the children's client coordinates
            rect = mInnerPanel.RectangleToClient(rect);

            // In inner-panel coordinates, the view's Top equals the current scroll offset.
            return rect;
        }
        private Rectangle GetConrolBounds(Control inControl)
        {
            // Get the Rectangle of the child (in screen coords)
            Rectangle rect = inControl.Bounds;
            // Translate it to the children's client coordinates
            Control parentCtrl = inControl.Parent;
            // For a control without a parent, its Bounds are treated as screen coordinates.
            if (parentCtrl != null)
            {
                rect = parentCtrl.RectangleToScreen(rect);
            }
            else
            {
                rect = inControl.Bounds;
            }
            rect = mInnerPanel.RectangleToClient(rect);
            return rect;
        }
    }
}
