/*
 * Manages a survey's attachments in a modal dialog. The grid lists the current multimedia
 * collection, and the user can record audio, attach a file, take a picture, capture video, view
 * the selected item or remove it. ShowAddAttach builds and shows the form, and the constructor
 * fills the grid and saves the survey. Every add or remove handler changes the survey through
 * mPocketSurvey and then calls LoadAttachments to rebind the grid. AttachmentItem wraps each
 * CollectionItem so that its property names match the DataPropertyName of the five grid columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using static SurveyToGo.Pocket.MuMeHolder;

using cswavrec;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Pocket.Forms
{
    public partial class AddAttachment : BaseForm, ISTGForm
    {
        /// <summary>
        /// Survey whose attachments are created and removed here; it is also passed to the header,
        /// recorder, webcam and viewer forms. It is set in the constructor and never reassigned.
        /// </summary>
        PocketSurvey mPocketSurvey;
        PCInstanceProp mPCProps;

        /// <summary>
        /// Entry point for callers, since the constructor is private. Any exception from building
        /// or showing the form is logged and swallowed, so the caller carries on.
        /// </summary>
        public static void ShowAddAttach(ISTGForm inParent, PocketSurvey inSurvey, PCInstanceProp inPCProps)
        {
            try
            {
                AddAttachment addAttach = new AddAttachment(inSurvey, inPCProps);
                DlgUtil.DoModal(inParent, addAttach, true, false);
            }
            catch (Exception oE)
            {
                Logger.AddExceptionTraceHard("ShowAddAttach", oE);
            }
        }

        private AddAttachment(PocketSurvey inPocketSurvey, PCInstanceProp inPCProps)
        {
            InitializeComponent();

            // LoadAttachments reads MultiMedia.CurrCollection rather than mPocketSurvey, so it can
            // run before the fields below are assigned.
            LoadAttachments(-1);
            mPocketSurvey = inPocketSurvey;
            mPCProps = inPCProps;

            pHeader.SetWelcomeMessage(this.Text);
            pHeader.SetUserName(string.Empty);
            this.FooterVisible = false;

            // Replaces the grid's header font, regular Tahoma 8.25, with 12-point bold.
            this.gridSuyrveys.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 12, FontStyle.Bold);

            SetHeaderProps( mPocketSurvey, mPCProps );

            // Runs once when the dialog opens, before any attachment change, with the reason text
            // "Adding Attachment".
            UILogic.SaveSurveyAndKeepOnRunning(mPocketSurvey, false, false, "Adding Attachment");
        }

        /// <summary>
        /// Rebuilds the grid from the collection, skipping items that do not exist and silent
        /// recordings. If inRowIdx is in range, that row is selected; otherwise the last row is.
        /// With 3 rows, -1 or 5 both select row 2. With no rows, nothing is selected.
        /// </summary>
        public void LoadAttachments(int inRowIdx)
        {
            List<AttachmentItem> attachments = new List<AttachmentItem>();

            foreach (CollectionItem ci in MultiMedia.CurrCollection)
            {
                if (ci.Exists == true && (ci.IsSilentRecording == false))
                    attachments.Add(new AttachmentItem(ci));
            }

            // With auto-generation off, only the designer's five columns show, each bound by
            // DataPropertyName to an AttachmentItem property.
            this.gridSuyrveys.AutoGenerateColumns = false;
            // Binds an array snapshot, so later collection changes appear only after another
            // LoadAttachments call.
            this.gridSuyrveys.DataSource = attachments.ToArray();

            if (inRowIdx >= 0 && inRowIdx < this.gridSuyrveys.Rows.Count)
            {
                this.gridSuyrveys.Rows[inRowIdx].Selected = true;
            }
            else
            {
                if (this.gridSuyrveys.Rows.Count > 0)
                    this.gridSuyrveys.Rows[this.gridSuyrveys.Rows.Count - 1].Selected = true;
            }
        }

        /// <summary>
        /// Grid row adapter over one CollectionItem. Its property names (AttachName, Type, Size,
        /// Modified, colPath) are the designer columns' DataPropertyName values, so renaming one
        /// empties its column.
        /// </summary>
        class AttachmentItem
        {
            private CollectionItem mCollItem;
            private int kKilo = 1024;
            private int kMega = 1048576;

            public AttachmentItem(CollectionItem inCollItem)
            {
                mCollItem = inCollItem;
            }

            public string AttachName
            {
                get
                {
                    // Shows only the file name part of the item's Name, without its folder.
                    return Path.GetFileName(mCollItem.Name);
                }
            }

            public eAttachmentType Type
            {
                get
                {
                    return mCollItem.GetAttachType();
                }
            }

            /// <summary>
            /// Formats byte counts below 1,048,576 as kilobytes and the rest as megabytes, with two
            /// decimals. For example, 524,288 bytes gives "512.00 Kb" and 3,145,728 gives "3.00
            /// Mb".
            /// </summary>
            public string Size
            {
                get
                {
                    string result = string.Empty;
                    double fileSize = mCollItem.GetFileSize();

                    if (fileSize < kMega)
                    {
                        result = string.Format("{0:F2} Kb", fileSize / kKilo);
                    }
                    else
                    {
                        result = string.Format("{0:F2} Mb", fileSize / kMega);
                    }

                    return result;
                }
            }

            public string Modified
            {
                get
                {
                    return mCollItem.GetFileDate().ToString();
                }
            }

            /// <summary>
            /// Full path of the item; remove and view use it as the attachment's key.
            /// </summary>
            public string colPath
            {
                get
                {
                    return mCollItem.ItemPath;
                }
            }
        }

        #region ISTGForm Members

        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        /// <summary>
        /// These ISTGForm answers are constants that ignore form state: relaunch-ready and
        /// idle-time report true, relaunched and go-back report false.
        /// </summary>
        public bool ReadyToReLaunch()
        {
            return true;
        }

        public bool AppReLaunched()
        {
            return false;
        }

        public bool IdleTimeReached()
        {
            return true;
        }

        public bool GoBackReached()
        {
            return false;
        }

        public Form Form
        {
            get { return this; }
        }

        #endregion

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Opens the add menu (record, attach file, picture, video) above and to the right of
            // the button's top-left corner. The menu comes from the ContextMenuStrip assigned in
            // the designer.
            this.btnAdd.ContextMenuStrip.Show(this.btnAdd, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
        }

        /// <summary>
        /// After a Yes confirmation, removes the selected item by its path and reloads the grid
        /// with the row above it selected. Removing row 2 of 4 selects row 1. Removing row 0 gives
        /// -1, so LoadAttachments selects the last row. MultiSelect is off, so at most one row is
        /// selected.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.gridSuyrveys.SelectedRows.Count > 0)
            {
                string msgStr = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionMultimediaSureClear);
                if (DBLMessageBox.Show(this, msgStr, "SurveyToGo", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    int rowIdx = 0;

                    for (int i = 0; i < this.gridSuyrveys.SelectedRows.Count; i++)
                    {
                        mPocketSurvey.RemoveAttachment(((AttachmentItem)this.gridSuyrveys.SelectedRows[i].DataBoundItem).colPath, "User deleting item");

                        // SelectedRows stays valid inside the loop because the grid is rebound
                        // only after it.
                        rowIdx = this.gridSuyrveys.SelectedRows[i].Index;
                    }

                    rowIdx--;

                    LoadAttachments(rowIdx);
                }

            }
        }

        /// <summary>
        /// Checks that the attachment recorder may start and releases any current MediaRecorder,
        /// ignoring errors from the release. It then creates an empty sound attachment file, wma or
        /// wav depending on GenInfo, and records into it. If recording succeeds, the file gets its
        /// duration as its description; if not, the file is removed. If the recorder cannot start,
        /// its message is shown.
        /// </summary>
        private void recordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string absFName = string.Empty;
                string msg;
                string attachdesc = "AddAttachment Form: Capturing new Audio";
                if (RecordingManager.Instance.CanActivate(eRecorders.AddAttachmentRecorder, true, out msg))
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
                    if (mPocketSurvey.CreateAttachFile(GenInfo.EffectiveUseNewAudioRecording ? "wma" : "wav", true, eAttachmentType.Sound, attachdesc, out absFName, out msg))
                    {
                        long recLenMs;
                        if (FormsV2.RecordForm.ShowRecordForm(mPocketSurvey, absFName, false, out recLenMs))
                        {
                            // The description is the recording length in milliseconds, formatted
                            // by MuMeHolder.GetDuration.
                            MultiMedia.SetDescription(absFName, MuMeHolder.GetDuration(recLenMs));
                        }
                        else
                        {
                            mPocketSurvey.RemoveAttachment(absFName, attachdesc);
                        }
                    }
                    // Reloads whether or not the file was created, so the grid matches the
                    // collection either way.
                    LoadAttachments(-1);
                }
                else
                {
                    DBLMessageBox.Show(this, msg);
                }
            }
            catch (Exception oE)
            {
                Logger.AddExceptionTraceHard("ShowAddAttach::recordToolStripMenuItem_Click", oE);
            }
        }

        private void attachFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string msg;
            // The survey handles picking and copying the file. On success the grid reloads;
            // otherwise the returned message is shown.
            if (mPocketSurvey.AttachWithPrompt(true, ResMgr.GetString(eResStringsQuestionForm.QuestionFormPromptCollectMultimedia), null, null, true, "AddAttachment Form: Add file", out msg))
            {
                LoadAttachments(-1);
            }
            else
            {
                DBLMessageBox.Show(this, msg);
            }
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            ViewAttachment();
        }

        /// <summary>
        /// Shared by the View button and a double-click on a cell. It does nothing when the grid is
        /// empty, no row is selected or the row has no bound item. The viewer type is derived from
        /// the attachment type.
        /// </summary>
        private void ViewAttachment()
        {
            if (this.gridSuyrveys.RowCount > 0 && this.gridSuyrveys.SelectedRows.Count > 0 && this.gridSuyrveys.SelectedRows[0].DataBoundItem != null)
            {
                string pathName = ((AttachmentItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).colPath;
                eViewerType vt = AttachmentTypeHandler.GetViewerType(((AttachmentItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).Type);
                string attachName = ((AttachmentItem)this.gridSuyrveys.SelectedRows[0].DataBoundItem).AttachName;

                AttachmentViewerV2.ShowAttachmentForAddAttachment(this, pathName, vt, attachName, mPocketSurvey, mPCProps);
            }
        }

        private void gridSuyrveys_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ViewAttachment();
        }

        /// <summary>
        /// Creates a placeholder jpg attachment and opens the webcam form on it. If that form
        /// returns true with a capture, the placeholder is dropped and the file the webcam returned
        /// is moved in as a Picture attachment. If the form returns false, the placeholder is
        /// removed. Unlike audio and video, no recorder check is made first.
        /// </summary>
        private void takePictureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string absFName = string.Empty;
                string msg;
                string attachdesc = "AddAttachment Form: Capturing new Picture";
                if (mPocketSurvey.CreateAttachFile("jpg", true, eAttachmentType.Picture, attachdesc, out absFName, out msg))
                {
                    bool captured = false;
                    string returnAbsFname = string.Empty;
                    if (DS_WebCamForm2.ShowWebCamForm(this, mPocketSurvey, null, mPCProps, absFName, eCollectType.Picture, out captured, out returnAbsFname))
                    {
                        if (captured)
                        {
                            // The webcam form reports its own output path, so the placeholder is
                            // removed before the returned file is attached in its place.
                            mPocketSurvey.RemoveAttachment(absFName, attachdesc);

                            if (string.IsNullOrEmpty(returnAbsFname) == false)
                            {
                                // Move takes the returned file into the survey under its own file
                                // name. On failure the survey's message is shown.
                                if (mPocketSurvey.AttachFileToSubject(returnAbsFname, eAttachFileAction.Move, string.Empty,
                                    System.IO.Path.GetFileName(returnAbsFname), true, -1, null, eAttachmentType.Picture, attachdesc, false, true, false, out msg) == false)
                                {
                                    DBLMessageBox.Show(this, msg);
                                }
                            }
                        }
                    }
                    else
                    {
                        mPocketSurvey.RemoveAttachment(absFName, "Removing captured Picture temp");
                    }
                }

                LoadAttachments(-1);
            }
            catch (Exception oE)
            {
                Logger.AddExceptionTraceHard("ShowAddAttach::recordToolStripMenuItem_Click", oE);
            }
        }

        /// <summary>
        /// Works like the picture path, with a wmv placeholder and the Video type. It first passes
        /// the same recorder check and MediaRecorder release as audio recording, and shows the
        /// refusal message when the recorder cannot start.
        /// </summary>
        private void CaptureVideoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string absFName = string.Empty;
                string msg;
                string attachdesc = "AddAttachment Form: Capturing new video";
                if (RecordingManager.Instance.CanActivate(eRecorders.AddAttachmentRecorder, true, out msg))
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
                    if (mPocketSurvey.CreateAttachFile("wmv", true, eAttachmentType.Video, attachdesc, out absFName, out msg))
                    {
                        bool captured = false;
                        string returnAbsFname = string.Empty;
                        if (DS_WebCamForm2.ShowWebCamForm(this, mPocketSurvey, null, mPCProps, absFName, eCollectType.Video, out captured, out returnAbsFname))
                        {
                            if (captured)
                            {
                                mPocketSurvey.RemoveAttachment(absFName, attachdesc);

                                if (string.IsNullOrEmpty(returnAbsFname) == false)
                                {
                                    if (mPocketSurvey.AttachFileToSubject(returnAbsFname, eAttachFileAction.Move, string.Empty,
                                        System.IO.Path.GetFileName(returnAbsFname), true, -1, null, eAttachmentType.Video, attachdesc, false, true, false, out msg) == false)
                                    {
                                        DBLMessageBox.Show(this, msg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            mPocketSurvey.RemoveAttachment(absFName, "Removing captured video temp");
                        }
                    }

                    // Reloads only when the recorder could start; a refusal leaves the grid
                    // untouched.
                    LoadAttachments(-1);
                }
                else
                {
                    DBLMessageBox.Show(this, msg);
                }
            }
            catch (Exception oE)
            {
                Logger.AddExceptionTraceHard("ShowAddAttach::recordToolStripMenuItem_Click", oE);
            }
        }
    }
}
