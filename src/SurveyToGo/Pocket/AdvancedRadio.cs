/*
 * A radio button built on AdvancedLabel that draws its circle with RadioButtonRenderer and is used
 * through the IRadioButton and IControl interfaces. The field mRadioButtonState is the only input
 * to PaintGlyph. It is recomputed from Checked and Enabled when either changes, and the mouse
 * handlers switch it between pressed, hot and normal variants, each time followed by Invalidate. A
 * click can only check the button, never uncheck it. When Checked becomes true, every other
 * IRadioButton in the same Parent is set to false, which keeps at most one selected per container
 * as long as all of them go through this setter.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using HtmlRenderer;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket
{
	public class AdvancedRadio : AdvancedLabel, IRadioButton
	{
		/// <summary>
		/// Renderer state drawn by PaintGlyph. It is written by SetCheckedStateDefaults and the
		/// mouse handlers.
		/// </summary>
		private RadioButtonState mRadioButtonState = RadioButtonState.UncheckedNormal;

		public AdvancedRadio(Question inQuestion, bool inUseHtml, UIHelper.HtmlImageLoad inImageLoad, IAnswer inAnswer, ForceParams inForceParams)
			: base(inQuestion, inUseHtml, inImageLoad, inAnswer, inForceParams)
		{
		}

		/// <summary>
		/// Clicking an already-checked radio does nothing here. Only a sibling being checked clears
		/// it.
		/// </summary>
		protected override void OnClick(System.EventArgs e)
		{
			if (AutoCheck && !Checked)
			{
				Checked = true;
			}
			base.OnClick(e);
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			// Recomputes the glyph so that a change in Enabled switches between the normal and
			// disabled variants.
			set
			{
				base.Enabled = value;
				SetCheckedStateDefaults();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is checked.
		/// </summary>
		public override bool Checked
		{
			get
			{
				return base.Checked;
			}
			// The new value is stored before SetCheckedStateDefaults runs, because that method
			// reads Checked.
			set
			{
				// Despite its name, wasChecked is true when the value changes. For example, false
				// set to true gives true; true set to true gives false, and the siblings are left
				// alone.
				bool wasChecked = (base.Checked != value);
				base.Checked = value;
				SetCheckedStateDefaults();

				// Only a change to true clears the siblings. Unchecking leaves them as they are.
				if (wasChecked)
				{
					if (value)
					{
						if (Parent != null)
						{
							if (Parent.Controls.Count > 0)
							{
								// Each sibling is set to false through its interface. For an
								// AdvancedRadio sibling the setter gets false, so it does not loop
								// over the parent again.
								foreach (Control c in Parent.Controls)
								{
									if (c != this && c is IRadioButton)
									{
										((IRadioButton)c).Checked = false;
									}
								}
							}
						}
					}
				}

				// Repaints after the siblings are cleared, whether or not anything changed.
				Invalidate();
			}
		}

		/// <summary>
		/// Measures with a disposable Graphics in the UncheckedNormal state, whatever the current
		/// state is.
		/// </summary>
		protected override Size GetGlyphSize()
		{
			Size result = Size.Empty;
			using (Graphics inGraphics = this.CreateGraphics())
			{
				result = RadioButtonRenderer.GetGlyphSize(inGraphics, RadioButtonState.UncheckedNormal);
			}
			return result;
		}

		protected override void PaintGlyph(Graphics inGraphics, Point inLocation)
		{
			RadioButtonRenderer.DrawRadioButton(inGraphics, inLocation, mRadioButtonState);
		}

		/// <summary>
		/// Maps Enabled and Checked to one of four states; for example, disabled and checked gives
		/// CheckedDisabled. Any hot or pressed state is overwritten.
		/// </summary>
		private void SetCheckedStateDefaults()
		{
			if (Enabled)
			{
				mRadioButtonState = Checked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal;
			}
			else
			{
				mRadioButtonState = Checked ? RadioButtonState.CheckedDisabled : RadioButtonState.UncheckedDisabled;
			}
		}


		/// <summary>
		/// Shows the pressed variant of the current value. Checking happens later in OnClick.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (Checked)
			{
				mRadioButtonState = RadioButtonState.CheckedPressed;
				Invalidate();
			}
			else
			{
				mRadioButtonState = RadioButtonState.UncheckedPressed;
				Invalidate();
			}
		}

		protected override void OnMouseHover(System.EventArgs e)
		{
			base.OnMouseHover(e);
			mRadioButtonState = Checked ? RadioButtonState.CheckedHot : RadioButtonState.UncheckedHot;
			Invalidate();
		}

		/// <summary>
		/// Entering shows the hot state at once, through the hover logic.
		/// </summary>
		protected override void OnMouseEnter(System.EventArgs e)
		{
			OnMouseHover(e);
		}

		/// <summary>
		/// The pointer is still over the control after a release, so the state goes back from
		/// pressed to hot.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			OnMouseHover(e);
		}

		/// <summary>
		/// Leaving restores the normal variant of the current value.
		/// </summary>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			mRadioButtonState = Checked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal;
			Invalidate();
		}
		
		#region IRadioButton Members
		/// <summary>
		/// This and IControl.TabStop share the one Control.TabStop.
		/// </summary>
		bool IButtonBase.TabStop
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
		#endregion

		#region IControl Members
		/// <summary>
		/// Interface subscribers are attached to Control.Click itself.
		/// </summary>
		event System.EventHandler IControl.Click
		{
			add
			{
				Click += value;
			}
			remove
			{
				Click -= value;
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
		/// Write-only; it sets the location and size together.
		/// </summary>
		Rectangle IControl.Bounds
		{
			set { this.Bounds = value; }
		}
		#endregion
	}
}
