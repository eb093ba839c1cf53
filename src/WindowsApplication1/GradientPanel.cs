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
        private int mBorderWidth = 0;
        private int mCurvature = 0;
        [Description("Set the end color for the gradient brush")]
        public Color EndColor
        {
            get { return mEndColor; }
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
            if (this.ClientSize.Width <= 0)
                return;
            if (this.ClientSize.Height <= 0)
                return;
            Rectangle mRect = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
            if (this.BackgroundImage != null)
            {
                e.Graphics.DrawImage(this.BackgroundImage, mRect);
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            GraphicsPath mPath = null;
            mPath = GetPath();
            using (LinearGradientBrush mBrush = new LinearGradientBrush(mRect, this.StartColor, this.EndColor, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillPath(mBrush, mPath);
            }
            if (mBorderWidth > 0)
            {
                using (Pen mBorderPen = new Pen(mBorderColor, this.mBorderWidth))
                {
                    e.Graphics.DrawPath(mBorderPen, mPath);
                    mBorderPen.Dispose();
                }
            }
            mPath.Dispose();
        }

        protected GraphicsPath GetPath()
        {
            GraphicsPath mPath = new GraphicsPath();
            try
            {
                int curve = 0;
                Rectangle rect = this.ClientRectangle;
                int mdiff = 0;
                if (this.mBorderWidth > 1)
                {
                    mdiff = this.mBorderWidth / 2;
                }
                curve = this.adjustedCurve;
                if (curve == 0)
                {
                    rect.Inflate(-mdiff, -mdiff);
                    mPath.AddRectangle(rect);
                    return mPath;
                }
                else
                {
                    int xDiff = rect.Width - 1 - mdiff;
                    int yDiff = rect.Height - 1 - mdiff;
                    int curveFull = 1;
                    curveFull = curve * 2;
                    mPath.AddArc(xDiff - curveFull, mdiff, curveFull, curveFull, 270, 90);
                    curveFull = curve * 2;
                    mPath.AddArc(xDiff - curveFull, yDiff - curveFull, curveFull, curveFull, 0, 90);
                    curveFull = curve * 2;
                    mPath.AddArc(mdiff, yDiff - curveFull, curveFull, curveFull, 90, 90);
                    curveFull = curve * 2;
                    mPath.AddArc(mdiff, mdiff, curveFull, curveFull, 180, 90);
                    mPath.CloseFigure();
                }
            }
            catch (Exception)
            {
                mPath.AddRectangle(this.ClientRectangle);
            }

            return mPath;
        }
        // The curve adjusted to the largest value possible
        private int adjustedCurve
        {
            get
            {
                int adjusted = 0;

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
