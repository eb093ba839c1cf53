using System.Collections.Generic;
using SurveyToGo.Logic;
using SurveyToGo.ServerClientEnums;
using System.IO;
using System;
using System.Reflection;

using SurveyToGo.UserLogic.Impl;
using SurveyToGo.UserLogic.Interfaces;


#if UL_JAVA

#endif //UL_JAVA

#if UL_CS
#endif //UL_CS

using System.Data;

namespace SurveyToGo.ExecuteEngines
{
    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
    {
        #region UserLogicSurveyInterface(Copied from tools):
        public string GetQuestionText(int inQuesIdx, bool? inPlainText, int? inLanguageID)
        {
            string ret = string.Empty;

            ExecuteQuestion qnfo = GetQuestionByIdx(inQuesIdx, true);
            if (qnfo != null)
            {
                int origCurrLangID = -1;

                if (inLanguageID != null)
                {
                    origCurrLangID = mSurvey.CurrentLanguageID;

                    mSurvey.SetCurrentLanguageByID(inLanguageID.Value);
                }

                ret = (inPlainText == null) ? qnfo.OriginalText :
                       (inPlainText.Value ? qnfo.LogicQuestion.TranslatedText : qnfo.LogicQuestion.TranslatedHtmlText);

                if (inLanguageID != null)
                {
                    mSurvey.SetCurrentLanguageByID(origCurrLangID);
                }
            }

            return ret;
        }

        public string GetQuestionDisplayText(int inQuesIdx)
        {
            string ret = string.Empty;

            ExecuteQuestion qnfo = GetQuestionByIdx(inQuesIdx, false);
            if (qnfo != null)
            {
                ret = qnfo.DisplayText;
            }

            return ret;
        }

        public void SetQuestionDisplayText(int inQuesIdx, string inText)
        {
            ExecuteQuestion qnfo = GetQuestionByIdx(inQuesIdx, false);
            if (qnfo != null)
            {
                qnfo.SetDisplayText(inText);
            }
        }

        public void SetQuestionDisplayTextFormat(int inQuesIdx, params DVar[] inParams)
        {
            ExecuteQuestion qnfo = GetQuestionByIdx(inQuesIdx, false);
            if (qnfo != null)
            {
                qnfo.SetDisplayTextFormat(inParams);
            }
        }

        public void SetQuestionExtraLabelDisplayText(int inQuesIdx, eExtraLabel inExtraLabel, string inText)
        {
            ExecuteQuestion qnfo = GetQuestionByIdx(inQuesIdx, true);
            if (qnfo != null)
            {
                qnfo.SetProgrammaticExtraLabelText(QuestionExtraLabels.ConvertToQuestionLabel(inExtraLabel), inText);
            }
        }

        public void SetQuestionExtraLabelDisplayTextFormat(int inQuesIdx, eExtraLabel inExtraLabel, params DVar[] inParams)
        {
            ExecuteQuestion qnfo = GetQuestionByIdx(inQuesIdx, true);
            if (qnfo != null)
            {
                qnfo.SetQuestionExtraLabelFormat(QuestionExtraLabels.ConvertToQuestionLabel(inExtraLabel), inParams);
            }
        }
        public virtual ePlatform GetPlatform()
        {
            return ePlatform.None;
        }
        #endregion

        #region Properties:

        internal ExecuteData Info
        {
            get { return mInfo; }
        }

        public IVariables Vars
        {
            get { return mInfo.Variables; }
        }

        public VariableInfo VarInfo
        {
            get { return mInfo.VarInfo; }
        }

        public virtual int GetServerAnswerCount(int inQuestionIdx, object inValue, UserLogic.Impl.eComparisonOps inComparision)
        {
            return -1;
        }

        /// <summary>
        /// Input parameter holder. This is a set of name-value pairs that were provided by the HTML launcher
        /// in order to run the survey instance. No actions are supported.
        /// </summary>
        public virtual IVariablesRO InputParams {
            get { return mInfo.InputParams; }
        }
        /// <summary>
        /// Output parameter holder. This is a set of name-value pairs that will be returned to the HTML launcher
        /// in order to return system after running the survey. All actions are supported.
        /// </summary>
        public virtual IVariables OutputParams
        {
            get
            {
                if (mOutputParams == null)
                {
                    mOutputParams = new VariableInfo(false);
                }

                return mOutputParams;
            }
        }

        public IVariables CreateVars()
        {
            return new VariableInfo(false);
        }

        public void SetParams(IVariablesRO inParams)
        {
            mInfo.InputParams = inParams;
            mOutputParams = null;
        }

        public virtual bool GetExternParam(string inParamName, out string outParam)
        {
            outParam = null;

            if (mInfo.InputParams != null)
            {
                if (mInfo.InputParams.IsDefined(inParamName))
                {
                    outParam = mInfo.InputParams.GetValue(inParamName);

                    DoEmulatorMessage(string.Format("Calling GetExternParam: Param Name[{0}], Param Value[{1}]", inParamName, outParam));
                    return true;
                }
                else
                {
                    //Param not part of external params.
                    DoEmulatorMessage(string.Format("Calling GetExternParam: Param Name[{0}], param missing", inParamName));
                    return false;
                }
            }
            else
            {
                //No external params.
                DoEmulatorMessage(string.Format("Calling GetExternParam: Param Name[{0}], Null external params", inParamName));

                return false;
            }
        }

        #endregion//Properties

        #region GetXXX:

        public virtual DVar GetQuestionUDF(int inQuestionIdx, string inUDFName)
        {
            return DVar.Create();
        }

        public virtual DVar GetInstanceUDF(string inUDFName)
        {
            return DVar.Create();
        }

        public virtual string[] GetList(string inListID)
        {
            return new string[0];
        }

        public virtual DVar DoGetInfo(eInfoType inType)
        {
            return DVar.Create();
        }

        public DVar GetInfo(eInfoType inType)
        {
            DVar ret = DVar.Create();

            switch (inType)
            {
                case eInfoType.SurveyName:
                    ret = DVar.Create(mSurvey.mName);
                    break;
                case eInfoType.SurveyorName:
                    ret = DVar.Create(mSurveyor.mName);
                    break;
                case eInfoType.SurveyVersion:
                    ret = DVar.Create(mSurvey.Version);
                    break;
                case eInfoType.SID:
                    ret = DVar.Create(mCurrSubject.SID);
                    break;
                case eInfoType.SurveyIndex:
                    ret = DVar.Create(mCurrSubject.SurveyDeviceIndex);
                    break;
                case eInfoType.DeviceIndex:
                    ret = DVar.Create(mCurrSubject.DeviceIndex);
                    break;
                case eInfoType.DisplaySurveyIndex:
                    ret = DVar.Create(mCurrSubject.GetSurveyDisplayDeviceIndex());
                    break;
                case eInfoType.DisplayDeviceIndex:
                    ret = DVar.Create(mCurrSubject.GetDisplayDeviceIndex());
                    break;
                case eInfoType.SurveyID:
                    ret = DVar.Create(mSurvey.ID.ToString());
                    break;
                case eInfoType.SurveyDescription:
                    ret = DVar.Create(mSurvey.mDescription);
                    break;
                case eInfoType.SurveyClientData:
                    ret = DVar.Create(mSurvey.ClientData);
                    break;
                case eInfoType.SurveyorExtRefID:
                    ret = (DVar)GetSurveyorExtRefID();
                    break;
                case eInfoType.AppVersion:
                    ret = DVar.Create(AppVersion);
                    break;

                case eInfoType.SurveyorFirstName:
                    ret = DVar.Create(GetSurveyorFirstName());
                    break;

                case eInfoType.SurveyorLastName:
                    ret = DVar.Create(GetSurveyorLastName());
                    break;
                case eInfoType.SurveyMode:
                    ret = DVar.Create(mSurvey.SurveyMode);
                    break;

                default:
                    ret = DoGetInfo(inType);
                    break;
            }

            return ret;
        }

        protected virtual string GetSurveyorExtRefID()
        {
            return string.Empty;
        }

        protected virtual string GetSurveyorFirstName()
        {
            return string.Empty;
        }

        protected virtual string GetSurveyorLastName()
        {
            return string.Empty;
        }

        #endregion

        #region Store:

        /// <summary>
        /// For tool only.
        /// </summary>
        public virtual object StoreFunc(int inStoreID, int inFuncCode, object[] inParams)
        {
            return null;
        }
        #endregion

        #region Subject:

        public eSurveyStatus SurveyStatus
        { get { return mCurrSubjectStatus; } }

        public bool FirstTimeAfterReturn
        { get { return mFirstTimeAfterReturn; } }

        public string GetSubjectData()
        {
            return CurrentSubject.SubjectData;
        }

        public void SetSubjectData(string inData)
        {
            CurrentSubject.SubjectData = inData;

            if (inData == null)
            {
                inData = "";
            }
            DoEmulatorMessage("SetSubjectData: [" + inData + "]");
        }

        public string GetSubjectExtRefNum()
        {
            return CurrentSubject.ExtRefNum;
        }

        public void SetSubjectExtRefNum(string inExtRefNum)
        {
            CurrentSubject.ExtRefNum = inExtRefNum;
        }

        public DateTime GetDate(eDateType inDateType)
        {
            DateTime dt = DateTime.MinValue;

            switch (inDateType)
            {
                case eDateType.End:
                    {
                        dt = CurrentSubject.VisitEnd;
                    }
                    break;

                case eDateType.Start:
                    {
                        dt = CurrentSubject.VisitStart;
                    }
                    break;

                case eDateType.Visit:
                    {
                        dt = CurrentSubject.VisitStart.Date;
                    }
                    break;
                case eDateType.Timestamp:
                    {
                        dt = CurrentSubject.mTimeStamp;
                    }
                    break;
                case eDateType.Submit:
                    {
                        dt = CurrentSubject.SubmitTime;
                    }
                    break;
                case eDateType.Upload:
                    {
                        dt = CurrentSubject.UploadTime;
                    }
                    break;
            }

            return dt;
        }

        public void SetDate(eDateType inDateType, DateTime inValue)
        {
            switch (inDateType)
            {
                case eDateType.End:
                    {
                        if (CurrentSubject.VisitEnd == DateTime.MinValue || inValue == DateTime.MinValue)
                        {
                            CurrentSubject.VisitEnd = inValue;
                        }
                        else
                        {
                            CurrentSubject.VisitEnd = CurrentSubject.VisitEnd.Date + (inValue - inValue.Date);
                        }
                    }
                    break;

                case eDateType.Start:
                    {
                        if (CurrentSubject.VisitStart == DateTime.MinValue || inValue == DateTime.MinValue)
                        {
                            CurrentSubject.VisitStart = inValue;
                        }
                        else
                        {
                            CurrentSubject.VisitStart = CurrentSubject.VisitStart.Date + (inValue - inValue.Date);
                        }
                    }
                    break;

                case eDateType.Visit:
                    {
                        CurrentSubject.VisitStart = inValue.Date + (CurrentSubject.VisitStart - CurrentSubject.VisitStart.Date);
                        CurrentSubject.VisitEnd = inValue.Date + (CurrentSubject.VisitEnd - CurrentSubject.VisitEnd.Date);
                    }
                    break;

                case eDateType.VisitStart:
                    {
                        CurrentSubject.VisitStart = inValue.Date + (CurrentSubject.VisitStart - CurrentSubject.VisitStart.Date);
                    }
                    break;

                case eDateType.Timestamp:
                case eDateType.Submit:
                case eDateType.Upload:
                    break;

                case eDateType.VisitEnd:
                    {
                        CurrentSubject.VisitEnd = inValue.Date + (CurrentSubject.VisitEnd - CurrentSubject.VisitEnd.Date);
                    }
                    break;
            }
        }

        public double GetQAScore()
        {
            return CurrentSubject.QAScore;
        }

        public void SetQAScore(double inQAScore)
        {
            CurrentSubject.QAScore = inQAScore;
        }

        public string GetSurveorComment()
        {
            return CurrentSubject.SurveyorComment;
        }

        public void SetSurveyorComment(string inComment)
        {
            CurrentSubject.SurveyorComment = inComment;
        }

        public string GetFreeScenarioName()
        {
            return CurrentSubject.FreeScenarioName;
        }

        public void SetFreeScenarioName(string inScenario)
        {
            CurrentSubject.FreeScenarioName = inScenario;
        }

        public void AppendSurveyorComment(string inAddition)
        {
            CurrentSubject.SurveyorComment += DateTime.Now.ToLongTimeString() + ": ";

            if (GetCurrentSurveyQuestionDisplayIdx() > 0)
            {
                CurrentSubject.SurveyorComment += string.Format("[{0}] ", (GetCurrentSurveyQuestionDisplayIdx()));
            }
            CurrentSubject.SurveyorComment += inAddition;
        }


        public int GetCurrentSurveyIterationID()
        {
            return CurrentIterationChapterIterationID;
        }

        public string GetCurrentSurveyIterationValue()
        {
            return CurrentIterationExecuteChapterIterationValue;
        }

        protected ExecuteQuestion DoLastHandledQuestion(int inQuesIndex)
        {
            ExecuteQuestion ret = (inQuesIndex != -1) ? GetQuestionByIdx(inQuesIndex, true) : null;

            if (ret != null)
            {
                mLastHandledQuestion = ret;
            }

            return ret;
        }

        protected ExecuteQuestion GetCurrentSurveyQuestion()
        {
            ExecuteQuestion ret = null;

            try
            {
                if (mLastHandledQuestion != null)
                {
                    ret = mLastHandledQuestion;
                }
                else
                {
                    ExecuteQuestion q = GetAttachmentQuestion();
                    if (q != null && q.IsChapterIntro == false)
                    {
                        ret = q;
                    }
                }
            }
            catch
            {

            }

            return ret;
        }

        public int GetCurrentSurveyQuestionID()
        {
            int ret = -1;

            ExecuteQuestion q = GetCurrentSurveyQuestion();
            if (q != null)
            {
                ret = q.LogicQuestion.ID;
            }

            return ret;
        }

        public SurveyToGo.Logic.Question GetCurrentSurveyLogicQuestion()
        {
            SurveyToGo.Logic.Question lq = null;

            ExecuteQuestion q = GetCurrentSurveyQuestion();
            if (q != null)
            {
                lq = q.LogicQuestion;
            }

            return lq;
        }

        public int GetCurrentSurveyQuestionDisplayIdx()
        {
            int ret = -1;

            ExecuteQuestion q = GetCurrentSurveyQuestion();
            if (q != null)
            {
                ret = q.mIdx + 1;
            }

            if (ret == -1)
            {
                ret = _LAST_DISPLAYED_QUESTION_IDX + 1;
            }

            return ret;
        }

        public virtual DataRow GetLocationRowByID(int inLocationID)
        {
            return null;
        }
        public virtual DataRow GetLocationRow()
        {
            return null;
        }

        #endregion

        #region Location:

        public void SetSubjectLocationID(int inLocationID, int inLocationStoreID)
        {
            if (inLocationStoreID <= 0)
            {
                CurrentSubject.LocationStoreID = Survey.LocationStoreID;
            }
            else
            {
                CurrentSubject.LocationStoreID = inLocationStoreID;
            }

            CurrentSubject.LocationID = inLocationID;
        }

        #endregion

        #region Managers:

        protected virtual IUIMgr CreateUIMgr()
        {
            return new DummyUIMgr(this);
        }

        protected virtual IDeviceMgr CreateDeviceMgr()
        {
            return new DummyDeviceMgr(this);
        }

        protected virtual IConnectionMgr CreateConnectionMgr()
        {
            return new DummyConnectionMgr(this);
        }

        public IExecutionMgr RealExecutionMgr
        {
            get
            {
                return (IExecutionMgr)mUserLogic.GetUA();
            }
        }

        public IExecutionMgr GetExecutionMgr()
        {
            if (mExecutionMgr == null)
            {
                mExecutionMgr = RealExecutionMgr;
            }

            return mExecutionMgr;
        }

        public void DisableExecutionMgr()
        {
            mExecutionMgr = new DummyExecutionMgr(this);
        }

        public void EnableExecutionMgr()
        {
            mExecutionMgr = null;
        }

        public IConnectionMgr GetConnectionMgr()
        {
            if (mConnectionMgr == null)
            {
                mConnectionMgr = CreateConnectionMgr();
            }

            return mConnectionMgr;
        }

        public IULValues GetULValues()
        {
            if (mULValue == null)
            {
                mULValue = new ULValuesImpl(this);
            }

            return mULValue;
        }

        public IDeviceMgr GetDeviceMgr()
        {
            if (mDeviceMgr == null)
            {
                mDeviceMgr = CreateDeviceMgr();
            }

            return mDeviceMgr;
        }

        public IUIMgr GetUIMgr()
        {
            if (mUIMgr == null)
            {
                mUIMgr = CreateUIMgr();
            }

            return mUIMgr;
        }

        #endregion


        #region Hardware:

        public virtual bool SnapPicture(bool useFrontCamera, string inLabel, int inQuestionID, string inIterationValue)
        {
            return false;
        }

		public virtual ISoundRec SoundRec
        {            
            get
            {
                return new DummySoundRec(this);
            }
        }

        public virtual ISoundRec SoundRecUL
        {
            get
            {
                return new DummySoundRec(this);
            }
        }

        public virtual IVideoRecEx VideoRec
        {
            get
            {
                return new DummyVideoRec(this);
            }
        }


        public virtual ITopBanner TopBanner
        {            
            get
            {
                return new DummyTopBanner(this);
            }
        }

        public virtual int GetUserAttachCount()
        {
            return 0;
        }

        #endregion

        #region Lists:

        public int FillListFromUL(IListSource ioList, string inName, int inQuesIdx)
        {
            int ret = -1;

            if (inName != null && inName.Trim() != string.Empty)
            {
                ListSourceHeader header = null;
                inName = inName.Trim();

                foreach (ListSourceHeader h in ListSourceHeaders)
                {
                    if (string.Compare(h.Name, inName, true) == 0)
                    {
                        header = h;
                        break;
                    }
                }

                if (header != null)
                {
                    STGListItem[] items = mUserLogic.GetListSource(header.ID, inQuesIdx);
                    if (items != null)
                    {
                        ret = items.Length;

                        foreach (STGListItem si in items)
                        {
                            ioList.Add(si.Text, si.Value);
                        }
                    }
                }
            }

            return ret;
        }

#if UL_ENGINE
        public virtual DataTable GetDBAttachment(string inAttahmentName, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder, string inGroup)
        {
            return null;
        }

        public virtual int FillListFromDBAttachment(IListSource ioList, string inAttahmentName, string inDBPass, string inTable, string inTextExp, string inValueExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            return -1;
        }

        public virtual DataTable GetDBLocation(string inColumns, string inWhere, string inOrder, string inGroup)
        {
            return null;
        }

        public virtual int FillListFromLocation(IListSource ioList, string inTextExp, string inValueExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            return -1;
        }


        public virtual DataTable GetDBStore(string inStoreName, string inColumns, string inWhere, string inOrder, string inGroup)
        {
            return null;
        }
        public virtual int FillListFromStore(IListSource ioList, string inStoreName, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            return -1;
        }


        public virtual DataTable GetDBSubjectStore(string inColumns, string inWhere, string inOrder, string inGroup)
        {
            return null;
        }
        public virtual int FillListFromSubjectStore(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            return -1;
        }

        public virtual DataTable GetDBFromDBFile(string inFilePath, string inDBPass, string inTable, string inColumns, string inWhere, string inOrder, string inGroup)
        {
            return null;
        }

        public virtual int FillListFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            return -1;
        }

        public virtual int FillListFromStore(IListSource ioList, int inStoreID, string inSubStore, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup)
        {
            return -1;
        }
#endif //UL_ENGINE

        #endregion

        public void SetLastError(string inErrorFmt, params object[] inParams)
        {

            string lastError = inErrorFmt;

            try
            {
                lastError = string.Format(lastError, inParams);
            }
            catch
            {
            }

            try
            {
                if (!string.IsNullOrEmpty(lastError))
                {
                    ReportScriptError(lastError);
                }
            }
            catch
            {
            }

            mULLastError = lastError;
        }

        public string GetLastError()
        {
            return mULLastError;
        }

        #region Tasks related methods
        public virtual ITask Task
        {
            get { return null; }
        }
        #endregion //Tasks related methods

        /// <summary>
        /// Gain access of the chapters for questions.
        /// </summary>
        public IChapterInfo GetQuestionChapter(int inQuestionIdx)
        {
            IChapterInfo ret = null;

            ExecuteQuestion q = GetQuestionByIdx(inQuestionIdx, true);

            if (q != null)
            {
                ret = new ULChapterWrap(q.Chapter);
            }

            return ret;
        }

        #region Chapters action methods (creation was moved to separate class)

        public IChapterInfo GetChapter(int inChapterIdx)
        {
            IChapterInfo ret = null;

            ExecuteChapter ch = GetChapterByIdx(inChapterIdx);

            if (ch != null)
            {
                ret = new ULChapterWrap(ch);
            }

            return ret;
        }

        public IChapterInfo GetChapterUsingID(int inChapterID)
        {
            IChapterInfo ret = null;

            ExecuteChapter ch = GetChapterByID(inChapterID);

            if (ch != null)
            {
                ret = new ULChapterWrap(ch);
            }

            return ret;
        }

        public IChapterInfo GetRootChapter()
        {
            return new ULChapterWrap(mRootChapter);
        }

        public IChapterInfo[] GetAllChapters()
        {
            System.Collections.Generic.List<ULChapterWrap> chapters = new System.Collections.Generic.List<ULChapterWrap>();

            foreach (ExecuteChapter eChap in mEngineData.mChapterIDsToExecuteChapters.Values)
            {
                chapters.Add(new ULChapterWrap(eChap));
            }

            chapters.Sort();

            return chapters.ToArray();
        }

        #endregion //Chapters:

        /// <summary>
        /// Returns all the displayed(and therefore possible translated) questions indexes.
        /// </summary>
        int[] IUserLogicSurveyInterface.GetAllQuestions()
        {
            System.Collections.Generic.List<int> ret = new System.Collections.Generic.List<int>();

            foreach (ExecuteQuestion q in mQuestions)
            {
                if (!q.IsChapterIntro)
                {
                    ret.Add(q.mIdx + 1);
                }
            }

            return ret.ToArray();
        }

        #region TOC:
        public virtual void UpdateTOC()
        {
        }
        #endregion

        #region Attachments:

        public bool GetChapterVisiblity(int inChapterIdx)
        {
            bool ret = false;

            ExecuteChapter ch = GetChapterByIdx(inChapterIdx);

            if (ch != null)
            {
                ret = ch.Visible;
            }

            return ret;
        }

        public void SetChapterVisiblity(int inChapterIdx, bool inVisible)
        {
            ExecuteChapter ch = GetChapterByIdx(inChapterIdx);

            if (ch != null)
            {
                ch.Visible = inVisible;
            }
        }

        public string GetAttachmentFileName(string inAttachmentName)
        {
            string ret = string.Empty;

            int idx = Survey.Attachments.FindAttachment(inAttachmentName);
            if (idx != -1)
            {
                ret = InnerGetAttachmentFileName(Survey.Attachments[idx].AttachID);
            }

            return ret;
        }

        public string GetAttachmentID(string inAttachmentName)
        {
            string ret = string.Empty;

            int idx = Survey.Attachments.FindAttachment(inAttachmentName);
            if (idx != -1)
            {
                ret = Survey.Attachments[idx].AttachID.ToString();
            }

            return ret;
        }

        public bool HasAttachment(string inAttachmentName)
        {
            return Survey.Attachments.FindAttachment(inAttachmentName) != -1;
        }

        public IExtensionDll GetExtension(string inAttachmentName)
        {
            IExtensionDll ret = null;

            int idx = Survey.Attachments.FindAttachment(inAttachmentName);
            if (idx != -1)
            {
                ret = InnerGetExtensionDll(Survey.Attachments[idx].AttachID);
            }

            return ret;
        }

        public virtual IExtensionDll InnerGetExtensionDll(Guid inAttachmentID)
        {
            return null;
        }
        public virtual string InnerGetAttachmentFileName(Guid inAttachmentID)
        {
            return string.Empty;
        }

        public bool AttachFileToSubject(string inFilePath, bool inCopy, string inDescription, string inName, bool inLinkToQuestion, string inExtraInfo, out string outError)
        {
            return AttachFileToSubject(inFilePath, inCopy ? eAttachFileAction.Copy : eAttachFileAction.Link, inDescription, inName, inLinkToQuestion, -1, null, null, inExtraInfo, false, false, false, out outError);
        }

        public bool AttachFileToSubject(string inFilePath, eAttachFileAction inAction, string inDesc, string inName, bool inLinkToQuestion, int inQuestionID, string inIterationValue, ServerClientEnums.eAttachmentType? inType, string inExtraInfo, bool inIsSilentRecording, bool inAddWatermark, bool inIsExternalPII, out string outError)
        {
            string outFilePath;
            return AttachFileToSubject(inFilePath, inAction, inDesc, inName, inLinkToQuestion, inQuestionID, inIterationValue, inType, inExtraInfo, (inIsSilentRecording ? eResultAttachmentFlags.IsSilentRecording : eResultAttachmentFlags.None) | (inIsExternalPII ? eResultAttachmentFlags.PII : eResultAttachmentFlags.None), inAddWatermark, null, out outFilePath, out outError);
        }

        public bool AttachFileToSubject(string inFilePath, eAttachFileAction inAction, string inDesc, string inName, bool inLinkToQuestion, int inQuestionID, string inIterationValue, ServerClientEnums.eAttachmentType? inType, string inExtraInfo, eResultAttachmentFlags inExtraFlags, bool inAddWatermark, byte[] inData, out string outFilePath, out string outError)
        {
            bool ret = false;
            outError = string.Empty;
            outFilePath = inFilePath;

            int iterationID = -1;
            string iterationValue = null;

            if (!string.IsNullOrEmpty(inIterationValue))
            {
                iterationID = ChapterIterationValueBase.GetLastIterationIDFromIterationValue(inIterationValue);
                iterationValue = inIterationValue;
            }
            else
            {
                iterationID = GetCurrentSurveyIterationID();
                iterationValue = GetCurrentSurveyIterationValue();

            }

            try
            {
                if (inData != null || System.IO.File.Exists(inFilePath))
                {
                    bool isSilentMode = SurveyToGo.Logic.Utils.IsFlagSet(inExtraFlags, eResultAttachmentFlags.IsSilentRecording);
                    //Standard Parameter Handling:
                    string filePath = (inData != null) ? HandleAttachmentPath(inAction, inFilePath, inData) : HandleAttachmentPath(inAction, inFilePath);

                    SurveyToGo.Logic.Question logicQuestion = null;

                    string displayName = HandleAttachmentDetails(inLinkToQuestion, isSilentMode, inAddWatermark, inType, ref filePath, string.IsNullOrEmpty(inName) ? Path.GetFileName(inFilePath) : inName, ref inQuestionID, ref iterationValue, out logicQuestion);
                    int extraFlags = GetDefaultAttachmentFlags(logicQuestion) | (int)inExtraFlags;

                    ret = HandleAttachmentAddToCollection(filePath, displayName, inDesc, inQuestionID, inType, ref extraFlags, iterationID, iterationValue, inExtraInfo, out outError);

                    if (ret)
                    {
                        outFilePath = filePath;
                        //Post Handling:
                        try
                        {
                            DoEmulatorMessage(string.Format("Adding attachment Question[{0}] Name[{1}] Iteration[{2}] Path[{3}], Action[{4}], ExtraInfo[{5}]", inQuestionID, string.IsNullOrEmpty(inName) ? Path.GetFileName(filePath) : inName, iterationID, filePath, inAction, inExtraInfo));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            DoEmulatorMessage(string.Format("Adding FAILED!!! Error[{0}] attachment Question[{1}] Name[{2}] Iteration[{3}] Path[{4}] Action[{5}], ExtraInfo[{6}]", outError, inQuestionID, string.IsNullOrEmpty(inName) ? Path.GetFileName(filePath) : inName, iterationID, filePath, inAction, inExtraInfo));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                outError = ex.ToString();
            }

            return ret;
        }

        protected virtual string HandleAttachmentPath(eAttachFileAction inAction, string inFilePath)
        {
            return inFilePath;
        }
        #endregion//Attachments:
    }
}
