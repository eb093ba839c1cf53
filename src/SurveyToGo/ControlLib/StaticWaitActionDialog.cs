/*
 * Runs a caller-supplied handler on a background thread while a borderless modal dialog shows a
 * wait message, then reports whether the handler returned true. Show configures the dialog and
 * blocks in ShowDialog. The Load handler starts the worker thread, and DoAction uses Invoke to
 * return to the UI thread and close the dialog with OK or Cancel. The mClose flag links those
 * close paths with OnClosing, so the dialog stays open until the worker finishes. An exception's
 * message is kept in mErrors and handed back through outError.
 */
namespace SurveyToGo.ControlLib
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Threading;

    public class StaticWaitActionDialog : Form
    {
        public delegate bool DoActionHandler(object inParams);

        /// <summary>
        /// Set only by DoKillGood or DoKillBad on the UI thread. While it is false, OnClosing
        /// cancels every close attempt.
        /// </summary>
        private bool mClose;
        private object mParam;
        private string mErrors;
        private DoActionHandler mHandler;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblMessage;

        public static bool Show(
            IWin32Window inParent,
            DoActionHandler inHandler,
            object inParams,
            string inTitle,
            Color inFore,
            Color inBack,
            out string outError)
        {
            bool result = true;
            outError = string.Empty;

            Cursor.Current = Cursors.WaitCursor;
            using (StaticWaitActionDialog dlg = new StaticWaitActionDialog())
            {
                dlg.mHandler = inHandler;
                dlg.mParam = inParams;
                dlg.BackColor = inBack;
                dlg.lblMessage.ForeColor = inFore;

                if (!string.IsNullOrEmpty(inTitle))
                {
                    dlg.lblMessage.Text = inTitle;
                }

                // Returns only after the worker sets DialogResult. Both a false handler result and
                // a thrown exception give false here.
                result = dlg.ShowDialog(inParent) == System.Windows.Forms.DialogResult.OK;
                Cursor.Current = Cursors.Default;

                outError = dlg.Error;
            }
            return result;
        }

        public StaticWaitActionDialog()
        {
            InitializeComponent();
        }
       
        public string Error
        {
            get
            {
                return this.mErrors;
            }
        }

        private void DoKillGood(object sender, EventArgs args)
        {
            this.mClose = true;
            this.DialogResult = DialogResult.OK;
        }

        private void DoKillBad(object sender, EventArgs args)
        {
            this.mClose = true;
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            var rc = this.ClientRectangle;
            rc.Inflate(-3, -3);
            e.Graphics.DrawRectangle(Pens.Black, rc);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Assigned after the base call, so it replaces whatever Closing event handlers chose.
            e.Cancel = !mClose;
        }

        private void StaticWaitActionDialog_Load(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            Thread t = new Thread(DoAction);
            t.Start();
        }

        private void DoAction()
        {
            bool result = false;

            try
            {
                // If the handler throws, result stays false, so the dialog closes through
                // DoKillBad with the message in mErrors.
                result = this.mHandler(this.mParam);
            }
            catch (Exception err)
            {
                this.mErrors = err.Message;
            }

            if (result)
            {
                // Invoke runs DoKillGood on the UI thread that owns the form.
                this.Invoke(new EventHandler(DoKillGood), new object[] { this, EventArgs.Empty });
            }
            else
            {
                this.Invoke(new EventHandler(DoKillBad), new object[] { this, EventArgs.Empty });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(115, 20);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Please wait...";
            // 
            // StaticWaitActionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 76);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StaticWaitActionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AttachDownloadProgress";
            this.Load += new System.EventHandler(this.StaticWaitActionDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
