/*
 * Drives one interview through the survey: it routes validation, jump, expression and
 * silent-capture calls to the user-logic object in mUserLogic, and it initialises or resets the
 * engine and its current subject. Init must run first, because it loads the survey, builds the
 * question list and user logic, and prepares the question arrays. ResetWithoutSurveyInitScript
 * then either starts a new subject or reopens the existing one, and ends by calling the InnerReset
 * and InnerResetPostUI hooks that subclasses override. Calls made for super-grid questions switch
 * the current iteration to the question's own iteration and switch it back afterwards. Log lines
 * go to mInfo through the DoEmulatorMessage overloads, and many of these methods swallow
 * exceptions so a failure gives a default result instead of stopping the interview.
 */
using SurveyToGo.UserLogic.Interfaces;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using SurveyToGo.Logic;

using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Impl;
using System.Data;

using Lorbenix.GenericLib;

namespace SurveyToGo.ExecuteEngines
{
    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, SurveyToGo.Logic.ISubjectAdditionalData
    {
        #region Emulator Dummy

        // Dummy Run flag
        public bool IsDummyRun
        {
            // mIsDummyRun controls SendSetDummyWeights and, in InitNewSubjectValues, marks each
            // new subject as IsDummyGenerated.
            get { return mIsDummyRun; }
            set { mIsDummyRun = value; }
        }

        /// <summary>
        /// When true, ValidateQuestion turns every failed validation into a pass, logs it as
        /// skipped and clears the message.
        /// </summary>
        public bool IgnoreValidationRules
        {
            get { return mIgnoreValidationRules; }
            set { mIgnoreValidationRules = value; }
        }

        public bool IgnoreEntranceRules
        {
            get { return mIgnoreEntranceRules; }
            set { mIgnoreEntranceRules = value; }
        }

        /// <summary>
        /// Sends generator weights to the user logic only during a dummy run, passing the question
        /// index 1-based (mIdx + 1) with the user-facing iteration index. Returns false both when
        /// it is not a dummy run and when the call throws, so callers cannot tell these apart.
        /// </summary>
        public bool SendSetDummyWeights(ExecuteQuestion inQuestion, int[] inArray)
        {
            bool returnVal = false;
            // The catch swallows any exception, including a NullReferenceException from a null
            // inQuestion or mUserLogic, and the result stays false.
            try
            {
                if (mIsDummyRun)
                {
                    returnVal = mUserLogic.OnSetDummyGeneratorWeights(inQuestion.mIdx + 1, GetCurrentIterationIdxUser(), inArray);
                }
            }
            catch (Exception)
            {
            }
            return returnVal;
        }
        #endregion

        #region UserLogic

        /// <summary>
        /// Starts with empty reason strings and asks the user logic for the result. It lets a
        /// repeated soft warning through, translates the failure text, and honours the ignore
        /// flags. When there is no user logic, the result stays true and only UpdateErrorMsg runs.
        /// </summary>
        protected virtual bool ValidateQuestion(ExecuteQuestion inQues, IdxChangeEventArgs e)
        {
            bool result = true;

            e.Reason = String.Empty;
            e.ReasonForLog = String.Empty;

            if (mUserLogic != null)
            {
                string errMsgWOEmu = string.Empty;
                int outIdString;
                eValidationWarning warning;

                // In a super-grid chapter the user logic must evaluate the iteration this question
                // belongs to. The current iteration is therefore set to the last ID taken from
                // PreSetIterationValue, the question is validated, and the saved iteration ID is
                // restored.
                if (this.SupportsSuperGrid && inQues.LogicQuestion.Chapter.SuperGrid)
                {
                    int currentIterationID = this.CurrentIterationChapterIterationID;
                    this.SetCurrentIteration(ChapterIterationValueBase.GetLastIterationIDFromIterationValue(inQues.PreSetIterationValue));
                    result = this.mUserLogic.ValidateQuestion(inQues.mIdx, inQues.SeenSoft, out outIdString, out errMsgWOEmu, out warning);
                    this.SetCurrentIteration(currentIterationID);
                }
                else
                {
                    result = this.mUserLogic.ValidateQuestion(inQues.mIdx, inQues.SeenSoft, out outIdString, out errMsgWOEmu, out warning);
                }

                // A soft warning that was already shown for this question passes the second time.
                // For example, a first failure with id 7 records 7 at AddSoftValidationDisplayed
                // below; on the next attempt WasSoftValidationDisplayed(7) is true and result
                // becomes true.
                if (outIdString > 0 && warning == eValidationWarning.evwSoft)
                {
                    if (inQues.WasSoftValidationDisplayed(outIdString))
                    {
                        this.DoEmulatorMessage(inQues, String.Format("Not Displaying soft validation[{0}] again: {1}", outIdString, errMsgWOEmu));
                        result = true;
                    }
                }
                // This check runs after the repeat check above, so the first soft failure still
                // blocks and is only recorded here. Only failures with a positive id get
                // translated text from the survey.
                if (!result && outIdString > 0)
                {
                    errMsgWOEmu = mSurvey.GetTranslatedValidationText(inQues.LogicQuestion.ID, errMsgWOEmu, outIdString);
                    e.Reason = errMsgWOEmu;

                    if (warning == eValidationWarning.evwSoft)
                    {
                        inQues.AddSoftValidationDisplayed(outIdString);
                    }
                }
                // Either the engine-wide flag or the question's own effective flag turns the
                // failure into a pass and empties the message, so e.Reason ends up empty.
                if (!result)
                {
                    if (this.IgnoreValidationRules || inQues.EffectiveIgnoreValidationRules)
                    {
                        this.DoEmulatorMessage(inQues, "Not Validated SKIPPING!!!!: " + errMsgWOEmu);
                        result = true;
                        errMsgWOEmu = string.Empty;
                    }
                }

                // This overwrites the value set above. When a repeated soft warning passed,
                // e.Reason still holds the user logic's message, but UpdateErrorMsg below receives
                // null because result is true.
                e.Reason = errMsgWOEmu;
            }

            // null is passed on a pass, which clears any message the question showed from an
            // earlier failed attempt.
            inQues.UpdateErrorMsg(result ? null : e.Reason);
            return result;
        }

        /// <summary>
        /// Returns -1 when there is no jump, a question index for a question jump, or the intro
        /// page of a chapter for a chapter jump. Any other result is returned as the negative code
        /// -(int)jumpResult - 1 for the caller to act on; for example, a result whose integer value
        /// is 3 gives -4. outFilteredOut receives the question ID on filter or cancel and is -1
        /// otherwise.
        /// </summary>
        protected int GetJumpInfo(SurveyToGo.Logic.Question inQues, System.Text.StringBuilder inSbLog, int inCurrPage, out int outFilteredOut)
        {
            int outPage = -1;
            int outQuesIdx = -1;
            outFilteredOut = -1;

            if (mUseRules && mUserLogic != null)
            {
                // Jump rules are evaluated only outside super-grid chapters, or when this engine
                // does not support super grids; otherwise -1 is returned.
                if (!inQues.Chapter.SuperGrid || !SupportsSuperGrid)
                {
                    string outResultString;
                    eJumpQuestionResult jumpResult = mUserLogic.JumpQuestion(inQues.mIdx, out outQuesIdx, out outResultString);
                    if (!String.IsNullOrEmpty(outResultString))
                    {
                        inSbLog.AppendLine(outResultString);
                    }

                    if (jumpResult == eJumpQuestionResult.ejqrIndex)
                    {
                        // -1 from JumpQuestion means there is no target. A target index that
                        // GetQuestionByIdx cannot resolve also leaves outPage at -1, so it acts as
                        // no jump.
                        if (outQuesIdx != -1)
                        {
                            ExecuteQuestion destQues = GetQuestionByIdx(outQuesIdx, true);

                            if (destQues != null)
                            {
                                outPage = outQuesIdx;
                                inSbLog.AppendFormat("Page[{0}]: Jumping to {1} RULE: {2} JUMP RULE", inCurrPage + 1, destQues.GetEMUName(), inQues.GetEMUName());
                            }
                        }
                    }
                    else if (jumpResult == eJumpQuestionResult.ejqrChapter)
                    {
                        // For chapter jumps outQuesIdx holds a chapter ID, which is mapped through
                        // mChapterIntros to that chapter's intro page. A chapter ID missing from
                        // the map gives no jump. The log shows the page number 1-based (inCurrPage
                        // + 1).
                        if (mChapterIntros.ContainsKey(outQuesIdx))
                        {
                            outPage = mChapterIntros[outQuesIdx];
                            inSbLog.AppendFormat("Page[{0}]: Jumping to Chapter[{1}] RULE: {2} JUMP RULE", inCurrPage + 1, outQuesIdx, inQues.GetEMUName());
                        }
                    }
                    else
                    {
                        // On filter or cancel, the ID of the question that ended the interview is
                        // recorded and the subject is marked as finished by a rule before the
                        // negative code is produced below.
                        if (jumpResult == eJumpQuestionResult.ejqrFilter ||
                            jumpResult == eJumpQuestionResult.ejqrCancel)
                        {
                            // couldn't already be terminated.
                            outFilteredOut = inQues.ID;
                            // update in case we didn't set about to terminate on page load
                            mCurrSubject.FinishBy = eSubjectFinishedBy.FinishByRule;
                        }
                        else if (jumpResult == eJumpQuestionResult.ejqrFilter)
                        {
                            DoLastHandledQuestion(inQues.mIdx);
                            // update in case we didn't set about to terminate on page load
                            mCurrSubject.FinishBy = eSubjectFinishedBy.FinishByRule;
                        }
                        // And finally set it so the GoNext can perform all the work and stop executing.
                        // note that outPage is delayed.
                        outPage = (int)jumpResult * -1 - 1;
                    }

                }
            }
            return outPage;
        }

        /// <summary>
        /// we ask our user logic what are the possible jumps from this question.
        /// </summary>
        /// <param name="outQuestionJumpArray">array of questions. item is NOT IN CHAPTER_INTRO</param>
        /// <param name="outChapterJumpArray"></param>
        protected internal void GetJumpToArray(ExecuteQuestion inQuestion,
                                                out int[] outQuestionJumpArray, out int[] outChapterJumpArray)
        {
            // Empty arrays are the defaults, so callers get arrays rather than null when there is
            // no user logic or GetJumpOptions returns nothing.
            int[] questionJumpArray = new int[0];
            int[] chapterJumpArray = new int[0];

            if (mUserLogic != null)
            {
                IDestinationOptions destinationOptions = mUserLogic.GetJumpOptions(inQuestion.mIdx);
                if (destinationOptions != null)
                {
                    questionJumpArray = destinationOptions.QuestionIndices;
                    chapterJumpArray = destinationOptions.ChapterIDs;
                }
            }
            outQuestionJumpArray = questionJumpArray;
            outChapterJumpArray = chapterJumpArray;
        }

        /// <summary>
        /// The previous chapter (mLastCheckedChapter) is passed along, so the chapter knows where
        /// navigation came from.
        /// </summary>
        protected void StartChapter(ExecuteChapter inChapter, bool inGoingBack)
        {
            inChapter.StartChapter(mLastCheckedChapter, inGoingBack);
        }

        protected void EndChapter(ExecuteChapter inChapter, bool inGoingBack)
        {
            // The last checked chapter is ended only when moving to a different chapter or to
            // none. Moving to a chapter with the same ID does not end it. This method does not
            // update mLastCheckedChapter.
            if (mLastCheckedChapter != null)
            {
                if (inChapter == null || (mLastCheckedChapter.ID != inChapter.ID))
                {
                    mLastCheckedChapter.EndChapter(inChapter, inGoingBack);
                }
            }
        }

        protected virtual void StartQuestion(ExecuteQuestion inQues)
        {
            // When the question holds personally identifiable information, each active recorder
            // (sound, user-logic sound, video) is flagged IsPII. Recorders that are not running
            // are left as they are. Errors are swallowed, so flagging never stops the question
            // from starting.
            inQues.StartQuestion(UserLogicForCalls);

            try
            {
                if (inQues != null && inQues.LogicQuestion != null && inQues.LogicQuestion.ContainsPersonallyIdentifiableInformation)
                {
                    if (SoundRec != null && SoundRec.Recording)
                        SoundRec.IsPII = true;
                    if (SoundRecUL != null && SoundRecUL.Recording)
                        SoundRecUL.IsPII = true;
                    if (VideoRec != null && VideoRec.Capturing)
                        VideoRec.IsPII = true;
                }
            }
            catch { /* ignore errors */ }
        }

        /// <summary>
        /// Subclasses can override this to hand a different logic object to question start and end.
        /// By default it is mUserLogic.
        /// </summary>
        protected virtual IUserLogic UserLogicForCalls
        {
            get { return mUserLogic; }
        }

        /// <summary>
        /// In the base class the getter always returns null and the setter discards the value, so
        /// EndQuestion reports no redirect unless a subclass stores one.
        /// </summary>
        protected virtual KeyValuePair<string, int>? PreformedRedirectTo
        {
            get { return default(KeyValuePair<string, int>?); }
            set { }
        }

        // save it if we sent this to the survey before by redirect.
        protected virtual KeyValuePair<string, int>? FirstPreformedRedirectTo
        {
            get { return default(KeyValuePair<string, int>?); }
            set { }
        }

        // gets if a GoTo or CloseInterview was performed.
        protected virtual void EndQuestion(ExecuteQuestion inQues, out IdxChangeEventArgs outPerformedGoTo, out KeyValuePair<string, int>? outPreformedRedirect)
        {
            // Both outputs are cleared before and after the call, and mPerformEndQuestion is true
            // only while inQues.EndQuestion runs. As a result, only a GoTo or redirect raised by
            // this question's end handler is returned, and nothing carries over to the next call.
            mPerformedGoTo = null;
            PreformedRedirectTo = null;

            mPerformEndQuestion = true;
            inQues.EndQuestion(UserLogicForCalls);
            mPerformEndQuestion = false;

            outPerformedGoTo = mPerformedGoTo;
            outPreformedRedirect = PreformedRedirectTo;

            PreformedRedirectTo = null;

            mPerformedGoTo = null;
        }

        /// <summary>
        /// Handles questions that are answered without the respondent, and only those visible to
        /// rules. Expression questions get their calculated value as a text answer, and silent
        /// multimedia questions run their capture. Other question types are ignored.
        /// </summary>
        protected void HandleSilentQuestions(ExecuteQuestion inQues, StringBuilder inSbLog)
        {
            if (inQues.RulesVisible)
            {
                switch (inQues.QuestionType)
                {
                    case eQuestionType.eqtExpression:
                        if (inQues.LogicQuestion.CalculateExpression)
                        {
                            string calcResult = String.Empty;
                            bool performed = true;
                            string scriptLog = String.Empty;

                            if (mUserLogic != null)
                            {
                                // With CalcOnlyOneTime set and a non-empty stored answer, the
                                // stored text is reused and the expression is not run again.
                                // Without user logic, calcResult stays empty and performed stays
                                // true, so the answer is set to empty and logged as "= []".
                                if (!inQues.LogicQuestion.CalcOnlyOneTime || !WasCalced(inQues, out calcResult))
                                {
                                    // mPerformingExpression is raised only for the duration of the
                                    // calculation. Super-grid questions swap in their own
                                    // iteration as in ValidateQuestion.
                                    mPerformingExpression = true;
                                    if (SupportsSuperGrid && inQues.LogicChapter.SuperGrid)
                                    {
                                        int currentIterationID = this.CurrentIterationChapterIterationID;
                                        this.SetCurrentIteration(ChapterIterationValueBase.GetLastIterationIDFromIterationValue(inQues.PreSetIterationValue));
                                        calcResult = mUserLogic.CalcQuestionExpression(inQues.mIdx, out performed, out scriptLog).ToString();
                                        this.SetCurrentIteration(currentIterationID);
                                    }
                                    else
                                    {
                                        calcResult = mUserLogic.CalcQuestionExpression(inQues.mIdx, out performed, out scriptLog).ToString();
                                    }
                                    mPerformingExpression = false;
                                }
                            }
                            // The answer is written even when it was reused, which leaves the
                            // stored value unchanged.
                            inQues.CurrSubjectAnswer.TextAnswer = calcResult;
                            inQues.SetAfterVisit(false);
                            if (inSbLog != null)
                            {
                                if (performed)
                                {
                                    inSbLog.AppendFormat("\t{0}\n\tExpression: = [{1}]\r\n", inQues.GetEmuFull(string.Empty), calcResult);
                                }
                                else
                                {
                                    inSbLog.AppendFormat("\t{0}\n\tExpression: FAILED: [{1}]\r\n", inQues.GetEmuFull(string.Empty), scriptLog);
                                }
                            }
                        }
                        break;

                    case eQuestionType.eqtMultimedia:
                        if (inQues.IsSilent)
                        {
                            // On success the answered question is logged through
                            // DoEMUQuestionWasAnswered; on failure only its full emulator
                            // description is logged.
                            bool succeeded = inQues.SilentCaptureResult();
                            inQues.SetAfterVisit(false);
                            if (inSbLog != null)
                            {
                                if (succeeded)
                                {
                                    inSbLog.Append("\tSilent Capture Result: Success\n");
                                    DoEMUQuestionWasAnswered(inQues, inSbLog, "\t", true);
                                }
                                else
                                {
                                    inSbLog.Append("\tSilent Capture Result: Failed\n");
                                    inSbLog.Append(inQues.GetEmuFull("\t"));
                                    inSbLog.Append("\n");
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the stored answer is not empty and its text is non-null and
        /// non-empty. Any exception gives false, which makes the caller calculate again.
        /// </summary>
        private bool WasCalced(ExecuteQuestion inQues, out string outResult)
        {
            bool res = false;
            outResult = String.Empty;

            try
            {
                if (!inQues.CurrSubjectAnswer.IsEmpty())
                {
                    outResult = inQues.CurrSubjectAnswer.TextAnswer;
                    res = outResult != null && outResult != String.Empty;
                }
            }
            catch { }

            return res;
        }

        /// <summary>
        /// Reports whether any of the three option lists is non-empty. Unlike GetJumpToArray, it
        /// also counts OtherOptions. Returns false with no user logic or no options.
        /// </summary>
        protected internal bool QuestionHasJumpRules(ExecuteQuestion inQuestion)
        {
            bool haveJumps = false;
            if (mUserLogic != null)
            {
                IDestinationOptions destinationOptions = mUserLogic.GetJumpOptions(inQuestion.mIdx);
                if (destinationOptions != null)
                {
                    haveJumps = destinationOptions.QuestionIndices.Length != 0 ||
                                destinationOptions.ChapterIDs.Length != 0 ||
                                destinationOptions.OtherOptions.Length != 0;
                }
            }
            return haveJumps;
        }

        #endregion

        #region Reset/Restart/init functions
        /// <summary>
        /// Hook with no base behaviour. ResetWithoutSurveyInitScript calls it just before
        /// InnerResetPostUI.
        /// </summary>
        protected virtual void InnerReset(bool inResetSubject) { }

        /// <summary>
        ///  Overloads do not forget to call "base.InnerResetPostUI(inResetSubject);"
        /// </summary>
        /// <param name="inResetSubject"></param>
        protected virtual void InnerResetPostUI(bool inResetSubject) { }

        /// <summary>
        /// Scores are calculated on the engine's current subject through ScoreModel. Any exception,
        /// such as a missing score model, is swallowed.
        /// </summary>
        public void CalcScore(Subject ioSubject)
        {
            try
            {
                this.ScoreModel.CalcSubjectScores(this.mCurrSubject);
            }
            catch { }
        }

        /// <summary>
        /// Prepares the engine for a new or reopened interview in this order: work out the status,
        /// reset the position, clear per-run state, then create a new subject or reload and
        /// randomise the existing one. It then clears cached values and providers, calls the two
        /// reset hooks, and clears the header attachment.
        /// </summary>
        public void ResetWithoutSurveyInitScript(bool inResetSubject, Assigning inAssigning, Task inTask, bool inEditMode, int inGeoRegion = -1)
        {
            EnableExecutionMgr();

            // Reopening an existing subject: expired, canceled, internally approved and completed
            // subjects open as EditCompleted, and every other status opens as EditNotCompleted. A
            // new subject, or no subject at all, gives New.
            if (!inResetSubject && mCurrSubject != null)
            {
                // This is read before the first-time-after-return flags are cleared below, so the
                // engine keeps the value they had on entry.
                mFirstTimeAfterReturn = mCurrSubject.FirstTimeOpenedAfterReturned;

                if (mCurrSubject.Status == eSubjectStatus.Expired)
                    mCurrSubjectStatus = eSurveyStatus.EditCompleted;
                else if (mCurrSubject.Status == eSubjectStatus.Canceled)
                    mCurrSubjectStatus = eSurveyStatus.EditCompleted;
                else if (mCurrSubject.Status == eSubjectStatus.InternalApproved)
                    mCurrSubjectStatus = eSurveyStatus.EditCompleted;
                else if (mCurrSubject.Completed)
                    mCurrSubjectStatus = eSurveyStatus.EditCompleted;
                else
                    mCurrSubjectStatus = eSurveyStatus.EditNotCompleted;

                // Net duration keeps counting only when the survey allows it and the subject is
                // completed or was completed when it was returned.
                if (mSurvey.ContinueNetDurationCounting && (mCurrSubject.Completed || mCurrSubject.FirstTimeOpenedAfterReturnedWasCompleted))
                    mCurrSubject.ContinueNetDurationCounting = true;
            }
            else
            {
                mCurrSubjectStatus = eSurveyStatus.New;
            }

            // A position reset is considered for a new subject, a completed subject, or a returned
            // subject opened for the first time since its return. The first-time flags are
            // consumed inside, so a returned subject triggers this only on its first reopening.
            if (inResetSubject || (mCurrSubject != null && mCurrSubject.Completed) || (mCurrSubject != null && mCurrSubject.IsReturned && mCurrSubject.FirstTimeOpenedAfterReturned))
            {
                bool completedReturn = false;
                if (mCurrSubject != null && mCurrSubject.FirstTimeOpenedAfterReturned)
                {
                    completedReturn = mCurrSubject.FirstTimeOpenedAfterReturnedWasCompleted;
                    mCurrSubject.FirstTimeOpenedAfterReturnedWasCompleted = false;
                    mCurrSubject.FirstTimeOpenedAfterReturned = false;
                    mCurrSubject.SavedForSurveyor = false;
                }

                // A subject that was uploaded after being stopped, and is not completed, keeps its
                // position unless it was completed at the time it was returned.
                if ((mCurrSubject == null || !mCurrSubject.IsUploadAfterStopped || mCurrSubject.Completed) || completedReturn)
                {
                    //reset interview when:                                                                                                                     
                    //A NEW COMPLETE RECORD has been created, including after a download data and restoring the original file.                                 
                    //A COMPLETE RECORD has been returned, and then picked up again in a new version or the same version (regardless it is in a new session or not)
                    //A FILTERED has been retuned, and the current version is the same as the retuned version in the same session                               
                    //Explanation for not reset when: A FILTERED has been retuned, and the current version is the same as the retuned version, but in a NEW Session. This must continue filtering, back to the same question.
                    mCurrArrayIndex = -1;
                    // The question index, the iteration, the page index and the last checked
                    // chapter are cleared together, so navigation starts again from before the
                    // first page.
                    ClearCurrentIteration();
                    mCurrPageArrayIndex = -1;
                    mLastCheckedChapter = null;
                }
            }

            // Done for both new and reopened subjects: quota checking is turned back on, the
            // raised flag and the last handled question are cleared, and the buckets are rebuilt.
            mEditMode = inEditMode;
            mCheckQuotas = true;
            mFlagRaised = false;
            mLastHandledQuestion = null;
            ResetBuckets();

            if (inResetSubject)
            {
                // The new subject takes mNextSubjectID and gets its assigning and task details.
                // InitQuestionsArray runs before GetQuestionOrder, so QuestionIDsByOrder records
                // the order of the freshly built question array.
                this.RunningDuration = 0; // 0 secs
                mCurrSubject = new Subject(mNextSubjectID, mSurvey.ID);
                mCurrSubject.GetInfoFromAssigning(inAssigning);
                mCurrSubject.GetInfoFromTask(inTask);
                InitNewSubjectValues(mCurrSubject);

                InitQuestionsArray(false);
                mCurrSubject.QuestionIDsByOrder = GetQuestionOrder(mQuestions);

                // When the current language ID is not found, the start message leaves out the
                // language part.
                SurveyLanguage surveyLanguage = mSurvey.SurveyLanguages.GetByID(mSurvey.CurrentLanguageID);
                this.CurrentSubject.CustomColumns.SetString(SubjectCustomColumns.eColumns.LastUsedLanguage, this.LangInfo);
                DoEmulatorMessage(string.Format("***** Subject started {0} *****", surveyLanguage != null ? ("Language: " + surveyLanguage.Name) : string.Empty), true);

                mEngineData.NavigationData = new NavigationData();
                
                #region Geo region answer

                // -1 means no region was requested. When the region ID is among the question's
                // answers, it becomes the answer and the answer is marked not null. Otherwise the
                // answer ID is set to 0 (other region), SetAnswerNull is not called, and the log
                // explains the substitution.
                if(inGeoRegion != -1)
                {
                    Question geoQ = mSurvey.GetGeoRegionQuestion();
                    if(geoQ != null)
                    {
                        ExecuteQuestion execQ = GetQuestionByID(geoQ.ID);
                        StringBuilder outSbToLog = new StringBuilder();
                        execQ.ResetSubjectAnswer();
                        
                        if (execQ.LogicQuestion.Answers.FindByID(inGeoRegion) != null)
                        {
                            execQ.CurrSubjectAnswer.IDAnswer = inGeoRegion;
                            execQ.SetAnswerNull(false);
                        }
                        else
                        {
                            outSbToLog.AppendLine(string.Format("Requested GeoGuidance Region[{0}] not found, setting to Other Region", inGeoRegion));
                            execQ.CurrSubjectAnswer.IDAnswer = 0; //Set to other region
                        }
                        DoEMUQuestionWasAnswered(execQ, outSbToLog, "\t");
                        DoEmulatorMessage(outSbToLog.ToString());
                    }
                }

                #endregion

            }
            else
            {
                // A reopened subject loads the serialized bag only when mInfo is not loaded yet,
                // then randomises the survey.
                if (mInfo == null) LoadSerBag();

                RandomizeSurvey();
            }

            // The cached base subject row and the setting for treating null answers are cleared,
            // so nothing from the previous subject is used.
            mBaseSubjectRow = null;
            mTreatIsNullAnswersAsNull = null;

            // Sink all recordings!
            mSilentRecordingSinkQuestionID = -1;
            // -1 means no question is chosen as the sink for silent recordings. The survey's
            // execution providers are cleared.
            mSurvey.ClearExecutionProviders();

            // InnerReset runs first and InnerResetPostUI second. Overrides of InnerResetPostUI
            // should call the base as its summary asks.
            InnerReset(inResetSubject);
            InnerResetPostUI(inResetSubject);

            // The header attachment is cleared: an empty Guid, a percentage of -1, and no fill
            // width.
            this.HeaderAttachment = Guid.Empty;
            this.HeaderAttachmentPercentage = -1;
            this.HeaderAttachmentFillWidth = false;

        }

        /// <summary>
        /// Lets callers run only the post-UI reset hook, without the rest of the reset.
        /// </summary>
        public void ResetPostUI(bool inResetSubject)
        {
            InnerResetPostUI(inResetSubject);
        }

        /// <summary>
        /// Logs the name, user-facing index and ID of the current iteration. Any exception, for
        /// example when there is no current iteration, is swallowed.
        /// </summary>
        internal void EMUPrintStartIter()
        {
            try
            {
                this.DoEmulatorMessage(string.Format("Starting iteration Name: [{0}] Index: {1} ID:{2}", this.GetCurrentIterationName(), this.GetCurrentIterationIdxUser(), this.GetCurrentIterationID()));
            }
            catch { }
        }

        #endregion

        #region Methods for ISubjectAdditionalData

        /// <summary>
        /// Returns 0 when no mInfo is loaded.
        /// </summary>
        public int GetSurveySessionsCount()
        {
            int ret = 0;
            if (this.mInfo != null)
                ret = this.mInfo.GetSurveySessionsCount();
            return ret;
        }

        public void AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction inAction)
        {
            this.AddSurveyDuration(inAction, false);
        }

        /// <summary>
        /// Takes the duration from CurrentSubject.ClientDuration, or -1 when there is no subject,
        /// and stamps the entry with the current local time.
        /// </summary>
        public void AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction inAction, bool inSingle)
        {
            int durationSec = -1;
            if (this.CurrentSubject != null)
            {
                durationSec = this.CurrentSubject.ClientDuration;
            }
            AddSurveyDuration(inAction, inSingle, durationSec, DateTime.Now);
        }

        /// <summary>
        /// Updates idle time and session count in the subject's custom columns, and appends the
        /// entry to mInfo's duration log. It then passes some actions on to the parent survey. The
        /// parent step runs even when mInfo is null, and any exception is swallowed.
        /// </summary>
        public void AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction inAction, bool inSingle, int inDuration, DateTime inTimestamp)
        {
            try
            {
                if (this.mInfo != null)
                {
                    int idleDuration = -1;
                    if (this.mCurrSubject != null)
                    {
                        try
                        {
                            // The previous entry is read before this one is appended below. Both
                            // the idle gap and the session count compare against that earlier
                            // entry.
                            SurveyDurationLog lastDurLog = (this.mInfo.SurveyDurationLogs.Count > 0) ? this.mInfo.SurveyDurationLogs[this.mInfo.SurveyDurationLogs.Count - 1] : null;

                            idleDuration = this.mCurrSubject.CustomColumns.GetInt(SubjectCustomColumns.eColumns.IdleDuration, 0);
                            // A ShowSurvey right after an EnterSurvey adds the gap to the idle
                            // time. For example, with a stored idle time of 5 and ShowSurvey
                            // arriving 12 seconds after EnterSurvey, idle becomes 17. On
                            // EnterSurvey the session count goes up by one. When that column is
                            // missing, it starts from 1 if an earlier entry exists and from 0
                            // otherwise, so the first entry gives 1.
                            if (inAction == SurveyDurationLog.eSurveyDurationAction.ShowSurvey)
                            {
                                if (lastDurLog != null && lastDurLog.Action == SurveyDurationLog.eSurveyDurationAction.EnterSurvey)
                                {
                                    TimeSpan diffTime = inTimestamp - lastDurLog.Timestamp;
                                    idleDuration += (int)diffTime.TotalSeconds;
                                }
                            }
                            else if (inAction == SurveyDurationLog.eSurveyDurationAction.EnterSurvey)
                            {
                                //When the log record is "Resumed", assume that the interview was created. set the number of sessions to include this new one.
                                this.mCurrSubject.CustomColumns.SetIntOrClear(SubjectCustomColumns.eColumns.NumberOfSessions, this.mCurrSubject.CustomColumns.GetInt(SubjectCustomColumns.eColumns.NumberOfSessions, (lastDurLog != null) ? 1 : 0) + 1, 1);
                            }

                            // Idle time is written back for every action, including actions that
                            // did not change it.
                            this.mCurrSubject.CustomColumns.SetIntOrClear(SubjectCustomColumns.eColumns.IdleDuration, idleDuration, 0);
                        }
                        catch { }
                    }

                    this.DoEmulatorMessage(string.Format("Adding to SurveyDurationLog: Action[{0}],  CurrDuration[{1}], IdleDuration[{2}]", inAction, inDuration, idleDuration));
                    this.mInfo.AddSurveyDuration(inAction, inDuration, inTimestamp);
                }
                if (this.GetParentSurvey() != null)
                {
                    // ShowSurvey and EnterSurvey are passed to the parent with inSingle false.
                    // StartChildSurvey is passed on with inSingle true, so the parent does not
                    // pass it on again. All other actions stay at this level.
                    if (inAction == SurveyDurationLog.eSurveyDurationAction.ShowSurvey || inAction == SurveyDurationLog.eSurveyDurationAction.EnterSurvey)
                    {
                        this.GetParentSurvey().AddSurveyDuration(inAction, false, inDuration, inTimestamp);
                    }
                    else if (inAction == SurveyDurationLog.eSurveyDurationAction.StartChildSurvey)
                    {
                        if (!inSingle)
                        {
                            this.GetParentSurvey().AddSurveyDuration(inAction, true, inDuration, inTimestamp);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Written only when mInfo exists. A non-null location first goes through
        /// GDPRHandleLocation with false, then the line is logged. Errors are swallowed.
        /// </summary>
        public void AddLocationLog(LocationLogEntry.eLocationLogAction inAction, string inComment, ILocation inLocation)
        {
            try
            {
                if (this.mInfo != null)
                {
                    if (inLocation != null)
                    {
                        this.GDPRHandleLocation(inLocation, false);
                    }
                    this.mInfo.AddLocationLogLine(inAction, inComment, inLocation);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the survey's organization ID, the survey ID and the surveyor's user ID (null when
        /// there is no surveyor) to the settings passed to mInfo.
        /// </summary>
        public void SetAppSettings(bool inUseGPS, bool inAlwaysUpdateGPSonNewInterviews, bool inConstantGPSDataForPosition,
            bool inUseStaleTimeout, int inGPSStaleTimeOut, uint inSampleGPSDataForPositionTimeInterval, bool inUseOnlyGPSHardware = true)
        {
            try
            {
                if (this.mInfo != null)
                {
                    this.mInfo.SetAppSettings(this.mSurvey.mOrganizationID, mSurvey.ID, this.mSurveyor?.mUserID, inUseGPS, inAlwaysUpdateGPSonNewInterviews, inConstantGPSDataForPosition, 
                        inUseStaleTimeout, inGPSStaleTimeOut, inSampleGPSDataForPositionTimeInterval, inUseOnlyGPSHardware);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Methods for ISubjectAdditionalData

        /// <summary>
        /// Each simpler DoEmulatorMessage overload fills in default flags and ends in the
        /// three-argument version.
        /// </summary>
        public void DoEmulatorMessage(string inMessage)
        {
            this.DoEmulatorMessage(inMessage, false);
        }

        public void DoEmulatorMessage(string inMessage, bool inUL)
        {
            this.DoEmulatorMessage(inMessage, inUL, false);
        }

        /// <param name="inUL">Is a standard message for UL (e.g. WriteSubjectData)</param>
        public void DoEmulatorMessage(string inMessage, bool inUL, bool inIsError)
        {
            // The message goes to mInfo's log only when mInfo exists. Exceptions are swallowed, so
            // logging never interrupts execution.
            try
            {
                if (this.mInfo != null)
                {
                    this.mInfo.AddLogLine(inMessage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The line is prefixed with "Error: ". A format string that does not match inParams throws
        /// a FormatException, which is swallowed, so the line is dropped.
        /// </summary>
        public void AddSurveyErrorLog(string inFormat, params object[] inParams)
        {
            try
            {
                if (this.mInfo != null)
                {
                    this.mInfo.AddLogLine("Error: " + string.Format(inFormat, inParams));
                }
            }
            catch { }
        }

        public void DoEmulatorMessage(ExecuteQuestion inQuestion, string inMessage)
        {
            this.DoEmulatorMessage(inQuestion, null, inMessage);
        }

        /// <summary>
        /// Prefixes the message with the question's emulator name and, when given, the iteration.
        /// For example, message "x", name N and iteration "3" give "N [IID=3]: x". A null question
        /// leaves the message unchanged.
        /// </summary>
        public void DoEmulatorMessage(ExecuteQuestion inQuestion, string inIteration, string inMessage)
        {
            if (inQuestion != null)
            {
                if (!string.IsNullOrEmpty(inIteration))
                {
                    inMessage = string.Format("{1} [IID={2}]: {0}", inMessage, inQuestion.GetEMUName(), inIteration);
                }
                else
                {
                    inMessage = string.Format("{1}: {0}", inMessage, inQuestion.GetEMUName());
                }
            }
            this.DoEmulatorMessage(inMessage, false);
        }

        /// <summary>
        /// The chapter index is shown 1-based. For example, Idx 0 with ID 42 gives "C[1]SID[42]:
        /// msg". A null chapter leaves the message unchanged.
        /// </summary>
        public void DoEmulatorMessage(ExecuteChapter inChapter, string inMessage)
        {
            if (inChapter != null)
            {
                inMessage = string.Format("C[{1}]SID[{2}]: {0}", inMessage, inChapter.LogicChapter.Idx + 1, inChapter.ID);
            }
            this.DoEmulatorMessage(inMessage);
        }

        public void DoEmulatorMessage(SurveyToGo.Logic.Chapter inChapter, string inMessage)
        {
            if (inChapter != null)
            {
                inMessage = string.Format("C[{1}]SID[{2}]: {0}", inMessage, inChapter.Idx + 1, inChapter.ID);
            }
            this.DoEmulatorMessage(inMessage);
        }

        /// <summary>
        /// Loads the serialized bag, copies the survey's location store, and records the device
        /// type, ignoring any failure to read it. Dummy runs set the dummy flag. The subclass hook
        /// runs last, so it can override any of these values.
        /// </summary>
        protected void InitNewSubjectValues(Subject ioSubject)
        {
            LoadSerBag();

            ioSubject.LocationStoreID = mSurvey.LocationStoreID;

            try
            {
                ioSubject.CustomColumns.SetInt(SubjectCustomColumns.eColumns.DeviceType, (int)GetDeviceMgr().DeviceType);
            }
            catch { }

            if (mIsDummyRun)
                ioSubject.IsDummyGenerated = true;

            DoInitNewSubjectValues(ioSubject);
        }

        protected virtual void DoInitNewSubjectValues(Subject ioSubject)
        {
        }

        /// <summary>
        /// Loads the data set into Surveys and initialises with the first survey. It passes no
        /// user-logic file paths and no persistent subject. An empty data set returns false with
        /// outError empty.
        /// </summary>
        protected bool Init(DataSet inSurveyDS, Surveyor inSurveyor, int inPageIdx, string inClientVersion, out string outError)
        {
            Surveys surveys = new Surveys();
            surveys.LoadFromDataSet(inSurveyDS, true);

            outError = String.Empty;
            return surveys.Count > 0 && Init(surveys[0], inSurveyor, null, null, null, inPageIdx, inClientVersion, out outError);
        }

        protected string ClientSTGVersion
        {
            get
            {
                return mClientVersion;
            }
        }

        /// <summary>
        /// Builds a read-only list pairing each question's 1-based number with its variable name.
        /// Each item is cast to Question, and an InvalidCastException would reach the catch in
        /// Init.
        /// </summary>
        protected void InitSurveyQuestions()
        {
            List<SurveyQuestion> survQues = new List<SurveyQuestion>();

            foreach (IQuestionRO iQues in mSurvey.Questions)
            {
                Question ques = (Question)iQues;
                SurveyQuestion surveyQues = new SurveyQuestion(ques.mIdx + 1, ques.VariableName);
                survQues.Add(surveyQues);
            }
            mLogicQuestions = survQues.AsReadOnly();
        }

        /// <summary>
        /// Order matters: members are cleared, then the survey, question list, client version and
        /// surveyor are set, then the user logic is built. Buckets, the question array, navigation
        /// data, the persistent subject, the page index and SurveyLoaded follow only when
        /// InitUserLogic succeeds. Otherwise the result is false with outError from InitUserLogic.
        /// An exception is sent to LogErrorHard and also gives false.
        /// </summary>
        public bool Init(Survey inSurvey, Surveyor inSurveyor,
                             string inUserLogicFilePath, string inTempUserLogicFilePath, Subject inPersistentSubject, int inPageIdx, string inClientVersion, out string outError)
        {
            bool res = true;
            outError = String.Empty;

            try
            {
                ClearMembers();

                this.mSurvey = inSurvey;
                InitSurveyQuestions();
                this.mClientVersion = inClientVersion;
                this.mSurveyor = inSurveyor;
                if (InitUserLogic(inUserLogicFilePath, inTempUserLogicFilePath, out outError))
                {
                    ResetBuckets();
                    InitQuestionsArray(true);

                    if (mEngineData != null)
                    {
                        mEngineData.NavigationData = new NavigationData();
                    }

                    if (inPersistentSubject != null)
                    {
                        try
                        {
                            // An exception from assigning the persistent subject is discarded, and
                            // initialisation continues without it.
                            this.CurrentSubject = inPersistentSubject;
                        }
                        catch (Exception e)
                        {
                            e.ToString();
                        }
                    }

                    // The page index is applied only when there is a current question.
                    if (this.CurrQuestion != null)
                    {
                        this.CurrQuestion.PageIdx = inPageIdx;
                    }
                    SurveyLoaded();
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception e)
            {
                LogErrorHard("ExecuteEngine::Init Exception: " + e.ToString());
                res = false;
            }

            return res;
        }

        protected virtual void SurveyLoaded()
        {
        }

        /// <summary>
        /// Clears the quota manager and score model so nothing from a previous survey is carried
        /// into the new one.
        /// </summary>
        private void ClearMembers()
        {
            mQuotaMgr = null;
            mScoreModel = null;
        }

        // virtual method to be overridden by decendent
        protected virtual void LogErrorHard(string inErrorFmt, params object[] inParams)
        {
        }

        /// <summary>
        /// Chooses the path by UseJavaScript. On the compiled path, an assembly of more than one
        /// byte is loaded, ULClassName is instantiated and cast to IUserLogic, and the object is
        /// initialised with this engine. With no assembly and no source, a UserLogicImpl with no
        /// handlers is used. With no assembly but a non-empty source, the result is false and
        /// mUserLogic stays null.
        /// </summary>
        protected bool InitUserLogic(string inUserLogicFilePath, string inTempUserLogicFilePath, out string outError)
        {
            Assembly asemb = null;
            this.mUserLogic = null;

            bool res = false;
            outError = String.Empty;
            if (!this.UseJavaScript)
            {

                try
                {
                    if (this.mSurvey.ULAssembly != null && this.mSurvey.ULAssembly.Length > 1)
                    {
                        asemb = LoadUserLogicAssembly(inUserLogicFilePath, inTempUserLogicFilePath);
                        if (asemb != null)
                        {
                            object obj = asemb.CreateInstance(this.mSurvey.ULClassName);
                            if (obj != null)
                            {
                                // A failed cast throws InvalidCastException, which the outer catch
                                // turns into outError with mUserLogic null.
                                this.mUserLogic = (IUserLogic)obj;
                                this.mUserLogic.Init(this);
                                DoEmulatorMessage("Using CS scripting");

                                try
                                {
                                    // If this second cast fails, mUserLogic stays set but the
                                    // result stays false, so Init treats the load as failed.
                                    this.mUAUserLogic = (IUserAccessiable)obj;
                                    res = true;
                                }
                                catch { }
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(this.mSurvey.ULSource))
                    {
                        // A survey without a script runs on the scripts' base class: no handlers.
                        UserLogicImpl emptyLogic = new UserLogicImpl();
                        this.mUserLogic = emptyLogic;
                        this.mUserLogic.Init(this);
                        this.mUAUserLogic = emptyLogic;
                        res = true;
                    }
                }
                catch (Exception e)
                {
                    outError = e.ToString();
                    LogErrorHard("ExecuteEngine::InitUserLogic Exception: " + e.ToString());
                    this.mUserLogic = null;
                }
            }
            else if (this.mUserLogic == null && !string.IsNullOrEmpty(this.mSurvey.ULSource))
            {
                try
                {
                    // The base CreateUserLogicFromJavaScript returns null, so this path gives
                    // false unless a subclass supplies the logic. Exceptions here record only
                    // e.Message in outError, not the full text.
                    this.mUserLogic = this.CreateUserLogicFromJavaScript(this.mSurvey.ULSource);
                    if (mUserLogic != null)
                    {
                        this.mUserLogic.Init(this);
                        DoEmulatorMessage("Using JavaScript scripting");
                        this.mUAUserLogic = this.mUserLogic.GetUA();
                        res = true;
                    }
                }
                catch (Exception e)
                {
                    outError = e.Message;
                    DoEmulatorMessage("************USERLOGIC NOT LOADED************");
                    DoEmulatorMessage("ExecuteEngine::InitUserLogic (from xml) Exception: " + e.Message);
                    LogErrorHard("ExecuteEngine::InitUserLogic (from xml) Exception: " + e.Message);
                    this.mUserLogic = null;
                }
            }
            return res;
        }

        /// <summary>
        /// The base engine always uses the compiled path in InitUserLogic.
        /// </summary>
        protected virtual bool UseJavaScript
        {
            get { return false; }
        }

        protected virtual IUserLogic CreateUserLogicFromJavaScript(string inSource)
        {
            return null;
        }

        /// <summary>
        /// Returns the user-accessible object set by InitUserLogic. It is null before
        /// initialisation and after a failed load.
        /// </summary>
        public IUserAccessiable UserAccesiableUserLogic
        {
            get { return mUAUserLogic; }
        }

        public bool IsGoingBack()
        {
            return mIsGoingBack;
        }
    }
}
