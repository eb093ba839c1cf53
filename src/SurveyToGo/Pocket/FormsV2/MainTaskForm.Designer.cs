namespace SurveyToGo.Pocket.FormsV2
{
    partial class MainTaskForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainTaskForm));
            this.pMain = new System.Windows.Forms.Panel();
            this.lblTaskData = new System.Windows.Forms.Label();
            this.lblAdditionalInfo = new System.Windows.Forms.Label();
            this.lblTaskID = new System.Windows.Forms.Label();
            this.lblLocationName = new System.Windows.Forms.Label();
            this.btnCancelTask = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.lblSurveyName = new System.Windows.Forms.Label();
            this.btnStartTask = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtCommentsHistory = new System.Windows.Forms.TextBox();
            this.btnAddComment = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.txtNewComment = new System.Windows.Forms.TextBox();
            this.lblComments = new System.Windows.Forms.Label();
            this.btnNextTask = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnPrevTask = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnBack = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnResetSubject = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnAcceptTask = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnFindLoc = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnSetAsComplete = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.pMain.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnSetAsComplete);
            this.pBaseForm.Controls.Add(this.btnFindLoc);
            this.pBaseForm.Controls.Add(this.btnAcceptTask);
            this.pBaseForm.Controls.Add(this.btnResetSubject);
            this.pBaseForm.Controls.Add(this.btnBack);
            this.pBaseForm.Controls.Add(this.btnPrevTask);
            this.pBaseForm.Controls.Add(this.btnNextTask);
            this.pBaseForm.Controls.Add(this.panel2);
            this.pBaseForm.Controls.Add(this.pMain);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // pMain
            // 
            resources.ApplyResources(this.pMain, "pMain");
            this.pMain.Controls.Add(this.lblTaskData);
            this.pMain.Controls.Add(this.lblAdditionalInfo);
            this.pMain.Controls.Add(this.lblTaskID);
            this.pMain.Controls.Add(this.lblLocationName);
            this.pMain.Controls.Add(this.btnCancelTask);
            this.pMain.Controls.Add(this.lblSurveyName);
            this.pMain.Controls.Add(this.btnStartTask);
            this.pMain.Name = "pMain";
            // 
            // lblTaskData
            // 
            resources.ApplyResources(this.lblTaskData, "lblTaskData");
            this.lblTaskData.Name = "lblTaskData";
            // 
            // lblAdditionalInfo
            // 
            resources.ApplyResources(this.lblAdditionalInfo, "lblAdditionalInfo");
            this.lblAdditionalInfo.Name = "lblAdditionalInfo";
            // 
            // lblTaskID
            // 
            resources.ApplyResources(this.lblTaskID, "lblTaskID");
            this.lblTaskID.Name = "lblTaskID";
            // 
            // lblLocationName
            // 
            resources.ApplyResources(this.lblLocationName, "lblLocationName");
            this.lblLocationName.Name = "lblLocationName";
            // 
            // btnCancelTask
            // 
            resources.ApplyResources(this.btnCancelTask, "btnCancelTask");
            this.btnCancelTask.BackColor = System.Drawing.Color.FromArgb(162, 9, 14);
            this.btnCancelTask.Checked = false;
            this.btnCancelTask.CornerRadius = 15;
            this.btnCancelTask.ForeColor = System.Drawing.Color.White;
            this.btnCancelTask.Name = "btnCancelTask";
            this.btnCancelTask.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnCancelTask.Click += new System.EventHandler(this.btnCancelTask_Click);
            // 
            // lblSurveyName
            // 
            resources.ApplyResources(this.lblSurveyName, "lblSurveyName");
            this.lblSurveyName.Name = "lblSurveyName";
            // 
            // btnStartTask
            // 
            resources.ApplyResources(this.btnStartTask, "btnStartTask");
            this.btnStartTask.BackColor = System.Drawing.Color.FromArgb(35, 129, 51);
            this.btnStartTask.Checked = false;
            this.btnStartTask.CornerRadius = 15;
            this.btnStartTask.ForeColor = System.Drawing.Color.White;
            this.btnStartTask.Name = "btnStartTask";
            this.btnStartTask.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnStartTask.Click += new System.EventHandler(this.btnStartTask_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.txtCommentsHistory);
            this.panel2.Controls.Add(this.btnAddComment);
            this.panel2.Controls.Add(this.txtNewComment);
            this.panel2.Controls.Add(this.lblComments);
            this.panel2.Name = "panel2";
            // 
            // txtCommentsHistory
            // 
            resources.ApplyResources(this.txtCommentsHistory, "txtCommentsHistory");
            this.txtCommentsHistory.Name = "txtCommentsHistory";
            this.txtCommentsHistory.ReadOnly = true;
            // 
            // btnAddComment
            // 
            resources.ApplyResources(this.btnAddComment, "btnAddComment");
            this.btnAddComment.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnAddComment.Checked = false;
            this.btnAddComment.CornerRadius = 15;
            this.btnAddComment.ForeColor = System.Drawing.Color.White;
            this.btnAddComment.Name = "btnAddComment";
            this.btnAddComment.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnAddComment.Click += new System.EventHandler(this.btnAddComment_Click);
            // 
            // txtNewComment
            // 
            resources.ApplyResources(this.txtNewComment, "txtNewComment");
            this.txtNewComment.Name = "txtNewComment";
            // 
            // lblComments
            // 
            resources.ApplyResources(this.lblComments, "lblComments");
            this.lblComments.Name = "lblComments";
            // 
            // btnNextTask
            // 
            resources.ApplyResources(this.btnNextTask, "btnNextTask");
            this.btnNextTask.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnNextTask.Checked = false;
            this.btnNextTask.CornerRadius = 15;
            this.btnNextTask.ForeColor = System.Drawing.Color.White;
            this.btnNextTask.Name = "btnNextTask";
            this.btnNextTask.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnNextTask.Click += new System.EventHandler(this.btnNextTask_Click);
            // 
            // btnPrevTask
            // 
            resources.ApplyResources(this.btnPrevTask, "btnPrevTask");
            this.btnPrevTask.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnPrevTask.Checked = false;
            this.btnPrevTask.CornerRadius = 15;
            this.btnPrevTask.ForeColor = System.Drawing.Color.White;
            this.btnPrevTask.Name = "btnPrevTask";
            this.btnPrevTask.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnPrevTask.Click += new System.EventHandler(this.btnPrevTask_Click);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.BackColor = System.Drawing.Color.FromArgb(162, 9, 14);
            this.btnBack.Checked = false;
            this.btnBack.CornerRadius = 15;
            this.btnBack.ForeColor = System.Drawing.Color.White;
            this.btnBack.Name = "btnBack";
            this.btnBack.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnResetSubject
            // 
            resources.ApplyResources(this.btnResetSubject, "btnResetSubject");
            this.btnResetSubject.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnResetSubject.Checked = false;
            this.btnResetSubject.CornerRadius = 15;
            this.btnResetSubject.ForeColor = System.Drawing.Color.White;
            this.btnResetSubject.Name = "btnResetSubject";
            this.btnResetSubject.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnResetSubject.Click += new System.EventHandler(this.btnResetSubject_Click);
            // 
            // btnAcceptTask
            // 
            resources.ApplyResources(this.btnAcceptTask, "btnAcceptTask");
            this.btnAcceptTask.BackColor = System.Drawing.Color.FromArgb(35, 129, 51);
            this.btnAcceptTask.Checked = false;
            this.btnAcceptTask.CornerRadius = 15;
            this.btnAcceptTask.ForeColor = System.Drawing.Color.White;
            this.btnAcceptTask.Name = "btnAcceptTask";
            this.btnAcceptTask.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnAcceptTask.Click += new System.EventHandler(this.btnAcceptTask_Click);
            // 
            // btnFindLoc
            // 
            resources.ApplyResources(this.btnFindLoc, "btnFindLoc");
            this.btnFindLoc.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnFindLoc.Checked = false;
            this.btnFindLoc.CornerRadius = 15;
            this.btnFindLoc.ForeColor = System.Drawing.Color.White;
            this.btnFindLoc.Name = "btnFindLoc";
            this.btnFindLoc.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnFindLoc.Click += new System.EventHandler(this.btnFindLoc_Click);
            // 
            // btnSetAsComplete
            // 
            resources.ApplyResources(this.btnSetAsComplete, "btnSetAsComplete");
            this.btnSetAsComplete.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
            this.btnSetAsComplete.Checked = false;
            this.btnSetAsComplete.CornerRadius = 15;
            this.btnSetAsComplete.ForeColor = System.Drawing.Color.White;
            this.btnSetAsComplete.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSetAsComplete.ImageIndex = 0;
            this.btnSetAsComplete.Name = "btnSetAsComplete";
            this.btnSetAsComplete.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnSetAsComplete.Click += new System.EventHandler(this.btnSetAsCompleted_Click);
            // 
            // MainTaskForm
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
            this.Name = "MainTaskForm";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            this.pMain.ResumeLayout(false);
            this.pMain.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pMain;
        private System.Windows.Forms.Label lblLocationName;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnCancelTask;
        private System.Windows.Forms.Label lblSurveyName;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnStartTask;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblComments;
        private System.Windows.Forms.TextBox txtNewComment;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnAddComment;
        private System.Windows.Forms.TextBox txtCommentsHistory;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnPrevTask;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnNextTask;
        private System.Windows.Forms.Label lblTaskID;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnBack;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnResetSubject;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnAcceptTask;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnFindLoc;
        private System.Windows.Forms.Label lblAdditionalInfo;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnSetAsComplete;
        private System.Windows.Forms.Label lblTaskData;
    }
}
