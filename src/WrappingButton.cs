/*
 * Button that sizes itself from a cached measurement of its text wrapped to the MaximumSize width,
 * and that also exposes itself through the ILabel and IControl interfaces. Text, font and
 * MaximumSize changes each call CacheTextSize, which stores the result of
 * WrappingButtonHelper.GetTextSize. GetPreferredSize returns that cache, or, when there is an
 * image, the larger of the cache and the Button's own preference in each dimension. The real text
 * lives in mText, and the Text and IControl.TextImageRelation setters together copy it into
 * base.Text unless the relation is ImageAboveText. Passing true to the bool constructor skips
 * caching and uses plain Button sizing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using HtmlRenderer;
using HtmlRenderer.Entities;

public class WrappingButton : Button, ILabel
{
	/// <summary>
	/// Last value set through IControl.TextImageRelation. The Text setter replays it to decide
	/// whether mText is shown.
	/// </summary>
	eTextImageRelation mTextImageRelation;
	/// <summary>
	/// Value returned by the Text getter. base.Text can differ from it, because base.Text is
	/// emptied under ImageAboveText.
	/// </summary>
	string mText;
	/// <summary>
	/// When true, CacheTextSize does nothing and GetPreferredSize defers entirely to Button.
	/// </summary>
	bool mDisableWrapping;
    int mIndex = 0;

	ImageLocation mImageLoc;

	public int Index
	{
		get { return mIndex; }
		set { mIndex = value; }
	}
	public enum ImageLocation
	{
		Right,
		BottomLeft,
		BottomRight,
		Left
	}

	public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

	public Control Control
	{
		get { return this; }
	}

	/// <summary>
	/// Fixed false, as is DescentFix below, whose setter discards its value.
	/// </summary>
	public bool SupportsHtml
	{
		get { return false; }
	}

	public bool DescentFix
	{
		get { return false; }
		set { }
	}

    /// <summary>
    /// Wrapped text size from WrappingButtonHelper. It is Size.Empty until first measured, and also
    /// whenever Text is empty or MaximumSize is Size.Empty, because the helper returns Size.Empty
    /// in those cases.
    /// </summary>
    Size cachedSizeOfOneLineOfText = Size.Empty;

	public WrappingButton(bool inDisableWrapping)
	{
		mDisableWrapping = inDisableWrapping;
	}

	public WrappingButton()
	{
		this.AutoSize = true;
	}

	/// <summary>
	/// Applies the image and text alignment once. BottomLeft and BottomRight set only ImageAlign
	/// and keep the default TextAlign.
	/// </summary>
	public WrappingButton(ImageLocation inLoc)
	{
		mImageLoc = inLoc;
		switch (mImageLoc)
		{
			case ImageLocation.Right:

				this.ImageAlign = ContentAlignment.MiddleRight;
				TextAlign = ContentAlignment.MiddleLeft;
				break;

			case ImageLocation.Left:
				this.ImageAlign = ContentAlignment.MiddleLeft;
				TextAlign = ContentAlignment.MiddleRight;
				break;

			case ImageLocation.BottomLeft:
				this.ImageAlign = ContentAlignment.BottomLeft;
				break;

			case ImageLocation.BottomRight:
				this.ImageAlign = ContentAlignment.BottomRight;
				break;
		}
		this.AutoSize = true;
	}

	protected override void OnTextChanged(EventArgs e)
	{
		base.OnTextChanged(e);
		CacheTextSize();
	}

	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged(e);
		CacheTextSize();
	}

	public override Size MaximumSize
	{
		get
		{
			return base.MaximumSize;
		}

		set
		{
			// Store before measuring, because the helper wraps to MaximumSize.Width minus 17 and
			// any side image width. For example, a width of 200 with no image wraps at 183.
			base.MaximumSize = value;
			CacheTextSize();
		}
	}

	/// <summary>
	/// Only OnTextChanged, OnFontChanged and the MaximumSize setter call this, so only those
	/// changes refresh the cache. The helper reads Text through the override, which returns mText.
	/// A Standard-style button with a positive flat border size adds twice that size to the height,
	/// so BorderSize 1 adds 2 pixels.
	/// </summary>
	private void CacheTextSize()
	{
		if (!mDisableWrapping)
		{
            cachedSizeOfOneLineOfText = WrappingButtonHelper.GetTextSize(this, (this.FlatStyle == FlatStyle.Standard && this.FlatAppearance != null && this.FlatAppearance.BorderSize > 0) ? this.FlatAppearance.BorderSize * 2 : 0);
		}
	}

	public override Size GetPreferredSize(Size proposedSize)
	{
		Size sizeWeArePreferred;

		if (mDisableWrapping)
		{
			sizeWeArePreferred = base.GetPreferredSize(proposedSize);
		}
		else if (this.Image != null)
		{
			Size systemPreferred = base.GetPreferredSize(proposedSize);
            // With an image, each dimension takes the larger value. For example, a system size of
            // 120x30 and a cached size of 100x40 give 120x40.
            sizeWeArePreferred = new Size(Math.Max(systemPreferred.Width, cachedSizeOfOneLineOfText.Width),
                Math.Max(systemPreferred.Height, cachedSizeOfOneLineOfText.Height));
		}
		else
		{
            // Without an image, the cache alone is used, so an empty cache yields a preferred size
            // of 0x0.
            sizeWeArePreferred = cachedSizeOfOneLineOfText;
		}
		return sizeWeArePreferred;
	}

	public ImageLocation ImageLoc
	{
		get { return mImageLoc; }
		// Only stores the value. Alignment is applied only in the ImageLocation constructor.
		set { mImageLoc = value; }
	}

	/// <summary>
	/// Hides Button.Image, so the AutoSize toggle runs only when the image is set through a
	/// WrappingButton reference.
	/// </summary>
	public new Image Image
	{
		get { return base.Image; }
		set
		{
			base.Image = value;
			if (this.AutoSize)
			{
				// Turning AutoSize off and back on makes the control recompute its size with the
				// new image.
				this.AutoSize = false;
				this.AutoSize = true;
			}
		}
	}

	#region IControl Members

	eTextImageRelation IControl.TextImageRelation
	{
		get
		{
			return mTextImageRelation;
		}
		set
		{
			mTextImageRelation = value;
			// ImageAboveText shows only the image by blanking base.Text, and leaves the Button's
			// own TextImageRelation unchanged. Other values are cast by underlying number to
			// TextImageRelation, so the two enums must share values.
			if (value == eTextImageRelation.ImageAboveText)
			{
				base.Text = string.Empty;
			}
			else
			{
				this.TextImageRelation = (TextImageRelation)value;
				base.Text = mText;
			}
		}
	}

	public override string Text
	{
		get
		{
			return mText;
		}
		set
		{
			// Stored first, because the TextImageRelation setter copies mText into base.Text.
			mText = value;
			((IControl)this).TextImageRelation = ((IControl)this).TextImageRelation; //forces the text to be recalced with the new pixel spacing after an image has been set.
		}
	}

	#endregion IControl Members

	#region ILabel Members

	/// <summary>
	/// These ILabel members return fixed values, and their setters discard input.
	/// </summary>
	public bool AutoCheck
	{
		get { return false; }
		set { }
	}

	public ContentAlignment CheckAlign
	{
		get { return ContentAlignment.MiddleLeft; }
		set { }
	}

	public bool Checked
	{
		get { return false; }
		set { }
	}

	public bool Multiline
	{
		get { return false; }
		set { }
	}

	public string ImagePath
	{
		get { return string.Empty; }
		set { }
	}

	ContentAlignment ILabel.ImageAlign
	{
		get { return this.ImageAlign; }
		set { this.ImageAlign = value; }
	}

	#endregion ILabel Members

	#region IControl Members

	Control IControl.Parent
	{
		get
		{
			return this.Parent;
		}
		set
		{
			this.Parent = value;
		}
	}

	event EventHandler IControl.Click
	{
		add { Click += value; }
		remove { Click -= value; }
	}

	System.Object IControl.Tag
	{
		get { return Tag; }
		set { Tag = value; }
	}

	bool IControl.Visible
	{
		get { return base.Visible; }
		set { base.Visible = value; }
	}

	int IControl.Left
	{
		get { return this.Left; }
		set { this.Left = value; }
	}

	int IControl.Top
	{
		get { return this.Top; }
		set { this.Top = value; }
	}

	int IControl.Right
	{
		get { return this.Right; }
	}

	int IControl.Bottom
	{
		get { return this.Bottom; }
	}

	System.Drawing.Size IControl.Size
	{
		get { return this.Size; }
		set { this.Size = value; }
	}

	Padding IControl.Padding
	{
		get { return this.Padding; }
		set { this.Padding = value; }
	}

	Padding IControl.Margin
	{
		get { return this.Margin; }
		set { this.Margin = value; }
	}
	int IControl.Height
	{
		get { return this.Height; }
		set { this.Height = value; }
	}

	int IControl.Width
	{
		get { return this.Width; }
		set { this.Width = value; }
	}

	bool IControl.TabStop
	{
		get { return this.TabStop; }
		set { this.TabStop = value; }
	}

	Point IControl.Location
	{
		get { return this.Location; }
		set { this.Location = value; }
	}

	void IControl.SuspendLayout()
	{
		this.SuspendLayout();
	}

	void IControl.ResumeLayout(bool performLayout)
	{
		this.ResumeLayout(performLayout);
	}

	void IControl.Invalidate()
	{
		this.Invalidate();
	}

	ContentAlignment IControl.ImageAlign
	{
		get { return this.ImageAlign; }
		set { this.ImageAlign = value; }
	}

	/// <summary>
	/// Write-only: only a setter is provided for IControl.Bounds.
	/// </summary>
	Rectangle IControl.Bounds
	{
		set { this.Bounds = value; }
	}

	#endregion IControl Members
}
