/*
 * Push-button control that draws one of three images by state (normal, pressed, disabled), with
 * optional centered text and a dotted focus rectangle. Mouse and Space key handlers set the shared
 * mPressed flag. OnPaint uses that flag to pick the pressed image, and it also gates Click, so
 * Click only fires after a press started on this control. Losing focus clears the flag. When
 * DisposeOfImages is true, the three image properties own their images: they dispose replaced
 * images, and Dispose releases the remaining ones. Every state change calls Invalidate so OnPaint
 * redraws.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SurveyToGo.ControlLib.Pocket
{
	/// <summary>
	/// Summary description for ImageButton.
	/// </summary>
	public sealed class ImageButton : Control
	{
        Image mImage;
        Image mPressedImage;
        Image mDisabledImage;
        bool mPressed;
        bool mFocus;
        /// <summary>
        /// One attribute set shared by all three images; with transparency on, its color key makes
        /// white pixels see-through.
        /// </summary>
        ImageAttributes mAttrib;

		public ImageButton() : this (true)
		{
		}

		/// <summary>
		/// When true the control owns its images; when false the caller keeps them and must dispose
		/// them itself.
		/// </summary>
		bool mDisposeOfImages = true;
		public ImageButton(bool inUseTransparency)
		{
            mAttrib = new ImageAttributes();

            // The key range is white to white, so only exact white is dropped and near-white
            // pixels stay opaque.
            if (inUseTransparency)
                mAttrib.SetColorKey(Color.White, Color.White);

            this.ForeColor = Color.Black;
		}

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

			// Images are released only on explicit disposal and only when owned; the finalizer
			// path (disposing false) leaves them untouched.
			if (disposing && mDisposeOfImages)
			{
				if (mImage != null)
				{
					mImage.Dispose();
					mImage = null;
				}

				if (mPressedImage != null)
				{
					mPressedImage.Dispose();
					mPressedImage = null;
				}

				if (mDisabledImage != null)
				{
					mDisabledImage.Dispose();
					mDisabledImage = null;
				}
			}
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Brush wBack = BrushLib.ColorBrush(this.BackColor);

            // All three images must be set; if any is null the whole client area is simply cleared
            // to BackColor.
            if (mImage != null && mPressedImage != null && mDisabledImage != null)
            {
                Image wImage;
                // Pressed takes priority over disabled, which takes priority over normal.
                if (mPressed)
                    wImage = mPressedImage;
                else if (!Enabled)
                    wImage = mDisabledImage;
                else
                    wImage = mImage;

                // Whichever image is chosen, both rectangles use the normal image's size, drawn
                // 1:1 from the top-left corner. E.g. a 40x30 image in a 50x30 control leaves a
                // 10x30 strip that the next fill paints with BackColor.
                e.Graphics.DrawImage(wImage, new Rectangle(0, 0, mImage.Width, mImage.Height),
                    0, 0, mImage.Width, mImage.Height, GraphicsUnit.Pixel, mAttrib);

                if (mImage.Width < this.ClientSize.Width)
                    e.Graphics.FillRectangle(wBack, mImage.Width, 0, this.ClientSize.Width - mImage.Width, this.ClientSize.Height);

                // This strip spans the full width, so the lower-right corner can be filled by both
                // calls.
                if (mImage.Height < this.ClientSize.Height)
                    e.Graphics.FillRectangle(wBack, 0, mImage.Height, this.ClientSize.Width, this.ClientSize.Height - mImage.Height);
            }
            else
                e.Graphics.Clear(this.BackColor);

            if (!string.IsNullOrEmpty(Text) && !this.Disposing && !this.IsDisposed)
            {
                // Any exception while measuring or drawing text is swallowed so the focus
                // rectangle is still drawn.
                try
                {
                    SizeF wSize = e.Graphics.MeasureString(Text, Font);
                    // The measured width is truncated, so one pixel is added to keep the centered
                    // rectangle at least as wide as the text.
                    Rectangle wRect = ControlUtil.GetAlignedRectangle(this.ClientRectangle, (int)wSize.Width + 1, 
                        (int)wSize.Height, MyContentAlignment.MiddleCenter);

                    // The whole canvas is cleared here, so text is drawn on plain BackColor rather
                    // than over the image.
                    e.Graphics.Clear(this.BackColor);

                    StringFormat wFormat = new StringFormat();
                    // Right-to-left controls get the RTL flag; otherwise the default flags are
                    // kept.
                    wFormat.FormatFlags = this.RightToLeft == RightToLeft.Yes ? StringFormatFlags.DirectionRightToLeft : wFormat.FormatFlags;
                    wFormat.LineAlignment = StringAlignment.Center;
                    wFormat.Alignment = StringAlignment.Center;

                    Brush wBrush = BrushLib.ColorBrush(ForeColor);

                    e.Graphics.DrawString(Text, Font, wBrush, wRect, wFormat);
                    wFormat.Dispose();
                }
                catch { }
            }

            if (mFocus)
            {
                Rectangle wFocusRect = ClientRectangle;
                // Inset 2 px per side, e.g. a 60x24 client area gives a rectangle at (2,2) of size
                // 56x20.
                wFocusRect.Inflate(-2, -2);

                Pen wFocusPen = new Pen(Color.Black);
                wFocusPen.Width = 2;
                wFocusPen.DashStyle = DashStyle.Dot;
                e.Graphics.DrawRectangle(wFocusPen, wFocusRect);
                wFocusPen.Dispose();
            }

            base.OnPaint(e);
        }

		public bool DisposeOfImages
		{
			get { return this.mDisposeOfImages; }
			set { this.mDisposeOfImages = value; }
		}

        public Image Image
        {
            get { return mImage; }
            set 
            {
                // Assigning the current reference is ignored, so an image is never disposed and
                // then kept.
                if (value != mImage)
                {
                    if (mImage != null && mDisposeOfImages)
                    {
                        mImage.Dispose();
                        mImage = null;
                    }

                    mImage = value;
                    Invalidate();
                }
            }
        }

        public Image PressedImage
        {
            get { return mPressedImage; }
            set 
            {
                // Same ownership rule as Image.
                if (value != mPressedImage)
                {
                    if (mPressedImage != null && mDisposeOfImages)
                    {
                        mPressedImage.Dispose();
                        mPressedImage = null;
                    }

                    mPressedImage = value;
                    Invalidate();
                } 
            }
        }

        public Image DisabledImage
        {
            get { return mDisabledImage; }
            set 
            {
                // Same ownership rule as Image.
                if (value != mDisabledImage)
                {
                    if (mDisabledImage != null && mDisposeOfImages)
                    {
                        mDisabledImage.Dispose();
                        mDisabledImage = null;
                    }

                    mDisabledImage = value;
                    Invalidate();
                } 
            }
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mPressed = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Mouse up is forwarded only while a press is pending.
            if (mPressed)
            {
                base.OnMouseUp(e);
                mPressed = false;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Click is dropped once mPressed has been cleared, e.g. by a focus loss during the
            // press.
            if (mPressed)
                base.OnClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Space)
            {
                mPressed = true;
                Invalidate();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Releasing Space after pressing it raises Click through the base class directly, then
            // ends the press.
            if (e.KeyCode == Keys.Space && mPressed)
            {
                base.OnClick(EventArgs.Empty);
                mPressed = false;
                Invalidate();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            mFocus = true;
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            mFocus = false;
            // Clearing the press here cancels it, so a later mouse or Space release raises no
            // click.
            mPressed = false;
            Invalidate();
        }
    }
}
