/*
 * Forwards the script-facing calls of the user logic object to the shared mSurvey host interface:
 * survey and surveyor info, subject and location records, visit dates, chapters, attachments,
 * extensions, device support flags and GPS coordinates. Scripts number questions and chapters from
 * 1 while mSurvey counts from 0, so indices are decremented on the way in, and CurrQues adds 1 on
 * the way out. Many lookups catch exceptions and return null, an empty DVar, an empty string, an
 * empty array or -1 instead, so callers test the result rather than catch. Short overloads pass
 * their defaults into one full method, such as the seven-parameter FillFromLocation or the
 * four-parameter CreateAttachment. The class state read here is mSurvey together with mQuestionIdx
 * and mChapterID, where -1 means unset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        /// <summary>
        /// The question number is decremented before reaching mSurvey, so question 3 is asked for
        /// as index 2. The boolean passed is true only in the visible-count variant on the next
        /// line.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)] public int GetAnswerCount(int inQuesIdx) { return mSurvey.GetAnswerCount(--inQuesIdx, false); }
        [QRef(QRefAttribute.eType.Question)] public int GetVisibleAnswerCount(int inQuesIdx) { return mSurvey.GetAnswerCount(--inQuesIdx, true); }

        /// <summary>
        /// Each info property reads one eInfoType entry from mSurvey on every access; nothing is
        /// cached in this class.
        /// </summary>
        public DVar SurveyName { get { return mSurvey.GetInfo(eInfoType.SurveyName); } }
        public DVar SurveyDescription { get { return mSurvey.GetInfo(eInfoType.SurveyDescription); } }
        public DVar SurveyClientData { get { return mSurvey.GetInfo(eInfoType.SurveyClientData); } }
        public DVar SurveyorExtRefID { get { return mSurvey.GetInfo(eInfoType.SurveyorExtRefID); } }
        /// <summary>
        /// The info value is read as text and parsed, so a value that is not in Guid format makes
        /// the Guid constructor throw a FormatException.
        /// </summary>
        public Guid SurveyID { get { return new Guid(mSurvey.GetInfo(eInfoType.SurveyID).ToString()); } }
        /// <summary>
        /// The stored mode is converted to an int and cast straight to eULSurveyMode, so both enums
        /// must use the same numbering.
        /// </summary>
        public eULSurveyMode SurveyMode { get { return (eULSurveyMode)mSurvey.GetInfo(eInfoType.SurveyMode).ToInt(); } }
        /// <summary>
        /// Reads mSurvey.SurveyStatus directly instead of an info entry.
        /// </summary>
        public eSurveyStatus SubjectMode { get { return mSurvey.SurveyStatus; } }
        public DVar SurveyorName { get { return mSurvey.GetInfo(eInfoType.SurveyorName); } }
        public DVar SurveyorFirstName { get { return mSurvey.GetInfo(eInfoType.SurveyorFirstName); } }
        public DVar SurveyorLastName { get { return mSurvey.GetInfo(eInfoType.SurveyorLastName); } }
        public DVar Ticket { get { return mSurvey.GetInfo(eInfoType.Ticket); } }
        public DVar SubjectProp(string inPropName)
        {
            // lVal stays null when there is no survey, no subject row, or any exception, such as a
            // column name the row lacks, and is then replaced by an empty DVar, so callers never
            // get null.
            DVar lVal = null;
            if (mSurvey != null)
            {
                try
                {
                    DataRow lRow = mSurvey.GetSubjectRow();
                    if (lRow != null)
                        lVal = DVar.Create(lRow[inPropName]);
                }
                catch { }
            }
            if (lVal == null)
                lVal = DVar.Create();
            return lVal;
        }
        public ILocationProps GetLocationProps()
        {
            // Returns null when there is no survey or when fetching the row or building the
            // wrapper throws.
            ILocationProps lProps = null;
            if (mSurvey != null)
            {
                try { lProps = new LocationPropImpl(mSurvey.GetLocationRow()); }
                catch { }
            }
            return lProps;
        }
        public ILocationProps FindLocationByID(int inLocationID)
        {
            // Same pattern as GetLocationProps, but the row is looked up by inLocationID.
            ILocationProps lProps = null;
            if (mSurvey != null)
            {
                try { lProps = new LocationPropImpl(mSurvey.GetLocationRowByID(inLocationID)); }
                catch { }
            }
            return lProps;
        }
        public ISubjectProps GetSubjectProps()
        {
            // The row is checked for null before wrapping, so null comes back both when there is
            // no subject row and on any exception.
            ISubjectProps lProps = null;
            if (mSurvey != null)
            {
                try
                {
                    DataRow lRow = mSurvey.GetSubjectRow();
                    if (lRow != null)
                        lProps = new SubjectPropImpl(lRow);
                }
                catch { }
            }
            return lProps;
        }

        public IBaseSubjectProps GetBaseSubjectProps()
        {
            // Same pattern as GetSubjectProps, but it reads the base subject row.
            IBaseSubjectProps lProps = null;
            if (mSurvey != null)
            {
                try
                {
                    DataRow lRow = mSurvey.GetBaseSubjectRow();
                    if (lRow != null)
                        lProps = new BaseSubjectPropImpl(lRow);
                }
                catch { }
            }
            return lProps;
        }

        /// <summary>
        /// Looks up a subject row by store ID, sub-store and user key instead of the current
        /// subject; the result is null when nothing matches or the lookup throws.
        /// </summary>
        public ISubjectProps GetExternalSubjectProps(int inStoreID, string inSubStore, string inUserUnique)
        {
            ISubjectProps lProps = null;
            if (mSurvey != null)
            {
                try
                {
                    DataRow lRow = mSurvey.GetSubjectRow(inStoreID, inSubStore, inUserUnique);
                    if (lRow != null)
                        lProps = new SubjectPropImpl(lRow);
                }
                catch { }
            }
            return lProps;
        }

        /// <summary>
        /// Inputs come back through the read-only IVariablesRO interface, while OutputParams
        /// returns the writable IVariables.
        /// </summary>
        public IVariablesRO InputParams { get { return mSurvey.InputParams; } }
        public IVariables OutputParams { get { return mSurvey.OutputParams; } }
        public IVariables CreateVars()
        {
            return mSurvey.CreateVars();
        }
        public DVar ExternParam(string inParamName)
        {
            // A missing survey or a false return from GetExternParam leaves lVal null, and an
            // empty DVar is returned in its place.
            DVar lVal = null;
            string lStringVal;
            if ((mSurvey != null) && (mSurvey.GetExternParam(inParamName, out lStringVal)))
                lVal = DVar.Create(lStringVal);
            return lVal != null ? lVal : SurveyToGo.UserLogic.Interfaces.DVar.Create();
        }

        public void SetSubjectLocationID(int inLocationID, int inLocationStoreID)
        {
            mSurvey.SetSubjectLocationID(inLocationID, inLocationStoreID);
        }
        public void SetSubjectLocationID(int inLocationID)
        {
            // Passes -1 as the store ID for callers that only know the location.
            SetSubjectLocationID(inLocationID, -1);
        }
   
        public int[] CurrPageQuestions { get { return mSurvey.GetCurrPageQuestions(false); } }
        public int CurrQues
        {
            get
            {
                // -1 is returned when there is no survey or no question is showing. Otherwise the
                // 0-based index is turned into a question number, e.g. mQuestionIdx 4 gives 5.
                int lRet = -1;
                if (mSurvey != null)
                {
                    // Current question in a page is set for us by the host.
                    // We rely on the UL to set it for us.  (We do this when calling script functions for question options, for example)
                    if (mQuestionIdx == -1) // -1 means invalid...
                    {
                        // not set for us?  We get the first one with some objects out of the question list.
                        lRet = mSurvey.GetFirstQuestionShowing();
                        // The SurveyInterface is 0-based but the UserLogic expects the QuestionID so we add 1 for it's concept
                        if (lRet > -1)
                            lRet++;
                    }
                    else
                    {
                        // Here we just pass down the current question index
                        lRet = mQuestionIdx + 1;
                    }
                }
                return lRet;
            }
        }

        public IUserAccessiable Parent
        {
            get { return mSurvey.GetParent(); }
        }
        public IChapterInfo CurrChapter
        {
            get
            {
                // Stays null when there is no current question, no known chapter ID and no
                // question showing.
                IChapterInfo lCurrChapter = null;
                // If we have a question, we get the current chapter from it
                if (mQuestionIdx != -1)
                    lCurrChapter = mSurvey.GetQuestionChapter(mQuestionIdx);
                // else get it from a known chapter
                else if (mChapterID != -1)
                    lCurrChapter = mSurvey.GetChapterUsingID(mChapterID);

                // else use the chapter of the first showing question
                else
                {
                    // Here the 0-based index from GetFirstQuestionShowing goes to
                    // GetQuestionChapter unchanged, with no +1 as in CurrQues.
                    int lQuestionIdx = mSurvey.GetFirstQuestionShowing();
                    if (lQuestionIdx > -1)
                        lCurrChapter = mSurvey.GetQuestionChapter(lQuestionIdx);
                }
                return lCurrChapter;
            }
        }

        protected int ServerAnswerCount()
        {
            // Counts answers with the Any operator; the question number 0 becomes -1 after the
            // shift in the full overload.
            return ServerAnswerCount(0, "*", -1);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        protected int ServerAnswerCount(int inQuestionIdx)
        {
            // Counts all answers of one question; a null value is accepted because Any needs no
            // value.
            return ServerAnswerCount(inQuestionIdx, "*", null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        protected int ServerAnswerCount(int inQuestionIdx, string inOp, DVar inValue)
        {
            // lRet stays -1 for an unknown operator, or when an operator other than Any has no
            // value to compare, and mSurvey is then not queried.
            int lRet = -1;
            bool lProblem = false;

            // --1, since our interface starts at 0, and we start at 1.
            --inQuestionIdx;

            eComparisonOps lOp = eComparisonOps.Any;
            // Maps the script's operator text to eComparisonOps. Matching is exact and
            // case-sensitive, so text such as "answered" or " >" falls to default and flags a
            // problem.
            switch (inOp)
            {
                case ">": lOp = eComparisonOps.Greater; break;
                case "<": lOp = eComparisonOps.Lesser; break;
                case ">=": lOp = eComparisonOps.EqualsGreater; break;
                case "<=": lOp = eComparisonOps.EqualsLesser; break;
                case "==": lOp = eComparisonOps.Equals; break;
                case "!=": lOp = eComparisonOps.NotEquals; break;
                case "%=%": lOp = eComparisonOps.Contains; break;
                case "%!=%": lOp = eComparisonOps.NotContains; break;
                case "Answered": lOp = eComparisonOps.Answered; break;
                case "NotAnswered": lOp = eComparisonOps.NotAnswered; break;
                case "*": lOp = eComparisonOps.Any; break;
                default: lProblem = true; break;
            }

            if (lProblem == false)
            {
                // Example: question 5 with "==" and value 3 calls GetServerAnswerCount(4, 3,
                // Equals); "*" with a null value passes null. "Answered" and "NotAnswered" still
                // need a value with HasValue set, because only Any is exempt.
                if (((inValue != null) && (inValue.HasValue)) || (lOp == eComparisonOps.Any))
                    lRet = mSurvey.GetServerAnswerCount(inQuestionIdx, ((inValue != null) ? inValue.Value : null), lOp);
            }
            return lRet;
        }
        public string SubjectData
        {
            get
            {
                // The getter returns an empty string if mSurvey throws; the setter drops any
                // exception, so a failed write gives the caller no sign.
                string lRet = string.Empty;
                try
                {
                    lRet = mSurvey.GetSubjectData();
                }
                catch { }
                return lRet;
            }
            set
            {
                try
                {
                    mSurvey.SetSubjectData(value);
                }
                catch { }
            }
        }
        public string ExtRefNum
        {
            get
            {
                // Same pattern as SubjectData: an empty string on a failed read, and any exception
                // on write is dropped.
                string lRet = string.Empty;
                try
                {
                    lRet = mSurvey.GetSubjectExtRefNum();
                }
                catch { }
                return lRet;
            }
            set
            {
                try
                {
                    mSurvey.SetSubjectExtRefNum(value);
                }
                catch { }
            }
        }

        public DVar VisitStart
        {
            get { return DVar.Create(mSurvey.GetDate(eDateType.Start)); }
            // The value is converted with AsType to the date-time kind; when the result is not a
            // DVarDateTime the as-cast gives null and no date is stored. The other visit-date
            // setters follow the same pattern with their own eDateType.
            set { DVarDateTime lVal = value.AsType(DVar.eVT.DaTi) as DVarDateTime; if (lVal != null) mSurvey.SetDate(eDateType.Start, lVal.DateTimeValue); }
        }
        public DVar VisitEnd
        {
            get { return DVar.Create(mSurvey.GetDate(eDateType.End)); }
            set { DVarDateTime lVal = value.AsType(DVar.eVT.DaTi) as DVarDateTime; if (lVal != null) mSurvey.SetDate(eDateType.End, lVal.DateTimeValue); }
        }
        public DVar VisitDay
        {
            get { return DVar.Create(mSurvey.GetDate(eDateType.Visit)); }
            set { DVarDateTime lVal = value.AsType(DVar.eVT.DaTi) as DVarDateTime; if (lVal != null) mSurvey.SetDate(eDateType.Visit, lVal.DateTimeValue); }
        }
        public DVar VisitStartDay
        {
            get { return DVar.Create(mSurvey.GetDate(eDateType.VisitStart)); }
            set { DVarDateTime lVal = value.AsType(DVar.eVT.DaTi) as DVarDateTime; if (lVal != null) mSurvey.SetDate(eDateType.VisitStart, lVal.DateTimeValue); }
        }
        public DVar VisitEndDay
        {
            get { return DVar.Create(mSurvey.GetDate(eDateType.VisitEnd)); }
            set { DVarDateTime lVal = value.AsType(DVar.eVT.DaTi) as DVarDateTime; if (lVal != null) mSurvey.SetDate(eDateType.VisitEnd, lVal.DateTimeValue); }
        }
        /// <summary>
        /// Timestamp, submit and upload times have getters only, so scripts can read but not set
        /// them.
        /// </summary>
        public DVar TimeStamp { get { return DVar.Create(mSurvey.GetDate(eDateType.Timestamp)); } }
        public DVar SubmitTime { get { return DVar.Create(mSurvey.GetDate(eDateType.Submit)); } }
        public DVar UploadTime { get { return DVar.Create(mSurvey.GetDate(eDateType.Upload)); } }

        public double QAScore
        {
            get { return mSurvey.GetQAScore(); }
            set { mSurvey.SetQAScore(value); }
        }

        public string SurveyorComment
        {
            get { return mSurvey.GetSurveorComment(); }
            set { mSurvey.SetSurveyorComment(value); }
        }

        public string FreeScenarioName
        {
            get { return mSurvey.GetFreeScenarioName(); }
            set { mSurvey.SetFreeScenarioName(value); }
        }

        public void AppendSurveyorComment(string inAddition)
        {
            mSurvey.AppendSurveyorComment(inAddition);
        }

        public ITable GetTableFromLocation()
        {
            // Null is passed for all four query parts: columns, filter, order and grouping.
            return GetTableFromLocation(null, null, null, null);
        }
        public ITable GetTableFromLocation(string inColumns, string inWhere, string inOrder)
        {
            return GetTableFromLocation(inColumns, inWhere, inOrder, null);
        }
        public ITable GetTableFromLocation(string inColumns, string inWhere, string inOrder, string inGroup)
        {
            // Returns null when mSurvey gives no table or throws; otherwise the DataTable is
            // wrapped together with mSurvey.
            TableImpl lTable = null;
            try
            {
                DataTable lTbl = mSurvey.GetDBLocation(inColumns, inWhere, inOrder, inGroup);
                if (lTbl != null)
                    lTable = new TableImpl(lTbl, mSurvey);
            }
            catch { }
            return lTable;
        }

        public int FillFromLocation(IListSource ioList)
        {
            // Every shorter overload ends in the seven-parameter FillFromLocation, with
            // inDefaultGroupBy true unless the caller passes it.
            return FillFromLocation(ioList, null, null, null, null, null, true);
        }
        public int FillFromLocationFilter(IListSource ioList, string inColumn, DVar inCompare)
        {
            return FillFromLocationFilter(ioList, null, null, inColumn, inCompare);
        }

        public int FillFromLocationFilter(IListSource ioList, string inTextExp, string inValExp, string inColumn, DVar inCompare)
        {
            // Builds an equality filter as column = 'value'; e.g. column City and value O'Hara
            // give City = 'O''Hara'. The column name is inserted as given, without quoting.
            return FillFromLocation(ioList, inTextExp, inValExp, String.Format("{0} = '{1}'", inColumn, MakeSafeSQL(inCompare.ToString())), null);
        }

        protected string MakeSafeSQL(string inText)
        {
            // Doubles each single quote so a quote in the value stays inside the surrounding
            // quoted literal; null and empty strings come back unchanged.
            string lRet = inText;
            if ((lRet != null) && (lRet != string.Empty))
                lRet = lRet.Replace("'", "''");
            return lRet;
        }

        public int FillFromLocationGroup(IListSource ioList, string inGroup)
        {
            // The group name is used as both the text and the value expression.
            return FillFromLocation(ioList, inGroup, inGroup, null, null, null, true);
        }
        public int FillFromLocation(IListSource ioList, string inWhere, string inOrder)
        {
            return FillFromLocation(ioList, null, null, inWhere, inOrder, null, true);
        }
        public int FillFromLocation(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder)
        {
            return FillFromLocation(ioList, inTextExp, inValExp, inWhere, inOrder, null, true);
        }
        public int FillFromLocation(IListSource ioList, string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            // -1 marks failure. The exception is reported as a script error with its message and
            // full text, then swallowed, and the null check guards only that report.
            int lCnt = -1;
            try { lCnt = mSurvey.FillListFromLocation(ioList, inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy); }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(String.Format("Error in FillFromLocation, Error[{0}]", e.Message), e.ToString());
            }
            return lCnt;
        }

        /// <summary>
        /// Chapter numbers from scripts are 1-based and shifted down by one, as with questions.
        /// </summary>
        [QRef(QRefAttribute.eType.Chapter)] public bool IsChapterVisible(int inChapterIdx) { return mSurvey.GetChapterVisiblity(--inChapterIdx); }
        [QRef(QRefAttribute.eType.Chapter)] public void SetChapterVisible(int inChapterIdx, bool inVisible) { mSurvey.SetChapterVisiblity(--inChapterIdx, inVisible); }
        [QRef(QRefAttribute.eType.Chapter)] public IChapterInfo GetChapter(int inChapterIdx) { return mSurvey.GetChapter(--inChapterIdx); } 
        public IChapterInfo GetRootChapter()
        {
           return mSurvey.GetRootChapter();
        }
        public IChapterInfo[] GetAllChapters()
        {
            return mSurvey.GetAllChapters();
        }
        public int[] GetAllQuestions()
        {
            return mSurvey.GetAllQuestions();
        }
        public IChapterInfo[] GetNotCompletedChapters()
        {
            // Collects chapters that are not the root, not the current chapter, not marked as
            // never shown, and not completed. An exception partway through stops the scan, and the
            // chapters gathered so far are still returned.
            List<IChapterInfo> lResult = new List<IChapterInfo>();
            try
            {
                IChapterInfo[] lChapters = GetAllChapters();
                // lCurrChapterId is -1 when there is no current chapter.
                int lCurrChapterId = CurrChapter != null ? CurrChapter.ID : -1;
                foreach (IChapterInfo lCurr in lChapters)
                {
                    if ((lCurr.IsRoot == false) && (lCurr.ID != lCurrChapterId) && (lCurr.WillNeverBeShown == false))
                    {
                        if (lCurr.Completed == false)
                            lResult.Add(lCurr);
                    }
                }
            }
            catch (Exception) { }
            return lResult.ToArray();
        }
        public string GetNotCompletedChaptersAsString()
        {
            IChapterInfo[] lChapters = GetNotCompletedChapters();
            // Names are joined with CRLF; e.g. chapters A and B give "A\r\nB", and no chapters
            // give an empty string.
            string lRet = string.Empty;
            foreach (IChapterInfo lChapt in lChapters)
            {
                if (lRet == string.Empty)
                    lRet = lChapt.Name;
                else
                    lRet += "\r\n" + lChapt.Name;
            }
            return lRet;
        }

        public void UpdateTOC()
        {
            mSurvey.UpdateTOC();
        }

        public string GetAttachment(string inAttachmentName)
        {
            // Returns the file name that mSurvey holds for the named attachment.
            return mSurvey.GetAttachmentFileName(inAttachmentName);
        }

        public string GetAttachmentID(string inAttachmentName)
        {
            return mSurvey.GetAttachmentID(inAttachmentName);
        }

        public bool HasAttachment(string inAttachmentName)
        {
            return mSurvey.HasAttachment(inAttachmentName);
        }

        public DVar ExtFunc(string inAttachmentName, int inFunctionCode, params DVar[] inParams)
        {
            // Gets the extension held in the named attachment and runs the function chosen by
            // inFunctionCode, passing this object so the extension can call back. A missing
            // extension or any exception gives an empty DVar instead of null.
            DVar lRet = null;
            try
            {
                IExtensionDll lExt = mSurvey.GetExtension(inAttachmentName);
                if (lExt != null)
                    lRet = lExt.DoFunction(this, inFunctionCode, inParams);
            }
            catch { }

            if (lRet == null)
                lRet = DVar.Create();
            return lRet;
        }

        public DVar[] ExtFuncArray(string inAttachmentName, int inFunctionCode, params DVar[] inParams)
        {
            // Array form of ExtFunc: failures give a zero-length array, never null.
            DVar[] lRet = null;
            try
            {
                IExtensionDll lExt = mSurvey.GetExtension(inAttachmentName);
                if (lExt != null)
                    lRet = lExt.DoFunctionArray(this, inFunctionCode, inParams);
            }
            catch (Exception e)
            {
                e.ToString();
            }
            catch
            {
                lRet = null;
            }

            if (lRet == null)
                lRet = new DVar[0];
            return lRet;
        }



        public bool AttachFile(string inFilePath)
        {
            // The one-argument overloads pass no description or name and do not link to the
            // question.
            return AttachFile(inFilePath, null, null, false);
        }

        public bool AttachCopy(string inFilePath)
        {
            return AttachCopy(inFilePath, null, null, false);
        }

        public bool AttachFile(string inFilePath, string inDesc, string inName, bool inLinkToQuestion)
        {
            string lError;
            // The path goes through FixLocalPath first. The second argument is false here and true
            // in AttachCopy, and on failure mSurvey's error text is stored as the last error with
            // this method's prefix.
            bool lRet = mSurvey.AttachFileToSubject(mSurvey.FixLocalPath(inFilePath), false, inDesc, inName, inLinkToQuestion, "UserLogic AttachFile", out lError);
            if (!lRet)
                mSurvey.SetLastError("Error in AttachFile: " + lError);
            return lRet;
        }

        public bool AttachCopy(string inFilePath, string inDesc, string inName, bool inLinkToQuestion)
        {
            string lError;
            bool lRet = mSurvey.AttachFileToSubject(mSurvey.FixLocalPath(inFilePath), true, inDesc, inName, inLinkToQuestion, "UserLogic AttachCopy", out lError);
            if (lRet == false)
                mSurvey.SetLastError("Error in AttachCopy: " + lError);
            return lRet;
        }

        public bool AttachLink(string inURL, string inDesc, string inName, bool inLinkToQuestion, string inExt)
        {
            string lError;
            // Attaches a URL rather than a file, passing -1 and inExt through to
            // AttachLinkToSubject; on failure the error is stored as the last error, as in the
            // file variants.
            bool lRet = mSurvey.AttachLinkToSubject(inURL, inDesc, inName, inLinkToQuestion, -1, inExt, "UserLogic AttachLink", out lError);
            if (lRet == false)
                mSurvey.SetLastError("Error in AttachLink: " + lError);
            return lRet;
        }


        [QRef(QRefAttribute.eType.Question)]
        public void ResetQuestion(int inQuesIdx)
        {
            // Script question numbers are 1-based, so question 1 resets index 0.
            --inQuesIdx;
            mSurvey.ResetQuestion(inQuesIdx);
        }

        public IListSource CreateEmptyList()
        {
            return new ListSourceImpl();
        }

        /// <summary>
        /// Each Supports property tests one bit of the flags mSurvey reports, read again on every
        /// access.
        /// </summary>
        public bool SupportsSerial { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Serial) != 0; } }
        public bool SupportsAttachments { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Attachments) != 0; } }
        public bool SupportsGPS { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.GPS) != 0; } }
        public bool SupportsPictures { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Pictures) != 0; } }
        public bool SupportsSound { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Sound) != 0; } }
        public bool SupportsVideo { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Video) != 0; } }
        public bool SupportsRecording { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Recording) != 0; } }
        public bool SupportsExternalProcess { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.ExternalProcess) != 0; } }
        public bool SupportPrompt { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Prompt) != 0; } }
        public bool SupportAsk { get { return (mSurvey.GetSupportFlags() & eULSupportFlags.Ask) != 0; } }

        public ISerial GetSerial(string inPort)
        {
            // GetSerial and TryGetSerial pass the port name straight to the matching mSurvey
            // method.
            return mSurvey.GetSerial(inPort);
        }
        public ISerial TryGetSerial(string inPort)
        {
            return mSurvey.TryGetSerial(inPort);
        }

        public bool AttachUserCopy(string inPrompt)
        {
            // All four AttachUser variants go through InnerAttachUser; they differ only in the
            // copy flag, true for the Copy variants, and the label passed as extra info.
            return InnerAttachUser(true, inPrompt, null, null, false, "UserLogic AttachUserCopy");
        }
        public bool AttachUserFile(string inPrompt)
        {
            return InnerAttachUser(false, inPrompt, null, null, false, "UserLogic AttachUserFile");
        }
        public bool AttachUserFile(string inPrompt, string inDesc, string inName, bool inLinkToQuestion)
        {
            return InnerAttachUser(false, inPrompt, inDesc, inName, inLinkToQuestion, "UserLogic AttachUserFile");
        }
        public bool AttachUserCopy(string inPrompt, string inDesc, string inName, bool inLinkToQuestion)
        {
            return InnerAttachUser(true, inPrompt, inDesc, inName, inLinkToQuestion, "UserLogic AttachUserCopy");
        }

        private bool InnerAttachUser(bool inCopy, string inPrompt, string inDesc, string inName, bool inLinkToQuestion, string inExtraInfo)
        {
            string lError;
            // The error text from AttachWithPrompt is discarded: only the boolean reaches the
            // caller, and no last error is set, unlike in AttachFile.
            return mSurvey.AttachWithPrompt(inCopy, inPrompt, inDesc, inName, inLinkToQuestion, inExtraInfo, out lError);
        }


        public string CreateAttachment()
        {
            // Overloads pass null for any part not given and never link to the question.
            return CreateAttachment(null);
        }

        public string CreateAttachment(string inDir)
        {
            return CreateAttachment(inDir, null, null, false);
        }

        public string CreateAttachment(string inDesc, string inName)
        {
            return CreateAttachment(null, inDesc, inName, false);
        }
        public string CreateAttachment(string inDir, string inDesc, string inName, bool inLinkToQuestion)
        {
            string lError;
            // Asks mSurvey for a new file path, in inDir when given, and attaches it. The path is
            // returned whatever AttachFileToSubject reports, and its error text is not kept.
            string lRet = mSurvey.CreateFile(inDir);
            mSurvey.AttachFileToSubject(lRet, false, inDesc, inName, inLinkToQuestion, "UserLogic CreateAttachment", out lError);
            return lRet;
        }

        public string[] GetAttachedFiles()
        {
            return mSurvey.GetAttachments();
        }
        public string[] GetAttachedFilesNames()
        {
            return mSurvey.GetAttachmentNames();
        }
        public string GetAttachmentByName(string inName)
        {
            return mSurvey.GetAttachmentByName(inName);
        }

        public void RemoveAttachment(string inFile)
        {
            mSurvey.RemoveAttachment(inFile, "UserLogic removing attachment");
        }
        public void RemoveAttachmentByName(string inName)
        {
            // Resolves the name to a file first; a null or empty result means nothing is removed.
            string lFile = GetAttachmentByName(inName);
            if ((lFile != null) && (lFile != string.Empty))
                RemoveAttachment(lFile);
        }

        public bool BrowseTo(string inURL)
        {
            return mSurvey.BrowseTo(inURL);
        }

        public void RedirectTo(string inURL)
        {
            // -1 means there is no question to return to.
            mSurvey.RedirectTo(inURL, -1);
        }
        public void RedirectTo(string inURL, int inQuestionIndexToReturnTo)
        {
            // -1 is kept as the no-return marker, and any other question number is shifted to
            // 0-based, e.g. 3 becomes 2.
            if (inQuestionIndexToReturnTo != -1)
                --inQuestionIndexToReturnTo;
            mSurvey.RedirectTo(inURL, inQuestionIndexToReturnTo);
        }

        public bool RunProcess(string inFile, string inParams)
        {
            return mSurvey.RunProcess(inFile, inParams);
        }

        public bool RunFile(string inFile, string inParams)
        {
            return mSurvey.RunFile(inFile, inParams);
        }

        public void ShowCamera()
        {
            mSurvey.ShowCamera();
        }

        public bool SubjectHasFakeLocation 
        { 
            get
            {
                return mSurvey.GetSubjectHasFakeLocation();
            }
        }

        public ISimpleCoordinates SubjectGPSLocation
        {
            get
            {
                // The getter and the setter both pass straight through to mSurvey.
                return mSurvey.GetSubjectGPSCoordinates();
            }
            set
            {
                mSurvey.SetSubjectGPSCoordinates(value);
            }
        }
        
        public ISimpleCoordinates CreateCoords(double inLatitude, double inLongitude)
        {
            // mSurvey.CreateCoordinates takes longitude before latitude, so the arguments are
            // swapped here, and no address is given.
            return mSurvey.CreateCoordinates(inLongitude, inLatitude, null);
        }

        public ISimpleCoordinates CreateCoords(int inLatDegrees, int inLatMinutes, double inLatSeconds, int inLongDegrees, int inLongMinutes, double inLongSeconds)
        {
            // The degree, minute and second parts also go longitude first.
            return mSurvey.CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds, inLatDegrees, inLatMinutes, inLatSeconds, null);
        }

        public ISimpleCoordinates CreateCoords(double inLatitude, double inLongitude, string inAddress)
        {
            // Same as the decimal form but keeps the given address.
            return mSurvey.CreateCoordinates(inLongitude, inLatitude, inAddress);
        }
    }
}
