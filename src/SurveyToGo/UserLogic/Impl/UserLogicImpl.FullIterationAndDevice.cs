/*
 * Exposes survey-script operations on the partial UserLogicImpl class, nearly all by forwarding to
 * the shared mSurvey object. These cover question instruction and extra-label text,
 * parent-iteration lookups, answer queries against an explicit iteration string, and web service,
 * SMS, email and file calls. They also cover version checks, answer ordering and topic-on-image
 * positions. Scripts pass 1-based question and topic indices, and each wrapper either decrements
 * them to the 0-based form mSurvey takes or hands them unchanged to a shared Inner helper. The
 * *Iter wrappers put null in the numeric iteration slot and pass the full iteration string on,
 * while the empty virtual On... methods are override points whose base versions do nothing.
 */
using System;
using System.IO;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl : IUserLogic,IUserLogicCallbacks,IUserAccessiable,IExecutionMgr,ILanguageMgr,IChildMgr
    {
        #region IUserAccessiable implementation
        /// <summary>
        /// Ignores every argument and returns an empty string, so no capture happens and callers
        /// get no attachment name back.
        /// </summary>
        public string StartFrontFacingCameraAttachment(string inAttachmentNameToCapture, string inVideoAttachment, bool inShowControls, long inVideoAttachmentLength)
        {
            //empty implementation.
            return string.Empty;
        }
        /// <summary>
        /// Like the attachment variant, returns an empty string whatever path, control flag or
        /// length is given.
        /// </summary>
        public string StartFrontFacingCameraLocalPath(string inAttachmentNameToCapture, string inVideoAttachmentPath, bool inShowControls, long inVideoAttachmentLength)
        {
            //empty implementation.
            return string.Empty;
        }
        /// <summary>
        /// Returns null for any position, text and colors, so a script that uses the marker without
        /// a null check will fail at that use.
        /// </summary>
        public IMapMarker CreateMapMarker(ISimpleCoordinates inPosition, string inText, int inBackgroundColor, int inTextColor)
        {
            //interface is not supported in clientside.
            return null;
        }
        /// <summary>
        /// Text-only overload; it also returns null.
        /// </summary>
        public IMapMarker CreateMapMarker(ISimpleCoordinates inPosition, string inText)
        {
            //interface is not supported in clientside.
            return null;
        }
        public void ShowInterviewSummary()
        {
            // Forwards directly with no index conversion, since no question is referenced.
            mSurvey.ShowInterviewSummary();
        }

        /// <summary>
        /// Formats a question's displayed instructions with the given values. Any exception from
        /// mSurvey, such as one from an out-of-range index, is swallowed, so a failing call returns
        /// silently and the script is not told.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void SetInstructionsTextFormat(int inQuesIdx, params DVar[] inValues)
        {
            try
            {
                // Script indices are 1-based, so question 3 in a script becomes index 2 here.
                inQuesIdx--;
                mSurvey.SetQuestionInstructionsDisplayTextFormat(inQuesIdx, inValues);
            }
            catch { }
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void SetInstructionsText(int inQuesIdx, string inText)
        {
            try
            {
                inQuesIdx--;
                mSurvey.SetQuestionInstructionsDisplayText(inQuesIdx, inText);
            }
            catch { }
        }
        /// <summary>
        /// Returns the displayed instructions. If mSurvey throws, the preset empty string is
        /// returned, so a caller cannot tell an error from blank instructions.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string GetInstructionsText(int inQuesIdx)
        {
            string ret = string.Empty;
            try
            {
                inQuesIdx--;
                ret = mSurvey.GetQuestionInstructionsDisplayText(inQuesIdx);
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Reads the authored instruction text rather than the display text, passing null as the
        /// language argument instead of a language ID.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string GetInstructionsOriginalText(int inQuesIdx)
        {
            string ret = string.Empty;
            try
            {
                inQuesIdx--;
                ret = mSurvey.GetQuestionInstructionsText(inQuesIdx, null);
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Same lookup as the overload above, but with an explicit language ID where that one
        /// passes null; failures also yield an empty string.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string GetInstructionsOriginalText(int inQuesIdx, int inLanguageID)
        {
            string ret = string.Empty;
            try
            {
                inQuesIdx--;
                ret = mSurvey.GetQuestionInstructionsText(inQuesIdx, inLanguageID);
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Extra-label counterpart of SetInstructionsTextFormat: the eExtraLabel value picks which
        /// label of the question is formatted, and errors are swallowed the same way.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void SetExtraLabelTextFormat(int inQuesIdx, eExtraLabel inExtraLabel, params DVar[] inValues)
        {
            try
            {
                inQuesIdx--;
                mSurvey.SetQuestionExtraLabelDisplayTextFormat(inQuesIdx, inExtraLabel, inValues);
            }
            catch { }
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void SetExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel, string inText)
        {
            try
            {
                inQuesIdx--;
                mSurvey.SetQuestionExtraLabelDisplayText(inQuesIdx, inExtraLabel, inText);
            }
            catch { }
        }
        /// <summary>
        /// Returns the label's display text, or the empty string when mSurvey throws.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string GetExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel)
        {
            string ret = string.Empty;
            try
            {
                inQuesIdx--;
                ret = mSurvey.GetQuestionExtraLabelDisplayText(inQuesIdx, inExtraLabel);
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Authored label text with null in the language slot; errors give an empty string.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string GetExtraLabelOriginalText(int inQuesIdx, eExtraLabel inExtraLabel)
        {
            string ret = string.Empty;
            try
            {
                inQuesIdx--;
                ret = mSurvey.GetQuestionExtraLabelText(inQuesIdx, inExtraLabel, null);
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Same as the overload above, with the given language ID in place of null.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string GetExtraLabelOriginalText(int inQuesIdx, eExtraLabel inExtraLabel, int inLanguageID)
        {
            string ret = string.Empty;
            try
            {
                inQuesIdx--;
                ret = mSurvey.GetQuestionExtraLabelText(inQuesIdx, inExtraLabel, inLanguageID);
            }
            catch { }
            return ret;
        }
        #endregion

        #region IChildMgr
        /// <summary>
        /// Reads CurrChapter once into a local so the null check and the ID read use the same
        /// object. With no current chapter it returns -1, which the parent-iteration methods below
        /// pass to mSurvey unchanged.
        /// </summary>
        private int getCurrChapterID()
        {
            IChapterInfo chapter = CurrChapter;
            return chapter != null ? chapter.ID : -1;
        }
        /// <summary>
        /// Forwards the whole array. A params call with no arguments passes an empty array, not
        /// null.
        /// </summary>
        public string CreateMultiIterationsString(params int[] inIterations)
        {
            return mSurvey.CreateMultiIterationsString(inIterations);
        }

        /// <summary>
        /// The parent lookups are made relative to the current chapter, and inParentLevel is passed
        /// as given, with no 1-based conversion.
        /// </summary>
        public string GetParentIterationName(int inParentLevel)
        {
            return mSurvey.GetParentIterationName(getCurrChapterID(), inParentLevel);
        }

        public int GetParentIterationIndex(int inParentLevel)
        {
            // Uses mSurvey's User variant of the index lookup, unlike the name and path lookups
            // beside it.
            return mSurvey.GetParentIterationIndexUser(getCurrChapterID(), inParentLevel);
        }

        public string GetParentIterationIndexPath(int inParentLevel)
        {
            return mSurvey.GetParentIterationIndexPath(getCurrChapterID(), inParentLevel);
        }
        #endregion

        #region ILanguageMgr
        /// <summary>
        /// Checks a rating answer in the iteration given by inFullIteration. Null fills the numeric
        /// iteration slot of the helper, and the topic index is passed on unconverted.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, string inFullIteration)
        {
            return InnerContainsSpecificRate(inQuesIdx, inValue, inTopicIdx, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, string inFullIteration)
        {
            // Simple negation of ContainsSpecificRateIter, so any false from the positive check,
            // for whatever reason, becomes true here.
            return !ContainsSpecificRateIter(inQuesIdx, inValue, inTopicIdx, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsChoiceIter(int inQuesIdx, int inTopicIndex, object inValue, string inFullIteration)
        {
            // Single-value choice check; the OneOf variant below calls the same helper once per
            // value.
            return InnerContainsChoice(inQuesIdx, inTopicIndex, inValue, null, inFullIteration);
        }
        /// <summary>
        /// Tests each value in order and stops at the first match. With no values the loop never
        /// runs and false is returned. For example, with values (2, 5, 7) where only 5 matches, it
        /// checks 2, then 5, and never checks 7.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsChoiceIterOneOf(int inQuesIdx, int inTopicIndex, string inFullIteration, params object[] inValues)
        {
            bool contains = false;
            foreach (object value in inValues)
            {
                // Assigned on every pass, so after the loop contains holds the result of the last
                // value checked, which is true exactly when the loop broke early.
                contains = InnerContainsChoice(inQuesIdx, inTopicIndex, value, null, inFullIteration);
                if (contains)
                {
                    break;
                }
            }
            return contains;
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsIter(int inQuesIdx, object inValue, string inFullIteration)
        {
            // Whole-question check in the given iteration; the trailing false is passed to the
            // shared helper on every Iter call.
            return InnerContains(inQuesIdx, inValue, null, inFullIteration, false);
        }
        /// <summary>
        /// Uses the same short-circuit pattern as ContainsChoiceIterOneOf, but over whole-question
        /// answers, passing the same false flag on each check.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool ContainsIterOneOf(int inQuesIdx, string inFullIteration, params object[] inValues)
        {
            bool contains = false;
            foreach (object value in inValues)
            {
                contains = InnerContains(inQuesIdx, value, null, inFullIteration, false);
                if (contains)
                {
                    break;
                }
            }
            return contains;
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotContainsIter(int inQuesIdx, object inValue, string inFullIteration)
        {
            // Negation of ContainsIter; any false from the positive check becomes true.
            return !ContainsIter(inQuesIdx, inValue,inFullIteration);
        }

        /// <summary>
        /// Forwards inNullDoesNotCount to InnerAnswered. The two-argument overload passes null
        /// there, not false.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AnsweredIter(int inQuesIdx, string inFullIterationation, bool inNullDoesNotCount)
        {
            return InnerAnswered(inQuesIdx, null, inFullIterationation, inNullDoesNotCount);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AnsweredIter(int inQuesIdx, string inFullIterationation)
        {
            return InnerAnswered(inQuesIdx, null, inFullIterationation, null);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotAnsweredIter(int inQuesIdx, string inFullIterationation)
        {
            // Negates the two-argument AnsweredIter, so it uses the null flag rather than an
            // explicit false.
            return !AnsweredIter(inQuesIdx, inFullIterationation);
        }
        /// <summary>
        /// Passes null for both the iteration index and the additional data.
        /// SetAnswerWithAdditionalIter differs only by supplying inData.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerIter(int inQuesIdx, string inFullIteration, params DVar[] inValues)
        {
            return SetAnswerInner(inQuesIdx, null, inFullIteration, null, inValues);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerWithAdditionalIter(int inQuesIdx, string inFullIteration, string inData, params DVar[] inValues)
        {
            return SetAnswerInner(inQuesIdx, null, inFullIteration, inData, inValues);
        }
        /// <summary>
        /// inTopic is passed to the helper as given, still 1-based, along with null for the
        /// iteration index and the additional data.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerChoiceIter(int inQuesIdx, int inTopic, string inFullIteration, params DVar[] inValues)
        {
            return SetAnswerChoiceInner(inQuesIdx, inTopic, null, inFullIteration, null, inValues);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int NumOfSelectedChoicesIter(int inQuesIdx, string inFullIteration)
        {
            // Counts selections in the given iteration; the Choice variant below adds a topic
            // index.
            return InnerNumOfSelectedChoices(inQuesIdx, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int NumOfSelectedChoicesChoiceIter(int inQuesIdx, int inTopic, string inFullIteration)
        {
            return InnerNumOfSelectedChoicesChoice(inQuesIdx, inTopic, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerChoiceIter(int inQuesIdx, int inChoiceIdx, string inFullIteration)
        {
            // AnswerChoiceIter and AnswerChoiceSelectionIter differ only by the topic index the
            // second one forwards.
            return InnerAnswerChoice(inQuesIdx, inChoiceIdx, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerChoiceSelectionIter(int inQuesIdx, int inTopicIdx, int inChoiceIdx, string inFullIteration)
        {
            return InnerAnswerChoiceSelection(inQuesIdx, inTopicIdx, inChoiceIdx, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerTextIter(int inQuesIdx, string inFullIteration, bool inUseOtherSpecText)
        {
            // Forwards inUseOtherSpecText; the two-argument overload below passes false.
            return InnerSelectedAnswerText(inQuesIdx, null, inFullIteration, inUseOtherSpecText);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerTextIter(int inQuesIdx, string inFullIteration)
        {
            return InnerSelectedAnswerText(inQuesIdx, null, inFullIteration, false);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, string inFullIteration)
        {
            return InnerSelectedAnswerChoiceTextIter(inQuesIdx, inChoiceIdx, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AdditionalTextIter(int inQuesIdx, string inFullIteration)
        {
            // Text form of AdditionalValueIter: the same helper call, with the resulting DVar
            // converted by ToString.
            return InnerAdditionalValue(inQuesIdx, null, null, inFullIteration).ToString();
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AdditionalValueIter(int inQuesIdx, string inFullIteration)
        {
            return InnerAdditionalValue(inQuesIdx, null, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerIter(int inQuesIdx, string inFullIteration)
        {
            return InnerAnswer(inQuesIdx, null, inFullIteration);
        }
        /// <summary>
        /// The overloads of GetAnswersIter differ only in what they forward. This one passes null
        /// for the size limit and false for randomizing, the next passes inRandom, and the last
        /// also passes inMaxSize.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersIter(int inQuesIdx, string inFullIteration)
        {
            return DoGetAnswers(inQuesIdx, null, false, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersIter(int inQuesIdx, string inFullIteration, bool inRandom)
        {
            return DoGetAnswers(inQuesIdx, null, inRandom, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersIter(int inQuesIdx, string inFullIteration, int inMaxSize, bool inRandom)
        {
            return DoGetAnswers(inQuesIdx, inMaxSize, inRandom, null, inFullIteration);
        }
        /// <summary>
        /// Topic-level version of the GetAnswersIter overloads, with the same pattern of null size
        /// limit and false randomizing where a value is omitted.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inFullIteration)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, null, false, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inFullIteration, bool inRandom)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, null, inRandom, null, inFullIteration);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inFullIteration, int inMaxSize, bool inRandom)
        {
            return DoGetAnswersChoices(inQuesIdx, inTopicIdx, inMaxSize, inRandom, null, inFullIteration);
        }
        /// <summary>
        /// Unlike the methods around it, this one is marked only for Question references and not
        /// for QuestionExpression; the trailing false is forwarded as in ContainsIter.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public bool EqualsIter(int inQuesIdx, object inValue, string inFullIteration)
        {
            return InnerEquals(inQuesIdx, inValue, null, inFullIteration, false);
        }
        #endregion

        #region IUserLogic implementation

        public int DeviceID
        {
            // Converts the result of GetInfo with ToInt. SurveyVersion below reads a different
            // eInfoType key the same way.
            get { return mSurvey.GetInfo(eInfoType.DeviceID).ToInt(); }
        }

        public IWebServiceOptions CreateWSOptions()
        {
            return mSurvey.CreateWSOptions();
        }

        /// <summary>
        /// The overloads add options and then a callback. The string-returning overloads pass null
        /// as the callback.
        /// </summary>
        public string WebServiceGet(string inUrl)
        {
            return mSurvey.WebServiceGet(inUrl, null, null);
        }

        public string WebServiceGet(string inUrl, IWebServiceOptions inOptions)
        {
            return mSurvey.WebServiceGet(inUrl, inOptions, null);
        }

        /// <summary>
        /// inAction is typed object and converted with the as operator, so anything other than an
        /// Action&lt;IWebServiceResult&gt;, including a delegate of another type, reaches mSurvey
        /// as null rather than throwing.
        /// </summary>
        public void WebServiceGet(string inUrl, IWebServiceOptions inOptions, object inAction)
        {
            mSurvey.WebServiceGet(inUrl, inOptions, inAction as Action<IWebServiceResult>);
        }

        /// <summary>
        /// Sync variant: returns an IWebServiceResult rather than a string and takes no callback.
        /// </summary>
        public IWebServiceResult WebServiceGetSync(string inUrl, IWebServiceOptions inOptions)
        {
            return mSurvey.WebServiceGetSync(inUrl, inOptions);
        }

        public string WebServicePost(string inUrl, string inData)
        {
            return mSurvey.WebServicePost(inUrl, inData, null, null);
        }

        public string WebServicePost(string inUrl, string inData, IWebServiceOptions inOptions)
        {
            return mSurvey.WebServicePost(inUrl, inData, inOptions, null);
        }
        /// <summary>
        /// Callback form of the POST; it converts inAction the same way as the callback form of
        /// WebServiceGet.
        /// </summary>
        public void WebServicePost(string inUrl, string inData, IWebServiceOptions inOptions, object inAction)
        {
            mSurvey.WebServicePost(inUrl, inData, inOptions, inAction as Action<IWebServiceResult>);
        }
        public IWebServiceResult WebServicePostSync(string inUrl, string inData, IWebServiceOptions inOptions)
        {
            return mSurvey.WebServicePostSync(inUrl, inData, inOptions);
        }

        /// <summary>
        /// Override point; the base version ignores every argument.
        /// </summary>
        public virtual void OnWebServiceResult(string inTicket, string inOriginalUrl, string inResult, bool inIsError, int inHttpStatusCode, string inContentType)
        {

        }

        /// <summary>
        /// Forwards with the silent flag set to false; SendSMSMessageSilent differs only by passing
        /// true.
        /// </summary>
        public virtual bool SendSMSMessage(string inPhoneNumber, string intTextToSend)
        {
            return mSurvey.SendSMSMessage(inPhoneNumber, intTextToSend, false);
        }

        public virtual bool SendSMSMessageSilent(string inPhoneNumber, string intTextToSend)
        {
            return mSurvey.SendSMSMessage(inPhoneNumber, intTextToSend, true);
        }

        /// <summary>
        /// Fills in false for inIsMessageHTML, so the message is marked as non-HTML unless the
        /// eight-argument overload is used.
        /// </summary>
        public string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage)
        {
            return SendEmail(inProviderName, inSubject, inFrom, inTo, inCC, inBCC, inMessage, false);
        }


        public string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML)
        {
            return mSurvey.SendEmail(inProviderName, inSubject, inFrom, inTo, inCC, inBCC, inMessage, inIsMessageHTML);
        }

        /// <summary>
        /// Override point for the email outcome; the base version does nothing.
        /// </summary>
        public virtual void OnSendEmailResult(string inTicket, bool inResult, string inError)
        {

        }

        // custom written events of sending an SMS check result
        public virtual void OnSMSMessageResult(bool inSuccess, string inPhoneNumber, string inError)
        {

        }

        // custom written events for signal strength
		public virtual bool OnSignalStrengthChanged(OnSignalStrengthChangedParams inParams)
		{
			// The base implementation ignores the parameters and returns false.
			return false;
		}
        
        /// <summary>
        /// The two-argument form calls mSurvey's own two-argument overload rather than supplying a
        /// default attachment flag here.
        /// </summary>
        public void WriteFileText(string inFileName, string inText)
        {
            mSurvey.WriteFileText(inFileName, inText);
        }

        public void WriteFileText(string inFileName, string inText, bool inAttachToInterview)
        {
            mSurvey.WriteFileText(inFileName, inText, inAttachToInterview);
        }

        public void AppendFileText(string inFileName, string inText)
        {
            mSurvey.AppendFileText(inFileName, inText);
        }
    
        /// <summary>
        /// Returns nothing, so the content is not handed back by this call. The OnRead...Result
        /// methods below take a file name, a success flag and the content.
        /// </summary>
        public void ReadFileText(string inFileName)
        {
            mSurvey.ReadFileText(inFileName);
        }
        
        public void ReadFileLines(string inFileName)
        {
            mSurvey.ReadFileLines(inFileName);
        }
        
        public void ReadFileBytes(string inFileName)
        {
            mSurvey.ReadFileBytes(inFileName);
        }

        /// <summary>
        /// Reads the size straight from the file system, unlike the other file calls, which go
        /// through mSurvey. A missing file, bad path or access error throws inside the try and
        /// leaves size at -1. A relative inFileName resolves against the process's current
        /// directory.
        /// </summary>
        public int GetFileSize(string inFileName)
        {
            int size = -1;  //-1 == file not found
            try
            {                
                FileInfo info = new FileInfo(inFileName);
                // FileInfo.Length is a long, and the cast to int keeps sizes exact only up to
                // int.MaxValue, about 2 GB.
                size = (int)info.Length;
            }catch{}

            return size;
        }
        /// <summary>
        /// Convert an array of bytes to base64 string.
        /// </summary>
        /// <param name="inBytes">array of bytes.</param>
        /// <returns>base64 encoded string.</returns>
        public string BytesToBase64(byte[] inBytes)
        {
            // Convert.ToBase64String throws ArgumentNullException for a null array, and nothing
            // here catches it.
            return Convert.ToBase64String(inBytes);
        }
        /// <summary>
        /// Convert a base64 string to a array of bytes.
        /// </summary>
        /// <param name="inBase64">base64 encoded string.</param>
        /// <returns>array of bytes.</returns>
        public byte[] Base64ToBytes(string inBase64)
        {
            // Convert.FromBase64String throws FormatException on input that is not valid base64;
            // the exception propagates to the script.
            return Convert.FromBase64String(inBase64);
        }


        /// <summary>
        /// Override point; the base version ignores the file name and both flags.
        /// </summary>
        public virtual void OnWriteFileTextResult(string inFileName, bool inSuccess, bool inAppended)
        {

        }

        public virtual void OnReadFileTextResult(string inFileName, bool inSuccess, string inFileText)
        {

        }

        public virtual void OnReadFileLinesResult(string inFileName, bool inSuccess, string[] inFileLines)
        {

        }
        
        /// <summary>
        /// Override point for byte reads; despite the parameter name it receives the file's bytes.
        /// </summary>
        public virtual void OnReadFileBytesResult(string inFileName, bool inSuccess, byte[] inFileLines)
        {

        }

        /// <summary>
        /// Parses both strings with System.Version, so the comparison is numeric per component. A
        /// device version of 5.10 compared with 5.9 compares 10 with 9 and returns true, where a
        /// plain string comparison would not. A component missing on one side counts as lower, so
        /// 5.1 is less than 5.1.0, and a null or malformed string throws.
        /// </summary>
        public bool GetDeviceVersionAtLeast(string inOtherVersion)
        {
            // DeviceVersion is fetched from mSurvey again on each call.
            Version deviceVersion = new Version(this.DeviceVersion);
            Version otherVersion = new Version(inOtherVersion);
            return deviceVersion.CompareTo(otherVersion) >= 0;
        }
        /// <summary>
        /// Compares STG versions.
        /// </summary>
        /// <param name="inVersion1">string version 1.</param>
        /// <param name="inVersion2">string version 2.</param>
        /// <returns>1 if version 1 is bigger, 0 if ver1==ver2, -1 if version2 is bigger.</returns>
        public int CompareSTGVersion(string inVersion1, string inVersion2)
        {
            // Uses the same parsing rules as GetDeviceVersionAtLeast, so 2.0 compared with 2.0.1
            // returns -1 and a malformed string throws.
            Version ver1 = new Version(inVersion1);
            Version ver2 = new Version(inVersion2);
            return ver1.CompareTo(ver2);
        }



        public string DeviceVersion
        {
            get
            {
                // Casts GetInfo's result to string, unlike DeviceID and SurveyVersion, which
                // convert with ToInt.
                return (string)mSurvey.GetInfo(eInfoType.AppVersion);
            }
        }

        public int SurveyVersion
        {
            get
            {
                return mSurvey.GetInfo(eInfoType.SurveyVersion).ToInt();
            }
        }

        /// <summary>
        /// Passes the 0-based index with null and true to RandomizeAnswers and returns the order
        /// mSurvey produces.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public int[] RotateAnswers(int inQuesIdx)
        {
            inQuesIdx--;
            return mSurvey.RandomizeAnswers(inQuesIdx, null, true);
        }
        [QRef(QRefAttribute.eType.Question)]
        public int[] RotateTopics(int inQuesIdx)
        {
            // Topic counterpart of RotateAnswers, with the same arguments.
            inQuesIdx--;
            return mSurvey.RandomizeTopics(inQuesIdx, null, true);
        }
        [QRef(QRefAttribute.eType.Question)]
        public void ResetSortAnswers(int inQuesIdx)
        {
            // Converts the index and forwards it; nothing is returned.
            inQuesIdx--;
            mSurvey.ResetSortAnswers(inQuesIdx);
        }
        [QRef(QRefAttribute.eType.Question)]
        public void ResetSortTopics(int inQuesIdx)
        {
            inQuesIdx--;
            mSurvey.ResetSortTopics(inQuesIdx);
        }
        /// <summary>
        /// There are three entry points for each kind: no iteration, a numeric iteration index, or
        /// a full iteration string. Each one fills the unused iteration slot with null.
        /// </summary>
        [QRef(QRefAttribute.eType.Question| QRefAttribute.eType.QuestionExpression)]
        public bool AppendOpenEndedText(int inQuesIdx, string inText)
        {
            return AppendOpenEndedTextInner(inQuesIdx, null, null, inText);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AppendOpenEndedTextIter(int inQuesIdx, int inIter, string inText)
        {
            return AppendOpenEndedTextInner(inQuesIdx, inIter, null, inText);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AppendOpenEndedTextIter(int inQuesIdx, string inIter, string inText)
        {
            return AppendOpenEndedTextInner(inQuesIdx, null, inIter, inText);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AppendOpenEndedTextChoice(int inQuesIdx, int inTopic, string inText)
        {
            return AppendOpenEndedTextChoiceInner(inQuesIdx, inTopic, null, null, inText);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AppendOpenEndedTextChoiceIter(int inQuesIdx, int inTopic, int inIter, string inText)
        {
            return AppendOpenEndedTextChoiceInner(inQuesIdx, inTopic, inIter, null, inText);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AppendOpenEndedTextChoiceIter(int inQuesIdx, int inTopic, string inIter, string inText)
        {
            return AppendOpenEndedTextChoiceInner(inQuesIdx, inTopic, null, inIter, inText);
        }

        /// <summary>
        /// Returns true only for a free-text question, after the append is forwarded. For any other
        /// type nothing is written and false is returned.
        /// </summary>
        private bool AppendOpenEndedTextInner(int inQuesIdx, int? inUserIterIdx, string inFullIteration, string inText)
        {
            bool did = false;
            // GetIterID is called before the decrement, so it receives the script's 1-based index;
            // moving it after the decrement would change the value it sees.
            string iter = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            inQuesIdx--;
            if (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtFreeText)
            {
                mSurvey.AppendOpenEndedText(inQuesIdx, iter, inText);
                did = true;
            }
            return did;
        }

        private bool AppendOpenEndedTextChoiceInner(int inQuesIdx, int inTopicIdx, int? inUserIterIdx, string inFullIteration, string inText)
        {
            bool did = false;
            string iter = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            inQuesIdx--;
            // The topic is 1-based too, so topic 1 becomes 0.
            inTopicIdx--;
            // Only multi-text questions take per-topic text; any other type returns false with no
            // write.
            if (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtMultiText)
            {
                mSurvey.AppendOpenEndedTextChoice(inQuesIdx, inTopicIdx, iter, inText);
                did = true;
            }
            return did;
        }

        [QRef(QRefAttribute.eType.Question)]
        public void ClearAnswerAllIterations(int inQuesIdx)
        {
            inQuesIdx--;//convert from user input to internal idex.
            mSurvey.ClearAnswerAllIterations(inQuesIdx);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void ClearWasAnsweredAllIterations(int inQuesIdx)
        {
            inQuesIdx--;//convert from user input to internal idex.
            mSurvey.ClearWasAnsweredAllIterations(inQuesIdx);
        }

        
        public void AddCalendarEntry(DVar inStartTime,DVar inEndTime, string inTitle, string inDescription)
        {
        }

        public void AddAlarmEntry(DVar inStartTime, string inMessage)
        {
        }

        /// <summary>
        /// The image-position helpers take the iteration string before the numeric index, the
        /// reverse of the open-ended helpers, so each overload places null in the other slot.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public ITopicOnImagePositioning ImagePositionAnswer(int inQuesIdx, int inTopicIdx)
        {
            return GetTopicPositioningOnImageInner(inQuesIdx, null, null, inTopicIdx);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public ITopicOnImagePositioning ImagePositionAnswerIter(int inQuesIdx, int inIter, int inTopicIdx)
        {
            return GetTopicPositioningOnImageInner(inQuesIdx, null, inIter, inTopicIdx);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public ITopicOnImagePositioning ImagePositionAnswerIter(int inQuesIdx, string inIter, int inTopicIdx)
        {
            return GetTopicPositioningOnImageInner(inQuesIdx, inIter, null, inTopicIdx);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void ImagePositionSetAnswer(int inQuesIdx, int inTopicIDx, int inX, int inY, long inTime, int inColor)
        {
            SetTopicOnImagePositioningInner(inQuesIdx, null, null, inTopicIDx, inX, inY, inTime, inColor);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void ImagePositionSetAnswerIter(int inQuesIdx, int inIter, int inTopicIdx, int inX, int inY, long inTime, int inColor)
        {
            SetTopicOnImagePositioningInner(inQuesIdx, null, inIter, inTopicIdx, inX, inY, inTime, inColor);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void ImagePositionSetAnswerIter(int inQuesIdx, string inIter, int inTopicIdx, int inX, int inY, long inTime, int inColor)
        {
            SetTopicOnImagePositioningInner(inQuesIdx, inIter, null, inTopicIdx, inX, inY, inTime, inColor);
        }

        /// <summary>
        /// Forwards the attachment name unchanged.
        /// </summary>
        public int GetAttachmentSizeInKB(string inAttachmentName)
        {
            return mSurvey.GetAttachmentSizeInKB(inAttachmentName);
        }

        public int GetRecordingLengthInSeconds(string inAttachmentName)
        {
            return mSurvey.GetRecordingLengthInSeconds(inAttachmentName);
        }

        /// <summary>
        /// Looks up the stored answer for the iteration and question, maps the 0-based topic
        /// position to its topic ID, and returns the entry with that ID.
        /// </summary>
        private ITopicOnImagePositioning GetTopicPositioningOnImageInner(int inQuesIdx, string inIter, int? inIterIdx, int inTopicIdx)
        {
            // Runs before the decrements, as in AppendOpenEndedTextInner, so GetIterID sees the
            // 1-based question index.
            string iter = GetIterID(inQuesIdx, inIterIdx, inIter);           
            inQuesIdx--;//user to internal
            inTopicIdx--;
            IPositionTopicsOnImageAnswer ans = mSurvey.GetPositionTopicsOnImageAnswer(iter, inQuesIdx);
            // The topic ID is resolved before the null check, so GetTopicID runs even when no
            // answer exists.
            int topicID = mSurvey.GetTopicID(inQuesIdx, inTopicIdx);

            if (ans == null)
            {
                return null;
            }

            // The ?. operator yields null when Topics is null, and Find yields null when no entry
            // has that topic ID. Callers therefore get null for a missing answer, a missing list
            // or an unpositioned topic.
            return ans.Topics?.Find(t => t.TopicID == topicID);
        }

        private void SetTopicOnImagePositioningInner(int inQuesIdx, string inIter, int? inIterIdx, int inTopicIdx, int inX, int inY, long inTime, int inColor)
        {
            // Resolves the iteration from the 1-based question index before both indices are
            // converted.
            string iter = GetIterID(inQuesIdx, inIterIdx, inIter);
            inQuesIdx--;//user to internal
            inTopicIdx--;

            // The coordinates, time and color are forwarded unchanged.
            mSurvey.SetTopicOnImagePositioning(inQuesIdx, iter, inTopicIdx, inX, inY, inTime, inColor);
        }
        #endregion

        #region DisplayInfo
        public DisplayInfo DisplayInfo
        {
            // Fetched from mSurvey on each read, not cached here.
            get { return mSurvey.GetDisplayInfo(); }
        }
        #endregion
        #region Json
        public object ParseJson(string inJson)
        {
            // Returns mSurvey's parse result typed as object; nothing here catches a failure on
            // invalid JSON.
            return mSurvey.ParseJson(inJson);
        }
        #endregion
    }
}
