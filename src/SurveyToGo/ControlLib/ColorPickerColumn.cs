using System;
using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib
{
    /// <summary>
    /// A grid column of Color values: each cell shows a swatch and the colour's name; a click on
    /// an editable cell opens the colour dialog.
    /// </summary>
    public class ColorPickerColumn : DataGridViewColumn
    {
        public ColorPickerColumn()
            : base(new ColorPickerCell())
        {
        }
    }

    public class ColorPickerCell : DataGridViewCell
    {
        #region Members
        private const int kSwatchPadding = 3;
        #endregion

        #region Cell
        public override Type ValueType
        {
            get { return typeof(Color); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            return value is Color ? ((Color)value).Name : string.Empty;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            bool lSelected = (cellState & DataGridViewElementStates.Selected) != 0;
            if ((paintParts & DataGridViewPaintParts.Background) != 0)
            {
                using (SolidBrush lBack = new SolidBrush(lSelected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
                    graphics.FillRectangle(lBack, cellBounds);
            }
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0 || !(value is Color))
                return;

            Color lColor = (Color)value;
            int lSide = Math.Max(4, cellBounds.Height - 2 * kSwatchPadding - 1);
            Rectangle lSwatch = new Rectangle(cellBounds.X + kSwatchPadding, cellBounds.Y + kSwatchPadding, lSide, lSide);
            using (SolidBrush lBrush = new SolidBrush(lColor))
                graphics.FillRectangle(lBrush, lSwatch);
            graphics.DrawRectangle(Pens.Black, lSwatch);

            Rectangle lText = new Rectangle(lSwatch.Right + kSwatchPadding, cellBounds.Y, Math.Max(0, cellBounds.Right - lSwatch.Right - 2 * kSwatchPadding), cellBounds.Height);
            TextRenderer.DrawText(graphics, formattedValue as string ?? lColor.Name, cellStyle.Font, lText,
                lSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
        #endregion

        #region Editing
        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);
            if (DataGridView == null || ReadOnly || e.RowIndex < 0)
                return;
            using (ColorDialog lDlg = new ColorDialog())
            {
                object lValue = GetValue(e.RowIndex);
                if (lValue is Color)
                    lDlg.Color = (Color)lValue;
                if (lDlg.ShowDialog(DataGridView) == DialogResult.OK)
                {
                    SetValue(e.RowIndex, lDlg.Color);
                    DataGridView.InvalidateCell(this);
                }
            }
        }
        #endregion
    }
}
