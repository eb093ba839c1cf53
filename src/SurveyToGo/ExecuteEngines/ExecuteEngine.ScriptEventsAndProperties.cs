namespace SurveyToGo.ExecuteEngines
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using SurveyToGo.Logic;
    using SurveyToGo.Logic.QuestionAnswer;
    using SurveyToGo.UserLogic.Interfaces;
    using static SurveyToGo.ExecuteEngines.QCUtils;

    /// <summary>
    /// Execute Engine, Loads a survey and an version of it (Execute or Final Review) can executed
    /// </summary>
    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
    {
        #region UserLogic methods

        /// <summary>
        /// Append text to the end of the given open ended question.  This is meant to be used for topics questions.  Only for TEXT currently.
        /// </summary>
        /// <param name="inQuesIdx">question index</param>
        /// <param name="inIteration">question iteration, null if not iterated</param>
        /// <param name="inText">text to append</param>
        public void AppendOpenEndedText(int inQuesIdx, string inIteration, string inText)
        {
            // Get question
            ExecuteQuestion ques = GetQuestionByIdx(inQuesIdx, true);
            // An unknown index is ignored silently, but a wrong question type throws.
            if (ques != null)
            {
                // Get answer (do load in case user called us right away)
                SubjectAnswer answer = ques.GetSubjectAnswer(inIteration, true);

                // Validate against question type
                bool shouldProceed = false;
                if (ques.QuestionType == eQuestionType.eqtFreeText)
                    shouldProceed = true;
                if (shouldProceed)
                {
                    // For topics questions, the current topic order is stored with the answer.
                    if (ques.LogicQuestion.IsTopicsQuestion)
                        answer.TopicsOrder = ques.LogicQuestion.GetTopicsOrderString();
                    string oldText = answer.TextAnswer;
                    // Text is appended directly with no separator, so the caller must supply any
                    // spacing.
                    if (string.IsNullOrEmpty(oldText))
                        answer.TextAnswer = inText;
                    else
                        answer.TextAnswer = oldText + inText;
                    // Marks the answer as text rather than a coded choice.
                    answer.HasCode = false;
                    this.DoEmulatorMessage(ques, inIteration, "AppendOpenEndedText String = " + inText);
                    // The answer is marked non-null only after its content has been set.
                    ques.SetAnswerNull(false, answer);
                }
                else
                    throw new Exception("AppendOpenEndedText does not work for " + ques.QuestionType.ToString());
            }
        }

        /// <summary>
        /// Append text to the end of the given open ended question.  This is meant to be used for topics questions.
        /// Supported Types: Topics
        /// </summary>
        /// <param name="inQuesIdx">question index</param>
        /// <param name="inIteration">question iteration, null if not iterated</param>
        /// <param name="inText">text to append</param>
        public void AppendOpenEndedTextChoice(int inQuesIdx, int inTopicIdx, string inIteration, string inText)
        {
            // Get question
            ExecuteQuestion ques = GetQuestionByIdx(inQuesIdx, true);
            // An out-of-range topic index is ignored silently. A negative index is not checked
            // here.
            if (ques != null && inTopicIdx < ques.Topics.Count)
            {
                // Get answer (do load in case user called us right away)
                SubjectAnswer answer = ques.GetSubjectAnswer(inIteration, true);

                // Validate against question type
                bool shouldProceed = false;
                if (ques.QuestionType == eQuestionType.eqtMultiText)
                    shouldProceed = true;
                if (shouldProceed)
                {
                    // Choices are laid out in topic order, so the topic index maps directly into
                    // this array.
                    string[] choices = answer.GetChoicesString().GetSortedData(ques.Topics, null);
                    if (string.IsNullOrEmpty(choices[inTopicIdx]))
                        choices[inTopicIdx] = inText;
                    else
                        choices[inTopicIdx] = choices[inTopicIdx] + inText;
                    // The topic order is saved with the choices so that the positions keep their
                    // meaning.
                    answer.TopicsOrder = ques.LogicQuestion.GetTopicsOrderString();
                    answer.StringChoices = choices;
                    answer.HasCode = false;
                    this.DoEmulatorMessage(ques, inIteration, "AppendOpenEndedTextChoice String = " + inText);
                    ques.SetAnswerNull(false, answer);
                }
                else
                    throw new Exception("AppendOpenEndedTextChoice does not work for " + ques.QuestionType.ToString());
            }
        }

        /// <summary>
        /// clearQuestionWasAnsweredAllIterations - if there is a question you don't want to appear in review, you can use this to clear the field in the database
        /// </summary>
        /// <param name="inQuesIdx">question index</param>
        public void ClearWasAnsweredAllIterations(int inQuesIdx)
        {
            // Unknown indexes are ignored.
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                this.DoEmulatorMessage(question, "ClearWasAnsweredAllIterations");
                question.ClearWasAnsweredAllIterations();
            }
        }

        /// <summary>
        /// This clears the value of the question for all iterations
        /// </summary>
        /// <param name="inQuesIdx">index of the question to be cleared</param>
        public void ClearAnswerAllIterations(int inQuesIdx)
        {
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                this.DoEmulatorMessage(question, "ClearAnswerAllIterations");
                question.ClearValueAllIterations();
            }
        }

        /// <summary>
        /// Method to be invoked when the UL is initialized on the Dummy Data Generator
        /// </summary>
        /// <param name="ioParams">The params of the DDD - Will probably have additional additions in the future (dummyGeneratorInit)</param>
        public void OnDummyGeneratorInit(DummyGeneratorInitParams ioParams)
        {
            if (mUserLogic != null)
                mUserLogic.OnDummyGeneratorInit(ioParams);
        }

        /// <summary>
        /// Method to be invoked when the SurveyToGo app first attempts to render a Grid Chapter
        /// </summary>
        /// <param name="inChapterIndex">The UserLogic index of the SuperGrid chapter</param>
        /// <param name="ioParams">Parameters that will be passed to the method when it is invoked</param>
        public void OnRenderGridInit(int inChapterIndex, RenderGridParams ioParams)
        {
            if (mUserLogic != null)
                mUserLogic.OnRenderGridInit(inChapterIndex, ioParams);
        }

        /// <summary>
        /// Method to be invoked when the network state changes
        /// </summary>
        /// <param name="inNetworkName">The friendly (Network Name) of the network that generated this event</param>
        /// <param name="inInternetReachable">Whether or not internet is reachable</param>
        public void OnNetworkStateChanged(string inNetworkName, bool inInternetReachable)
        {
            if (mUserLogic != null)
                mUserLogic.OnNetworkStateChanged(inNetworkName, inInternetReachable);
        }

        /// <summary>
        /// Method to be invoked when the multi topic question executes it's logic for dynamically changing topics
        /// </summary>
        /// <param name="inQuesIndex">The index of the multi question</param>
        /// <param name="ioTopicValues">The order in which the topics should be displayed</param>        
        /// <returns>true if this method determined that the topic order should be changed based on the returned ioTopicValues; false otherwise</returns>
        public bool OnMultiTopicDynamicContentRefresh(int inQuesIndex, DVar[] ioTopicValues)
        {
            bool ret = false;
            if (mUserLogic != null)
            {
                // Capture the order first, because the script changes ioTopicValues in place and
                // the original would be lost.
                string before = JoinDVarForDisplay(ioTopicValues);
                ret = mUserLogic.OnMultiTopicDynamicContentRefresh(inQuesIndex, ioTopicValues);
                // Log only when the script reports a change.
                if (ret)
                {
                    ExecuteQuestion ques = GetQuestionByIdx(inQuesIndex, true);
                    this.DoEmulatorMessage(ques, string.Format("OnMultiTopicDynamicContentRefresh called: Before[{0}]  After[{1}]", before, this.JoinDVarForDisplay(ioTopicValues)));
                }
            }
            return ret;
        } // OnMultiTopicDynamicContentRefresh


        /// <summary>
        /// Return if the question visibility should be turned on or off, with a ReRenderPage on the fly
        /// </summary>
        /// <param name="inQues">Question to be determined</param>
        /// <returns>true if visible, false otherwise</returns>
        public bool IsQuestionDynamicRefreshVisible(ExecuteQuestion inQues)
        {
            bool visible = true;
            try
            {
                if (CurrPage != null)
                {
                    if (CurrPage.SupportsDynamicRefresh)
                    {
                        if (mPageParams != null)
                        {
                            // Page parameters belong to the page they were built for. On any other
                            // page the question is treated as visible.
                            if (mPageParamsIndex == mCurrPageArrayIndex)
                            {
                                // The index of the page parameter question would be one greater (1 == mStartIndex)
                                OnPreparePageParams.PageQuestion pageQues = mPageParams.GetQuestionIter(inQues.mIdx + 1, inQues.IterationIdxUser);

                                // If the question param was not found, then the default was to show... so if there was something not found, again just return that is should
                                // stay visible.
                                if (pageQues != null)
                                    visible = pageQues.Visible;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // The default is visible, so a missing page, missing parameters or any exception
            // leaves the question shown.
            return visible;
        } // IsQuestionDynamicRefreshVisible


        public virtual bool IsQuestionClientSideVisible(ExecuteQuestion inQues)
        {
            return true;
        }


        /// <summary>
        /// Method to be invoked when the user logic manager needs to raise the OnPreparePage event to the user logic DLL
        /// </summary>
        public void OnPreparePage()
        {
            // Only dynamic-refresh pages get parameters. On other pages the cache is dropped, so
            // stale entries from another chapter view are not applied.
            if (mUserLogic != null)
            {
                // Check if this is a page that supports dynamic refresh
                if (CurrPage != null && CurrPage.SupportsDynamicRefresh)
                {
                    try
                    {
                        // Create Array List, add each question and call this method back
                        if (mPageParams == null || mPageParamsIndex != mCurrPageArrayIndex)
                        {
                            List<MyPageQues> ques = new List<MyPageQues>();
                            foreach (ExecuteQuestion q in CurrPage.GetAllQuestions())
                            {
                                // Chapter intros and silent questions never get a visibility
                                // entry.
                                if (!q.IsChapterIntro && !q.IsSilent)
                                    ques.Add(new MyPageQues(q));
                            }

                            mPageParams = new OnPreparePageParams(ques.ToArray());
                            // Record which page the cached parameters describe.
                            // IsQuestionDynamicRefreshVisible compares against this index.
                            mPageParamsIndex = mCurrPageArrayIndex;
                        }
                        mUserLogic.OnPreparePage(mPageParams);

                        // Determine if there is a visible change set
                        bool allVisible = true;
                        foreach (MyPageQues q in mPageParams.Questions)
                        {
                            if (!q.Visible)
                            {
                                allVisible = false;
                                // Page numbers in log messages are one-based, while the array
                                // index is zero-based.
                                this.DoEmulatorMessage(String.Format("Page[{0}]: OnPreparePage, NOT visible {1}", mCurrPageArrayIndex + 1, q.mQuestion.GetEMUName()));
                            }
                        }
                        if (allVisible)
                        {
                            this.DoEmulatorMessage(String.Format("Page[{0}]: OnPreparePage, All visible", mCurrPageArrayIndex + 1));
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Reset since there may be left over stuff due to different views of chapters, could cause oddities
                    mPageParams = null;
                } // PageParams != null
            } // UserLogic != null
        } // OnPreparePage


        /// <summary>
        /// Method to be invoked when an answer changes
        /// </summary>
        /// <param name="inChapterID">The input Chapter ID that changed</param>
        /// <param name="inIterationID">The input iteration ID that changed</param>
        /// <param name="inQuesID">The input question ID that changed</param>
        /// <param name="inQuesIndex">The input question index that changed</param>
        public void OnAnswerChanged(int inChapterID, int inIterationID, int inQuesID, int inQuesIndex)
        {
            if (mUserLogic != null)
            {
                try
                {
                    // Only support callbacks for pages which are using dynamic refresh ATM
                    if (mPageParams != null)
                    {
                        OnAnswerChangedParams par = new OnAnswerChangedParams();
                        // Both flags start false, so the script must set them explicitly to
                        // request an advance or a re-render.
                        par.AutoAdvance = false; par.ReRenderPage = false; // Du ha, by default for backwards compatability defaults are nothing user must opt in
                        mUserLogic.CallOnAnswerChanged(inChapterID, inIterationID, inQuesIndex, par);
                        // AutoAdvance takes precedence. When both flags are set, the page advances
                        // and is not re-rendered.
                        if (par.AutoAdvance)
                        {
                            this.DoEmulatorMessage(String.Format("Page[{0}]: OnAnswerChanged AutoAdvance requested", mCurrPageArrayIndex + 1));
                            OnRequestAdvance();
                        }
                        else if (par.ReRenderPage)
                        {
                            this.DoEmulatorMessage(String.Format("Page[{0}]: OnPreparePage, ReRenderPage requested", mCurrPageArrayIndex + 1));
                            OnRequestRenderPage(inQuesID);
                        }
                    }
                }
                catch
                {
                }
            }
        } // OnAnswerChanged


        /// <summary>
        /// Method to be invoked when the QC Summary updates
        /// </summary>
        /// <param name="inCounters">count of QC questions</param>
        public void OnQuestionsQCCalculated(QCCounters inCounters)
        {
            if (mUserLogic != null)
            {
                try
                {
                    mUserLogic.OnQuestionsQCCalculated(inCounters);
                    this.DoEmulatorMessage("OnQuestionsQCCalculated called");
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Method invoked when a survey flag is being toggled.
        /// </summary>
        /// <param name="inFlags">Flags of all Survey QC flag types where elements are ordered by eQCRules</param>
        public void OnSurveyQCFlagChanged(IQCSurveyFlags inFlags)
        {
            if (mUserLogic != null)
            {
                try
                {
                    mUserLogic.OnSurveyQCFlagChanged(inFlags);
                    this.DoEmulatorMessage("OnSurveyQCFlagChanged called");
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Method invoked when a silent recording is about to take place, to enable user to halt silent recording
        /// </summary>
        /// <param name="inIsRecordingQuestion">False if the index is a chapter, true if it is a question</param>
        /// <param name="inIndex">Index of the question or chapter</param>
        /// <returns>True if the silent recording should proceed, false otherwise</returns>
        public bool OnSilentRecordingShouldRun(bool inIsRecordingQuestion, int inIndex)
        {
            bool shouldRun = true;
            if (mUserLogic != null)
            {
                try
                {
                    // If the script throws, shouldRun keeps its default of true and recording
                    // proceeds.
                    shouldRun = mUserLogic.OnSilentRecordingShouldRun(inIsRecordingQuestion, inIndex, GetCurrentIterationIdxUser());
                    this.DoEmulatorMessage(string.Format("OnSilenRecordingShouldRun called, IsQuestion[{0}], Index[{1}], IterationIdx[{2}], Result[{3}]",
                        inIsRecordingQuestion, inIndex, GetCurrentIterationIdxUser(), shouldRun));
                }
                catch
                {
                }
            }
            return shouldRun;
        } // OnSilentRecordingShouldRun


        /// <summary>
        /// Method invoked when a video attachment is about to being shown, to allow user to halt playback
        /// </summary>
        /// <param name="inQuestionIndex">Index of the question being triggered</param>
        /// <param name="inIteration">Iteration Index of the question being triggered. User Based index value</param>
        /// <param name="inAttachmentIndex">Index of video attachment</param>
        /// <param name="inAttachmentName">Name of video attachment</param>
        /// <returns>True if the video playback should proceed, false otherwise</returns>
        public bool OnVideoSkipped(int inQuestionIndex, int inIteration, int inAttachmentIndex, string inAttachmentName)
        {
            bool shouldRun = true;
            if (mUserLogic != null)
            {
                try
                {
                    // If the script throws, playback proceeds with the default of true.
                    shouldRun = mUserLogic.OnVideoSkipped(inQuestionIndex, inIteration, inAttachmentIndex, inAttachmentName);
                    this.DoEmulatorMessage(string.Format("OnVideoSkipped called, Index[{0}], IterationIdx[{1}], AttachmentIndex[{2}], AttachmentName[{3}], Result[{4}]",
                        inQuestionIndex, GetCurrentIterationIdxUser(), inAttachmentIndex, inAttachmentName, shouldRun));
                }
                catch
                {
                }
            }
            return shouldRun;
        } // OnVideoSkipped


        /// <summary>
        /// Method to be invoked when the cellular signal strength changes
        /// </summary>
        /// <param name="inParams">Parameters of supported sim network (currently only one cell network is supported, primary)</param>
        /// <returns>True if the network data usage setting should change to allow for downloading (ignored if the network is not reachable)</returns>
        public bool CallOnSignalStrengthChanged(OnSignalStrengthChangedParams inParams)
        {
            // If there is no script, or it throws, data stays disallowed.
            bool shouldAllowData = false;
            if (mUserLogic != null)
            {
                try
                {
                    shouldAllowData = mUserLogic.OnSignalStrengthChanged(inParams);
                    this.DoEmulatorMessage(string.Format("OnSignalStrengthChanged called, returned [{0}]", shouldAllowData));
                }
                catch
                {
                }
            }
            return shouldAllowData;
        } // CallOnSignalStrengthChanged


        /// <summary>
        /// Method to return all the user logic values for logging purposes.
        /// </summary>
        /// <param name="inParams">Variable list of params to be printed to logging file, may be null (invokes toString() on DVar values, with quotes for string values)</param>
        /// <returns>String of args separated by comma's</returns>
        private string JoinDVarForDisplay(params DVar[] inParams)
        {
            // A null array yields null. Null elements leave an empty slot between the commas.
            if (inParams == null) return null;
            StringBuilder sb = new StringBuilder();
            for (int idx = 0; idx < inParams.Length; idx++)
            {
                if (idx > 0) sb.Append(", ");
                if (inParams[idx] != null)
                {
                    if (inParams[idx].Type == DVar.eVT.Str)
                    {
                        // String values are quoted so that empty or spaced strings stay visible in
                        // the log.
                        sb.Append("\"").Append((string)inParams[idx]).Append("\"");
                    }
                    else
                    {
                        sb.Append((string)inParams[idx]);
                    }
                }
            }
            return sb.ToString();
        } // JoinDVarForDiplay

        /// <summary>
        /// Returns the data structure containing the topics positions inside an AddRedPoint image displayed in a client.
        /// </summary>
        /// <param name="inIterID">The iteration where data should be retrieved, null returns data for the first Iteration.</param>
        /// <param name="inQuestionIdx">The index of the question, which should be of type eQuestionType.AddRedPoint</param>        
        /// <returns>The object IPositionTopicsOnImageAnswer correspondint to the
        ///          the particular answer for the given question and iteration, it might not contain topic information if the
        ///          question was skipped or not answered
        /// </returns>
        public IPositionTopicsOnImageAnswer GetPositionTopicsOnImageAnswer(string inIterID, int inQuestionIdx)
        {
            ExecuteQuestion ques = GetQuestionByIdx(inQuestionIdx, true);
            SubjectAnswer value;
            value = ques == null ? null : ques.GetSubjectAnswer(inIterID, true);
            SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer result = null;
            // Positions are returned only for an answer that passes validation. Otherwise the
            // result is null.
            if (ValidateSubjectAnswer(value, ques != null ? ques.TakeNullIntoAccountOverride : false))
            {
                result = value == null ? null : SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer.LoadFromSubjectAnswer(value);
            }

            PositionTopicsOnImageAnswer userLogicAnswer = null;
            if (result != null)
            {
                userLogicAnswer = new PositionTopicsOnImageAnswer();
                userLogicAnswer.TotalTimeOnQuestion = result.TotalTimeOnQuestion;
                foreach (SurveyToGo.Logic.QuestionAnswer.TopicOnImagePositioning pos in result.Topics)
                {
                    TopicOnImagePositioning newPos = new TopicOnImagePositioning();
                    newPos.TopicID = pos.TopicID;
                    newPos.X = pos.X;
                    newPos.Y = pos.Y;
                    newPos.TimeToAnswer = pos.TimeToAnswer;
                    newPos.PositionColor = pos.PositionColor;
                    newPos.RegionIndex = pos.RIdx;
                    newPos.RegionTitle = pos.RTit;
                    userLogicAnswer.Topics.Add(newPos);
                }
            }
            return userLogicAnswer;
        }

        /// <summary>
        /// Saves the topic positions for a point on an image for a given question id and iteration, the values are saved
        /// in a XML update to the subject answers as well as for the choices string, the question MUST support multiple answers.
        /// If the topic was already positioned with another point, the point will be modified to point to the new location.
        /// </summary>
        /// <param name="inQuesIdx">The index of the question, which must be of type eQuestionType.AddRedPoint (multiple answers is supported by the question)</param>  
        /// <param name="inIterID">The iteration, null if this does not apply to a iterating topics question.</param>        
        /// <param name="inTopicIdx">The index of the topic to be positioned for the first option in the question</param>          
        /// <param name="inX">The X coordinate of the point after conversion to a 500pixel bitmap width image(if there is an image)</param>
        /// <param name="inY">The Y coordinate of the point after conversion to a 500pixel bitmap width image(if there is an image)</param>        
        /// <param name="inTime">Time to positioning after stop showing the topic and it's time for answer(in seconds)</param>              
        /// <param name="inColor">The color of the point in the format red*65536+green*256+blue</param>
        public void SetTopicOnImagePositioning(int inQuesIdx, string inIterID, int inTopicIdx, int inX, int inY, long inTime, int inColor)
        {
            ExecuteQuestion ques = GetQuestionByIdx(inQuesIdx, true);
            SubjectAnswer value;
            value = ques == null ? null : ques.GetSubjectAnswer(inIterID, true);
            SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer result
                = value == null ? null : SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer.LoadFromSubjectAnswer(value);
            if (value == null)
                return;
            int currentTopicID = this.GetTopicID(inQuesIdx, inTopicIdx);
            // An existing answer with no position data starts from an empty set.
            if (value != null && result == null)
                result = new SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer();
            SurveyToGo.Logic.QuestionAnswer.TopicOnImagePositioning topicPos =
                result.Topics.Find(t => t.TopicID == currentTopicID);
            if (topicPos == null)
            {
                topicPos = new SurveyToGo.Logic.QuestionAnswer.TopicOnImagePositioning();
                topicPos.TopicID = currentTopicID;
                result.Topics.Add(topicPos);
            }
            topicPos.X = inX;
            topicPos.Y = inY;
            topicPos.TimeToAnswer = inTime;
            topicPos.PositionColor = inColor;
            // The positions are written back into the answer before it is marked non-null.
            result.Save(value);
            this.DoEmulatorMessage(ques, inIterID, "SetTopicOnImagePositioning, Data: " + result.ToJson());
            ques.SetAnswerNull(false, value);
        }

        #endregion UserLogic methods

        #region Quality Control
        public void ClearFlag()
        {
            QCUtils.ClearFlag(this);
        }

        public void FlagInterview(string inComment)
        {
            QCUtils.FlagInterview(inComment, this);
        }
        #endregion Quality Control

        #region Property Access
        /// <summary>
        /// Are the question symbols enabled
        /// </summary>
        public bool EnableQuestionSymbols
        {
            get
            {
                return mSurvey.EnableQuestionSymbols;
            }
        }

        /// <summary>
        /// Regenerates the randomization of the iterations
        /// </summary>
        /// <param name="inChapterIdx">Index of the chapter for which the iterations should be randomized again</param>
        /// <returns>True if the operation was successful, false otherwise</returns>
        public bool ReRandomizeIterations(int inChapterIdx)
        {
            bool success = false;
            ExecuteChapter chapter = GetChapterByIdx(inChapterIdx);
            if (chapter != null)
            {
                this.DoEmulatorMessage(string.Format("ReRandomizeIterations called for chapter ID[{0}], Index[{1}]", chapter.ID, inChapterIdx));
                // Re-randomizing is refused for a chapter that contains the current chapter,
                // because its iterations are in progress.
                if (GetCurrentExecuteChapter() == null || !chapter.LogicChapter.IsAncestor(GetCurrentExecuteChapter().LogicChapter))
                {
                    success = mInfo.SetIterationRandom(chapter.ID, null);
                    if (success)
                    {
                        // Cached iterations are cleared only after the new randomization is
                        // stored, so they are rebuilt with the new order.
                        chapter.ClearChapterIterations();
                        foreach (ExecutePage page in mPages)
                        {
                            if (page.StartingIterationChapter == chapter)
                            {
                                page.ClearSuperGridQuestions();
                                // Only the first page that starts this iteration chapter has its
                                // super-grid questions cleared.
                                break;
                            }
                        }
                    }
                }
                else if (chapter.LogicChapter.IsAncestor(GetCurrentExecuteChapter().LogicChapter))
                {
                    this.DoEmulatorMessage(string.Format("ReRandomizeIterations ignored since requested chapter is a parent of the current chapter. Current Chapter ID[{0}], Index[{1}]",
                        GetCurrentExecuteChapter().ID, GetCurrentExecuteChapter().LogicChapter.Idx));
                }
            }
            return success;
        }

        /// <summary>
        /// Calling this method allows to finish all the chapters started and also all questions that have had their OnStart event called.
        /// </summary>
        public void FinishSurvey()
        {
            try
            {
                if (CurrPage != null)
                {
                    foreach (ExecuteQuestion q in CurrPage.GetAllQuestions())
                    {
                        // Every question on the current page is finished. Any exception stops the
                        // loop silently.
                        q.FinishQuestion();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the properties for the survey
        /// </summary>
        /// <returns>A @IVariables object with all the survey properties</returns>
        public IVariables GetPropertySurvey()
        {
            return mInfo.ExecuteProperties.GetPropertySurvey();
        }

        /// <summary>
        /// Gets the properties for a question iteration
        /// </summary>
        /// <param name="inQuesIdx">The index of the question for which the properties will be returned</param>
        /// <param name="inIterationValue">The iteration where the question ocurred, if it's not iterated value must be null</param>
        /// <returns>A @IVariables object with all the question iteration properties</returns>
        public IVariables GetPropertyQuestion(int inQuesIdx, string inIterationValue)
        {
            return mInfo.ExecuteProperties.GetPropertyQuestion(inQuesIdx, inIterationValue);
        }

        /// <summary>
        /// Gets the properties for a topic in an particulare iteration
        /// </summary>
        /// <param name="inQuesIdx">The index of the question for which the properties will be returned</param>
        /// <param name="inAnswerIdx">The index of the answer for which the properties will be returned</param>
        /// <param name="inIterationValue">The iteration where the question ocurred, if it's not iterated value must be null</param>
        /// <returns>A @IVariables object with all the properties for a particular answer and iteration</returns>
        public IVariables GetPropertyAnswer(int inQuesIdx, int inAnswerIdx, string inIterationValue)
        {
            return mInfo.ExecuteProperties.GetPropertyAnswer(inQuesIdx, inAnswerIdx, inIterationValue);
        }

        /// <summary>
        /// Gets the properties for a topic in an particulare iteration
        /// </summary>
        /// <param name="inQuesIdx">The index of the question for which the properties will be returned</param>
        /// <param name="inTopicIndex">The index of the topic for which the properties will be returned</param>
        /// <param name="inIterationValue">The iteration where the question ocurred, if it's not iterated value must be null</param>
        /// <returns>A @IVariables object with all the properties for a particular topic and iteration</returns>
        public IVariables GetPropertyTopic(int inQuesIdx, int inTopicIndex, string inIterationValue)
        {
            return mInfo.ExecuteProperties.GetPropertyTopic(inQuesIdx, inTopicIndex, inIterationValue);
        }

        /// <summary>
        /// Sets the value of one the interview custom fields
        /// </summary>
        /// <param name="inField">Identifies which of the fields will have its value changed</param>
        /// <param name="inValue">The new value for the field</param>
        public void SetInterviewExtraField(eInterviewExtraField inField, DVar inValue)
        {
            if (CurrentSubject != null)
            {
                bool hadEffect = true;
                // This cast relies on the two enums sharing numeric values.
                SubjectCustomColumns.eInterviewExtraField identifier = (SubjectCustomColumns.eInterviewExtraField)inField;
                switch (identifier)
                {
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt1:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt2:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt3:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt4:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt5:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt6:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt7:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt8:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt9:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataInt10:
                        {
                            int val;
                            // A value that does not convert to int is ignored and leaves the field
                            // unchanged.
                            if (inValue.SafeToInt(out val))
                                CurrentSubject.CustomColumns.SetInt(identifier, val);
                            break;
                        }
                    case SubjectCustomColumns.eInterviewExtraField.AdherenceToMethodology:
                        {
                            try
                            {
                                CurrentSubject.CustomColumns.SetBool(identifier, inValue.ToBool());
                            }
                            catch
                            {
                            }
                            break;
                        }
                    case SubjectCustomColumns.eInterviewExtraField.CustomData1:
                    case SubjectCustomColumns.eInterviewExtraField.CustomData2:
                    case SubjectCustomColumns.eInterviewExtraField.CustomData3:
                    case SubjectCustomColumns.eInterviewExtraField.CustomData4:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataPII1:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataPII2:
                    case SubjectCustomColumns.eInterviewExtraField.CustomDataPII3:
                        {
                            try
                            {
                                CurrentSubject.CustomColumns.SetString(identifier, inValue.ToString());
                            }
                            catch
                            {
                            }
                            break;
                        }
                    default:
                        {
                            try
                            {
                                var col = CustomField.Get<CustomField>(identifier);
                                if (col != null)
                                {
                                    // Bool, int, string only accessor
                                    if (col.ValueType == typeof(int))
                                    {
                                        int val;
                                        if (inValue.SafeToInt(out val))
                                            CurrentSubject.CustomColumns.SetInt(identifier, val);
                                    }
                                    else if (col.ValueType == typeof(bool))
                                    {
                                        CurrentSubject.CustomColumns.SetBool(identifier, inValue.ToBool());
                                    }
                                    else if (col.ValueType == typeof(string))
                                    {
                                        CurrentSubject.CustomColumns.SetString(identifier, inValue.ToString());
                                    }
                                }
                                else
                                {
                                    // Only an identifier with no known custom column counts as
                                    // having no effect. Conversion failures still report success.
                                    hadEffect = false;
                                }
                            }
                            catch
                            {
                            }
                            break;
                        }
                }
                // Fields classed as personal data are encrypted before they are written to the
                // log.
                this.DoEmulatorMessage(string.Format("SetInterviewExtraField called for field [{0}] with value [{1}] {2}", identifier.ToString(),
                    SubjectCustomColumns.IsGDPRPIIInterviewExtraFields(identifier) ? this.EncryptPII(inValue.ToInvariantString()) : inValue.ToInvariantString(),
                    hadEffect ? string.Empty : "and was ignored due to system restrictions"));
            }
        }

        /// <summary>
        /// Gets the value of one the interview custom fields
        /// </summary>
        /// <param name="inField">Identifies which of the fields will have its value changed</param>
        /// <returns>Returns the value for the field</returns>
        public DVar GetInterviewExtraField(eInterviewExtraField inField)
        {
            DVar ret = null;
            if (CurrentSubject != null)
            {
                object val;
                SubjectCustomColumns.eInterviewExtraField identifier = (SubjectCustomColumns.eInterviewExtraField)inField;
                // Returns null when there is no subject or the field has no value.
                if (CurrentSubject.CustomColumns.GetValue(identifier, out val))
                {
                    ret = DVar.Create(val);
                }
            }
            return ret;
        }

        public string FormatDVar(DVar inVar)
        {
            string returnValue;

            // A positive culture is used as a culture identifier for dates only. Other types, or
            // an unknown culture, fall back to the default ToString.
            if (FormattingCulture > 0 && inVar.Type == DVar.eVT.DaTi)
            {
                try
                {
                    returnValue = inVar.ToString(CultureInfo.GetCultureInfo(FormattingCulture));
                }
                catch
                {
                    returnValue = inVar.ToString();
                }
            }
            else
            {
                return inVar.ToString();
            }
            return returnValue;
        }
        
        public string FormatResponse(DVar inVar)
        {
            string returnValue;

            // Same rules as FormatDVar, but using the response culture.
            if (FormattingResponseCulture > 0 && inVar.Type == DVar.eVT.DaTi)
            {
                try
                {
                    returnValue = inVar.ToString(CultureInfo.GetCultureInfo(FormattingResponseCulture));
                }
                catch
                {
                    returnValue = inVar.ToString();
                }
            }
            else
            {
                return inVar.ToString();
            }
            return returnValue;
        }

        public DateTime ParseDateTime(string inValue)
        {
            if (FormattingResponseCulture > 0)
            {
                try
                {
                    CultureInfo customCulture = CultureInfo.GetCultureInfo(FormattingResponseCulture);
                    // Try the response culture first, then fall back to the current culture. The
                    // fallback parse can still throw.
                    return DateTime.Parse(inValue, customCulture);
                }
                catch { }
            }
            return DateTime.Parse(inValue);
        }

        Question ILogicProvider.GetQuestionByIdx(int inIndex)
        {
            // Returns null for an unknown index instead of throwing.
            ExecuteQuestion ques = this.GetQuestionByIdx(inIndex, true);
            if (ques != null)
                return ques.LogicQuestion;
            return null;
        }

        public Survey GetLogicSurvey()
        {
            return this.Survey;
        }

        public bool HideBack
        {
            get
            {
                return mSurveyExecutionProvider.HideBack;
            }
        }

        public bool HideStart
        {
            get
            {
                return mSurveyExecutionProvider.HideStart;
            }
        }

        public bool HideEnd
        {
            get
            {
                return mSurveyExecutionProvider.HideEnd;
            }
        }

        public bool HideForward
        {
            get
            {
                return mSurveyExecutionProvider.HideForward;
            }
        }

        #endregion Property Access

        #region MMD Logic Debugging

        /// <summary>
        /// Is this execution engine a MDD Debug run, default is false
        /// </summary>
        public bool MMDDebugRun
        {
            get { return mMDDDebugRun; }
            set { mMDDDebugRun = value; }
        }

        #endregion MMD Logic Debugging

        #region Loading

        /// <summary>
        /// Clear All the internal member data structues that are questions
        /// </summary>
        protected void ClearmQuestions()
        {
            mQuestions.Clear();
            // Both the list and its lookup dictionary are cleared together to keep them
            // consistent.
            mQuestionsDict.Clear();
        }

        #endregion Loading

        #region Property Access

        /// <summary>
        /// Accessor for net duration property
        /// </summary>
        public int NetDuration
        {
            get
            {
                // -1 means there is no current subject.
                if (this.CurrentSubject == null)
                    return -1;
                return this.CurrentSubject.ClientDuration;
            }
        }

        /// <summary>
        /// Starts a measurement of net duration in the device, having this method be invoked repeatedly has no effect.
        /// </summary>
        /// <param name="inKey">Key for setting a measure to be taken during execution</param>
        public void NetDurationMeasureStart(string inKey)
        {
            if (mInfo != null && this.CurrentSubject != null)
            {
                if (!mInfo.HasUserLogicDuration(inKey))
                {
                    // The first Start for a key records the start and sets the total to zero, so a
                    // later Stop adds only from this point.
                    mInfo.SetUserlogicDurationStart(inKey, this.RunningDuration);
                    mInfo.SetUserlogicDurationTotal(inKey, 0);
                }
                else
                {
                    // The key already exists. Restart only when it is stopped (-1), so repeated
                    // Start calls while running keep the original start point.
                    if (mInfo.GetUserlogicDurationStart(inKey) == -1)
                        mInfo.SetUserlogicDurationStart(inKey, this.RunningDuration);
                }
            }
        }

        /// <summary>
        /// Stops a measurement of net duration in the device and accumulates it, having this method be invoked repeatedly 
        /// has no effect.
        /// </summary>
        /// <param name="inKey">Key for setting a measure to be taken during execution</param>
        public int NetDurationMeasureStop(string inKey)
        {
            // Returns -1 when there is no info, no subject, or the key was never started.
            int value = -1;
            if (mInfo != null && this.CurrentSubject != null)
            {
                if (mInfo.HasUserLogicDuration(inKey))
                {
                    if (mInfo.GetUserlogicDurationStart(inKey) == -1)
                        value = mInfo.GetUserlogicDurationTotal(inKey);
                    else
                    {
                        // Accumulated time is the running span since start plus earlier totals.
                        // For example, start 120, now 150 and a stored total of 30 gives 60, which
                        // becomes the new total.
                        value = this.RunningDuration - mInfo.GetUserlogicDurationStart(inKey) + mInfo.GetUserlogicDurationTotal(inKey);
                        // A start of -1 marks the measure as stopped, so a second Stop call
                        // returns the stored total without adding time again.
                        mInfo.SetUserlogicDurationStart(inKey, -1);
                        mInfo.SetUserlogicDurationTotal(inKey, value);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Returns the current value of a duration measure in a particular key, even if it hasn't been
        /// stopped
        /// </summary>
        /// <param name="inKey">Key for setting a measure to be taken during execution</param>
        /// <returns>The value for a particular measure or -1 if it was not ever started</returns>
        public int NetDurationMeasureValue(string inKey)
        {
            int value = -1;
            if (mInfo != null && this.CurrentSubject != null)
            {
                if (mInfo.HasUserLogicDuration(inKey))
                {
                    if (mInfo.GetUserlogicDurationStart(inKey) == -1)
                        value = mInfo.GetUserlogicDurationTotal(inKey);
                    else
                        value = this.RunningDuration - mInfo.GetUserlogicDurationStart(inKey) + mInfo.GetUserlogicDurationTotal(inKey);
                }
            }
            return value;
        }

        /// <summary>
        /// Clears the value of the measure in a key and restarts it 
        /// </summary>
        /// <param name="inKey">Key for setting a measure to be taken during execution</param>
        public void NetDurationMeasureClear(string inKey)
        {
            if (mInfo != null)
            {
                if (mInfo.HasUserLogicDuration(inKey))
                {
                    // Log before clearing, because the value cannot be read once the key is
                    // removed.
                    this.DoEmulatorMessage(string.Format("Clearing UserLogic Duration Key[{0}], Value[{1}] ", inKey, this.NetDurationMeasureValue(inKey)));
                }
                // Clearing runs whether or not the key exists. A later Start then begins again
                // from a zero total.
                mInfo.ClearUserlogicDuration(inKey);
            }
        }

        /// <summary>
        /// Returns a Start Timestamp of a question iteration
        /// </summary>
        /// <param name="inQuesIdx">Question Index</param>
        /// <param name="inIterID">Iteration involved</param>
        /// <returns>timestamp as a DVar.eVT.DateTime</returns>
        public DVar GetQuestionTimestamp(int inQuesIndex, string inIterID)
        {
            // Without a question, an empty DVar is returned instead of a timestamp.
            DVar val = DVar.Create();
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                val = DVar.Create(ques.GetSubjectAnswer(inIterID, true).TimeStamp);
            return val;
        }

        /// <summary>
        /// Returns the Visit Count of a question iteration
        /// </summary>
        /// <param name="inQuesIdx">Question Index</param>
        /// <param name="inIterID">Iteration involved</param>
        /// <returns>visit count</returns>
        public int GetQuestionVisitCount(int inQuesIndex, string inIterID)
        {
            // -1 means the question index is unknown.
            int val = -1;
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                val = ques.GetSubjectAnswer(inIterID, true).Visits;
            return val;
        }

        /// <summary>
        /// Returns the duration of a question iteration
        /// </summary>
        /// <param name="inQuesIdx">Question Index</param>
        /// <param name="inIterID">Iteration involved</param>
        /// <returns>duration</returns>
        public int GetQuestionDuration(int inQuesIndex, string inIterID)
        {
            // -1 means the question index is unknown.
            int val = -1;
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                val = ques.GetSubjectAnswer(inIterID, true).Duration;
            return val;
        }

        /// <summary>
        /// Restores font and color properties of an answer to default
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inAnswerIndex">The answer index of the question</param>
        public void ResetAnswerTextProps(int inQuesIndex, int inAnswerIndex)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.ResetAnswerTextProps(inAnswerIndex);
        }

        /// <summary>
        /// Restores font and color properties of a topic to default
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inTopicIndex">The topic index of the question</param>
        public void ResetTopicTextProps(int inQuesIndex, int inTopicIndex)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.ResetTopicTextProps(inTopicIndex);
        }

        /// <summary>
        /// Changes the color of an answer to the specified one.
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inAnswerIndex">The answer index of the question</param>
        /// <param name="inHTMLColor">An HTML formatted color, like #FF0000 for red} </param>        
        public void SetAnswerColor(int inQuesIndex, int inAnswerIndex, string inHTMLColor)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.SetAnswerColor(inAnswerIndex, ColorTranslatorCompat.FromHtml(inHTMLColor).ToArgb());
        }

        /// <summary>
        /// Makes the text of the answer bold
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inAnswerIndex">The answer index of the question</param>
        /// <param name="inValue">True to make it bold, false to make it normal</param>
        public void SetAnswerBold(int inQuesIndex, int inAnswerIndex, bool inValue)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.SetAnswerBold(inAnswerIndex, inValue);
        }

        /// <summary>
        /// Makes the text of the answer underlined
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inAnswerIndex">The answer index of the question</param>
        /// <param name="inValue">True to make it underlined, false to make it normal</param>
        public void SetAnswerUnderline(int inQuesIndex, int inAnswerIndex, bool inValue)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.SetAnswerUnderline(inAnswerIndex, inValue);
        }

        /// <summary>
        /// Makes the text of the answer in italics
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inAnswerIndex">The answer index of the question</param>
        /// <param name="inValue">True to make italics, false to make it normal</param>
        public void SetAnswerItalic(int inQuesIndex, int inAnswerIndex, bool inValue)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.SetAnswerItalic(inAnswerIndex, inValue);
        }

        /// <summary>
        /// Changes the color of a topic to the specified one.
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inTopicIndex">The topic index of the question</param>   
        /// <param name="inHTMLColor">An HTML formatted color, like #FF0000 for red} </param>       
        public void SetTopicColor(int inQuesIndex, int inTopicIndex, string inHTMLColor)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.SetTopicColor(inTopicIndex, ColorTranslatorCompat.FromHtml(inHTMLColor).ToArgb());
        }

        /// <summary>
        /// Makes the text of the topic bold
        /// </summary>
        /// <param name="inQuesIndex">The current question index</param>
        /// <param name="inTopicIndex">The topic index of the question</param>
        /// <param name="inValue">True to make it bold, false to make it normal</param>
        public void SetTopicBold(int inQuesIndex, int inTopicIndex, bool inValue)
        {
            ExecuteQuestion ques = this.GetQuestionByIdx(inQuesIndex, true);
            if (ques != null)
                ques.SetTopicBold(inTopicIndex, inValue);
        }

        #endregion Property Access
    }
}
