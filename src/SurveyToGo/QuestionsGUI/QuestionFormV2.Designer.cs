#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Pocket.Properties;
using SurveyToGo.Resources;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Dimensions;
using SurveyToGo.Dimensions.Runner;
#endregion

namespace SurveyToGo.QuestionsGUI
{
    public partial class QuestionFormV2 : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm, IUIMgr, IExecutionProvider
    {
        private void mTimerLoad_Tick(object sender, EventArgs e)
        {
            mTimerLoad.Enabled = false;

            if (this.mPocketSurvey.CurrentSubject.ReviewerComment != null)
            {
                string comment = this.mPocketSurvey.CurrentSubject.ReviewerComment.Trim();

                if (comment != string.Empty)
                {
                    DBLMessageBox.Show(this, comment, SurveyToGo.Resources.ResMgr.GetString(SurveyToGo.Pocket.Forms.eResStringsQuestionForm.msg_ttl_QuestionForm_Comments));
                }
            }

            if (this.mPocketSurvey.CurrentSubject.ShowVersionChange)
            {
                this.mPocketSurvey.CurrentSubject.ShowVersionChange = false;
                DBLMessageBox.Show(this, UILogic.GetSurveyText(this.mPocketSurvey, eUIPartsSubType.QuestionFormSurveyChangedWarning), string.Empty);
            }

            if (this.mPocketSurvey.FirstQuesInCurrPage == null)
            {
                mHideForwardButtonUL = false;
                mHideBackButtonUL = false; 
                mPocketSurvey.RunSurveyStartScript();

                if (mPocketSurvey.Survey.RunAsDimensions && mPocketSurvey.SurveyStatus != eSurveyStatus.New)
                {
                    var dimPocketSurvey = (SurveyToGo.Pocket.ScriptablePocketSurvey)mPocketSurvey;
                    ((DimInterviewInfo)dimPocketSurvey.Runner.IOM.Info).InnerIsRestart = true;
                    IdxChangeEventArgs args = IdxChangeEventArgs.CreateEmptyArgs();
                    args.NavDir = eNavDir.Next;
                    navigator_IndexChanged(this, args);
                    ((DimInterviewInfo)dimPocketSurvey.Runner.IOM.Info).InnerIsRestart = false;
                    switch (dimPocketSurvey.Runner.ShouldStartRecording)
                    {
                        case DimensionsLogic.eStartRecording.VideoWithSound:
                            ((IVideoRec)dimPocketSurvey.VideoRec).StartCapturing(true);
                            break;
                        case DimensionsLogic.eStartRecording.VideoSilent:
                            ((IVideoRec)dimPocketSurvey.VideoRec).StartCapturing(false);
                            break;
                        case DimensionsLogic.eStartRecording.SoundULonlyNoVideo:
                            dimPocketSurvey.SoundRecUL.StartRecording();
                            break;
                        case DimensionsLogic.eStartRecording.SoundOnlyNoVideo:
                            dimPocketSurvey.SoundRec.StartRecording();
                            break;
                    }
                }
                else
                {
                    navigator_IndexChanged(this, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
                }

            }
            else if (mPocketSurvey.SurveyStatus == eSurveyStatus.EditNotCompleted && mPocketSurvey.FirstTimeAfterReturn)
            {
                IdxChangeEventArgs e1 = IdxChangeEventArgs.CreateEmptyArgs();
                e1.LogDescription = "Continuing Uploaded Stopped Interview";
                e1.NewIndex = mPocketSurvey.CurrentPageIndex;
                e1.NavDir = eNavDir.JumpToPageIdx;
                mPocketSurvey.CurrentPageIndex = -1;
                navigator_IndexChanged(this, e1);
            }

            navigator.SetValues(mPocketSurvey.PagesCount, mPocketSurvey.VisiblePagesCount,
                                mPocketSurvey.CurrentPageIndex + 1, mPocketSurvey.VisiblePageIndex + 1);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (panelQuestions != null)
                {
                    panelQuestions.Dispose();
                    panelQuestions = null;
                }

                if (panelQuestionsExtendScreen != null)
                {
                    panelQuestionsExtendScreen.Dispose();
                    panelQuestionsExtendScreen = null;
                }

                if (timerNavBar != null)
                {
                    timerNavBar.Tick -= new EventHandler(timerNavBar_Tick);
                    timerNavBar.Enabled = false;
                    timerNavBar.Dispose();
                    timerNavBar = null;
                }

                if (timerAutoSave != null)
                {
                    timerAutoSave.Tick -= new EventHandler(this.timerAutoSave_Tick);
                    timerAutoSave.Enabled = false;
                    timerAutoSave.Dispose();
                    timerAutoSave = null;
                }
            }
        }

        #region Designer Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionFormV2));
            this.panelQuestions = new System.Windows.Forms.FlowLayoutPanel();
            this.panelQuestionsExtendScreen = new System.Windows.Forms.FlowLayoutPanel();
            this.mTimerLoad = new System.Windows.Forms.Timer(this.components);
            this.labelTopBanner = new System.Windows.Forms.Label();
            this.labelChapter = new System.Windows.Forms.Label();
            this.labelCountdown = new System.Windows.Forms.Label();
            this.btnStop = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.imgListButtons = new System.Windows.Forms.ImageList(this.components);
            this.btnSave = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnNote = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnAttach = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnViewAttachments = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnTools = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuTools = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuChapters = new SurveyToGo.Pocket.ExtraTools.ChapterMenuItem();
            this.menuSaveForMe = new System.Windows.Forms.ToolStripMenuItem();
            this.surveyDeviceIDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imgListButtonsSmall = new System.Windows.Forms.ImageList(this.components);
            this.btnChildSurveys = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuChildSurveys = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuAddChildSurvey = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditChildSurvey = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFastSwitch = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuFastSwitch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnLanguages = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuLanguages = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnActions = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.menuActions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pMenuButtons = new System.Windows.Forms.Panel();
            this.panelTopBanners = new System.Windows.Forms.Panel();
            this.panelLogo = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelCustomHeader = new System.Windows.Forms.Panel();
            this.pBaseForm.SuspendLayout();
            this.menuTools.SuspendLayout();
            this.menuChildSurveys.SuspendLayout();
            this.pMenuButtons.SuspendLayout();
            this.panelTopBanners.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.panel2);
            this.pBaseForm.Controls.Add(this.panelTopBanners);
            this.pBaseForm.Controls.Add(this.panelCustomHeader);
            this.pBaseForm.Controls.Add(this.panelLogo);
            this.pBaseForm.Controls.Add(this.pMenuButtons);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // panelQuestions
            // 
            resources.ApplyResources(this.panelQuestions, "panelQuestions");
            this.panelQuestions.Name = "panelQuestions";
            this.panelQuestions.Resize += new System.EventHandler(this.panelQuestions_SizeChanged);
            // 
            // panelQuestionsExtendScreen
            // 
            resources.ApplyResources(this.panelQuestionsExtendScreen, "panelQuestionsExtendScreen");
            this.panelQuestionsExtendScreen.Name = "panelQuestionsExtendScreen";
            // 
            // mTimerLoad
            // 
            this.mTimerLoad.Interval = 200;
            this.mTimerLoad.Tick += new System.EventHandler(this.mTimerLoad_Tick);
            // 
            // labelTopBanner
            // 
            resources.ApplyResources(this.labelTopBanner, "labelTopBanner");
            this.labelTopBanner.Name = "labelTopBanner";
            // 
            // labelChapter
            // 
            resources.ApplyResources(this.labelChapter, "labelChapter");
            this.labelChapter.Name = "labelChapter";
            // 
            // labelCountdown
            // 
            resources.ApplyResources(this.labelCountdown, "labelCountdown");
            this.labelCountdown.ForeColor = System.Drawing.Color.Red;
            this.labelCountdown.Name = "labelCountdown";
            // 
            // btnStop
            // 
            this.btnStop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(9)))), ((int)(((byte)(14)))));
            this.btnStop.Checked = false;
            this.btnStop.CornerRadius = 15;
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.ForeColor = System.Drawing.Color.White;
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnStop.ImageIndex = 0;
            this.btnStop.ImageList = this.imgListButtons;
            this.btnStop.Name = "btnStop";
            this.btnStop.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnStop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnStop.Click += new System.EventHandler(this.menuStrip_OnStop);
            // 
            // imgListButtons
            // 
            this.imgListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListButtons.ImageStream")));
            this.imgListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListButtons.Images.SetKeyName(0, "cancel.gif");
            this.imgListButtons.Images.SetKeyName(1, "save.gif");
            this.imgListButtons.Images.SetKeyName(2, "note.gif");
            this.imgListButtons.Images.SetKeyName(3, "attach.gif");
            this.imgListButtons.Images.SetKeyName(4, "SaveForMe.gif");
            this.imgListButtons.Images.SetKeyName(5, "SaveForMePushed.gif");
            this.imgListButtons.Images.SetKeyName(6, "ShowAttachments.gif");
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnSave.Checked = false;
            this.btnSave.CornerRadius = 15;
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSave.ImageIndex = 1;
            this.btnSave.ImageList = this.imgListButtons;
            this.btnSave.Name = "btnSave";
            this.btnSave.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnSave.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSave.Click += new System.EventHandler(this.menuStrip_OnSave);
            // 
            // btnNote
            // 
            this.btnNote.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnNote.Checked = false;
            this.btnNote.CornerRadius = 15;
            resources.ApplyResources(this.btnNote, "btnNote");
            this.btnNote.ForeColor = System.Drawing.Color.White;
            this.btnNote.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnNote.ImageIndex = 2;
            this.btnNote.ImageList = this.imgListButtons;
            this.btnNote.Name = "btnNote";
            this.btnNote.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnNote.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnNote.Click += new System.EventHandler(this.menuStrip_OnNote);
            // 
            // btnAttach
            // 
            this.btnAttach.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnAttach.Checked = false;
            this.btnAttach.CornerRadius = 15;
            resources.ApplyResources(this.btnAttach, "btnAttach");
            this.btnAttach.ForeColor = System.Drawing.Color.White;
            this.btnAttach.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAttach.ImageIndex = 3;
            this.btnAttach.ImageList = this.imgListButtons;
            this.btnAttach.Name = "btnAttach";
            this.btnAttach.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnAttach.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnAttach.Click += new System.EventHandler(this.menuStrip_OnCollectMultimedia);
            // 
            // btnViewAttachments
            // 
            this.btnViewAttachments.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnViewAttachments.Checked = false;
            this.btnViewAttachments.CornerRadius = 15;
            resources.ApplyResources(this.btnViewAttachments, "btnViewAttachments");
            this.btnViewAttachments.ForeColor = System.Drawing.Color.White;
            this.btnViewAttachments.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnViewAttachments.ImageIndex = 6;
            this.btnViewAttachments.ImageList = this.imgListButtons;
            this.btnViewAttachments.Name = "btnViewAttachments";
            this.btnViewAttachments.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnViewAttachments.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnViewAttachments.Click += new System.EventHandler(this.menuStrip_OnAttach);
            // 
            // btnTools
            // 
            resources.ApplyResources(this.btnTools, "btnTools");
            this.btnTools.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnTools.Checked = false;
            this.btnTools.ContextMenuStrip = this.menuTools;
            this.btnTools.CornerRadius = 15;
            this.btnTools.ForeColor = System.Drawing.Color.White;
            this.btnTools.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnTools.ImageIndex = 0;
            this.btnTools.ImageList = this.imgListButtonsSmall;
            this.btnTools.Name = "btnTools";
            this.btnTools.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnTools.Click += new System.EventHandler(this.btnTools_Click);
            // 
            // menuTools
            // 
            this.menuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuChapters,
            this.menuSaveForMe,
            this.surveyDeviceIDToolStripMenuItem});
            this.menuTools.Name = "menuTools";
            this.menuTools.ShowCheckMargin = true;
            this.menuTools.ShowImageMargin = false;
            resources.ApplyResources(this.menuTools, "menuTools");
            // 
            // menuChapters
            // 
            this.menuChapters.ExecuteChapter = null;
            this.menuChapters.Name = "menuChapters";
            resources.ApplyResources(this.menuChapters, "menuChapters");
            this.menuChapters.DropDownOpening += new System.EventHandler(this.mitChapters_Popup);
            // 
            // menuSaveForMe
            // 
            this.menuSaveForMe.CheckOnClick = true;
            this.menuSaveForMe.Name = "menuSaveForMe";
            resources.ApplyResources(this.menuSaveForMe, "menuSaveForMe");
            this.menuSaveForMe.Click += new System.EventHandler(this.tsBtnSaveForMe_Click);
            // 
            // surveyDeviceIDToolStripMenuItem
            // 
            this.surveyDeviceIDToolStripMenuItem.Name = "surveyDeviceIDToolStripMenuItem";
            resources.ApplyResources(this.surveyDeviceIDToolStripMenuItem, "surveyDeviceIDToolStripMenuItem");
            this.surveyDeviceIDToolStripMenuItem.Click += new System.EventHandler(this.surveyDeviceIDToolStripMenuItem_Click);
            // 
            // imgListButtonsSmall
            // 
            this.imgListButtonsSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListButtonsSmall.ImageStream")));
            this.imgListButtonsSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListButtonsSmall.Images.SetKeyName(0, "expandDown.gif");
            // 
            // btnChildSurveys
            // 
            resources.ApplyResources(this.btnChildSurveys, "btnChildSurveys");
            this.btnChildSurveys.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnChildSurveys.Checked = false;
            this.btnChildSurveys.ContextMenuStrip = this.menuChildSurveys;
            this.btnChildSurveys.CornerRadius = 15;
            this.btnChildSurveys.ForeColor = System.Drawing.Color.White;
            this.btnChildSurveys.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnChildSurveys.ImageIndex = 0;
            this.btnChildSurveys.ImageList = this.imgListButtonsSmall;
            this.btnChildSurveys.Name = "btnChildSurveys";
            this.btnChildSurveys.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnChildSurveys.Click += new System.EventHandler(this.btnChildSurveys_Click);
            // 
            // menuChildSurveys
            // 
            this.menuChildSurveys.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAddChildSurvey,
            this.menuEditChildSurvey});
            this.menuChildSurveys.Name = "menuChildSurveys";
            this.menuChildSurveys.ShowCheckMargin = true;
            this.menuChildSurveys.ShowImageMargin = false;
            resources.ApplyResources(this.menuChildSurveys, "menuChildSurveys");
            // 
            // menuAddChildSurvey
            // 
            this.menuAddChildSurvey.Name = "menuAddChildSurvey";
            resources.ApplyResources(this.menuAddChildSurvey, "menuAddChildSurvey");
            // 
            // menuEditChildSurvey
            // 
            this.menuEditChildSurvey.Name = "menuEditChildSurvey";
            resources.ApplyResources(this.menuEditChildSurvey, "menuEditChildSurvey");
            this.menuEditChildSurvey.Click += new System.EventHandler(this.tsBtnEditChildSurveysEditAll_Click);
            // 
            // btnFastSwitch
            // 
            resources.ApplyResources(this.btnFastSwitch, "btnFastSwitch");
            this.btnFastSwitch.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnFastSwitch.Checked = false;
            this.btnFastSwitch.ContextMenuStrip = this.menuFastSwitch;
            this.btnFastSwitch.CornerRadius = 15;
            this.btnFastSwitch.ForeColor = System.Drawing.Color.White;
            this.btnFastSwitch.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFastSwitch.ImageIndex = 0;
            this.btnFastSwitch.ImageList = this.imgListButtonsSmall;
            this.btnFastSwitch.Name = "btnFastSwitch";
            this.btnFastSwitch.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnFastSwitch.Click += new System.EventHandler(this.btnFastSwitch_Click);
            // 
            // menuFastSwitch
            // 
            this.menuFastSwitch.Name = "menuFastSwitch";
            this.menuFastSwitch.ShowCheckMargin = true;
            this.menuFastSwitch.ShowImageMargin = false;
            resources.ApplyResources(this.menuFastSwitch, "menuFastSwitch");
            // 
            // btnLanguages
            // 
            resources.ApplyResources(this.btnLanguages, "btnLanguages");
            this.btnLanguages.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnLanguages.Checked = false;
            this.btnLanguages.ContextMenuStrip = this.menuLanguages;
            this.btnLanguages.CornerRadius = 15;
            this.btnLanguages.ForeColor = System.Drawing.Color.White;
            this.btnLanguages.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnLanguages.ImageIndex = 0;
            this.btnLanguages.ImageList = this.imgListButtonsSmall;
            this.btnLanguages.Name = "btnLanguages";
            this.btnLanguages.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnLanguages.Click += new System.EventHandler(this.btnLanguages_Click);
            // 
            // menuLanguages
            // 
            this.menuLanguages.Name = "menuLanguages";
            this.menuLanguages.ShowCheckMargin = true;
            this.menuLanguages.ShowImageMargin = false;
            resources.ApplyResources(this.menuLanguages, "menuLanguages");
            this.menuLanguages.Opening += new System.ComponentModel.CancelEventHandler(this.menuLanguages_Opening);
            // 
            // btnActions
            // 
            resources.ApplyResources(this.btnActions, "btnActions");
            this.btnActions.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnActions.Checked = false;
            this.btnActions.ContextMenuStrip = this.menuActions;
            this.btnActions.CornerRadius = 15;
            this.btnActions.ForeColor = System.Drawing.Color.White;
            this.btnActions.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnActions.ImageIndex = 0;
            this.btnActions.ImageList = this.imgListButtonsSmall;
            this.btnActions.Name = "btnActions";
            this.btnActions.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight) | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft) | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnActions.Click += new System.EventHandler(this.btnActions_Click);
            // 
            // menuActions
            // 
            this.menuActions.Name = "menuActions";
            this.menuActions.ShowCheckMargin = true;
            this.menuActions.ShowImageMargin = false;
            resources.ApplyResources(this.menuActions, "menuActions");
            this.menuActions.Opening += new System.ComponentModel.CancelEventHandler(this.menuActions_Opening);
            // 
            // pMenuButtons
            // 
            this.pMenuButtons.Controls.Add(this.btnActions);
            this.pMenuButtons.Controls.Add(this.btnStop);
            this.pMenuButtons.Controls.Add(this.btnLanguages);
            this.pMenuButtons.Controls.Add(this.btnSave);
            this.pMenuButtons.Controls.Add(this.btnFastSwitch);
            this.pMenuButtons.Controls.Add(this.btnNote);
            this.pMenuButtons.Controls.Add(this.btnChildSurveys);
            this.pMenuButtons.Controls.Add(this.btnAttach);
            this.pMenuButtons.Controls.Add(this.btnTools);
            this.pMenuButtons.Controls.Add(this.btnViewAttachments);
            resources.ApplyResources(this.pMenuButtons, "pMenuButtons");
            this.pMenuButtons.Name = "pMenuButtons";
            // 
            // panelTopBanners
            // 
            resources.ApplyResources(this.panelTopBanners, "panelTopBanners");
            this.panelTopBanners.BackColor = System.Drawing.Color.Beige;
            this.panelTopBanners.Controls.Add(this.labelCountdown);
            this.panelTopBanners.Controls.Add(this.labelTopBanner);
            this.panelTopBanners.Controls.Add(this.labelChapter);
            this.panelTopBanners.Name = "panelTopBanners";
            // 
            // panelLogo
            // 
            resources.ApplyResources(this.panelLogo, "panelLogo");
            this.panelLogo.Name = "panelLogo";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panelQuestions);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panelCustomHeader
            // 
            resources.ApplyResources(this.panelCustomHeader, "panelCustomHeader");
            this.panelCustomHeader.Name = "panelCustomHeader";
            // 
            // QuestionFormV2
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
            this.Name = "QuestionFormV2";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            this.pBaseForm.PerformLayout();
            this.menuTools.ResumeLayout(false);
            this.menuChildSurveys.ResumeLayout(false);
            this.pMenuButtons.ResumeLayout(false);
            this.panelTopBanners.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void menuLanguages_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                this.ResetLanguageChecks(mPocketSurvey.Survey.CurrentLanguageID);
            }
            catch
            { }
        }
        #endregion

        private void tsBtnChildSurveys_Click(object sender, System.EventArgs e)
        {
            object obj = sender;
            ToolStripItem m = obj as ToolStripItem;

            if (m != null && m.Tag is Guid)
            {
                Guid itemSID = (Guid)m.Tag;
                bool forcedLogic = false;
                Subject subj = null;
                try
                {
                    foreach (PocketQuestion pq in mPageAttachmentQuestions)
                    {
                        pq.OnOpenChildSurvey();
                    }
                }
                catch
                {
                }
                mPocketSurvey.DoEmulatorMessage($"Add Child Survey: [{itemSID}], User Initiated: [true]");
                StartChildSurvey(itemSID,null, out forcedLogic, out subj);
            }
        }

        private void panelQuestions_SizeChanged(object sender, EventArgs e)
        {
            CalcLogoHeight();
            bool isWidthChange = false;
            if (!((WindowState == FormWindowState.Minimized)))
            {
                if (!mLastSize.HasValue || !(mLastSize.Value == panelQuestions.Size))
                {
                    if (mLastSize.HasValue)
                    {
                        isWidthChange = !(mLastSize.Value.Width == panelQuestions.Width);
                    }
                    mLastSize = panelQuestions.Size;
                    SurveyToGo.PCQuestionsGUI.QuestionSizes.SetQuestionSize(panelQuestions.ClientSize);

                    HandleSizeChange();
                    if (isWidthChange)
                    {
                        try
                        {
                            foreach (RenderSettings setting in mPrimarySettingsList)
                            {
                                SetQuestionControlsWidths(setting);
                            }

                        }
                        catch
                        {

                        }
            
                    }
                }
                Refresh();
            }
        }

        public void DoDelayedReLayout()
        {
            Timer timer = new Timer();
            timer.Interval = 5; 
            timer.Tick += tRelayoutPanel_Tick;
            timer.Enabled = true;
        }

        private void tRelayoutPanel_Tick(object sender, EventArgs e)
        {
            try
            {
                ((Timer)sender).Enabled = false;
                panelQuestions.PerformLayout();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                ((Timer)sender).Dispose();
            }
        }
    }

}
