/*
 * Moves a survey interview between pages, forward and back, and writes emulator log text for the
 * questions on each page. Going forward first checks that the current page may be exited. It then
 * runs the page's leave logic and jump rules and tries candidate pages until one passes its
 * entrance rule, or an end, cancel, filter, redirect or iteration change stops the search. Going
 * back pops the navigation events that forward moves pushed, one per page left, and restores the
 * chapter iteration saved with each. The two directions share engine fields: the current page
 * index, mFlagRaised, the last checked chapter and the current iteration chapter. Both return
 * integer codes: 0 for a plain move, -2 for end of survey, -3 for cancel or an out-of-range jump,
 * -4 for filter and -9 after an iteration change.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SurveyToGo.Logic;

using SurveyToGo;
using System.Net20;
using System.Runtime.CompilerServices;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
    {
        /// <summary>
        /// Stores on the current subject where the interview stopped. It prefers
        /// mLastHandledQuestion, which SetFilteredOut and SetCanceledOut may fill. Without one it
        /// uses the current page's last visible question when the survey's
        /// UseLastVisitedQuesAsLastVisible is set, and the page's last question otherwise. Nothing
        /// is written when there is no subject or no such question.
        /// </summary>
        protected void SetLastVisitedQues()
        {
            ExecuteQuestion lastVisitedQuestion = (mLastHandledQuestion == null ? (Survey.UseLastVisitedQuesAsLastVisible ? LastVisibleQuesInCurrPage : LastQuesInCurrPage) : mLastHandledQuestion);
            if ((mCurrSubject != null) && (lastVisitedQuestion != null))
            {
                // Both the actual index and the ID are kept, so the subject names the question by
                // position as well as by identity.
                mCurrSubject.LastVisitedQuesIdx = lastVisitedQuestion.ActualIdx;
                mCurrSubject.LastVisitedQuesID = lastVisitedQuestion.ID;
            }
        }

        /// <summary>
        /// The plain back move: not part of a rewind, and 0 as the return value unless an iteration
        /// change turns it into -9.
        /// </summary>
        protected int GoToPrevPage()
        {
            return GoToPrevPage(false, 0);
        }

        /// <summary>
        /// Pops navigation events until one leads to a page whose entrance rule passes, or until
        /// the stack is empty. Before each pop it resets the page being left. It stops recording,
        /// hides errors, clears the visited flag and clears the answers of rule-visible questions.
        /// It returns inRetVal unless a popped event carries an iteration value different from the
        /// current one, in which case it returns -9. inRewind only suppresses the reinitialization
        /// at the end.
        /// </summary>
        protected virtual int GoToPrevPage(bool inRewind, int inRetVal)
        {
            int aRetVal = inRetVal;
            //will use to determine the initial move
            mIsGoingBack = true;
            // Clearing mFlagRaised lets GoToNextPage evaluate pages again after an end, cancel or
            // filter result had blocked it.
            mFlagRaised = false;
            // This stays -1 when the loop never runs because the stack is empty, so the tail below
            // treats that like backing out past the first page.
            int aPageIdx = -1;

            while (mEngineData.NavigationData.PeekNavigationEvent() != null)
            {
                // This runs on the page being left, since mCurrPageArrayIndex changes only after
                // the pop.
                foreach (ExecuteQuestion aQuestion in CurrPage.GetAllQuestions())
                {
                    aQuestion.StopRecording(true);
                    aQuestion.HandleQualityControlStopVideos();
                    aQuestion.CurrSubjectAnswer.Visited = false;
                    aQuestion.HideErrorMsg();

                    if (aQuestion.RulesVisible)
                    {
                        aQuestion.ClearQuestionAnswerDueToBack();
                    }
                }

                // Each event holds the page index and iteration value that GoToNextPage pushed
                // when it left that page.
                NavigationEvent first = mEngineData.NavigationData.PopNavigationEvent();
                if (first != null)
                {
                    aPageIdx = first.PageIndex;
                }


                #region Entrance Rule Evaluation on Back

                // An event index of -1 puts the engine before the first page and ends the walk
                // without any entrance check.
                if (aPageIdx == -1)
                {
                    mCurrPageArrayIndex = aPageIdx;
                    break;
                }

                // The index must change before FirstQuesInCurrPage and CheckPageEntranceRule are
                // read, because both follow the current page.
                mCurrPageArrayIndex = aPageIdx;

                //entrance rules of chapter need to be evaluated before hiding this page
                if (first != null)
                    if (FirstQuesInCurrPage != null)
                    {
                        // Rebuilds the iteration state stored with the event, for the chapter of
                        // the popped page's first question, so it can be compared with the live
                        // iteration value.
                        ExecuteChapter.ChapterIterationValue civ = new ExecuteChapter.ChapterIterationValue(FirstQuesInCurrPage.Chapter, first.IterationValue);
                        if (CurrentIterationExecuteChapterIterationValue != civ.IterationValue)
                        {
                            // -9 tells the caller that going back crossed into another iteration.
                            aRetVal = -9;

                            String errors;
                            // The end-iteration script runs only when an iteration is active (ID
                            // not -1). Any error text it returns goes to the emulator log instead
                            // of stopping the move.
                            if (CurrentIterationChapterIterationID != -1)
                            {
                                mUserLogic.IterationEndScript(FirstQuesInCurrPage.Chapter.ID,
                                   CurrentIterationChapterIterationID,
                                   out errors);
                                if (!string.IsNullOrEmpty(errors))
                                    DoEmulatorMessage(FirstQuesInCurrPage.Chapter,
                                        "Error in End Iteration Script: " + errors);

                            }
                            // Restores the iteration chapter, the iteration number and the
                            // per-chapter iteration values saved with the event. The
                            // start-iteration logic then runs only for a real iteration, one other
                            // than -1.
                            SetCurrentIteration(civ.CurrentIterationChapterID, civ.CurrentIteration);
                            SetChaptersIterationValues(civ.ChapterIDToChapterIteration);

                            if (civ.CurrentIteration != -1)
                            {
                                FirstQuesInCurrPage.Chapter.RunStartIteration(civ.CurrentIteration);
                            }
                            EMUPrintStartIter();
                        }
                    }

                // Page numbers in log messages are 1-based: index 4 is logged as Page[5].
                DoEmulatorMessage(String.Format("Page[{0}]: Before Showing", mCurrPageArrayIndex + 1));

                //if rule doesn't stop page from being shown, will be shown
                if (CheckPageEntranceRule())
                {
                    #region cool

                    // The page passes its entrance rule. Each rule-visible question's chapter is
                    // ended and restarted with the back flag set to true, then every question is
                    // started. Any exception from the chapter restart is swallowed so
                    // StartQuestion still runs for that question.
                    foreach (ExecuteQuestion aQuestion in CurrPage.GetAllQuestions())
                    {
                        try
                        {
                            if (aQuestion.RulesVisible)
                            {
                                EndChapter(aQuestion.Chapter, true);
                                StartChapter(aQuestion.Chapter, true);
                                mLastCheckedChapter = aQuestion.Chapter;
                            }
                        }
                        catch { }
                        StartQuestion(aQuestion);
                    }

                    #endregion

                    DoEmulatorMessage(String.Format("Page[{0}]: Shown, Iteration[{1}]", mCurrPageArrayIndex + 1, CurrentIterationExecuteChapterIterationValue));
                    break;
                }
                // The entrance rule hid this page. The loop pops the next event and tries the page
                // before it.
                DoEmulatorMessage(String.Format("Page[{0}]: We've reached an empty page!", mCurrPageArrayIndex + 1));
                #endregion
            }

            // After backing out past the first page, Web and PDA engines reinitialize from the
            // current subject. A rewind skips this.
            if (aPageIdx == -1)
            {
                if (!inRewind)
                {
                    if (GetPlatform() == ePlatform.Web || GetPlatform() == ePlatform.PDA)
                    {
                        DoInitByCurrSubject();
                    }
                }
            }

            printAllChapters();
            return aRetVal;
        }

        /// <summary>
        /// Cancel goes ahead without asking unless the survey's PromptOnCancel is set. In that case
        /// DoShouldCancel decides.
        /// </summary>
        private bool ShouldCancel()
        {
            if (mSurvey.PromptOnCancel == false)
                return true;
            else
                return DoShouldCancel();
        }

        /// <summary>
        /// Same pattern for submit: DoShouldSubmit is consulted only when PromptOnSubmit is set.
        /// </summary>
        private bool ShouldSubmit()
        {
            if (mSurvey.PromptOnSubmit == false)
                return true;
            else
                return DoShouldSubmit();
        }

        /// <summary>
        /// Same pattern for filter: DoShouldFilter is consulted only when PromptOnFilter is set.
        /// </summary>
        private bool ShouldFilter()
        {
            if (mSurvey.PromptOnFilter == false)
                return true;
            else
                return DoShouldFilter();
        }

        /// <summary>
        /// True when the subject was uploaded after being stopped, or was returned and the survey
        /// allows returned interviews to be uploaded as filtered. GoToNextPage then turns a Cancel
        /// action into a filter result (-4).
        /// </summary>
        protected bool ShouldIgnoreCancelWhenReturned
        {
            get
            {
                return mCurrSubject.IsUploadAfterStopped || (mCurrSubject.IsReturned && mSurvey.AllowUploadOfReturnedInterviewsAsFiltered);
            }
        }

        /// <summary>
        /// The three prompt hooks approve by default. They are virtual so a derived engine can ask
        /// the user instead; returning false sets e.Cancel in GoToNextPage.
        /// </summary>
        protected virtual bool DoShouldCancel()
        {
            return true;
        }

        protected virtual bool DoShouldSubmit()
        {
            return true;
        }

        protected virtual bool DoShouldFilter()
        {
            return true;
        }

        /// <summary>
        /// The plain forward move: not fast-forward, with the rollback index thrown away.
        /// </summary>
        protected int GoToNextPage(IdxChangeEventArgs e, bool pushNavEvent)
        {
            int ioRollBackIdx = 0;
            return GoToNextPage(ref ioRollBackIdx, e, false, pushNavEvent);
        }

        /// <summary>
        /// Moves forward unless mFlagRaised blocks it. The page must be exitable, or the move must
        /// be an iteration jump. Each pass of the main loop runs the page's leave logic, then the
        /// jump rules, then ends any iteration chapters closing on this page. It turns the
        /// resulting action into a new page index and checks that page's entrance rule. The tail
        /// starts the chosen page's questions and, on submit or quota check, evaluates bucket
        /// questions. ioRollBackIdx returns the last page index reached while the previous
        /// candidate had not been rejected.
        /// </summary>
        protected virtual int GoToNextPage(ref int ioRollBackIdx, IdxChangeEventArgs e, bool inFastFwd, bool pushNavEvent)
        {

            mIsGoingBack = false;
            // The redirect recorded by DoLeavePage is stored only when no redirect is already
            // pending. Resetting it on every call keeps a previous move's redirect from carrying
            // over.
            FirstPreformedRedirectTo = null;   // reset first preformed redirect each time we are going to next/last/ﬁrst page 

            int retVal = 0;
            int jumpInfo = 0;
            // ioRollBackIdx starts at the page being left and is updated inside the loop.
            ioRollBackIdx = mCurrPageArrayIndex;
            int prevPageArrayIndex = mCurrPageArrayIndex;
            int? realJumpInfo = null;

            bool breakOutAfterLoop = false;

            // Once an end, cancel or filter result has set mFlagRaised, the search loop is skipped
            // and only the tail runs, until GoToPrevPage clears the flag.
            if (!mFlagRaised)
            {

                // Iteration jumps bypass CanExitPage, so the page's questions are not validated
                // for them.
                if ((e.IterJump) || (CanExitPage(e)))
                {
                    // The event is pushed before the index or iteration changes, so GoToPrevPage
                    // can restore this exact page and iteration value.
                    if (pushNavEvent)
                    {
                        mEngineData.NavigationData.PushNavigationEvent(new NavigationEvent(prevPageArrayIndex, CurrentIterationExecuteChapterIterationValue));
                    }

                    bool validPage = false;
                    bool shouldSkipPageEvaluation = false;
                    bool shouldBreakOut = false;
                    // This is the sequential scan used when no rule names a target. The candidate
                    // is lastPageAnalyzed + skipFactor, and skipFactor grows after each try.
                    // Leaving index 3 tries 4, then 5, then 6. A jump to index 8 resets the base
                    // to 9 and the factor to 0.
                    int skipFactor = 0;
                    int lastPageAnalyzed = mCurrPageArrayIndex + 1; // books first page and places on queue
                    bool shouldTakePageIterationJump = false;
                    bool didChangeFromIterationChapter = false;
                    bool noFastForwardHide = true;
                    ExecuteChapter lastChapterChecked = null;
                    // The iteration chapter being skipped. While it is set, pages whose starting
                    // iteration chapter it IsAncestor of are passed over with no entrance check.
                    Chapter lSkipChapter = null;


                    // The loop also ends when e.Cancel is set, for example after a declined cancel
                    // or filter prompt.
                    while ((!validPage) && (!e.Cancel))
                    {
                        int filteredOut = 0;
                        didChangeFromIterationChapter = false;
                        lastChapterChecked = mCurrentIterationExecuteChapter;

                        jumpInfo = -1;

                        shouldTakePageIterationJump = false;

                        // Leave logic runs only for a page that has questions. A page without
                        // questions goes straight to the jump calculation.
                        if (CurrPage.Questions.Count > 0)
                        {

                            KeyValuePair<String, int>? doLeavePageResult = null;

                            // For an initial iteration jump, the first pass skips the leave logic
                            // and only clears IterJumpInitial. Later passes then evaluate the end
                            // of the page normally.
                            if (!e.IterJump)
                            {
                                // True means bucket handling inside DoLeavePage already decided
                                // jumpInfo, so the jump rules below are not consulted. DoLeavePage
                                // may also replace e with the event args of the first GoTo
                                // performed.
                                shouldTakePageIterationJump = DoLeavePage(lSkipChapter, ref e, ref jumpInfo, out filteredOut, out doLeavePageResult);
                            }
                            else if (e.IterJumpInitial)
                            {
                                e.IterJumpInitial = false; //allow to evaluate end of page
                            }
                            else
                            {
                                shouldTakePageIterationJump = DoLeavePage(lSkipChapter, ref e, ref jumpInfo, out filteredOut, out doLeavePageResult);
                            }

                            // Only the first redirect is kept, and only while no redirect is
                            // already being performed.
                            if (!ShouldPreformRedirect && doLeavePageResult != null)
                            {
                                FirstPreformedRedirectTo = doLeavePageResult;
                            }
                        }

                        // Jump rules are calculated only when no redirect is pending and bucket
                        // handling did not already decide the action.
                        if ((!ShouldPreformRedirect) && (!shouldTakePageIterationJump))
                        {
                            jumpInfo = DoCalcNextAction(e, jumpInfo, lSkipChapter, out filteredOut);
                            
                            // A non-negative result is a question index. The iteration switches to
                            // the target question's chapter if that chapter iterates, otherwise to
                            // its iterating ancestor, and otherwise clears it. What
                            // SetCurrentIteration returns decides below whether iteration skip
                            // checks run for the target page.
                            if (jumpInfo >= 0)
                            {
                                ExecuteChapter changeTo = GetQuestionByIdx(jumpInfo, true).Chapter;
                                if (changeTo.LogicChapter.HasIteration)
                                {
                                    noFastForwardHide = SetCurrentIteration(changeTo, null);
                                }
                                else if (changeTo.LogicChapter.HasIterativeParent)
                                {
                                    noFastForwardHide = SetCurrentIteration(GetChapterByID(changeTo.LogicChapter.GetIterationChapter().ID), null);
                                }
                                else
                                {
                                    noFastForwardHide = SetCurrentIteration((ExecuteChapter)null, null);
                                }

                                didChangeFromIterationChapter = true;
                            }
                        }

                        // shouldSkipPageEvaluation is true when the last candidate failed its
                        // entrance rule. In that case ioRollBackIdx keeps the earlier page.
                        if (!shouldSkipPageEvaluation)
                        {
                            ioRollBackIdx = mCurrPageArrayIndex;
                        }

                        // When the page names no next page, and it ends an iteration chapter with
                        // an active iteration, the iteration is closed first. That may start
                        // another iteration, move the page itself and set breakOutAfterLoop.
                        if ((jumpInfo == (int)eActionIndicator.Eof) || (jumpInfo == (int)eActionIndicator.NoNextPage))
                        {
                            if (CurrPage != null)
                                if (CurrPage.EndsIterationChapter && this.CurrentIterationChapterID != -1 && CurrentIterationChapterIterationID != -1)
                                {
                                    EndCurrPageChapterIterations(e, ref retVal, ref breakOutAfterLoop, ref lSkipChapter);
                                }
                        }

                        // EndCurrPageChapterIterations has already moved to the next iteration's
                        // page through UpdatePageIndex, so the search ends and the page-start tail
                        // is skipped.
                        if (breakOutAfterLoop)
                        {
                            e.CanFwd = true;
                            break;
                        }

                        // A pending redirect ends the search. HandleNextPageAfterRedirect may
                        // supply a page index; its -1 default leaves the index where it is.
                        if (ShouldPreformRedirect)
                        {
                            int redirectPageIdx = HandleNextPageAfterRedirect(mCurrPageArrayIndex);
                            if (redirectPageIdx != -1)
                            {
                                mCurrPageArrayIndex = redirectPageIdx;
                            }
                            break;
                        }

                        bool analyzeNewPage = false;

                        switch (jumpInfo)
                        {
                            case (int)eActionIndicator.Eof:
                            case (int)eActionIndicator.NoNextPage:
                                // This is the sequential step: the current index becomes the next
                                // candidate in the scan.
                                mCurrPageArrayIndex = lastPageAnalyzed + skipFactor;
                                skipFactor++;

                                // A candidate inside lSkipChapter gets no entrance check.
                                // validPage stays false and the next pass tries the following
                                // index.
                                if (mCurrPageArrayIndex < PagesCount)
                                {
                                    // If we are skipping iterations, then skip checks until we get TO the skip-until point.
                                    if ((lSkipChapter == null) || (CurrPage.StartingIterationChapter == null) || !lSkipChapter.IsAncestor(CurrPage.StartingIterationChapter.LogicChapter))
                                    {
                                        lSkipChapter = null;
                                        if (CurrPage.StartingIteration)
                                        {
                                            // When the iteration chapter that starts this page is
                                            // skipped, lSkipChapter now holds it. The loop
                                            // continues so that later pages inside it are passed
                                            // over as well.
                                            if (ShouldSkipIterationChapter(CurrPage.StartingIterationChapter, e, ref lSkipChapter))
                                            {
                                                continue;
                                            }
                                            mLastCheckedChapter = CurrPage.StartingIterationChapter;
                                        }
                                        lSkipChapter = null;
                                        validPage = CheckPageEntranceRule();
                                        shouldSkipPageEvaluation = !validPage;
                                    }
                                }
                                else
                                {
                                    // Running past the last page ends the survey with -2 and
                                    // records -2 as the last displayed question. A candidate index
                                    // of -1 gives -3 instead.
                                    if (mCurrPageArrayIndex != -1)
                                    {
                                        _LAST_DISPLAYED_QUESTION_IDX = -2; //Eof
                                        retVal = -2;
                                        jumpInfo = -2;
                                        mFlagRaised = true;
                                        shouldBreakOut = true;
                                    }
                                    else
                                    {
                                        retVal = -3;
                                        jumpInfo = -3;
                                        mFlagRaised = true;
                                        shouldBreakOut = true;
                                    }
                                }
                                break;
                            // Finished ends the survey like running off the last page.
                            case (int)eActionIndicator.Finished:
                                retVal = -2;
                                jumpInfo = -2;
                                mFlagRaised = true;
                                shouldBreakOut = true;
                                break;

                            // Fast forward never prompts. Otherwise a declined prompt only sets
                            // e.Cancel, so the index stays where it was.
                            case (int)eActionIndicator.Cancel:

                                if (inFastFwd || ShouldCancel())    // don't run canceling logic at all when answers are prefilled at the end during the fast forward run
                                {                                  // since we don't need prompt when already leaving survey because of the ability to back up and fix the answers
                                    // A returned or stopped-upload subject is marked canceled but
                                    // filtered out, so the move returns -4 rather than -3.
                                    if (ShouldIgnoreCancelWhenReturned)
                                    {
                                        DoEmulatorMessage("Rule Cancel changed to Filter due to subject being Returned to Surveyor or was Uploaded as Stopped");
                                        mCurrSubject.WasCanceled = true;
                                        retVal = -4;
                                        jumpInfo = -4;
                                        SetFilteredOut(filteredOut);
                                    }
                                    else
                                    {
                                        retVal = -3;
                                        jumpInfo = -3;
                                        SetCanceledOut(filteredOut);
                                    }
                                    mFlagRaised = true;
                                    shouldBreakOut = true;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                                break;

                            // Unlike Cancel, shouldBreakOut is set here even when the prompt is
                            // declined. The index still moves to PagesCount at the end of the
                            // pass.
                            case (int)eActionIndicator.Filter:
                                if (inFastFwd || ShouldFilter())    // don't run canceling logic at all when answers are prefilled at the end during the fast forward run
                                {                                  // since we don't need prompt when already leaving survey because of the ability to back up and fix the answers
                                    retVal = -4;
                                    jumpInfo = -4;

                                    SetFilteredOut(filteredOut);
                                    mFlagRaised = true;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                                shouldBreakOut = true;
                                break;

                            //jump to post or pre logic done inside chapter....
                            case (int)eActionIndicator.JumpToWebPage:
                                // e.NewIndex is a zero-based page index. The default log text
                                // shows it 1-based, so index 2 logs "Jumping to page 3".
                                mCurrPageArrayIndex = e.NewIndex;
                                if (string.IsNullOrEmpty(e.LogDescription))
                                {
                                    e.LogDescription = "Jumping to page " + (e.NewIndex + 1).ToString();
                                }
                                analyzeNewPage = true;
                                break;

                            // Any other value is a question index, mapped to the page that holds
                            // it.
                            default:
                                mCurrPageArrayIndex = GetPageIdx(jumpInfo);
                                analyzeNewPage = true;
                                break;
                        }


                        // An explicit jump target gets its own range check, then the iteration and
                        // entrance checks. Unlike the sequential scan, it also resets the scan
                        // base to the target.
                        if (analyzeNewPage)
                        {
                            //we are being thrown to a page that is outside the array
                            if (mCurrPageArrayIndex > mPages.Count || mCurrPageArrayIndex == -1)
                            {
                                // An index above mPages.Count, or -1, ends the move with -3.
                                retVal = -3;
                                jumpInfo = -3;
                                shouldBreakOut = true;
                            }
                            // If we are skipping iterations, then skip checks until we get TO the skip-until point.
                            else if ((lSkipChapter == null) || (CurrPage.StartingIterationChapter == null) || !lSkipChapter.IsAncestor(CurrPage.StartingIterationChapter.LogicChapter))
                            {
                                lSkipChapter = null;
                                if (!e.IterJump)
                                {
                                    // Iteration skip checks run in two cases. One is when the page
                                    // starts an iteration and the jump did not just set one. The
                                    // other is when the jump set an iterating chapter and either
                                    // SetCurrentIteration returned true or that chapter's
                                    // iteration is -1.
                                    if ((CurrPage.StartingIteration && !didChangeFromIterationChapter) ||
                                         (didChangeFromIterationChapter && mCurrentIterationExecuteChapter != null &&
                                          mCurrentIterationExecuteChapter.LogicChapter.HasIteration &&
                                         (noFastForwardHide || mCurrentIterationExecuteChapter.Iteration == -1)))
                                    {
                                        
                                        // On a skip, the scan restarts sequentially from the page
                                        // after this one, with lSkipChapter set so pages inside
                                        // the skipped chapter are passed over.
                                        if (ShouldSkipIterationChapterRecursive(CurrPage.StartingIterationChapter, lastChapterChecked, e, ref lSkipChapter))
                                        {
                                            lastPageAnalyzed = mCurrPageArrayIndex + 1; // books first page and places on queue
                                            skipFactor = 0;
                                            continue;
                                        }
                                        mLastCheckedChapter = CurrPage.StartingIterationChapter;
                                    }                          
                                }
                                                    
                                // After the checks the skip marker is cleared and the entrance
                                // rule decides. A failed rule leaves validPage false, so the next
                                // pass continues the scan.
                                lSkipChapter = null;
                                validPage = CheckPageEntranceRule();
                                shouldSkipPageEvaluation = !validPage;
                                lastPageAnalyzed = mCurrPageArrayIndex + 1; // books first page and places on queue
                                skipFactor = 0;
                            }
                        }
                        
                        if (!string.IsNullOrEmpty(e.LogDescription))
                        {
                            DoEmulatorMessage(e.LogDescription);
                        }

                        // Keeps the jumpInfo of the first pass; later passes leave it unchanged.
                        if ((!realJumpInfo.HasValue) || (!realJumpInfo.HasValue))
                        {
                            realJumpInfo = jumpInfo;
                        }


                        // An ending result moves the index past the last page and closes a
                        // non-iterating last checked chapter. Setting validPage ends the loop.
                        if (shouldBreakOut)
                        {
                            mCurrPageArrayIndex = PagesCount;


                            if (mLastCheckedChapter != null)
                                if (mLastCheckedChapter.LogicChapter.HasIteration == false)
                                    EndChapter(null, false);
                            validPage = shouldBreakOut;
                        }
                    }
                }
            }

            if (!breakOutAfterLoop)
            {
                // Questions are started only when the page changed or the move is an iteration
                // jump, and never after an iteration change (-9), which has already positioned the
                // engine.
                if (mCurrPageArrayIndex < PagesCount)
                {
                    if ((mCurrPageArrayIndex != prevPageArrayIndex) || (e.IterJump))
                    {
                        if (retVal != -9)
                        {
                            if (!ShouldPreformRedirect)
                            {
                                DoEmulatorMessage(String.Format("Page[{0}]: Before Showing", mCurrPageArrayIndex + 1));

                                // For each rule-visible question, a non-iterating last checked
                                // chapter is ended. A chapter is started only when it differs from
                                // the last one started, so several questions of one chapter start
                                // it once.
                                foreach (ExecuteQuestion aQuestion in CurrPage.GetAllQuestions())
                                {
                                    if (aQuestion.RulesVisible)
                                    {
                                        if (mLastCheckedChapter != null)
                                            if (mLastCheckedChapter.LogicChapter.HasIteration ==false)
                                            EndChapter(aQuestion.Chapter, false);

                                        if (aQuestion.Chapter != mLastCheckedChapter)
                                        {
                                            StartChapter(aQuestion.Chapter, false);
                                            mLastCheckedChapter = aQuestion.Chapter;
                                        }
                                  
                                    }
                                    StartQuestion(aQuestion);                                   
                                }

                                DoEmulatorMessage(String.Format("Page[{0}]: Shown, Iteration[{1}]", mCurrPageArrayIndex + 1, CurrentIterationExecuteChapterIterationValue));
                            }
                            else
                            {
                                // If we are preforming a redirect, then we need to handle some of the logic on the question.
                                foreach (ExecuteQuestion aQuestion in CurrPage.GetAllQuestions())
                                {
                                    // During a redirect no question is started; only the closing
                                    // of a non-iterating last chapter is applied.
                                    if (aQuestion.RulesVisible)
                                    {
                                        if (mLastCheckedChapter != null )
                                            if (mLastCheckedChapter.LogicChapter.HasIteration == false)
                                                EndChapter(aQuestion.Chapter, false);
                                    }
                                }
                            }
                        }
                    }
                }

                // On a quota check request or at end of survey, bucket questions run once more
                // with no current question. mCheckQuotas is reset so the check happens once per
                // request.
                if ((mCheckQuotas) || (retVal == -2))
                {
                    StringBuilder aSB = new StringBuilder();
                    aSB.AppendFormat("On {0} Summary:\r\n", mCheckQuotas ? "CHECKQUOTAS" : "Submit");
                    mCheckQuotas = false;
                    int aRetVal = 0;



                    int lFilteredOut;
                    HandleBucketQuestion(null, ref aRetVal, e, aSB, false, out lFilteredOut);

                    // A -4 or -3 from the bucket run marks the subject filtered or canceled and
                    // replaces retVal. Any exception from marking is ignored so the result still
                    // applies.
                    if (aRetVal != 0)
                    {
                        try
                        {
                            if (aRetVal == -4)
                            {
                                SetFilteredOut(lFilteredOut);
                            }
                            else if (aRetVal == -3)
                            {
                                SetCanceledOut(lFilteredOut);
                            }
                        }
                        catch
                        {

                        }

                        retVal = aRetVal;
                    }
              
                    DoEmulatorMessage(aSB.ToString());
                }

                // End of survey asks before submitting unless fast-forwarding. A declined prompt
                // cancels the move and returns 0.
                if (retVal == -2)
                {
                    if (!inFastFwd)
                    {
                        if (!ShouldSubmit())
                        {
                            e.Cancel = true;
                            retVal = 0;
                        }
                    }
                }



            }

            printAllChapters();

            return retVal;
        }

        /// <summary>
        /// Handle event's when redirect (for web only) will be the next action.
        /// </summary>
        /// <param name="inCurrPageIdx">index of current page</param>
        /// <returns>next page to jump to</returns>
        protected virtual int HandleNextPageAfterRedirect(int inCurrPageIdx)
        {
            // Returning -1 leaves the page index where the search stopped.
            return -1;
        }

        /// <summary>
        /// Records which question filtered the subject out, and sets mLastHandledQuestion when it
        /// is still empty so SetLastVisitedQues points there. A -1 ID falls back to the current
        /// page's last question, or 999999 when the page has none.
        /// </summary>
        protected void SetFilteredOut(int inQuestionID)
        {
            if (mLastHandledQuestion == null)
            {
                mLastHandledQuestion = GetQuestionByID(inQuestionID);
            }

            mCurrSubject.FilteredOut = (inQuestionID != -1) ? inQuestionID : ((LastQuesInCurrPage != null) ? LastQuesInCurrPage.ID : 999999);
        }

        /// <summary>
        /// Mirror of SetFilteredOut for cancellation, writing CanceledOut with the same fallbacks.
        /// </summary>
        protected void SetCanceledOut(int inQuestionID)
        {
            if (mLastHandledQuestion == null)
            {
                mLastHandledQuestion = GetQuestionByID(inQuestionID);
            }

            mCurrSubject.CanceledOut = (inQuestionID != -1) ? inQuestionID : ((LastQuesInCurrPage != null) ? LastQuesInCurrPage.ID : 999999);

        }


        /// <summary>
        /// A chapter is skipped when it will never be shown or when StartChapterIterations returns
        /// true. Because of the short-circuit, StartChapterIterations is not called for a chapter
        /// that will never be shown. On a skip, the chapter becomes the skip marker unless one is
        /// already set.
        /// </summary>
        private bool ShouldSkipIterationChapter(ExecuteChapter inIterationChapter, IdxChangeEventArgs inArgs, ref Chapter refSkipChapter)
        {


            bool shouldSkip = false;
            Boolean shouldRunIterationUntilAnswer = false;
            if (inIterationChapter.WillNeverBeShown ||
                 inIterationChapter.StartChapterIterations(false, inArgs, mLastCheckedChapter, out shouldRunIterationUntilAnswer))
            {
                if (refSkipChapter == null)
                {
                    refSkipChapter = inIterationChapter.LogicChapter;
                }

                // When iterations must run until answered, the chapter is ended against its parent
                // iteration, or its parent if there is none, and becomes the last checked chapter.
                if (shouldRunIterationUntilAnswer)
                {
                    if (inIterationChapter.ParentIteration != null)
                        inIterationChapter.EndChapter(inIterationChapter.ParentIteration, false);
                    else inIterationChapter.EndChapter(inIterationChapter.Parent, false);
                    mLastCheckedChapter = inIterationChapter;
                }

                shouldSkip = true;
            }
            return shouldSkip;

        }

        /// <summary>
        /// Checks the iteration chain from the outside in, stopping at inChapterBefore. An inner
        /// chapter is checked only when no outer one was skipped. Example: a page starts C, nested
        /// in B, nested in A, and the engine comes from A. B is checked first; only if B is not
        /// skipped is C checked.
        /// </summary>
        private bool ShouldSkipIterationChapterRecursive(ExecuteChapter inIterationChapter, ExecuteChapter inChapterBefore, IdxChangeEventArgs inArgs, ref Chapter refSkipChapter)
        {

            bool shouldSkip = false;
            ExecuteChapter parentIteration = inIterationChapter.ParentIteration;
            if (parentIteration != null && parentIteration != inChapterBefore)
            {
                shouldSkip = ShouldSkipIterationChapterRecursive(parentIteration, inChapterBefore, inArgs, ref refSkipChapter);
                if (!shouldSkip)
                {
                    shouldSkip = ShouldSkipIterationChapter(inIterationChapter, inArgs, ref refSkipChapter);
                }
            }
            else
            {
                shouldSkip = ShouldSkipIterationChapter(inIterationChapter, inArgs, ref refSkipChapter);
            }
            return shouldSkip;


        }


        /// <summary>
        /// Closes the iteration chapters that end on the current page, in page order. A chapter
        /// whose iterations are complete is ended against its parent iteration or parent. A chapter
        /// with a next iteration from its jump-down rule starts that iteration, moves the page and
        /// stops the process with retVal -9 and shouldBreak set.
        /// </summary>
        private void EndCurrPageChapterIterations(IdxChangeEventArgs inArgs, ref int retVal, ref bool shouldBreak, ref Chapter refSkipChapter)
        {

            int jumpDownRuleValue = -1;
            ExecuteChapter ecLastCheckedChapter = this.mCurrentIterationExecuteChapter;
            Boolean lChange = false;
            String OldIterationValue = string.Empty;
            // Any exception from reading the iteration value leaves OldIterationValue empty.
            try
            {
                OldIterationValue = CurrentIterationExecuteChapterIterationValue;
            }
            catch
            {

            }

            foreach (ExecuteChapter aChapter in CurrPage.EndingIterationChapters)
            {
                // Chapters inside the skip marker are not ended. Reaching the marked chapter
                // itself clears the marker.
                if (refSkipChapter != null && refSkipChapter.IsAncestor(aChapter.LogicChapter))
                {
                    if (refSkipChapter == aChapter.LogicChapter)
                    {
                        refSkipChapter = null;
                    }
                    continue;
                }
                int prevIteration = aChapter.Iteration;
                // True means this chapter has no more iterations. It is closed, and the next
                // ending chapter is processed.
                if (aChapter.EndChapterIterations(false, ref jumpDownRuleValue))
                {
                    if (aChapter.ParentIteration != null)
                        aChapter.EndChapter(aChapter.ParentIteration, false);
                    else aChapter.EndChapter(aChapter.Parent, false);
                    ecLastCheckedChapter = aChapter;
                    refSkipChapter = null;
                    lChange = true;
                    continue;
                }
                
                // No next iteration. If the chapter had been in an iteration (not -1), it is ended
                // against its parent, which becomes the last checked chapter.
                if (jumpDownRuleValue == -1)
                {
                    if (prevIteration != jumpDownRuleValue)
                    {

                        if (mLastCheckedChapter != null)
                            if (mLastCheckedChapter.LogicChapter.HasIteration == false)
                                mLastCheckedChapter.EndChapter(aChapter, false);
                       
                        aChapter.EndChapter(aChapter.Parent, false);
                        mLastCheckedChapter = aChapter.Parent;
                    }
                }

                // A next iteration exists. IterationChanged on the new args tells UpdatePageIndex
                // whether the iteration value differs from the one read at entry.
                if (jumpDownRuleValue != -1)
                {
                    mLastCheckedChapter = aChapter;
                    SetCurrentIteration(aChapter, jumpDownRuleValue);
                    aChapter.RunStartIteration(jumpDownRuleValue);
                    EMUPrintStartIter();
                    IdxChangeEventArgs lArgs = IdxChangeEventArgs.CreateChapterEventArgs(aChapter.LogicChapter, true);

                    try
                    {
                        lArgs.IterationChanged = OldIterationValue != CurrentIterationExecuteChapterIterationValue;
                    }
                    catch
                    {

                    }

                    UpdatePageIndex(lArgs, false);
                    inArgs.CanFwd = true;
                    shouldBreak = true;
                    retVal = -9;
                    lChange = false;
                    break;
                }

                //next check the chapter before me
                if ((mCurrentIterationExecuteChapter == null) && (ecLastCheckedChapter != null) && (ecLastCheckedChapter.ParentIteration != null))
                {
                    // this means I want to back out
                    mCurrentIterationExecuteChapter = ecLastCheckedChapter.ParentIteration;
                    // With no current iteration left, the engine backs out to the enclosing
                    // iteration of the last chapter handled.
                    mLastCheckedChapter.EndChapter(mCurrentIterationExecuteChapter, false);
                    ecLastCheckedChapter = mCurrentIterationExecuteChapter;
                    mLastCheckedChapter = mCurrentIterationExecuteChapter;
                }

            }

            // After a chapter completed, the same back-out to the enclosing iteration is applied
            // once more.
            if (lChange)
            {
                if ((mCurrentIterationExecuteChapter == null) && (ecLastCheckedChapter != null) && (ecLastCheckedChapter.ParentIteration != null))
                {
                    // this means I want to back out
                    mCurrentIterationExecuteChapter = ecLastCheckedChapter.ParentIteration;                    
                    mLastCheckedChapter = mCurrentIterationExecuteChapter;
                }
            }
        }


        /// <summary>
        /// Works out the next action after leaving the page. Normal jump rules come from the page's
        /// last visible question, on Next or End only, unless that question lies in the skipped
        /// chapter. An explicit jump request overrides them and then resets NavDir to Next, so it
        /// applies once. JumpToPageIdx gives JumpToWebPage only when NewIndex is at most
        /// mPages.Count. JumpToChapter keeps the earlier value when the chapter has no intro entry.
        /// </summary>
        private int DoCalcNextAction(IdxChangeEventArgs e, int jumpInfo, Chapter inSkipChapter, out int outFilteredOut)
        {

            outFilteredOut = -1;
            ExecuteQuestion lQues = LastVisibleQuesInCurrPage;
            if (lQues != null)
            {
                if (inSkipChapter != null && inSkipChapter.IsAncestor(lQues.Chapter.LogicChapter))
                {
                    lQues = null;
                }
            }

            if (lQues != null)
            {
                if ((e.NavDir == eNavDir.Next) || (e.NavDir == eNavDir.End))
                {
                    StringBuilder aSB = new StringBuilder();
                    jumpInfo = GetJumpInfo(lQues.LogicQuestion, aSB, mCurrPageArrayIndex, out outFilteredOut);
                    if (aSB.Length > 0)
                    {
                        DoEmulatorMessage(aSB.ToString());
                    }
                }
            }

            // jump to chapter 
            if (e.NavDir == eNavDir.JumpToChapter)
            {
                e.NavDir = eNavDir.Next;
                if (mChapterIntros.ContainsKey(e.ChapterToJumpTo.ID))
                {
                    jumpInfo = mChapterIntros[e.ChapterToJumpTo.ID];
                }
            }

            // jump to page
            else if (e.NavDir == eNavDir.JumpToPageIdx)
            {
                e.NavDir = eNavDir.Next;
                if (e.NewIndex <= mPages.Count)
                {
                    jumpInfo = (int)eActionIndicator.JumpToWebPage;
                }
            }

            // jump to first question of page
            else if (e.NavDir == eNavDir.JumpToQuesIdx)
            {
                e.NavDir = eNavDir.Next;
                jumpInfo = e.QuestionToJumpTo.mIdx;

            }

            return jumpInfo;
        }



        /// <summary>
        /// Ends every question on the page in order. For each it runs silent-question logic and
        /// EndQuestion, logs the question, then handles bucket questions. Only the first GoTo and
        /// the first redirect reported are kept. If any GoTo happened, e is replaced by its args,
        /// which is why e is passed by ref. Returns true only when bucket handling stops the walk.
        /// </summary>
        private Boolean DoLeavePage(Chapter inSkipChapter, ref IdxChangeEventArgs e, ref int jumpInfo, out int outFilteredOut, out KeyValuePair<String, int>? outPreformedRedirectTo)
        {
            bool shouldBreak = false;
            mFirstPerformedGoTo = null;
            outFilteredOut = -1;
            outPreformedRedirectTo = null;

            StringBuilder logSB = new StringBuilder(); // to track overall result
            logSB.AppendFormat("Page[{0}] Summary:\r\n", mCurrPageArrayIndex + 1);
            try
            {
                if (CurrentIterationChapterID != -1)
                {
                    logSB.AppendFormat("Iteration Chapter[{0}], IterationValue[{1}]\r\n", CurrentIterationChapterID, CurrentIterationExecuteChapterIterationValue);
                }
            }
            catch
            {

            }


            foreach (ExecuteQuestion lQues in CurrPage.GetAllQuestions())
            {
                // The walk stops at the first question inside the skipped chapter, so later
                // questions on the page are not ended.
                if (inSkipChapter != null && inSkipChapter.IsAncestor(lQues.Chapter.LogicChapter))
                {
                    shouldBreak = false;
                    break;
                }

                // Need to run logic for silent questions... this should be ok since at this point we've already checked that we can go to the next page (Q's are valid)
                HandleSilentQuestions(lQues, logSB);

                // This function assumes that by get to this point we have gone through the client side
                // evaluation of this question (CheckAnswers...)  Also, EndQuestion forces a recalc on the value...
                // so we can't do another check since we just populated the value and there are no errors...
                // So, run the generic logic for the ending of a question to handle all the dependency sets
                IdxChangeEventArgs LastPerformedGoTo = null;
                KeyValuePair<String, int>? preformedRedirectTo;

                EndQuestion(lQues, out LastPerformedGoTo, out preformedRedirectTo);

                if (mFirstPerformedGoTo == null)
                {
                    if (LastPerformedGoTo != null)
                    {
                        mFirstPerformedGoTo = LastPerformedGoTo;
                    }
                }


                // Keep track of the first question that throws us to the next page... this keeps us from
                // having multiple redirects and going the wrong way
                if ((outPreformedRedirectTo == null) && (preformedRedirectTo != null))
                {
                    outPreformedRedirectTo = preformedRedirectTo;
                }
                DoEMUQuestionWasAnswered(lQues, logSB, "\t");


                // A bucket question that decides the action ends the walk with jumpInfo and
                // outFilteredOut set by it.
                if (HandleBucketQuestion(lQues, ref jumpInfo, e, logSB, false, out outFilteredOut))
                {
                    shouldBreak = true;
                    break;
                }
            }

            if (mFirstPerformedGoTo != null)
            {
                e = mFirstPerformedGoTo;
            }

            DoEmulatorMessage(logSB.ToString());
            return shouldBreak;
        }



        #region Emu Syntax

        /// <summary>
        /// Encrypts with SimpleEncryption, keyed by the subject's display device index. The cipher
        /// text is wrapped between [PIIS] and [PIIE] with a trailing line break, so the encrypted
        /// span is delimited in the log.
        /// </summary>
        public String EncryptPII(string inValue)
        {
            String aCipher;
            SimpleEncryption.Encrypt(inValue, mCurrSubject.GetDisplayDeviceIndex(), out aCipher, 1000, 128);
            return string.Format("[PIIS]{0}[PIIE]\r\n", aCipher);
        }

        /// <summary>
        /// Appends one question's log block. A question with data, not trivial or with the override
        /// set, lists its answers grouped by topic. A visible unanswered question gets a chapter
        /// intro, "Empty Question" or "Not Answered" line. The block is built separately, so an
        /// exception drops it whole instead of leaving a partial entry in inSbLog.
        /// </summary>
        public void DoEMUQuestionWasAnswered(ExecuteQuestion inQuestion, StringBuilder inSbLog, String inPrefix, bool inTrivialOverride = false)
        {
            StringBuilder sblog = new StringBuilder();
            try
            {
                int currItemIdx = -1;
                if ((!inQuestion.IsTrivial || inTrivialOverride) && (inQuestion.CurrSubjectAnswer != null) && inQuestion.CurrSubjectAnswer.HasData)
                {
                    ShortSubjectAnswer[] inAnswers = inQuestion.LogicQuestion.GetShortSubjectAnswers(true,
                                                                                                                eTextType.Text, inQuestion.CurrSubjectAnswer, false, true, true, inQuestion.CurrSubjectAnswer.IterationIdx, this);
                    sblog.Append(inQuestion.GetEmuFull(inPrefix));

                    if (!inQuestion.HasTopics)
                    {
                        sblog.Append(inPrefix + "Answer(s):\r\n");
                    }

                    StringBuilder sbQues = new StringBuilder();
                    foreach (ShortSubjectAnswer aAns in inAnswers)
                    {
                        AppendShortSubjectAnswer(inQuestion, inPrefix, sbQues, ref currItemIdx, aAns);
                    }
                    // Answer lines are encrypted for questions marked as personally identifiable.
                    // They are also encrypted for a GPS question set as the interview location
                    // when the survey treats subject location as PII under GDPR.
                    if (inQuestion.LogicQuestion.ContainsPersonallyIdentifiableInformation || (inQuestion.LogicQuestion.QuestionType == eQuestionType.eqtGPSQuestion && inQuestion.LogicQuestion.SetAsInterviewLocation && this.Survey.GDPRSubjectLocationIsPII))
                    {
                        sblog.Append("\t").Append(EncryptPII(sbQues.ToString()));
                    }
                    else
                    {
                        sblog.Append(sbQues.ToString());
                    }
                }
                else if (inQuestion.ShowInTree && inQuestion.TreeRulesVisible)
                {
                    // Silent questions and questions with no-answer topics write nothing when
                    // unanswered.
                    if (!inQuestion.IsQuestionWithNoAnswersTopics && !inQuestion.IsSilent)
                    {
                        if (inQuestion.IsChapterIntro)
                        {
                            sblog.Append(inPrefix);
                            sblog.AppendFormat("Chapter Intro CID[{0}]: {1}", inQuestion.LogicChapter.ID, GetTrimmedTextForLog(inQuestion, eSurveyTextItemType.Question, inQuestion.LogicQuestion.mText));
                            sblog.Append("\r\n");
                        }
                        else
                        {
                            sblog.Append(inQuestion.GetEmuFull(inPrefix));
                            if (inQuestion.QuestionType == eQuestionType.eqtNoQuestion)
                            {
                                sblog.Append(inPrefix + "Empty Question\r\n");
                            }
                            else
                            {
                                sblog.Append(inPrefix + "Answer(s): Not Answered\r\n");
                            }
                        }
                    }
                }
            }
            catch
            {
                sblog.Length = 0;
            }
            inSbLog.Append(sblog.ToString());
        }

        /// <summary>
        /// Writes one answer line. For topic answers a topic header is written only when the topic
        /// index changes. lastTopicIdx starts at -1 in the caller, so the first topic always gets a
        /// header. Answers without a topic show a placeholder for binary data instead of the value.
        /// </summary>
        private void AppendShortSubjectAnswer(ExecuteQuestion inQuestion, string inPrefix, StringBuilder internalString, ref int lastTopicIdx, ShortSubjectAnswer shortAns)
        {
            if (shortAns.TopicIdx != -1)
            {
                if (lastTopicIdx != shortAns.TopicIdx)
                {
                    lastTopicIdx = shortAns.TopicIdx;
                    internalString.Append(inPrefix);
                    internalString.AppendFormat("T[{0}] TID[{1}]: {2}",
                                      shortAns.TopicIdx,
                                      shortAns.TopicID,
                                      GetTrimmedTextForLog(inQuestion, eSurveyTextItemType.Topic, shortAns.TopicText));
                    internalString.Append("\r\n");
                    internalString.Append(inPrefix + "Answer(s):\r\n");
                }

                internalString.Append(inPrefix);
                internalString.AppendFormat("\tA[{0}] AID[{1}]: {2}",
                                            shortAns.AnswerIdx,
                                            shortAns.AnswerID,
                                            GetTrimmedTextForLog(inQuestion, eSurveyTextItemType.Answers, shortAns.AnswerText));
                internalString.Append("\r\n");
            }
            else
            {
                if (inQuestion.IsBinaryData)
                {
                    internalString.Append(inPrefix + "\t[binary data]\r\n");
                }
                else
                {
                    internalString.Append(inPrefix);
                    internalString.AppendFormat("\tA[{0}] AID[{1}]: {2}",
                                                 shortAns.AnswerIdx,
                                                 shortAns.AnswerID,
                                                 GetTrimmedTextForLog(inQuestion, eSurveyTextItemType.Answers, shortAns.AnswerText));
                    internalString.Append("\r\n");
                }
            }
        }

        /// <summary>
        /// Text longer than 63 characters is cut to its first 61 plus "...": a 100-character text
        /// becomes 64 characters. Answer text of GPS and multimedia questions is never cut.
        /// </summary>
        public static String GetTrimmedTextForLog(ExecuteQuestion inQues, eSurveyTextItemType inType, String inText)
        {
            String retVal;
            if (inText.Length > 63 && !(inType == eSurveyTextItemType.Answers && (inQues.LogicQuestion.QuestionType == eQuestionType.eqtGPSQuestion 
                || inQues.LogicQuestion.QuestionType == eQuestionType.eqtMultimedia || inQues.LogicQuestion.QuestionType == eQuestionType.eqtMultimedia)))
            {
                retVal = String.Format("{0}...", inText.Substring(0, 61));
            }
            else
            {
                retVal = inText;
            }
            return retVal;
        }
        #endregion

        /// <summary>
        /// Need to re-evaluate the post-logic rules of the current page after user makes changes
        /// </summary>
        public virtual void EvaluateCurrentPageQuestionState()
        {   
            // Rechecks visit state after the user edits the page: each rule-visible, correctly
            // answered question gets SetAfterVisit with true when it holds no answer.
            foreach (ExecuteQuestion aQuestion in CurrPage.GetAllQuestions())
            {
                if (aQuestion.RulesVisible)
                    if (aQuestion.WasAnsweredCorrectly)
                    {
                        aQuestion.SetAfterVisit(!aQuestion.WasAnswered);
                    }
            }
        }

        /// <summary>
        /// Decides whether the current page may be left and records why not on e. Visible questions
        /// are validated with null answers taken into account. A page-level check follows only when
        /// no question blocked the exit. Afterwards a free jump always allows exit. A chapter jump
        /// is allowed when the survey's ChpaterJumpsAreWild is set, and a page jump when
        /// mFreelyJumpToPage is set.
        /// </summary>
        protected bool CanExitPage(IdxChangeEventArgs e)
        {
            e.CantExitPage = false;
            e.Reason = String.Empty;
            e.ReasonForLog = String.Empty;


            List<Tuple20<ExecuteQuestion, bool>> overriden = new List<Tuple20<ExecuteQuestion, bool>>();
            foreach (ExecuteQuestion aQues in CurrPage.GetAllQuestions())
            {
                // Only questions visible by rules, dynamic refresh and client side are checked.
                // Their override values are saved so they can be restored afterwards.
                if (aQues.RulesVisible && IsQuestionDynamicRefreshVisible(aQues) && IsQuestionClientSideVisible(aQues))
                {
                    overriden.Add(new Tuple20<ExecuteQuestion, bool>(aQues, aQues.TakeNullIntoAccountOverride));
                    aQues.TakeNullIntoAccountOverride = true;
                }
            }

            foreach (Tuple20<ExecuteQuestion, bool> t in overriden)
            {
                ExecuteQuestion aQues = t.Item1;
                if (!aQues.EffectiveIsReadOnly)
                {
                    // An editable question that holds an invalid answer, or fails
                    // ValidateQuestion, blocks the exit. Checking stops there, so later questions
                    // are not marked as visited.
                    if ((aQues.WasAnswered && (!aQues.WasAnsweredCorrectlyIgnoreNull)) || (!ValidateQuestion(aQues, e)))
                    {
                        //question has been answered with an invalid value, don't continue
                        e.CantExitPage = true;
                        e.ReasonForLog = string.Format("Q[{0}] ({1}) did not pass validation", aQues.ActualIdx + 1, aQues.VarName);
                        break;
                    }
                }

                // Correct or read-only questions are marked visited. An unanswered question blocks
                // the exit if it was visited or the paging mode is not ForceToOnePage. In
                // ForceToOnePage mode, an unvisited empty question does not block.
                if (aQues.WasAnsweredCorrectly || aQues.EffectiveIsReadOnly)
                {
                    aQues.SetAfterVisit(!aQues.WasAnswered);
                }
                else if (aQues.CurrSubjectAnswer.Visited || mPagingMode != ePagingMode.ForceToOnePage)
                {
                    //not all questions were visited, although they are valid, do not allow exiting
                    e.CantExitPage = true;
                }
            }

            // Every saved override is restored to its original value.
            foreach (Tuple20<ExecuteQuestion, bool> t in overriden)
            {
                ExecuteQuestion aQues = t.Item1;
                aQues.TakeNullIntoAccountOverride = t.Item2;
            }

            if (!e.CantExitPage)
            {
                bool lResult = !RunPageValidations();
                e.CantExitPage = lResult;

            }

            if (e.FreeJump != null && e.FreeJump == true)
            {
                e.CantExitPage = false;                    
            }
            else if (e.NavDir == eNavDir.JumpToChapter && e.CantExitPage && mSurvey.ChpaterJumpsAreWild)
            {
                e.CantExitPage = false;
            }

            if (e.NavDir == eNavDir.JumpToPageIdx && mFreelyJumpToPage)
            {
                e.CantExitPage = false;
            }

            return !e.CantExitPage;
        }

        
        /// <summary>
        /// The default page-level check always passes. Returning false from an override blocks the
        /// exit.
        /// </summary>
        protected virtual Boolean RunPageValidations()
        {           
            return true;
        }
    }


}
