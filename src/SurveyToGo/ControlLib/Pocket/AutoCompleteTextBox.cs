/*
 * Filters a list of items into a companion ListBox as the user types. Items come either from a
 * fixed array or from a callback, and the callback is queried again whenever the typed text no
 * longer extends the text of the last query. BuildList clears the ListBox and refills it with the
 * matches, and a CheckedListBox keeps any entries that were checked before. Init, reached through
 * SetHandlerAndListBox or SetItemsAndListBox, stores the ListBox that BuildList, CheckedCount and
 * the selection relay use. SetSelected finds an item by numeric or text ID, writes its text, and
 * selects it in the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    public class AutoCompleteTextBox : SurveyToGo.ControlLib.TouchTextBox.TouchTextBox
    {
        /// <summary>
        /// Carries the ListBox's selected entry, or null when nothing is selected or the selection
        /// is not an AutoCompleListItem, such as the partial-list prompt string.
        /// </summary>
        public class AutoCompleteEventArgs : EventArgs
        {
            private AutoCompleListItem mItem;

            public AutoCompleteEventArgs(AutoCompleListItem inItem)
            {
                mItem = inItem;
            }

            public AutoCompleListItem Item { get { return mItem; } }
        }

        public delegate void IndexChangedHandler(Object sender, AutoCompleteEventArgs inArgs);
        /// <summary>
        /// Receives the text to match, which is "*" when the typed text is shorter than
        /// PartialCount, plus the partial flag, and returns the candidate items with their count in
        /// outItemCount.
        /// </summary>
        public delegate AutoCompleListItem[] GetItemsHandler(Object inSender, string inText, bool inPartial, out int outItemCount);


        private ListBox mBox;
        private AutoCompleListItem[] mItems;
        private int mItemCount;
        /// <summary>
        /// When the typed text is shorter than this length, BuildList searches with "*" instead of
        /// the text. PartialList reports whether it is nonzero, and setting PartialList to true
        /// stores 1.
        /// </summary>
        private int mPartialCount = 0;
        /// <summary>
        /// Text of the last callback query. With "ab" queried, typing "abc" reuses the same
        /// results, while backspacing to "a" queries again.
        /// </summary>
        private string mCurrText;
        

        // handler
        private GetItemsHandler mGetItems;

        /// <summary>
        /// Prompt string appended to the list in partial mode. Its index is kept in
        /// mPartialItemIdx, which is -1 when no prompt was added.
        /// </summary>
        private string mPartialListText = String.Empty;
        private int mPartialItemIdx = -1;

        private int mFilterAfter = 1;

        /// <summary>
        /// Exposed through UpdatingItems. It is true while BuildList clears and refills the
        /// ListBox, which can raise SelectedIndexChanged.
        /// </summary>
        private bool mUpdatingItems = false;
        private bool mSearchModeStartsWith = false;

        public AutoCompleListItem[] Items { get { return mItems; } }

        public bool UpdatingItems { get { return mUpdatingItems; } }
        
        /// <summary>
        /// Detaches the selection handler so the ListBox no longer calls back into this disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (mBox != null)
                mBox.SelectedIndexChanged -= mBox_SelectedIndexChanged;

            mBox = null;
            mItems = null;

            mPartialListText = null;
            mCurrText = null;

            mGetItems = null;
        }

        #region Event handlers for the compatibility managed control
       
        public event IndexChangedHandler IndexChanged;
        #endregion

        public AutoCompleteTextBox(bool inTouchEnabled)
            : base(inTouchEnabled)
        {
        }


        public int PartialCount 
        { 
            get { return mPartialCount; }
            set { mPartialCount = value; }
        }


        public int PartialListItemIndex { get { return mPartialItemIdx; } }

        public void SetHandlerAndListBox(GetItemsHandler inHandler, ListBox inBox, bool inFixListBox)
        {
            Init(null, inHandler, inBox, inFixListBox, null);
        }

        public void SetItemsAndListBox(AutoCompleListItem[] inItems, ListBox inBox, bool inFixListBox)
        {
            Init(inItems, null, inBox, inFixListBox, null);
        }

        public void SetItemsAndListBox(AutoCompleListItem[] inItems, ListBox inBox, bool inFixListBox, List<AutoCompleListItem> inCheckedItems)
        {
            Init(inItems, null, inBox, inFixListBox, inCheckedItems);
        }

        /// <summary>
        /// Unsubscribes from any previous ListBox first, so repeated calls neither leave a handler
        /// on the old box nor attach twice. Resetting mCurrText makes BuildList query the callback
        /// again.
        /// </summary>
        private void Init(AutoCompleListItem[] inItems, GetItemsHandler inHandler, ListBox inBox, bool inFixListBox, List<AutoCompleListItem> inCheckedItems)
        {
            if (mBox != null)
                mBox.SelectedIndexChanged -= mBox_SelectedIndexChanged;

            mBox = inBox;
            
            if (inFixListBox)
                FixListBox(inBox);
            
            mBox.SelectedIndexChanged += mBox_SelectedIndexChanged;

            mItems = inItems;
            mGetItems = inHandler;
            mCurrText = null;

            // With a callback, the count comes from its out parameter on the first query instead.
            if (mItems != null)
                mItemCount = mItems.Length;

            BuildList(inCheckedItems);
        }
        
        public bool SearchModeStartsWith
        {
            get { return mSearchModeStartsWith; }
            set { mSearchModeStartsWith = value; }
        }
        
        public int FilterAfter
        {
            get { return mFilterAfter; }
            // Clamped to at least 1, so a value of 0 or -5 is stored as 1.
            set { mFilterAfter = value > 1 ? value : 1; }
        }


        public int CheckedCount
        {
            // Checked entries for a CheckedListBox, otherwise the selected entries. It needs Init
            // to have set mBox.
            get { return mBox is CheckedListBox ? ((CheckedListBox)mBox).CheckedIndices.Count : mBox.SelectedItems.Count; }
        }


        public bool PartialList
        {
            get { return mPartialCount != 0; }
            set { mPartialCount = value ? 1 : 0; }
        }

        public string PartialListText 
        {
            get { return mPartialListText; }
            set { mPartialListText = value; }
        }


        private void FixListBox(ListBox inBox)
        {
            
        }

        void mBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IndexChanged != null)
            {
                AutoCompleteEventArgs args = null;
                
                if (mBox.SelectedItem != null && mBox.SelectedItem is AutoCompleListItem)
                    args = new AutoCompleteEventArgs((AutoCompleListItem)mBox.SelectedItem);
                else
                    args = new AutoCompleteEventArgs(null);
                
                IndexChanged.Invoke(this, args);
            }
        }

        /// <summary>
        /// For a CheckedListBox the current checks are collected before rebuilding, because
        /// clearing the items drops their check state.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
           
            if (mBox is CheckedListBox)
            {
                List<AutoCompleListItem> existing = new List<AutoCompleListItem>(((CheckedListBox)mBox).CheckedItems.Count);
                
                foreach (object item in ((CheckedListBox)mBox).CheckedItems)
                    if (item is AutoCompleListItem)
                        existing.Add((AutoCompleListItem)item);

                BuildList(existing);
            }
            else
                BuildList(null);
        }


        private void BuildList(List<AutoCompleListItem>inExistingItems)
        {
            mUpdatingItems = true;

            string compText = this.Text;
            // With PartialCount 3 and text "ab", the search text becomes "*" and isPartial is
            // true.
            bool wildSearch = compText == null || compText.Length < mPartialCount;
            bool isPartial = false;

            mPartialItemIdx = -1;

            Dictionary<string, AutoCompleListItem> extras = null; 

            if (wildSearch)
            {
                compText = "*";
                isPartial = true;
            }
            
            // The callback runs on the first build, or when compText does not start with the
            // previous query text. Since "abc" does not start with "*", leaving wildcard mode
            // always queries again.
            if (mGetItems != null) 
                if (String.IsNullOrEmpty(mCurrText) || !compText.StartsWith(mCurrText))
                {
                    mCurrText = compText;
                    mItems = mGetItems(this, compText, isPartial, out mItemCount);
                }

            // CLEAR CONTENT
            if (mBox != null)
            {
                // Keyed by TextID, so checked items sharing a TextID collapse to the last one.
                if (inExistingItems != null && mBox is CheckedListBox)
                {
                    extras = new Dictionary<string, AutoCompleListItem>(inExistingItems.Count);

                    foreach (AutoCompleListItem item in inExistingItems)
                        extras[item.TextID] = item;
                }


                // Hidden during the rebuild and shown again at the end.
                mBox.Visible = false;

                mBox.Items.Clear();
                mBox.SelectedIndex = -1;
            }

            // ADD MATCHES TO LIST
            // We set final string to lower for it is the default comparison string
            if (mItems != null)
            {
                string compTextNoCase = compText.ToLower();
                foreach (AutoCompleListItem item in mItems)
                {
                    // An item passes when the filter applies (PartialList off, or the text is at
                    // least FilterAfter long) and its text equals the search text ignoring case or
                    // contains it (starts with it in SearchModeStartsWith). Items whose text
                    // starts with "*" always pass. For example, "Ap" matches "Grape" in contains
                    // mode but not in starts-with mode. In wildcard mode the search text is a
                    // literal "*", so only items containing "*" match.
                    if ((!this.PartialList || mFilterAfter <= compTextNoCase.Length)
                        && (string.Equals(item.Text, compTextNoCase, StringComparison.InvariantCultureIgnoreCase)
                        || (SearchModeStartsWith ? item.Text.ToLower().StartsWith(compTextNoCase) : item.Text.ToLower().Contains(compTextNoCase))) 
                        || item.Text.StartsWith("*"))
                    {
                        mBox.Items.Add(item);

                        // A matched item that was checked is checked again and removed from
                        // extras. Afterwards extras holds only the checked items the new filter
                        // excluded.
                        if (extras != null)
                            if (extras.Remove(item.TextID))
                                ((CheckedListBox)mBox).SetItemChecked(mBox.Items.Count - 1, true);
                    }
                }

                if (isPartial && mPartialListText != String.Empty)
                    mPartialItemIdx = mBox.Items.Add(mPartialListText);

                // Checked items the filter excluded are added back and checked, so typing never
                // drops a checked choice.
                if (extras != null)
                {
                    int extraIdx = 0;

                    // When there are real entries beyond the prompt, each leftover item, in
                    // dictionary order, is compared with the entry at extraIdx. If it sorts
                    // earlier it is inserted there and extraIdx advances; otherwise it is
                    // appended. For example, list [B, D] with leftovers A then C becomes [A, B, D,
                    // C].
                    if (mBox.Items.Count > (isPartial ? 1 : 0))
                    {
                        foreach (AutoCompleListItem item in extras.Values)
                        {
                            // Compares against item extraIdx, a slot that only advances on inserts. If
                            // the partial prompt string sits at extraIdx, the cast throws.
                            if (item.Text.CompareTo(((AutoCompleListItem)mBox.Items[extraIdx]).Text) < 0)
                            {
                                mBox.Items.Insert(extraIdx, item);
                                ((CheckedListBox)mBox).SetItemChecked(extraIdx++, true);
                            }
                            else
                            {
                                mBox.Items.Add(item);
                                ((CheckedListBox)mBox).SetItemChecked(mBox.Items.Count - 1, true);
                            }

                        }
                    }
                    else
                    {
                        // With no matched entries, the leftover checked items are simply appended
                        // and checked.
                        foreach (AutoCompleListItem item in extras.Values)
                        {
                            mBox.Items.Add(item);
                            ((CheckedListBox)mBox).SetItemChecked(mBox.Items.Count - 1, true);
                        }
                    }


                }
            }

            if (mBox != null)
            {
                mBox.Visible = true;
            }

            mUpdatingItems = false;
        }


        /// <summary>
        /// Case-insensitive prefix test that returns false when the full string is shorter.
        /// ("Apple", "ap") returns true.
        /// </summary>
        static bool CUStartWith(string inFullString, string inPartialString)
        {
            if (inFullString.Length < inPartialString.Length)
                return false;

            return String.Compare(inFullString, 0, inPartialString, 0, inPartialString.Length, true) == 0;
        }
 

        /// <summary>
        /// Writing Text raises TextChanged when the value differs, which refilters the list to that
        /// item's text. The item is then located in the filtered list: a single entry is selected
        /// at index 0 without checking its ID, otherwise the list is scanned for the IntID. If no
        /// selection is made, later items with the same IntID are tried. Exceptions, for example
        /// when mItems is null, are swallowed and leave optionFound false.
        /// </summary>
        public void SetSelected(int inLastAnswerCode)
        {
            bool optionFound = false;

            try
            {

                foreach (AutoCompleListItem item in mItems)
                {
                    if (item.IntID == inLastAnswerCode)
                    {
                        this.Text = item.Text;

                        if (mBox.Items.Count > 0)
                        {
                            if (mBox.Items.Count == 1)
                            {
                                optionFound = true;
                                mBox.SelectedIndex = 0;
                            }
                            else
                            {
                                for (int i = 0; i < mBox.Items.Count; i++)
                                {
                                    if (mBox.Items[i] is AutoCompleListItem && ((AutoCompleListItem)mBox.Items[i]).IntID == inLastAnswerCode)
                                    {
                                        optionFound = true;
                                        mBox.SelectedIndex = i;
                                        break;
                                    }
                                }
                            }
                        }

                        if (optionFound)
                            break;
                    }
                }
            }
            catch
            {
            }

            // Clearing the text also rebuilds the list through OnTextChanged.
            if (!optionFound)
            {
                this.Text = string.Empty;
            }
        }

        /// <summary>
        /// Matches TextID case-insensitively and also accepts a plain string entry equal to the
        /// code. A null or empty code, or no match, clears the text.
        /// </summary>
        public void SetSelected(string inLastAnswerCode)
        {
            bool optionFound = false;

            try
            {
                if (!string.IsNullOrEmpty(inLastAnswerCode))
                {
                    foreach (AutoCompleListItem item in mItems)
                    {
                        if (String.Compare (item.TextID, inLastAnswerCode, true) == 0)
                        {
                            if (this.Text != item.Text)
                            {
                                this.Text = item.Text;
                            }
                            else
                            {
                                this.Text = item.Text;
                            }

                            if (mBox.Items.Count > 0)
                            {
                                if (mBox.Items.Count == 1)
                                {
                                    optionFound = true;
                                    mBox.SelectedIndex = 0;
                                }
                                else
                                {
                                    for (int i = 0; i < mBox.Items.Count; i++)
                                    {
                                        if (mBox.Items[i] is AutoCompleListItem && String.Compare(((AutoCompleListItem)mBox.Items[i]).TextID, inLastAnswerCode, true) == 0)
                                        {
                                            optionFound = true;
                                            mBox.SelectedIndex = i;
                                            break;
                                        }
                                        else
                                        {
                                            if (mBox.Items[i] is string && String.Compare((string)mBox.Items[i], inLastAnswerCode, true) == 0)
                                            {
                                                optionFound = true;
                                                mBox.SelectedIndex = i;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (optionFound)
                                break;
                        }
                    }
                }

            }
            catch
            {
            }

            if (!optionFound)
            {
                this.Text = string.Empty;
            }
        }
    }
}
