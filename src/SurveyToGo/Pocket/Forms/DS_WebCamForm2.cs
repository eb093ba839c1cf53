/*
 * Shows a modal form that takes a picture or records a video from a webcam into a given path, or
 * lets the user pick an existing file instead. ShowWebCamForm saves the survey, builds the form,
 * wires the capture event and camera and mic choice, runs the form modally, then reads back
 * whether a file was attached and its name before stopping and disposing the capture control. A
 * picture is written when the capture control raises OnCaptured with an image. A video is recorded
 * straight to the path and kept when Close or Stop is pressed while capture is started. The
 * handlers set mIsAttachedFile and mFileName, and the static method reads them after the dialog
 * returns.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using SurveyToGo.Pocket.Forms;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.ControlLib.Pocket;

using SurveyToGo.Pocket.Properties;

#endregion

namespace SurveyToGo.Pocket.Forms
{
    public class DS_WebCamForm2 : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm
    {
        #region Private Members

        /// <summary>
        /// Target file for a captured picture or video, set once by the constructor.
        /// </summary>
        private string mPath;
        private bool mIsAttachedFile;
        private string mFileName;
        /// <summary>
        /// Picks picture or video behaviour in the button handlers; set after construction, and a
        /// value matching neither case makes Capture, Close and Stop do nothing.
        /// </summary>
        private eCollectType Type;
        private bool mIsRecording;

        private System.ComponentModel.IContainer components;
        private LorbenixButton btnCapture;
        private DirectX.Capture.PreviewCapture webCamCapture1;
        private LorbenixButton btnAttach;
        private LorbenixButton btnClose;
        private LorbenixButton dblSettings;
        private LorbenixButton btnStopCapture;

        #endregion

        #region Public Static Methods

          /// <summary>
          /// Returns true only when the form closes with OK; the out values are read from the form
          /// even on cancel, but stay at their defaults if an exception is thrown before that
          /// point.
          /// </summary>
          public static bool ShowWebCamForm(ISTGForm inForm, PocketSurvey inPocketSurvey, ExecuteQuestion inQuestion, PCInstanceProp inPCProps, string inPath, eCollectType inType, out bool outIsAttachedFile, out string outFileName)
        {
            bool retVal = false;

            outIsAttachedFile = false;
            outFileName = string.Empty;

            try
            {
                // The survey is saved before the camera form opens.
                UILogic.SaveSurveyAndKeepOnRunning(inPocketSurvey, false, false, "Showing Web Cam Form");

                DS_WebCamForm2 f = new DS_WebCamForm2(inPath);

                f.Type = inType;

                // The capture handler is attached here rather than in InitializeComponent, so a
                // form built another way would never save pictures.
                f.webCamCapture1.OnCaptured += new System.EventHandler<DirectX.Capture.PreviewCapture.CaptureEventArgs>(f.webCamCapture1_OnCaptured);

                // An empty string is passed for camera or mic when the default device is wanted.
                f.webCamCapture1.SetFilters(GenInfo.UseNonDefaultCamera ? GenInfo.SelectedCamera : string.Empty, GenInfo.UseNonDefaultMic ? GenInfo.SelectedMic : string.Empty, GenInfo.FlipCameraOrder);

                f.SetHeaderProps(inPocketSurvey, inPCProps);

                f.pHeader.SetWelcomeMessage(f.Text);
                f.pHeader.SetUserName("");

                // Stop stays disabled until a video recording is started.
                f.btnStopCapture.Enabled = false;

                if (inQuestion != null)
                {
                    // The question can hide the option to attach an existing file.
                    f.btnAttach.Visible = !inQuestion.LogicQuestion.EffectiveMultimediaQuestionHideAddFromGallery;
                }
                else
                {
                    f.btnAttach.Visible = true;
                }

                if (DlgUtil.DoModal(inForm, f, false, true) == DialogResult.OK)
                {
                    retVal = true;
                }

                // mFileName is only set by Attach, so after a capture outFileName is null and the
                // result lies at inPath.
                outIsAttachedFile = f.mIsAttachedFile;
                outFileName = f.mFileName;

                // Errors while stopping or disposing the capture are swallowed so the result is
                // still returned.
                try
                {
                    f.webCamCapture1.Stop();
                    f.webCamCapture1.Dispose();
                }
                catch { }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Runs after DoCaptureImage; a null image leaves the form open. Otherwise the image
        /// overwrites mPath in its raw format, and the preview is stopped before the form closes
        /// with OK.
        /// </summary>
        private void webCamCapture1_OnCaptured(object sender, DirectX.Capture.PreviewCapture.CaptureEventArgs e)
        {
            if (e.Image != null)
            {
                // through a stream: Mono maps the path's backslashes for file calls, not for GDI+
                using (System.IO.FileStream file = System.IO.File.Create(mPath))
                {
                    e.Image.Save(file, e.Image.RawFormat);
                }
                webCamCapture1.Stop();
                // Setting DialogResult closes the modal form.
                this.DialogResult = DialogResult.OK;
                mIsAttachedFile = false;
            }
        }

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Private, so the form is only built through ShowWebCamForm.
        /// </summary>
        private DS_WebCamForm2(string inPath)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            mPath = inPath;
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DS_WebCamForm2));
            this.btnCapture = new LorbenixButton();
            this.webCamCapture1 = new DirectX.Capture.PreviewCapture();
            this.btnAttach = new LorbenixButton();
            this.btnClose = new LorbenixButton();
            this.dblSettings = new LorbenixButton();
            this.btnStopCapture = new LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            this.pBaseForm.Controls.Add(this.btnStopCapture);
            this.pBaseForm.Controls.Add(this.dblSettings);
            this.pBaseForm.Controls.Add(this.btnClose);
            this.pBaseForm.Controls.Add(this.btnAttach);
            this.pBaseForm.Controls.Add(this.webCamCapture1);
            this.pBaseForm.Controls.Add(this.btnCapture);
            // 
            // btnCapture
            // 
            resources.ApplyResources(this.btnCapture, "btnCapture");
            this.btnCapture.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnCapture.Checked = false;
            this.btnCapture.CornerRadius = 15;
            this.btnCapture.ForeColor = System.Drawing.Color.White;
            this.btnCapture.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCapture.ImageIndex = 0;
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.RoundCorners = Corners.All;
            this.btnCapture.Click += new System.EventHandler(this.btnCapture_Click);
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
            this.btnAttach.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnAttach.Checked = false;
            this.btnAttach.CornerRadius = 15;
            this.btnAttach.ForeColor = System.Drawing.Color.White;
            this.btnAttach.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAttach.ImageIndex = 0;
            this.btnAttach.Name = "btnAttach";
            this.btnAttach.RoundCorners = Corners.All;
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
            this.btnClose.RoundCorners = Corners.All;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // dblSettings
            // 
            resources.ApplyResources(this.dblSettings, "dblSettings");
            this.dblSettings.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.dblSettings.Checked = false;
            this.dblSettings.CornerRadius = 15;
            this.dblSettings.ForeColor = System.Drawing.Color.White;
            this.dblSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.dblSettings.ImageIndex = 0;
            this.dblSettings.Name = "dblSettings";
            this.dblSettings.RoundCorners = Corners.All;
            this.dblSettings.Click += new System.EventHandler(this.dblSettings_Click);
            // 
            // btnStopCapture
            // 
            resources.ApplyResources(this.btnStopCapture, "btnStopCapture");
            this.btnStopCapture.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnStopCapture.Checked = false;
            this.btnStopCapture.CornerRadius = 15;
            this.btnStopCapture.ForeColor = System.Drawing.Color.White;
            this.btnStopCapture.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnStopCapture.ImageIndex = 0;
            this.btnStopCapture.Name = "btnStopCapture";
            this.btnStopCapture.RoundCorners = Corners.All;
            this.btnStopCapture.Click += new System.EventHandler(this.btnStopCapture_Click);
            // 
            // DS_WebCamForm2
            // 
            resources.ApplyResources(this, "$this");
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "DS_WebCamForm2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.Load += new System.EventHandler(this.WebCamForm2_Load);
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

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
            // A relaunch closes the form as cancelled.
            DialogResult = DialogResult.Cancel;

            return false;
        }

        Form ISTGForm.Form
        {
            get
            {
                return this;
            }
        }

        public bool IdleTimeReached()
        {
            // Idle timeout closes the form as cancelled.
            DialogResult = DialogResult.Cancel;

            return true;
        }

        public bool GoBackReached()
        {
            return false;
        }

        #endregion
   
        #region Events

        /// <summary>
        /// Pictures are saved later in webCamCapture1_OnCaptured; videos start recording to mPath,
        /// and Capture is swapped for Stop so only one recording runs.
        /// </summary>
        private void btnCapture_Click(object sender, EventArgs e)
        {
            switch (Type)
            {
                case eCollectType.Picture:
                    webCamCapture1.DoCaptureImage();
                    break;
                case eCollectType.Video:
                    webCamCapture1.DoCaptureVideo(mPath);
                    btnStopCapture.Enabled = true;
                    btnCapture.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// The filter follows Type; cancelling the file dialog leaves the camera form open, while
        /// choosing a file ends the form with OK and flags the result as attached.
        /// </summary>
        private void btnAttach_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            switch (Type)
            {
                case eCollectType.Picture:
                    dlg.Filter = "Image Files (*.bmp;*.jpg;*.gif;*.png)|*.bmp;*.jpg;*.gif;*.png|All files (*.*)|*.*";
                    break;
                case eCollectType.Video:
                    dlg.Filter = "Video Files (*.wmv;*.avi)|*.wmv;*.avi|All files (*.*)|*.*";
                    break;
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                mFileName = dlg.FileName;
                mIsAttachedFile = true;
                webCamCapture1.Stop();
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// In video mode, closing while capture is started keeps the recording and returns OK;
        /// otherwise, and always for pictures, the form is cancelled.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            switch (Type)
            {
                case eCollectType.Picture:
                    DialogResult = DialogResult.Cancel;
                    break;
                case eCollectType.Video:
                    if (webCamCapture1.Started)
                    {
                        webCamCapture1.Stop();
                        DialogResult = DialogResult.OK;
                        mIsAttachedFile = false;
                    }
                    else
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                    break;
            }
        }

        private void dblSettings_Click(object sender, EventArgs e)
        {
            // Holding Shift and Ctrl while clicking shows the capture control's error text instead
            // of its settings.
            if ((Control.ModifierKeys & Keys.Shift) != 0 && (Control.ModifierKeys & Keys.Control) != 0)
            {
                MessageBox.Show(this, webCamCapture1.Error);
            }
            else
            {
                webCamCapture1.ShowSettings();
            }
        }

        private void WebCamForm2_Load(object sender, EventArgs e)
        {
            // The preview starts on Load, once the form is shown.
            webCamCapture1.Start();
        }

        #endregion

        /// <summary>
        /// Same as Close in video mode; in picture mode nothing happens, and the button is only
        /// enabled by starting a video.
        /// </summary>
        private void btnStopCapture_Click(object sender, EventArgs e)
        {
            switch (Type)
            {
                case eCollectType.Video:
                    if (webCamCapture1.Started)
                    {
                        webCamCapture1.Stop();
                        DialogResult = DialogResult.OK;
                        mIsAttachedFile = false;
                    }
                    else
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                    break;
            }
        }


    }
}
