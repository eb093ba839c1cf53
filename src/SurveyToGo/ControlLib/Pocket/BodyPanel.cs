/*
 * Paints its own background as a rectangle or rounded rectangle with an optional border.
 * OnPaintBackground asks GetPath for the outline, whose corner radius is Curvature clamped by
 * adjustedCurve to half the client width and half the client height. It fills the area outside
 * that outline with the parent's back colour, then strokes the outline with the border pen. The
 * BorderColor, BorderWidth and Curvature setters store the value and request a repaint once a
 * handle exists, or in the designer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// A panel of body
    /// </summary>
    public class BodyPanel : Panel
    {
        /// <summary>
        /// Backs the BackColor getter. It starts as Window while the constructor sets
        /// base.BackColor to White, so the two differ until BackColor is set.
        /// </summary>
        private Color mBackColor = SystemColors.Window;

        private Color mBorderColor = SystemColors.WindowFrame;

        private int mBorderWidth = 1;

        /// <summary>
        /// Requested corner radius in pixels; 0 draws square corners. It is clamped when used, not
        /// when set.
        /// </summary>
        private int mCurvature;
        /// <summary>
        /// These styles route every paint through double-buffered user painting and repaint on
        /// resize. The outline depends on the client size, so it has to be redrawn when the size
        /// changes.
        /// </summary>
        public BodyPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            base.BackColor = Color.White;
        }

        [DefaultValue(typeof (Color), "Window")]
        [Category("Appearance")]
        [Description("The primary background color used to display text and graphics in the control.")]
        public new Color BackColor
        {
            get { return mBackColor; }
            set
            {
                mBackColor = value;
                base.BackColor = value;
            }
        }

        [DefaultValue(typeof (Color), "WindowFrame")]
        [Category("Appearance")]
        [Description("The border color used to paint the control.")]
        public Color BorderColor
        {
            get { return mBorderColor; }
            set
            {
                mBorderColor = value;
                // Without a handle there is nothing on screen yet; the new colour is picked up at
                // the first paint.
                if (DesignMode || IsHandleCreated)
                {
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (int), "1")]
        [Category("Appearance")]
        [Description("The width of the border used to paint the control.")]
        public int BorderWidth
        {
            get { return mBorderWidth; }
            set
            {
                mBorderWidth = value;
                if (DesignMode || IsHandleCreated)
                {
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (int), "0")]
        [Category("Appearance")]
        [Description("The radius of the curve used to paint the corners of the control.")]
        public int Curvature
        {
            get { return mCurvature; }
            set
            {
                mCurvature = value;
                if (DesignMode || IsHandleCreated)
                {
                    Invalidate();
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Anti-aliasing smooths the curved corners and their border.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            GraphicsPath path = null;
            path = GetPath();

            // draw a rectangle outside the clientRectangle, except for part covered
            // by the actual path.  This is neccessary to promote aero glass fading
            GraphicsPath clipPath = new GraphicsPath();
            if (Parent != null)
            {
                try
                {
                    // A rectangle the size of the parent plus the outline, filled with the path's
                    // default alternate fill mode, leaves the overlap unfilled. Only the part
                    // outside the outline gets the parent's colour, which hides the area beyond
                    // the rounded corners.
                    clipPath.AddRectangle(
                        new Rectangle(-1, -1, Parent.Width, Parent.Height));
                    clipPath.AddPath(path, false);
                    using (SolidBrush bBrush = new SolidBrush(Parent.BackColor))
                    {
                        e.Graphics.FillPath(bBrush, clipPath);
                    }
                }
                catch (Exception)
                {
                    // comes from trying to create rectangle with dims <= 0
                }
            }

            // A zero or negative border width draws no border at all.
            if (mBorderWidth > 0)
            {
                using (Pen bPen = new Pen(mBorderColor, mBorderWidth))
                {
                    e.Graphics.DrawPath(bPen, path);
                    bPen.Dispose();
                }
            }
            path.Dispose();
            clipPath.Dispose();
        }

        /// <summary>
        /// Builds the outline in client coordinates. Borders wider than 1 pixel are inset by half
        /// their width so the centred pen stays inside the client area; e.g. width 4 insets by 2.
        /// With a curve, the corner arcs run clockwise from top right and CloseFigure joins them
        /// with straight edges. For example, a width of 100, a border of 4 and a curve of 10 put
        /// the right edge at 97 and the top-right arc at x 77.
        /// </summary>
        protected GraphicsPath GetPath()
        {
            GraphicsPath myPath = new GraphicsPath();

            try
            {
                int curve = 0;
                Rectangle rect = ClientRectangle;
                int borderOffset = 0;
                if (mBorderWidth > 1)
                {
                    borderOffset = mBorderWidth/2;
                }
                curve = adjustedCurve;

                if (curve == 0)
                {
                    rect.Inflate(-borderOffset, -borderOffset);
                    myPath.AddRectangle(rect);
                }
                else
                {
                    int right = rect.Width - 1 - borderOffset;
                    int bottom = rect.Height - 1 - borderOffset;
                    int diameter = 1;

                    diameter = curve*2;
                    myPath.AddArc(right - diameter, borderOffset, diameter, diameter,
                                  270.0f, 90.0f);
                    diameter = curve*2;
                    myPath.AddArc(right - diameter, bottom - diameter,
                                  diameter, diameter, 0.0f, 90.0f);
                    diameter = curve*2;
                    myPath.AddArc(borderOffset, bottom - diameter, diameter, diameter,
                                  90.0f, 90.0f);
                    diameter = curve*2;
                    myPath.AddArc(borderOffset, borderOffset, diameter, diameter, 180.0f,
                                  90.0f);
                    myPath.CloseFigure();
                }
            }
            catch (Exception)
            {
                // If anything fails, the plain client rectangle is used so the caller still gets a
                // path to draw and dispose.
                myPath.AddRectangle(ClientRectangle);
            }

            return myPath;
        }

        /// <summary>
        /// Example: Curvature 30 on an 80x40 panel stays 30 after the width check, then drops to 20
        /// after the height check.
        /// </summary>
        private int adjustedCurve
        {
            get
            {
                // two things to double check
                // (cx == cy) is perfectly circular
                // (2xcx > w) or (2xcy > h) is too big to fit in control

                // so... we adjust the size of the curve - this value needs to 
                // drive the following code

                int curve = 0;
                if (mCurvature > (ClientRectangle.Width/2))
                {
                    curve = ClientRectangle.Width/2;
                }
                else
                {
                    curve = mCurvature;
                }
                if (curve > (ClientRectangle.Height/2))
                {
                    curve = ClientRectangle.Height/2;
                }
                return curve;
            }
        }
    }
}
