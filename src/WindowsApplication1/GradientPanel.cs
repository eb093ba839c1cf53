/*
 * A panel that paints its own background as a horizontal gradient from StartColor to EndColor,
 * filled into a rectangle whose corners can be rounded, with an optional border drawn along the
 * same outline. The properties only store values for the painting code to read. OnPaintBackground
 * asks GetPath for the outline, and GetPath uses adjustedCurve to keep the corner radius within
 * the control's size. A BackgroundImage, when set, replaces the gradient and border entirely.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
namespace WindowsApplication1
{
    public class GradientPanel : Panel
    {
        /// <summary>
        /// ResizeRedraw repaints the whole control on every resize, so the gradient and the corners
        /// are rebuilt for the new size. Double buffering with all painting in WM_PAINT draws the
        /// gradient off-screen first.
        /// </summary>
        public GradientPanel()
        {
            //添加样式
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        private Color mStartColor = Color.Blue;
        private Color mEndColor = Color.White;
        private Color mBorderColor = Color.Black;
        /// <summary>
        /// Zero means no border is drawn and the outline is not inset.
        /// </summary>
        private int mBorderWidth = 0;
        private int mCurvature = 0;
        [Description("Set the end color for the gradient brush")]
        public Color EndColor
        {
            get { return mEndColor; }
            // Outside design mode the new value is only stored and appears at the control's next
            // repaint.
            set
            {
                mEndColor = value;
                if (this.DesignMode)
                {
                    this.Invalidate();
                }
            }
        }
        [Description("Set the start color for the gradient brush")]
        public Color StartColor
        {
            get { return mStartColor; }
            set
            {
                mStartColor = value;
                if (this.DesignMode)
                {
                    this.Invalidate();
                }
            }
        }

        [DefaultValue(typeof(int), "0")]
        [Description("The radius of the curve used to paint the corners of the control.")]
        public int Curvature
        {
            get
            {
                return this.mCurvature;
            }
            set
            {
                this.mCurvature = value;
                if (this.DesignMode)
                {
                    this.Invalidate();
                }
            }
        }
        [DefaultValue(typeof(Color), "Black")]
        [Description("The border color used to paint the control.")]
        public Color BorderColor
        {
            get
            {
                return this.mBorderColor;
            }
            set
            {
                this.mBorderColor = value;
                if (this.DesignMode)
                {
                    this.Invalidate();
                }
            }
        }
        [DefaultValue(0)]
        [Description("The width of the border used to paint the control.")]
        public int BorderWidth
        {
            get
            {
                return this.mBorderWidth;
            }
            set
            {
                this.mBorderWidth = value;
                if (this.DesignMode)
                {
                    this.Invalidate();
                }
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // A LinearGradientBrush cannot be built from a rectangle with zero width or height, so
            // painting stops for a collapsed control.
            if (this.ClientSize.Width <= 0)
                return;
            if (this.ClientSize.Height <= 0)
                return;
            Rectangle rect = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
            // The image is stretched over the whole client area, and no gradient or border is
            // drawn on top of it.
            if (this.BackgroundImage != null)
            {
                e.Graphics.DrawImage(this.BackgroundImage, rect);
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            GraphicsPath path = null;
            path = GetPath();
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, this.StartColor, this.EndColor, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillPath(brush, path);
            }
            // The pen is centred on the path, and GetPath insets the path by half the pen width so
            // the border stays inside the control.
            if (mBorderWidth > 0)
            {
                using (Pen borderPen = new Pen(mBorderColor, this.mBorderWidth))
                {
                    e.Graphics.DrawPath(borderPen, path);
                    borderPen.Dispose();
                }
            }
            path.Dispose();
        }

        protected GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();
            try
            {
                int curve = 0;
                Rectangle rect = this.ClientRectangle;
                int borderOffset = 0;
                // Only widths above 1 inset the path. A width of 6 gives an offset of 3, and a
                // width of 1 gives 0.
                if (this.mBorderWidth > 1)
                {
                    borderOffset = this.mBorderWidth / 2;
                }
                curve = this.adjustedCurve;
                // With no rounding, Inflate with a negative amount shrinks each side by the
                // offset, so the rectangle keeps the same distance from every edge.
                if (curve == 0)
                {
                    rect.Inflate(-borderOffset, -borderOffset);
                    path.AddRectangle(rect);
                    return path;
                }
                else
                {
                    // For a 200x100 client area with curvature 20 and border 4, the offset is 2,
                    // xDiff is 197, yDiff is 97 and the arc diameter is 40. The top-right arc's
                    // box then sits at (157, 2, 40, 40).
                    int xDiff = rect.Width - 1 - borderOffset;
                    int yDiff = rect.Height - 1 - borderOffset;
                    int curveFull = 1;
                    curveFull = curve * 2;
                    // The arcs go clockwise, starting at the top-right. CloseFigure and the joins
                    // between consecutive arcs supply the four straight sides.
                    path.AddArc(xDiff - curveFull, borderOffset, curveFull, curveFull, 270, 90);
                    curveFull = curve * 2;
                    path.AddArc(xDiff - curveFull, yDiff - curveFull, curveFull, curveFull, 0, 90);
                    curveFull = curve * 2;
                    path.AddArc(borderOffset, yDiff - curveFull, curveFull, curveFull, 90, 90);
                    curveFull = curve * 2;
                    path.AddArc(borderOffset, borderOffset, curveFull, curveFull, 180, 90);
                    path.CloseFigure();
                }
            }
            catch (Exception)
            {
                // If building the path throws, the square full client rectangle is used instead of
                // the rounded one.
                path.AddRectangle(this.ClientRectangle);
            }

            return path;
        }
        // The curve adjusted to the largest value possible
        private int adjustedCurve
        {
            get
            {
                int adjusted = 0;

                // The radius is first limited to half the width and then to half the height. For
                // example, curvature 80 on a 200x100 control passes the width check and is cut to
                // 50 by the height check.
                if (this.mCurvature > this.ClientRectangle.Width / 2)
                {
                    
                    adjusted = this.ClientRectangle.Width/2; 
                }
                else
                {
                    adjusted = this.mCurvature;
                }

                if (adjusted > this.ClientRectangle.Height / 2)
                {
                    adjusted = this.ClientRectangle.Height/2; 
                }
                return adjusted;
            }
        }
    }
}
