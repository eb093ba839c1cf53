/*
 * Shows an About screen with the app version, device ID and a further ID in one label, plus a
 * logo, a back button and a button that sends logs. One instance is cached and reused: Form()
 * builds it on the first call and on later calls only reruns Init so the label text is refreshed.
 * The ISTGForm hooks answer relaunch and idle events by setting DialogResult to Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.Storing;
using SurveyToGo.Pocket.ControlsV2;

using SurveyToGo;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Pocket.Properties;
using SurveyToGo.Resources;

namespace SurveyToGo.Pocket.Forms
{
    public class AboutFormV2 : BaseForm, ISTGForm
    {
        private Label label1;
        private PictureBox pictureBoxLogo;
        private LorbenixButton btnBack;
        private LorbenixButton btnSendLogs;
        private Panel pAbout;

        /// <summary>
        /// Fallback version shown when reading GenInfo.AppVersion throws before any version was
        /// read.
        /// </summary>
        public const string kVersion = "0.0.0.0";

        
        public bool GoBackReached()
        {
            return false;
        }

        static AboutFormV2 sThis;
        /// <summary>
        /// The constructor already calls Init, so Init runs only on the reuse branch, not twice on
        /// first creation.
        /// </summary>
        public static AboutFormV2 Form()
        {
            if (sThis == null)
            {
                sThis = new AboutFormV2();
            }
            else
            {
                sThis.Init();
            }

            return sThis;
        }

        protected AboutFormV2()
        {

            InitializeComponent();
            bool isUsingCustomizedImage;

            pictureBoxLogo.Image = ClientCustomizations.Instance.GetMainLogoImage(out isUsingCustomizedImage);
            // The picture box is hidden whenever a customized image is returned.
            pictureBoxLogo.Visible = !isUsingCustomizedImage;
            this.Icon = Pocket.Properties.Resources.icoSTG;
            pHeader.SetWelcomeMessage(Resources.ResMgr.GetString(eHeaderStrings.HeaderAbout));
            pHeader.SetUserName("");
            // Must come after InitializeComponent, which sets FooterVisible to true.
            this.FooterVisible = false;
            Init();
        }

        protected void Init()
        {
            // Starts empty so the catch can tell whether the version was read before the failure.
            string strAppVersion = string.Empty;
            string sId = string.Empty;
            try
            {
                strAppVersion = GenInfo.AppVersion;
                sId = GenInfo.DeviceIDNew.ToString();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // If only the device ID lookup throws, the read version is kept and the ID stays
                // empty.
                if (string.IsNullOrEmpty(strAppVersion))
                    strAppVersion = kVersion;
            }
            // Outside the try, so exceptions from these GenInfo reads propagate; an SID of -1 is
            // shown as "N/A".
            label1.Text = Resources.ResMgr.GetAboutText(strAppVersion, sId, (GenInfo.IsStartWhite || GenInfo.NoSTGBrand), (GenInfo.SID == -1) ? "N/A" : GenInfo.SID.ToString());            
            this.InitCert();
        }

        protected void InitCert()
        {
        }


        //- Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutFormV2));
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.pAbout = new System.Windows.Forms.Panel();
            this.btnBack = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnSendLogs = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.pAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnSendLogs);
            this.pBaseForm.Controls.Add(this.btnBack);
            this.pBaseForm.Controls.Add(this.pAbout);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            // 
            // pAbout
            // 
            resources.ApplyResources(this.pAbout, "pAbout");
            this.pAbout.Controls.Add(this.pictureBoxLogo);
            this.pAbout.Controls.Add(this.label1);
            this.pAbout.Name = "pAbout";
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(9)))), ((int)(((byte)(14)))));
            this.btnBack.Checked = false;
            this.btnBack.CornerRadius = 15;
            this.btnBack.ForeColor = System.Drawing.Color.White;
            this.btnBack.Name = "btnBack";
            this.btnBack.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnSendLogs
            // 
            resources.ApplyResources(this.btnSendLogs, "btnSendLogs");
            this.btnSendLogs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(9)))), ((int)(((byte)(14)))));
            this.btnSendLogs.Checked = false;
            this.btnSendLogs.CornerRadius = 15;
            this.btnSendLogs.ForeColor = System.Drawing.Color.White;
            this.btnSendLogs.Name = "btnSendLogs";
            this.btnSendLogs.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnSendLogs.Click += new System.EventHandler(this.btnSendLogs_Click_1);
            // 
            // $this
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "AboutFormV2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.pAbout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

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
            // Cancels the dialog and returns false, unlike IdleTimeReached, which returns true.
            DialogResult = DialogResult.Cancel;
            return false;
        }

        System.Windows.Forms.Form ISTGForm.Form
        {
            get { return this; }
        }

        public bool IdleTimeReached()
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            return true;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSendLogs_Click_1(object sender, EventArgs e)
        {
            string result = LogSender.SendLogs(this, GenInfo.ServerAddress, GenInfo.URL);
            // The returned string is shown as is, whatever the outcome of the send.
            DBLMessageBox.Show(this, result);
        }

      

    }
}
