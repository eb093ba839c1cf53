/*
 * A plain WinForms Label used through the ILabel and IControl interfaces. It reports no HTML
 * support, and DescentFix, TextImageRelation, Multiline and ImagePath return fixed values while
 * their setters discard the input. ImageLoad is declared but not raised in this class. Every
 * explicit interface member forwards to the Label member of the same name.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using HtmlRenderer;
using HtmlRenderer.Entities;

namespace SurveyToGo.Pocket
{
	public class IControlLabel : Label, ILabel
	{

		/// <summary>
		/// Returns the label itself, so callers holding only the interface can reach the underlying
		/// control.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Not raised anywhere in this class.
		/// </summary>
		public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

		/// <summary>
		/// Always false, so the text is shown as ordinary label text.
		/// </summary>
		public bool SupportsHtml
		{
			get { return false; }
		}

		/// <summary>
		/// Fixed at false; assignments are ignored.
		/// </summary>
		public bool DescentFix
		{
			get { return false; }
			set { }
		}
		/// <summary>
		/// Always ImageAboveText, whatever is assigned.
		/// </summary>
		public eTextImageRelation TextImageRelation
		{
			get { return eTextImageRelation.ImageAboveText; }
			set { }
		}
		public bool Multiline
		{
			get { return true; }
			set { }
		}

		/// <summary>
		/// Always empty; an assigned path is discarded, so any image must come through Image.
		/// </summary>
		public string ImagePath
		{
			get { return string.Empty; }
			set { }
		}

		public IControlLabel()
			: base()
		{

		}

		#region ILabel Members

		/// <summary>
		/// ILabel.Image and IControl.Image both read and write the same Label.Image.
		/// </summary>
		Image ILabel.Image
		{
			get
			{
				return this.Image;
			}
			set
			{
				this.Image = value;
			}
		}
		ContentAlignment ILabel.ImageAlign
		{
			get
			{
				return this.ImageAlign;
			}
			set
			{
				this.ImageAlign = value;
			}
		}
		#endregion

		#region IControl Members

		/// <summary>
		/// Setting Parent through the interface moves the label into the given container.
		/// </summary>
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
			add
			{
				this.Click += value;
			}
			remove
			{
				this.Click -= value;
			}
		}

		object IControl.Tag
		{
			get
			{
				return this.Tag;
			}
			set
			{
				this.Tag = value;
			}
		}

		bool IControl.Visible
		{
			get
			{
				return this.Visible;
			}
			set
			{
				this.Visible = value;
			}
		}

		int IControl.Left
		{
			get
			{
				return this.Left;
			}
			set
			{
				this.Left = value;
			}
		}

		int IControl.Top
		{
			get
			{
				return this.Top;
			}
			set
			{
				this.Top = value;
			}
		}

		int IControl.Right
		{
			get { return this.Right; }
		}

		int IControl.Bottom
		{
			get { return this.Bottom; }
		}

		Size IControl.Size
		{
			get
			{
				return this.Size;
			}
			set
			{
				this.Size = value;
			}
		}

		Padding IControl.Padding
		{
			get
			{
				return this.Padding;
			}
			set
			{
				this.Padding = value;
			}
		}

		Padding IControl.Margin
		{
			get { return this.Margin; }
			set { this.Margin = value; }
		}

		int IControl.Height
		{
			get
			{
				return this.Height;
			}
			set
			{
				this.Height = value;
			}
		}

		int IControl.Width
		{
			get
			{
				return this.Width;
			}
			set
			{
				this.Width = value;
			}
		}

		bool IControl.TabStop
		{
			get
			{
				return TabStop;
			}
			set
			{
				TabStop = value;
			}
		}

		Point IControl.Location
		{
			get
			{
				return this.Location;
			}
			set
			{
				this.Location = value;
			}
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
		/// Same property as ILabel.Image, reached through the other interface.
		/// </summary>
		Image IControl.Image
		{
			get
			{
				return this.Image;
			}
			set
			{
				this.Image = value;
			}
		}
		ContentAlignment IControl.ImageAlign
		{
			get
			{
				return this.ImageAlign;
			}
			set
			{
				this.ImageAlign = value;
			}
		}

		/// <summary>
		/// Write-only; it sets the position and size in a single call.
		/// </summary>
		Rectangle IControl.Bounds
		{
			set { this.Bounds = value; }
		}
		#endregion

	}
}
