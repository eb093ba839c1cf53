using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib
{
    /// <summary>
    /// A column header with a drop-down button listing the column's distinct values. Choosing one
    /// filters the grid's BindingSource to the rows holding it (combined with the filters of the
    /// other columns); "(All)" takes this column's filter away.
    /// </summary>
    public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        #region Members
        private const int kMaxItems = 500;
        private const string kAll = "(All)";
        private const string kBlanks = "(Blanks)";
        private Font mFont;
        private string mFilter = string.Empty;
        #endregion

        #region Constructor
        public DataGridViewAutoFilterColumnHeaderCell()
            : this(null)
        {
        }

        public DataGridViewAutoFilterColumnHeaderCell(Font inFont)
        {
            mFont = inFont;
        }

        public override object Clone()
        {
            DataGridViewAutoFilterColumnHeaderCell lClone = (DataGridViewAutoFilterColumnHeaderCell)base.Clone();
            lClone.mFont = mFont;
            return lClone;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This column's part of the filter (a row filter expression), or empty.
        /// </summary>
        public string ColumnFilter
        {
            get { return mFilter; }
        }

        private BindingSource Source
        {
            get { return DataGridView != null ? DataGridView.DataSource as BindingSource : null; }
        }
        #endregion

        #region Painting
        private Rectangle ButtonBounds(Rectangle inCellBounds)
        {
            int lSide = Math.Min(inCellBounds.Height - 4, 16);
            return new Rectangle(inCellBounds.Right - lSide - 3, inCellBounds.Y + (inCellBounds.Height - lSide) / 2, lSide, lSide);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (mFont != null)
            {
                cellStyle = new DataGridViewCellStyle(cellStyle);
                cellStyle.Font = mFont;
            }
            // Room for the button on the right.
            cellStyle.Padding = new Padding(cellStyle.Padding.Left, cellStyle.Padding.Top, cellStyle.Padding.Right + ButtonBounds(cellBounds).Width + 4, cellStyle.Padding.Bottom);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts);
            if (Source == null || cellBounds.Width < 24)
                return;
            Rectangle lButton = ButtonBounds(cellBounds);
            ControlPaint.DrawComboButton(graphics, lButton, ButtonState.Flat);
            if (!string.IsNullOrEmpty(mFilter))
                graphics.DrawRectangle(Pens.DarkBlue, lButton.X, lButton.Y, lButton.Width - 1, lButton.Height - 1);
        }
        #endregion

        #region Drop-down
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || DataGridView == null || OwningColumn == null || Source == null)
                return;
            Rectangle lCell = DataGridView.GetCellDisplayRectangle(ColumnIndex, -1, false);
            Rectangle lButton = ButtonBounds(new Rectangle(0, 0, lCell.Width, lCell.Height));
            if (!lButton.Contains(e.X, e.Y))
                return;
            ShowDropDown(new Point(lCell.X + lButton.X, lCell.Bottom));
        }

        private void ShowDropDown(Point inLocation)
        {
            BindingSource lSource = Source;
            string lProperty = OwningColumn.DataPropertyName;
            DataView lView = lSource.List as DataView;
            if (lView == null || string.IsNullOrEmpty(lProperty) || !lView.Table.Columns.Contains(lProperty))
                return;
            // A filter cleared from outside takes the columns' parts with it.
            if (string.IsNullOrEmpty(lSource.Filter))
                ClearAllColumnFilters();

            ContextMenuStrip lMenu = new ContextMenuStrip();
            lMenu.Items.Add(kAll).Tag = null;
            foreach (object lValue in DistinctValues(lView.Table, lProperty))
                lMenu.Items.Add(lValue == DBNull.Value ? kBlanks : Convert.ToString(lValue)).Tag = new object[] { lValue };
            lMenu.ItemClicked += delegate (object sender, ToolStripItemClickedEventArgs e)
            {
                object[] lTag = e.ClickedItem.Tag as object[];
                mFilter = lTag == null ? string.Empty : BuildFilter(lProperty, lTag[0]);
                ApplyFilters();
            };
            lMenu.Closed += delegate { lMenu.BeginInvoke(new MethodInvoker(lMenu.Dispose)); };
            lMenu.Show(DataGridView, inLocation);
        }

        /// <summary>
        /// The distinct values of inColumn over all rows of inTable, sorted (blanks first).
        /// </summary>
        private static List<object> DistinctValues(DataTable inTable, string inColumn)
        {
            List<object> lResult = new List<object>();
            HashSet<object> lSeen = new HashSet<object>();
            bool lBlanks = false;
            foreach (DataRow lRow in inTable.Rows)
            {
                if (lRow.RowState == DataRowState.Deleted)
                    continue;
                object lValue = lRow[inColumn];
                if (lValue == DBNull.Value)
                    lBlanks = true;
                else if (lSeen.Add(lValue))
                    lResult.Add(lValue);
                if (lResult.Count >= kMaxItems)
                    break;
            }
            lResult.Sort((a, b) => a is IComparable && a.GetType() == b.GetType()
                ? ((IComparable)a).CompareTo(b)
                : string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture));
            if (lBlanks)
                lResult.Insert(0, DBNull.Value);
            return lResult;
        }

        /// <summary>
        /// A row filter expression matching inValue in inColumn.
        /// </summary>
        public static string BuildFilter(string inColumn, object inValue)
        {
            string lColumn = "[" + inColumn.Replace("\\", "\\\\").Replace("]", "\\]") + "]";
            if (inValue == null || inValue == DBNull.Value)
                return lColumn + " IS NULL";
            if (inValue is string || inValue is char || inValue is Guid)
                return lColumn + " = '" + inValue.ToString().Replace("'", "''") + "'";
            if (inValue is bool)
                return lColumn + " = " + ((bool)inValue ? "true" : "false");
            if (inValue is DateTime)
                return lColumn + " = #" + ((DateTime)inValue).ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture) + "#";
            if (inValue is IConvertible && !(inValue is Enum))
                return lColumn + " = " + Convert.ToString(inValue, CultureInfo.InvariantCulture);
            return "Convert(" + lColumn + ", 'System.String') = '" + Convert.ToString(inValue).Replace("'", "''") + "'";
        }

        private void ClearAllColumnFilters()
        {
            foreach (DataGridViewColumn lCol in DataGridView.Columns)
            {
                DataGridViewAutoFilterColumnHeaderCell lCell = lCol.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
                if (lCell != null)
                    lCell.mFilter = string.Empty;
            }
        }

        /// <summary>
        /// Sets the BindingSource's filter to all the columns' parts together.
        /// </summary>
        private void ApplyFilters()
        {
            List<string> lParts = new List<string>();
            foreach (DataGridViewColumn lCol in DataGridView.Columns)
            {
                DataGridViewAutoFilterColumnHeaderCell lCell = lCol.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
                if (lCell != null && !string.IsNullOrEmpty(lCell.mFilter))
                    lParts.Add("(" + lCell.mFilter + ")");
            }
            Source.Filter = lParts.Count == 0 ? null : string.Join(" AND ", lParts.ToArray());
            DataGridView.InvalidateRow(-1);
        }
        #endregion
    }
}
