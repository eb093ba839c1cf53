/*
 * Paints a WinForms button so that it looks like a color-picker dropdown. After the base button
 * handles each WM_PAINT message, the control draws over its whole client area: a window-colored
 * background, a border, a 12-pixel arrow button on the right (or on the left when RightToLeft is
 * Yes), a swatch of the picked color, and optionally the color's name. Mouse enter and leave and
 * focus changes only invalidate the control, because the paint code itself decides whether to use
 * the highlighted or the normal look. Setting PickedColor updates Text, raises ColorChanged and
 * repaints. The ShouldSerialize methods let the designer store colors only when they differ from
 * their initial values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SurveyToGo.ControlLib
{
      class ColorCombo : System.Windows.Forms.Button
      {
        /// <summary>
        /// Switches between a 24-pixel swatch followed by the color name and a swatch that fills
        /// the width left of the arrow button; it repaints only on a real change.
        /// </summary>
        public bool ShowText
        {
            get { return mShowText; }
            set
            {
                if(mShowText != value)
                {
                    mShowText = value;
                    Invalidate();
                }
            }
        }

            private bool mblnHighlight = true;
            private Color mclrHighlight = SystemColors.Highlight;
            private Color mclrBorder = SystemColors.ControlDark;
            private Color mclrPicked = Color.Blue;
            private bool mShowText = true;
           
            public event EventHandler ColorChanged;

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                // Text is set here because the PickedColor setter returns early for an unchanged
                // value, so the initial Blue would otherwise never reach Text.
                Text = mclrPicked.Name;
            }

            /// <summary>
            /// Highlighting depends on the mouse position, which is read at paint time, so entering
            /// or leaving only needs a repaint; with HighlightBorder off the look cannot change and
            /// no repaint is requested.
            /// </summary>
            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                if (mblnHighlight)
                {
                    Invalidate();
                }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                if (mblnHighlight)
                {
                    Invalidate();
                }
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);

                if (mblnHighlight)
                {
                    Invalidate();
                }
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);

                if (mblnHighlight)
                {
                    Invalidate();
                }
            }

            private const int WM_PAINT = 0xF;
            protected override void WndProc(ref Message m)
            {
                // The base paint runs first and the custom drawing then covers it through
                // CreateGraphics; all other messages get only the base handling.
                base.WndProc(ref m);

                if (m.Msg != WM_PAINT)
                {
                    return;
                }

                // Highlighting requires runtime, Enabled and HighlightBorder, plus either focus or
                // a cursor inside the client area, with the screen position converted to client
                // coordinates.
                bool blnHighlighting = !DesignMode && mblnHighlight && Enabled
                    && (Focused || ClientRectangle.Contains(PointToClient(Control.MousePosition)));

                Pen penBorder;
                if (blnHighlighting)
                {
                    penBorder = new Pen(mclrHighlight);
                }
                else
                {
                    penBorder = new Pen(mclrBorder);
                }

                using (Graphics g = CreateGraphics())
                {

                    g.FillRectangle(SystemBrushes.Window, ClientRectangle);
                    g.DrawRectangle(penBorder, 0, 0, Width - 1, Height - 1);

                    // For Width 100, x is 87, so the arrow button spans 87 to 99 and the separator
                    // sits at 86; with RightToLeft, x is 1 and the separator is at 13.
                    float x = Width - 13;
                    if(this.RightToLeft == RightToLeft.Yes)
                    {
                        x = 1;
                    }
                    float separatorOffset = -1;
                    if(this.RightToLeft == RightToLeft.Yes)
                    {
                        separatorOffset = 12;
                    }
                    g.DrawLine(penBorder, x + separatorOffset, 0, x + separatorOffset, Height);

                    // Centers the 4-pixel-tall triangle: for Height 21, y is 8.5, and the arrow
                    // runs from (x+2, 8.5) and (x+10, 8.5) down to (x+6, 12.5).
                    float y = (Height - 4) / 2f;
                    PointF[] arrow = { new PointF(x + 2, y), new PointF(x + 10, y), new PointF(x + 6, y + 4) };

                    RectangleF buttonRect = new RectangleF(x, 1, 12, Height - 2);
                    if (blnHighlighting)
                    {
                        // Both factors are 0.7 at both ends, so the brush fills the button with
                        // one flat color that is 70% of the way from Highlight to Window rather
                        // than with a visible gradient.
                        Blend blend = new Blend();
                        blend.Positions = new float[] { 0.0f, 1.0f };
                        blend.Factors = new float[] { 0.7f, 0.7f };
                        LinearGradientBrush lgb = new LinearGradientBrush(buttonRect, SystemColors.Highlight, SystemColors.Window, LinearGradientMode.Horizontal);
                        lgb.Blend = blend;
                        g.FillRectangle(lgb, buttonRect);
                        lgb.Dispose();
                        g.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
                    }
                    else
                    {
                        g.FillRectangle(SystemBrushes.Control, buttonRect);
                        if (Enabled)
                        {
                            g.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
                        }
                        else
                        {
                            g.FillPolygon(SystemBrushes.ControlDark, arrow);
                        }
                    }
                    SolidBrush sb = new SolidBrush(PickedColor);
                    // Without text and with Width 100, the swatch is 83 pixels wide from x 2 and
                    // ends at 85, just before the separator at 86; with text, the name starts at x
                    // 28, after the 24-pixel swatch.
                    if (mShowText)
                        g.FillRectangle(sb, 2, 2, 24, Height - 4);
                    else
                        g.FillRectangle(sb, 2, 2, Width - 17, Height - 4);
                    sb.Dispose();

                    Brush textBrush;
                    if (Enabled)
                    {
                        textBrush = SystemBrushes.ControlText;
                    }
                    else
                    {
                        textBrush = SystemBrushes.ControlDark;
                    }
                    // The text is centered vertically by subtracting its measured height from the
                    // control height.
                    if (mShowText)
                        g.DrawString(Text, Font, textBrush, 28, (Height - g.MeasureString(Text, Font).Height) / 2);
                }
                // A new pen is made on every paint, so it is disposed here, after the graphics
                // object is released.
                penBorder.Dispose();
            }

            #region Properties

            [Category("Behavior"), DefaultValue(true), Description("Indicates whether the control will have its border highlighted when it receives focus or the mouse pointer enters its client rectangle.  The default value is True.")]
            public bool HighlightBorder
            {
                get { return mblnHighlight; }
                set
                {
                    if (value == mblnHighlight)
                    {
                        return;
                    }

                    mblnHighlight = value;

                    // Outside design mode, a repaint makes a change of this setting take effect at
                    // once.
                    if (!DesignMode)
                    {
                        Invalidate();
                    }
                }
            }

            [Category("Appearance"), Description("The color of the control's border when it receives focus or the mouse pointer enters its client rectangle.")]
            public Color HighlightColor
            {
                get { return mclrHighlight; }
                set
                {
                    if (value.Equals(mclrHighlight))
                    {
                        return;
                    }

                    mclrHighlight = value;
                    // The highlight color is used only while highlighting is on, so otherwise no
                    // repaint is needed.
                    if (!DesignMode && mblnHighlight)
                    {
                        Invalidate();
                    }
                }
            }

            /// <summary>
            /// By WinForms designer convention, the property is written to designer code only when
            /// this returns true, which here means it differs from SystemColors.Highlight.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeHighlightColor()
            {
                return !mclrHighlight.Equals(SystemColors.Highlight);
            }

            [Category("Appearance"), Description("The color of the control's border.")]
            public Color BorderColor
            {
                get { return mclrBorder; }
                set
                {
                    if (value.Equals(mclrBorder))
                    {
                        return;
                    }

                    mclrBorder = value;

                    Invalidate();
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeBorderColor()
            {
                return !mclrBorder.Equals(SystemColors.ControlDark);
            }

            [Category("Appearance"), Description("The picked color.")]
            public Color PickedColor
            {
                get { return mclrPicked; }
                set
                {
                    if (value.Equals(mclrPicked))
                    {
                        return;
                    }

                    // Handlers of ColorChanged see the new color and the updated Text; assigning
                    // the current color raises nothing.
                    mclrPicked = value;
                    this.Text = mclrPicked.Name;
                    if (ColorChanged != null)
                    {
                        ColorChanged(this, EventArgs.Empty);
                    }
                    Invalidate();
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializePickedColor()
            {
                // Blue matches the field initializer, so only a changed picked color gets
                // serialized.
                return !mclrPicked.Equals(Color.Blue);
            }
            #endregion
      }
}
