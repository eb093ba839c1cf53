/*
 * Sets the state image of a single TreeView node through the Win32 TVM_SETITEM message, which is
 * what shows or hides that node's checkbox. HideCheckBox fills a TVITEM that changes only the
 * state-image bits, copies it into unmanaged memory, sends it to the tree's window and frees the
 * memory. The node must already belong to a tree, because both its handle and its TreeView's
 * handle are used.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib
{
    public static class OtherUtils
    {
        public struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        public const int TVIF_STATE = 0x8;
        public const int TVIS_STATEIMAGEMASK = 0xF000;
        public const int TV_FIRST = 0x1100;
        /// <summary>
        /// TV_FIRST + 63 is the Unicode TVM_SETITEMW; the text field is never read because the mask
        /// includes only TVIF_STATE.
        /// </summary>
        public const int TVM_SETITEM = TV_FIRST + 63;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        public static void HideCheckBox(TreeNode node, bool inShow)
        {
            TVITEM tvi;
            tvi = new TVITEM();
            tvi.hItem = node.Handle;
            tvi.mask = TVIF_STATE;
            tvi.stateMask = TVIS_STATEIMAGEMASK;
            // The state image index sits in bits 12 to 15, so 0x1000 is index 1, the unchecked
            // box, and 0 removes the image and hides the box.
            tvi.state = inShow ? 0x1000 : 0;
            var ptrTvi = Marshal.AllocHGlobal(Marshal.SizeOf(tvi));
            try
            {
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure.
                Marshal.StructureToPtr(tvi, ptrTvi, false);
                SendMessage(node.TreeView.Handle, TVM_SETITEM, IntPtr.Zero, ptrTvi);
            }
            finally
            {
                // SendMessage returns only after the tree has handled the message, so the memory
                // can be freed here; the finally frees it even if the send throws.
                Marshal.FreeHGlobal(ptrTvi);
            }
        }

    }
}
