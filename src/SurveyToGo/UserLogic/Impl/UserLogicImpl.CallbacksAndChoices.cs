/*
 * Supplies the survey-logic object with number helpers, subject-control calls, overridable
 * callback hooks with default answers, and expression helpers that read and write per-topic choice
 * selections. Most members pass straight through to mSurvey; LanguageMgr and ChildMgr return this
 * object itself, because the class implements those interfaces. The expression helpers take
 * 1-based question, topic and choice IDs, compute the iteration key with GetIterID while the
 * question ID is still 1-based, then subtract one before calling mSurvey, which works with 0-based
 * indexes. The fields mQuestionIdx, mChapterID and mIterationID hold the current question context;
 * several wrappers set them for one callback and restore them in a finally block.
 */
using System;
using System.IO;
using System.Diagnostics;

using System.Globalization;

using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        public string DisplaySurveyIndex
        {
            get { return (string)mSurvey.GetInfo(eInfoType.DisplaySurveyIndex); }
        }

        public void OpenUserSelection(string inTag)
        {
            mSurvey.OpenUserSelection(inTag);
        }

        public IConnectionMgr ConnectionMgr
        {
            get { return mSurvey.GetConnectionMgr();  }
        }

        public IUIMgr UIMgr
        {
            get { return mSurvey.GetUIMgr(); }
        }

        public IExecutionMgr ExecutionMgr
        {
            get { return mSurvey.GetExecutionMgr(); }
        }

        /// <summary>
        /// Returns this instance, since the class itself implements ILanguageMgr; its members are
        /// DefaultLanguageID and StartupLanguageID further down.
        /// </summary>
        public ILanguageMgr LanguageMgr
        {
            get { return this; }
        }

        public IExtendScreenMgr ExtendScreenMgr
        {
            get { return mSurvey.GetExtendScreenMgr(); }
        }

        /// <summary>
        /// Returns this instance, since the class itself implements IChildMgr, so no separate
        /// manager object exists.
        /// </summary>
        public IChildMgr ChildMgr
        {
            get { return this;  }
        }

        /// <summary>
        /// Looks up the quota manager of the survey with the given ID, unlike QuotaMgr below, which
        /// takes no ID.
        /// </summary>
        public IExternalQuotaMgr GetQuotasForSurvey(Guid inSurveyID)
        {
            return mSurvey.GetQuotaMgr(inSurveyID);
        }

        public IQuotaMgr QuotaMgr
        {
            get { return mSurvey.GetQuotaMgr(); }
        }

        public void Trace(string inFormat, params DVar[] inParams)
        {
            mSurvey.Trace(inFormat, inParams);
        }

        /// <summary>
        /// inParams is passed as the object array of String.Format, so each DVar fills a
        /// placeholder through its own string conversion, and no trace is written.
        /// </summary>
        public string stringFormat(string inFormat, params DVar[] inParams)
        {
            return String.Format(inFormat, inParams);
        }

        /// <summary>
        /// Rounds half away from zero to an int. Input that cannot be read as a decimal yields an
        /// empty DVar.
        /// </summary>
        public DVar Round(DVar inValue)
        {
            DVarDec v = inValue.GetAsType(DVar.eVT.Deci) as DVarDec;
            DVar res = null;
            if (v != null)
            {
                decimal f = (decimal) v.Value;
                int x = 0;

                // Adding or subtracting 0.5 and then casting, which truncates toward zero, rounds
                // halves away from zero: 2.5 gives 3.0 and then 3, -2.5 gives -3.0 and then -3,
                // and 2.4 gives 2.9 and then 2. A value outside the int range makes the cast throw
                // OverflowException.
                if (f == 0M)
                    x = 0;
                else if (f > 0M)
                    x = (int)(f + 0.5M);
                else //f < 0
                    x = (int)(f - 0.5M);

                res = DVar.Create(x);
            }
            else //Illegal
            {
                res = DVar.Create();
            }

            return res;
        }

        /// <summary>
        /// Floors toward negative infinity, so -2.5 gives -3 and 2.9 gives 2. Input that is not a
        /// decimal gives an empty DVar.
        /// </summary>
        public DVar Floor(DVar inValue)
        {
            DVarDec v = inValue.GetAsType(DVar.eVT.Deci) as DVarDec;
            DVar res = null;
            if (v != null)
            {
                res = DVar.Create((int)Math.Floor((decimal)v.Value));
            }
            else //Illegal
            {
                res = DVar.Create();
            }

            return res;
        }

        public string FormatNumber(DVar inValue, int inDecimalNumbers, bool inTrailingZeros)
        {
            return innerFormatNumber(inValue, inDecimalNumbers, inTrailingZeros, false);
        }

        public string FormatNumberInvariant(DVar inValue, int inDecimalNumbers, bool inTrailingZeros)
        {
            return innerFormatNumber(inValue, inDecimalNumbers, inTrailingZeros, true);
        }

        /// <summary>
        /// Builds a custom format string when inDecimalNumbers is positive. With 2 decimals and
        /// trailing zeros the format is "0.00", so 3.1 becomes "3.10"; without trailing zeros it is
        /// "0.##", so 3.1 stays "3.1". Zero or a negative count switches to "N0", which rounds to a
        /// whole number and adds group separators. Input that does not convert to a decimal returns
        /// String.Empty.
        /// </summary>
        private string innerFormatNumber(DVar inValue, int inDecimalNumbers, bool inTrailingZeros, bool inReturnInvariant)
        {
            DVarDec v = inValue.GetAsType(DVar.eVT.Deci) as DVarDec;
            string res = String.Empty;
            if (v != null)
            {
                decimal f = (decimal)v.Value;
                string formatStr = "0.";
                if (inDecimalNumbers > 0)
                {
                    if (inTrailingZeros)
                        formatStr += new String('0', inDecimalNumbers);
                    else
                        formatStr += new String('#', inDecimalNumbers);
                }
                else
                    formatStr = "N0";

                // The invariant branch always uses '.' as the decimal point and ',' for grouping;
                // the other branch follows the current thread culture.
                if (inReturnInvariant)
                    res = f.ToString(formatStr, CultureInfo.InvariantCulture);
                else
                    res = f.ToString(formatStr);
            }

            return res;
        }

        public void ResetSubject()
        {
            mSurvey.ResetSubject();
        }

        public void SaveSubject()
        {
            mSurvey.SaveSubject();
        }

        /// <summary>
        /// The subject-control calls from here through FilterSubject pass mQuestionIdx, so they act
        /// on whichever question was last set through SetQuesIdx or a context-swapping wrapper.
        /// </summary>
        public void StopSubjectWithMessage()
        {
            mSurvey.StopSubjectWithMessage(mQuestionIdx);
        }

        public int CurrDispQues
        {
            get
            {
                return mSurvey.GetCurrentlyDisplayedQuestion();
            }
        }

        public void StopSubject()
        {
            mSurvey.StopSubject(mQuestionIdx);
        }

        public void CancelSubject()
        {
            mSurvey.CancelSubject(mQuestionIdx);
        }

        public void SubmitSubject()
        {
            mSurvey.SubmitSubject(mQuestionIdx);
        }    
    
        public void FilterSubject()
        {
            mSurvey.FilterSubject(mQuestionIdx);
        }

        public int GetQuesIdx()
        {
            return mQuestionIdx;
        }

        /// <summary>
        /// Sets the question context that the subject-control calls and the expression callbacks
        /// read. The callback wrappers below overwrite it only for a while and then restore it.
        /// </summary>
        public void SetQuesIdx(int inQuestionIdx)
        {
            mQuestionIdx = inQuestionIdx;
        }

        public void SetChapterID(int inChapterID)
        {
            mChapterID = inChapterID;
        }

        public void SetIterationID(int inIterationID)
        {
            mIterationID = inIterationID;
        }

        public int GetChapterID()
        {
            return mChapterID;  
        }

        public int GetIterationID()
        {
            return mIterationID;
        }

        public string RootDir
        {
            get { return mSurvey.GetRootDir(); }
        }

        public string CAWIInterviewURL
        {
            get { return mSurvey.CAWIInterviewURL; }
        }

        public string SDCardDir
        {
            get { return mSurvey.GetSDCard(); }
        }

        public IDownloadMgr DownloadMgr
        {
            get { return mSurvey.GetDownLoadMgr(); }
        }

        /// <summary>
        /// The path goes through mSurvey.FixLocalPath before File.Exists, so callers pass the
        /// survey's local form of the path and not a resolved file-system path.
        /// </summary>
        public bool IsFileExist(string inLocalPath)
        {
            return File.Exists(mSurvey.FixLocalPath(inLocalPath));
        }

        #region IUserLogicCallbacks
        //by default does nothin
        public virtual void OnDownloadComplete(string inCookie, string[] inLocalPath, string[] inURL, bool inSuccess, string inError)
        {

        }
        
        /// <summary>
        /// Collects user-selection items by letting the overridable OnGetUserSelectionItems fill a
        /// fresh ListSourceImpl. Any exception from the override is swallowed, and the list is
        /// still read afterwards, so the caller gets list items rather than an exception.
        /// </summary>
        public STGListItem[] CallOnGetUserSelectionItems(string inTag, IListSourceItem inCurrSelection, UserSelectionOptions ioParams)
        {
            ListSourceImpl l = new ListSourceImpl();
            try
            {
                this.OnGetUserSelectionItems(l, inTag, inCurrSelection, ioParams);
            }
            catch
            {
                //If we threw exception in userlogic, by default return an empty list.
            }
            
            return l.GetListItems();
        }

        /// <summary>
        /// Default hook adds nothing, so without an override CallOnGetUserSelectionItems returns
        /// the items of an untouched list.
        /// </summary>
        public virtual void OnGetUserSelectionItems(IListSource ioList, string inTag, IListSourceItem inCurrSelection, UserSelectionOptions ioParams)
        {
        }        

        public virtual void OnAskResult(string inTicket, eAskResult inResult)
        {
        }

        public virtual void OnChildEnded(string inChildName, int inChildID, bool inComplete, IVariables inOutputParams)
        {
        }

        public virtual void OnChildCanceled(string inChildName, IVariables inOutputParams)
        {
        }

        /// <summary>
        /// Default lets silent recording run for every question and iteration.
        /// </summary>
        public virtual bool OnSilentRecordingShouldRun(bool inIsRecordingQuestion, int inIndex, int inIteration)
        {
            return true; //yes as a default
        }

        public virtual void OnNFCTagRead(string[] inRecords)
        {
        }
        #endregion

        public DVar CreateDVar(object o)
        {
            return DVar.Create(o);
        }

        public void ClearSubjectGPSLocation()
        {
            mSurvey.ClearSubjectGPSLocation();
        }

        #region ILanguageMgr
        public int DefaultLanguageID
        {
            get
            {
                return mSurvey.GetDefaultLanguageID();
            }
        }

        public int StartupLanguageID
        {
            get
            {
                return mSurvey.GetStartupLanguageID();
            }
        }
        #endregion

        #region IUserLogicCallbacks
        /// <summary>
        /// Default returns true so the map is shown; an override returns false to stop it.
        /// </summary>
        public virtual bool OnMapShowing(IMapCallback inCallback, int inQuestionIndex, int inIterationIndex)
        {
            return true; //as a default, ok to show
        }

        public virtual bool OnGetDummyGeneratorValue(int inQuestionIndex, int inIterationIndex)
        {
            return false;
        }
        #endregion
        #region IUserLogicCallbacks
        /// <summary>
        /// Makes inQuesIdx the current question only for the call to the shorter overload, so code
        /// in that override that reads the question context sees the attachment's question. The
        /// finally block restores the earlier value even when the override throws.
        /// </summary>
        public virtual string OnGetAttachmentNameEx(int inQuesIdx, string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount,
            eAttachmentType inType)
        {
            string res;
            int saved = this.mQuestionIdx;

            this.mQuestionIdx = inQuesIdx;
            try
            {
                res = this.OnGetAttachmentNameEx(inFilePath, inName, inQuestionAttachmentCount, inGlobalAttachmentCount, inType);
            }
            finally
            {
                this.mQuestionIdx = saved;
            }

            return res;
        }

        /// <summary>
        /// Same temporary swap of mQuestionIdx as the attachment-name wrapper, around the
        /// two-argument OnGetImageWatermark overload.
        /// </summary>
        public virtual string OnGetImageWatermark(int inQuesIdx, string inFilePath, string inName)
        {
            string res = null;
            int saved = this.mQuestionIdx;

            this.mQuestionIdx = inQuesIdx;
            try
            {
                res = this.OnGetImageWatermark(inFilePath, inName);
            }
            finally
            {
                this.mQuestionIdx = saved;
            }
            return res;
        }

        /// <summary>
        /// Default keeps the attachment on the question that produced it.
        /// </summary>
        public virtual int OnGetAttachmentSinkQuestion(int inQuesIdx, string inFilePath, string inName, bool inIsSilentRecording)
        {
            return inQuesIdx;
        }

        /// <summary>
        /// Returning null from this default stands for no watermark text.
        /// </summary>
        public virtual string OnGetImageWatermark(string inFilePath, string inName)
        {
            //empty as default
            return null;
        }

        /// <summary>
        /// Default keeps the proposed attachment name unchanged; the 1-based counters are there for
        /// overrides that build numbered names.
        /// </summary>
        public virtual string OnGetAttachmentNameEx(string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount,
            eAttachmentType inType)
        {
            return inName;
        }

        public virtual string OnGetAttachmentName(int inQuesIndex, string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount)
        {
            return inName;
        }

        public virtual string OnGetAttachmentName(string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount)
        {
            return inName;
        }

        /// <summary>
        /// Default returns false and leaves ioWeightArray as it is.
        /// </summary>
        public virtual bool OnSetDummyGeneratorWeights(int inQuestionIndex, int inIteration, int[] ioWeightArray)
        {
            return false;
        }

        public virtual void OnDummyGeneratorInit(DummyGeneratorInitParams ioParams)
        {
        }

        public virtual void OnRecordingStopped(bool inStoppedByLimit, string inAttach)
        {
        }

        public virtual void OnRecrodingStopped(bool inStoppedByLimit, string inAttach)
        {
        }
               

        public virtual void OnRenderGridInit(int inChapterIndex, RenderGridParams ioParams)
        {
        }

        public virtual void OnNetworkStateChanged(string inNetworkName,  bool inInternetReachable)
        {
        }

        /// <summary>
        /// Default returns false and leaves ioTopicValues as they are.
        /// </summary>
        public virtual bool OnMultiTopicDynamicContentRefresh(int inQuesIndex, DVar[] ioTopicValues)
        {
            return false;
        }

        public virtual void OnPreparePage(OnPreparePageParams ioOnPreparePageParams)
        {

        }

        public virtual void OnAnswerChanged(int inQuesIndex, int inIterationIndex, OnAnswerChangedParams ioOnAnswerChangedParamss)
        {

        }
                
        /// <summary>
        /// Default shows the validation message unchanged; an override may return different text
        /// for that validation ID.
        /// </summary>
        public virtual string OnValidationTextRequired(int inQuestionIndex, int inValidationID, string inMessage)
        {
            return inMessage;
        }

        /// <summary>
        /// Default returns true for every skipped video.
        /// </summary>
        public virtual bool OnVideoSkipped(int inQuestionIndex, int inIteration, int inAttachmentIndex, string inAttachmentName)
        {
            return true;
        }

        public virtual void OnQuestionsQCCalculated(IQCQuestionsCounts inCounts)
        {

        }

        public virtual void OnSurveyQCFlagChanged(IQCSurveyFlags inFlags)
        {

        }
        #endregion

        /// <summary>
        /// Puts the chapter, iteration and question of the changed answer into the shared fields,
        /// calls OnAnswerChanged, then restores all three in finally, so an exception in the
        /// override cannot leave another question's context in place.
        /// </summary>
        public virtual void CallOnAnswerChanged(int inChapterID, int inIterationID, int inQuesIndex, OnAnswerChangedParams ioOnAnswerChangedParams)
        {
            int oldQIndex = mQuestionIdx;
            int oldChapterID = mChapterID;
            int oldIterationID = mIterationID;
            mQuestionIdx = inQuesIndex;
            mIterationID = inIterationID; //native iteration ID
            mChapterID = inChapterID;
            try
            {
                // Arguments are read through CurrQues and IterationIndex after the fields change,
                // not from the parameters.
                OnAnswerChanged(CurrQues, IterationIndex, ioOnAnswerChangedParams);
            }
            finally
            {
                mQuestionIdx = oldQIndex;
                mIterationID = oldIterationID;
                mChapterID = oldChapterID;
            }
        }

        #region Expressions
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsChoice(int inQuesIdx, int inTopicIndex, object inValue)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIndex > 0, "inTopicIndex is a human readable 1-based ID");
            bool res = InnerContainsChoice(inQuesIdx, inTopicIndex, inValue, null, null);
            return res;
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsChoiceIter(int inQuesIdx, int inTopicIndex, object inValue, int inIter)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIndex > 0, "inTopicIndex is a human readable 1-based ID");
            bool res = InnerContainsChoice(inQuesIdx, inTopicIndex, inValue, inIter, null);
            return res;
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsChoiceOneOf(int inQuesIdx, int inTopicIndex, params object[] inValues)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIndex > 0, "inTopicIndex is a human readable 1-based ID");
            bool found = false;
            foreach (object o in inValues)
            {
                if (found = InnerContainsChoice(inQuesIdx, inTopicIndex, o, null, null))
                    break;
            }
            return found;
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsChoiceIterOneOf(int inQuesIdx, int inTopicIndex, int inIter, params object[] inValues)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIndex > 0, "inTopicIndex is a human readable 1-based ID");
            bool found = false;
            foreach (object o in inValues)
            {
                if (found = InnerContainsChoice(inQuesIdx, inTopicIndex, o, (int?)inIter, null))
                    break;
            }
            return found;
        }
        #region Expressions specific
        /// <summary>
        /// The iteration key is computed before the IDs turn 0-based, so GetIterID receives the
        /// 1-based question ID. With no stored answer string the result is false. Only the two
        /// multi-topic question types are handled; any other type returns false.
        /// </summary>
        private bool InnerContainsChoice(int inQuesIdx, int inTopicIndex, object inValue, int? inIter, string inFullIteration)
        {
            string lDataIterId = GetIterID(inQuesIdx, inIter, inFullIteration);

            //convert int ID to 0-based for survey
            inQuesIdx--;
            inTopicIndex--;
            string lSubjData = mSurvey.GetSubjectAnswerData(inQuesIdx, lDataIterId) as string;
            if (lSubjData == null)
                return false;
            bool result = false;

            DVar lSubjVal = DVar.Create(lSubjData);
            DVar lPassedVal = DVar.Create(inValue);
            eULQuestionType qType = mSurvey.GetQuestionType(inQuesIdx);
            // The flags are tested in branch order below, so a value the DVar can read as an int
            // or decimal takes the single-value path before any check for arrays or text.
            bool isSingleSel = lPassedVal.SupportType(DVar.eVT.Int, true);
            bool isMultiSel = inValue is int[];
            bool isDecimalSel = (lPassedVal.SupportType(DVar.eVT.Deci, true));
            bool isDecimalMultiSel = inValue is decimal[];
            bool isTextValue = inValue is string;

            bool isTextValueArray = inValue is string[];
            //The question passed is a multi answer question
            if (qType == eULQuestionType.eqtMultiTopicsSelect)
            {
                // Single value on a multi-select topic: value 3 is checked as stored 0-based
                // choice 2 within that topic's selection.
                if (isSingleSel || isDecimalSel)
                    result = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, inTopicIndex, (int)(lPassedVal - 1), lDataIterId);
                else if (isMultiSel)
                {
                    // An int array needs every listed choice selected in the topic. The loop stops
                    // at the first one missing, and an empty array leaves the result false.
                    foreach (int i in (int[])inValue)
                    {
                        result = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, inTopicIndex, i - 1, lDataIterId);
                        if (!result)
                            break;
                    }
                }
                else if (isDecimalMultiSel)
                {
                    foreach (decimal i in (decimal[])inValue)
                    {
                        result = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, inTopicIndex, (int)i - 1, lDataIterId);
                        if (!result)
                            break;
                    }
                }
                else if (isTextValue)
                {
                    // Text is turned into a choice ID by GetAnswerChoiceIdx, which takes the
                    // 1-based question ID, hence the +1; its 1-based result is then shifted down
                    // by one.
                    int id = this.GetAnswerChoiceIdx(inQuesIdx + 1, inValue.ToString());
                    result = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, inTopicIndex, id - 1, lDataIterId);
                }
                else if (isTextValueArray)
                {
                    foreach (string i in (string[])inValue)
                    {
                        int id = this.GetAnswerChoiceIdx(inQuesIdx + 1, i);
                        result = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, inTopicIndex, id - 1, lDataIterId);
                        if (!result)
                            break;
                    }
                }
            }//end qType == eqtMultiTopicsSelect
            else if (qType == eULQuestionType.eqtMultiTopics)
            {
                // Multi-topic single-choice questions store one 0-based choice per topic. A match
                // needs that stored choice to equal the passed 1-based value minus one, e.g. 4
                // matches stored 3.
                if (isSingleSel || isDecimalSel)
                {
                    int[] lSelection = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, lDataIterId, false);
                    result = (lSelection != null && lSelection[inTopicIndex] == (int)(lPassedVal - 1));
                }
                else if (isMultiSel)
                {
                    int[] lPassedValues = (int[])inValue;
                    // For arrays only a single element is allowed; anything else returns false
                    // without reading the answer.
                    if (lPassedValues.Length != 1)//1 in 1 out
                    {
                        result = false;
                    }
                    else
                    {
                        int[] lSelection = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, lDataIterId, false);
                        result = (lSelection != null && lSelection[inTopicIndex] == lPassedValues[0] - 1);
                    }
                }
                else if (isDecimalMultiSel)
                {
                    decimal[] lPassedValues = (decimal[])inValue;
                    if (lPassedValues.Length != 1)//1 in 1 out
                    {
                        result = false;
                    }
                    else
                    {
                        int[] lSelection = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, lDataIterId, false);
                        result = (lSelection != null && lSelection[inTopicIndex] == (int)lPassedValues[0] - 1);
                    }
                }
                else if (isTextValue)
                {
                    int id = this.GetAnswerChoiceIdx(inQuesIdx + 1, inValue.ToString());
                    int[] lSelection = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, lDataIterId, false);
                    result = (lSelection != null && lSelection[inTopicIndex] == id - 1);
                }
                else if (isTextValueArray)
                {
                    string[] lPassedValues = (string[])inValue;
                    if (lPassedValues.Length != 1)//1 in 1 out
                    {
                        result = false;
                    }
                    else
                    {
                        int id = this.GetAnswerChoiceIdx(inQuesIdx + 1, lPassedValues[0]);
                        int[] lSelection = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, lDataIterId, false);
                        result = (lSelection != null && lSelection[inTopicIndex] == id - 1);
                    }
                }
            }//end qType == eqtMultiTopics
            return result;
        }
        #endregion

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerChoice(int inQuesIdx, int inTopicIndex, params DVar[] inValues)
        {
            return SetAnswerChoiceInner(inQuesIdx, inTopicIndex, null, null, null, inValues);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerChoiceIter(int inQuesIdx, int inTopicIndex, int inIter, params DVar[] inValues)
        {
            return SetAnswerChoiceInner(inQuesIdx, inTopicIndex, inIter, null, null, inValues);
        }

        #region Expressions specific
        /// <summary>
        /// Maps each DVar to an answer index through GetAnswerIndexFromValue, then writes according
        /// to the response type. MultiIDs stores only the first mapped value and leaves the result
        /// false; MultiMultiIDs stores the whole array and returns true. Questions that are not
        /// multi-topic write nothing and leave a trace line.
        /// </summary>
        private bool SetAnswerChoiceInner(int inQuesIdx, int inTopicIndex, int? inIter, string inFullIteration, string inAdditionalData, params DVar[] inValues)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIndex > 0, "inTopicIndex is a human readable 1-based ID");

            //Convert the human readable to 0-based for survey logic
            bool result = false;
            // Computed while inQuesIdx is still the 1-based ID, matching the other expression
            // helpers.
            string lDataIterId = GetIterID(inQuesIdx, inIter, inFullIteration);
            
            
            inQuesIdx--;
            inTopicIndex--;

            eULQuestionType lQuestionType = mSurvey.GetQuestionType(inQuesIdx);

            bool lDynamicSel = inValues.Length >= 0;
            bool hasVal = false;
            int[] lValues = null;

            //New Dynamic Response Type.Try to use new method if possible
            if (lQuestionType == eULQuestionType.eqtMultiTopics || lQuestionType == eULQuestionType.eqtMultiTopicsSelect)
            {
                if (lDynamicSel)
                {
                    lValues = new int[inValues.Length];
                    int i = 0;
                    foreach (var x in inValues)
                    {
                        lValues[i++] = GetAnswerIndexFromValue(inQuesIdx, x);
                    }
                    hasVal = true;
                }
            }

            if (hasVal)
            {
                if (lDynamicSel)
                {
                    eQResponseType lResponseType = mSurvey.GetResponseType(inQuesIdx);
                    if (lResponseType == eQResponseType.MultiIDs)
                    {
                        if (lValues != null && lValues.Length > 0)
                        {
                            mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, inTopicIndex, lValues[0], inAdditionalData, lDataIterId);
                        }
                    }
                    else if (lResponseType == eQResponseType.MultiMultiIDs)
                    {
                        if (lValues != null)
                        {
                            mSurvey.SetSubjectAnswerChoicesMultiIDs(inQuesIdx, inTopicIndex, lValues, inAdditionalData, lDataIterId);
                            result = true; //Was false from initialization
                        }
                    }
                }
            }//new Dynamic Response Type.Try to use new method
            else
            {
                // The trace adds one back to the topic so the log shows the 1-based ID the
                // expression used, next to the question's variable name.
                mSurvey.Trace(String.Format("Could not set Answer of Question[{0}], Choice[{1}] using Values[{2}]",
                    mSurvey.GetQuestionVarName(inQuesIdx),
                    inTopicIndex + 1,
                    JoinDVarForDisplay(inValues)));
            }

            return result;
        }
        #endregion

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int NumOfSelectedChoicesChoice(int inQuesIdx, int inTopic)
        {
            return InnerNumOfSelectedChoicesChoice(inQuesIdx, inTopic, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int NumOfSelectedChoicesChoiceIter(int inQuesIdx, int inTopic, int inIter)
        {
            return InnerNumOfSelectedChoicesChoice(inQuesIdx, inTopic, (int?)inIter, null);
        }

        #region Expressions specific

        /// <summary>
        /// Counts the selected choices in one topic of a multi-select question. Any other question
        /// type, a missing answer, a topic beyond the stored array or a null entry gives 0, and
        /// exceptions from the survey calls also give 0.
        /// </summary>
        private int InnerNumOfSelectedChoicesChoice(int inQuesIdx, int inTopicIndex, int? inIter, string inFullIteration)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIndex > 0, "inTopic is a human readable 1-based ID");

            int res = 0;
            string lDataIterId = GetIterID(inQuesIdx, inIter, inFullIteration);

            //convert int ID to 0-based for survey
            inQuesIdx--;
            inTopicIndex--;
            try
            {
                if (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtMultiTopicsSelect)
                {
                    int[][] multiArr = mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, lDataIterId, false);
                    if (multiArr != null && inTopicIndex < multiArr.Length && multiArr[inTopicIndex] != null)
                    {
                        res = multiArr[inTopicIndex].Length;
                    }
                }
            }
            catch
            { }

            return res;
        }

        #endregion

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerChoiceSelection(int inQuesIdx, int inTopicIdx, int inChoiceIdx)
        {
            return InnerAnswerChoiceSelection(inQuesIdx, inTopicIdx, inChoiceIdx, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerChoiceSelectionIter(int inQuesIdx, int inTopicIdx, int inChoiceIdx, int inIter)
        {
            return InnerAnswerChoiceSelection(inQuesIdx, inTopicIdx, inChoiceIdx, (int?)inIter, null);
        }


        #region Expressions specific

        /// <summary>
        /// Returns the 1-based ID of the choice stored at position inChoiceIdx within a topic's
        /// selection. With stored selections [4, 1] (0-based), choice position 2 reads inner[1] = 1
        /// and returns 2.
        /// </summary>
        private DVar InnerAnswerChoiceSelection(int inQuesIdx, int inTopicIdx, int inChoiceIdx, int? inIter, string inFullIteration)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIdx > 0,"inTopicIdx is a human readable 1-based ID");
            Debug.Assert(inChoiceIdx > 0, "inChoiceIdx is a human readable 1-based ID");


            DVar result = null;
            string lDataIterId = GetIterID(inQuesIdx, inIter, inFullIteration);

            inQuesIdx--;
            inChoiceIdx--;
            inTopicIdx--;

            try
            {
                // An empty DVar, not 0, comes back when there is no answer, the response type is
                // not MultiMultiIDs, the topic is beyond the stored topics, or a survey call
                // throws.
                if (mSurvey.GetSubjectAnswerData(inQuesIdx, lDataIterId) != null)
                {
                    if (mSurvey.GetResponseType(inQuesIdx) == eQResponseType.MultiMultiIDs)
                    {
                        int[][] multiArr = mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, lDataIterId, false);
                        if (multiArr != null && inTopicIdx < multiArr.Length)
                        {
                            int[] inner = multiArr[inTopicIdx];
                            if (inner != null && inChoiceIdx < inner.Length)
                            {
                                // A position past the topic's selection count returns DVar 0, so 0
                                // means no choice at that position, not a missing answer.
                                result = DVar.Create(1 + inner[inChoiceIdx]);
                            }
                            else
                                result = DVar.Create(0);
                        }
                    }
                }
            }
            catch
            { }

            if (result == null)
                result = DVar.Create();

            return result;
        }
        #endregion

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, null, false, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx, bool inRandom)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, null, inRandom, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx, int inMaxSize, bool inRandom)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, inMaxSize, inRandom, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, null, false, inIter, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter, bool inRandom)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, null, inRandom, inIter, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter, int inMaxSize, bool inRandom)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, (int?)inMaxSize, inRandom, (int?)inIter, null);
        }

        #region Expressions
        /// <summary>
        /// Reads all topics of the answer as 0-based choice arrays and picks one topic. A missing
        /// answer, a topic beyond the array, or a null or empty selection gives an empty array, not
        /// null.
        /// </summary>
        private int[] DoGetAnswersChoices(int inQuesIdx, int inTopicIdx, int? inMaxSize,
            bool inRandom, int? inIteration, string inFullIteration)
        {
            Debug.Assert(inQuesIdx > 0, "inQuesIdx is a human readable 1-based question ID");
            Debug.Assert(inTopicIdx > 0, "inTopicIdx is a human readable 1-based ID");
            
            int[] result = null;
            string lDataIterId = GetIterID(inQuesIdx, inIteration, inFullIteration);

            inQuesIdx--;
            inTopicIdx--;

            int[][] multiArr = mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, lDataIterId, false);
            if (multiArr != null && inTopicIdx < multiArr.Length)
            {
                int[] inner = multiArr[inTopicIdx];
                if (inner != null && inner.Length > 0)
                {
                    // Shuffling happens before truncation, so the kept items are a random sample
                    // and not the first stored ones.
                    if (inRandom)
                        inner = mSurvey.RandomizeArray(inner, null);

                    if (inMaxSize.HasValue && inMaxSize.HasValue)
                    {
                        // The limit is clamped to the selection length: stored [0, 3, 5] with
                        // inMaxSize 2 copies [0, 3], which the loop below turns into [1, 4];
                        // inMaxSize 10 keeps all three.
                        inMaxSize = Math.Min(inner.Length, inMaxSize.Value);
                        result = new int[inMaxSize.Value];
                        Array.Copy(inner, result, inMaxSize.Value);
                    }
                    else
                        result = inner;

                    //should return 1 based values
                    for (int i = 0; i < result.Length; i++)
                    {
                        // Entries of -1 are left as -1 while every other entry gets one added, so
                        // -1 does not turn into 0.
                        if (result[i] != -1)
                            result[i] = result[i] + 1;
                    }
                }
                else
                {
                    result = new int[0];
                }
            }
            else
            {
                result = new int[0];
            }

            // Only randomized results are traced, so the chosen order can be seen in the log. The
            // indexes get one added back to show the IDs the caller passed.
            if (inRandom && result != null)
                Trace("DoGetAnswersChoices(inQuesIdx{0}, inTopicIdx={1}, inMaxSize={2},inRandom={3}, inIteration={4},inFullIteration={5})=[{6}]", 
                    inQuesIdx + 1, inTopicIdx + 1, inMaxSize, inRandom, inIteration, inFullIteration,
                    this.IntArrayToString(result));

            return result;
        }
        #endregion
        #endregion


        #region ICAMCallbalks
        /// <summary>
        /// Tags the picture with a message naming the camera; -1 and null go to mSurvey.SnapPicture
        /// along with it. The bool result comes back unchanged from mSurvey.SnapPicture.
        /// </summary>
        public bool SnapPicture(bool inFrontCamera)
        {
            string msg = "Created by UL:SnapPicture(" + (inFrontCamera ? "front" : "back") + ")";
            return mSurvey.SnapPicture(inFrontCamera, msg, -1, null);
        }

        /// <summary>
        /// Always returns an empty string and starts no capture; the arguments are not used.
        /// </summary>
        public string StartFrontFacingCameraAttachment(string inAttachmentNameToCapture, string inVideoAttachment, long inVideoAttachmentLength)
        {
            return string.Empty;
        }

        /// <summary>
        /// Like the attachment variant, always returns an empty string without using its arguments.
        /// </summary>
        public string StartFrontFacingCameraLocalPath(string inAttachmentNameToCapture, string inVideoAttachmentPath, long inVideoAttachmentLength)
        {
            return string.Empty;
        }
        #endregion
    }
}
