/*
 * Lets the user either capture a still image from a live webcam preview or pick an existing image
 * file, inside one modal form. ShowWebCamForm saves the survey, builds the form for a target path,
 * wires the capture event, shows the form and reports which route was taken. The preview starts on
 * Load. btnPicture asks for a capture, and the capture handler saves the frame to mPath and closes
 * with OK. Attach records the picked file and closes with OK, while Close cancels. mIsAttachedFile
 * and mFileName carry the outcome back to the static method after the modal loop ends.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Controls.Pocket;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;
using SurveyToGo.ControlLib.Pocket;
using WebCam_Capture;


namespace SurveyToGo.Pocket.Forms
{
    public class VFW_WebCamForm2 : BaseForm, ISTGForm
    {
        /// <summary>
        /// Destination for a captured frame, set once by the constructor from inPath.
        /// </summary>
        private string mPath;
        /// <summary>
        /// Set to true only by Attach; the capture handler sets it to false.
        /// </summary>
        private bool mIsAttachedFile;
        /// <summary>
        /// Path chosen in the file dialog. On the capture route it is never assigned, so the caller
        /// receives null here, not String.Empty.
        /// </summary>
        private string mFileName;
        private IContainer components;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnPicture;
        private WebCam_Capture.WebCamCapture webCamCapture1;
        private LorbenixButton btnAttach;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnClose;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton dblSettings;

        /// <summary>
        /// Returns true only when the dialog ends with OK. For Attach, outIsAttachedFile is true
        /// and outFileName is the picked path. For a capture, outIsAttachedFile is false and the
        /// image is at inPath. If anything throws before the outputs are read back, a message box
        /// appears and the outputs stay false and String.Empty.
        /// </summary>
        public static bool ShowWebCamForm(ISTGForm inForm, PocketSurvey inPocketSurvey, PCInstanceProp inPCProps, string inPath, out bool outIsAttachedFile, out string outFileName)
        {
            bool result = false;
            outIsAttachedFile = false;
            outFileName = String.Empty;
            try
            {
                UILogic.SaveSurveyAndKeepOnRunning(inPocketSurvey, false, false, "Showing Web Cam Form V2");
                VFW_WebCamForm2 form = new VFW_WebCamForm2(inPath);                

                // OnCaptured is wired only here. Without it, a capture would neither be saved nor
                // close the form.
                form.webCamCapture1.OnCaptured += new EventHandler<WebCamCapture.CaptureEventArgs>(form.webCamCapture1_OnCaptured);

                form.SetHeaderProps(inPocketSurvey, inPCProps);
                form.pHeader.SetWelcomeMessage(form.Text);
                form.pHeader.SetUserName("");
                if (DlgUtil.DoModal(inForm, form, false, true) == DialogResult.OK)
                {
                    result = true;
                }

                // These are read after DoModal returns, so they reflect whichever button ended the
                // dialog, including a Cancel.
                outIsAttachedFile = form.mIsAttachedFile;
                outFileName = form.mFileName;

                try
                {
                    // Errors while disposing the capture control are ignored, so the results
                    // already read are still returned.
                    form.webCamCapture1.Dispose();
                }
                catch { }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return result;
        }

        void webCamCapture1_OnCaptured(object sender, WebCam_Capture.WebCamCapture.CaptureEventArgs e)
        {
            // A capture without an image is ignored and the form stays open.
            if (e.Image != null)
            {
                e.Image.Save(this.mPath);
                webCamCapture1.Stop();
                // Setting DialogResult ends the modal loop with OK once this handler returns.
                DialogResult = DialogResult.OK;

                this.mIsAttachedFile = false;
            }
        }

        /// <summary>
        /// The constructor is private, so ShowWebCamForm is the only way to create this form.
        /// </summary>
        VFW_WebCamForm2(string inPath)
        {
            InitializeComponent();
            mPath = inPath;
        }

        #region ISTGForm Members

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
            // Both this and IdleTimeReached close the form with Cancel and skip Stop. They differ
            // only in the bool returned, and the capture control is disposed afterwards by
            // ShowWebCamForm.
            DialogResult = DialogResult.Cancel;
            return false;
        }

        Form ISTGForm.Form
        {
            get { return this; }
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

        #endregion

        private void btnPicture_Click(object sender, EventArgs e)
        {
            webCamCapture1.DoCapture();
        }

        private void btnAttach_Click(object sender, EventArgs e)
        {         
            // If the file dialog is cancelled, the webcam form stays open and the preview keeps
            // running.
            OpenFileDialog dlg = new OpenFileDialog();            
            // The first filter entry lists image types and the second allows any file, so a
            // non-image can still be attached.
            dlg.Filter = "Image Files (*.bmp;*.jpg;*.gif;*.png)|*.bmp;*.jpg;*.gif;*.png|All files (*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                 this.mFileName = dlg.FileName;                 
                 this.mIsAttachedFile = true;

                 webCamCapture1.Stop();
                 DialogResult = DialogResult.OK;

            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            webCamCapture1.Stop();
            DialogResult = DialogResult.Cancel;
        }

        private void dblSettings_Click(object sender, EventArgs e)
        {
            this.webCamCapture1.ShowSettings();
        }

        private void WebCamForm2_Load(object sender, EventArgs e)
        {
            // Close, Attach and the capture handler each stop what this starts.
            this.webCamCapture1.Start(10);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VFW_WebCamForm2));
            this.btnPicture = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.webCamCapture1 = new WebCam_Capture.WebCamCapture();
            this.btnAttach = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnClose = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.dblSettings = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.dblSettings);
            this.pBaseForm.Controls.Add(this.btnClose);
            this.pBaseForm.Controls.Add(this.btnAttach);
            this.pBaseForm.Controls.Add(this.webCamCapture1);
            this.pBaseForm.Controls.Add(this.btnPicture);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // btnPicture
            // 
            resources.ApplyResources(this.btnPicture, "btnPicture");
            this.btnPicture.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnPicture.Checked = false;
            this.btnPicture.CornerRadius = 15;
            this.btnPicture.ForeColor = System.Drawing.Color.White;
            this.btnPicture.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPicture.ImageIndex = 0;
            this.btnPicture.Name = "btnPicture";
            this.btnPicture.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnPicture.Click += new System.EventHandler(this.btnPicture_Click);
            // 
            // webCamCapture1
            // 
            resources.ApplyResources(this.webCamCapture1, "webCamCapture1");
            this.webCamCapture1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.webCamCapture1.Name = "webCamCapture1";
            // 
            // btnAttach
            // 
            resources.ApplyResources(this.btnAttach, "btnAttach");
            this.btnAttach.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnAttach.Checked = false;
            this.btnAttach.CornerRadius = 15;
            this.btnAttach.ForeColor = System.Drawing.Color.White;
            this.btnAttach.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAttach.ImageIndex = 0;
            this.btnAttach.Name = "btnAttach";
            this.btnAttach.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnAttach.Click += new System.EventHandler(this.btnAttach_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackColor = System.Drawing.Color.Brown;
            this.btnClose.Checked = false;
            this.btnClose.CornerRadius = 15;
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClose.ImageIndex = 0;
            this.btnClose.Name = "btnClose";
            this.btnClose.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // dblSettings
            // 
            resources.ApplyResources(this.dblSettings, "dblSettings");
            this.dblSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.dblSettings.Checked = false;
            this.dblSettings.CornerRadius = 15;
            this.dblSettings.ForeColor = System.Drawing.Color.White;
            this.dblSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.dblSettings.ImageIndex = 0;
            this.dblSettings.Name = "dblSettings";
            this.dblSettings.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.dblSettings.Click += new System.EventHandler(this.dblSettings_Click);
            // 
            // VFW_WebCamForm2
            // 
            resources.ApplyResources(this, "$this");
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "WebCamForm2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.Load += new System.EventHandler(this.WebCamForm2_Load);
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
