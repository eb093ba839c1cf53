/*
 * Fills a ListView from a DataTable. Bind installs an LVUtilsSorter, clears the items and adds one
 * LVDataItem per row. Each LVDataItem shows the row's first column as its text and the other
 * columns as subitems, and keeps the DataRow so code holding an item can reach its data.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Collections;


namespace SurveyToGo.ControlLib
{
    public static class LVUtils
    {

        #region LVSorting
        public class LVUtilsSorter : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                return -1;
            }

            #endregion
           
        }
        #endregion

        public static void BindAndCreateColumns(ListView ioView, DataTable inTable)
        {
            ioView.Columns.Clear();
            foreach (DataColumn col in inTable.Columns)
            {
            }

        }

        public static void Bind(ListView ioView, DataTable inTable)
        {
            // The sorter is set before the items are added, so it is already installed while they
            // are inserted.
            ioView.ListViewItemSorter = new LVUtilsSorter();
            ioView.Items.Clear();
            foreach (DataRow row in inTable.Rows)
            {
                ioView.Items.Add(new LVDataItem(row));
            }

        }
        public class LVDataItem : ListViewItem
        {
            DataRow mRow;
            /// <summary>
            /// Needs at least one column because inRow[0] is read; DBNull values show as empty
            /// strings.
            /// </summary>
            public LVDataItem(DataRow inRow)
            {
                mRow = inRow;
                this.Text = inRow[0].ToString();
                // Subitems start at column 1 because column 0 is already the item's text.
                for (int i = 1; i < inRow.Table.Columns.Count; i++)
                {
                    this.SubItems.Add(inRow[i].ToString());
                }
            }
            /// <summary>
            /// Returns the DataRow the item was built from, so selection handlers can get back to
            /// the table data.
            /// </summary>
            public DataRow Row
            {
                get{ return mRow;}
            }
        }

    }
}
