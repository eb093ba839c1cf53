using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.Pocket.FormsV2
{
    /// <summary>
    /// The small "please wait" window shown over a form while a file is downloaded for it.
    /// One at a time: Show replaces the message of the one already open, Kill closes it.
    /// </summary>
    public class DownloadingForm : Form
    {
        #region Members
        private static DownloadingForm sForm;

        private Label mLabel;
        private ProgressBar mProgress;
        #endregion

        #region Constructor
        private DownloadingForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 90);

            mLabel = new Label { Dock = DockStyle.Top, Height = 50, TextAlign = ContentAlignment.MiddleCenter };
            mProgress = new ProgressBar { Dock = DockStyle.Bottom, Height = 20, Style = ProgressBarStyle.Marquee };
            Controls.Add(mLabel);
            Controls.Add(mProgress);
        }
        #endregion

        #region Public Methods
        public static void Show(Form inOwner, string inMessage)
        {
            if (sForm == null || sForm.IsDisposed)
            {
                sForm = new DownloadingForm();
                sForm.mLabel.Text = inMessage;
                if (inOwner != null)
                {
                    sForm.StartPosition = FormStartPosition.Manual;
                    sForm.Location = new Point(inOwner.Left + (inOwner.Width - sForm.Width) / 2, inOwner.Top + (inOwner.Height - sForm.Height) / 2);
                }
                sForm.Show(inOwner);
            }
            else
            {
                sForm.mLabel.Text = inMessage;
            }
        }

        public static void Kill()
        {
            if (sForm != null)
            {
                if (!sForm.IsDisposed)
                {
                    sForm.Close();
                }
                sForm = null;
            }
        }
        #endregion
    }
}
