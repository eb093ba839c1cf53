using System;
using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.Pocket.Controls
{
    /// <summary>
    /// The survey's logo / custom header strip: a background image laid out by SizeMode, with an
    /// optional inner image drawn over it at its own size, at the left or right side.
    /// </summary>
    public class ImageLogo : PictureBox
    {
        #region Members
        private Image mInnerImage = null;
        private HorizontalAlignment mAlign = HorizontalAlignment.Left;
        #endregion

        #region Constructor
        public ImageLogo()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SizeMode = PictureBoxSizeMode.Zoom;
        }
        #endregion

        #region Properties
        public Image InnerImage
        {
            get { return mInnerImage; }
        }
        #endregion

        #region Init
        /// <summary>
        /// Shows inImage alone, laid out by SizeMode.
        /// </summary>
        public void Init(Image inImage, HorizontalAlignment inAlign)
        {
            Init(null, inImage, inAlign);
        }

        /// <summary>
        /// Shows inBackground laid out by SizeMode with inImage (may be null) drawn over it at
        /// inAlign.
        /// </summary>
        public void Init(Image inImage, Image inBackground, HorizontalAlignment inAlign)
        {
            mInnerImage = inImage;
            mAlign = inAlign;
            BackgroundImage = inBackground;
            FillImage();
        }

        /// <summary>
        /// Lays the images out again for the current size.
        /// </summary>
        public void FillImage()
        {
            Invalidate();
        }
        #endregion

        #region Painting
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush lBrush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(lBrush, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (BackgroundImage != null)
                e.Graphics.DrawImage(BackgroundImage, Layout(BackgroundImage.Size, SizeMode));
            if (mInnerImage != null)
            {
                PictureBoxSizeMode lMode = BackgroundImage == null ? SizeMode : PictureBoxSizeMode.Zoom;
                Rectangle lRect = Layout(mInnerImage.Size, lMode);
                if (BackgroundImage != null)
                {
                    // Over a background the inner image keeps the strip's height and sits at one side.
                    lRect.Y = 0;
                    lRect.Height = Math.Min(Height, mInnerImage.Height);
                    lRect.Width = mInnerImage.Height == 0 ? 0 : mInnerImage.Width * lRect.Height / mInnerImage.Height;
                }
                if (mAlign == HorizontalAlignment.Right)
                    lRect.X = Width - lRect.Width;
                else if (mAlign == HorizontalAlignment.Left)
                    lRect.X = 0;
                e.Graphics.DrawImage(mInnerImage, lRect);
            }
            base.OnPaint(e);
        }

        private Rectangle Layout(Size inImage, PictureBoxSizeMode inMode)
        {
            Rectangle lClient = ClientRectangle;
            switch (inMode)
            {
                case PictureBoxSizeMode.StretchImage:
                    return lClient;
                case PictureBoxSizeMode.CenterImage:
                    return new Rectangle((lClient.Width - inImage.Width) / 2, (lClient.Height - inImage.Height) / 2, inImage.Width, inImage.Height);
                case PictureBoxSizeMode.Zoom:
                    if (inImage.Width == 0 || inImage.Height == 0)
                        return lClient;
                    float lScale = Math.Min((float)lClient.Width / inImage.Width, (float)lClient.Height / inImage.Height);
                    int lW = (int)(inImage.Width * lScale);
                    int lH = (int)(inImage.Height * lScale);
                    return new Rectangle((lClient.Width - lW) / 2, (lClient.Height - lH) / 2, lW, lH);
                default:
                    return new Rectangle(0, 0, inImage.Width, inImage.Height);
            }
        }
        #endregion
    }
}
