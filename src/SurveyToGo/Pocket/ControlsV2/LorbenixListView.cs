/*
 * Draws a list view itself instead of using the native look. Rows get a background chosen by
 * selection and position, sub-item text and column headers are drawn with each column's alignment,
 * and headers get a flat grey fill. The constructor turns on owner drawing, which makes the
 * framework call the three draw overrides. OnDrawItem paints the row first, and OnDrawSubItem then
 * writes text over it without filling. A mouse move repaints the item under the cursor once and
 * marks it through its Tag.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.Pocket.ControlsV2
{
    public class LorbenixListView : ListView
    {
        private Color mAlternateRowColor = Color.LemonChiffon;
        private Color mSelectedRowColor = Color.Red;
        private Color mHeaderBackColor = Color.FromArgb(225, 225, 225);

        public LorbenixListView()
        {
            // Double buffering, together with painting only during WM_PAINT, keeps the filled
            // backgrounds from flickering; ResizeRedraw repaints the whole control whenever its
            // size changes.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.OwnerDraw = true;
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if ((e.State & ListViewItemStates.Selected) != 0)
            {
                using (SolidBrush lBrush = new SolidBrush(mSelectedRowColor))
                {
                    e.Graphics.FillRectangle(lBrush, e.Bounds);
                    e.DrawFocusRectangle();
                }
            }
            else
            {
                Color lColor = BackColor;
                // Even indexes take the alternate color: rows 0, 2 and 4 are filled with it, while
                // rows 1 and 3 keep the control's BackColor.
                if (e.ItemIndex % 2 == 0)
                {
                    lColor = mAlternateRowColor;
                }
                using (SolidBrush lBrush = new SolidBrush(lColor))
                {
                    e.Graphics.FillRectangle(lBrush, e.Bounds);
                }
            }

            // In Details view OnDrawSubItem writes the text of every column, the first one
            // included, so drawing it here as well would paint it twice.
            if (this.View != System.Windows.Forms.View.Details)
            {
                e.DrawText();
            }
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // Left alignment, or anything not matched below, keeps the default flags, so only
            // Right and Center change where the text sits.
            TextFormatFlags lFormat = TextFormatFlags.Default;
            switch (e.Header.TextAlign)
            {
                case HorizontalAlignment.Right:
                    lFormat = TextFormatFlags.Right;
                    break;
                case HorizontalAlignment.Center:
                    lFormat = TextFormatFlags.HorizontalCenter;
                    break;
            }
            e.DrawText(lFormat);
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            Rectangle lRect = e.Bounds;
            using (SolidBrush lBrush = new SolidBrush(mHeaderBackColor))
            {
                e.Graphics.FillRectangle(lBrush, lRect);
            }

            TextFormatFlags lFormat = TextFormatFlags.Default;
            switch (e.Header.TextAlign)
            {
                case HorizontalAlignment.Right:
                    lFormat = TextFormatFlags.Right;
                    break;
                case HorizontalAlignment.Center:
                    lFormat = TextFormatFlags.HorizontalCenter;
                    break;
            }
            e.DrawText(lFormat);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ListViewItem lItem = this.GetItemAt(e.X, e.Y);
            if (lItem != null)
            {
                // The Tag doubles as a marker: once it is set, later moves over the same item skip
                // the repaint, and an item that already carried a Tag of its own is never
                // repainted here.
                if (lItem.Tag == null)
                {
                    Invalidate(lItem.Bounds);
                    lItem.Tag = "tagged";
                }
            }
        }

    }
}
