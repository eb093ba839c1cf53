using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// Rank-order list: checking an item gives it the next rank, unchecking it removes its rank
    /// and closes the gap. Tags gives the IDs in rank order; OrderChange is raised on each change.
    /// </summary>
    public class ListViewRating : UserControl
    {
        #region Members
        private ListView mListView;
        private List<ListViewItem> mRanked = new List<ListViewItem>();
        private bool mRightAlign = false;
        private bool mUpdating = false;
        #endregion

        public event EventHandler OrderChange;

        #region Item data
        private class ItemData
        {
            public int mID;
            public bool mNotSelectable;
        }
        #endregion

        #region Constructor
        public ListViewRating()
        {
            mListView = new ListView();
            mListView.View = View.Details;
            mListView.CheckBoxes = true;
            mListView.FullRowSelect = true;
            mListView.HeaderStyle = ColumnHeaderStyle.None;
            mListView.MultiSelect = false;
            mListView.Dock = DockStyle.Fill;
            mListView.Columns.Add(string.Empty, 40);
            mListView.Columns.Add(string.Empty, 200);
            mListView.ItemCheck += ListView_ItemCheck;
            mListView.Resize += delegate { FitColumns(); };
            Controls.Add(mListView);
        }
        #endregion

        #region Properties
        public ListView ListView
        {
            get { return mListView; }
        }

        public bool RightAlign
        {
            get { return mRightAlign; }
            set
            {
                mRightAlign = value;
                mListView.RightToLeft = value ? RightToLeft.Yes : RightToLeft.No;
                mListView.RightToLeftLayout = value;
            }
        }

        /// <summary>
        /// The IDs of the ranked items, first rank first.
        /// </summary>
        public int[] Tags
        {
            get
            {
                int[] lResult = new int[mRanked.Count];
                for (int i = 0; i < mRanked.Count; i++)
                    lResult[i] = ((ItemData)mRanked[i].Tag).mID;
                return lResult;
            }
        }
        #endregion

        #region Items
        /// <summary>
        /// Adds an unranked item.
        /// </summary>
        public void AddItem(string inText, int inID, bool inNotSelectable)
        {
            ListViewItem lItem = CreateItem(inText, inID, inNotSelectable);
            mUpdating = true;
            mListView.Items.Add(lItem);
            mUpdating = false;
        }

        /// <summary>
        /// Adds an item already ranked, after the ranked ones (restoring a saved order).
        /// </summary>
        public void AddItemChecked(string inText, int inID, bool inNotSelectable)
        {
            ListViewItem lItem = CreateItem(inText, inID, inNotSelectable);
            mUpdating = true;
            mListView.Items.Insert(mRanked.Count, lItem);
            lItem.Checked = true;
            mRanked.Add(lItem);
            mUpdating = false;
            RefreshRanks();
        }

        /// <summary>
        /// Removes every rank.
        /// </summary>
        public void ClearChecked()
        {
            mUpdating = true;
            foreach (ListViewItem lItem in mRanked)
                lItem.Checked = false;
            mRanked.Clear();
            mUpdating = false;
            RefreshRanks();
            OnOrderChange();
        }

        private ListViewItem CreateItem(string inText, int inID, bool inNotSelectable)
        {
            ListViewItem lItem = new ListViewItem(string.Empty);
            lItem.SubItems.Add(inText);
            lItem.Tag = new ItemData { mID = inID, mNotSelectable = inNotSelectable };
            if (inNotSelectable)
                lItem.ForeColor = SystemColors.GrayText;
            return lItem;
        }

        private void ListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mUpdating)
                return;
            ListViewItem lItem = mListView.Items[e.Index];
            if (((ItemData)lItem.Tag).mNotSelectable)
            {
                e.NewValue = e.CurrentValue;
                return;
            }
            if (e.NewValue == CheckState.Checked && !mRanked.Contains(lItem))
                mRanked.Add(lItem);
            else if (e.NewValue != CheckState.Checked)
                mRanked.Remove(lItem);
            else
                return;
            BeginInvokeReorder();
            OnOrderChange();
        }

        /// <summary>
        /// The list cannot be reordered inside its own ItemCheck: do it right after.
        /// </summary>
        private void BeginInvokeReorder()
        {
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(Reorder));
            else
                Reorder();
        }

        private void Reorder()
        {
            mUpdating = true;
            mListView.BeginUpdate();
            for (int i = 0; i < mRanked.Count; i++)
            {
                ListViewItem lItem = mRanked[i];
                if (lItem.Index != i)
                {
                    mListView.Items.Remove(lItem);
                    mListView.Items.Insert(i, lItem);
                    lItem.Checked = true;
                }
            }
            mListView.EndUpdate();
            mUpdating = false;
            RefreshRanks();
        }

        private void RefreshRanks()
        {
            foreach (ListViewItem lItem in mListView.Items)
            {
                int lRank = mRanked.IndexOf(lItem);
                lItem.Text = lRank >= 0 ? (lRank + 1).ToString() : string.Empty;
            }
        }

        private void FitColumns()
        {
            if (mListView.Columns.Count == 2)
                mListView.Columns[1].Width = Math.Max(20, mListView.ClientSize.Width - mListView.Columns[0].Width);
        }

        protected virtual void OnOrderChange()
        {
            if (OrderChange != null)
                OrderChange(this, EventArgs.Empty);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            mListView.Font = Font;
        }
        #endregion
    }
}
