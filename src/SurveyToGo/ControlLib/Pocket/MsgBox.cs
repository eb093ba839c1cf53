/*
 * Wraps each DBLMessageBox.Show overload so that the static IsShowing flag reads true while a
 * dialog call is running. Any exception thrown by the dialog is swallowed, and the caller then
 * gets DialogResult.None.
 */
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
	public class MsgBox
	{
        /// <summary>
        /// Set to true just before each dialog call and back to false in the finally block, whether
        /// that call returns or throws.
        /// </summary>
        private static bool sShowing = false;
        public static bool IsShowing { get { return sShowing; } }

		public static System.Windows.Forms.DialogResult Show(IWin32Window inParent, string text)
            {
                sShowing = true;
                // Stays None if DBLMessageBox.Show throws, because the empty catch never assigns
                // it.
                DialogResult diagResult = DialogResult.None;
                try { diagResult = DBLMessageBox.Show(inParent, text); }
                catch { }
                finally { sShowing = false; }

                return diagResult;
            }


            public static System.Windows.Forms.DialogResult Show(IWin32Window inParent, string text, string caption)
            {
                sShowing = true;
                DialogResult diagResult = DialogResult.None;
                try { diagResult = DBLMessageBox.Show(inParent, text, caption); }
                catch { }
                finally { sShowing = false; }

                return diagResult;
            }


            public static System.Windows.Forms.DialogResult Show(IWin32Window inParent, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            {
                sShowing = true;
                DialogResult diagResult = DialogResult.None;
                try { diagResult = DBLMessageBox.Show(inParent, text, caption, buttons, icon, defaultButton); }
                catch { }
                finally { sShowing = false; }

                return diagResult;
            }
	}
}
