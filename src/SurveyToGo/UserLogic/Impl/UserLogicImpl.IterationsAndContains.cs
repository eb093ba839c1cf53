/*
 * Gives survey scripts helper functions on top of mSurvey: running iteration enter and break
 * handlers, reading iteration and answer data, pass-through extension properties, string, regex
 * and random utilities, and the Contains family that tests a stored answer for given values.
 * Public question, chapter, choice and topic numbers are 1-based and are decremented before they
 * reach mSurvey. BreakIteration and EnterIteration set mChapterID and mIterationID only while
 * their handler runs, so IterationIndex, IterationName and CurrIteration report the handler's
 * iteration and not the survey's current one. The answer-reading and Contains paths first resolve
 * an iteration id through GetIterID, then branch on question or response type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;
using System.Text.RegularExpressions;
using System.Xml;

namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl:
        IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        #region Iteration
        /// <summary>
        /// Looks up the handler registered for this chapter in the echtBreakIteration row of
        /// mChapterTable and returns its result. With no info or no delegate it returns false; if
        /// the handler throws, res stays false and the exception text goes to outError.
        /// </summary>
        public bool BreakIteration(int inChapterID, int inIterationID, out string outError)
        {
            bool res = false;
            outError = string.Empty;
            // Set before the handler runs, so handler code that reads IterationIndex,
            // IterationName or CurrIteration sees this chapter and iteration.
            this.mIterationID = inIterationID;
            this.mChapterID = inChapterID;

            try
            {
            ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtBreakIteration][inChapterID];

                if (info != null)
                {
            // The cast goes through object, so a delegate of another type throws
            // InvalidCastException, which the catch below turns into outError.
            IterationBreakHandler handler = (IterationBreakHandler)(object)info.mDelegate;

                    if (handler != null)
                    {
                res = handler();
            }
                }
            }
            catch (Exception ex)
            {
                // ToString keeps the exception type, message and stack trace, not only the
                // message.
                outError = ex.ToString();
            }
            // Back to the -1 sentinel so the iteration getters fall back to the survey's current
            // iteration. The catch handles every Exception, so this reset is reached after a
            // failed handler too.
            this.mChapterID = -1;
            this.mIterationID = -1;
            return res;
        }
        /// <summary>
        /// Same lookup as BreakIteration but on the echtEnterIteration row, and the default is
        /// true: with no handler, or with a handler that throws before returning, the iteration
        /// counts as entered.
        /// </summary>
        public bool EnterIteration(int inChapterID, int inIterationID, out string outError)
        {
            bool res = true;
            outError = string.Empty;
            this.mIterationID = inIterationID;
            this.mChapterID = inChapterID;

            try
            {
            ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtEnterIteration][inChapterID];

                if (info != null)
                {
            IterationEnterHandler handler = (IterationEnterHandler)(object)info.mDelegate;

                    if (handler != null)
                    {
                res = handler();
            }
                }
            }
            catch (Exception ex)
            {
                outError = ex.ToString();
            }
            this.mChapterID = -1;
            this.mIterationID = -1;
            return res;
        }
        /// <summary>
        /// Returns the iteration ids of a chapter given its 1-based index, or null when mSurvey
        /// finds no chapter at that index.
        /// </summary>
        [QRef(QRefAttribute.eType.Chapter)]
        public int []GetChapterIterations(int inChapterIndex) 
        {
            int []res = null;
            inChapterIndex--;

            IChapterInfo chapter = mSurvey.GetChapter(inChapterIndex);

            if (chapter != null)
            {
            res = chapter.GetIterations();
            }
            return res; 
        }
        /// <summary>
        /// Finds the chapter that holds the 1-based question and passes that chapter's Idx as is to
        /// GetChapterIterations, which subtracts one from it.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int []GetQuestionIterations(int inQuesIdx)
        {
            inQuesIdx--;
            return this.GetChapterIterations(mSurvey.GetQuestionChapter(inQuesIdx).Idx);
        }
        /// <summary>
        /// Same as GetChapterIterations but returns iteration names; null when the chapter is not
        /// found.
        /// </summary>
        [QRef(QRefAttribute.eType.Chapter)]
        public string[] GetChapterIterationsNames(int inChapterIndex)
        {
            string []res = null;
            inChapterIndex--;

            IChapterInfo chapter = mSurvey.GetChapter(inChapterIndex);

            if (chapter != null)
            {
                res = chapter.GetIterationsNames();
            }
            return res;
        }
        /// <summary>
        /// Passes the chapter's Idx unchanged to GetChapterIterationsNames, which decrements it
        /// again.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string []GetQuestionIterationsNames(int inQuesIdx)
        {
            inQuesIdx--;
            return this.GetChapterIterationsNames(mSurvey.GetQuestionChapter(inQuesIdx).Idx);
        }

        /// <summary>
        /// Inside an iteration handler, when both ids are set, the index is computed for that
        /// chapter and iteration. Otherwise it is the survey's current iteration index.
        /// </summary>
        public int IterationIndex
        {
            get 
            {
                if (mIterationID != -1 && mChapterID != -1)
                {
                    return mSurvey.GetIterationIdxUser(mChapterID, mIterationID, true);
                }
                return mSurvey.GetCurrentIterationIdxUser(); 
            }
        }

        /// <summary>
        /// Unlike IterationIndex, this tests only mIterationID. Both ids are set and cleared
        /// together by the handler methods, so the result is the same.
        /// </summary>
        public string IterationName
        {
          get
          { 
                if (mIterationID != -1)
                {
                    return mSurvey.GetIterationName(mChapterID, mIterationID, true);
                }
                return mSurvey.GetCurrentIterationName(); 
            }
        }
        public void SetCurrentIteration(int inIteration)
        {
            mSurvey.SetCurrentIteration(inIteration);
        }
        /// <summary>
        /// Same logic and result as IterationName.
        /// </summary>
        public string CurrIterationName
        {
            get 
            {
                if (mIterationID != -1)
                {
                    return mSurvey.GetIterationName(mChapterID, mIterationID, true);
                }
                return mSurvey.GetCurrentIterationName(); 
            }
        }
        /// <summary>
        /// Inside a handler this returns the raw iteration id that was passed in. Outside one it
        /// asks the survey for the current iteration id.
        /// </summary>
        public int CurrIteration
        {
            get 
            {
                if (mIterationID != -1)
                    {
                    return mIterationID;
                }
                return mSurvey.GetCurrentIterationID(); 
            }
        }
        /// <summary>
        /// Both arguments are 1-based. The assignments inside the call only pass the decremented
        /// values, so (3, 2) reaches the survey as (2, 1).
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public int GetIterationIdByIdx(int inQuesIdx, int inIdx)
        {
            return mSurvey.GetIterationIdByIdxObsolete((inQuesIdx = inQuesIdx -1), (inIdx = inIdx -1));
        }

        /// <summary>
        /// Returns the answer for a 1-based question in the given iteration as a typed DVar, or an
        /// empty DVar.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public DVar AnswerIteration(int inQuesIdx, int inIterationId)
        {
            return this.AnswerIterationInner(inQuesIdx, inIterationId, null);
        }
        /// <summary>
        /// GetIterID receives the 1-based question index, because the decrement happens after it. A
        /// question that is unanswered, a type that has no case below, or any parse or lookup
        /// exception all end in an empty DVar, so the result is never null.
        /// </summary>
        public DVar AnswerIterationInner(int inQuesIdx, int inIterationId, string inFullIteration)
        {
            DVar res = null;
            string iterid = this.GetIterID(inQuesIdx, inIterationId, inFullIteration);

            if (mSurvey != null)
            {
                inQuesIdx--;

                try
                {
                    if (mSurvey.WasAnswered(inQuesIdx, iterid, null))
                {
                        string answerData = mSurvey.GetSubjectAnswerData(inQuesIdx, iterid);
                    if (answerData != null)
                        {
                            switch (mSurvey.GetQuestionType(inQuesIdx))
                            {
                                case eULQuestionType.eqtAmerican:
                                    // The stored text is a 0-based choice position. Adding one
                                    // gives the user's choice number, so stored "2" becomes 3.
                                    res = DVar.Create(1 + int.Parse(answerData));
                                    break;
                                case eULQuestionType.eqtNumeric:
                                // XmlConvert reads the stored text in invariant XML format, so
                                // "12.5" parses the same whatever the device culture is.
                                res = DVar.Create(XmlConvert.ToDecimal(answerData));
                                    break;
                                case eULQuestionType.eqtYesNo:
                                    res = DVar.Create(answerData);
                                    break;
                                case eULQuestionType.eqtFreeText:
                                case eULQuestionType.eqtNoQuestion:
                                case eULQuestionType.eqtExpression:
                                    res = DVar.Create(answerData);
                                    break;
                                case eULQuestionType.eqtScale:
                                    // Scale answers are stored as plain integer text and returned
                                    // without any offset.
                                    res = DVar.Create(int.Parse(answerData));
                                    break;
                                case eULQuestionType.eqtDateTime:
                    // The stored number is read as a Windows file time, in 100-nanosecond
                    // intervals, and FromFileTimeUtc turns it into a UTC DateTime.
                    long ticks = long.Parse(answerData);

                                    res = DVar.Create(System.DateTime.FromFileTimeUtc(ticks));
                                    break;
                            }

                        }
                    }
                }
                catch { }
            }
            // Covers every path that set nothing, including swallowed exceptions, so callers
            // always get a DVar.
            if (res == null)
            {
                res = DVar.Create();
            }
            return res;
        }
        #endregion
        #region Extensions
        #region UserAttachments
        public int UserAttachmentCount
        {
            get { return mSurvey.GetUserAttachCount(); }
        }
        #endregion
        #region [-- LocationID --]
        /// <summary>
        /// True when the survey returns a location row for the current subject.
        /// </summary>
        public bool HasLocationID {
            get {
                System.Data.DataRow lr = mSurvey.GetLocationRow();
                return lr != null;
            }
        }
        #endregion
        #region [-- Task --]
        public bool HasTask
        {
            get
            {
                // The null test comes first, so a survey with no task object gives false and does
                // not throw.
                return mSurvey.Task != null && mSurvey.Task.HasTask;
            }
        }
        public bool ShowAddUserAttachment
        {
            get
            {
                return this.mSurvey.ShowAddUserAttachment;
            }

            set
            {
                this.mSurvey.ShowAddUserAttachment = value;
            }
        }
        public bool SubjectMarkedForAutoBackcheck
        {
            get
            {
                return this.mSurvey.SubjectMarkedForAutoBackcheck;
            }

            set
            {
                this.mSurvey.SubjectMarkedForAutoBackcheck = value;
            }
        }
        public ITask Task
        {
            get
            {
                return mSurvey.Task;
            }
        }
        #endregion      
        #region [-- NEW Extensions for Data-time --]
        /// <summary>
        /// Converts each DVar to the DVar type that matches T. An element that GetAsType cannot
        /// convert, or a T with no matching case, gives default(T), so the result has the same
        /// length and order as the input.
        /// </summary>
        public T []ToArray<T>(DVar[] inArray)
        {
            List <T>res = new List<T>();
            DVar.eVT type = DVar.GetDVarType(typeof(T));

            foreach (DVar var in inArray)
            {
                DVar temp = var.GetAsType(type);

                if (temp != null)
                {
                    switch (type)
                    {
                        case DVar.eVT.Str:
                            // Boxing through object lets the compiler accept the cast to the
                            // generic T. At run time T is string here, because the case was chosen
                            // from typeof(T).
                            res.Add((T)(object)(string)temp);
                            break;
                        case DVar.eVT.Deci:
                            res.Add((T)(object)(decimal)temp);
                            break;
                        case DVar.eVT.Int:
                            res.Add((T)(object)(int)temp);
                            break;
                        case DVar.eVT.DaTi:
                            res.Add((T)(object)(DateTime)temp);
                            break;
                        case DVar.eVT.Bool:
                            res.Add((T)(object)(bool)temp);
                            break;
                        case DVar.eVT.None:
                        default:
                            res.Add(default(T));
                            break;
                    }
                }
                else
                {
                    res.Add(default(T));
                }
            }
            return res.ToArray();
        }
        /// <summary>
        /// Wraps each element of a non-generic list in a DVar, in list order. A null list throws
        /// when the foreach starts.
        /// </summary>
        public DVar []ToDVarArray(System.Collections.IList inArray)
        {
            List<DVar> res = new List<DVar>();

            foreach (object item in inArray)
            {
                res.Add(DVar.Create(item));
            }
            return res.ToArray();
        }
        /// <summary>
        /// Generic counterpart of ToDVarArray that uses the typed DVar.Create&lt;T&gt; overload for
        /// each element.
        /// </summary>
        public DVar[] ToDVar<T>(T[] inArray)
        {
            List<DVar> res = new List<DVar>();

            foreach (T item in inArray)
            {
                res.Add(DVar.Create<T>(item));
            }
            return res.ToArray();
        }
        #endregion
        #region [-- TopBanner --]
        public ITopBanner TopBanner
        {
            get { return mSurvey.TopBanner; }
        }
        #endregion
        #region [-- Microphone/Sound auto record --]
        public ISoundRec SoundRec
        {
            get
            {
                return mSurvey.SoundRecUL;
            }
        }
        #endregion
        #region [-- Video auto record --]
        public IVideoRec VideoRec
        {
            get
            {
                return mSurvey.VideoRec;
            }
        }
        #endregion
        #region [-- Extensions --]
        /// <summary>
        /// Maps a 1-based question number to the chapter that contains it.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public IChapterInfo QuestionChapter(int inQuesIdx)
        {
            inQuesIdx--;
            return mSurvey.GetQuestionChapter(inQuesIdx);
        }
        #endregion
        #endregion
        #region Private helpers
        /// <summary>
        /// Returns true for any chapter index and never reads the argument.
        /// </summary>
        protected bool DummyChapter(int inChapterIdx)
        {
            return true;
        }
        /// <summary>
        /// Splits on the whole separator string, not on single characters, and drops empty
        /// sections. For example, "a,,b," with "," gives "a" (0..1), skips the empty section
        /// between the commas, gives "b", and ends with sectionEnd equal to the length, so no tail
        /// is added. The result is ["a","b"].
        /// </summary>
        public string[] stringSplit(string inString, string inSeperator)
        {
            List<string> res = new List<string>();
            int sectionStart = 0;
            int sectionEnd = 0;
            sectionStart = inString.IndexOf(inSeperator, sectionEnd);

            while (sectionStart != -1)
            {
                string sect = inString.Substring(sectionEnd, sectionStart - sectionEnd);

                if (sect.Length > 0)
                    res.Add(sect);
                // Moves past the full separator, so separators with more than one character are
                // skipped as a unit.
                sectionEnd = sectionStart + inSeperator.Length;
                sectionStart = inString.IndexOf(inSeperator, sectionEnd);
            }
            // Adds the text after the last separator. When the string ends with a separator,
            // sectionEnd equals the length and nothing is added.
            if (sectionEnd < inString.Length)
            {
                string sect = inString.Substring(sectionEnd);

                if (sect.Length > 0)
                    res.Add(sect);
            }
            return res.ToArray();
        }
        public string stringJoin(string inSeperator, string[] inArray)
        {
            return string.Join(inSeperator, inArray);
        }
        public string stringToLower(string inA)
        {
            return inA.ToLower();
        }
        public string stringToUpper(string inA)
        {
            return inA.ToUpper();
        }
        public string stringReplace(string inString, string inFind, string inReplace)
        {
            return inString.Replace(inFind, inReplace);
        }
        public int stringCompare(string inA, string inB)
        {
            return stringCompare(inA, inB, false);
        }
        /// <summary>
        /// string.Compare with this overload is culture-sensitive and returns a negative, zero or
        /// positive order value, not a bool.
        /// </summary>
        public int stringCompare(string inA, string inB, bool inIgnoreCase)
        {
            return string.Compare(inA, inB, inIgnoreCase);
        }
        /// <summary>
        /// int.Parse throws on text that is not an integer. Nothing here catches it.
        /// </summary>
        public int intParse(string inA)
        {
            return int.Parse(inA);
        }
        public string stringTrim(string inA)
        {
            return inA.Trim();
        }
        public int stringIndexOf(string inFull, string inPart)
        {
            return this.stringIndexOf(inFull, inPart, 0, false);
        }
        public int stringIndexOf(string inFull, string inPart, int inStartIndex, bool inIgnoreCase)
        {
            // Clamps the start into 0..Length so IndexOf never gets an out-of-range start. On
            // "abc", -5 becomes 0 and 100 becomes 3, where a non-empty part cannot be found.
            int startIndex = Math.Min(Math.Max(inStartIndex, 0), inFull.Length);
            // Uses current-culture comparison, so matches follow the device's culture rules, with
            // or without case.
            return inFull.IndexOf(inPart, startIndex, inIgnoreCase == true ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
        }
        public bool stringContains(string inFull, string inPart)
        {
            return this.stringContains(inFull, inPart, false);
        }
        public bool stringContains(string inFull, string inPart, bool inIgnoreCase)
        {
            // Because the search starts at 0, an empty inPart is found at index 0 and gives true.
            return (this.stringIndexOf(inFull, inPart, 0, inIgnoreCase) != -1);
        }
        /// <summary>
        /// Both inTrue and inFalse are already evaluated by the caller before Iff runs; this only
        /// chooses which one to return.
        /// </summary>
        public DVar Iff(bool inCondition, DVar inTrue, DVar inFalse)
        {
            return !inCondition ? inFalse : inTrue;
        }
        public bool IsNullOrEmpty(string inString)
        {
            return string.IsNullOrEmpty(inString);
        }

        /// <summary>
        /// Creates one Random on first use and keeps it in mRand, so later calls continue a single
        /// sequence and do not start new generators.
        /// </summary>
        private Random RandomGenerator
        {
            get
            {
                if (mRand == null)
                {
                    mRand = new Random();
                }
                return mRand;
            }
        }
        /// <summary>
        /// Returns a value from 0 to inMax - 1, or 0 when inMax is 0; a negative inMax makes
        /// Random.Next throw. Each result is traced with its bound.
        /// </summary>
        public int Random(int inMax)
        {
            int res = this.RandomGenerator.Next(inMax);

            this.Trace("Random(inMax={0}) = {1}", inMax, res);
            return res;
        }
        /// <summary>
        /// The GUID comes from the survey and is returned in Guid's default hyphenated string form.
        /// </summary>
        public string  CreateGUID()
        {
            return mSurvey.CreateGUID().ToString();
        }
        /// <summary>
        /// The Guid constructor throws for malformed text or null. Nothing here catches that.
        /// </summary>
        public Guid CreateGUIDFromString(string inGuid)
        {
            return new Guid(inGuid);
        }
        /// <summary>
        /// Unwraps each DVar argument to its raw Value, in order, and calls the survey's store
        /// function. A missing survey, a null return value or any exception all give an empty DVar.
        /// </summary>
        public DVar StoreFunc(int inStoreID, int inFuncCode, params DVar[] inParams)
        {
            DVar res = DVar.Create();
            try
            {
                if (mSurvey != null)
                {
                    object[] parms = new object[inParams.Length];
                    int index = 0;

                    foreach (DVar i in inParams)
                    {
                        parms[index++] = i.Value;
                    }

                    object retVal = mSurvey.StoreFunc(inStoreID, inFuncCode, parms);

                    if (retVal != null)
                    {
                        res = DVar.Create(retVal);
                    }
                }
            }
            catch { }
            return res;
        }
        public bool IsAllDigits(string inTest)
        {
            return DVar.DoIsAllDigits(inTest);
        }
        /// <summary>
        /// Requires the whole text to be a local part of word characters, hyphens and dots, then
        /// "@", then either a bracketed numeric prefix or dotted labels, ending in 2 to 63 letters
        /// or 1 to 3 digits.
        /// </summary>
        public bool IsEMail(string inEmail)
        {
            return IsRegEx(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,63}|[0-9]{1,3})(\]?)$", inEmail);
        }
        /// <summary>
        /// Builds the regex anew on each call. An invalid pattern is caught and gives false, and
        /// null or empty text gives false without matching. A pattern without anchors succeeds on
        /// any matching substring.
        /// </summary>
        public bool IsRegEx(string inRegEx, string inText)
        {
            bool res = false;
            try
            {
                Regex exp = new Regex(inRegEx);

                if (inText != null && inText != string.Empty && exp.Match(inText).Success)
                {
                    res = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return res;
        }
        #region SingleChoiceSpecificRate, MultiChoiceSpecificRate
        /// <summary>
        /// Checks one topic/value pair in a multi-answer question for the current iteration.
        /// inValue and inTopicIdx are 1-based, like the question index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx)
        {
            return this.InnerContainsSpecificRate(inQuesIdx, inValue, inTopicIdx, null, null);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, int inIter)
        {
            return this.InnerContainsSpecificRate(inQuesIdx, inValue, inTopicIdx, inIter, null);
        }
        /// <summary>
        /// GetIterID gets the 1-based question index, so it runs before the decrements. The check
        /// depends on how the response is stored: Single always gives false, and each multi layout
        /// compares one stored slot with the requested pair.
        /// </summary>
        private bool InnerContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx, int?inUserIterIdx, string inFullIteration)
        {
            string iterid = this.GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

            inQuesIdx--;
            inTopicIdx--;

            bool res = false;
            eULQuestionType questionType = mSurvey.GetQuestionType(inQuesIdx);
            eQResponseType responseType = mSurvey.GetResponseType(inQuesIdx);

            switch (responseType)
            {
                // Questions with a single response are never counted as containing a specific
                // rate.
                case eQResponseType.Single:
                    res = false;
                    break;
                case eQResponseType.MultiIDs:
                    int[] idAnswerChoices = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterid, false);

                    // For rating questions the array is indexed by rank and holds topic ids.
                    // inValue 2 with inTopicIdx 3 checks whether idAnswerChoices[1] is 2.
                    if (questionType == eULQuestionType.eqtRating)
                    {
                        if (idAnswerChoices.Length > inValue - 1)
                        {
                            res = idAnswerChoices[inValue - 1] == inTopicIdx;
                        }
                    }
                    else if (questionType == eULQuestionType.eqtMultiTopics)
                    {
                        if (idAnswerChoices.Length > inTopicIdx)
                        {
                            res = idAnswerChoices[inTopicIdx] == inValue - 1;
                        }
                    }
                    break;
                case eQResponseType.MultiNums:
                    int[] numAnswerChoices = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterid, false);

                    // Numeric answers are stored per topic and compared with inValue without any
                    // offset; a null array gives false.
                    if (numAnswerChoices != null && numAnswerChoices.Length > inTopicIdx)
                    {
                        res = numAnswerChoices[inTopicIdx] == inValue;
                    }
                    break;
                case eQResponseType.MultiMultiIDs:
                    int[][] multiMultiIDsAnswerChoices = mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, iterid, false);

                    if (questionType == eULQuestionType.eqtMultiTopicsSelect)
                    {
                        // Each topic holds a list of chosen ids. The check is whether the 0-based
                        // choice inValue - 1 appears in that topic's list.
                        if (multiMultiIDsAnswerChoices.Length > inTopicIdx
                            && multiMultiIDsAnswerChoices[inTopicIdx] != null)
                        {
                            res = Array.IndexOf(multiMultiIDsAnswerChoices[inTopicIdx], inValue - 1) != -1;
                        }
                    }
                    break;
            }
            return res;
        }
        /// <summary>
        /// The negation is also true when the question is unanswered or its type gives no match.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx)
        {
            return !this.ContainsSpecificRate(inQuesIdx, inValue, inTopicIdx);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, int inIter)
        {
            return !this.ContainsSpecificRateIter(inQuesIdx, inValue, inTopicIdx, inIter);
        }
        #endregion
        #region Contains
        /// <summary>
        /// Tests the current iteration's answer of a 1-based question. For array values every
        /// element must be present.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool Contains(int inQuesIdx, object inValue)
        {
            return this.InnerContains(inQuesIdx, inValue, null, null, false);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsIter(int inQuesIdx, object inValue, int inIter)
        {
            return this.InnerContains(inQuesIdx, inValue, inIter, null, false);
        }
        /// <summary>
        /// Returns true at the first value that is contained; an empty value list gives false. The
        /// assignment inside the if keeps each result, so res ends false only when no value
        /// matched.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]

        public bool ContainsOneOf(int inQuesIdx, params object[] inValues)
        {
            bool res = false;

            foreach (var val in inValues)
            {
                if (res = this.InnerContains(inQuesIdx, val, null, null, false))
                {
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Same as ContainsOneOf, but each check uses the given iteration.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsIterOneOf(int inQuesIdx, int inIter, params object[] inValues)
        {
            bool res = false;

            foreach (var val in inValues)
            {
                if (res = this.InnerContains(inQuesIdx, val, inIter, null, false))
                {
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Gets every possible full iteration string for the question (0-based index) and passes
        /// each one as a ready iteration id, so GetIterID is bypassed. Stops at the first iteration
        /// whose answer contains the value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsAnyIter(int inQuesIdx, object inValue)
        {
            bool res = false;
            string[] iterations = mSurvey.GetAllPossibleIterations(inQuesIdx - 1);

            if (iterations != null)
            {
                foreach (string iter in iterations)
                {
                    if (this.InnerContains(inQuesIdx, inValue, null, iter, true))
                    {
                        res = true;
                        break;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Resolves the iteration id and returns false when there is no stored answer. It then
        /// branches on question type. Array arguments need every element to be contained: the loop
        /// stops at the first miss, and an empty array leaves res false.
        /// </summary>
        private bool InnerContains(int inQuesIdx, object inOValue, int? inUserIterIdx, string inFullIteration, bool inIsFullIterProper)
        {
            string iterid = inIsFullIterProper ? inFullIteration : this.GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

            inQuesIdx--;

            string rawAnswer = mSurvey.GetSubjectAnswerData(inQuesIdx, iterid);
        if (rawAnswer == null)
        {
                return false;
            }

            bool res = false;
            DVar value = DVar.Create(inOValue);
            eULQuestionType type = mSurvey.GetQuestionType(inQuesIdx);
            // isInt and isDecimal come from DVar's own convertibility test, while the array and
            // string flags test the runtime type. Because isInt is checked first, a value that
            // passes both tests takes the int path.
            bool isStringArray = inOValue is string[];
            bool isInt = value.SupportType(DVar.eVT.Int, true);
            bool isIntArray = inOValue is int[];
            bool isDecimal = value.SupportType(DVar.eVT.Deci, true);
            bool isDecimalArray = inOValue is decimal[];
            bool isString = inOValue is string;
            switch (type)
            {
                case eULQuestionType.eqtNumeric:
                case eULQuestionType.eqtMultiNumeric:
                case eULQuestionType.eqtGPSQuestion:
                    if (isInt)
                    {
                        // Integer values are widened to decimal, because numeric answers are
                        // matched by decimal value.
                        res = mSurvey.SubjectAnswerContainsChoiceDecimal(inQuesIdx, (decimal)value, iterid);
                    }
                    else if (isIntArray)
                    {
                        foreach (int item in (int[])inOValue)
                {
                            res = mSurvey.SubjectAnswerContainsChoiceDecimal(inQuesIdx, item, iterid);

                            if (!res)
                    {
                        break;
                    }
                }       
                    }
                    else if (isDecimal)
                    {
                        res = mSurvey.SubjectAnswerContainsChoiceDecimal(inQuesIdx, (decimal)value, iterid);
                    }
                    else if (isDecimalArray)
                    {
                        foreach (decimal item in (decimal[])inOValue)
                        {
                            res = mSurvey.SubjectAnswerContainsChoiceDecimal(inQuesIdx, item, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    break;
                // For multi-text questions a string array needs every string present. Any other
                // value is matched by its DVar string form.
                case eULQuestionType.eqtMultiText:
                    if (isStringArray)
                    {
                        foreach (string item in (string[])inOValue)
                    {
                            res = mSurvey.SubjectAnswerContainsChoiceString(inQuesIdx, item, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        res = mSurvey.SubjectAnswerContainsChoiceString(inQuesIdx, value.ToString(), iterid);
                    }
                    break;
                case eULQuestionType.eqtYesNo:
                case eULQuestionType.eqtFreeText:
                case eULQuestionType.eqtExpression:
                    // Substring test on the raw stored text with culture-sensitive IndexOf, so
                    // "ye" matches a stored "yes".
                    res = rawAnswer.IndexOf(inOValue.ToString()) != -1;
                    break;
                // List-source answers are matched by text: ints are turned into strings, and
                // string arrays need every item to be present.
                case eULQuestionType.eqtListSource:
                    if (isInt) {
                        res = mSurvey.SubjectAnswerContainsValueDisplay(inQuesIdx, ((int)value).ToString(), iterid);
                    } else if (isIntArray) {
                        foreach (int item in (int[]) inOValue) {
                            res = mSurvey.SubjectAnswerContainsValueDisplay(inQuesIdx, item.ToString(), iterid);
                            if (!res) {
                                break;
                            }
                        }
                    } else if (isStringArray) {
                        foreach (string item in (string[]) inOValue) {
                            res = mSurvey.SubjectAnswerContainsValueDisplay(inQuesIdx, item, iterid);
                            if (!res) {
                                break;
                            }
                        }
                    } else {
                        res = mSurvey.SubjectAnswerContainsValueDisplay(inQuesIdx, inOValue.ToString(), iterid);
                    }
                    break;
                // Choice-type questions take 1-based choice numbers and store 0-based ids, so each
                // number is reduced by one. Contains(5, 3) reaches the survey as question 4,
                // choice id 2.
                case eULQuestionType.eqtAmerican:
                case eULQuestionType.eqtMultiSelect:
                case eULQuestionType.eqtRating:
                case eULQuestionType.eqtMultiTopics:
                    if (isInt)
                    {
                        res = mSurvey.SubjectAnswerContainsChoiceID(inQuesIdx, (int)(value - (DVar)1), iterid);
                    }
                    else if (isIntArray)
                    {
                        foreach (int item in (int[])inOValue)
                        {
                            res = mSurvey.SubjectAnswerContainsChoiceID(inQuesIdx, item - 1, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    else if (isDecimalArray)
                    {
                        foreach (decimal item in (decimal[])inOValue)
                        {
                            // The int cast truncates decimals, so 2.7 becomes 2 and checks choice
                            // id 1.
                            res = mSurvey.SubjectAnswerContainsChoiceID(inQuesIdx, (int)item - 1, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    else if (isString)
                    {
                        // GetAnswerChoiceIdx expects the 1-based question number, so the decrement
                        // is undone here; its 1-based choice number is then reduced by one.
                        int parsedValue = this.GetAnswerChoiceIdx(inQuesIdx + 1, inOValue.ToString());
                        res = mSurvey.SubjectAnswerContainsChoiceID(inQuesIdx, parsedValue - 1, iterid);
                    }
                    else if (isStringArray)
                    {
                        foreach (string item in (string[])inOValue)
                        {
                            int parsedValue = this.GetAnswerChoiceIdx(inQuesIdx + 1, item);

                            res = mSurvey.SubjectAnswerContainsChoiceID(inQuesIdx, parsedValue - 1, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    break;
                // Same argument handling as the choice types above, but it tests the answer's
                // lists of ids for each topic.
                case eULQuestionType.eqtMultiTopicsSelect:
                    if (isInt)
                    {
                        res = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, (int)(value - (DVar)1), iterid);
                    }
                    else if (isIntArray)
                    {
                        foreach (int item in (int[])inOValue)
                        {
                            res = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, item - 1, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    else if (isDecimalArray)
                    {
                        foreach (decimal item in (decimal[])inOValue)
                        {
                            res = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, (int)item - 1, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    else if (isString)
                    {
                        int parsedValue = this.GetAnswerChoiceIdx(inQuesIdx + 1, inOValue.ToString());
                        res = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, parsedValue - 1, iterid);
                    }
                    else if (isStringArray)
                    {
                        foreach (string item in (string[])inOValue)
                        {
                            int parsedValue = this.GetAnswerChoiceIdx(inQuesIdx + 1, item);

                            res = mSurvey.SubjectAnswerContainsChoiceMultiIDs(inQuesIdx, parsedValue - 1, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    break;
                // These types are matched by the stored numeric value as given, with no -1 offset;
                // decimals are truncated by the int cast.
                case eULQuestionType.eqtScale:
                case eULQuestionType.eqtMatrix:
                case eULQuestionType.eqtCounters:
                case eULQuestionType.eqtStopper:
                case eULQuestionType.eqtMassiveMultiSelect:
                    if (isInt)
                    {
                        res = mSurvey.SubjectAnswerContainsChoiceNumeric(inQuesIdx, (int)value, iterid);
                    }
                    else if (isIntArray)
                    {
                        foreach (int item in (int[])inOValue)
                        {
                            res = mSurvey.SubjectAnswerContainsChoiceNumeric(inQuesIdx, item, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    else if (isDecimalArray)
                    {
                        foreach (decimal item in (decimal[])inOValue)
                        {
                            res = mSurvey.SubjectAnswerContainsChoiceNumeric(inQuesIdx, (int)item, iterid);

                            if (!res)
                            {
                                break;
                            }
                        }
                    }
                    break;
                // Any other question type is never reported as containing a value.
                default:
                    res = false;
                    break;
            }
            return res;
        }
        /// <summary>
        /// Also true when the question is unanswered, because Contains gives false in that case.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotContains(int inQuesIdx, object inValue)
        {
            return !this.Contains(inQuesIdx, inValue);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotContainsIter(int inQuesIdx, object inValue, int inIter)
        {
            return !this.ContainsIter(inQuesIdx, inValue, inIter);
        }
        #endregion
        #region Equals
        /// <summary>
        /// Compares the current iteration's answer of a 1-based question with inValue through
        /// InnerEquals.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool Equals(int inQuesIdx, object inValue)
        {
            return this.InnerEquals(inQuesIdx, inValue, null, null, false);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool EqualsIter(int inQuesIdx, object inValue, int inIter)
        {
            return this.InnerEquals(inQuesIdx, inValue, inIter, null, false);
        }

        /// <summary>
        /// For an other-specify entry that is not the key, Value holds a numeric answer id, which
        /// is mapped to its answer code before comparing; int.Parse throws if it is not numeric.
        /// Every other entry compares Value directly as an ordinal string.
        /// </summary>
        private bool CompareListSourceAnswer(int inQuesIdx, ListSourceAnswer inValueDisplay, string inOtherValue) {
            bool res = false;

            if (inValueDisplay.IsOtherSpecify && !inValueDisplay.IsOtherSpecifyKey) {
                res = (mSurvey.GetAnswerCodeByID(inQuesIdx, int.Parse(inValueDisplay.Value)) == inOtherValue);
            } else {
                res = (inValueDisplay.Value == inOtherValue);
        }

            return res;
        }
        #endregion
        #endregion
    }
}
