/*
 * A user control that collects a single multimedia attachment for a survey question and shows it
 * in a scrolling panel. The attachment can be a picture, sound, video, document or custom file.
 * The action button first asks the question whether another capture is allowed, then dispatches on
 * CollectType. Capture paths save the survey, have it create an attachment file, show a capture
 * form, store the result path in FileName and rebuild the panel; document and custom paths pick a
 * file in a dialog and attach it. CollectType should be set before use, because only its setter
 * creates the sound player that the sound panel and the Clear check depend on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using cswavrec;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;


namespace SurveyToGo.Pocket.ControlsV2
{    
	public partial class MultimediaCollector : UserControl
	{
		#region Fields

		#region Constants

		/// <summary>
		/// Hint texts that the CollectType setter puts in lblComment; Document and Custom have no
		/// hint, so the label keeps whatever text it had before.
		/// </summary>
		private const string kTakePic = "You can also take pictures using the standard device button.";
		private const string kTakeVid = "You can also record movies using the standard device button.";
		private const string kTakeSound = "You can also record sound using the standard device button.";

		#endregion

		#region Member Variables

		private eCollectType mCollectType;
        /// <summary>
        /// Path of the current attachment. Attach calls write it directly as an out parameter,
        /// bypassing the FileName setter, so the path returned by the survey replaces the one
        /// passed in.
        /// </summary>
        private string mFileName;
        private PictureBox mPicBox;
        /// <summary>
        /// Created on first use in PutVideoInPanel and then reused for every later video.
        /// </summary>
        private VideoAttachmentViewer mPlayer;
        /// <summary>
        /// Created only by BindSoundPlayer; it stays null for non-sound collectors, which
        /// btnClear_Click, Stop and PutSoundInPanel all check for.
        /// </summary>
        private cswavrec.SoundRecControl mSoundPlayer;
        private PocketSurvey mPocketSurvey;
        private ExecuteQuestion mQuestion;

        #endregion

        #endregion
        #region Constructors and Init

        /// <summary>
        /// The picture box is created up front and reused for every picture, while the video and
        /// sound viewers are created on demand.
        /// </summary>
        public MultimediaCollector(PocketSurvey inPocketSurvey, ExecuteQuestion inQuestion)
        {
            InitializeComponent();
            mPicBox = new PictureBox();
            mPocketSurvey = inPocketSurvey;
            mQuestion = inQuestion;            
        }

        #endregion

        #region Properties

        public string ClearText
        {
            get { return btnClear.Text; }
            set { btnClear.Text = value; }
        }

        public bool ShowActionButton
        {
            get { return btnAction.Visible; }
            set { btnAction.Visible = value; }
        }

        public string ActionText
        {
            get { return btnAction.Text; }
            set { btnAction.Text = value; }
        }

        /// <summary>
        /// Setting Sound more than once does not create a second player, because BindSoundPlayer
        /// returns early when one exists.
        /// </summary>
        public eCollectType CollectType
        {
            get { return mCollectType; }
            set
            {
                mCollectType = value;
                switch (mCollectType)
                {
                    case eCollectType.Picture:
                        lblComment.Text = kTakePic;
                        break;
                    case eCollectType.Sound:
                        lblComment.Text = kTakeSound;
                        BindSoundPlayer();
                        break;
                    case eCollectType.Video:
                        lblComment.Text = kTakeVid;
                        break;
                }
            }
        }

        /// <summary>
        /// Display name for document and custom files; only the file dialog path sets it, and
        /// PutFileInPanel shows it.
        /// </summary>
        public string FileNamePretty { get; set; }

        public string FileName
        {
            get { return mFileName; }
            set
            {
                mFileName = value;
            }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// The cast requires mQuestion to be a PCQuestionsGUI.QuestionMultimedia. When CanCapture
        /// returns false, the max-attachments text is shown and nothing is captured.
        /// </summary>
        private void btnAction_Click(Object sender, EventArgs e)
        {
            if (!((PCQuestionsGUI.QuestionMultimedia)mQuestion).CanCapture())
            {
                DBLMessageBox.Show(this, UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionMultimediaReachedMaxAttachments));
                return;
            }

            switch (CollectType)
            {
                case eCollectType.Picture:
                    TakeWebCamPic();
                    break;

                case eCollectType.Sound:
                    RecordSound();
                    break;

                case eCollectType.Video:
                    RecordVideo();
                    break;

                case eCollectType.Document:
                case eCollectType.Custom:
                    using (OpenFileDialog openFileDialog = new OpenFileDialog())
                    {
                        eAttachmentType eAtt = eAttachmentType.Custom;
                        if (CollectType == eCollectType.Document)
                        {
                            openFileDialog.Filter = "Document Files |*.doc;*.docx;*.pdf;*.txt;*.csv;*.html;*.xls;*.xlsx";
                        }
                        else
                        {
                            // The question's custom extensions are joined with semicolons, so a
                            // list holding "*.a" and "*.b" gives the filter "Custom |*.a;*.b".
                            openFileDialog.Filter = "Custom |" + string.Join(";", mQuestion.MultimediaCustomExtensions);
                            eAtt = eAttachmentType.Custom;
                        }

                        // Only continues when the user confirmed the dialog and a non-empty path
                        // came back.
                        if (openFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                        {
                            string errMsg;
                            string sdLocation = "MultimediaCollector User Action Add Document";
                            FileName = openFileDialog.FileName;
                            FileNamePretty = Path.GetFileName(FileName);
                            // Any attachment already registered under this path is removed before
                            // the file is attached again.
                            mPocketSurvey.RemoveAttachment(FileName, sdLocation);

                            // The file is moved into the subject's attachments, and mFileName
                            // receives the stored path. On failure both names are cleared and the
                            // panel is not rebuilt, so it keeps its previous content.
                            if (!mPocketSurvey.AttachFileToSubject(FileName, eAttachFileAction.Move, string.Empty, FileNamePretty, true, mQuestion.ID, mQuestion.PreSetIterationValue, eAtt, sdLocation, eResultAttachmentFlags.None, false, null, out mFileName, out errMsg))
                            {
                                DBLMessageBox.Show(this, errMsg);
                                FileName = string.Empty;
                                FileNamePretty = string.Empty;
                            }
                            else
                            {
                                PutFileInPanel();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The click is ignored while a sound player exists and is not stopped. Otherwise, after a
        /// Yes answer, the attachment is removed; pictures also have the picture box image cleared.
        /// </summary>
        private void btnClear_Click(Object sender, EventArgs e)
        {
            if (mSoundPlayer == null || mSoundPlayer.State == SoundRecControl.eRecorderState.Stopped)
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    if (DBLMessageBox.Show(this, UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionMultimediaSureClear), "SurveyToGo", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        if (CollectType == eCollectType.Picture)
                        {
                            if (mPicBox != null)
                            {
                                mPicBox.Image = null;
                            }
                        }

                        mPocketSurvey.RemoveAttachment(FileName, "User deleted attachment");
                    }
                }
            }
        }

        #endregion

        #region Media Collection Methods

        /// <summary>
        /// Uses the selected microphone when GenInfo.UseNonDefaultMic is set and an empty string
        /// otherwise. The third argument is the inverse of EffectiveUseNewAudioRecording, the same
        /// flag RecordSound uses to choose between wma and wav. The record button is hidden on this
        /// player.
        /// </summary>
        private void BindSoundPlayer()
        {
            if (mSoundPlayer == null)
            {
                mSoundPlayer = new cswavrec.SoundRecControl(cswavrec.SoundRecControl.eView.PC, GenInfo.UseNonDefaultMic ? GenInfo.SelectedMic : string.Empty, !GenInfo.EffectiveUseNewAudioRecording);
                mSoundPlayer.View = cswavrec.SoundRecControl.eView.PC;
                mSoundPlayer.ShowRecord = false;
                mSoundPlayer.Recorded = true;
            }
        }

        /// <summary>
        /// Saves the survey, then checks RecordingManager. If the multimedia recorder cannot be
        /// activated, nothing happens and err is not shown. Otherwise any existing media recorder
        /// is released (errors ignored), a wmv target file is created, and the webcam form is
        /// shown. Cancelling the form removes the target and clears FileName. If the form reports
        /// delete, the target is removed and any file it returned in pictureFile is attached
        /// instead. Otherwise the target itself becomes FileName. Exceptions are only logged.
        /// </summary>
        private void RecordVideo()
        {
            try
            {
                const string sdLocation = "MultimediaCollector User Action Capture Video";
                string fullName = string.Empty;

                UILogic.SaveSurveyAndKeepOnRunning(mPocketSurvey, false, false, sdLocation);

                string err;
                if (RecordingManager.Instance.CanActivate(eRecorders.MultimediaQuestionRecorder, true, out err))
                {
                    if (RecordingManager.Instance.MediaRecorder != null)
                    {
                        try
                        {
                            RecordingManager.Instance.MediaRecorder.Release();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (mPocketSurvey.CreateAttachFile("wmv", true, mQuestion.ID, ChapterIterationValueBase.GetLastIterationIDFromIterationValue(mQuestion.PreSetIterationValue), mQuestion.PreSetIterationValue, eAttachmentType.Video,
                        sdLocation, out fullName, out err))
                    {
                        bool delete;
                        string pictureFile;
                        if (DS_WebCamForm2.ShowWebCamForm(mPocketSurvey.QuestionForm, mPocketSurvey, mQuestion, mPocketSurvey.PCProps,  fullName, eCollectType.Video, out delete, out pictureFile))
                        {
                            bool showPreviewArea = true;
                            if (delete)
                            {
                                // The pre-created wmv is discarded; the capture form's own output
                                // file, if any, replaces it.
                                mPocketSurvey.RemoveAttachment(fullName, sdLocation);

                                if (!string.IsNullOrEmpty(pictureFile))
                                {
                                    FileName = pictureFile;
                                    eAttachmentType fileType = ExecuteQuestion.GetAttachmentType(CollectType);
                                    // The replacement is moved into the attachments, with
                                    // mFileName set to the stored path. On failure the error is
                                    // shown, the file is removed, and the preview is skipped.
                                    if (!mPocketSurvey.AttachFileToSubject(FileName, eAttachFileAction.Move, string.Empty, string.Empty, true, mQuestion.ID, mQuestion.PreSetIterationValue, fileType, sdLocation, eResultAttachmentFlags.None, true, null, out mFileName, out err))
                                    {
                                        DBLMessageBox.Show(this, err);
                                        showPreviewArea = false;
                                        mPocketSurvey.RemoveAttachment(pictureFile, "Video attachment failed, removing temp");
                                        FileName = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                FileName = fullName;
                            }

                            if (showPreviewArea)
                            {
                                PutVideoInPanel();
                            }
                        }
                        else
                        {
                            mPocketSurvey.RemoveAttachment(fullName, "Capturing video, removing temp");
                            FileName = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("AddAttachment::recordToolStripMenuItem_Click", ex);
            }
        }

        /// <summary>
        /// Saves the survey, then creates a wma target when EffectiveUseNewAudioRecording is set
        /// and a wav target otherwise, and shows the record form. On success the duration from the
        /// form becomes the file's description and the path becomes FileName. On cancel the target
        /// is removed and FileName cleared. The panel is rebuilt either way, as long as the target
        /// file was created.
        /// </summary>
        private void RecordSound()
        {

            try
            {
                const string sdLocation = "MultimediaCollector User Action Record Sound";
                string fullName = string.Empty;

                UILogic.SaveSurveyAndKeepOnRunning(mPocketSurvey, false, false, sdLocation);

                string err;
                if (mPocketSurvey.CreateAttachFile(GenInfo.EffectiveUseNewAudioRecording ? "wma" : "wav", true, mQuestion.ID, ChapterIterationValueBase.GetLastIterationIDFromIterationValue(mQuestion.PreSetIterationValue), mQuestion.PreSetIterationValue, eAttachmentType.Sound, sdLocation,
                    out fullName, out err))
                {
                    long duration;
                    if (RecordForm.ShowRecordForm(mPocketSurvey, fullName, true, out duration))
                    {

                        // The raw duration from the record form is converted by
                        // MuMeHolder.GetDuration before being stored as the description.
                        MuMeHolder.MultiMedia.SetDescription(fullName, MuMeHolder.GetDuration(duration));
                        FileName = fullName;
                    }
                    else
                    {
                        mPocketSurvey.RemoveAttachment(fullName, "Capturing sound removing temp");
                        FileName = string.Empty;
                    }
                    // Runs after both outcomes, so a cancelled recording gives a sound player
                    // pointed at an empty path.
                    PutSoundInPanel();
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("AddAttachment::recordToolStripMenuItem_Click", ex);
            }
        }

        /// <summary>
        /// Same flow as RecordVideo, but it targets a jpg Picture attachment and has no
        /// RecordingManager check. When the form reports delete and returns pictureFile, that file
        /// is attached in place of the pre-created one. An attach failure removes the file and
        /// leaves the panel unchanged.
        /// </summary>
        private void TakeWebCamPic()
        {
            try
            {
                const string sdLocation = "MultimediaCollector User Action Capturing new Picture";
                string fullName = string.Empty;

                UILogic.SaveSurveyAndKeepOnRunning(mPocketSurvey, false, false, sdLocation);

                string err;
                if (mPocketSurvey.CreateAttachFile("jpg", true, mQuestion.ID, ChapterIterationValueBase.GetLastIterationIDFromIterationValue(mQuestion.PreSetIterationValue), mQuestion.PreSetIterationValue, eAttachmentType.Picture,
                    sdLocation, out fullName, out err))
                {
                    bool delete;
                    string pictureFile;
                    if (DS_WebCamForm2.ShowWebCamForm(mPocketSurvey.QuestionForm, mPocketSurvey, mQuestion, mPocketSurvey.PCProps,  fullName, eCollectType.Picture, out delete, out pictureFile))
                    {
                        bool showAttachmentPanel = true;
                        if (delete)
                        {
                            // The pre-created jpg is removed before any returned file is attached.
                            mPocketSurvey.RemoveAttachment(fullName, sdLocation);

                            if (!string.IsNullOrEmpty(pictureFile))
                            {
                                FileName = pictureFile;
                                eAttachmentType fileType = ExecuteQuestion.GetAttachmentType(CollectType);
                                if (!mPocketSurvey.AttachFileToSubject(FileName, eAttachFileAction.Move, string.Empty, string.Empty, true, mQuestion.ID, mQuestion.PreSetIterationValue, fileType, sdLocation, eResultAttachmentFlags.None, true, null, out mFileName, out err))
                                {
                                    DBLMessageBox.Show(this, err);
                                    showAttachmentPanel = false;
                                    mPocketSurvey.RemoveAttachment(pictureFile, "Picture attachment failed, removing temp");
                                    FileName = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            FileName = fullName;
                        }

                        if (showAttachmentPanel)
                        {
                            PutImageInPanel();
                        }
                    }
                    else
                    {
                        mPocketSurvey.RemoveAttachment(fullName, "Capturing picture, removing temp");
                        FileName = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("AddAttachment::recordToolStripMenuItem_Click", ex);
            }
        }

        /// <summary>
        /// Stops any sound recording in progress; exceptions from the player are swallowed, so
        /// callers never see a failure here.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (mSoundPlayer != null)
                {
                    mSoundPlayer.StopRecording();

                }

            }
            catch
            { 
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the panel as a single auto-sized label showing FileNamePretty. An empty
        /// FileName leaves the panel blank, and any error leaves it as cleared.
        /// </summary>
        private void PutFileInPanel()
        {
            try
            {
                pMainPanel.Controls.Clear();
                if (!string.IsNullOrEmpty(FileName))
                {
                    Label fileName = new Label();
                    fileName.AutoSize = true;
                    fileName.Text = FileNamePretty;
                    fileName.Font = PCGeneralFonts.Arial18Bold;
                    pMainPanel.Controls.Add(fileName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The one viewer instance is reloaded with the current file, docked to fill the panel and
        /// fitted to the screen. If FileName is empty, the panel is just cleared.
        /// </summary>
        private void PutVideoInPanel()
        {
            try
            {
                pMainPanel.Controls.Clear();
                if (!string.IsNullOrEmpty(FileName))
                {
                    if (mPlayer == null)
                    {
                        mPlayer = new VideoAttachmentViewer(false, false);
                    }

                    mPlayer.Dock = DockStyle.Fill;
                    mPlayer.Load(FileName);
                    mPlayer.FitToScreen(true);

                    pMainPanel.Controls.Add(mPlayer);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The picture box is reset to the top-left corner and auto-sizes to the image, so the
        /// auto-scrolling panel can scroll large pictures. Errors are swallowed, leaving the panel
        /// empty.
        /// </summary>
        private void PutImageInPanel()
        {
            try
            {
                mPicBox.Location = new Point(0, 0);
                mPicBox.SizeMode = PictureBoxSizeMode.AutoSize;
                pMainPanel.Controls.Clear();

                if (!string.IsNullOrEmpty(FileName))
                {
                    // The file is read into memory and decoded from a MemoryStream, and the image
                    // is copied into a new Bitmap. Once this returns, the picture box holds no
                    // handle on the file or the stream.
                    byte[] contentsOfPicture = File.ReadAllBytes(FileName);
                    // An empty file adds nothing to the panel.
                    if (contentsOfPicture != null && contentsOfPicture.Length != 0)
                    {
                        MemoryStream pictureStream = new MemoryStream(contentsOfPicture);
                        using (Image loadedImage = Image.FromStream(pictureStream))
                        {
                            mPicBox.Image = new Bitmap(loadedImage);
                        }
                        pMainPanel.Controls.Add(mPicBox);
                        pictureStream.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any active recording is stopped before the player is pointed at FileName, which may be
        /// empty after a cancelled recording. Without a sound player, the panel is only cleared.
        /// </summary>
        private void PutSoundInPanel()
        {
            pMainPanel.Controls.Clear();
            if (mSoundPlayer != null)
            {
                mSoundPlayer.StopRecording();
                mSoundPlayer.SetPath(FileName);
                mSoundPlayer.Location = Scaler.CreatePoint(0, 0);
                pMainPanel.Controls.Add(mSoundPlayer);
            }
        }

        /// <summary>
        /// Rebuilds the panel from the current FileName according to CollectType. For Sound this
        /// also stops any recording in progress, through PutSoundInPanel.
        /// </summary>
        public void RefreshPanelView()
        {
            switch (CollectType)
            {
                case eCollectType.Picture:
                    PutImageInPanel();
                    break;
                case eCollectType.Sound:
                    PutSoundInPanel();
                    break;
                case eCollectType.Video:
                    PutVideoInPanel();
                    break;
                case eCollectType.Document:
                case eCollectType.Custom:
                    PutFileInPanel();
                    break;
            }
        }
    }
}
