/*
 * Hosts one PocketQuestion on screen and acts as its IQuestionContainer. Init builds the child
 * controls (header image, question text as an HTML label or plain label, optional rich text box,
 * instructions, error label, attachments button, spec panel, and No Answer and End of list check
 * boxes). Render then hands those controls to the question through Attach each time the question
 * is shown. The question's Answered, HeightChanged and ShowKeyboard events are raised again as
 * this control's own events. Attachments open in the attachment viewer or play as sounds through a
 * Windows Media Player COM object held in mPlayer, which StopSound, Clear and Detach share. HTML
 * images whose source uses the attachment prefixes are resolved in the ImageLoad handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Logic = SurveyToGo.Logic;
using PCQuestionsGUI = SurveyToGo.PCQuestionsGUI;
using FontLib = SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.QuestionsGUI;
using System.Runtime.InteropServices;
using SurveyToGo.Resources;
using SurveyToGo.Pocket.ExtraTools;
using Microsoft.VisualBasic;
using System.IO;
using Ex = SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Pocket.Controls
{
    using Pocket = SurveyToGo.ControlLib.Pocket;

    /// <summary>
    /// Exposes its form's page height and time on page, its render settings' parent panel, and
    /// itself as container, so the attached PocketQuestion can size and place its content.
    /// </summary>
    public class QuestionControl : Control, PCQuestionsGUI.IQuestionContainer
    {
        private CheckBox checkNoAnswer;
        private CheckBox checkEndOfList;

        /// <summary>
        /// Holds an HtmlLabel when the question uses HTML and a plain Label otherwise, so it is
        /// typed as Control and cast where label-specific members are needed.
        /// </summary>
        private Control lblQText;
        /// <summary>
        /// Created only in HTML mode and starts hidden; it stays null otherwise, which is why every
        /// use checks for null.
        /// </summary>
        private Label lblQTextBackup;
        /// <summary>
        /// Created only when the question uses RTF; otherwise it stays null and is passed to Attach
        /// as null.
        /// </summary>
        private RichTextBox lblRTF;

        private Control lblError;
        private Label lblInstructions;

        private Panel panelQuestionSpec;

        /// <summary>
        /// Null when either of the shorter constructors is used; Init then skips placing the check
        /// boxes.
        /// </summary>
        private QuestionFormV2 mForm;
        public QuestionFormV2.RenderSettings RenderSettings;
        
        private PictureBox mHeaderImage;

        /// <summary>
        /// Position of the next image placeholder in the HTML text; Render resets it to 0 and
        /// ImageLoad advances it once per placeholder image request.
        /// </summary>
        private int mImagePlaceholderIndex;
        /// <summary>
        /// Number of placeholder prefixes found in the display text, recounted each time the cached
        /// attachment list is rebuilt.
        /// </summary>
        private int mImagePlaceholderCount;

        /// <summary>
        /// Stays null until the property below first builds it; Render and Detach set it back to
        /// null so it is rebuilt from the current question text.
        /// </summary>
        private List<AttachViewData> mCachedQuestionAttachments;

        /// <summary>
        /// Created lazily by the sound-playing methods and released by Clear and Detach, which copy
        /// it to a local variable and null the field first.
        /// </summary>
        private WMPLib.WindowsMediaPlayer mPlayer = null;
        public Pocket.LorbenixButton btnViewAttachments;

        private Panel scrollPanelQuesText;

        private PCQuestionsGUI.PocketQuestion mQuestion;
        public PCQuestionsGUI.PocketQuestion PocketQuestion { get { return mQuestion; } }

        /// <summary>
        /// Chains down with a null question; InitGui reads mQuestion.UseHTML, so a question must be
        /// present before Init is called.
        /// </summary>
        public QuestionControl()
            : this(null)
        {
        }

        public QuestionControl(PCQuestionsGUI.PocketQuestion inPocketQuestion)
            : this(inPocketQuestion, null, null)
        {
        }

        /// <summary>
        /// Only stores the arguments; no child controls exist until Init runs InitGui.
        /// </summary>
        public QuestionControl(PCQuestionsGUI.PocketQuestion inPocketQuestion, QuestionFormV2 inForm, QuestionFormV2.RenderSettings inSettings)
        {
            mQuestion = inPocketQuestion;
            mForm = inForm;
            RenderSettings = inSettings;
        }

        /// <summary>
        /// All child widths are computed from this.Width at the moment of the call, so the control
        /// should already have its final width; ReRender later refreshes the label widths.
        /// </summary>
        public void Init(Logic.PCInstanceProp inPCProps, Font inQFont, Font inIFont, Font inErrorFont)
        {
            InitGui();

            if (mForm != null)
            {
                // Both check boxes sit 18 pixels above the maximum question height, and 64 pixels
                // higher again when the form shows its top banner; with a maximum height of 300
                // they land at 282, or at 218 with the banner.
                checkEndOfList.Top = PCQuestionsGUI.QuestionSizes.MaxQuestionHeight - 18 - (mForm.TopBannerVisible ? 64 : 0);
                checkNoAnswer.Top = PCQuestionsGUI.QuestionSizes.MaxQuestionHeight - 18 - (mForm.TopBannerVisible ? 64 : 0);
            }
            // Must run after InitGui, because it uses mHeaderImage and the width of
            // scrollPanelQuesText, and before the text panel is positioned below the image.
            HandleHeaderImage();

            scrollPanelQuesText.Top = mHeaderImage.Visible ? mHeaderImage.Bottom : 0;

            // A null font leaves the child control's default font in place; each control is also
            // checked because lblQTextBackup and lblRTF may not exist.
            if (inQFont != null && lblQText != null)
                lblQText.Font = inQFont;
            if (inQFont != null && lblQTextBackup != null)
                lblQTextBackup.Font = inQFont;
            if (inQFont != null && lblRTF != null)
                lblRTF.Font = inQFont;

            if (inErrorFont != null && lblError != null)
                lblError.Font = inErrorFont;
            if (inIFont != null && lblInstructions != null)
                lblInstructions.Font = inIFont;
        }

        /// <summary>
        /// Hides the image first, so it stays hidden when there is no header attachment, no file
        /// path, a missing file, or any exception while loading.
        /// </summary>
        private void HandleHeaderImage()
        {
            try
            {
                mHeaderImage.Visible = false;
                System.Guid questionImage = PocketQuestion.HeaderAttachment;
                if (questionImage != Guid.Empty)
                {
                    string path = AttachmentMgr.Manager.GetAttachment(questionImage, PocketQuestion.Survey);

                    if (path != string.Empty && System.IO.File.Exists(path))
                    {
                        Image im = Image.FromFile(path);
                        mHeaderImage.Image = im;
                        mHeaderImage.Visible = true;

                        // Full-width mode keeps the aspect ratio: a 600x400 image in a
                        // 300-pixel-wide box gets a height of 300*400/600 = 200, and the image is
                        // stretched to fit.
                        if (PocketQuestion.LogicQuestion.HeaderAttachmentFullWidth)
                        {
                            mHeaderImage.Left = 0;
                            mHeaderImage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            mHeaderImage.Height = (int)((float)mHeaderImage.Width * im.Height / im.Width);
                            mHeaderImage.SizeMode = PictureBoxSizeMode.StretchImage;
                        }
                        else
                        {
                            // Otherwise the picture keeps its natural size.
                            mHeaderImage.Height = im.Height;
                            mHeaderImage.SizeMode = PictureBoxSizeMode.AutoSize;

                            // For right-to-left questions, an image narrower than the text panel
                            // is pushed to the right edge and anchored right; a wider one stays at
                            // the left.
                            if (PocketQuestion.RTL && mHeaderImage.Width < scrollPanelQuesText.Width)
                            {
                                mHeaderImage.Left = scrollPanelQuesText.Width - mHeaderImage.Width;
                                mHeaderImage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                            }
                            else
                            {
                                mHeaderImage.Left = 0;
                                mHeaderImage.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            }
                        }

                        if (PocketQuestion.LogicQuestion.HeaderImageAttachAutoAdvanceOnClick)
                        {
                            // Removing the handler before adding it keeps repeated calls from
                            // attaching it twice and advancing more than once per click.
                            mHeaderImage.Click -= new EventHandler(mHeaderImage_OnClick);
                            mHeaderImage.Click += new EventHandler(mHeaderImage_OnClick);
                        }                            
                    }
                }
            }
            catch
            {
                mHeaderImage.Visible = false;
            }
        }

        /// <summary>
        /// Clicking the header image asks the engine to advance; it does nothing when there is no
        /// question or engine.
        /// </summary>
        void mHeaderImage_OnClick(object sender, EventArgs e)
        {
            if (mQuestion != null && mQuestion.Engine != null)
            {
                mQuestion.Engine.OnRequestAdvance();
            }
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// Creates and lays out every child control. The question text, backup, instructions and
        /// attachments button all start at (5, 8) inside the scroll panel; the question later
        /// repositions them through Attach and DoRelayout.
        /// </summary>
        protected void InitGui()
        {
            mHeaderImage = Pocket.Collector.Create<PictureBox>(new PictureBox());
            mHeaderImage.Location = new Point(0, 0);
            mHeaderImage.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlPanelsDelta, 56);
            mHeaderImage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            mHeaderImage.SizeMode = PictureBoxSizeMode.Zoom;
            mHeaderImage.Visible = false;

            btnViewAttachments = Pocket.Collector.Create<Pocket.LorbenixButton>(new Pocket.LorbenixButton());

            panelQuestionSpec = Pocket.Collector.Create(new Panel());
            checkNoAnswer = Pocket.Collector.Create(new CheckBox());
            checkEndOfList = new CheckBox();
            checkEndOfList.TabStop = false;
            checkNoAnswer.TabStop = false;
            lblError = Pocket.Collector.Create(new Label());
            lblError.TabStop = false;

            // In HTML mode, images in the text are supplied by QuestionControl_ImageLoad, and a
            // hidden plain-label backup is also created.
            if (mQuestion.UseHTML)
            {
                lblQText = Pocket.Collector.Create<HtmlRenderer.HtmlLabel>(new HtmlRenderer.HtmlLabel());
                ((HtmlRenderer.HtmlLabel)this.lblQText).ImageLoad += QuestionControl_ImageLoad;

                ((HtmlRenderer.HtmlLabel)this.lblQText).DescentFix = true;

                lblQTextBackup = Pocket.Collector.Create(new Label());
                lblQTextBackup.Visible = false;
                lblQTextBackup.UseMnemonic = false;
                lblQTextBackup.TabStop = false;
            }
            else
            {
                lblQText = Pocket.Collector.Create(new Label());
                ((System.Windows.Forms.Label)this.lblQText).UseMnemonic = false;
            }
            lblQText.TabStop = false;

            lblInstructions = Pocket.Collector.Create(new Label());

            scrollPanelQuesText = Pocket.Collector.Create(new Panel());

            scrollPanelQuesText.TabStop = false;
            panelQuestionSpec.Name = "panelQuestionSpec";
            panelQuestionSpec.Location = new Point(1, 76);
            panelQuestionSpec.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlPanelsDelta, 56);
            panelQuestionSpec.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelQuestionSpec.TabStop = false;

            // Setting the minimum and maximum size to the same width with height 0 fixes the
            // width, so AutoSize can only grow the control downwards and the text wraps.
            checkEndOfList.MinimumSize = checkEndOfList.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
            checkEndOfList.Location = new Point(5, this.Height - 20);
            checkEndOfList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            checkEndOfList.Text = "End of list";
            checkEndOfList.Visible = false;
            checkEndOfList.AutoSize = true;
            checkEndOfList.UseMnemonic = false;
            checkEndOfList.ForeColor = Color.Blue;
            checkEndOfList.CheckedChanged += checkEndOfList_CheckedChanged;

            checkNoAnswer.Location = new Point(152, 222);
            checkNoAnswer.Size = new Size(80, 16);
            checkNoAnswer.Text = "No Answer";
            checkNoAnswer.Visible = false;
            checkNoAnswer.CheckStateChanged += new EventHandler(checkNoAnswer_CheckStateChanged);

            scrollPanelQuesText.Controls.Add(lblQText);
            if (lblQTextBackup != null)
            {
                scrollPanelQuesText.Controls.Add(lblQTextBackup);
            }
            scrollPanelQuesText.Controls.Add(this.btnViewAttachments);
            if (mQuestion.UseRTF)
            {
                this.InitRTFControl();
            }
            // Initial height is 10 + 50 = 60 pixels; the question resizes the panel when it lays
            // out its content.
            scrollPanelQuesText.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlPanelsDelta, 10 + 50);   //60
            scrollPanelQuesText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            lblInstructions.MinimumSize = lblInstructions.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
            lblInstructions.Location = new Point(5, 8);
            lblInstructions.AutoSize = true;    
            lblInstructions.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 1);
            lblInstructions.Text = "lblInstructions";
            lblInstructions.UseMnemonic = false;
            scrollPanelQuesText.Controls.Add(lblInstructions);

            btnViewAttachments.Location = new Point(5, 8);
            btnViewAttachments.AutoSize = true;
            btnViewAttachments.CornerRadius = 15;
            btnViewAttachments.RoundCorners = (Pocket.Corners)15;
            btnViewAttachments.Click += new EventHandler(btnViewAttachments_Click);
            scrollPanelQuesText.Controls.Add(this.btnViewAttachments);

            lblError.MinimumSize = lblError.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
            lblError.ForeColor = Color.Red;
            // The error label starts below the attachments button plus 60 pixels.
            lblError.Location = new Point(5, btnViewAttachments.Height + 60);
            lblError.AutoSize = true;   
            lblError.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 6);
            lblError.Text = "lblError";
            if (lblError is System.Windows.Forms.Label)
            {
                ((System.Windows.Forms.Label)lblError).UseMnemonic = false;
            }

            lblQText.MinimumSize = lblQText.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
            lblQText.Location = new Point(5, 8);
            lblQText.AutoSize = true;
            lblQText.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 1);
            lblQText.Text = "lblQText";

            if (lblQTextBackup != null)
            {
                lblQTextBackup.MinimumSize = lblQTextBackup.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
                lblQTextBackup.Location = new Point(5, 8);
                lblQTextBackup.AutoSize = true;
                lblQTextBackup.Size = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 1);
                lblQTextBackup.Text = "lblQText";
            }

            // The header image, spec panel, check boxes, error label and text panel are direct
            // children of this control; the other labels live inside scrollPanelQuesText.
            this.BackColor = Color.White;
            Controls.Add(mHeaderImage);
            Controls.Add(panelQuestionSpec);            
            Controls.Add(checkNoAnswer);
            Controls.Add(checkEndOfList);
            Controls.Add(this.lblError);
            Controls.Add(scrollPanelQuesText);
            this.TabStop = false;
        }

        /// <summary>
        /// Does nothing until the question has been rendered. It stops any sound, recomputes the
        /// fixed label widths from the current Width, then has the question rebuild its text,
        /// recompute heights and relayout, in that order.
        /// </summary>
        public void ReRender()
        {
            if (mQuestion.Rendered)
            {
                StopSound();

                lblQText.MinimumSize = lblQText.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
                if (lblQTextBackup != null)
                {
                    lblQTextBackup.MinimumSize = lblQTextBackup.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
                }
                lblInstructions.MinimumSize = lblInstructions.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);
                checkEndOfList.MinimumSize = checkEndOfList.MaximumSize = new Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 0);

                mQuestion.HandleQuestionText();
                mQuestion.AdjustHeights();
                mQuestion.DoRelayout(null);
            }
        }

        /// <summary>
        /// Counts the image placeholder prefixes in the text the question displays (the
        /// highlighting pre-text when RenderAsTextHighlighting is set), then collects only the
        /// picture attachments. If an exception occurs before the list is created, the field stays
        /// null and the next read tries again; if it occurs later, the partly filled list is kept.
        /// </summary>
        private List<AttachViewData> CachedQuestionAttachments
        {
            get
            {
                if (mCachedQuestionAttachments == null)
                {
                    try
                    {
                        var text = (mQuestion.LogicQuestion.RenderAsTextHighlighting ? mQuestion.TextHighlightingFinalPreText : mQuestion.FinalDisplayText);
                        {
                            // Starting at minus the prefix length makes the first search begin at
                            // index 0; each later search resumes just past the previous match, so
                            // non-overlapping occurrences are counted, and text with the prefix
                            // twice gives a count of 2.
                            int start = -"dblstgatcph://".Length;
                            mImagePlaceholderCount = 0;
                            while ((start = text.IndexOf("dblstgatcph://", start + "dblstgatcph://".Length, StringComparison.InvariantCultureIgnoreCase)) >= 0)
                            {
                                mImagePlaceholderCount++;
                            }
                        }
                        mCachedQuestionAttachments = new List<AttachViewData>();
                        var v = AttachViewData.CreateFromQuestions(mQuestion.Engine, mQuestion);
                        foreach (var d in v)
                        {
                            if (d != null && d.GetViewerType() == eViewerType.Picture)
                            {
                                mCachedQuestionAttachments.Add(d);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                return mCachedQuestionAttachments;
            }
        }

        void QuestionControl_ImageLoad(object sender, HtmlRenderer.Entities.HtmlImageLoadEventArgs e)
        {
            try
            {
                if (e.Src.StartsWith("dblstgatc://", StringComparison.InvariantCultureIgnoreCase))
                {
                    var guid = new Guid(e.Src.Substring("dblstgatc://".Length));
                    var attachment = mQuestion.Survey.Attachments.GetAttachment(guid);
                    if (attachment != null)
                    {
                        var a = AttachViewData.Create(mQuestion.Engine, attachment, attachment.Description, attachment.Name, true, false, false);
                        if (a.GetViewerType() == eViewerType.Picture)
                        {
                            var fileName = a.GetFileName();
                            if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
                            {
                                e.Callback(Image.FromFile(fileName), new Rectangle());
                                e.Handled = true;
                            }
                        }
                    }
                }
                else if (e.Src.StartsWith("dblstgatcph://", StringComparison.InvariantCultureIgnoreCase) && CachedQuestionAttachments != null)
                {
                    // The index wraps by the placeholder count. With 3 placeholders and 2 cached
                    // pictures, requests 0 and 1 get images, request 2 gets none, and a further
                    // pass starts again at 0.
                    mImagePlaceholderIndex %= mImagePlaceholderCount;
                    if (mImagePlaceholderIndex < CachedQuestionAttachments.Count)
                    {
                        var fileName = CachedQuestionAttachments[mImagePlaceholderIndex].GetFileName();
                        if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
                        {
                            e.Callback(Image.FromFile(fileName), new Rectangle());
                            e.Handled = true;
                        }
                    }
                    // Advanced even when no image was supplied, so each placeholder stays paired
                    // with the picture at its position.
                    mImagePlaceholderIndex++;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the End of list box checked: unchecking it sets Checked back to true. The second
        /// CheckedChanged that this raises finds it checked and stops.
        /// </summary>
        void checkEndOfList_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkEndOfList.Checked)
                checkEndOfList.Checked = true;
        }

        /// <summary>
        /// Creates the read-only, borderless rich text box anchored on all four sides inside the
        /// text panel; it takes this control's background color only when a form was given.
        /// </summary>
        protected void InitRTFControl()
        {
            this.lblRTF = new RichTextBox();
            this.lblRTF.Anchor = System.Windows.Forms.AnchorStyles.Top
                                | System.Windows.Forms.AnchorStyles.Bottom
                                | System.Windows.Forms.AnchorStyles.Left
                                | System.Windows.Forms.AnchorStyles.Right;
            this.lblRTF.Font = SurveyToGo.ControlLib.Pocket.FontLib.PCQuestionFonts.Tahoma975Bold;
            this.lblRTF.Location = new System.Drawing.Point(5, 8);
            this.lblRTF.Multiline = true;
            this.lblRTF.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblRTF.ReadOnly = true;
            this.lblRTF.Name = "lblRTF";
            this.lblRTF.Size = new System.Drawing.Size(this.Width - PCQuestionsGUI.QuestionSizes.kPCQuestionControlLabelsDelta, 1);
            this.lblRTF.Text = "lblRTF";
            if (this.mForm != null)
                this.lblRTF.BackColor = this.BackColor;

            this.scrollPanelQuesText.Controls.Add(this.lblRTF);
        }

        /// <summary>
        /// The question is detached first (with true) and the spec panel is cleared and disposed
        /// before the controls are attached again, so the question starts from empty children each
        /// time. The out flag tells the caller whether to open attachments automatically; this
        /// method never opens them itself.
        /// </summary>
        public void Render(out bool outAutoShowAttachments)
        {
            StopSound();
            outAutoShowAttachments = false;
            if (mQuestion != null)
                mQuestion.Dettach(true);

            this.Clear();
            this.lblError.Visible = false;
            this.lblInstructions.Visible = false;
            this.btnViewAttachments.Visible = false;

            if (mQuestion.RTL)
            {
                // With right-to-left, the error label is anchored to the right so it follows the
                // right edge when the control resizes.
                RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                lblError.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
            else
            {
                RightToLeft = System.Windows.Forms.RightToLeft.No;
            }            

            bool attachmentsButtonVisible = false;
            if (mQuestion.HasAttachments)
            {
                outAutoShowAttachments = mQuestion.LogicQuestion.AutomaticallyViewAttachments;
                // The attachments button is offered only when the question has not suppressed it
                // and is not already showing its attachments in the body; Attach decides what to
                // do with the flag.
                if (!mQuestion.LogicQuestion.DoNotShowShowAttachButton && !mQuestion.EffctiveDisplayAttachmensInBody)
                    attachmentsButtonVisible = true;
            }
            else
            {
                btnViewAttachments.Visible = false;
            }
            
            mQuestion.Attach(lblRTF, lblQText, lblQTextBackup, lblError, lblInstructions, btnViewAttachments, attachmentsButtonVisible,
                             panelQuestionSpec, scrollPanelQuesText, checkNoAnswer, checkEndOfList, this);
            // Reset after Attach so the next HTML image pass starts with the first cached picture
            // and recounts placeholders from the newly attached text.
            mImagePlaceholderIndex = 0;
            mCachedQuestionAttachments = null;

            // Handlers are added with +=; Dispose removes one copy of each.
            mQuestion.Answered += new Pocket.NavigatorControl.IdxChangeEventHandler(mQuestion_Answered);
            mQuestion.HeightChanged += new EventHandler(mQuestion_HeightChanged);
            mQuestion.ShowKeyboard += new PCQuestionsGUI.PocketQuestion.ShowKeyboardDelegate(mQuestion_ShowKeyboard);            
        }

        
        /// <summary>
        /// Stops sound in every QuestionControl that shares this control's parent before showing
        /// attachments, so two questions do not play at once; a parent is required.
        /// </summary>
        void btnViewAttachments_Click(object sender, EventArgs e)
        {
            foreach(Control c in Parent.Controls)
            {
                if (c is QuestionControl)
                {
                    (c as QuestionControl).StopSound();
                }
            }
            ShowAttachments();
        }

        /// <summary>
        /// Clears the attachment cache and detaches the question with false (Render uses true),
        /// then closes and releases the media player. Errors while releasing are ignored.
        /// </summary>
        public void Detach()
        {
            if (mQuestion != null)
            {
                mCachedQuestionAttachments = null;
                mQuestion.Dettach(false);
            }
            try
            {
                if (mPlayer != null)
                {
                    mPlayer.close();
                    {
                        // The field is nulled before the COM object is released, so later calls
                        // see no player even if the release throws.
                        var player = mPlayer;
                        mPlayer = null;
                        Marshal.ReleaseComObject(player);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks backwards so removing a child does not shift the indexes still to be visited; each
        /// removed child is disposed, and then any media player is closed and released.
        /// </summary>
        private void Clear()
        {
            for (int i = panelQuestionSpec.Controls.Count - 1; i >= 0; --i)
            {
                if (panelQuestionSpec.Controls.Count > i && panelQuestionSpec.Controls[i] != null)
                {
                    // Index is pretty fixed after here, no removing or inserting on the indexed range, so this is ok.
                    Control c = panelQuestionSpec.Controls[i];
                    panelQuestionSpec.Controls.RemoveAt(i);
                    c.Dispose();
                }
            }
            try
            {
                if (mPlayer != null)
                {
                    mPlayer.close();
                    {
                        var player = mPlayer;
                        mPlayer = null;
                        Marshal.ReleaseComObject(player);
                    }
                }
            }
            catch
            {
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Stops sound even when called from the finalizer path. On explicit disposal it unhooks
        /// the question's events and disposes the header image, which was loaded with
        /// Image.FromFile and keeps its file locked until disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            StopSound();
            if (disposing)
            {
                mQuestion.Answered -= new Pocket.NavigatorControl.IdxChangeEventHandler(mQuestion_Answered);
                mQuestion.HeightChanged -= new EventHandler(mQuestion_HeightChanged);
                mQuestion.ShowKeyboard -= new PCQuestionsGUI.PocketQuestion.ShowKeyboardDelegate(mQuestion_ShowKeyboard);
                if (mHeaderImage != null && mHeaderImage.Image != null)
                {
                    var headerImage = mHeaderImage.Image;
                    mHeaderImage.Image = null;
                    headerImage.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        
        /// <summary>
        /// Passes the No Answer box's checked state to the question, both when it is checked and
        /// when it is cleared.
        /// </summary>
        private void checkNoAnswer_CheckStateChanged(object sender, EventArgs e)
        {
            mQuestion.SetAnswerNull(checkNoAnswer.Checked);
        }

        private void mQuestion_ShowKeyboard(bool inShowKeyboard)
        {
            if (ShowKeyboard != null)
            {
                ShowKeyboard(inShowKeyboard);
            }
        }

        /// <summary>
        /// Stops sound and forwards the answer only when someone is subscribed; with no subscriber
        /// the sound keeps playing.
        /// </summary>
        private void mQuestion_Answered(object sender, Ex.IdxChangeEventArgs e)
        {
            if (QuestionAnswered != null)
            {
                StopSound();
                QuestionAnswered(this, e);
            }
        }

        /// <summary>
        /// Resizes this control to the question's bottom edge and then raises HeightChanged. The
        /// inner try means listeners are still notified when reading the bottom fails, and the
        /// outer try keeps listener exceptions from escaping.
        /// </summary>
        private void OnHeightChanged(EventArgs e)
        {
            try
            {
                try
                {
                    this.Height = mQuestion.GetBottom();
                }
                catch(Exception exc)
                {
                    exc.ToString();
                }

                if (HeightChanged != null)
                    HeightChanged(this, e);
            }
            catch(Exception exc)
            {
                exc.ToString();
            }
        }
        
        #region IQuestionContainer Members
        public event EventHandler HeightChanged;
        public event Pocket.NavigatorControl.IdxChangeEventHandler QuestionAnswered;
        public event PCQuestionsGUI.PocketQuestion.ShowKeyboardDelegate ShowKeyboard;


        /// <summary>
        /// Returns the question's focused control for scrolling into view, or this control when
        /// nothing inside has focus.
        /// </summary>
        public Control ScrolllControlToView()
        {
            Control control = mQuestion.FocusedControl; 
            
            if (control == null)
                control = this;

            return control;
        }

        
        void mQuestion_HeightChanged(object sender, EventArgs e)
        {
            OnHeightChanged(e);
        }
        /// <summary>
        /// Delegates to the form; there is no fallback when no form was supplied.
        /// </summary>
        public int GetMaxHeight()
        {
            return mForm.GetPageHeight();
        }

        public Control ContainerControl
        {
            get { return this; }
        }

        #endregion

        #region IQuestionContainer Members


        public Panel ParentPanel
        {
            // Null when no render settings were supplied.
            get { return this.RenderSettings?.ParentPanel; }
        }

        #endregion

        #region IQuestionContainer Members


        public TimeSpan GetTimeOnPage()
        {
            return this.mForm.GetTimeOnPage();
        }

        #endregion

        /// <summary>
        /// A single sound marked PlaySoundNoUI plays at once with no viewer. Otherwise, if any
        /// attachment is not a silent sound, the viewer opens for all of them; if every one is a
        /// silent sound, they play as a playlist. After the viewer closes, the question counts as
        /// answered when AdvanceAfterAttachments is set or the viewer returns true. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        internal void ShowAttachments()
        {
            try
            {
                var flags = this.CreateFlags();

                var v = new List<AttachViewData>();
                v.AddRange(AttachViewData.CreateFromQuestions(mQuestion.Engine, mQuestion));
                if (v.Count > 0)
                {
                    Boolean showUI = false;
                    if(v.Count > 1)
                    {
                        showUI = true;
                    }
                    else
                    {
                        // With exactly one attachment, only a sound marked PlaySoundNoUI skips the
                        // viewer; any other single attachment opens it.
                        if (v[0].GetViewerType() == eViewerType.Sound)
                        {
                            var fileName = v[0].GetFileName();
                            if (v[0].PlaySoundNoUI)
                            {
                                PlayOneSoundNoUI(fileName);
                            }
                            else
                            {
                                showUI = true;
                            }
                        }
                        else
                        {
                            showUI = true;
                        }
                    }

                    if(showUI)
                    {
                        Boolean showNormalPlayback = false;

                        foreach (var a in v)
                        {
                            if (a.GetViewerType() != eViewerType.Sound || !a.PlaySoundNoUI)
                            {
                                showNormalPlayback = true;
                                break;
                            }
                        }

                        if (showNormalPlayback)
                        {
                            var l = new List<PCQuestionsGUI.PocketQuestion>();
                            l.Add(mQuestion);
                            var result = SurveyToGo.Pocket.Forms.AttachmentViewerV2.ShowAttachments(mForm, mQuestion.PocketSurvey, l, mQuestion.PocketSurvey.PCProps, flags);
                            if (mQuestion.LogicQuestion.AdvanceAfterAttachments || result)
                                this.mQuestion_Answered(this, Ex.IdxChangeEventArgs.CreateEmptyArgs());
                        }
                        else
                        {
                            PlayMultipleSoundsNoUI(v);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("QuestionControl::ShowAttachments", ex);
            }
        }

        /// <summary>
        /// Reuses the existing player after stopping it, builds a new playlist from the attachment
        /// files in order, and starts it at full volume without looping. Failures are reported
        /// through the engine's emulator message.
        /// </summary>
        private void PlayMultipleSoundsNoUI(List<AttachViewData> inAttachments)
        {
            try
            {
                if (mPlayer == null)
                {
                    mPlayer = new WMPLib.WindowsMediaPlayerClass();
                }
                else
                {
                    mPlayer.controls.stop();
                }

                var pl = mPlayer.playlistCollection.newPlaylist("new list");
                foreach (var s in inAttachments)
                {
                    WMPLib.IWMPMedia media = mPlayer.newMedia(s.GetFileName());
                    pl.appendItem(media);
                }
                mPlayer.settings.autoStart = true;
                mPlayer.settings.setMode("loop", false);
                mPlayer.currentPlaylist = pl;
                mPlayer.settings.volume = 100;

            }
            catch (Exception ex)
            {
                mQuestion.Engine.DoEmulatorMessage("QuestionControl::PlayMultipleSoundsNoUI failed: " + ex.ToString());
            }
        }
        /// <summary>
        /// Plays one file on the shared player with its UI hidden, stopping whatever that player
        /// was playing first.
        /// </summary>
        private void PlayOneSoundNoUI(String inPath)
        {
            try
            {
                if (mPlayer == null)
                {
                    mPlayer = new WMPLib.WindowsMediaPlayerClass();
                }
                else
                {
                    mPlayer.controls.stop();
                }
                mPlayer.uiMode = "invisible";
                mPlayer.URL = inPath;
                mPlayer.controls.play();
            }
            catch (Exception ex)
            {
                mQuestion.Engine.DoEmulatorMessage("QuestionControl::PlayOneSoundNoUI failed: " + ex.ToString());
            }
        }

        /// <summary>
        /// Only stops playback; the player object is kept for reuse and released later by Clear or
        /// Detach.
        /// </summary>
        public void StopSound()
        {
            if (mPlayer != null)
            {
                try
                {
                    mPlayer.controls.stop();
                }
                catch (Exception ex)
                {
                    mQuestion.Engine.DoEmulatorMessage("QuestionControl::StopSound failed: " + ex.ToString());
                }
            }
        }


        /// <summary>
        /// Starts from AutoScale and applies each question setting in turn; for example,
        /// VideosInSequence together with DoNotAutoFitAttachments gives AutoAdvanceMedia without
        /// AutoScale.
        /// </summary>
        private eAttachFlags CreateFlags()
        {
            var flags = eAttachFlags.AutoScale;

            if (mQuestion.LogicQuestion.VideosInSequence)
                flags |= eAttachFlags.AutoAdvanceMedia;
            if (mQuestion.LogicQuestion.DoNotAutoFitAttachments)
                flags &= ~eAttachFlags.AutoScale;
            if (mQuestion.LogicQuestion.DoNotShowVideoControls)
                flags |= eAttachFlags.HideMediaButtons;
            if (mQuestion.LogicQuestion.HideAttachmentDetailsToolBar)
                flags |= eAttachFlags.HideDetailsToolbar;
            if (mQuestion.LogicQuestion.HideAttachmentPrevNext)
                flags |= eAttachFlags.HideNextBack;
            if (mQuestion.LogicQuestion.ShowSkipVideoButton)
                flags |= eAttachFlags.ShowSkipButton;

            return flags;
        }

        /// <summary>
        /// Uses the same advance rule as ShowAttachments: advance when the question always advances
        /// after attachments or when the viewer asks for it.
        /// </summary>
        internal void AfterAttachmentViewerClosed(bool inAdvanceQuestion)
        {
            if(mQuestion.LogicQuestion.AdvanceAfterAttachments || inAdvanceQuestion)
            {
                this.mQuestion_Answered(this, Ex.IdxChangeEventArgs.CreateEmptyArgs());
            }
        }
    }
}
