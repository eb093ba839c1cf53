using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// A flat button with rounded corners. Checked keeps it drawn pressed (toggle look);
    /// the image comes from Image or ImageList/ImageIndex, placed at ImageAlign.
    /// </summary>
    public class LorbenixButton : Button
    {
        #region Members
        private int mCornerRadius = 8;
        private Corners mRoundCorners = Corners.All;
        private bool mChecked = false;
        private CustomButtonState mState = CustomButtonState.Normal;
        #endregion

        #region Constructor
        public LorbenixButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }
        #endregion

        #region Properties
        [DefaultValue(8)]
        public int CornerRadius
        {
            get { return mCornerRadius; }
            set
            {
                mCornerRadius = Math.Max(0, value);
                UpdateRegion();
                Invalidate();
            }
        }

        [DefaultValue(Corners.All)]
        public Corners RoundCorners
        {
            get { return mRoundCorners; }
            set
            {
                mRoundCorners = value;
                UpdateRegion();
                Invalidate();
            }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return mChecked; }
            set
            {
                mChecked = value;
                Invalidate();
            }
        }
        #endregion

        #region State
        protected override void OnMouseEnter(EventArgs e)
        {
            mState = CustomButtonState.Hot;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mState = CustomButtonState.Normal;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mState = CustomButtonState.Pressed;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mState = ClientRectangle.Contains(e.Location) ? CustomButtonState.Hot : CustomButtonState.Normal;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateRegion();
        }
        #endregion

        #region Painting
        /// <summary>
        /// The outline of inRect with the corners in inCorners rounded by inRadius.
        /// </summary>
        public static GraphicsPath CreateRoundPath(Rectangle inRect, int inRadius, Corners inCorners)
        {
            GraphicsPath lPath = new GraphicsPath();
            int lD = Math.Min(inRadius * 2, Math.Min(inRect.Width, inRect.Height));
            if (lD <= 0 || inCorners == Corners.None)
            {
                lPath.AddRectangle(inRect);
                return lPath;
            }
            if ((inCorners & Corners.TopLeft) != 0)
                lPath.AddArc(inRect.X, inRect.Y, lD, lD, 180, 90);
            else
                lPath.AddLine(inRect.X, inRect.Y, inRect.X, inRect.Y);
            if ((inCorners & Corners.TopRight) != 0)
                lPath.AddArc(inRect.Right - lD, inRect.Y, lD, lD, 270, 90);
            else
                lPath.AddLine(inRect.Right, inRect.Y, inRect.Right, inRect.Y);
            if ((inCorners & Corners.BottomRight) != 0)
                lPath.AddArc(inRect.Right - lD, inRect.Bottom - lD, lD, lD, 0, 90);
            else
                lPath.AddLine(inRect.Right, inRect.Bottom, inRect.Right, inRect.Bottom);
            if ((inCorners & Corners.BottomLeft) != 0)
                lPath.AddArc(inRect.X, inRect.Bottom - lD, lD, lD, 90, 90);
            else
                lPath.AddLine(inRect.X, inRect.Bottom, inRect.X, inRect.Bottom);
            lPath.CloseFigure();
            return lPath;
        }

        private void UpdateRegion()
        {
            if (Width <= 0 || Height <= 0)
                return;
            using (GraphicsPath lPath = CreateRoundPath(new Rectangle(0, 0, Width, Height), mCornerRadius, mRoundCorners))
            {
                Region lOld = Region;
                Region = new Region(lPath);
                if (lOld != null)
                    lOld.Dispose();
            }
        }

        private Image CurrentImage
        {
            get
            {
                if (Image != null)
                    return Image;
                if (ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
                    return ImageList.Images[ImageIndex];
                return null;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics lGr = e.Graphics;
            lGr.SmoothingMode = SmoothingMode.AntiAlias;
            Color lParentBack = Parent != null ? Parent.BackColor : SystemColors.Control;
            lGr.Clear(lParentBack);

            CustomButtonState lState = !Enabled ? CustomButtonState.Disabled : mState;
            Color lBack = BackColor;
            if (mChecked || lState == CustomButtonState.Pressed)
                lBack = ControlPaint.Dark(BackColor, 0.1f);
            else if (lState == CustomButtonState.Hot)
                lBack = ControlPaint.Light(BackColor, 0.3f);
            else if (lState == CustomButtonState.Disabled)
                lBack = ControlPaint.LightLight(BackColor);

            Rectangle lRect = new Rectangle(0, 0, Width - 1, Height - 1);
            using (GraphicsPath lPath = CreateRoundPath(lRect, mCornerRadius, mRoundCorners))
            {
                using (SolidBrush lBrush = new SolidBrush(lBack))
                    lGr.FillPath(lBrush, lPath);
                if (BackgroundImage != null)
                    lGr.DrawImage(BackgroundImage, ClientRectangle);
                if (Focused && ShowFocusCues)
                {
                    using (Pen lPen = new Pen(ControlPaint.Dark(lBack, 0.2f)))
                        lGr.DrawPath(lPen, lPath);
                }
            }

            Rectangle lContent = Rectangle.Inflate(ClientRectangle, -Math.Max(2, mCornerRadius / 3), -2);
            Image lImage = CurrentImage;
            if (lImage != null)
            {
                Rectangle lImgRect = ControlUtil.GetAlignedRectangle(lContent, lImage.Width, lImage.Height, ToMyAlignment(ImageAlign));
                if (Enabled)
                    lGr.DrawImage(lImage, lImgRect);
                else
                    ControlPaint.DrawImageDisabled(lGr, lImage, lImgRect.X, lImgRect.Y, lBack);
            }

            if (!string.IsNullOrEmpty(Text))
            {
                Color lFore = Enabled ? ForeColor : SystemColors.GrayText;
                TextFormatFlags lFlags = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | ToTextFlags(TextAlign);
                if (RightToLeft == RightToLeft.Yes)
                    lFlags |= TextFormatFlags.RightToLeft;
                TextRenderer.DrawText(lGr, Text, Font, lContent, lFore, lFlags);
            }
        }

        private static MyContentAlignment ToMyAlignment(ContentAlignment inAlign)
        {
            switch (inAlign)
            {
                case ContentAlignment.TopLeft: return MyContentAlignment.TopLeft;
                case ContentAlignment.TopCenter: return MyContentAlignment.TopCenter;
                case ContentAlignment.TopRight: return MyContentAlignment.TopRight;
                case ContentAlignment.MiddleLeft: return MyContentAlignment.MiddleLeft;
                case ContentAlignment.MiddleRight: return MyContentAlignment.MiddleRight;
                case ContentAlignment.BottomLeft: return MyContentAlignment.BottomLeft;
                case ContentAlignment.BottomCenter: return MyContentAlignment.BottomCenter;
                case ContentAlignment.BottomRight: return MyContentAlignment.BottomRight;
                default: return MyContentAlignment.MiddleCenter;
            }
        }

        private static TextFormatFlags ToTextFlags(ContentAlignment inAlign)
        {
            TextFormatFlags lFlags = TextFormatFlags.Default;
            if ((inAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                lFlags |= TextFormatFlags.HorizontalCenter;
            else if ((inAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                lFlags |= TextFormatFlags.Right;
            if ((inAlign & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                lFlags |= TextFormatFlags.VerticalCenter;
            else if ((inAlign & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                lFlags |= TextFormatFlags.Bottom;
            return lFlags;
        }
        #endregion
    }
}
