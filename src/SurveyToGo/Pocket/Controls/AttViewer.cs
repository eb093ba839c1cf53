using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SurveyToGo.PCQuestionsGUI;

namespace SurveyToGo.Pocket.Controls
{
    /// <summary>
    /// Shows the attachments of one or more questions one at a time: pictures in a picture box
    /// (fitted or at their size), sound and video in the media viewer, web pages in a browser and
    /// any other file as its name with a link that opens it. An optional toolbar has previous /
    /// next buttons and the attachment's name.
    /// </summary>
    public class AttViewer : UserControl
    {
        #region Members
        public eAttachFlags mFlags = eAttachFlags.Default;
        private PocketSurvey mSurvey;
        private List<AttachViewData> mAttachments = new List<AttachViewData>();
        private int mCurrIndex = -1;
        private bool mInBody;
        private bool mFitImage = true;
        private bool mShowToolBar = true;
        private bool mShowNav = true;
        private bool mCurrFinished = true;
        private EventHandler mOnClose;
        private EventHandler mOnNext;
        private eViewerType mCurrType = eViewerType.Unknown;

        private Panel mToolBar;
        private Button mBtnPrev;
        private Button mBtnNext;
        private Label mLblDescription;
        private Panel mContent;
        private Control mViewer;
        #endregion

        #region Constructor
        public AttViewer()
        {
            mToolBar = new Panel();
            mToolBar.Dock = DockStyle.Top;
            mToolBar.Height = 28;
            mBtnPrev = new Button();
            mBtnPrev.Text = "<";
            mBtnPrev.Width = 32;
            mBtnPrev.Dock = DockStyle.Left;
            mBtnPrev.Click += delegate { ShowPrevAttachment(); };
            mBtnNext = new Button();
            mBtnNext.Text = ">";
            mBtnNext.Width = 32;
            mBtnNext.Dock = DockStyle.Right;
            mBtnNext.Click += delegate { ShowNextAttachment(); };
            mLblDescription = new Label();
            mLblDescription.Dock = DockStyle.Fill;
            mLblDescription.TextAlign = ContentAlignment.MiddleCenter;
            mLblDescription.UseMnemonic = false;
            mToolBar.Controls.Add(mLblDescription);
            mToolBar.Controls.Add(mBtnPrev);
            mToolBar.Controls.Add(mBtnNext);

            mContent = new Panel();
            mContent.Dock = DockStyle.Fill;
            mContent.AutoScroll = true;

            Controls.Add(mContent);
            Controls.Add(mToolBar);
        }
        #endregion

        #region Properties
        public PocketSurvey Survey
        {
            get { return mSurvey; }
        }

        public AttachViewData CurrAttachment
        {
            get { return (mCurrIndex >= 0 && mCurrIndex < mAttachments.Count) ? mAttachments[mCurrIndex] : null; }
        }

        public int CurrIndex
        {
            get { return mCurrIndex; }
        }

        public eViewerType GetCurrAttachViewerType
        {
            get { return mCurrType; }
        }

        /// <summary>
        /// Pictures are fitted into the control (true) or shown at their size with scroll bars.
        /// </summary>
        public bool FitImageChecked
        {
            get { return mFitImage; }
            set
            {
                mFitImage = value;
                ApplyFit();
            }
        }

        public bool ShowToolBar
        {
            get { return mShowToolBar; }
            set
            {
                mShowToolBar = value;
                mToolBar.Visible = value && (mFlags & eAttachFlags.HideDetailsToolbar) == 0;
            }
        }
        #endregion

        #region Init
        /// <summary>
        /// Takes the attachments of inQuestions and shows the first. inOnClose is called when an
        /// auto-advancing medium ends on the last attachment; inOnNext whenever another attachment
        /// is shown.
        /// </summary>
        public void Init(PocketSurvey inSurvey, List<PocketQuestion> inQuestions, bool inInBody, eAttachFlags inFlags, EventHandler inOnClose, EventHandler inOnNext)
        {
            ClearAttachments();
            mSurvey = inSurvey;
            mInBody = inInBody;
            mFlags = inFlags;
            mOnClose = inOnClose;
            mOnNext = inOnNext;
            if (inQuestions != null)
            {
                foreach (PocketQuestion lQues in inQuestions)
                {
                    foreach (AttachViewData lData in AttachViewData.CreateFromQuestions(inSurvey, lQues))
                    {
                        if (lData != null)
                            mAttachments.Add(lData);
                    }
                }
            }
            ShowNav((inFlags & eAttachFlags.HideNextBack) == 0);
            ShowToolBar = mShowToolBar;
            if (mAttachments.Count > 0)
                ShowAt(0);
            else
                UpdateNav();
        }

        public void ShowNav(bool inShow)
        {
            mShowNav = inShow;
            mBtnPrev.Visible = inShow;
            mBtnNext.Visible = inShow;
        }
        #endregion

        #region Navigation
        public bool PrevButtonEnabled()
        {
            return mCurrIndex > 0;
        }

        public bool NextButtonEnabled()
        {
            return mCurrIndex >= 0 && mCurrIndex < mAttachments.Count - 1;
        }

        /// <summary>
        /// False while an attachment that must be watched in full has not ended.
        /// </summary>
        public bool CloseButtonEnabled()
        {
            AttachViewData lCurr = CurrAttachment;
            return lCurr == null || !lCurr.MustWatchFull || mCurrFinished;
        }

        public void ShowPrevAttachment()
        {
            if (PrevButtonEnabled())
                ShowAt(mCurrIndex - 1);
        }

        public void ShowNextAttachment()
        {
            if (NextButtonEnabled())
                ShowAt(mCurrIndex + 1);
        }

        private void ShowAt(int inIndex)
        {
            mCurrIndex = inIndex;
            AttachViewData lData = mAttachments[inIndex];
            string lPath = null;
            try
            {
                lPath = lData.GetFileName();
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("AttViewer::ShowAt", ex);
            }
            Show(lData.GetViewerType(), lPath, lData.DisplayName, lData);
            UpdateNav();
            if (mOnNext != null)
                mOnNext(this, EventArgs.Empty);
        }

        private void UpdateNav()
        {
            mBtnPrev.Enabled = PrevButtonEnabled();
            mBtnNext.Enabled = NextButtonEnabled();
        }

        /// <summary>
        /// Shows one file that is not a question's attachment.
        /// </summary>
        public void ShowAttachment(eViewerType inType, string inPath, string inDescription)
        {
            ClearAttachments();
            Show(inType, inPath, inDescription, null);
        }
        #endregion

        #region Viewers
        private void Show(eViewerType inType, string inPath, string inDescription, AttachViewData inData)
        {
            StopApp();
            mCurrType = inType;
            mCurrFinished = inData == null || !inData.MustWatchFull;
            mLblDescription.Text = inDescription ?? string.Empty;
            if (string.IsNullOrEmpty(inPath) || !File.Exists(inPath))
            {
                SetViewer(CreateFileView(inPath, inDescription, false));
                return;
            }
            switch (inType)
            {
                case eViewerType.Picture:
                    SetViewer(CreatePictureView(inPath));
                    break;
                case eViewerType.Video:
                case eViewerType.Sound:
                    SetViewer(CreateMediaView(inPath, inData));
                    break;
                case eViewerType.HTML:
                    SetViewer(CreateBrowserView(inPath, inDescription));
                    break;
                default:
                    SetViewer(CreateFileView(inPath, inDescription, true));
                    break;
            }
        }

        private void SetViewer(Control inViewer)
        {
            mViewer = inViewer;
            mContent.Controls.Add(inViewer);
            ApplyFit();
        }

        private Control CreatePictureView(string inPath)
        {
            PictureBox lBox = new PictureBox();
            using (FileStream lStream = File.OpenRead(inPath))
            using (Image lImage = Image.FromStream(lStream))
                lBox.Image = new Bitmap(lImage);
            return lBox;
        }

        private Control CreateMediaView(string inPath, AttachViewData inData)
        {
            bool lHideButtons = (mFlags & eAttachFlags.HideMediaButtons) != 0;
            VideoAttachmentViewer lViewer = inData != null
                ? new VideoAttachmentViewer(inData, lHideButtons)
                : new VideoAttachmentViewer(true, lHideButtons);
            lViewer.Dock = DockStyle.Fill;
            lViewer.Finished += MediaViewer_Finished;
            lViewer.Load(inPath);
            return lViewer;
        }

        private Control CreateBrowserView(string inPath, string inDescription)
        {
            try
            {
                WebBrowser lBrowser = new WebBrowser();
                lBrowser.Dock = DockStyle.Fill;
                lBrowser.Navigate(new Uri(Path.GetFullPath(inPath)));
                return lBrowser;
            }
            catch (Exception ex)
            {
                // No browser engine here: offer the file instead.
                Logger.AddExceptionTrace("AttViewer::CreateBrowserView", ex);
                return CreateFileView(inPath, inDescription, true);
            }
        }

        private Control CreateFileView(string inPath, string inDescription, bool inCanOpen)
        {
            LinkLabel lLink = new LinkLabel();
            lLink.Dock = DockStyle.Fill;
            lLink.TextAlign = ContentAlignment.MiddleCenter;
            lLink.UseMnemonic = false;
            lLink.Text = !string.IsNullOrEmpty(inDescription) ? inDescription : (inPath != null ? Path.GetFileName(inPath) : string.Empty);
            lLink.LinkArea = inCanOpen ? new LinkArea(0, lLink.Text.Length) : new LinkArea(0, 0);
            lLink.LinkClicked += delegate
            {
                try { Process.Start(inPath); }
                catch (Exception ex) { Logger.AddExceptionTrace("AttViewer::CreateFileView", ex); }
            };
            return lLink;
        }

        private void ApplyFit()
        {
            PictureBox lBox = mViewer as PictureBox;
            if (lBox == null)
            {
                BaseAttachmentViewer lMedia = mViewer as BaseAttachmentViewer;
                if (lMedia != null && lMedia.SupportFitToScreen)
                    lMedia.FitToScreen(mFitImage);
                return;
            }
            if (mFitImage)
            {
                lBox.SizeMode = PictureBoxSizeMode.Zoom;
                lBox.Dock = DockStyle.Fill;
            }
            else
            {
                lBox.Dock = DockStyle.None;
                lBox.SizeMode = PictureBoxSizeMode.AutoSize;
                lBox.Location = Point.Empty;
            }
        }

        private void MediaViewer_Finished(object sender, EventArgs e)
        {
            mCurrFinished = true;
            if ((mFlags & eAttachFlags.AutoAdvanceMedia) != 0 && (mFlags & eAttachFlags.DoNotAutoAdvance) == 0)
            {
                if (NextButtonEnabled())
                    ShowNextAttachment();
                else if (mOnClose != null)
                    mOnClose(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Stop and clear
        /// <summary>
        /// Stops and removes the shown attachment; returns whether a medium was still playing.
        /// </summary>
        public bool CloseApp()
        {
            bool lWasPlaying = false;
            if (mViewer != null)
            {
                BaseAttachmentViewer lMedia = mViewer as BaseAttachmentViewer;
                if (lMedia != null)
                {
                    lMedia.Finished -= MediaViewer_Finished;
                    try { lWasPlaying = lMedia.Unload(); }
                    catch (Exception ex) { Logger.AddExceptionTrace("AttViewer::CloseApp", ex); }
                }
                PictureBox lBox = mViewer as PictureBox;
                if (lBox != null && lBox.Image != null)
                    lBox.Image.Dispose();
                mContent.Controls.Remove(mViewer);
                mViewer.Dispose();
                mViewer = null;
            }
            return lWasPlaying;
        }

        public void StopApp()
        {
            CloseApp();
        }

        public void ClearAttachments()
        {
            CloseApp();
            mAttachments.Clear();
            mCurrIndex = -1;
            mCurrType = eViewerType.Unknown;
            mLblDescription.Text = string.Empty;
            UpdateNav();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                CloseApp();
            base.Dispose(disposing);
        }
        #endregion
    }
}
