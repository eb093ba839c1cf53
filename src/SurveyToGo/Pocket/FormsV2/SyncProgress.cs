using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using SurveyToGo.Resources;

namespace SurveyToGo.Pocket.FormsV2
{
    /// <summary>
    /// Runs a sync with the server (survey package or results) while showing its progress:
    /// the blocks on the upper bar, the file being downloaded on the lower bar.
    /// </summary>
    public class SyncProgress : BaseForm, ISTGForm
    {
        #region Enums
        public enum eSyncType
        {
            Survey,
            Results
        }
        #endregion

        #region Members
        private ProgressBar pbPrimary;
        private ProgressBar pbSecondary;
        private Label lblStatus;
        private eSyncType mSyncType;
        private bool mResult;
        private bool mDone;
        private Progress mProgress;
        #endregion

        #region Progress
        /// <summary>
        /// The progress reports of the sync, handed over to the window's thread.
        /// </summary>
        class Progress : OnServerSyncProgressBase
        {
            SyncProgress mForm;

            public Progress(SyncProgress inForm)
            {
                mForm = inForm;
            }

            public override void ReportPrimary(int inCount, int inTotal)
            {
                mForm.ShowProgress(mForm.pbPrimary, inCount, inTotal, null);
            }

            public override void ReportSecondary(int inPrimaryCount, int inIndex, int inSecondaryCount, string inText)
            {
                mForm.ShowProgress(mForm.pbPrimary, inPrimaryCount, -1, null);
                if (inIndex == 0)
                {
                    mForm.ShowProgress(mForm.pbSecondary, Math.Max(inSecondaryCount, 0), 100, inText);
                }
            }
        }
        #endregion

        #region Constructor
        private SyncProgress(eSyncType inSyncType)
        {
            mSyncType = inSyncType;
            InitializeComponent();
            this.Icon = Properties.Resources.icoSTG;
            this.FooterVisible = false;
            this.ControlBoxVisible = false;
            this.SetSurveyourName();
            mProgress = new Progress(this);
        }
        #endregion

        #region Sync
        /// <summary>
        /// Syncs (inType) over inParent, showing the progress; true when the sync succeeded.
        /// </summary>
        public static bool Sync(ISTGForm inParent, eSyncType inType)
        {
            using (SyncProgress form = new SyncProgress(inType))
            {
                DlgUtil.DoModal(inParent, form, false, false);
                return form.mResult;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Thread worker = new Thread(new ThreadStart(DoSync));
            worker.IsBackground = true;
            worker.Start();
        }

        private void DoSync()
        {
            try
            {
                mResult = (mSyncType == eSyncType.Survey)
                    ? UILogic.Instance.SyncSurveys(false, this, mProgress)
                    : UILogic.Instance.SyncResults(false, this, mProgress);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("SyncProgress::DoSync", ex);
                mResult = false;
            }
            mDone = true;
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    DialogResult = mResult ? DialogResult.OK : DialogResult.Cancel;
                }));
            }
        }

        private void ShowProgress(ProgressBar inBar, int inValue, int inMax, string inText)
        {
            if (!IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(delegate
            {
                if (inMax > 0)
                {
                    inBar.Maximum = inMax;
                }
                inBar.Value = Math.Max(inBar.Minimum, Math.Min(inValue, inBar.Maximum));
                if (inText != null)
                {
                    lblStatus.Text = inText;
                }
            }));
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // the window stays until the sync is over
            e.Cancel = !mDone;
            base.OnClosing(e);
        }
        #endregion

        #region ISTGForm
        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        public bool ReadyToReLaunch()
        {
            return false;
        }

        public bool AppReLaunched()
        {
            return false;
        }

        public bool IdleTimeReached()
        {
            return false;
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
            this.pbPrimary = new ProgressBar();
            this.pbSecondary = new ProgressBar();
            this.lblStatus = new Label();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();

            this.pbPrimary.Location = new Point(40, 60);
            this.pbPrimary.Size = new Size(480, 24);
            this.pbPrimary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pbPrimary.Name = "pbPrimary";

            this.pbSecondary.Location = new Point(40, 100);
            this.pbSecondary.Size = new Size(480, 16);
            this.pbSecondary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pbSecondary.Name = "pbSecondary";

            this.lblStatus.Location = new Point(40, 125);
            this.lblStatus.Size = new Size(480, 40);
            this.lblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblStatus.Name = "lblStatus";

            this.pBaseForm.Controls.Add(this.pbPrimary);
            this.pBaseForm.Controls.Add(this.pbSecondary);
            this.pBaseForm.Controls.Add(this.lblStatus);

            this.ClientSize = new Size(560, 260);
            this.Name = "SyncProgress";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResMgr.AppTitle;
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
