/*
 * Shows survey attachments in one modal viewer form that is created on first use and kept in the
 * static sForm for every later call. The three static entry points set up that shared instance and
 * open it modally through DlgUtil. For question attachments, ShowAttachments also clears the
 * viewer afterwards and returns mAdvanceQuestion. After every move, the navigation, close and skip
 * buttons are re-enabled from the embedded AttViewer, and the viewer calls OnNextAttachment back
 * so the skip-video button follows the attachment on screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;

using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket.Forms
{
	public class AttachmentViewerV2 : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm
	{
		#region Class Data
	  /// <summary>
	  /// Value returned by ShowAttachments. It is set only when a video is skipped on the last
	  /// attachment, and it is reset to false at the start of each ShowAttachments call because the
	  /// form is reused.
	  /// </summary>
	  bool mAdvanceQuestion  = false;
		PocketSurvey mPocketSurvey = null;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel pAttViewer;
    private SurveyToGo.Pocket.Controls.AttViewer attViewer1;
    private SurveyToGo.ControlLib.Pocket.LorbenixButton btnClose;
    private SurveyToGo.ControlLib.Pocket.LorbenixButton btnPrev;
    private SurveyToGo.ControlLib.Pocket.LorbenixButton btnNext;
    private SurveyToGo.ControlLib.Pocket.LorbenixButton btnSkipVideo;
    #endregion

    #region Properties
    #endregion

    #region Construction and Destruction		
		public static bool ShowAttachments(ISTGForm inParent, PocketSurvey inPocketSurvey, List<PocketQuestion> inQuestions, PCInstanceProp inPCProps,
			                                  eAttachFlags inFlags)
		{
		  // Because the instance is shared, each value below must be set again here, including the
		  // Prev/Next visibility that the single-attachment entry points turn off.
		  if (sForm == null)
		    sForm = new AttachmentViewerV2();

      sForm.mPocketSurvey = inPocketSurvey;
		  sForm.mAdvanceQuestion = false;
			// The viewer gets btnClose_Click and OnNextAttachment as callbacks, so it can close
			// the form and refresh the skip button itself.
			sForm.attViewer1.Init(inPocketSurvey, inQuestions, false, inFlags, sForm.btnClose_Click, sForm.OnNextAttachment);					
		  sForm.btnPrev.Visible = sForm.btnNext.Visible = true;
		  sForm.btnPrev.Enabled = sForm.attViewer1.PrevButtonEnabled();
		  sForm.btnNext.Enabled = sForm.attViewer1.NextButtonEnabled();
		  sForm.btnSkipVideo.Text = UILogic.GetSurveyText(inPocketSurvey, eUIPartsSubType.QuestionSkipVideo);
		  // The close button, the skip button and the header close box share one enabled state, so
		  // skipping is possible only when the viewer allows closing.
		  sForm.btnClose.Enabled = sForm.btnSkipVideo.Enabled = sForm.pHeader.CloseButtonBox = sForm.attViewer1.CloseButtonEnabled();

      sForm.SetHeaderProps(inPocketSurvey, inPCProps);
      DlgUtil.DoModal(inParent, sForm, true, true);
		  // Runs after the modal call returns, leaving the shared instance empty for the next
		  // caller.
		  sForm.attViewer1.ClearAttachments();
      return sForm.mAdvanceQuestion;
		}

	  private void OnNextAttachment(object sender, EventArgs e)
	  {
	    // Skip is visible only for a video whose flags include ShowSkipButton; any other viewer
	    // type, or a video without that flag, hides it.
	    if (this.attViewer1.GetCurrAttachViewerType == eViewerType.Video)
	    {
	      if ((this.attViewer1.mFlags & eAttachFlags.ShowSkipButton) != 0)
	      {
            this.btnSkipVideo.Visible = true;
          }
  	    else
          this.btnSkipVideo.Visible = false;
  	  }
  	  else
        this.btnSkipVideo.Visible = false;
  	}
		
    public AttachmentViewerV2()
    {
      InitializeComponent();
      this.Icon = Pocket.Properties.Resources.icoSTG;
			pHeader.SetWelcomeMessage(Text);
      pHeader.SetUserName("");
    
      // These override the designer's true values, so they must stay after InitializeComponent.
      FooterVisible = false;
		  SurveyNameVisible = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    public bool GoBackReached()
    {
      return false;
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      // When CloseApp reports true and a survey is attached, only an emulator message is sent; the
      // close itself is not cancelled.
      if (attViewer1.CloseApp())
				if (attViewer1.Survey != null)
					attViewer1.Survey.DoEmulatorMessage("Closing attachment viewer before playback finished");
      
      base.OnClosing(e);
    }

  	private void btnPrev_Click(object sender, EventArgs e)
		{
			attViewer1.ShowPrevAttachment();
			btnPrev.Enabled = attViewer1.PrevButtonEnabled();
			btnNext.Enabled = attViewer1.NextButtonEnabled();      
      sForm.pHeader.CloseButtonBox = btnClose.Enabled = attViewer1.CloseButtonEnabled();
    }

    private void btnNext_Click(object sender, EventArgs e)
		{
      DoNext();
		}

	  /// <summary>
	  /// Shared by the Next button and the skip button; after moving, all three button states are
	  /// read again from the viewer.
	  /// </summary>
	  private void DoNext()
	  {
			attViewer1.ShowNextAttachment();
			btnPrev.Enabled = attViewer1.PrevButtonEnabled();
			btnNext.Enabled = attViewer1.NextButtonEnabled();
      sForm.pHeader.CloseButtonBox = btnClose.Enabled = attViewer1.CloseButtonEnabled();
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
      Close();
    }  
	#endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentViewerV2));
      this.pAttViewer = new System.Windows.Forms.Panel();
      this.btnPrev = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
      this.btnNext = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
      this.btnClose = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
      this.attViewer1 = new SurveyToGo.Pocket.Controls.AttViewer();
      this.btnSkipVideo = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
      this.pBaseForm.SuspendLayout();
      this.pAttViewer.SuspendLayout();
      this.SuspendLayout();
      // 
      // pBaseForm
      // 
      resources.ApplyResources(this.pBaseForm, "pBaseForm");
      this.pBaseForm.BackgroundImage = null;
      this.pBaseForm.Controls.Add(this.pAttViewer);
      this.pBaseForm.Font = null;
      // 
      // pAttViewer
      // 
      this.pAttViewer.BackColor = System.Drawing.Color.Transparent;
      this.pAttViewer.Controls.Add(this.btnSkipVideo);
      resources.ApplyResources(this.pAttViewer, "pAttViewer");
      this.pAttViewer.BackgroundImage = null;
      this.pAttViewer.Controls.Add(this.btnPrev);
      this.pAttViewer.Controls.Add(this.btnNext);
      this.pAttViewer.Controls.Add(this.btnClose);
      this.pAttViewer.Controls.Add(this.attViewer1);
      this.pAttViewer.Font = null;
      this.pAttViewer.Name = "pAttViewer";
      // 
      // btnPrev
      // 
      resources.ApplyResources(this.btnPrev, "btnPrev");
      this.btnPrev.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
      this.btnPrev.BackgroundImage = null;
      this.btnPrev.Checked = false;
      this.btnPrev.CornerRadius = 15;
      this.btnPrev.ForeColor = System.Drawing.Color.White;
      this.btnPrev.Name = "btnPrev";
      this.btnPrev.RoundCorners = Corners.All;
      this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
      // 
      // btnNext
      // 
      resources.ApplyResources(this.btnNext, "btnNext");
      this.btnNext.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
      this.btnNext.BackgroundImage = null;
      this.btnNext.Checked = false;
      this.btnNext.CornerRadius = 15;
      this.btnNext.ForeColor = System.Drawing.Color.White;
      this.btnNext.Name = "btnNext";
      this.btnNext.RoundCorners = Corners.All;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnClose
      // 
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.BackColor = System.Drawing.Color.FromArgb(162, 9, 14);
      this.btnClose.BackgroundImage = null;
      this.btnClose.Checked = false;
      this.btnClose.CornerRadius = 15;
      this.btnClose.ForeColor = System.Drawing.Color.White;
      this.btnClose.Name = "btnClose";
      this.btnClose.RoundCorners = Corners.All;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // attViewer1
      // 
      resources.ApplyResources(this.attViewer1, "attViewer1");
      this.attViewer1.BackgroundImage = null;
      this.attViewer1.FitImageChecked = true;
      this.attViewer1.Font = null;
      this.attViewer1.Name = "attViewer1";
      this.attViewer1.ShowToolBar = true;
      // 
      // btnSkipVideo
      // 
      resources.ApplyResources(this.btnSkipVideo, "btnSkipVideo");
      this.btnSkipVideo.BackColor = System.Drawing.Color.FromArgb(26, 126, 169);
      this.btnSkipVideo.Checked = false;
      this.btnSkipVideo.CornerRadius = 15;
      this.btnSkipVideo.ForeColor = System.Drawing.Color.White;
      this.btnSkipVideo.Name = "btnSkipVideo";
      this.btnSkipVideo.RoundCorners = Corners.All;
      this.btnSkipVideo.Click += new System.EventHandler(this.btnSkipVideo_Click);
      // 
      // AttachmentViewerV2
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.BackgroundImage = null;
      this.ClockVisible = true;
      this.CloseButtonBox = true;
      this.ControlBoxVisible = true;
      this.FooterVisible = true;
      this.HeaderVisible = true;
      this.MaximizeButtonBox = true;
      this.MinimizeButtonBox = true;
      this.Name = "AttachmentViewerV2";
      this.ShowKeyboard = true;
      this.SurveyNameVisible = true;
      this.pBaseForm.ResumeLayout(false);
      this.pAttViewer.ResumeLayout(false);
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
      return true;
    }

    public bool IdleTimeReached()
    {
      // Setting DialogResult ends the modal loop, so an idle timeout closes the viewer.
      DialogResult = System.Windows.Forms.DialogResult.OK;
      return true;
    }

    public Form Form
    {
      get { return this; }
    }

		#endregion

    static AttachmentViewerV2 sForm;

		public static void ShowDeviceAttachments(ISTGForm inParent, string inPath, eViewerType inType, string inDescription)
		{
      if (sForm == null)
        sForm = new SurveyToGo.Pocket.Forms.AttachmentViewerV2();

      // Called before ShowAttachment, so skip visibility follows the viewer's state at that
      // moment; navigation is then hidden because only one file is shown.
      sForm.OnNextAttachment(sForm, EventArgs.Empty);
			sForm.attViewer1.ShowNav(false);
			sForm.btnNext.Visible = false;
			sForm.btnPrev.Visible = false;
			sForm.attViewer1.ShowAttachment(inType, inPath, inDescription);
			DlgUtil.DoModal(inParent, sForm, false, true);			
		}

    public static void ShowAttachmentForAddAttachment(ISTGForm inParent, string inPath, eViewerType inType, string inDescription, PocketSurvey inPocketSurvey, PCInstanceProp inPCProps)
    {
      if (sForm == null)
        sForm = new SurveyToGo.Pocket.Forms.AttachmentViewerV2();

      sForm.OnNextAttachment(sForm, EventArgs.Empty);
      sForm.attViewer1.ShowNav(false);
      sForm.btnNext.Visible = false;
      sForm.btnPrev.Visible = false;
      sForm.attViewer1.ShowAttachment(inType, inPath, inDescription);
      sForm.SetHeaderProps(inPocketSurvey, inPCProps);
      DlgUtil.DoModal(inParent, sForm, false, true);
    }

    private void btnSkipVideo_Click(object sender, EventArgs e)
    {
      bool advance;
      // Indexes are passed 1-based: with QuestionIndex 4 and CurrIndex 0, the survey gets 5 and 1.
      // With no current attachment, it gets -1, -1 and an empty name.
      AttachViewData mAttAttachment = this.attViewer1.CurrAttachment;
      if (mAttAttachment != null)
        advance = this.mPocketSurvey.OnVideoSkipped(mAttAttachment.QuestionIndex + 1, mAttAttachment.IterationIdxUser, this.attViewer1.CurrIndex + 1, mAttAttachment.DisplayName);
      else
        advance = this.mPocketSurvey.OnVideoSkipped(-1, -1, this.attViewer1.CurrIndex + 1, string.Empty);

      // While another attachment follows, the survey's answer is dropped and the viewer moves on;
      // only on the last attachment is the answer stored and the form closed.
      if (this.btnNext.Enabled)
        DoNext();
      else
      {
        this.mAdvanceQuestion = advance;
        this.Close();
      }
    }
	}
}
