/*
 * A PictureBox that paints its image itself at natural size, placed inside the control by the
 * public ImageAlign field, with an optional border. OnPaint does not call base.OnPaint, so the
 * image and border come only from this code. The border pen is rebuilt whenever BorderWidth or
 * BorderColor is set. It exists only for a color other than Transparent and a width above 0, and
 * it is drawn only when DrawBorder is also true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SurveyToGo.Pocket
{
	public class CustomPictureBox : PictureBox
	{
		/// <summary>
		/// Read by OnPaint to place the image; values outside the switch fall back to MiddleLeft.
		/// </summary>
		public ContentAlignment ImageAlign;
		private Color mBorderColor = Color.Transparent;
		private int mBorderWidth;
		/// <summary>
		/// Owned by this control. SetPen and Dispose release it before it is replaced or dropped.
		/// </summary>
		private Pen mBorderPen;


		[DefaultValue(0)]
		public int BorderWidth
		{
			get
			{
				return mBorderWidth;
			}
			set
			{
				mBorderWidth = value;
				SetPen();
			}
		}

		[DefaultValue(typeof(Color), "Transparent")]
		public Color BorderColor
		{
			get
			{
				return mBorderColor;
			}
			set
			{
				mBorderColor = value;
				SetPen();
			}
		}

		[DefaultValue(false)]
		public bool DrawBorder { get; internal set; }

		public CustomPictureBox()
			: base()
		{

		}

		/// <summary>
		/// The old pen is disposed first, so repeated property sets do not leave GDI pens behind.
		/// An unusable color or width leaves mBorderPen null, and OnPaint then skips the border.
		/// </summary>
		private void SetPen()
		{
			if (mBorderPen != null)
			{
				mBorderPen.Dispose();
				mBorderPen = null;
			}

			if (mBorderColor != Color.Transparent && mBorderWidth > 0)
			{
				mBorderPen = new Pen(mBorderColor, mBorderWidth);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mBorderPen != null)
			{
				mBorderPen.Dispose();
				mBorderPen = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The image position depends on Width and Height, so a resize forces an immediate
			// repaint.
			Refresh();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				if (Image != null && Image.Width > 0 && Image.Height > 0)
				{
					int x = 0;
					int y = 0;
					int w = Image.Width;
					int h = Image.Height;

					// Example: a 100x50 control with a 40x20 image and MiddleCenter gives
					// x=(100-40)/2=30 and y=(50-20)/2=15. An image wider than the control gives a
					// negative x and is clipped.
					switch (ImageAlign)
					{
						case ContentAlignment.BottomCenter:
							x = (Width - w) / 2;
							y = Height - h;
							break;
						case ContentAlignment.BottomLeft:
							x = 0;
							y = Height - h;
							break;
						case ContentAlignment.BottomRight:
							x = Width - w;
							y = Height - h;
							break;
						case ContentAlignment.MiddleCenter:
							y = (Height - h) / 2;
							x = (Width - w) / 2;
							break;
						case ContentAlignment.MiddleLeft:
						default:
							y = (Height - h) / 2;
							x = 0;
							break;
						case ContentAlignment.MiddleRight:
							y = (Height - h) / 2;
							x = Width - w;
							break;
						case ContentAlignment.TopCenter:
							y = 0;
							x = (Width - w) / 2;
							break;
						case ContentAlignment.TopLeft:
							y = 0;
							x = 0;
							break;
						case ContentAlignment.TopRight:
							y = 0;
							x = Width - w;
							break;
					}

					e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					// Drawn at its own width and height, with no scaling to the control.
					e.Graphics.DrawImage(Image, x, y, Image.Width, Image.Height);

					if (DrawBorder && mBorderPen != null)
					{
						// A pen stroke is centered on its line, so the rectangle is moved inward
						// by half the width. For width 4 and a 40x20 image, the rectangle is (x+2,
						// y+2, 36, 16), and the stroke fills exactly the image's outer 4 pixels.
						int borderOffset = mBorderWidth / 2;
						e.Graphics.DrawRectangle(mBorderPen,
							x + borderOffset, y + borderOffset,
							Image.Width - mBorderWidth, Image.Height - mBorderWidth);
					}
				}
			}
			catch
			{ }
		}
	}
}
