/*
 * Shows the end-of-survey screen, which thanks the respondent by name and offers three choices
 * that the caller reads back from the dialog result. Form keeps one shared instance: the first
 * call builds it, and later calls only rerun Init to set the name and whether a new survey may be
 * started. Each button, and the idle handler, sets DialogResult, which closes the form when it was
 * shown modally. The remaining interface members return fixed answers or bring the window to the
 * front.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Reflection;

using SurveyToGo;
using SurveyToGo.Resources;

namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Summary description for EndSurvey.
    /// </summary>
    public class EndSurveyForm : System.Windows.Forms.Form, ISTGForm
    {
        #region Controls

        /// <summary>
        /// Shared instance returned by Form; it is created once and never cleared here, so every
        /// caller receives the same window.
        /// </summary>
        private static EndSurveyForm sThis;

        private System.Windows.Forms.Label labelWelcome;
        private System.Windows.Forms.PictureBox pictureBoxTopLabel;
        private System.Windows.Forms.Label labelExHelp;
        private System.Windows.Forms.Button buttonConductNew;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonReturn;

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label labelSectionText;
        private System.Windows.Forms.PictureBox logoPictureBox;

        #endregion

        #region Form Definition

        public static EndSurveyForm Form(String inName, bool inEnableNewExecute)
        {
            if (sThis == null)
            {
                // The constructor itself calls Init, so the else branch is only needed when the
                // instance is reused.
                sThis = new EndSurveyForm(inName, inEnableNewExecute);
            }
            else
            {
                sThis.Init(inName, inEnableNewExecute);
            }
            return sThis;
        }

        protected EndSurveyForm(String inName, bool inEnableNewExecute)
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            logoPictureBox.Image = ResMgr.HeaderImage;
            // The help icon is loaded from a resource embedded in this assembly, looked up by its
            // namespace-qualified manifest name.
            pictureBoxTopLabel.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.icoHelp16x16.bmp"));

            Init(inName, inEnableNewExecute);
        }

        public bool GoBackReached()
        {
            return false;
        }

        protected void Init(String inName, bool inEnableNewExecute)
        {
            // Runs on every reuse so the greeting shows the latest name; a null name concatenates
            // as empty, giving "Thank you, !".
            labelWelcome.Text = "Thank you, " + inName + "!";
            // Disabling this button is the only way the screen withholds the Yes result.
            buttonConductNew.Enabled = inEnableNewExecute;
            InitCert();
        }

        protected void InitCert()
        {
        }


        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelWelcome = new System.Windows.Forms.Label();
            this.pictureBoxTopLabel = new System.Windows.Forms.PictureBox();
            this.labelExHelp = new System.Windows.Forms.Label();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.buttonConductNew = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonReturn = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
			this.labelSectionText = new System.Windows.Forms.Label();
            //
            // Label 1
            //
            this.labelWelcome.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelWelcome.Location = new System.Drawing.Point(24, 32);
            this.labelWelcome.Size = new System.Drawing.Size(200, 20);
            this.labelWelcome.Text = "Thank you, ";
            //
            // pictureBox1
            //
            this.pictureBoxTopLabel.Location = new System.Drawing.Point(4, 32);
            this.pictureBoxTopLabel.Size = new System.Drawing.Size(16, 16);
            //
            // Label 2
            //
            this.labelExHelp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelExHelp.Location = new System.Drawing.Point(24, 50);
            this.labelExHelp.Size = new System.Drawing.Size(200, 18);
            this.labelExHelp.Text = "Please select from the following actions:";
            //
            // Logo
            //
            this.logoPictureBox.Size = new System.Drawing.Size(240, 27);
            //
            // buttonConductNew
            //
            this.buttonConductNew.Location = new System.Drawing.Point(28, 100);
            this.buttonConductNew.Size = new System.Drawing.Size(184, 28);
            this.buttonConductNew.Text = "Conduct New Survey";
            this.buttonConductNew.Click += new System.EventHandler(this.buttonConductNew_Click);
            //
            // buttonEdit
            //
            this.buttonEdit.Location = new System.Drawing.Point(28, 152);
            this.buttonEdit.Size = new System.Drawing.Size(184, 28);
            this.buttonEdit.Text = "Edit This Survey";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            //
            // buttonReturn
            //
            this.buttonReturn.Location = new System.Drawing.Point(28, 204);
            this.buttonReturn.Size = new System.Drawing.Size(184, 28);
            this.buttonReturn.Text = "Return To Summary Screen";
            this.buttonReturn.Click += new System.EventHandler(this.buttonReturn_Click);
            //
            // Panel
            //
            this.panelMain.BackColor = System.Drawing.Color.SeaShell;
            this.panelMain.Controls.Add(this.labelSectionText);
            this.panelMain.Location = new System.Drawing.Point(0, 76);
            this.panelMain.Size = new System.Drawing.Size(240, 100);
            this.panelMain.Visible = false;
			//
			// labelSectionText
			//
			this.labelSectionText.Location = new System.Drawing.Point(12, 8);
			this.labelSectionText.Size = new System.Drawing.Size(216, 16);
			this.labelSectionText.Text = "Here comes the section's text";
			//
            // EndSurveyForm
            //
            this.ControlBox = false;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.labelWelcome);
            this.Controls.Add(this.pictureBoxTopLabel);
            this.Controls.Add(this.labelExHelp);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.buttonConductNew);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonReturn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Thank you!";
        }
        #endregion

        #region Button Handlers

        private void buttonConductNew_Click(object sender, EventArgs e)
        {
            // Yes, Retry and Cancel are the three outcomes the caller tells apart: start a new
            // survey, edit this one, or return to the summary.
            DialogResult = DialogResult.Yes;
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void buttonReturn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region ISTGForm Members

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

        System.Windows.Forms.Form ISTGForm.Form
        {
            get { return this; }
        }

        #endregion

        #region IIdleListener Members

        public bool IdleTimeReached()
        {
            // Timing out gives the same Cancel result as the return button, so the caller cannot
            // tell the two apart.
            DialogResult = DialogResult.Cancel;

            return true;
        }

        #endregion
    }
}
