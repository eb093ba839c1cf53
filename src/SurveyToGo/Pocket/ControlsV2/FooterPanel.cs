/*
 * Builds the footer strip with three sections: a survey-name caption, a serial section with an
 * online/offline icon and an amount label, and a keyboard icon. Callers show or hide each section
 * through the boolean properties. They fill the sections through SetSurveyName,
 * SetSerialOnlineStatus and SetProgress. A click on the keyboard icon surfaces to the container as
 * the Keyboard_Click event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using SurveyToGo.Pocket.Properties;


namespace SurveyToGo.Pocket.ControlsV2
{
	public class FooterPanel : System.Windows.Forms.UserControl
	{
        #region Designer
		private System.ComponentModel.IContainer components;
        private Label lblSurvey;
        private Label lblSurveyName;
        private GroupBox separetor;
        private PictureBox picOnline;
        private Label lblAmount;
        private Panel pSerial;
        private ImageList myImges;
        private Panel pBackGround;
        private Panel pKeyboard;
        private PictureBox pictureBox1;
        private Panel pSurveyName;
        #endregion

        #region Events
        /// <summary>
        /// Raised with a null sender and EventArgs.Empty, so handlers cannot use the sender to find
        /// this footer.
        /// </summary>
        public event EventHandler Keyboard_Click;
        #endregion

        #region Constructor and Destructor
        public FooterPanel()
		{
			InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FooterPanel));
            this.lblSurvey = new System.Windows.Forms.Label();
            this.lblSurveyName = new System.Windows.Forms.Label();
            this.separetor = new System.Windows.Forms.GroupBox();
            this.lblAmount = new System.Windows.Forms.Label();
            this.pSerial = new System.Windows.Forms.Panel();
            this.picOnline = new System.Windows.Forms.PictureBox();
            this.myImges = new System.Windows.Forms.ImageList(this.components);
            this.pBackGround = new System.Windows.Forms.Panel();
            this.pKeyboard = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pSurveyName = new System.Windows.Forms.Panel();
            this.pSerial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picOnline)).BeginInit();
            this.pBackGround.SuspendLayout();
            this.pKeyboard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pSurveyName.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSurvey
            // 
            this.lblSurvey.AccessibleDescription = null;
            this.lblSurvey.AccessibleName = null;
            resources.ApplyResources(this.lblSurvey, "lblSurvey");
            this.lblSurvey.BackColor = System.Drawing.Color.Transparent;
            this.lblSurvey.Name = "lblSurvey";
            // 
            // lblSurveyName
            // 
            this.lblSurveyName.AccessibleDescription = null;
            this.lblSurveyName.AccessibleName = null;
            resources.ApplyResources(this.lblSurveyName, "lblSurveyName");
            this.lblSurveyName.AutoEllipsis = true;
            this.lblSurveyName.BackColor = System.Drawing.Color.Transparent;
            this.lblSurveyName.Name = "lblSurveyName";
            // 
            // separetor
            // 
            this.separetor.AccessibleDescription = null;
            this.separetor.AccessibleName = null;
            resources.ApplyResources(this.separetor, "separetor");
            this.separetor.BackgroundImage = null;
            this.separetor.Font = null;
            this.separetor.Name = "separetor";
            this.separetor.TabStop = false;
            // 
            // lblAmount
            // 
            this.lblAmount.AccessibleDescription = null;
            this.lblAmount.AccessibleName = null;
            resources.ApplyResources(this.lblAmount, "lblAmount");
            this.lblAmount.Name = "lblAmount";
            // 
            // pSerial
            // 
            this.pSerial.AccessibleDescription = null;
            this.pSerial.AccessibleName = null;
            resources.ApplyResources(this.pSerial, "pSerial");
            this.pSerial.BackgroundImage = null;
            this.pSerial.Controls.Add(this.picOnline);
            this.pSerial.Controls.Add(this.lblAmount);
            this.pSerial.Font = null;
            this.pSerial.Name = "pSerial";
            // 
            // picOnline
            // 
            this.picOnline.AccessibleDescription = null;
            this.picOnline.AccessibleName = null;
            resources.ApplyResources(this.picOnline, "picOnline");
            this.picOnline.BackgroundImage = null;
            this.picOnline.Font = null;
            this.picOnline.ImageLocation = null;
            this.picOnline.Name = "picOnline";
            this.picOnline.TabStop = false;
            // 
            // myImges
            // 
            this.myImges.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("myImges.ImageStream")));
            this.myImges.TransparentColor = System.Drawing.Color.Transparent;
            this.myImges.Images.SetKeyName(0, "online.bmp");
            this.myImges.Images.SetKeyName(1, "offline.bmp");
            // 
            // pBackGround
            // 
            this.pBackGround.AccessibleDescription = null;
            this.pBackGround.AccessibleName = null;
            resources.ApplyResources(this.pBackGround, "pBackGround");
            this.pBackGround.BackgroundImage = null;
            this.pBackGround.Controls.Add(this.pKeyboard);
            this.pBackGround.Controls.Add(this.pSerial);
            this.pBackGround.Controls.Add(this.separetor);
            this.pBackGround.Controls.Add(this.pSurveyName);
            this.pBackGround.Font = null;
            this.pBackGround.Name = "pBackGround";
            // 
            // pKeyboard
            // 
            this.pKeyboard.AccessibleDescription = null;
            this.pKeyboard.AccessibleName = null;
            resources.ApplyResources(this.pKeyboard, "pKeyboard");
            this.pKeyboard.BackgroundImage = null;
            this.pKeyboard.Controls.Add(this.pictureBox1);
            this.pKeyboard.Font = null;
            this.pKeyboard.Name = "pKeyboard";
            // 
            // pictureBox1
            // 
            this.pictureBox1.AccessibleDescription = null;
            this.pictureBox1.AccessibleName = null;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = null;
            this.pictureBox1.Font = null;
            this.pictureBox1.ImageLocation = null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // pSurveyName
            // 
            this.pSurveyName.AccessibleDescription = null;
            this.pSurveyName.AccessibleName = null;
            resources.ApplyResources(this.pSurveyName, "pSurveyName");
            this.pSurveyName.BackgroundImage = null;
            this.pSurveyName.Controls.Add(this.lblSurvey);
            this.pSurveyName.Controls.Add(this.lblSurveyName);
            this.pSurveyName.Font = null;
            this.pSurveyName.Name = "pSurveyName";
            // 
            // FooterPanel
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.BackgroundImage = null;
            this.Controls.Add(this.pBackGround);
            this.Font = null;
            this.MaximumSize = new System.Drawing.Size(0, 30);
            this.MinimumSize = new System.Drawing.Size(586, 0);
            this.Name = "FooterPanel";
            this.Load += new System.EventHandler(this.FooterPanel_Load);
            this.pSerial.ResumeLayout(false);
            this.pSerial.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picOnline)).EndInit();
            this.pBackGround.ResumeLayout(false);
            this.pKeyboard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pSurveyName.ResumeLayout(false);
            this.pSurveyName.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Form Event Callback Methods
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Skipping the call when nobody has subscribed keeps the click from throwing on a null
            // delegate.
            if (Keyboard_Click != null)
            {
                Keyboard_Click(null, EventArgs.Empty);
            }
        }


        #endregion
        #region Accessor Methods
        /// <summary>
        /// The survey name section of the footer will only be visible when a survey is open
        /// </summary>
        public bool ShowSurveyName
        {
            get { return lblSurveyName.Visible; }
            set
            {
                // The caption and the name label are switched together, but the getter reports
                // only lblSurveyName.
                lblSurveyName.Visible = lblSurvey.Visible = value;
            }
        }

        public void SetSurveyName(String inSurveyName)
        {
            DlgUtil.UpdateLabel(this, lblSurveyName, inSurveyName);
        }

        public bool ShowKeyboard
        {
            get { return pKeyboard.Visible; }
            set
            {
                pKeyboard.Visible = value;
            }
        }

        public bool PanelSerialVisible
        {
            get { return pSerial.Visible; }
            set
            {
                pSerial.Visible = value;
            }
        }

        public bool PanelSurveyNameVisible
        {
            get { return pSurveyName.Visible; }
            set
            {
                pSurveyName.Visible = value;
            }
        }
        #endregion


        public void SetSerialOnlineStatus(bool inIsOnline)
        {
            // Index 0 is keyed "online.bmp" and index 1 "offline.bmp" in InitializeComponent, so
            // reordering the image list swaps the two icons.
            if (inIsOnline)
            {
                picOnline.Image = myImges.Images[0];
            }
            else
            {
                picOnline.Image = myImges.Images[1];
            }
        }
        private void FooterPanel_Load(object sender, EventArgs e)
        {

        }

        public void SetProgress(int inProgress)
        {
            // Dividing by 1024.0f keeps fractions, so 1536 gives "R: 1.50KB" rather than 1. N2
            // follows the current culture, so 2097152 becomes "R: 2,048.00KB" under an English
            // culture.
            lblAmount.Text = string.Format("R: {0:N2}KB", inProgress / 1024.0f);
        }
    }
}
