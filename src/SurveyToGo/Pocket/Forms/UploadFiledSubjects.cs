using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Uploads subjects kept in files (DataSet XML of a subject whose upload failed) to the
    /// server, one by one, showing each file's status, server subject ID and error.
    /// </summary>
    public class UploadFiledSubjects : BaseForm, ISTGForm
    {
        #region Controls
        private ListView lvFiles;
        private Button btnUpload;
        private Button btnClose;
        #endregion

        #region Constructor
        private UploadFiledSubjects(string[] inFiles)
        {
            InitializeComponent();
            this.Icon = Properties.Resources.icoSTG;
            this.FooterVisible = false;
            this.SetSurveyourName();
            foreach (string file in inFiles)
            {
                lvFiles.Items.Add(new FailedSubjectListViewItem(file));
            }
        }
        #endregion

        #region Upload
        /// <summary>
        /// Lets the user pick failed-subject files (from the failed subjects folder) and upload
        /// them.
        /// </summary>
        public static void DoUploadFailed(ISTGForm inParent)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Filter = "Subject files (*.xml)|*.xml|All files (*.*)|*.*";
                if (Directory.Exists(GenInfo.FailedSubjectsPath))
                {
                    dialog.InitialDirectory = GenInfo.FailedSubjectsPath;
                }
                if (dialog.ShowDialog(inParent != null ? inParent.Form : null) == DialogResult.OK)
                {
                    using (UploadFiledSubjects form = new UploadFiledSubjects(dialog.FileNames))
                    {
                        DlgUtil.DoModal(inParent, form, true);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads the subject in the item's file; the item shows the outcome.
        /// </summary>
        internal static void UploadItem(FailedSubjectListViewItem inItem)
        {
            try
            {
                DataSet data = new DataSet();
                data.ReadXml(inItem.Item.FilePath, XmlReadMode.ReadSchema);
                int[] subjectIDs;
                SubjectReturnWire[] subjectReturn;
                bool noCredits;
                string error;
                if (UploadMgr.DoUploadDataToServer(data, new int[0], new int[0], UILogic.Instance.Surveyor,
                    out subjectIDs, out subjectReturn, out noCredits, out error))
                {
                    inItem.Update(FailedSubjectInfo.eStatus.Uploaded,
                        (subjectIDs != null && subjectIDs.Length > 0) ? subjectIDs[0] : -1, string.Empty);
                }
                else
                {
                    inItem.Update(FailedSubjectInfo.eStatus.Error, -1, error);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("UploadFiledSubjects::UploadItem", ex);
                inItem.Update(FailedSubjectInfo.eStatus.Error, -1, ex.Message);
            }
            Logger.AddTrace("UploadFiledSubjects: {0}", inItem.Item.ToLine());
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            DlgUtil.ResetIdleTime();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                foreach (FailedSubjectListViewItem item in lvFiles.Items)
                {
                    if (item.Item.Status != FailedSubjectInfo.eStatus.Uploaded)
                    {
                        UploadItem(item);
                        lvFiles.Refresh();
                    }
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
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
            this.lvFiles = new ListView();
            this.btnUpload = new Button();
            this.btnClose = new Button();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();

            this.lvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvFiles.Location = new Point(10, 10);
            this.lvFiles.Size = new Size(600, 330);
            this.lvFiles.View = View.Details;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Columns.Add("File", 260);
            this.lvFiles.Columns.Add("Status", 80);
            this.lvFiles.Columns.Add("Subject ID", 80);
            this.lvFiles.Columns.Add("Details", 170);

            this.btnUpload.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnUpload.Font = font;
            this.btnUpload.Location = new Point(400, 350);
            this.btnUpload.Size = new Size(100, 30);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Text = "Upload";
            this.btnUpload.Click += new EventHandler(this.btnUpload_Click);

            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Font = font;
            this.btnClose.Location = new Point(510, 350);
            this.btnClose.Size = new Size(100, 30);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);

            this.pBaseForm.Controls.Add(this.lvFiles);
            this.pBaseForm.Controls.Add(this.btnUpload);
            this.pBaseForm.Controls.Add(this.btnClose);

            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(640, 480);
            this.Name = "UploadFiledSubjects";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResMgr.AppTitle;
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
