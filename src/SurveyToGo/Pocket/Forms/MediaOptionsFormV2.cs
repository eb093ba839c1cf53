/*
 * Dialog for choosing the camera, microphone and system audio output and the recording options,
 * all kept in GenInfo. On load it fills three drop-downs from the DirectX capture device lists,
 * preselects devices whose stored moniker or identifier matches, and then disables OK. After that,
 * any user change to a checkbox or drop-down enables OK. OK checks that the required devices are
 * selected, writes the choices back to GenInfo and closes with DialogResult.OK. The ISTGForm
 * members let the host bring the dialog to the front or cancel it when the app is relaunched or
 * the idle time is reached.
 */
#region Using Directives

using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;


using SurveyToGo.Pocket.Forms;
using SurveyToGo.ControlLib.Pocket;

using SurveyToGo.Pocket.Properties;

#endregion

namespace SurveyToGo.Pocket.Forms
{
    public class MediaOptionsFormV2 : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm
    {
    
            #region Private Properties

            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.Panel panel1;
            private LorbenixButton btnOK;
            private LorbenixButton btnCancel;
            private System.Windows.Forms.CheckBox chkSelectCamera;
            private System.Windows.Forms.ComboBox cmbCamera;
            private System.Windows.Forms.ComboBox cmbMic;
            private System.Windows.Forms.CheckBox chkMic;
            private System.Windows.Forms.CheckBox chkUseNewRec;
            private System.Windows.Forms.Panel pnlSelectMic;
            private System.Windows.Forms.CheckBox chkFlipOrder;
            private System.Windows.Forms.Label label1;
            private System.Windows.Forms.ComboBox mSystemAudio;

            #endregion

            #region Constructors and Destructor

            public MediaOptionsFormV2()
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                this.Icon = Properties.Resources.icoSTG;

                // CheckedChanged is already wired at this point, so this assignment can enable OK;
                // the last step of the Load handler disables it again.
                this.chkUseNewRec.Checked = GenInfo.UseNewAudioRecording;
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
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaOptionsFormV2));
                this.panel1 = new System.Windows.Forms.Panel();
                this.label1 = new System.Windows.Forms.Label();
                this.mSystemAudio = new System.Windows.Forms.ComboBox();
                this.pnlSelectMic = new System.Windows.Forms.Panel();
                this.chkMic = new System.Windows.Forms.CheckBox();
                this.cmbMic = new System.Windows.Forms.ComboBox();
                this.chkUseNewRec = new System.Windows.Forms.CheckBox();
                this.cmbCamera = new System.Windows.Forms.ComboBox();
                this.chkSelectCamera = new System.Windows.Forms.CheckBox();
                this.btnCancel = new LorbenixButton();
                this.btnOK = new LorbenixButton();
                this.chkFlipOrder = new System.Windows.Forms.CheckBox();
                this.pBaseForm.SuspendLayout();
                this.panel1.SuspendLayout();
                this.pnlSelectMic.SuspendLayout();
                this.SuspendLayout();
                // 
                // pBaseForm
                // 
                this.pBaseForm.Controls.Add(this.btnCancel);
                this.pBaseForm.Controls.Add(this.panel1);
                this.pBaseForm.Controls.Add(this.btnOK);
                resources.ApplyResources(this.pBaseForm, "pBaseForm");
                // 
                // panel1
                // 
                resources.ApplyResources(this.panel1, "panel1");
                this.panel1.Controls.Add(this.label1);
                this.panel1.Controls.Add(this.chkFlipOrder);
                this.panel1.Controls.Add(this.mSystemAudio);
                this.panel1.Controls.Add(this.pnlSelectMic);
                this.panel1.Controls.Add(this.chkUseNewRec);
                this.panel1.Controls.Add(this.cmbCamera);
                this.panel1.Controls.Add(this.chkSelectCamera);
                this.panel1.Name = "panel1";
                // 
                // label1
                // 
                resources.ApplyResources(this.label1, "label1");
                this.label1.Name = "label1";
                // 
                // mSystemAudio
                // 
                this.mSystemAudio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                resources.ApplyResources(this.mSystemAudio, "mSystemAudio");
                this.mSystemAudio.FormattingEnabled = true;
                this.mSystemAudio.Name = "mSystemAudio";
                this.mSystemAudio.SelectedIndexChanged += new System.EventHandler(this.mSystemAudio_SelectedIndexChanged);
                // 
                // pnlSelectMic
                // 
                this.pnlSelectMic.Controls.Add(this.chkMic);
                this.pnlSelectMic.Controls.Add(this.cmbMic);
                resources.ApplyResources(this.pnlSelectMic, "pnlSelectMic");
                this.pnlSelectMic.Name = "pnlSelectMic";
                // 
                // chkMic
                // 
                resources.ApplyResources(this.chkMic, "chkMic");
                this.chkMic.Name = "chkMic";
                this.chkMic.UseVisualStyleBackColor = true;
                this.chkMic.CheckedChanged += new System.EventHandler(this.chkMic_CheckedChanged);
                // 
                // cmbMic
                // 
                this.cmbMic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                resources.ApplyResources(this.cmbMic, "cmbMic");
                this.cmbMic.FormattingEnabled = true;
                this.cmbMic.Name = "cmbMic";
                this.cmbMic.SelectedIndexChanged += new System.EventHandler(this.cmbMic_SelectedIndexChanged);
                // 
                // chkUseNewRec
                // 
                resources.ApplyResources(this.chkUseNewRec, "chkUseNewRec");
                this.chkUseNewRec.Name = "chkUseNewRec";
                this.chkUseNewRec.UseVisualStyleBackColor = true;
                this.chkUseNewRec.CheckedChanged += new System.EventHandler(this.chkUseNewRec_CheckedChanged);
                // 
                // cmbCamera
                // 
                this.cmbCamera.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                resources.ApplyResources(this.cmbCamera, "cmbCamera");
                this.cmbCamera.FormattingEnabled = true;
                this.cmbCamera.Name = "cmbCamera";
                this.cmbCamera.SelectedIndexChanged += new System.EventHandler(this.cmbCamera_SelectedIndexChanged);
                // 
                // chkSelectCamera
                // 
                resources.ApplyResources(this.chkSelectCamera, "chkSelectCamera");
                this.chkSelectCamera.Name = "chkSelectCamera";
                this.chkSelectCamera.UseVisualStyleBackColor = true;
                this.chkSelectCamera.CheckedChanged += new System.EventHandler(this.chkSelectCamera_CheckedChanged);
                // 
                // btnCancel
                // 
                resources.ApplyResources(this.btnCancel, "btnCancel");
                this.btnCancel.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
                this.btnCancel.Checked = false;
                this.btnCancel.CornerRadius = 15;
                this.btnCancel.ForeColor = System.Drawing.Color.White;
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.RoundCorners = Corners.All;
                this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
                // 
                // btnOK
                // 
                resources.ApplyResources(this.btnOK, "btnOK");
                this.btnOK.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
                this.btnOK.Checked = false;
                this.btnOK.CornerRadius = 15;
                this.btnOK.ForeColor = System.Drawing.Color.White;
                this.btnOK.Name = "btnOK";
                this.btnOK.RoundCorners = Corners.All;
                this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
                // 
                // chkFlipOrder
                // 
                resources.ApplyResources(this.chkFlipOrder, "chkFlipOrder");
                this.chkFlipOrder.Name = "chkFlipOrder";
                this.chkFlipOrder.UseVisualStyleBackColor = true;
                this.chkFlipOrder.CheckedChanged += new System.EventHandler(this.chkFlipOrder_CheckedChanged);
                // 
                // MediaOptionsFormV2
                // 
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                this.ClockVisible = true;
                this.CloseButtonBox = true;
                this.ControlBoxVisible = true;
                this.FooterVisible = true;
                this.HeaderVisible = true;
                this.MaximizeButtonBox = true;
                this.MinimizeButtonBox = true;
                this.Name = "MediaOptionsFormV2";
                this.ShowKeyboard = true;
                this.SurveyNameVisible = true;
                this.Closing += new System.ComponentModel.CancelEventHandler(this.OptNetAdv_Closing);
                this.Load += new System.EventHandler(this.OptNetAdv_Load);
                this.pBaseForm.ResumeLayout(false);
                this.panel1.ResumeLayout(false);
                this.panel1.PerformLayout();
                this.pnlSelectMic.ResumeLayout(false);
                this.pnlSelectMic.PerformLayout();
                this.ResumeLayout(false);
            }

            #endregion

            #region Events

            private void OptNetAdv_Load(object sender, EventArgs e)
            {
                this.FooterVisible = true;
                this.SurveyNameVisible = false;
                this.ShowKeyboard = GenInfo.FinalShowKeyboard;

                pHeader.SetWelcomeMessage(this.Text);
                pHeader.SetUserName("");

                DirectX.Capture.Filter selectedCamera = null;
                DirectX.Capture.Filter selectedMic = null;
                DirectX.Capture.Filter selectedAudio = null;

                // Each device list is enumerated in its own try block, so if one list fails the
                // other drop-downs are still filled; the outer catch covers building the Filters
                // object.
                try
                {
                    DirectX.Capture.Filters oVideoInputs = new DirectX.Capture.Filters();

                    try
                    {
                        foreach (DirectX.Capture.Filter i in oVideoInputs.VideoInputDevices)
                        {
                            cmbCamera.Items.Add(i);

                            // Cameras and microphones are matched to the stored setting by
                            // MonikerString, and system audio outputs by Identifier.
                            if ((GenInfo.SelectedCamera != null) && (i.MonikerString == GenInfo.SelectedCamera))
                            {
                                selectedCamera = i;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        foreach (DirectX.Capture.Filter i in oVideoInputs.AudioInputDevices)
                        {
                            cmbMic.Items.Add(i);

                            if ((GenInfo.SelectedMic != null)  && (i.MonikerString == GenInfo.SelectedMic))
                            {
                                selectedMic = i;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        foreach (DirectX.Capture.Filter i in oVideoInputs.AudioOutputDevices)
                        {
                            // Output devices whose names contain "DirectSound" or "Default" are
                            // never offered and never preselected.
                            if (!i.Name.Contains("DirectSound") && !i.Name.Contains("Default"))
                            {
                                mSystemAudio.Items.Add(i);

                                if ((GenInfo.SelectedAudio != null) && (i.Identifier.ToString() == GenInfo.SelectedAudio))
                                {
                                    selectedAudio = i;
                                }
                            }
                        }
                    }
                    catch { }
                }
                catch { }

                // Setting these checkboxes and the selections below fires the change handlers,
                // which enable OK.
                chkSelectCamera.Checked = GenInfo.UseNonDefaultCamera;
                chkMic.Checked = GenInfo.UseNonDefaultMic;
                chkFlipOrder.Checked = GenInfo.FlipCameraOrder;

                // A stored camera or mic is preselected only while its non-default flag is set;
                // the stored audio output below is preselected whenever it was found.
                if ((selectedCamera != null) && (GenInfo.UseNonDefaultCamera))
                {
                    cmbCamera.SelectedItem = selectedCamera;
                }

                if ((selectedMic != null) && (GenInfo.UseNonDefaultMic))
                {
                    cmbMic.SelectedItem = selectedMic;
                }

                if (selectedAudio != null)
                {
                   mSystemAudio.SelectedItem = selectedAudio;
                }

                // The microphone panel can be used only while the new audio recording option is
                // checked.
                pnlSelectMic.Enabled = chkUseNewRec.Checked;

                // Done last so that the handler calls fired while loading do not look like user
                // edits.
                btnOK.Enabled = false;
            }

            private void menuItem1_Click(object sender, System.EventArgs e)
            {
                this.DialogResult = DialogResult.Cancel;
            }

            private void btnCancel_Click(object sender, System.EventArgs e)
            {
                this.DialogResult = DialogResult.Cancel;
            }

            /// <summary>
            /// Both checks run before it returns, so the user sees every message that applies. A
            /// checked camera box with an empty camera list passes; the mic check has no such
            /// exception.
            /// </summary>
            private void btnOK_Click(object sender, EventArgs e)
            {
                bool okToClose = true;

                if (chkSelectCamera.Checked && (cmbCamera.SelectedItem == null) && (cmbCamera.Items.Count > 0))
                {
                    MessageBox.Show(Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_NoSelectedCamera), Resources.ResMgr.AppTitle);

                    okToClose = false;
                }

                if (chkUseNewRec.Checked && chkMic.Checked && (cmbMic.SelectedItem == null))
                {
                    MessageBox.Show(Resources.ResMgr.GetString(eResStringsOptions.msg_OptionsForm_NoSelectedMic), Resources.ResMgr.AppTitle);

                    okToClose = false;
                }

                if (!okToClose)
                {
                    return;
                }

                // If the camera box is checked but nothing is selected, which the check above
                // allows only when the list is empty, the stored camera settings stay as they
                // were.
                if (chkSelectCamera.Checked)
                {
                    if (cmbCamera.SelectedItem != null)
                    {
                        GenInfo.SelectedCamera = ((DirectX.Capture.Filter) cmbCamera.SelectedItem).MonikerString;
                        GenInfo.UseNonDefaultCamera = true;
                    }
                }
                else
                {
                    GenInfo.SelectedCamera = string.Empty;
                    GenInfo.UseNonDefaultCamera = false;
                }

                // Microphone settings are kept only under new audio recording; turning that option
                // off also clears the stored mic.
                if (chkUseNewRec.Checked)
                {
                    if (chkMic.Checked)
                    {
                        if (cmbMic.SelectedItem != null)
                        {
                            GenInfo.SelectedMic = ((DirectX.Capture.Filter)cmbMic.SelectedItem).MonikerString;
                            GenInfo.UseNonDefaultMic = true;
                        }
                    }
                    else
                    {
                        GenInfo.SelectedMic = string.Empty;
                        GenInfo.UseNonDefaultMic = false;
                    }
                }
                else
                {
                    GenInfo.SelectedMic = string.Empty;
                    GenInfo.UseNonDefaultMic = false;
                }

                // With no output selected, the stored audio output is left unchanged and not
                // cleared.
                if (mSystemAudio.SelectedItem != null)
                {
                    GenInfo.SelectedAudio = ((DirectX.Capture.Filter)mSystemAudio.SelectedItem).Identifier.ToString();
                }

                GenInfo.UseNewAudioRecording = chkUseNewRec.Checked;

                GenInfo.FlipCameraOrder = chkFlipOrder.Checked;

                // For a dialog shown modally, setting DialogResult closes it.
                this.DialogResult = DialogResult.OK;
            }

            /// <summary>
            /// Unless the dialog was cancelled, this runs UpdateSettings once while OK is still
            /// enabled, then disables OK so it does not run again.
            /// </summary>
            private void OptNetAdv_Closing(object sender, System.ComponentModel.CancelEventArgs e)
            {
                if (this.DialogResult != DialogResult.Cancel)
                {
                    if (btnOK.Enabled)
                    {
                        UpdateSettings();
                        btnOK.Enabled = false;
                    }
                }
            }

             #endregion

            #region Misc Methods

            /// <summary>
            /// A camera change counts as an edit only while the camera checkbox is checked; the mic
            /// combo follows the same rule with its own checkbox.
            /// </summary>
            private void cmbCamera_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (chkSelectCamera.Checked)
                {
                    btnOK.Enabled = true;
                }
            }

            private void chkSelectCamera_CheckedChanged(object sender, EventArgs e)
            {
                btnOK.Enabled = true;
            }

            private void UpdateSettings()
            {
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

            /// <summary>
            /// Cancels the dialog and returns false; IdleTimeReached also cancels but returns true.
            /// </summary>
            public bool AppReLaunched()
            {
                this.DialogResult = DialogResult.Cancel;
                return false;
            }

            public bool IdleTimeReached()
            {
                this.DialogResult = DialogResult.Cancel;
                return true;
            }

            public bool GoBackReached()
            {
                return false;
            }

            public Form Form
            {
                get
                {
                    return this;
                }
            }

            #endregion

            private void cmbMic_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (chkMic.Checked)
                {
                    btnOK.Enabled = true;
                }
            }

            private void chkMic_CheckedChanged(object sender, EventArgs e)
            {
                btnOK.Enabled = true;
            }

            /// <summary>
            /// Enables or disables the microphone controls as the new recording option changes, so
            /// a mic can be chosen only when it applies.
            /// </summary>
            private void chkUseNewRec_CheckedChanged(object sender, EventArgs e)
            {
                btnOK.Enabled = true;

                pnlSelectMic.Enabled = chkUseNewRec.Checked;
            }

            private void chkFlipOrder_CheckedChanged(object sender, EventArgs e)
            {
                btnOK.Enabled = true;
            }

            private void mSystemAudio_SelectedIndexChanged(object sender, EventArgs e)
            {
                btnOK.Enabled = true;
            }

    }
}
