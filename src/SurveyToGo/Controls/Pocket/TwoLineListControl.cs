using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.Controls.Pocket
{
    /// <summary>
    /// An owner drawn list whose items show an icon and a text of up to two lines.
    /// </summary>
    public class TwoLineListControl : Control
    {
        #region ListItem

        /// <summary>
        /// One entry of the list: its text and the index of its icon in the list's ImageList.
        /// </summary>
        public class ListItem
        {
            private string mText = string.Empty;
            private int mImageIndex = -1;
            private object mTag;

            public string Text
            {
                get { return mText; }
                set { mText = value ?? string.Empty; }
            }

            public int ImageIndex
            {
                get { return mImageIndex; }
                set { mImageIndex = value; }
            }

            public object Tag
            {
                get { return mTag; }
                set { mTag = value; }
            }

            public override string ToString()
            {
                return mText;
            }
        }

        #endregion

        #region Members

        private const int kItemPadding = 3;

        private List<ListItem> mItems = new List<ListItem>();
        private ImageList mImageList;
        private int mSelectedIndex = -1;
        private int mTopIndex;
        private Color mItemBGColor = Color.White;
        private Color mItemTextColor = Color.Black;
        private Color mSelectedItemBGColor = Color.Blue;
        private Color mSelectedItemTextColor = Color.White;
        private ContextMenu mItemContextMenu;
        private ContextMenu mRegularContextMenu;

        #endregion

        public event EventHandler SelectedIndexChanged;

        public TwoLineListControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        #region Properties

        public List<ListItem> Items
        {
            get { return mItems; }
        }

        public ImageList ImageList
        {
            get { return mImageList; }
            set { mImageList = value; Invalidate(); }
        }

        public Color ItemBGColor
        {
            get { return mItemBGColor; }
            set { mItemBGColor = value; Invalidate(); }
        }

        public Color ItemTextColor
        {
            get { return mItemTextColor; }
            set { mItemTextColor = value; Invalidate(); }
        }

        public Color SelectedItemBGColor
        {
            get { return mSelectedItemBGColor; }
            set { mSelectedItemBGColor = value; Invalidate(); }
        }

        public Color SelectedItemTextColor
        {
            get { return mSelectedItemTextColor; }
            set { mSelectedItemTextColor = value; Invalidate(); }
        }

        /// <summary>
        /// The menu shown on a right click over an item.
        /// </summary>
        public ContextMenu ItemContextMenu
        {
            get { return mItemContextMenu; }
            set { mItemContextMenu = value; }
        }

        /// <summary>
        /// The menu shown on a right click over the empty part of the list.
        /// </summary>
        public ContextMenu RegularContextMenu
        {
            get { return mRegularContextMenu; }
            set { mRegularContextMenu = value; }
        }

        public int SelectedIndex
        {
            get { return mSelectedIndex; }
            set
            {
                int newIndex = (value >= 0 && value < mItems.Count) ? value : -1;
                if (newIndex != mSelectedIndex)
                {
                    mSelectedIndex = newIndex;
                    EnsureVisible(mSelectedIndex);
                    Invalidate();
                    if (SelectedIndexChanged != null)
                    {
                        SelectedIndexChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ListItem SelectedItem
        {
            get { return (mSelectedIndex >= 0 && mSelectedIndex < mItems.Count) ? mItems[mSelectedIndex] : null; }
            set { SelectedIndex = (value == null) ? -1 : mItems.IndexOf(value); }
        }

        /// <summary>
        /// Room for two lines of text and the icon.
        /// </summary>
        public int ItemHeight
        {
            get
            {
                int imageHeight = (mImageList != null) ? mImageList.ImageSize.Height : 0;
                return Math.Max(Font.Height * 2, imageHeight) + kItemPadding * 2;
            }
        }

        #endregion

        #region Methods

        public void AddItem(ListItem inItem)
        {
            mItems.Add(inItem);
            Invalidate();
        }

        public void Clear()
        {
            mItems.Clear();
            mSelectedIndex = -1;
            mTopIndex = 0;
            Invalidate();
        }

        private int VisibleCount
        {
            get { return Math.Max(1, ClientSize.Height / ItemHeight); }
        }

        private void EnsureVisible(int inIndex)
        {
            if (inIndex < 0)
                return;
            if (inIndex < mTopIndex)
                mTopIndex = inIndex;
            else if (inIndex >= mTopIndex + VisibleCount)
                mTopIndex = inIndex - VisibleCount + 1;
        }

        private int IndexAt(Point inPoint)
        {
            int index = mTopIndex + inPoint.Y / ItemHeight;
            return (index >= 0 && index < mItems.Count) ? index : -1;
        }

        #endregion

        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(mItemBGColor);
            int itemHeight = ItemHeight;
            bool rtl = RightToLeft == RightToLeft.Yes;
            for (int i = mTopIndex, y = 0; i < mItems.Count && y < ClientSize.Height; i++, y += itemHeight)
            {
                ListItem item = mItems[i];
                bool selected = i == mSelectedIndex;
                Rectangle itemRect = new Rectangle(0, y, ClientSize.Width, itemHeight);
                using (SolidBrush bg = new SolidBrush(selected ? mSelectedItemBGColor : mItemBGColor))
                {
                    g.FillRectangle(bg, itemRect);
                }

                int textLeft = kItemPadding;
                int textWidth = ClientSize.Width - kItemPadding * 2;
                if (mImageList != null && item.ImageIndex >= 0 && item.ImageIndex < mImageList.Images.Count)
                {
                    Size imgSize = mImageList.ImageSize;
                    int imgX = rtl ? ClientSize.Width - kItemPadding - imgSize.Width : kItemPadding;
                    g.DrawImage(mImageList.Images[item.ImageIndex], imgX, y + (itemHeight - imgSize.Height) / 2, imgSize.Width, imgSize.Height);
                    textWidth -= imgSize.Width + kItemPadding;
                    if (!rtl)
                        textLeft += imgSize.Width + kItemPadding;
                }

                Rectangle textRect = new Rectangle(textLeft, y + kItemPadding, Math.Max(0, textWidth), itemHeight - kItemPadding * 2);
                TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                if (rtl)
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                TextRenderer.DrawText(g, item.Text, Font, textRect, selected ? mSelectedItemTextColor : mItemTextColor, flags);

                using (Pen sep = new Pen(Color.LightGray))
                {
                    g.DrawLine(sep, 0, y + itemHeight - 1, ClientSize.Width, y + itemHeight - 1);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int index = IndexAt(e.Location);
            if (index >= 0)
                SelectedIndex = index;

            if (e.Button == MouseButtons.Right)
            {
                ContextMenu menu = (index >= 0) ? mItemContextMenu : mRegularContextMenu;
                if (menu != null)
                    menu.Show(this, e.Location);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int maxTop = Math.Max(0, mItems.Count - VisibleCount);
            mTopIndex = Math.Max(0, Math.Min(maxTop, mTopIndex - Math.Sign(e.Delta)));
            Invalidate();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Down && mSelectedIndex < mItems.Count - 1)
                SelectedIndex = mSelectedIndex + 1;
            else if (e.KeyCode == Keys.Up && mSelectedIndex > 0)
                SelectedIndex = mSelectedIndex - 1;
        }

        #endregion
    }
}
