/*
 * Lets the surveyor append a time-stamped note to the current subject's comment, using a modal
 * form kept in the static sForm. EditComment fills the box with the old comment, a time stamp and
 * an optional question tag, then shows the form. It returns the edited text only when the user
 * confirms and has changed something; otherwise it returns the stored comment unchanged.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using SurveyToGo.Logic;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket.Forms;

namespace SurveyToGo.Pocket.Forms
{
  public class CommentFormV2 : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm
  {
    #region Data
    private TextBox txtComment;
    static CommentFormV2 sForm;
    private System.ComponentModel.IContainer components;
    private SurveyToGo.ControlLib.Pocket.LorbenixButton btnSave;
    private SurveyToGo.ControlLib.Pocket.LorbenixButton btnCancel;
    private bool mIOpenedSIP;
    #endregion

    #region Properties
		/// <summary>
		/// outSet is true only when the result is OK and the trimmed text differs from the trimmed
		/// pre-filled text, so saving without typing after the stamp stores nothing. Example: the
		/// comment "Late start " at question 5 shows "Late start\r\n10:15:02 AM: [5] ", and typing
		/// "ok" returns that text followed by "ok".
		/// </summary>
		public static string EditComment(ISTGForm inParent, PocketSurvey inPocketSurvey, int inCurrQuesIdx, PCInstanceProp inPCProps, out bool outSet)
    {
      outSet = false;
      string comment = inPocketSurvey.CurrentSubject.SurveyorComment;
			string newComment = inPocketSurvey.CurrentSubject.SurveyorComment;
      
			if (sForm == null)
				sForm = new CommentFormV2();

      sForm.txtComment.Font = PCGeneralFonts.Tahoma9Regular;
      
			if (string.IsNullOrEmpty(comment))			
        sForm.txtComment.Text = string.Empty;
			else
				sForm.txtComment.Text = comment.Trim() + "\r\n";			
      sForm.txtComment.Text += DateTime.Now.ToLongTimeString() + ": ";
      // A question index of 0 or below adds no bracketed tag.
      if (inCurrQuesIdx > 0)
        sForm.txtComment.Text += string.Format("[{0}] ", inCurrQuesIdx);

      string shownText = sForm.txtComment.Text;
      sForm.SetHeaderProps(inPocketSurvey, inPCProps);
      // Save, Cancel and IdleTimeReached end the modal loop by setting DialogResult; an idle
      // timeout counts as OK.
      if (DlgUtil.DoModal(inParent, sForm, false, false) == DialogResult.OK)
      {        
        if (sForm.txtComment.Text.Trim() != shownText.Trim())
        {
          outSet = true;
          newComment = sForm.txtComment.Text;
        }			
      }
      return newComment;
    }

  	
		#endregion
    #region Construction and Destruction
		public bool GoBackReached()
		{
			return false;
		}

    /// <summary>
    /// Private, so the sForm that EditComment creates on first use is the only instance.
    /// </summary>
    private CommentFormV2()
    {
      InitializeComponent();
			pHeader.SetWelcomeMessage(Resources.ResMgr.GetString(ControlsV2.eHeaderStrings.HeaderComments));
      pHeader.SetUserName("");

      FooterVisible = true;
			SurveyNameVisible = false;

			// Set after InitializeComponent so it replaces the designer's fixed true.
			ShowKeyboard = GenInfo.FinalShowKeyboard;
    }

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommentFormV2));
      this.txtComment = new System.Windows.Forms.TextBox();
      this.btnSave = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
      this.btnCancel = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
      this.pBaseForm.SuspendLayout();
      this.SuspendLayout();
      // 
      // pBaseForm
      // 
      resources.ApplyResources(this.pBaseForm, "pBaseForm");
      this.pBaseForm.BackgroundImage = null;
      this.pBaseForm.Controls.Add(this.btnCancel);
      this.pBaseForm.Controls.Add(this.btnSave);
      this.pBaseForm.Controls.Add(this.txtComment);
      this.pBaseForm.Font = null;

      //
      // txtComment
      // 
      resources.ApplyResources(this.txtComment, "txtComment");
      this.txtComment.BackColor = System.Drawing.Color.Yellow;
			this.txtComment.BackgroundImage = null;
			this.txtComment.Font = null;
			this.txtComment.Name = "txtComment";
      // 
      // btnSave
      // 
      resources.ApplyResources(this.btnSave, "btnSave");
      this.btnSave.BackColor = System.Drawing.Color.FromArgb(35, 129, 51);
      this.btnSave.BackgroundImage = null;
      this.btnSave.Checked = false;
      this.btnSave.CornerRadius = 15;
      this.btnSave.ForeColor = System.Drawing.Color.White;
      this.btnSave.Name = "btnSave";
      this.btnSave.RoundCorners = Corners.All;
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.BackColor = System.Drawing.Color.FromArgb(162, 9, 14);
      this.btnCancel.BackgroundImage = null;
      this.btnCancel.Checked = false;
      this.btnCancel.CornerRadius = 15;
      this.btnCancel.ForeColor = System.Drawing.Color.White;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.RoundCorners = Corners.All;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // CommentForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackgroundImage = null;
      this.ClockVisible = true;
      this.CloseButtonBox = true;
      this.ControlBoxVisible = true;
      this.FooterVisible = true;
      this.HeaderVisible = true;
      this.MaximizeButtonBox = true;
      this.MinimizeButtonBox = true;
      this.Name = "CommentFormV2";
      this.ShowKeyboard = true;
      this.SurveyNameVisible = true;
      this.Load += new System.EventHandler(this.CommentForm_Load);
      this.pBaseForm.ResumeLayout(false);
      this.pBaseForm.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion

    private void CommentForm_Load(object sender, EventArgs e)
    {
      // The caret goes to the end so typing continues after the pre-filled stamp.
      txtComment.Focus();
      txtComment.Select(txtComment.TextLength, 0);
    }

    #region ISTGForm Members

    public void SetForground()
    {
      DlgUtil.BringToFront(this);
    }

    public Form Form
    {
      get { return this; }
    }
    #endregion

    #region ISTGForm Members

    public bool ReadyToReLaunch()
    {
      return true;
    }

    public bool AppReLaunched()
    {
      return true;
    }

    public bool IdleTimeReached()
    {
      DialogResult = System.Windows.Forms.DialogResult.OK;
      return true;
    }
    #endregion

    #region ISTGForm ButtonClick Members

    private void btnSave_Click(object sender, EventArgs e)
    {
      DialogResult = System.Windows.Forms.DialogResult.OK;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }
    #endregion
  }
}
