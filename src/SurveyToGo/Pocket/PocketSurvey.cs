using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.QuestionsGUI;
using SurveyToGo.Storing.FileSystem;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// The client's interview engine: runs one survey for one subject at a time on the desktop,
    /// keeps the subjects of the survey (headers) for the lists, and stores answers, attachments,
    /// buckets and globals through the client's own stores (ResultsDAL, MuMeHolder, Globals).
    /// </summary>
    public class PocketSurvey : ExecuteEngine
    {
        #region Members
        public delegate void DisplayImageDelegate(string inImagePath, eViewerType inType);
        public event DisplayImageDelegate DisplayImageClick;

        private QuestionFormV2 mQuestionForm = null;
        private Task mCurrTask = null;
        private List<SubjectHeader> mSubjectHeaders = new List<SubjectHeader>();
        private PCInstanceProp mPCProps = null;
        private int mParentSubjectID = -1;
        private DateTime? mClientDurationStart = null;
        private Globals mGlobals = null;
        private Globals mSurveyGlobals = null;
        private Globals mUserGlobals = null;
        private Globals mSurveyUserGlobals = null;
        private bool mULCancel = false;
        #endregion

        #region Init
        /// <summary>
        /// Loads the survey of the store into the engine for the surveyor. A persistent subject
        /// (an interview restored from the Persistency folder) becomes the current subject and
        /// reopens at inPageIdx; a child survey gets the ID of its parent subject.
        /// </summary>
        public bool InitSurvey(FSStoreSurvey inStoreSurvey, Surveyor inSurveyor, Subject inPersistentSubject, int inPageIdx,
            int? inParentSubjectID, out string outError)
        {
            mParentSubjectID = inParentSubjectID.HasValue ? inParentSubjectID.Value : -1;
            mPCProps = null;
            mGlobals = mSurveyGlobals = mUserGlobals = mSurveyUserGlobals = null;

            string ulPath = Path.Combine(GenInfo.FilesFullPath, "UL");
            try
            {
                if (!Directory.Exists(ulPath))
                {
                    Directory.CreateDirectory(ulPath);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("PocketSurvey::InitSurvey", ex);
            }
            // The script module is written once per survey version (an existing file is used as is).
            string ulName = string.Format("{0}_{1}", inStoreSurvey.ID.ToString("N"), inStoreSurvey.Survey.Version);
            string ulFile = Path.Combine(ulPath, ulName + ".dll");
            string tempUlFile = Path.Combine(ulPath, ulName + "_run.dll");

            bool retVal = Init(inStoreSurvey.Survey, inSurveyor, ulFile, tempUlFile, inPersistentSubject, inPageIdx,
                GenInfo.AppVersion, out outError);
            if (retVal)
            {
                ReloadSubjects(null);
            }
            else
            {
                Logger.AddTrace("PocketSurvey::InitSurvey failed - {0}", outError);
            }
            return retVal;
        }

        /// <summary>
        /// The survey was chosen again while loaded: its subjects and props are read again.
        /// </summary>
        public void InitSurveyReload()
        {
            mPCProps = null;
            ReloadSubjects(null);
        }

        public void UnInit()
        {
            try
            {
                StopClientDuration();
                mQuestionForm = null;
                mSubjectHeaders.Clear();
                mCurrTask = null;
                mCurrSubject = null;
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("PocketSurvey::UnInit", ex);
            }
        }
        #endregion

        #region Subjects
        public List<SubjectHeader> SubjectHeaders
        {
            get { return mSubjectHeaders; }
        }

        public int SubjectHeadersCount
        {
            get { return mSubjectHeaders.Count; }
        }

        /// <summary>
        /// Reads the headers of the surveyor's subjects of this survey again from the results DB.
        /// inProgress (may be null) is told how many headers were read.
        /// </summary>
        public void ReloadSubjects(Action<int> inProgress)
        {
            if (mSurvey == null || mSurveyor == null)
            {
                return;
            }
            try
            {
                List<SubjectHeader> headers = ResultsDAL.DAL.GetSubjectHeaders(mSurvey.ID, mSurveyor.ID);
                mSubjectHeaders = headers ?? new List<SubjectHeader>();
                if (inProgress != null)
                {
                    inProgress(mSubjectHeaders.Count);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("PocketSurvey::ReloadSubjects", ex);
            }
        }

        /// <summary>
        /// Loads the complete subject of a header (answers and all) and makes it current.
        /// </summary>
        public void SetCurrentSubject(SubjectHeader inHeader)
        {
            Subject subject = ResultsDAL.DAL.GetSubject(inHeader.SurveyID, Guid.Empty, inHeader.ID, false);
            if (subject != null)
            {
                CurrentSubject = subject;
            }
        }

        public void ClearCurrentSubject()
        {
            mCurrSubject = null;
        }

        public Task CurrTask
        {
            get { return mCurrTask; }
            set { mCurrTask = value; }
        }

        /// <summary>
        /// A filtered subject of a task that takes no filtered subjects no longer holds the task:
        /// the task stays open for the other surveyors.
        /// </summary>
        public void ClearTaskIDIfNeeded(string inReason)
        {
            if (mCurrSubject != null && mCurrSubject.TaskID > 0 && mCurrTask != null && mCurrSubject.WasFilteredOut
                && mCurrTask.DoNotAssignFilterSubjects)
            {
                DoEmulatorMessage(string.Format("Clearing TaskID[{0}] of subject, Reason[{1}]", mCurrSubject.TaskID, inReason));
                mCurrSubject.TaskID = -1;
            }
        }

        /// <summary>
        /// Works out the quota buckets the current subject counts in, after its end. A filtered
        /// subject, a returned one or one of another surveyor counts in none. The buckets come
        /// back as XML too (outXmlBuckets) for the upload.
        /// </summary>
        public BucketSubject[] UpdateBucketsForSubject(bool inFiltered, bool inIsReturned, bool inNotOriginalSurveyor,
            string inDisplayDeviceIndex, bool inFinal, out string outXmlBuckets)
        {
            outXmlBuckets = null;
            BucketSubject[] retVal = null;
            if (inFiltered || inIsReturned || inNotOriginalSurveyor)
            {
                retVal = new BucketSubject[0];
            }
            else
            {
                retVal = CalcSubjectBuckets();
                foreach (BucketSubject bucketSubject in retVal)
                {
                    bucketSubject.SubjectID = mCurrSubject.ID;
                }
            }
            if (retVal.Length > 0)
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Buckets");
                doc.AppendChild(root);
                foreach (BucketSubject bucketSubject in retVal)
                {
                    XmlElement elem = doc.CreateElement("Bucket");
                    elem.SetAttribute("ID", bucketSubject.BucketID.ToString());
                    elem.SetAttribute("InstanceID", bucketSubject.InstanceID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    elem.SetAttribute("DeviceIndex", inDisplayDeviceIndex);
                    root.AppendChild(elem);
                }
                outXmlBuckets = doc.OuterXml;
            }
            DoEmulatorMessage(string.Format("Buckets for subject: Count[{0}] Final[{1}]", retVal.Length, inFinal));
            return retVal;
        }

        public int RecordCurrentSubjectAnswers(bool inSaveToDB, bool inCompleted, bool inEndOfSession, bool inUserInitiated,
            bool inUploadOfStopped, string inReason)
        {
            return RecordCurrentSubjectAnswers(inSaveToDB, inCompleted, inEndOfSession, inUserInitiated, inUploadOfStopped, inReason, null, null);
        }

        /// <summary>
        /// Stores the current subject's answers. With inSaveToDB the subject (and its quota buckets)
        /// goes to the results DB, where a new subject gets its ID and counts among the survey's results; without it only a snapshot is
        /// kept in the Persistency folder, so that an interview cut off can be continued.
        /// Returns the subject ID.
        /// </summary>
        public int RecordCurrentSubjectAnswers(bool inSaveToDB, bool inCompleted, bool inEndOfSession, bool inUserInitiated,
            bool inUploadOfStopped, string inReason, BucketSubject[] inBuckets, string inXmlBuckets)
        {
            Subject subject = mCurrSubject;
            if (subject == null)
            {
                return -1;
            }
            if (!inSaveToDB)
            {
                Persistency.Save(mSurvey.ID, WriteToClone(), CurrentPageIndex);
                return subject.ID;
            }

            try
            {
                if (subject.mSurveyorID == Guid.Empty)
                {
                    subject.SetSurveyorID(mSurveyor.ID);
                }
                if (mCurrTask != null && subject.TaskID <= 0)
                {
                    subject.TaskID = mCurrTask.TaskID;
                }
                if (mParentSubjectID > 0)
                {
                    subject.ParentSubjectID = mParentSubjectID;
                }
                WriteToSubject(inCompleted, inUserInitiated, inUploadOfStopped);

                bool isNew = subject.ID <= 0;
                if (ResultsDAL.DAL.SaveSubject(subject, mSurveyor, null))
                {
                    if (isNew)
                    {
                        UILogic.Instance.IncResultCount(mSurvey.ID);
                    }
                    if (inBuckets != null)
                    {
                        int deleted;
                        foreach (BucketSubject bucketSubject in inBuckets)
                        {
                            bucketSubject.SubjectID = subject.ID;
                        }
                        BucketMgr.Manager.UpdateBucketsForSubject(null, inBuckets, subject.ID, out deleted);
                    }
                    DoEmulatorMessage(string.Format("Subject saved ID[{0}] Completed[{1}] EndOfSession[{2}] Reason[{3}] Buckets[{4}]",
                        subject.ID, inCompleted, inEndOfSession, inReason, inXmlBuckets));
                    Persistency.Remove(mSurvey.ID);
                }
                else
                {
                    Logger.AddTrace("PocketSurvey::RecordCurrentSubjectAnswers - save failed, Reason[{0}]", inReason);
                }
                if (inEndOfSession)
                {
                    ReloadSubjects(null);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("PocketSurvey::RecordCurrentSubjectAnswers " + inReason, ex);
                throw;
            }
            return subject.ID;
        }
        #endregion

        #region Attachments
        /// <summary>
        /// Makes a new attachment file of the current subject (in the subject attachment folder),
        /// for the current question when inLinkToQuestion, and enters it in the subject's
        /// multimedia collection; the caller then records into it (or removes it again).
        /// </summary>
        public bool CreateAttachFile(string inExt, bool inLinkToQuestion, ServerClientEnums.eAttachmentType inType, string inExtraInfo,
            out string outFullPath, out string outError)
        {
            ExecuteQuestion ques = inLinkToQuestion ? CurrQuestion : null;
            return CreateAttachFile(inExt, inLinkToQuestion, ques != null ? ques.ID : -1, ques != null ? GetCurrentSurveyIterationID() : -1,
                ques != null ? GetCurrentSurveyIterationValue() : null, inType, inExtraInfo, out outFullPath, out outError);
        }

        public bool CreateAttachFile(string inExt, bool inLinkToQuestion, int inQuestionID, int inIterationID, string inIterationValue,
            ServerClientEnums.eAttachmentType inType, string inExtraInfo, out string outFullPath, out string outError)
        {
            outFullPath = null;
            outError = null;
            try
            {
                outFullPath = UILogic.GetSubjectAttachFileName(inExt);
                // the empty file stands in the collection until recorded into (a save meanwhile keeps only existing files)
                File.Create(outFullPath).Close();
                int questionID = inLinkToQuestion ? inQuestionID : -1;
                ExecuteQuestion ques = questionID != -1 ? GetQuestionByID(questionID) : null;
                int flags = GetDefaultAttachmentFlags(ques != null ? ques.LogicQuestion : null);
                bool retVal = MuMeHolder.MultiMedia.AddToCollection(outFullPath, Path.GetFileName(outFullPath), string.Empty, questionID,
                    inType, flags, inLinkToQuestion ? inIterationID : -1, inLinkToQuestion ? inIterationValue : null, inExtraInfo, out outError);
                DoEmulatorMessage(string.Format("Attachment file created Type[{0}] Question[{1}] Iteration[{2}:{3}] Path[{4}] ExtraInfo[{5}] Added[{6}]",
                    inType, questionID, inIterationID, inIterationValue, outFullPath, inExtraInfo, retVal));
                return retVal;
            }
            catch (Exception ex)
            {
                outError = ex.Message;
                Logger.AddExceptionTrace("PocketSurvey::CreateAttachFile", ex);
                return false;
            }
        }

        private MuMeHolder.CollectionItem[] GetQuestionAttachments(int inQuesIndex, string inIterID)
        {
            ExecuteQuestion ques = GetQuestionByIdx(inQuesIndex);
            if (ques == null)
            {
                return new MuMeHolder.CollectionItem[0];
            }
            int iterIdx;
            int? iterationIdx = int.TryParse(inIterID, out iterIdx) ? (int?)iterIdx : null;
            return MuMeHolder.MultiMedia.GetFromCollection(ques, iterationIdx, iterationIdx.HasValue ? null : inIterID);
        }

        public override string[] GetAttachedFiles(int inQuesIndex, string inIterID)
        {
            return MuMeHolder.MultiMedia.GetCollectionPaths(GetQuestionAttachments(inQuesIndex, inIterID));
        }

        public override string[] GetAttachedFilesNames(int inQuesIndex, string inIterID)
        {
            return MuMeHolder.MultiMedia.GetCollectionNames(GetQuestionAttachments(inQuesIndex, inIterID));
        }

        public override int GetAttachedFilesCount()
        {
            return MuMeHolder.MultiMedia.GetCollectionCount();
        }

        public override int GetAttachedFilesCount(int inQuesIndex, string inIterID)
        {
            return GetQuestionAttachments(inQuesIndex, inIterID).Length;
        }

        public override int GetAttachmentSizeInKB(string inAttachName)
        {
            return MuMeHolder.MultiMedia.GetAttachmentSizeInKBByName(inAttachName);
        }

        public override int GetRecordingLengthInSeconds(string inAttachName)
        {
            string error;
            return MuMeHolder.MultiMedia.GetAttachmentLengthByName(inAttachName, out error);
        }

        public override int ISubjectAdditionalData_GetAttachedFilesCount(int inSubjectID, int inQuesID, string inIterationValue)
        {
            return ResultsDAL.DAL.GetSubjectAttachmentsCountForQuestion(inSubjectID, inQuesID, inIterationValue);
        }

        public override void ViewAttachment(string inAttachmentName)
        {
            string path = MuMeHolder.MultiMedia.FindPathByName(inAttachmentName);
            if (!string.IsNullOrEmpty(path))
            {
                OnDisplayImageClick(path);
            }
        }

        /// <summary>A file attached to the subject joins the subject's multimedia collection.</summary>
        protected override bool HandleAttachmentAddToCollection(string inFilePath, string inName, string inDescription, int inQuestionID,
            ServerClientEnums.eAttachmentType? inType, ref int refFlags, int inIterationID, string inIterationValue, string inExtraInfo, out string outError)
        {
            return MuMeHolder.MultiMedia.AddToCollection(inFilePath, inName, inDescription, inQuestionID, inType, refFlags,
                inIterationID, inIterationValue, inExtraInfo, out outError);
        }

        /// <summary>A copied or moved file goes to the subject attachment folder (a linked one stays where it is).</summary>
        protected override string HandleAttachmentPath(ServerClientEnums.eAttachFileAction inAction, string inFilePath)
        {
            if (inAction == ServerClientEnums.eAttachFileAction.Link)
            {
                return inFilePath;
            }
            string retVal = UILogic.GetSubjectAttachFileName(Path.GetExtension(inFilePath));
            if (inAction == ServerClientEnums.eAttachFileAction.Copy)
            {
                File.Copy(inFilePath, retVal);
            }
            else
            {
                File.Move(inFilePath, retVal);
            }
            return retVal;
        }

        /// <summary>The data given becomes a new file of the subject attachment folder.</summary>
        protected override string HandleAttachmentPath(ServerClientEnums.eAttachFileAction inAction, string inFilePath, byte[] inData)
        {
            string retVal = UILogic.GetSubjectAttachFileName(Path.GetExtension(inFilePath));
            File.WriteAllBytes(retVal, inData);
            return retVal;
        }

        protected override int GetGlobalAttachmentCount()
        {
            return MuMeHolder.MultiMedia.GetCollectionCount();
        }

        protected override int GetQuestionAttachmentCount(ExecuteQuestion inCurrent, string inIterationValue)
        {
            return inCurrent == null ? 0 : MuMeHolder.MultiMedia.GetFromCollection(inCurrent, null, inIterationValue).Length;
        }

        public override bool RemoveAttachment(string inPath, string inExtraInfo)
        {
            return MuMeHolder.MultiMedia.RemoveByPath(inPath, inExtraInfo);
        }

        public override string[] GetAttachments()
        {
            return MuMeHolder.MultiMedia.GetCollectionPaths();
        }

        public override string[] GetAttachmentNames()
        {
            return MuMeHolder.MultiMedia.GetCollectionNames();
        }

        public override string GetAttachmentByName(string inName)
        {
            return MuMeHolder.MultiMedia.FindPathByName(inName);
        }

        public override bool GetIsShowAttachOptionEnabled()
        {
            return mQuestionForm != null && mQuestionForm.IsCollectAttachmentEnabled();
        }

        public override void SetIsShowAttachOptionEnabled(bool inEnable)
        {
            if (mQuestionForm != null)
            {
                mQuestionForm.SetCollectAttachments(inEnable);
            }
        }

        /// <summary>
        /// An image (or other attachment) in a question was clicked: the form that listens shows it.
        /// </summary>
        public void OnDisplayImageClick(string inImagePath)
        {
            if (DisplayImageClick != null)
            {
                DisplayImageClick(inImagePath, eViewerType.Picture);
            }
        }
        #endregion

        #region UI
        public QuestionFormV2 QuestionForm
        {
            get { return mQuestionForm; }
            set
            {
                // Set as each interview starts: no script has cancelled it yet.
                mQuestionForm = value;
                mUIMgr = value;
                mULCancel = false;
            }
        }

        protected override IUIMgr CreateUIMgr()
        {
            return mQuestionForm != null ? mQuestionForm : base.CreateUIMgr();
        }

        protected override IDeviceMgr CreateDeviceMgr()
        {
            return new DeviceMgrImpl(this);
        }

        /// <summary>
        /// The display props of the client (the org's PC instance props), or the survey's own
        /// settings when the org has none.
        /// </summary>
        public PCInstanceProp PCProps
        {
            get
            {
                if (mPCProps == null)
                {
                    PCInstanceProps props = PCClientPropsMgr.Manager.Props;
                    if (props != null && props.Count > 0)
                    {
                        mPCProps = props[0];
                    }
                    else
                    {
                        mPCProps = new PCInstanceProp();
                        mPCProps.SetIsDefault();
                        if (mSurvey != null)
                        {
                            mPCProps.CopyFromSurvey(mSurvey);
                        }
                    }
                }
                return mPCProps;
            }
        }

        public PCInstanceProp ParentPCProps
        {
            get
            {
                PocketSurvey parent = mParentEngine as PocketSurvey;
                return parent != null ? parent.PCProps : PCProps;
            }
        }

        public bool GetPCProp(ePCInstancePropFlags inFlag)
        {
            return PCProps.GetPCPropsFlag(inFlag, mSurvey);
        }

        public bool RunInLoop
        {
            get { return GetPCProp(ePCInstancePropFlags.RunInLoop); }
        }

        /// <summary>Reset asks for no password when the props say so.</summary>
        public bool LockResetMode
        {
            get { return !GetPCProp(ePCInstancePropFlags.NoPassForReset); }
        }

        /// <summary>The interview takes the full screen (kiosk): leaving it needs the exit password.</summary>
        public bool LockDownMode
        {
            get { return GetPCProp(ePCInstancePropFlags.TakeFullScreen); }
        }

        /// <summary>
        /// A GPS reading while the interview runs becomes the subject's location, unless the
        /// location was set by hand (or by the script) and automatic updates are off.
        /// </summary>
        public void OnGPSLocation(ICoordinates inCoordinates)
        {
            if (mCurrSubject == null || DisableAutomaticGPSUpdates)
            {
                return;
            }
            ISimpleCoordinates coordinates = inCoordinates;
            if (coordinates != null && coordinates.IsValid)
            {
                SetCurrentSubjectGPSLocation(false, new SimpleLocation(coordinates), "GPS", false, false);
            }
        }

        private void OnNewSubjectLocation(object sender, LocationChangedArgs inArgs)
        {
            GPSLocationMgr.Manager.Provider.UnRegisterLocationChanged(OnNewSubjectLocation);
            OnGPSLocation(new CoordinatesImpl(inArgs.Location));
        }

        /// <summary>Starts measuring the time the interview form is shown.</summary>
        public void StartClientDuration()
        {
            mClientDurationStart = DateTime.Now;
        }

        /// <summary>Adds the time since StartClientDuration to the subject's duration.</summary>
        public void StopClientDuration()
        {
            if (mClientDurationStart.HasValue)
            {
                TimeSpan span = DateTime.Now - mClientDurationStart.Value;
                mClientDurationStart = null;
                if (mCurrSubject != null)
                {
                    ChangeClientDuration(mCurrSubject, (int)span.TotalSeconds);
                }
            }
        }

        /// <summary>Shows the interview's answers so far (the result view of the subject).</summary>
        public override void ShowInterviewSummary()
        {
            if (mCurrSubject != null)
            {
                Subject answersSoFar = WriteToClone();
                ViewResultForm.ViewResult(mQuestionForm, this, answersSoFar, SubjectHeader.FromSubject(answersSoFar));
            }
        }

        public override DisplayInfo GetDisplayInfo()
        {
            DisplayInfo retVal = new DisplayInfo();
            System.Drawing.Rectangle bounds = Screen.PrimaryScreen.Bounds;
            retVal.WidthPixels = bounds.Width;
            retVal.HeightPixels = bounds.Height;
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                retVal.Density = g.DpiX / 96f;
                retVal.DiagonalInches = (float)(Math.Sqrt((double)bounds.Width * bounds.Width + (double)bounds.Height * bounds.Height) / g.DpiX);
            }
            return retVal;
        }

        /// <summary>A script's prompt shows in the question form's message box.</summary>
        public override void Prompt(string inPrompt)
        {
            if (mQuestionForm != null)
            {
                mQuestionForm.ShowMsgBox(inPrompt, MessageBoxButtons.OK);
            }
        }

        /// <summary>A script's question shows in the question form's message box; the button pressed is the answer.</summary>
        public override eAskResult Ask(string inPrompt, eAskButtons inButtons)
        {
            if (mQuestionForm == null)
            {
                return eAskResult.None;
            }
            MessageBoxButtons buttons = inButtons == eAskButtons.YesNo ? MessageBoxButtons.YesNo :
                inButtons == eAskButtons.YesNoCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.OKCancel;
            switch (mQuestionForm.ShowMsgBox(inPrompt, buttons))
            {
                case DialogResult.OK: return eAskResult.OK;
                case DialogResult.Yes: return eAskResult.Yes;
                case DialogResult.No: return eAskResult.No;
                case DialogResult.Cancel: return eAskResult.Cancel;
                default: return eAskResult.None;
            }
        }

        /// <summary>
        /// Asks once the script's own call has returned; the script's OnAskResult hook gets the
        /// answer with the ticket.
        /// </summary>
        public override void AsyncAsk(string inTicket, string inPrompt, eAskButtons inButtons)
        {
            IUserLogic userLogic = UserLogic;
            Action ask = delegate
            {
                eAskResult result = Ask(inPrompt, inButtons);
                if (userLogic != null)
                {
                    userLogic.OnAskResult(inTicket, result);
                }
            };
            if (mQuestionForm != null && mQuestionForm.IsHandleCreated)
            {
                mQuestionForm.BeginInvoke(ask);
            }
            else
            {
                ask();
            }
        }
        #endregion

        #region Callers' hooks
        /// <summary>
        /// Runs before the engine moves to another page: the time on the page so far is added to
        /// the subject. Returns -6 when the move was already done and the new page shown (the
        /// engine then keeps its page index), else -1.
        /// </summary>
        public virtual int BeforeUpdatePageIndex(IdxChangeEventArgs e)
        {
            if (mClientDurationStart.HasValue)
            {
                StopClientDuration();
                StartClientDuration();
            }
            return -1;
        }

        /// <summary>The page is about to be drawn: the table of contents follows it.</summary>
        public virtual void HandleUIBeforeRenderCurrPage()
        {
            UpdateTOC();
        }

        /// <summary>A continued or edited interview: the execution data kept with the subject is read again.</summary>
        public void CheckSerBagValues()
        {
            if (mCurrSubject != null && mCurrSubject.SerBag != null && mInfo == null)
            {
                LoadSerBag();
            }
        }

        public bool EffectiveDoNotShowNumOfQuestions
        {
            get { return mSurvey != null && (mSurvey.DoNotShowNumOfQuestions || mSurvey.RunAsDimensions); }
        }

        /// <summary>
        /// The survey's script cancelled the interview (CancelSubject); a cancel the user chose
        /// (Stop, then No) is not one.
        /// </summary>
        public bool ULCancel
        {
            get { return mULCancel; }
        }

        /// <summary>
        /// A submit the script asks for is queued until the script's own call returns; meanwhile a
        /// navigation must not end the interview a second time.
        /// </summary>
        public bool UseSubmitPending
        {
            get { return mUAUserLogic != null; }
        }

        /// <summary>Super-grid columns beside the questions' own ones: the row-header column.</summary>
        public int SuperGridColumnOffset
        {
            get { return SupportsSuperGrid ? 1 : 0; }
        }

        /// <summary>
        /// Fills the subject props the progress report sends: the survey version, the surveyor and
        /// the time of the report.
        /// </summary>
        public void InitSubjectProps()
        {
            if (mCurrSubject == null)
            {
                return;
            }
            mCurrSubject.SurveyVersion = mSurvey.Version;
            if (mCurrSubject.mSurveyorID == Guid.Empty && mSurveyor != null)
            {
                mCurrSubject.SetSurveyorID(mSurveyor.ID);
            }
            mCurrSubject.SubmitTime = DateTime.Now;
        }

        /// <summary>The client and device the interview runs on, for the logs.</summary>
        public static string InnerCreateInfoString()
        {
            return string.Format("Client Information:\r\n\tVersion: {0}\r\n\tDevice ID: {1}\r\n\tOS: {2}\r\n\tMachine: {3}\r\n\tUser: {4}\r\n\tTime: {5}",
                GenInfo.AppVersionFull, GenInfo.DeviceID, Environment.OSVersion, Environment.MachineName,
                LoginMgr.UserID, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        protected override string CreateInfoString()
        {
            return InnerCreateInfoString();
        }
        #endregion

        #region Child surveys
        protected override bool DoStartChildSurvey(Guid inSurveyID, IVariablesRO inExternalParams, out bool outCanceled, out Subject outSubject)
        {
            return DoEditChildSurvey(inSurveyID, -1, inExternalParams, out outCanceled, out outSubject);
        }

        /// <summary>A child survey (a new one for subject -1) runs in its own question form over this one.</summary>
        protected override bool DoEditChildSurvey(Guid inSurveyID, int inSubjectID, IVariablesRO inExternalParams, out bool outCanceled, out Subject outSubject)
        {
            outCanceled = false;
            outSubject = null;
            if (mQuestionForm == null)
            {
                return false;
            }
            return mQuestionForm.EditChildSurvey(inSurveyID, inSubjectID, inExternalParams, out outCanceled, out outSubject);
        }

        protected override void DoDeleteChildSurvey(Guid inSurveyID, int inSubjectID)
        {
            bool isUploading;
            UILogic.Instance.DeleteSubject(inSubjectID, inSurveyID, out isUploading);
        }

        protected override IChildSurveyResult DoGetChildSurvey(int inChildID)
        {
            return UILogic.Instance.GetChildSurveyResult(this, inChildID);
        }

        protected override int[] DoGetChildSurveys(Guid inSurveyID, bool inComplete, bool inIncomplete)
        {
            ChildSurveResult[] results = UILogic.Instance.GetChildSurveyResults(this, inSurveyID, inComplete, inIncomplete);
            int[] retVal = new int[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                retVal[i] = results[i].SubjectID;
            }
            return retVal;
        }

        protected override int DoGetChildSurveyCount(Guid inSurveyID)
        {
            return UILogic.Instance.GetChildSurveyResults(this, inSurveyID, true, true).Length;
        }
        #endregion

        #region Device
        public override ISerial GetSerial(string inPort)
        {
            return SerialCollection.Instance[inPort];
        }

        public override ISerial TryGetSerial(string inPort)
        {
            return SerialCollection.Instance.TryGet(inPort);
        }

        /// <summary>Asks the user for a file to open or to save.</summary>
        public override string GetUserFile(bool inOpen, string inPrompt)
        {
            using (FileDialog dialog = inOpen ? (FileDialog)new OpenFileDialog() : new SaveFileDialog())
            {
                dialog.Title = inPrompt;
                return dialog.ShowDialog(mQuestionForm) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        public override string[] GetUserFiles(bool inOpen, string inPrompt)
        {
            if (!inOpen)
            {
                string file = GetUserFile(false, inPrompt);
                return file == null ? null : new string[] { file };
            }
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = inPrompt;
                dialog.Multiselect = true;
                return dialog.ShowDialog(mQuestionForm) == DialogResult.OK ? dialog.FileNames : null;
            }
        }

        /// <summary>
        /// Sends an e-mail through the server in the background. The script learns the result
        /// through its OnSendEmailResult hook, with the ticket returned here.
        /// </summary>
        public override string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC,
            string inMessage, bool inIsMessageHTML)
        {
            string ticket = Guid.NewGuid().ToString();
            IUserLogic userLogic = UserLogic;
            Guid surveyID = mSurvey.ID;
            Control invoker = mQuestionForm;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                bool result = false;
                string error = null;
                try
                {
                    result = SurveyToGo.WebServices.Clients.Service.SendEmail(inProviderName, inSubject, inFrom, inTo, inCC, inBCC,
                        inMessage, inIsMessageHTML, surveyID, out error);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                Action report = delegate
                {
                    if (userLogic != null)
                    {
                        userLogic.OnSendEmailResult(ticket, result, error);
                    }
                };
                if (invoker != null && invoker.IsHandleCreated)
                {
                    invoker.BeginInvoke(report);
                }
                else
                {
                    report();
                }
            });
            return ticket;
        }

        public override bool RunProcess(string inProcName, string inParams)
        {
            try
            {
                System.Diagnostics.Process.Start(inProcName, inParams);
                return true;
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("PocketSurvey::RunProcess", ex);
                return false;
            }
        }

        public override bool RunFile(string inProcName, string inParams)
        {
            return RunProcess(FixLocalPath(inProcName), inParams);
        }
        #endregion

        #region Engine overrides
        /// <summary>The platform name Dimensions scripts read (IOM.Info.Renderer).</summary>
        public override string DimensionsPlatform
        {
            get { return "PC"; }
        }

        /// <summary>
        /// A new subject gets the unique number its progress reports go by and the device's UTC
        /// offset in minutes, and takes the current position; when the settings ask for a fresh fix
        /// on new interviews, that fix sets the location as it comes.
        /// </summary>
        protected override void DoInitNewSubjectValues(Subject ioSubject)
        {
            ioSubject.UniqueNum = Guid.NewGuid();
            ioSubject.OrigUTCMins = (short)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;
            Location location;
            if (GPSLocationMgr.Manager.GetCurrentPositionWithInfo(OnNewSubjectLocation, null, true, out location))
            {
                OnGPSLocation(new CoordinatesImpl(location));
            }
        }

        /// <summary>The script cancels the interview: the question form ends it as cancelled by code.</summary>
        public override void CancelSubject(int inCancelQuestionIndex)
        {
            mULCancel = true;
            if (mQuestionForm != null)
            {
                mQuestionForm.DoStop(false, true, "UL Cancel");
            }
        }

        protected override bool HandleSurveyorMeasurements(Subject inCurrSubject, ILocation inLocation, bool inLocationUpdate)
        {
            return SurveyorMeasurementsManager.Instance.HandleSurveyorMeasurement(mSurvey.ID, inCurrSubject, inLocation, inLocationUpdate);
        }

        protected override bool ShouldUseHTML()
        {
            return true;
        }

        /// <summary>The survey's quotas as the device holds them (BucketMgr) are the buckets the interview counts in.</summary>
        protected override void BuildBucketQuestions()
        {
            SetBuckets(BucketMgr.Manager.GetSurveyBuckets(mSurvey));
            base.BuildBucketQuestions();
        }

        /// <summary>Live quotas: the server's counts replace the device's, and the engine takes them.</summary>
        protected override bool ReloadSurveyQuotas()
        {
            bool retVal = UILogic.ReloadSurveyQuotasFromServer(mSurvey.ID, false);
            if (retVal)
            {
                SetBuckets(BucketMgr.Manager.GetSurveyBuckets(mSurvey));
            }
            return retVal;
        }

        /// <summary>The questions of the interview are the client's question screens, one class per question type.</summary>
        protected override ExecuteQuestion DoCreateExecuteQuestion(Question inQuestion)
        {
            switch (inQuestion.QuestionType)
            {
                case eQuestionType.eqtYesNo: return new QuestionYesNo(inQuestion);
                case eQuestionType.eqtAmerican: return new QuestionAmerican(inQuestion);
                case eQuestionType.eqtNumeric: return new QuestionNumeric(inQuestion);
                case eQuestionType.eqtFreeText: return new QuestionFreeText(inQuestion);
                case eQuestionType.eqtMultiSelect:
                case eQuestionType.eqtMassiveMultiSelect: return new QuestionMSelect(inQuestion);
                case eQuestionType.eqtRating: return new QuestionRating(inQuestion);
                case eQuestionType.eqtScale: return new QuestionScale(inQuestion);
                case eQuestionType.eqtMatrix: return new QuestionMatrix(inQuestion);
                case eQuestionType.eqtMultiTopics: return new QuestionMultiTopics(inQuestion);
                case eQuestionType.eqtNoQuestion: return new QuestionNoQuestion(inQuestion);
                case eQuestionType.eqtDateTime: return new QuestionDateTime(inQuestion);
                case eQuestionType.eqtCounters: return new QuestionCounters(inQuestion);
                case eQuestionType.eqtStopper: return new QuestionStopper(inQuestion);
                case eQuestionType.eqtMultiText: return new QuestionMultiText(inQuestion);
                case eQuestionType.eqtMultiNumeric: return new QuestionMultiNumeric(inQuestion);
                case eQuestionType.eqtMultimedia: return new QuestionMultimedia(inQuestion);
                case eQuestionType.eqtMultiTopicsSelect: return new QuestionMultiTopicsMultiSelect(inQuestion);
                case eQuestionType.eqtListSource: return new QuestionListSource(inQuestion);
                case eQuestionType.eqtPositionTopicsOnImage:
                case eQuestionType.eqtMultiPositionTopicsOnImage: return new PositionTopicsOnImageQuestion(inQuestion);
                default: return new PocketQuestion(inQuestion);
            }
        }

        protected override void DoNavigate(IdxChangeEventArgs inNavParams)
        {
            if (mQuestionForm != null)
            {
                mQuestionForm.DoExternalNavigate(inNavParams);
            }
        }

        protected internal override string GetEEString(eExecuteEngineStrings inString)
        {
            eUIPartsSubType part = eUIPartsSubType.EEQuotaExceeded;
            switch (inString)
            {
                case eExecuteEngineStrings.MissingAnswer:
                    part = eUIPartsSubType.QuestionErrMissingAnswer;
                    break;
                case eExecuteEngineStrings.EndOfListMissing:
                    part = eUIPartsSubType.QuestionsErrMsgEndOfListNotTicked;
                    break;
            }
            return GetSurveyText(part);
        }

        public override string GetSurveyText(eUIPartsSubType inText)
        {
            return UILogic.GetSurveyText(this, inText);
        }

        protected override int GetBucketCount(int inBucketID, int inIgnoreSubjectID)
        {
            return UILogic.GetBucketCount(mSurvey.ID, inBucketID, inIgnoreSubjectID, mSurvey.CapturedQuotasIgnoredForIncompleteInterviews);
        }

        protected override DataTable GetDataTable(string inPath, string inPassword, string inQuery, out string outError)
        {
            outError = null;
            DataTable retVal = new DataTable();
            try
            {
                string connString = string.IsNullOrEmpty(inPassword) ?
                    string.Format("Data Source={0}", inPath) :
                    string.Format("Data Source={0};Password={1}", inPath, inPassword);
                using (SqlCeConnection conn = new SqlCeConnection(connString))
                {
                    conn.Open();
                    using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(inQuery, conn))
                    {
                        adapter.Fill(retVal);
                    }
                }
            }
            catch (Exception ex)
            {
                outError = ex.Message;
                retVal = null;
            }
            return retVal;
        }

        public override IVariables Globals
        {
            get { return mGlobals ?? (mGlobals = new Globals(null, null)); }
        }

        public override IVariables SurveyGlobals
        {
            get { return mSurveyGlobals ?? (mSurveyGlobals = new Globals(mSurvey.ID, null)); }
        }

        public override IVariables UserGlobals
        {
            get { return mUserGlobals ?? (mUserGlobals = new Globals(null, mSurveyor.mUserID)); }
        }

        public override IVariables SurveyUserGlobals
        {
            get { return mSurveyUserGlobals ?? (mSurveyUserGlobals = new Globals(mSurvey.ID, mSurveyor.mUserID)); }
        }

        public override IDownloadMgr GetDownLoadMgr()
        {
            return new DownloadMgrImpl(this);
        }

        public override string FixLocalPath(string inPath)
        {
            return UILogic.FixLocalPath(inPath);
        }

        public override object ParseJson(string inJson)
        {
            return new SurveyToGo.Json.JsonParser().Parse(inJson);
        }

        public override object ParseXml(string inXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(inXml);
            return doc;
        }

        public override bool DisableAutomaticGPSUpdates
        {
            get { return mCurrSubject != null && mCurrSubject.DisableAutomaticGPSUpdates; }
            set
            {
                if (mCurrSubject != null)
                {
                    mCurrSubject.DisableAutomaticGPSUpdates = value;
                }
            }
        }

        /// <summary>A survey whose script is JavaScript (no compiled script assembly) runs it through JSUserLogic.</summary>
        protected override bool UseJavaScript
        {
            get
            {
                return mSurvey != null && !string.IsNullOrEmpty(mSurvey.ULSource)
                    && (mSurvey.ULAssembly == null || mSurvey.ULAssembly.Length <= 1);
            }
        }

        protected override IUserLogic CreateUserLogicFromJavaScript(string inSource)
        {
            return JSUserLogic.CreateUserLogic(mSurvey.mStringPool, mSurvey.Version, inSource, mSurvey.ULInvariantLocaleNewMode);
        }

        protected override void LogErrorHard(string inErrorFmt, params object[] inParams)
        {
            Logger.AddTrace(inErrorFmt, inParams);
        }

        public override IExternalQuotaMgr GetQuotaMgr(Guid inSurveyID)
        {
            return UILogic.Instance.GetQuotaMgr(inSurveyID);
        }

        public override string GetSDCard()
        {
            return UILogic.GetSDCardDir();
        }

        public override string GetRootDir()
        {
            return UILogic.GetRootDir();
        }
        #endregion
    }
}
