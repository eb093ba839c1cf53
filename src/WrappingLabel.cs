/*
 * Label whose constructor turns an ImageLocation choice into ImageAlign and TextAlign settings,
 * and whose preferred size reserves room for the image both beside and below the text.
 */
using System.Windows.Forms;
using System.Drawing;

public class WrappingLabel : Label
{
	private ImageLocation mImageLoc;

	public ImageLocation ImageLoc
	{
		get { return mImageLoc; }
		set { mImageLoc = value; }
	}

	public enum ImageLocation
	{
		Right,
		BottomLeft,
		BottomRight,
		Left,
		BottomCenter,
		Above,
		/// <summary>
		/// NoImage has no case in the constructor, so it keeps the default alignments.
		/// </summary>
		NoImage
	}

	public WrappingLabel(ImageLocation inLoc)
	{
		mImageLoc = inLoc;
		switch (mImageLoc)
		{
			case ImageLocation.Right:

				this.ImageAlign = ContentAlignment.MiddleRight;
				this.TextAlign = ContentAlignment.MiddleLeft;
				break;

			case ImageLocation.Left:
				this.ImageAlign = ContentAlignment.MiddleLeft;
				this.TextAlign = ContentAlignment.MiddleRight;
				break;

			case ImageLocation.BottomLeft:
				this.ImageAlign = ContentAlignment.BottomLeft;
				break;

			case ImageLocation.BottomRight:
				this.ImageAlign = ContentAlignment.BottomRight;
				break;
			case ImageLocation.BottomCenter:
				this.ImageAlign = ContentAlignment.BottomCenter;
				break;
			case ImageLocation.Above:
				this.ImageAlign = ContentAlignment.TopCenter;
				this.TextAlign = ContentAlignment.BottomCenter;
				break;
		}
		this.AutoSize = true;

	}

	public new Image Image
	{
		get { return base.Image; }
		set
		{
			base.Image = value;
			if (this.AutoSize)
			{
				// Turning AutoSize off and on forces a re-measure with the new image. Because the
				// property is hidden with new, setting the image through a Label reference skips
				// this.
				this.AutoSize = false;
				this.AutoSize = true;
			}
		}
	}

	public override Size GetPreferredSize(Size proposedSize)
	{
		Size sizeWeAre = base.GetPreferredSize(proposedSize);
		if (this.Image != null)
		{
			// Adds the image in both directions, with a 3-pixel gap across. For example, a base
			// size of 80x15 with a 16x16 image gives 99x31.
			sizeWeAre = new Size(sizeWeAre.Width + 3 + this.Image.Width, sizeWeAre.Height + this.Image.Height);
		}
		return sizeWeAre;
	}
}
