/*
 * Shows a question that collects picture, video, sound, GPS or signature attachments and lets the
 * respondent page through those already captured for the current subject answer. Render builds the
 * Back/Next buttons, a counter label and a panel hosting a lazily created MultimediaCollector,
 * then subscribes to the shared MultiMedia holder's Added, Removed and Changed events. Each event
 * and each button click rebuilds or moves within mAttachQuestions using mCurrIdx, refreshes the
 * buttons and passes the selected item to the collector. DetachSpecific stops the collector,
 * clears the list and unsubscribes, so Render must run again before the controls are used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using static SurveyToGo.Pocket.MuMeHolder;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.ControlsV2;

namespace SurveyToGo.PCQuestionsGUI
{
    public sealed class QuestionMultimedia : PocketQuestion
    {
        
        private System.Windows.Forms.Panel mMainPanel;
        private System.Windows.Forms.Label mLabel;
        private System.Windows.Forms.Button mBtnBack;
        private System.Windows.Forms.Button mBtnNext;
        private MultimediaCollector mColl;
		
        /// <summary>
        /// Attachments of this question's type for the current subject answer, without silent
        /// recordings; BuildQuestAttach rebuilds the whole list each time.
        /// </summary>
        private List<CollectionItem> mAttachQuestions = new List<CollectionItem>();
        /// <summary>
        /// Lets validation build the list on demand when it runs before Render; DetachSpecific
        /// resets it.
        /// </summary>
        private bool mEverBuiltAttachmentsList = false;
        /// <summary>
        /// Index of the shown item; -1 until the first build, which sets it to 0 even for an empty
        /// list.
        /// </summary>
        private int mCurrIdx = -1;
        public QuestionMultimedia(SurveyToGo.Logic.Question inBaseQues)
            : base(inBaseQues) { }

        /// <summary>
        /// Removing with a new delegate instance matches the earlier subscription because delegate
        /// equality compares target and method; any exception from the removal is swallowed.
        /// </summary>
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            mLabel = null;
            mBtnBack = null;
            mBtnNext = null;
            mMainPanel = null;

            if (mColl != null)
            {
                mColl.Stop();
            }
            mColl = null;
            mEverBuiltAttachmentsList = false;
            if (mAttachQuestions != null)
                mAttachQuestions.Clear();
                        
            try
            {
                MultiMedia.Added -= new MuMeHolder.CollectionModifiedHandler(MultiMedia_FileCreated);
                MultiMedia.Removed -= new MuMeHolder.CollectionModifiedHandler(MultiMedia_FileRemoved);
                MultiMedia.Changed -= new MuMeHolder.CollectionModifiedChangedHandler(MultiMedia_Changed);
            }
            catch
            {
            }

        }
        
        /// <summary>
        /// Created on first access and reused until DetachSpecific nulls it.
        /// </summary>
        MultimediaCollector MultimediaCollector
        {
            get
            {
                if (mColl == null)
                {
                    mColl = new MultimediaCollector(PocketSurvey, this);
                }
                return mColl;
            }

        }
        /// <summary>
        /// Runs the base Render, creates the controls through Collector and fills the panel. The
        /// panel's Top is computed from mBtnBack's Bottom, so the buttons must be created and sized
        /// first.
        /// </summary>
        private void InitRender()
        {
            base.Render();

            mBtnNext = Collector.Create(new System.Windows.Forms.Button());
            mBtnNext.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            mBtnNext.Top = 5;
            mBtnNext.Name = "mBtnNext";
            mBtnNext.Size = new System.Drawing.Size(92, 28);
            mBtnNext.TabIndex = 0;
            mBtnNext.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaNext);
            mBtnNext.Click += new System.EventHandler(this.mBtnNext_Click);

            mBtnBack = Collector.Create(new System.Windows.Forms.Button());
            mBtnBack.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            mBtnBack.Top = 5;
            mBtnBack.Name = "mBtnNext";
            mBtnBack.Size = new System.Drawing.Size(92, 28);
            mBtnBack.TabIndex = 0;
            mBtnBack.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaPrev);
            mBtnBack.Click += new System.EventHandler(this.mBtnBack_Click);

            mLabel = Collector.Create(new System.Windows.Forms.Label());
            mLabel.Font = AnswerFont;
            mLabel.Top = 5;


            mMainPanel = Collector.Create(new System.Windows.Forms.Panel());
            mMainPanel.Left = Scaler.GetFactorX(5);
            mMainPanel.Top = mBtnBack.Bottom + Scaler.GetFactorY(3);
            mMainPanel.BackColor = Color.White;


            InitPicCollector();

        }

        /// <summary>
        /// BuildQuestAttach must come before ShowMultimediaItemFromList and RefreshNavButtons,
        /// since both read the list and index it sets.
        /// </summary>
        public override void Render()
        {
            InitRender();

            AnswerPanel.Controls.Add(mBtnBack);
            AnswerPanel.Controls.Add(mBtnNext);
            AnswerPanel.Controls.Add(mMainPanel);
            AnswerPanel.Controls.Add(mLabel);

            BuildQuestAttach();
            ShowMultimediaItemFromList();
            
            RefreshNavButtons();
            DoRelayout(null);
        }
         
        /// <summary>
        /// Sets the collector's captions for the question's collect type and docks it in the panel;
        /// a collect type outside the switch leaves ActionText unchanged. Each render subscribes
        /// one set of handlers, which DetachSpecific removes. An exception leaves the setup partial
        /// and is swallowed.
        /// </summary>
        private void InitPicCollector()
        {
            mMainPanel.Controls.Clear();

            try
            {
                MultimediaCollector.ShowActionButton = !base.LogicQuestion.HideMMAction;

                switch (base.LogicQuestion.CollectType)
                {

                    case SurveyToGo.Logic.eCollectType.Picture:
                        MultimediaCollector.ActionText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaTakePic);
                        break;
                    case SurveyToGo.Logic.eCollectType.Video:
                        MultimediaCollector.ActionText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaCaptureVideo);
                        break;
                    case SurveyToGo.Logic.eCollectType.Sound:
                        MultimediaCollector.ActionText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaRecSound);
                        break;
                    case SurveyToGo.Logic.eCollectType.Gps:
                        MultimediaCollector.ActionText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionGPSCapture);
                        break;
                    case SurveyToGo.Logic.eCollectType.Signature:
                        MultimediaCollector.ActionText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaSign);
                        break;

                }

                MultimediaCollector.ClearText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaClear);

                MultimediaCollector.CollectType = LogicQuestion.CollectType;
                MultimediaCollector.Dock = DockStyle.Fill;
                mMainPanel.Controls.Add(MultimediaCollector);

                MultiMedia.Added += new MuMeHolder.CollectionModifiedHandler(MultiMedia_FileCreated);
                MultiMedia.Removed += new MuMeHolder.CollectionModifiedHandler(MultiMedia_FileRemoved);
                MultiMedia.Changed += new MuMeHolder.CollectionModifiedChangedHandler(MultiMedia_Changed);
            }
            catch (Exception)
            {
            } 
        }
         
        /// <summary>
        /// Rebuilding resets the index to 0, so the previous index is restored; if the list shrank
        /// past it, the collector gets an empty file name and both buttons stay disabled.
        /// </summary>
        private void MultiMedia_Changed(string inPath, string inOldPath)
        {
            int savdIdx = mCurrIdx;

            BuildQuestAttach();
            mCurrIdx = savdIdx;
            RefreshNavButtons();
            ShowMultimediaItemFromList();
        }


        protected override int ReArrangeAnswerPanel(PocketQuestion.RearrangeArgs inArgs)
        {
            return   ReArrangeControls();
        }

        /// <summary>
        /// Places the top row, mirrored for right-to-left, and stretches the panel to the requested
        /// answer height, returning its bottom as the used height. With MaxWidth 400 left-to-right,
        /// Next sits at 400-92-15=293 and Back at 293-92-15=186.
        /// </summary>
        private int ReArrangeControls()
        {
            if (RTL)
            {
                mBtnBack.Left = 15;
                mBtnNext.Left = mBtnBack.Right + 15;
                mLabel.Left = MaxWidth - mLabel.Width - 15;
            }
            else
            { 
                mBtnNext.Left = MaxWidth - mBtnNext.Width - 15;
                mBtnBack.Left = mBtnNext.Left - mBtnBack.Width - 15;
                mLabel.Left = 15;
            }

            mMainPanel.Width = MaxWidth - 15;
            mMainPanel.Height = QuestionAnswerRequestedSize - mMainPanel.Top;
            
            return mMainPanel.Bottom;
        }
        
        public override bool WasAnswered
        {
            get 
            {
                // The attachment count is checked by SpecificWasAnsweredCorrectly instead.
                return true; 
            }
        }

        protected override void UpdateErrorMsgNew()
        {
            // Only a failed check on a question with an attachment limit sets the message, with
            // the range truncated to int; a text whose placeholders don't fit leaves ErrorMsg
            // unchanged.
            if (!WasAnsweredCorrectly && mLogicQuestion.MultimediaQuestionLimitAttachments)
            {
                string text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionMultimediaAttachmentsBetween);
                try
                {
                    ErrorMsg = string.Format(text, (int)RangeMin, (int)RangeMax);
                }
                catch (Exception)      //format exception
                {
                }
            }
        }

        protected override bool SpecificWasAnsweredCorrectly
        {
            // Optional questions always pass. Required ones pass with RangeMin to RangeMax items
            // inclusive when limited, e.g. 2 items with range 1 to 3, or with at least one item
            // otherwise. Building the list here also resets mCurrIdx to 0.
            get 
            {
                bool was_answered = true;
                if (!mEverBuiltAttachmentsList)
                {
                    BuildQuestAttach();
                }
                if (!AllowNull)
                {
                    if (mLogicQuestion.MultimediaQuestionLimitAttachments)
                    {
                        was_answered = mAttachQuestions.Count <= RangeMax && mAttachQuestions.Count >= RangeMin;
                    }
                    else
                    {
                        was_answered = mAttachQuestions.Count > 0;
                    }
                }

                return was_answered;
            }
        }


        /// <summary>
        /// Sends the selected item's path and display name to the collector, or empty strings when
        /// the index is outside the list, then has it redraw.
        /// </summary>
        private void ShowMultimediaItemFromList()
        {
            string prettyName = string.Empty;
            string nodeValue = string.Empty;
            
            if (mCurrIdx >= 0 && mCurrIdx < mAttachQuestions.Count)
            {
                nodeValue = mAttachQuestions[mCurrIdx].ItemPath;
                prettyName = mAttachQuestions[mCurrIdx].Name;
            }
            MultimediaCollector.FileNamePretty = prettyName;
            MultimediaCollector.FileName = nodeValue;

            MultimediaCollector.RefreshPanelView();
        }

        /// <summary>
        /// Loads items for this question and the subject answer's iteration, keeping those whose
        /// Type or derived attach type matches the question's attachment type. A retrieval failure
        /// keeps whatever was added before it, and the index is reset to 0 either way.
        /// </summary>
        private void BuildQuestAttach()
        {
            mEverBuiltAttachmentsList = true;

            mAttachQuestions.Clear();

            SurveyToGo.ServerClientEnums.eAttachmentType attachType = base.GetAttachmentType();
            try
            {
                CollectionItem[] list = MuMeHolder.MultiMedia.
                   GetFromCollection(this, CurrSubjectAnswer.IterationIdx, CurrSubjectAnswer.IterationValue);

                foreach (CollectionItem item in list)
                {
                    if ((item.Type != null && item.Type == attachType)
                        || (item.GetAttachType() == attachType))
                    {
                        if (!item.IsSilentRecording)
                            mAttachQuestions.Add(item);
                    }
                }
            }
            catch
            {
            }
            mCurrIdx = 0;
        }

        /// <summary>
        /// Back is enabled past the first item, Next when more items follow. Index 1 of 3 items
        /// shows "2 of 3" with both enabled; an empty list clears the label and disables both.
        /// </summary>
        private void RefreshNavButtons()
        {
            mBtnBack.Enabled = false;
            mBtnNext.Enabled = false;

            if (mCurrIdx < mAttachQuestions.Count && mCurrIdx > 0)
            { mBtnBack.Enabled = true; }

            if ((mAttachQuestions.Count > 1) && (mCurrIdx < mAttachQuestions.Count - 1))
            { mBtnNext.Enabled = true; }

            if (mAttachQuestions.Count > 0) 
            { 
                mLabel.Text = string.Format("{0} of {1}", mCurrIdx + 1, mAttachQuestions.Count); 
            }
            else
            {
                mLabel.Text = string.Empty;
            }
        }
        
        /// <summary>
        /// Unlimited questions can always capture; otherwise only while the survey's stored count
        /// for this question and the iteration id resolved from mCurrIdx and the subject's
        /// iteration index is below RangeMax.
        /// </summary>
        public bool CanCapture()
        {
            if (!base.LogicQuestion.MultimediaQuestionLimitAttachments)
                return true;

            string subjIterId = PocketSurvey.GetIterationIdByIdx(mCurrIdx, base.CurrSubjectAnswer.IterationIdx);
            return PocketSurvey.GetAttachedFilesCount(base.LogicQuestion.mIndex, subjIterId) < LogicQuestion.RangeMax;
        }

        /// <summary>
        /// With inRememberIndex the index steps back one, not below 0, so removing at index 2 shows
        /// index 1; otherwise it jumps to the last item, so adding to 4 items shows index 3, and an
        /// empty list gives -1 and shows nothing.
        /// </summary>
        private void RefreshMe(bool inRememberIndex)
        {
            int savdIdx = mCurrIdx;
            if (savdIdx > 0) { savdIdx--; }

            BuildQuestAttach();
            if (inRememberIndex)
                mCurrIdx = savdIdx;
            else
                mCurrIdx = mAttachQuestions.Count - 1;
            RefreshNavButtons();
            ShowMultimediaItemFromList();
        }

        private void MultiMedia_FileRemoved(string inPath)
        {
            RefreshMe(true);
        }

        private void MultiMedia_FileCreated(string inPath)
        {
            RefreshMe(false);
        }

        /// <summary>
        /// No bounds check is needed here because RefreshNavButtons disables Next on the last item.
        /// </summary>
        private void mBtnNext_Click(object sender, System.EventArgs e)
        {
            mCurrIdx = mCurrIdx + 1;
            RefreshNavButtons();
            ShowMultimediaItemFromList();
        }

        private void mBtnBack_Click(object sender, System.EventArgs e)
        {
            // Back is disabled at index 0, which keeps this decrement within the list.
            mCurrIdx = mCurrIdx - 1;
            RefreshNavButtons();
            ShowMultimediaItemFromList();
        }
    }
}
