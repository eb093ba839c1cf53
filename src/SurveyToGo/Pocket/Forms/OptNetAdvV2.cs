using System;
using System.Drawing;
using System.Windows.Forms;

using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;

namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Advanced network options: call timeout and retries, and how the survey package is fetched
    /// (attachments and subject answers as URLs, blocks asynchronously, server subjects in files).
    /// OK keeps them.
    /// </summary>
    public class OptNetAdvV2 : BaseForm, ISTGForm
    {
        #region Controls
        private CheckBox chkUseDefaultTimeouts;
        private NumericUpDown numTimeout;
        private NumericUpDown numRetries;
        private NumericUpDown numWaitBetweenCalls;
        private CheckBox chkAttachmentsAsURL;
        private CheckBox chkSubjectAnswersAsURL;
        private CheckBox chkBlocksASync;
        private CheckBox chkBreakSubjectsToFiles;
        private Button btnOK;
        private Button btnCancel;
        #endregion

        #region Constructor
        public OptNetAdvV2()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.icoSTG;
            this.FooterVisible = false;
            this.SetSurveyourName();
            LoadSettings();
        }
        #endregion

        #region Settings
        private void LoadSettings()
        {
            chkUseDefaultTimeouts.Checked = GenInfo.UseDefaultTimeouts;
            numTimeout.Value = Math.Min(numTimeout.Maximum, Math.Max(numTimeout.Minimum, GenInfo.Timeout));
            numRetries.Value = Math.Min(numRetries.Maximum, Math.Max(numRetries.Minimum, GenInfo.NumOfRetries));
            numWaitBetweenCalls.Value = Math.Min(numWaitBetweenCalls.Maximum, Math.Max(numWaitBetweenCalls.Minimum, GenInfo.WaitBetweenCalls));
            chkAttachmentsAsURL.Checked = GenInfo.GetAttachmentsAsURL;
            chkSubjectAnswersAsURL.Checked = GenInfo.GetSubjectAnswersAsURL;
            chkBlocksASync.Checked = GenInfo.GetBlocksASync;
            chkBreakSubjectsToFiles.Checked = GenInfo.BreakServerSubjectsToFiles;
            numTimeout.Enabled = !chkUseDefaultTimeouts.Checked;
        }

        private void SaveSettings()
        {
            GenInfo.UseDefaultTimeouts = chkUseDefaultTimeouts.Checked;
            GenInfo.Timeout = (int)numTimeout.Value;
            GenInfo.NumOfRetries = (int)numRetries.Value;
            GenInfo.WaitBetweenCalls = (int)numWaitBetweenCalls.Value;
            GenInfo.GetAttachmentsAsURL = chkAttachmentsAsURL.Checked;
            GenInfo.GetSubjectAnswersAsURL = chkSubjectAnswersAsURL.Checked;
            GenInfo.GetBlocksASync = chkBlocksASync.Checked;
            GenInfo.BreakServerSubjectsToFiles = chkBreakSubjectsToFiles.Checked;
        }

        private void chkUseDefaultTimeouts_CheckedChanged(object sender, EventArgs e)
        {
            numTimeout.Enabled = !chkUseDefaultTimeouts.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            SaveSettings();
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region ISTGForm
        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        public bool ReadyToReLaunch()
        {
            return true;
        }

        public bool AppReLaunched()
        {
            return false;
        }

        public bool IdleTimeReached()
        {
            DialogResult = DialogResult.Cancel;
            return true;
        }

        public bool GoBackReached()
        {
            return false;
        }

        Form ISTGForm.Form
        {
            get { return this; }
        }
        #endregion

        #region Designer
        private void InitializeComponent()
        {
            Font font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.chkUseDefaultTimeouts = new CheckBox();
            this.numTimeout = new NumericUpDown();
            this.numRetries = new NumericUpDown();
            this.numWaitBetweenCalls = new NumericUpDown();
            this.chkAttachmentsAsURL = new CheckBox();
            this.chkSubjectAnswersAsURL = new CheckBox();
            this.chkBlocksASync = new CheckBox();
            this.chkBreakSubjectsToFiles = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();

            int y = 20;
            AddCheck(chkUseDefaultTimeouts, "chkUseDefaultTimeouts", "Use default timeouts", font, ref y);
            this.chkUseDefaultTimeouts.CheckedChanged += new EventHandler(this.chkUseDefaultTimeouts_CheckedChanged);
            AddNumber(numTimeout, "numTimeout", "Timeout (seconds):", 1, 3600, font, ref y);
            AddNumber(numRetries, "numRetries", "Retries:", 0, 100, font, ref y);
            AddNumber(numWaitBetweenCalls, "numWaitBetweenCalls", "Wait between calls (seconds):", 0, 3600, font, ref y);
            AddCheck(chkAttachmentsAsURL, "chkAttachmentsAsURL", "Get attachments as URLs", font, ref y);
            AddCheck(chkSubjectAnswersAsURL, "chkSubjectAnswersAsURL", "Get subject answers as URLs", font, ref y);
            AddCheck(chkBlocksASync, "chkBlocksASync", "Get blocks asynchronously", font, ref y);
            AddCheck(chkBreakSubjectsToFiles, "chkBreakSubjectsToFiles", "Keep server subjects in files", font, ref y);

            this.btnOK.Font = font;
            this.btnOK.Location = new Point(330, y + 10);
            this.btnOK.Size = new Size(100, 30);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Font = font;
            this.btnCancel.Location = new Point(440, y + 10);
            this.btnCancel.Size = new Size(100, 30);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.pBaseForm.Controls.Add(this.btnOK);
            this.pBaseForm.Controls.Add(this.btnCancel);

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(640, 480);
            this.Name = "OptNetAdvV2";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResMgr.AppTitle;
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void AddCheck(CheckBox inCheck, string inName, string inText, Font inFont, ref int ioY)
        {
            inCheck.Font = inFont;
            inCheck.Location = new Point(40, ioY);
            inCheck.Size = new Size(500, 26);
            inCheck.Name = inName;
            inCheck.Text = inText;
            this.pBaseForm.Controls.Add(inCheck);
            ioY += 34;
        }

        private void AddNumber(NumericUpDown inNumber, string inName, string inText, int inMin, int inMax, Font inFont, ref int ioY)
        {
            Label label = new Label();
            label.Font = inFont;
            label.Location = new Point(40, ioY);
            label.Size = new Size(300, 26);
            label.Text = inText;
            inNumber.Font = inFont;
            inNumber.Location = new Point(350, ioY);
            inNumber.Size = new Size(90, 26);
            inNumber.Minimum = inMin;
            inNumber.Maximum = inMax;
            inNumber.Name = inName;
            this.pBaseForm.Controls.Add(label);
            this.pBaseForm.Controls.Add(inNumber);
            ioY += 34;
        }
        #endregion
    }
}
