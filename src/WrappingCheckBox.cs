/*
 * CheckBox that sizes itself from a cached wrapped-text measurement and exposes itself through
 * ICheckBox, IButtonBase and IControl. Text, font and MaximumSize changes call CacheTextSize,
 * which stores the result of WrappingButtonHelper.GetTextSize with no extra height.
 * GetPreferredSize returns that cache, or, with an image, the larger of the cache and the CheckBox
 * preference in each dimension. The real text is kept in mText and copied into base.Text unless
 * the IControl text/image relation is ImageAboveText. The interface members forward to the
 * CheckBox's own properties.
 */
using System;
using HtmlRenderer;
using HtmlRenderer.Entities;
using System.Windows.Forms;
using System.Drawing;

public class WrappingCheckBox : CheckBox, ICheckBox
{
	eTextImageRelation mTextImageRelation;
	string mText;
	/// <summary>
	/// Size.Empty until first measured, and also whenever Text is empty or MaximumSize is
	/// Size.Empty.
	/// </summary>
	Size cachedSizeOfOneLineOfText = Size.Empty;

	public WrappingCheckBox()
	{
		this.AutoSize = true;
	}

	public Control Control
	{
		get { return this; }
	}

	public bool SupportsHtml
	{
		get { return false; }
	}

	public bool DescentFix
	{
		get { return false; }
		set { }
	}

	  protected override void OnTextChanged(EventArgs e) {
      base.OnTextChanged(e);
      CacheTextSize();
    }

    protected override void OnFontChanged(EventArgs e) {
      base.OnFontChanged(e);
      CacheTextSize();
    }

    /// <summary>
    /// Returns the current Height, not the preferred height.
    /// </summary>
    public int GetHeight()
    {
        return this.Height;
    }

    public override Size MaximumSize {
      get {
        return base.MaximumSize;
      }

      set {
        // Set the base first, because the helper wraps to the new MaximumSize.Width minus its
        // fixed 17-pixel allowance and any side image width.
        base.MaximumSize = value;
        CacheTextSize();
      }
    }

    private void CacheTextSize() {
      // No height is added here. The helper still adds 10 pixels, plus the image height when the
      // image sits above or below the text, whenever the measured height is positive. For example,
      // a measured height of 15 with a 16-pixel image gives 41.
      cachedSizeOfOneLineOfText = WrappingButtonHelper.GetTextSize(this);
    }

    public override Size GetPreferredSize(Size proposedSize) {
      Size sizeWeArePreferred;
      // With an image, each dimension takes the larger value. Without one, an empty cache gives a
      // preferred size of 0x0.
      if (this.Image != null) {
        Size systemPreferred = base.GetPreferredSize(proposedSize);
        sizeWeArePreferred = new Size(Math.Max(systemPreferred.Width, cachedSizeOfOneLineOfText.Width),
          Math.Max(systemPreferred.Height, cachedSizeOfOneLineOfText.Height));
      } else {
        sizeWeArePreferred = cachedSizeOfOneLineOfText;
      }
      return sizeWeArePreferred;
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
			// ImageAboveText blanks the visible text but keeps mText. Other values are cast by
			// underlying number into the CheckBox's TextImageRelation.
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
			// Stored before the replay below, which reads mText.
			mText = value;
			((IControl)this).TextImageRelation = mTextImageRelation; //forces the text to be recalced with the new pixel spacing after an image has been set.
		}
	}

	public string ImagePath
	{
		get { return string.Empty; }
		set { }
	}

	#endregion IControl Members

	#region IButtonBase Members
	/// <summary>
	/// The ICheckBox and IButtonBase members pass straight through to the CheckBox base properties.
	/// </summary>
	bool ICheckBox.ThreeState
	{
		get { return base.ThreeState; }
		set { base.ThreeState = value; }
	}

	CheckState ICheckBox.CheckState
	{
		get { return base.CheckState; }
		set { base.CheckState = value; }
	}

	bool IButtonBase.Checked
	{
		get { return base.Checked; }
		set { base.Checked = value; }
	}

	ContentAlignment IButtonBase.CheckAlign
	{
		get { return base.CheckAlign; }
		set { base.CheckAlign = value; }
	}

	bool IButtonBase.AutoCheck
	{
		get { return base.AutoCheck; }
		set { base.AutoCheck = value; }
	}

	bool IButtonBase.TabStop
	{
		get { return base.TabStop; }
		set { base.TabStop = value; }
	}

	#endregion IButtonBase Members

	#region IControl Members

	public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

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
		get { return base.TabStop; }
		set { base.TabStop = value; }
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

    /// <summary>
    /// Forwards to the CheckBox's own Image; no AutoSize toggle follows an image change here.
    /// </summary>
    System.Drawing.Image IControl.Image
    {
        get { return this.Image; }
        set { this.Image = value; }
    }

    ContentAlignment IControl.ImageAlign
    {
        get { return this.ImageAlign; }
        set { this.ImageAlign = value; }
    }

	Rectangle IControl.Bounds
	{
		set { this.Bounds = value; }
	}
	#endregion IControl Members
}
