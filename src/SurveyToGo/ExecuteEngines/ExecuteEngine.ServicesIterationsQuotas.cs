/*
 * Serves calls from survey scripts and user logic on the running execute engine: it validates
 * other-specify values, tracks the last shown page, orders chapter iterations, reads and writes
 * GPS answers, looks up quotas and reads question label and instruction text. Chapter iteration
 * order is built from the chapter's direct iterations, optionally shuffled, then offered to user
 * logic through GetUserIterationOrder, and is stored in mInfo per chapter so later calls reuse it.
 * GPS answers are packed into seven-slot decimal arrays by CreateValsFromCoordinates and turned
 * back into coordinates by the overridable GetCoordinates. Every quota call resolves its name
 * through FindQuotaByName. The last-shown-page fields are static, so all engine instances share
 * them.
 */
namespace SurveyToGo.ExecuteEngines
{
    using Lorbenix.GenericLib;
    using SurveyToGo.Logic;
    using SurveyToGo.ServerClientEnums;
    using SurveyToGo.UserLogic.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Collections.Generic.Net20;
    using System.Globalization;
    using System.Text;
    using System.Xml;

    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
    {
        /// <summary>
        /// A virtual no-op. The base engine does no file I/O; an engine that has file access
        /// overrides this and the other file members.
        /// </summary>
        public virtual void AppendFileText(string inFileName, string inText)
        {
        }

        /// <summary>
        /// Public entry point that delegates to the overridable ReloadSurveyQuotas. The base
        /// returns false, so without an override nothing is reloaded.
        /// </summary>
        public bool ReloadQuotas()
        {
            return this.ReloadSurveyQuotas();
        }

        protected virtual bool ReloadSurveyQuotas()
        {
            return false;
        }

        /// <summary>
        /// Resolves the child survey by ID and reports its button text to user logic. If the lookup
        /// yields null, or mUserLogic is null, the dereference throws and the empty catch swallows
        /// it, so the caller never sees a failure.
        /// </summary>
        public virtual void ChildCanceled(Guid inChildID, SurveyToGo.UserLogic.Interfaces.IVariables inOutputParams)
        {
            try
            {
                ChildSurvey childSurveyByID = this.GetChildSurveyByID(inChildID);
                this.mUserLogic.OnChildCanceled(childSurveyByID.ButtonText, inOutputParams);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as ChildCanceled, but it also passes the child's subject ID and completion
        /// flag. Any exception from the lookup or the callback is swallowed.
        /// </summary>
        public virtual void ChildEnded(Guid inChildID, int inSubjectID, bool inIsCompleted, SurveyToGo.UserLogic.Interfaces.IVariables inOutputParams)
        {
            try
            {
                ChildSurvey childSurveyByID = this.GetChildSurveyByID(inChildID);
                this.mUserLogic.OnChildEnded(childSurveyByID.ButtonText, inSubjectID, inIsCompleted, inOutputParams);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only when a subject is current. Besides clearing the stored location, it turns off
        /// automatic GPS updates and clears both GPS-related quality-control flags, because they
        /// judged a location that no longer exists.
        /// </summary>
        public void ClearSubjectGPSLocation()
        {
            if (this.mCurrSubject != null)
            {
                this.mCurrSubject.ClearSubjectGPSLocation();
                this.DisableAutomaticGPSUpdates = true;
                QCUtils.ClearSubjectFlag(eQualityControlFlagNew.ByGPSAccuracy, this);
                QCUtils.ClearSubjectFlag(eQualityControlFlagNew.ByFakeGPS, this);
            }
        }

        /// <summary>
        /// Resets only the before-last fields. The last-shown fields keep their values, so the next
        /// SetLastShownPage copies them into before-last again.
        /// </summary>
        public static void ClearLastShownPage()
        {
            _BEFORE_LAST_DISPLAYED_QUESTION = 0;
            _BEFORE_LAST_ITERATION_VALUE = null;
            _BEFORE_LAST_PAGE_IDX = 0;
        }

        /// <summary>
        /// Checks an other-specify value against the answer's execution settings and returns true
        /// only when outError ends as None. An empty value with null allowed skips all checks. When
        /// a range, precision or scale is configured, a number or the text length is compared.
        /// Otherwise only emptiness and parseability are checked.
        /// </summary>
        public static bool ValidateChoice(ExecuteQuestion inQuestion, IAnswer inAnswer, string inOtherSpecValue, out eOtherSpecifyError outError)
        {
            IAnswerExecutionProvider executionProvider = inAnswer.ExecutionProvider;
            outError = eOtherSpecifyError.None;
            eOtherSpecifyType otherSpecifyType = eOtherSpecifyType.NormalTextBox;
            // If the effective type cannot be worked out, the exception is swallowed and the value
            // is validated as a normal text box, so range checks then apply to its length.
            try
            {
                otherSpecifyType = inQuestion.LogicQuestion.EffectiveOtherSpecifyType(inAnswer);
            }
            catch
            {
            }
            // Integer allows surrounding whitespace and a leading sign. Thousands separators are
            // accepted only when the question shows them, and a decimal point only for the Numeric
            // type, so "2.5" fails this culture parse for an Integer answer.
            NumberStyles numberStyles = NumberStyles.Integer;
            if (inQuestion.LogicQuestion.EffectiveShowNumericSeparators)
            {
                numberStyles |= NumberStyles.AllowThousands;
            }
            if (otherSpecifyType == eOtherSpecifyType.Numeric)
            {
                numberStyles |= NumberStyles.AllowDecimalPoint;
            }
            // Example: an empty string with OtherSpecAllowNull true skips every check below and
            // returns true, even when a range is enabled.
            if (!string.IsNullOrEmpty(inOtherSpecValue) || !executionProvider.OtherSpecAllowNull)
            {
                // A precision or scale of -1 counts as unset. This branch therefore runs when any
                // bound is enabled or either numeric limit is set.
                if (executionProvider.OtherSpecRangeMinEnable || executionProvider.OtherSpecRangeMaxEnable || (executionProvider.OtherSpecNumericPrecision != -1) || (executionProvider.OtherSpecNumericScale != -1))
                {
                    decimal value;
                    if ((otherSpecifyType == eOtherSpecifyType.Numeric) || (otherSpecifyType == eOtherSpecifyType.Integer))
                    {
                        // An empty numeric value becomes decimal.MinValue. With both bounds
                        // enabled it then fails as NotInRange, and with only a minimum it fails as
                        // BelowRange. With only a maximum, or only precision or scale, it falls
                        // through to the Empty error.
                        if (string.IsNullOrEmpty(inOtherSpecValue))
                        {
                            value = decimal.MinValue;
                        }
                        else if (!decimal.TryParse(inOtherSpecValue, numberStyles, CultureInfo.CurrentUICulture, out value))
                        {
                            // The culture parse failed, so the culture-invariant XML Schema number
                            // form is tried next.
                            try
                            {
                                value = XmlConvert.ToDecimal(inOtherSpecValue);
                            }
                            catch
                            {
                                // The error kind follows the answer type. Because outError is now
                                // set, the range and precision checks below are skipped and the
                                // value left by the failed parse is never compared.
                                outError = (otherSpecifyType == eOtherSpecifyType.Numeric) ? eOtherSpecifyError.NotNumeric : eOtherSpecifyError.NotInteger;
                            }
                        }
                    }
                    else
                    {
                        // Text types are checked by length. For example, "abc" gives 3, which
                        // fails a 1..2 range as NotInRange. Null gives 0.
                        value = ((inOtherSpecValue != null) ? inOtherSpecValue.Length : 0);
                    }
                    // With both bounds enabled, a single OutOfRange error covers both sides. With
                    // one bound, a side-specific error is returned. A value that did not parse
                    // keeps its parse error.
                    if (outError != eOtherSpecifyError.None)
                    {
                    }
                    else if (executionProvider.OtherSpecRangeMinEnable && executionProvider.OtherSpecRangeMaxEnable)
                    {
                        // Both comparisons are inclusive. With a range of 1..10, 10 passes and 11
                        // fails.
                        if ((executionProvider.OtherSpecRangeMin > value) || (value > executionProvider.OtherSpecRangeMax))
                        {
                            outError = eOtherSpecifyError.NotInRange;
                        }
                    }
                    else if (executionProvider.OtherSpecRangeMinEnable)
                    {
                        if (executionProvider.OtherSpecRangeMin > value)
                        {
                            outError = eOtherSpecifyError.BelowRange;
                        }
                    }
                    else if (executionProvider.OtherSpecRangeMaxEnable && (value > executionProvider.OtherSpecRangeMax))
                    {
                        outError = eOtherSpecifyError.AboveRange;
                    }
                    else if (string.IsNullOrEmpty(inOtherSpecValue))
                    {
                        // Reached only when no bound is enabled, so precision or scale limits
                        // alone still reject an empty value, and they report it as Empty.
                        outError = eOtherSpecifyError.Empty;
                    }
                    bool isPrecisionValid;
                    bool isScaleValid;
                    // Runs only when nothing has failed yet. For text types it also applies to the
                    // length. The isPrecisionValid output from Utils.ValidateDecimal selects which
                    // of the two errors is reported.
                    if ((outError == eOtherSpecifyError.None) && !Utils.ValidateDecimal(value, executionProvider.OtherSpecNumericPrecision, executionProvider.OtherSpecNumericScale, out isPrecisionValid, out isScaleValid))
                    {
                        if (isPrecisionValid)
                        {
                            outError = eOtherSpecifyError.Precision;
                        }
                        else
                        {
                            outError = eOtherSpecifyError.Scale;
                        }
                    }
                }
                else if (string.IsNullOrEmpty(inOtherSpecValue) && !executionProvider.OtherSpecAllowNull)
                {
                    outError = eOtherSpecifyError.Empty;
                }
                else if (!string.IsNullOrEmpty(inOtherSpecValue))
                {
                    // The parsed numbers are thrown away; only whether parsing succeeds matters.
                    // Numeric values use a decimal parse and Integer values an int parse, each
                    // with an XmlConvert fallback. In a culture whose group separator is a comma,
                    // "1,000" passes as Integer only when separators are shown.
                    if ((otherSpecifyType == eOtherSpecifyType.Numeric) || (otherSpecifyType == eOtherSpecifyType.Integer))
                    {
                        if (otherSpecifyType == eOtherSpecifyType.Numeric)
                        {
                            decimal parsedDecimal;
                            if (!decimal.TryParse(inOtherSpecValue, numberStyles, CultureInfo.CurrentUICulture.NumberFormat, out parsedDecimal))
                            {
                                try
                                {
                                    parsedDecimal = XmlConvert.ToDecimal(inOtherSpecValue);
                                }
                                catch
                                {
                                    outError = eOtherSpecifyError.NotNumeric;
                                }
                            }
                        }
                        else
                        {
                            int parsedInteger;
                            if ((otherSpecifyType == eOtherSpecifyType.Integer) && !int.TryParse(inOtherSpecValue, numberStyles, CultureInfo.CurrentUICulture.NumberFormat, out parsedInteger))
                            {
                                try
                                {
                                    parsedInteger = XmlConvert.ToInt32(inOtherSpecValue);
                                }
                                catch
                                {
                                    outError = eOtherSpecifyError.NotInteger;
                                }
                            }
                        }
                    }
                }
            }
            // True for values that passed, and for values that were never checked.
            return (outError == eOtherSpecifyError.None);
        }

        /// <summary>
        /// Builds a diagnostic string from the six static location fields: the before-last and the
        /// last page index, question ID and iteration value.
        /// </summary>
        public static string GetLastShownPage()
        {
            return string.Format("\r\nBefore Last known locations: PageIdx[{0}] QuestionID[{1}] IterationValue[{2}]\r\nLast known locations: PageIdx[{3}] QuestionID[{4}] IterationValue[{5}]\r\n", new object[] { _BEFORE_LAST_PAGE_IDX, _BEFORE_LAST_DISPLAYED_QUESTION, _BEFORE_LAST_ITERATION_VALUE, _LAST_PAGE_IDX, _LAST_DISPLAYED_QUESTION, _LAST_ITERATION_VALUE });
        }

        /// <summary>
        /// Combines the survey-wide do-not-report setting with the question's PII marking. For
        /// example, both set give HideFromReports | PII. Each check tolerates a null survey or
        /// question, and the result is returned as a plain int.
        /// </summary>
        public int GetDefaultAttachmentFlags(Question inQues)
        {
            eResultAttachmentFlags flags = eResultAttachmentFlags.None;
            if ((this.mSurvey != null) && this.mSurvey.ResultAttachmentStartAsDoNotReport)
            {
                flags |= eResultAttachmentFlags.HideFromReports;
            }
            if ((inQues != null) && inQues.ContainsPersonallyIdentifiableInformation)
            {
                flags |= eResultAttachmentFlags.PII;
            }
            return (int) flags;
        }

        /// <summary>
        /// Reads from mSurvey with no check, so a survey must already be loaded.
        /// </summary>
        public int GetDefaultLanguageID()
        {
            return this.mSurvey.SurveyLanguages.GetDefaultLanguage().LangID;
        }

        /// <summary>
        /// Returns the items built by user logic. The result is null when there is no user logic or
        /// when the callback throws, because the exception is swallowed.
        /// </summary>
        public STGListItem[] GetUserSelectionOptions(string inTag, IListSourceItem inItem, UserSelectionOptions ioOptions)
        {
            STGListItem[] sTGListItemArray = null;
            try
            {
                if (this.mUserLogic != null)
                {
                    return this.mUserLogic.CallOnGetUserSelectionItems(inTag, inItem, ioOptions);
                }
            }
            catch (Exception)
            {
            }
            return sTGListItemArray;
        }

        public int GetStartupLanguageID()
        {
            return this.mSurvey.StartWithLangID;
        }

        /// <summary>
        /// Returns a new array with inOffset added to each element, or null for null input. It
        /// converts between zero-based and one-based values, for example {0, 2, 5} with offset 1
        /// gives {1, 3, 6}.
        /// </summary>
        private static int[] OffsetCopyArray(int[] inArray, int inOffset)
        {
            int[] result = inArray != null ? new int[inArray.Length] : null;
            if (result != null)
            {
                int index = 0;
                while (index < result.Length)
                {
                    result[index] = inArray[index] + inOffset;
                    index++;
                }
            }
            return result;
        }

        public virtual void OpenUserSelection(string inTag)
        {
        }

        public virtual void ReadFileBytes(string inFileName)
        {
        }

        public virtual void ReadFileLines(string inFileName)
        {
        }

        public virtual void ReadFileText(string inFileName)
        {
        }

        /// <summary>
        /// When the question lookup returns null, the call does nothing.
        /// </summary>
        public void ResetSortAnswers(int inQuestionIdx)
        {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null)
            {
                questionByIdx.ResetSortAnswers();
            }
        }

        public void ResetSortTopics(int inQuestionIdx)
        {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null)
            {
                questionByIdx.ResetSortTopics();
            }
        }

        /// <summary>
        /// Shifts the last-shown values into the before-last slots, then records the page and its
        /// first question whose type is not eqtNoQuestion. For example, a page of [NoQuestion, Q7,
        /// Q8] records Q7's ID and index. A page with no such question leaves the question fields
        /// unchanged while the page index and iteration value still update. Any exception is
        /// swallowed.
        /// </summary>
        public static void SetLastShownPage(int currPageIdx, ExecutePage currPage, string inIterationValue)
        {
            try
            {
                _BEFORE_LAST_DISPLAYED_QUESTION = _LAST_DISPLAYED_QUESTION;
                _BEFORE_LAST_ITERATION_VALUE = _LAST_ITERATION_VALUE;
                _BEFORE_LAST_PAGE_IDX = _LAST_PAGE_IDX;
                if (((currPage != null) && (currPage.Questions != null)) && (currPage.Questions.Count > 0))
                {
                    for (int i = 0; i < currPage.Questions.Count; i++)
                    {
                        if (currPage.Questions[i].QuestionType != eQuestionType.eqtNoQuestion)
                        {
                            _LAST_DISPLAYED_QUESTION = currPage.Questions[i].ID;
                            _LAST_DISPLAYED_QUESTION_IDX = currPage.Questions[i].mIdx;
                            break;
                        }
                    }
                }
                _LAST_PAGE_IDX = currPageIdx;
                _LAST_ITERATION_VALUE = inIterationValue;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Base stub returning null. Engines that can send email override it.
        /// </summary>
        public virtual string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML)
        {
            return null;
        }

        /// <summary>
        /// Base stub that reports failure by returning false.
        /// </summary>
        public virtual bool SendSMSMessage(string inPhoneNumber, string intTextToSend, bool inIsSilent)
        {
            return false;
        }

        /// <summary>
        /// Stores the text as the question's programmatic instructions. When the lookup returns
        /// null, nothing happens.
        /// </summary>
        public void SetQuestionInstructionsDisplayText(int inQuesIdx, string inText)
        {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null)
            {
                questionByIdx.ProgrammaticInstructionsText = inText;
            }
        }

        /// <summary>
        /// Hands the DVar arguments to the question, which formats its displayed instructions text
        /// with them.
        /// </summary>
        public void SetQuestionInstructionsDisplayTextFormat(int inQuesIdx, params DVar[] inParams)
        {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null)
            {
                questionByIdx.SetDisplayInstructionsTextFormat(inParams);
            }
        }

        /// <summary>
        /// Returns a new default options object on each call; derived engines may supply another
        /// type.
        /// </summary>
        public virtual IWebServiceOptions CreateWSOptions()
        {
            return new WebServiceOptionsImpl();
        }

        public virtual void WriteFileText(string inFileName, string inText)
        {
        }

        public virtual void WriteFileText(string inFileName, string inText, bool inAttachToInterview)
        {
        }

        /// <summary>
        /// The web service calls are all base stubs: the async forms return a null string and the
        /// sync forms a null result.
        /// </summary>
        public virtual string WebServicePost(string inUrl, string inData, IWebServiceOptions inOptions, Action<IWebServiceResult> inAction)
        {
            return null;
        }

        public virtual IWebServiceResult WebServicePostSync(string inUrl, string inData, IWebServiceOptions inOptions)
        {
            return null;
        }

        public virtual string WebServiceGet(string inUrl, IWebServiceOptions inOptions, Action<IWebServiceResult> inAction)
        {
            return null;
        }

        public virtual IWebServiceResult WebServiceGetSync(string inUrl, IWebServiceOptions inOptions)
        {
            return null;
        }

        /// <summary>
        /// The base engine has no interview URL and returns an empty string.
        /// </summary>
        public virtual string CAWIInterviewURL
        {
            get
            {
                return "";
            }
        }

        public virtual string AppVersion
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the chapter's direct iterations and hidden iterations, shuffles them with this.Rand
        /// when the chapter randomizes, and reads the already-entered iterations from mInfo. If
        /// mInfo already holds an order for this chapter, that order replaces the fresh one, so the
        /// order stays stable across calls. The shuffle still draws from Rand in that case.
        /// </summary>
        public int[] GenerateIterations(Chapter logicChapter, out int[] outHiddenIterations, out LinkedHashSet<string> outEnteredIterations)
        {
            int[] arrIterArr = null;


            arrIterArr = logicChapter.GetDirectIterationInfos(out outHiddenIterations);

            if (logicChapter.RandomizeIterations)
            {
                BaseArrayRandomizer<int>.Randomize(arrIterArr, this.Rand);
            }

            outEnteredIterations = mInfo.GetEnteredIterations(logicChapter.ID);

            int[] tempIters = mInfo.GetIterationRandom(logicChapter.ID);
            if (tempIters != null)
            {
                arrIterArr = tempIters;
            }
            else
            {
                // A user-supplied order replaces the current one only when its length matches.
                // GetUserIterationOrder has already checked that it is a permutation.
                int[] userIterOrder = this.GetUserIterationOrder(arrIterArr, logicChapter);
                if ((userIterOrder != null) && (arrIterArr != null) && (userIterOrder.Length == arrIterArr.Length))
                {
                    arrIterArr = userIterOrder;
                }
                // Storing the order here makes every later call for this chapter take the branch
                // that reuses it.
                mInfo.SetIterationRandom(logicChapter.ID, arrIterArr);
            }
            return arrIterArr;
        }

        /// <summary>
        /// Hands user logic a one-based chapter number and one-based iteration values, checks the
        /// order it returns, and converts that order back to the chapter's own values. The result
        /// is null when there is no user order, when the order is rejected, or when an exception
        /// occurs; exceptions are reported through an emulator message.
        /// </summary>
        internal int[] GetUserIterationOrder(int[] inIterationsToRun, Chapter inChapter)
        {
            int[] array = null;
            try
            {
                if (inIterationsToRun != null)
                {
                    int[] oneBasedIterations;
                    // Three codings are handled. Scale-coded IDs are passed through as they are.
                    // Other scale iterations are translated from answer IDs to indices and shifted
                    // by +1. Iterations with no scale are shifted by +1.
                    if (inChapter.IterationScale != null)
                    {
                        if (inChapter.IterationIDIsScaleCoding)
                        {
                            oneBasedIterations = inIterationsToRun;
                        }
                        else
                        {
                            oneBasedIterations = OffsetCopyArray(inChapter.IterationScale.Answers.TranslateAnswerIDsToAnswerIndices(inChapter.IterationScaleID, inIterationsToRun), 1);
                        }
                    }
                    else
                    {
                        oneBasedIterations = OffsetCopyArray(inIterationsToRun, 1);
                    }
                    int[] userOrder = mUserLogic.OnCreateIterationOrder(inChapter.Idx + 1, oneBasedIterations);
                    if (userOrder != null)
                    {
                        this.DoEmulatorMessage(inChapter, string.Format("Original Iteration Order: [{0}] User Iteration order: [{1}]", GetIntArrAsString(oneBasedIterations, true), GetIntArrAsString(userOrder, true)));
                        // Acceptance means the order is exactly a permutation of the offered
                        // values. With {1, 2, 3} offered, {3, 1, 2} is accepted, {3, 3, 1} fails
                        // at the second 3, {3, 1} fails because 2 remains, and {4, 1, 2} fails at
                        // 4.
                        List<int> remaining = new List<int>(oneBasedIterations);
                        bool accepted = true;
                        foreach (int value in userOrder)
                        {
                            if (remaining.Contains(value))
                            {
                                remaining.Remove(value);
                                continue;
                            }
                            accepted = false;
                            break;
                        }
                        if (accepted && (remaining.Count == 0))
                        {
                            if (inChapter.IterationScale != null)
                            {
                                if (inChapter.IterationIDIsScaleCoding)
                                {
                                    array = userOrder;
                                }
                                else
                                {
                                    // Reverses the earlier conversion: it subtracts 1 to get
                                    // indices, then translates the indices back to answer IDs.
                                    array = inChapter.IterationScale.Answers.TranslateAnswerIndicesToAnswerIDs(inChapter.IterationScaleID, OffsetCopyArray(userOrder, -1));
                                }
                            }
                            else
                            {
                                array = OffsetCopyArray(userOrder, -1);
                            }
                        }
                        else
                        {
                            this.DoEmulatorMessage(inChapter, string.Format("User Iteration order is NOT ACCEPTED: [{0}]", GetIntArrAsString(userOrder, true)));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this.DoEmulatorMessage("Error in GetUserIterationOrder: " + exception.ToString());
            }
            return array;
        }

        /// <summary>
        /// Joins the values with ", " or ",". For example, {1, 2, 3} with inSpace gives "1, 2, 3".
        /// Null input gives an empty string.
        /// </summary>
        private static string GetIntArrAsString(int[] inInts, bool inSpace)
        {
            StringBuilder builder = new StringBuilder();
            bool first = true;
            string separator = inSpace ? ", " : ",";
            if (inInts != null)
            {
                foreach (int value in inInts)
                {
                    if (!first)
                    {
                        builder.Append(separator);
                    }
                    else
                    {
                        first = false;
                    }
                    builder.Append(value);
                }
            }
            return builder.ToString();
        }

        public string IntArrayToString(int[] inArray)
        {
            return Utils.IntArrayToString(inArray);
        }


        /// <summary>
        /// Trims the input, strips at most one leading and one trailing comma, then splits and
        /// parses each trimmed item. For example, " ,4, 5,6, " gives {4, 5, 6}, and null or blank
        /// input gives an empty array. Inputs such as "1,,2" or "," fail inside the try and are
        /// rethrown as an Exception that names the input.
        /// </summary>
        public int[] StringToIntArray(string inString)
        {
            int[] result;
            try
            {
                string text = (inString == null) ? string.Empty : inString.Trim();
                if (text.Length > 0)
                {
                    int index = text.StartsWith(",") ? 1 : 0;
                    int end = text.EndsWith(",") ? (text.Length - 1) : text.Length;
                    text = ((index == 0) && (end == text.Length)) ? text : text.Substring(index, end - index);
                    string[] items = text.Split(new char[] { ',' });
                    result = new int[items.Length];
                    for (int i = 0; i < items.Length; i++)
                    {
                        result[i] = int.Parse(items[i].Trim());
                    }
                }
                else
                {
                    result = new int[0];
                }
            }
            catch (Exception)
            {
                throw new Exception(string.Format("StringToIntArray: Input value is not proper. Value[{0}]", inString));
            }
            return result;
        }

        /// <summary>
        /// Never returns null. A missing answer, an empty array or a null first element all give an
        /// empty coordinates object with an empty address.
        /// </summary>
        public ISimpleCoordinates GetGPSAnswer(int inQuesIdx, string iterID)
        {
            ISimpleCoordinates[] allCoords = this.GetGPSAnswers(inQuesIdx, iterID);
            ISimpleCoordinates ret = (allCoords != null && allCoords.Length > 0) ? allCoords[0] : null;
            if (ret == null)
            {
                ret = new SimpleCoordinatesImpl(null, null, string.Empty, false);
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the question is not found or the answer fails ValidateSubjectAnswer. A
        /// multi-location question yields one element per stored decimal array; otherwise there is
        /// a single element. The base GetCoordinates returns null, so the elements stay null unless
        /// an engine overrides it.
        /// </summary>
        public ISimpleCoordinates[] GetGPSAnswers(int inQuesIdx, string iterID)
        {
            ISimpleCoordinates[] allCoords = null;
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIdx, true);
            if (ques != null)
            {
                SubjectAnswer sa = ques.GetSubjectAnswer(iterID, false);
                if (this.ValidateSubjectAnswer(sa, ques.TakeNullIntoAccountOverride))
                {
                    if (ques.LogicQuestion.AllowMultipleGpsLocations)
                    {
                        decimal[][] val = sa.GetChoicesMultiDecimals().UnSortedData;
                        allCoords = new ISimpleCoordinates[val.Length];
                        for (int i = 0; i < val.Length; i++)
                        {
                            allCoords[i] = this.GetCoordinates(ques, sa, val[i]);
                        }
                    }
                    else
                    {
                        decimal[] vals = sa.GetChoicesDec().UnSortedData;
                        allCoords = new ISimpleCoordinates[1];
                        allCoords[0] = this.GetCoordinates(ques, sa, vals);
                    }
                }
            }
            return allCoords;
        }

        public virtual ISimpleCoordinates GetCoordinates(ExecuteQuestion ques, SubjectAnswer sa, decimal[] vals)
        {
            return null;
        }

        /// <summary>
        /// Creates the answer if needed. When no non-null valid coordinates are given, the answer
        /// is reset. Otherwise the coordinates are stored, the answer's additional text is set and
        /// the answer is marked non-null.
        /// </summary>
        public void GPSSetAnswer(int inQuesIdx, string iterID, params ISimpleCoordinates[] inCoords)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIdx, true);
            if (ques != null)
            {
                SubjectAnswer sa = ques.GetSubjectAnswer(iterID, true);
                if (sa != null)
                {
                    bool anyValid = false;
                    if (inCoords != null)
                    {
                        foreach (ISimpleCoordinates coordinates in inCoords)
                        {
                            if ((coordinates != null) && coordinates.IsValid)
                            {
                                anyValid = true;
                                break;
                            }
                        }
                    }
                    if ((inCoords == null) || (inCoords.Length <= 0) || !anyValid)
                    {
                        sa.Reset();
                        DoEmulatorMessage(ques, iterID, "GPSSetAnswer Data = Cleared " + (anyValid ? "" : "No Valid Location"));
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        int firstIdx = 0;
                        // This loop always ends inside the array, because reaching this branch
                        // means at least one element was non-null and valid.
                        while (inCoords[firstIdx] == null)
                        {
                            firstIdx++;
                        }
                        ISimpleCoordinates firstCoords = inCoords[firstIdx];
                        sa.HasCode = false;
                        if (ques.LogicQuestion.AllowMultipleGpsLocations)
                        {
                            List<decimal[]> list = new List<decimal[]>();
                            // Only valid elements are stored, but the log keeps their original
                            // positions. For example, [null, invalid, valid] stores one array and
                            // logs it as Location[2].
                            for (int i = 0; i < inCoords.Length; i++)
                            {
                                if ((inCoords[i] != null) && inCoords[i].IsValid)
                                {
                                    list.Add(CreateValsFromCoordinates(inCoords[i], ques));
                                    sb.AppendFormat("Location[{0}]: Lat[{1}], Long[{2}], Addr[{3}] \r\n", i, inCoords[i].Latitude, inCoords[i].Longitude, inCoords[i].Address);
                                }
                            }
                            sa.ChoicesMultiDec = list.ToArray();
                        }
                        else
                        {
                            // A single-location question stores the first non-null element, even if that
                            // element is invalid while a later one is valid. Its latitude and
                            // longitude are then left unset.
                            decimal[] vals = CreateValsFromCoordinates(firstCoords, ques);

                            sa.ChoicesDec = vals;

                            sb.AppendFormat("Location: Lat[{0}], Long[{1}], Addr[{2}]", firstCoords.Latitude, firstCoords.Longitude, firstCoords.Address);
                        }
                        DoEmulatorMessage(ques, iterID, "GPSSetAnswer Data = " + sb.ToString());
                        // The answer's additional text always comes from the first non-null element's
                        // address, also in the multi-location case.
                        sa.SetAdditionalText(firstCoords.Address, false);

                        ques.SetAnswerNull(false, sa);
                    }
                }
            }
        }

        /// <summary>
        /// Packs one location into a seven-slot array whose positions come from GPSUtils. Latitude
        /// and longitude are set only for a valid location. Speed, altitude, heading and time are
        /// added only for an ICoordinates that was not chosen from a map; NaN values and a
        /// DateTime.MinValue time count as absent. The fake flag is always written as 1 or 0.
        /// </summary>
        private static decimal[] CreateValsFromCoordinates(ISimpleCoordinates inCoords, ExecuteQuestion ques)
        {
            decimal[] vals = new decimal[7];
            decimal? latitude = null;
            decimal? longitude = null;
            decimal? speed = null;
            decimal? heading = null;
            decimal? ellipsoidAltitude = null;
            decimal? utcTime = null;
            if (inCoords.IsValid)
            {
                latitude = (decimal?)inCoords.Latitude;
                longitude = (decimal?)inCoords.Longitude;
            }
            ICoordinates coordinates = inCoords as ICoordinates;
            if (inCoords is ICoordinates && !ques.LogicQuestion.SelectFromMap)
            {
                if (!float.IsNaN(coordinates.Speed))
                {
                    speed = (decimal?)coordinates.Speed;
                }
                if (!float.IsNaN(coordinates.EllipsoidAltitude))
                {
                    ellipsoidAltitude = (decimal?)coordinates.EllipsoidAltitude;
                }
                if (!float.IsNaN(coordinates.Heading))
                {
                    heading = (decimal?)coordinates.Heading;
                }
                if (coordinates.LastUpdate != DateTime.MinValue)
                {
                    // Windows file time: 100-nanosecond intervals since 1601 in UTC, which stores
                    // an exact integer time in a decimal slot.
                    utcTime = coordinates.LastUpdate.ToFileTimeUtc();
                }
            }
            GPSUtils.SetValue(GPSUtils.eValues.Latitude, vals, latitude);
            GPSUtils.SetValue(GPSUtils.eValues.Longitude, vals, longitude);
            GPSUtils.SetValue(GPSUtils.eValues.Bearing, vals, heading);
            GPSUtils.SetValue(GPSUtils.eValues.Speed, vals, speed);
            GPSUtils.SetValue(GPSUtils.eValues.Altitude, vals, ellipsoidAltitude);
            GPSUtils.SetValue(GPSUtils.eValues.DateTime, vals, utcTime);
            GPSUtils.SetValue(GPSUtils.eValues.IsFake, vals, inCoords.IsFake ? 1 : 0);
            return vals;
        }

        /// <summary>
        /// Returns the bucket's target count, or -1 when no quota matches the name.
        /// </summary>
        public int GetQuotaTotal(string inQuotaName)
        {
            int count = -1;
            Bucket bucket = this.FindQuotaByName(inQuotaName);
            if (bucket != null)
            {
                count = bucket.CountTarget;
            }
            return count;
        }

        /// <summary>
        /// Adds the current subject's count for the bucket to the stored count. For example, 9
        /// stored plus 1 for this subject gives 10. A found bucket requires mCurrSubject to be set;
        /// -1 means no quota matches.
        /// </summary>
        public int GetQuotaCurrent(string inQuotaName)
        {
            int count = -1;
            Bucket bucket = this.FindQuotaByName(inQuotaName);
            if (bucket != null)
            {
                count = bucket.CountCurr + this.GetBucketCount(bucket.BucketID, mCurrSubject.ID);
            }
            return count;
        }

        /// <summary>
        /// Returns an empty string when no quota matches. The null second argument is passed to the
        /// survey's translation lookup as is.
        /// </summary>
        public string GetQuotaMessage(string inQuotaName)
        {
            string bucketMessage = string.Empty;
            Bucket bucket = this.FindQuotaByName(inQuotaName);
            if (bucket != null)
            {
                bucketMessage = mSurvey.GetTranslatedBucketMessage(bucket.BucketID, null);
            }
            return bucketMessage;
        }

        /// <summary>
        /// A true entry in mBucketResults counts as one more toward the target. Example: target 10,
        /// stored 8, subject count 1 and a true entry give 10 &lt;= 10, so the quota is filled. An
        /// unknown name or a null mBucketResults gives false.
        /// </summary>
        public bool HasFilledQuota(string inQuotaName)
        {
            bool hasFilled = false;
            Bucket bucket = this.FindQuotaByName(inQuotaName);
            if ((bucket != null) && (mBucketResults != null))
            {
                if (!mBucketResults.TryGetValue(bucket.BucketID, out hasFilled))
                {
                    hasFilled = false;
                }
                hasFilled = bucket.CountTarget <= bucket.CountCurr + this.GetBucketCount(bucket.BucketID, mCurrSubject.ID) + (hasFilled ? 1 : 0);
            }
            return hasFilled;
        }

        /// <summary>
        /// Returns the entry stored in mBucketResults for the bucket. An unknown name, a null map
        /// or a missing entry all give false.
        /// </summary>
        public bool HasCurrentSetQuota(string inQuotaName)
        {
            bool hasFilled = false;
            Bucket bucket = this.FindQuotaByName(inQuotaName);
            if ((bucket != null) && mBucketResults != null && !mBucketResults.TryGetValue(bucket.BucketID, out hasFilled))
            {
                hasFilled = false;
            }
            return hasFilled;
        }

        /// <summary>
        /// Tries three lookups in order: an exact match in the name map; a "#&lt;id&gt;" form,
        /// where every '#' is removed and the rest parsed, so "#12" finds bucket 12 by ID; and a
        /// case-insensitive scan of the survey's bucket names, resolved through
        /// GetBucketTargetZero. Returns null when nothing matches.
        /// </summary>
        private Bucket FindQuotaByName(string inName)
        {
            Bucket bucket = null;
            if (!mBucketNametoBucket.TryGetValue(inName, out bucket))
            {
                bool found = false;
                if ((inName != null) && (inName.StartsWith("#")))
                {
                    try
                    {
                        int bucketId;
                        if (int.TryParse(inName.Replace("#", ""), out bucketId))
                        {
                            found = mBucketIDtoBucket.TryGetValue(bucketId, out bucket);
                        }
                    }
                    catch
                    {
                    }
                }
                if (!found)
                {
                    foreach (BucketName qn in mSurvey.BucketNames)
                    {
                        if (string.Compare(qn.Name, inName, true) == 0)
                        {
                            bucket = this.GetBucketTargetZero(qn);
                            break;
                        }
                    }
                }
            }
            return bucket;
        }

        /// <summary>
        /// Created on first use and then reused for the life of this engine.
        /// </summary>
        public IExtendScreenMgr GetExtendScreenMgr()
        {
            if (this.mExtendScreenMgr == null)
            {
                this.mExtendScreenMgr = new ExtendScreenMgrImpl(this);
            }
            return this.mExtendScreenMgr;
        }

        /// <summary>
        /// Base stub: no external quota manager exists for another survey ID, so it returns null.
        /// </summary>
        public virtual IExternalQuotaMgr GetQuotaMgr(Guid inSurveyID)
        {
            return null;
        }

        /// <summary>
        /// Created lazily, like the extend-screen manager, so every caller on this engine shares
        /// one instance.
        /// </summary>
        public IQuotaMgr GetQuotaMgr()
        {
            if (this.mQuotaMgr == null)
            {
                this.mQuotaMgr = new QuotaMgrImpl(this);
            }
            return this.mQuotaMgr;
        }

        /// <summary>
        /// Builds one entry per bucket name, in the survey's order, holding its bucket ID and name.
        /// </summary>
        internal QuotaInfoImpl[] GetQutoaInfos()
        {
            List<QuotaInfoImpl> list = new List<QuotaInfoImpl>();
            foreach (BucketName qname in this.mSurvey.BucketNames)
            {
                list.Add(new QuotaInfoImpl(qname.BucketID, qname.Name));
            }
            return list.ToArray();
        }

        public virtual string GetSDCard()
        {
            return string.Empty;
        }

        public virtual string GetRootDir()
        {
            return string.Empty;
        }

        /// <summary>
        /// Ignores the address and returns a default coordinates object.
        /// </summary>
        public ISimpleCoordinates LocateAddress(string inAddress)
        {
            return new SimpleCoordinatesImpl();
        }

        /// <summary>
        /// Without a language, the text is read in the current language. With a language, the
        /// survey's shared current language is switched, the text read, and the previous language
        /// restored, so later calls still use the original language.
        /// </summary>
        public string GetQuestionExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel, int? inLanguageID = null)
        {
            string text = string.Empty;
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                if (!inLanguageID.HasValue)
                {
                    text = question.GetOriginalExtraLabelText(QuestionExtraLabels.ConvertToQuestionLabel(inExtraLabel));
                }
                else
                {
                    int currLangID = mSurvey.CurrentLanguageID;
                    mSurvey.SetCurrentLanguageByID(inLanguageID.Value);
                    text = question.GetOriginalExtraLabelText(QuestionExtraLabels.ConvertToQuestionLabel(inExtraLabel));
                    mSurvey.SetCurrentLanguageByID(currLangID);
                }
            }
            return text;
        }

        /// <summary>
        /// Returns the displayed label text in the current language, or an empty string when the
        /// question lookup returns null.
        /// </summary>
        public string GetQuestionExtraLabelDisplayText(int inQuesIdx, eExtraLabel inExtraLabel)
        {
            string text = string.Empty;
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                text = question.GetDisplayExtraLabelText(QuestionExtraLabels.ConvertToQuestionLabel(inExtraLabel));
            }
            return text;
        }

        /// <summary>
        /// Without a language, the execute question's original instructions are returned. With a
        /// language, the logic question's translated text is read while the survey's language is
        /// temporarily switched, then the previous language is restored.
        /// </summary>
        public string GetQuestionInstructionsText(int inQuesIdx, int? inLanguageID = null)
        {
            string instructionsText = string.Empty;
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                if (!inLanguageID.HasValue)
                {
                    instructionsText = question.OriginalInstructionsText;
                }
                else
                {
                    int currLangID = mSurvey.CurrentLanguageID;
                    mSurvey.SetCurrentLanguageByID(inLanguageID.Value);
                    instructionsText = question.LogicQuestion.TranslatedInstructionText;
                    mSurvey.SetCurrentLanguageByID(currLangID);
                }
            }
            return instructionsText;
        }

        /// <summary>
        /// Returns the instructions as currently displayed, which can include programmatic text set
        /// by SetQuestionInstructionsDisplayText.
        /// </summary>
        public string GetQuestionInstructionsDisplayText(int inQuesIdx)
        {
            string displayInstructionsText = string.Empty;
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                displayInstructionsText = question.DisplayInstructionsText;
            }
            return displayInstructionsText;
        }

        /// <summary>
        /// Lists every possible iteration value of the question's chapter, or returns null when the
        /// question lookup returns null.
        /// </summary>
        public string[] GetAllPossibleIterations(int inQuesIdx)
        {
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                return ChapterIterationValueBase.GenerateAllPossibleIterations(question.LogicQuestion.Chapter, true, true).ToArray();
            }
            return null;
        }
    }
}
