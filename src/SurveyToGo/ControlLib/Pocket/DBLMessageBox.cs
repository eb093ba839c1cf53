using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// The message box of the client: shows a modal message over inOwner (or over the active
    /// window when inOwner is null) and returns the button pressed.
    /// </summary>
    public static class DBLMessageBox
    {
        #region Show
        public static DialogResult Show(IWin32Window inOwner, string inText)
        {
            return Show(inOwner, inText, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window inOwner, string inText, string inCaption)
        {
            return Show(inOwner, inText, inCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window inOwner, string inText, string inCaption, MessageBoxButtons inButtons)
        {
            return Show(inOwner, inText, inCaption, inButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window inOwner, string inText, string inCaption, MessageBoxButtons inButtons, MessageBoxIcon inIcon)
        {
            return Show(inOwner, inText, inCaption, inButtons, inIcon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window inOwner, string inText, string inCaption, MessageBoxButtons inButtons, MessageBoxIcon inIcon, MessageBoxDefaultButton inDefaultButton)
        {
            // A disposed or hidden owner cannot parent a dialog: show it unowned then.
            Control lOwnerCtrl = inOwner as Control;
            if (lOwnerCtrl != null && (lOwnerCtrl.IsDisposed || !lOwnerCtrl.IsHandleCreated))
                inOwner = null;
            if (lOwnerCtrl != null && inOwner != null && lOwnerCtrl.InvokeRequired)
            {
                return (DialogResult)lOwnerCtrl.Invoke(new System.Func<DialogResult>(
                    () => Show(inOwner, inText, inCaption, inButtons, inIcon, inDefaultButton)));
            }
            if (inOwner == null)
                return MessageBox.Show(inText ?? string.Empty, inCaption ?? string.Empty, inButtons, inIcon, inDefaultButton);
            return MessageBox.Show(inOwner, inText ?? string.Empty, inCaption ?? string.Empty, inButtons, inIcon, inDefaultButton);
        }
        #endregion
    }
}
