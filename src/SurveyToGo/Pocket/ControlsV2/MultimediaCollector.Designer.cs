namespace SurveyToGo.Pocket.ControlsV2
{
    partial class MultimediaCollector
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.pMainPanel = new System.Windows.Forms.Panel();
            this.btnAction = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnClear = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.lblComment = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pMainPanel
            // 
            this.pMainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pMainPanel.AutoScroll = true;
            this.pMainPanel.Location = new System.Drawing.Point(2, 40);
            this.pMainPanel.Name = "pMainPanel";
            this.pMainPanel.Size = new System.Drawing.Size(317, 259);
            this.pMainPanel.TabIndex = 6;
            // 
            // btnAction
            // 
            this.btnAction.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnAction.Checked = false;
            this.btnAction.CornerRadius = 15;
            this.btnAction.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.btnAction.ForeColor = System.Drawing.Color.White;
            this.btnAction.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnAction.Location = new System.Drawing.Point(136, 3);
            this.btnAction.Name = "btnAction";
            this.btnAction.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft | SurveyToGo.ControlLib.Pocket.Corners.BottomRight;
            this.btnAction.Size = new System.Drawing.Size(137, 28);
            this.btnAction.TabIndex = 5;
            this.btnAction.Text = "Take Action";
            this.btnAction.Click += new System.EventHandler(this.btnAction_Click);
            // 
            // btnClear
            // 
            this.btnClear.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnClear.Checked = false;
            this.btnClear.CornerRadius = 15;
            this.btnClear.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.btnClear.ForeColor = System.Drawing.Color.White;
            this.btnClear.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnClear.Location = new System.Drawing.Point(2, 3);
            this.btnClear.Name = "btnClear";
            this.btnClear.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft | SurveyToGo.ControlLib.Pocket.Corners.BottomRight;
            this.btnClear.Size = new System.Drawing.Size(92, 28);
            this.btnClear.TabIndex = 4;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // lblComment
            // 
            this.lblComment.Location = new System.Drawing.Point(25, 75);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(221, 124);
            this.lblComment.TabIndex = 0;
            // 
            // MultimediaCollector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.pMainPanel);
            this.Controls.Add(this.btnAction);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lblComment);
            this.Name = "MultimediaCollector";
            this.Size = new System.Drawing.Size(322, 302);
            this.ResumeLayout(false);

        }

        #endregion

        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnClear;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnAction;
        private System.Windows.Forms.Panel pMainPanel;
        private System.Windows.Forms.Label lblComment;
    }
}
