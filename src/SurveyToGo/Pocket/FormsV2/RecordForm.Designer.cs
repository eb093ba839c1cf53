namespace SurveyToGo.Pocket.FormsV2
{
    partial class RecordForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SurveyToGo.ControlLib.Pocket.BodyPanel bpMain;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnClose;
        private cswavrec.SoundRecControl soundRecControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordForm));
            this.bpMain = new SurveyToGo.ControlLib.Pocket.BodyPanel();
            this.soundRecControl1 = new cswavrec.SoundRecControl(cswavrec.SoundRecControl.eView.PC,
                                                                 GenInfo.UseNonDefaultMic ? GenInfo.SelectedMic : string.Empty,
                                                                 !GenInfo.EffectiveUseNewAudioRecording);
            this.btnClose = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.bpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // bpMain
            // 
            this.bpMain.BorderColor = System.Drawing.Color.Gray;
            this.bpMain.BorderWidth = 2;
            this.bpMain.Controls.Add(this.soundRecControl1);
            this.bpMain.Controls.Add(this.btnClose);
            this.bpMain.Curvature = 10;
            resources.ApplyResources(this.bpMain, "bpMain");
            this.bpMain.Name = "bpMain";
            // 
            // soundRecControl1
            // 
            resources.ApplyResources(this.soundRecControl1, "soundRecControl1");
            this.soundRecControl1.BackColor = System.Drawing.Color.White;
            this.soundRecControl1.Name = "soundRecControl1";
            this.soundRecControl1.Recorded = false;
            this.soundRecControl1.ShowRecord = true;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnClose.Checked = false;
            this.btnClose.CornerRadius = 15;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Name = "btnClose";
            this.btnClose.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click_1);
            // 
            // RecordForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RecordForm";
            this.Load += new System.EventHandler(this.RecordForm_Load);
            this.bpMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
