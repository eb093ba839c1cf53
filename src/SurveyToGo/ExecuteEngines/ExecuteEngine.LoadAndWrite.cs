/*
 * Builds the engine's ordered question list from the survey's chapter tree, randomizes answers and
 * question groups, restores a saved subject's order and answers on re-entry, and writes answers
 * back to the subject on save. BuildQuestionsArray creates the shared ExecuteEngineData that the
 * root ExecuteChapter fills, and it returns jump-target flags indexed first by question position
 * and then by chapter-intro slot. InitQuestionsArray uses those flags to build the pages.
 * InitByCurrSubject depends on LoadSerBag having set the navigation data, and it rebuilds
 * mQuestions from the subject's stored comma-separated ID order. WriteToSubject runs optional QC
 * flagging, writes answers in list order and finishes with SaveSerBag.
 */
namespace SurveyToGo.ExecuteEngines
{
    using Logic;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Generic.Net20;
    using System.Text;
    using SurveyToGo.UserLogic.Interfaces;

    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
    {

        #region QC

        /// <summary>
        /// Rebuilds mQuestions from scratch and returns a flag array marking jump targets. The
        /// array holds one slot per survey question plus one per subchapter, because chapter-intro
        /// slots are numbered after the questions. For example, 10 questions and 2 subchapters give
        /// 12 slots, and the intro slots start at index 10.
        /// </summary>
        protected bool[] BuildQuestionsArray()
        {
            // These new dictionaries are handed to mEngineData below, so the chapter tree fills
            // the same instances that the jump-flag loop reads through mChapterIntros.
            mChapterIntros = new Dictionary<int, int>();
            mChapterClosers = new Dictionary<int, ExecuteQuestion>();
            mListOfNamedScores.Clear();
            ClearmQuestions();
            mSelectedQuestions.Clear();
            mDisplayQuesCount = 0; // order can change when building the array, so need to recalculate the numbers
                                    
            int questionsCount = mSurvey.Questions.Count;
            mEngineData = new ExecuteEngineData();
            mEngineData.mChapterQuestionRandomGroupInfo = new Dictionary<string, ExecuteEngineData.ChapterQuestionRandomGroupInfo>();
            mEngineData.mChapterIntros = mChapterIntros;
            mEngineData.mChapterClosers = mChapterClosers;
            mEngineData.mJumpToQuestions = new Dictionary<int, bool>();
            mEngineData.mSelectedQuestions = mSelectedQuestions;
            mEngineData.mJumpToChapterIds = new Dictionary<int, bool>();
            mEngineData.mIncludeExcluded = this.mIncludeExcluded;
            // The intro counter starts just past the last question index. Whatever value the
            // chapter tree leaves it at is saved afterwards as mLastChapterIntroIdx.
            mEngineData.mChapterIntroIdx = questionsCount;
            mEngineData.mChapterIDsToExecuteChapters = new Dictionary<int, ExecuteChapter>();
            mEngineData.mInternalRandomGroup = -1;
            // Between creating the empty maps above and reading them below, only this constructor
            // and ReCreateQuestionsFromChapters run. The root chapter must exist first, because
            // ReCreateQuestionsFromChapters asks it for its questions.
            mRootChapter = new ExecuteChapter(mSurvey.RootChapter, null, this, mEngineData, mUserLogic, false);
            ReCreateQuestionsFromChapters();

            mLastChapterIntroIdx = mEngineData.mChapterIntroIdx;

            bool[] intros = new bool[mSurvey.Questions.Count + mSurvey.RootChapter.GetAllSubChapters().Count];
            // Keys of mJumpToQuestions are question positions. A key of -1 carries no position and
            // is skipped.
            foreach (int loc in mEngineData.mJumpToQuestions.Keys)
            {
                if (loc != -1)
                {
                    //after re-randomizing order, go-to location will be off
                    intros[loc] = true;
                }
            }

            // Chapter jump targets are stored as chapter IDs. They are translated to the chapter's
            // intro slot through mChapterIntros, and IDs without a registered intro are ignored.
            foreach (int id in mEngineData.mJumpToChapterIds.Keys)
            {
                if (id != -1 && this.mChapterIntros.ContainsKey(id))
                {
                    intros[mChapterIntros[id]] = true;
                }
            }

            // Keeps the list built from the chapters in mQuestionsOrig before randomizing;
            // InitQuestionsArray puts that list back into mQuestions.
            mQuestionsOrig = this.mQuestions;
            RandomizeSurvey();
            return intros;
        }

        /// <summary>
        /// The bool returned by AddQuestionsToArray becomes mHasRandomChapters, which
        /// InitQuestionsArray checks to decide whether the list must be rebuilt from the chapters
        /// before re-randomizing.
        /// </summary>
        private void ReCreateQuestionsFromChapters()
        {
            ClearmQuestions();
            mHasRandomChapters = mRootChapter.AddQuestionsToArray(mQuestions);
        }

        /// <summary>
        /// Gives 1-based display numbers to questions that are real questions and can be shown.
        /// Multi-topic questions also advance the counter by Topics.Count / NumTopicsInPage using
        /// integer division. For example, 7 topics at 3 per page add 2, so the next shown
        /// question's number jumps by 3 instead of 1.
        /// </summary>
        private void SetQuestionIndices()
        {
            mDisplayQuesCount = 0;
            foreach (ExecuteQuestion execQues in mQuestions)
            {
                if (execQues.QuestionType != eQuestionType.eqtNoQuestion && (!execQues.QuestionWillNeverBeShown))
                {
                    mDisplayQuesCount++;
                    execQues.DisplayIdx = mDisplayQuesCount;
                }

                if (execQues.LogicQuestion.QuestionType == eQuestionType.eqtMultiTopics)
                {
                    mDisplayQuesCount += execQues.LogicQuestion.Topics.Count / execQues.LogicQuestion.NumTopicsInPage;
                }
            }
        }

        /// <summary>
        /// The list always receives the question, but the dictionary keeps only the first question
        /// seen for each ID. A duplicate ID therefore appears twice in order while lookups by ID
        /// return the first one. Any dictionary exception is swallowed.
        /// </summary>
        public void AddExecuteQuestion(ExecuteQuestion inQues)
        {
            mQuestions.Add(inQues);
            try
            {
                if (!mQuestionsDict.ContainsKey(inQues.ID))
                {
                    mQuestionsDict.Add(inQues.ID, inQues);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Factory used while building questions; derived engines override DoCreateExecuteQuestion
        /// to supply their own type. A null result skips the parent and chapter-display setup and
        /// is returned as is.
        /// </summary>
        public virtual ExecuteQuestion CreateExecuteQuestion(Question inQuestion, bool inDontShowChapter, ExecuteQuestion inParent)
        {
            ExecuteQuestion pRes = DoCreateExecuteQuestion(inQuestion);
            if (pRes != null)
            {
                pRes.mParentQuestion = inParent;
                pRes.SetDoNotShowChapter(inDontShowChapter);
            }
            return pRes;
        }
        protected virtual ExecuteQuestion DoCreateExecuteQuestion(Question inQuestion)
        {
            return new ExecuteQuestion(inQuestion, this);
        }

        /// <summary>
        /// Returns null when no chapter with this ID was registered during BuildQuestionsArray.
        /// </summary>
        public ExecuteChapter GetChapterByID(int inID)
        {
            ExecuteChapter pChapter = null;
            mEngineData.mChapterIDsToExecuteChapters.TryGetValue(inID, out pChapter);
            return pChapter;
        }

        /// <summary>
        /// Linear scan of the registered chapters that returns the first name match in dictionary
        /// enumeration order, or null. With duplicate names, which one is returned depends on that
        /// order.
        /// </summary>
        public ExecuteChapter GetChapterByName(string inName)
        {
            ExecuteChapter pChapter = null;
            foreach (ExecuteChapter ch in mEngineData.mChapterIDsToExecuteChapters.Values)
            {
                if (ch.LogicChapter.Name == inName)
                {
                    pChapter = ch;
                    break;
                }
            }
            return pChapter;
        }

        /// <summary>
        /// Same scan as GetChapterByName, but it matches the logic chapter's Idx.
        /// </summary>
        public ExecuteChapter GetChapterByIdx(int inIdx)
        {
            ExecuteChapter pChapter = null;
            foreach (ExecuteChapter ch in mEngineData.mChapterIDsToExecuteChapters.Values)
            {
                if (ch.LogicChapter.Idx == inIdx)
                {
                    pChapter = ch;
                    break;
                }
            }
            return pChapter;
        }

        #endregion

        #region LOAD
        //-----------------------------------------//
        // LOAD
        //-----------------------------------------//

        // inFullInit: if true- creates the array again, 
        // else- just clears the questions and set to start
        protected void InitQuestionsArray(bool inFullInit)
        {
            // Flags a length mismatch between the current list and the stored original before
            // switching back to the original, so the pages are rebuilt fully at the end.
            bool origLengthChanged = false;
            if (mQuestionsOrig != null)
            {
                origLengthChanged = mQuestionsOrig.Count != mQuestions.Count;
                mQuestions = mQuestionsOrig;
            }
            // -1 places the cursor before the first question.
            mCurrArrayIndex = -1;
            ClearCurrentIteration();

            // Creating new questions array
            if (inFullInit || mQuestions.Count == 0 || mNumOfQuesInPageChanegd)
            {
                // A full rebuild happens on request, when the list is empty, or when the number of
                // questions per page changed. The returned jump flags are kept in mJumpToBuckets
                // so later partial inits can reuse them for InitPagesArray.
                BuildBucketQuestions();
                mJumpToBuckets = BuildQuestionsArray();
            }
            else if (mHasRandomTopAns || mHasRandomQuestions || mHasRandomChapters)
            {
                // Without a full rebuild, re-randomizing happens only when mNeedsReRandom is set,
                // for example by GetRandomForScale when no info bag existed yet. Random chapters
                // are re-added first so the new chapter order is what gets shuffled.
                if (mNeedsReRandom)
                {
                    if (this.mHasRandomChapters)
                    {
                        ReCreateQuestionsFromChapters();
                    }
                    RandomizeSurvey();
                }
            }

            // Answers are cleared on every path before the pages are built. The pages are rebuilt
            // fully only when the list length changed or on a full init.
            ClearAllSubjectAnswers();
            InitPagesArray(origLengthChanged || inFullInit, mJumpToBuckets);

            //Reset active chapter memory data
            ClearChapterData();
        }

        /// <summary>
        /// Resets per-run chapter state and ignores any failure. It does nothing before the root
        /// chapter has been built.
        /// </summary>
        private void ClearChapterData()
        {
            try
            {
                if (mRootChapter != null)
                {
                    mRootChapter.ClearChapterData();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets each question's per-subject state in this order: PrepQuestion, then
        /// ClearQuestion, then marking it never displayed and rules-visible. Super-grid state is
        /// then cleared on every page.
        /// </summary>
        protected void ClearAllSubjectAnswers()
        {
            foreach (ExecuteQuestion q in mQuestions)
            {
                q.PrepQuestion();
                q.ClearQuestion();
                q.WasEverDisplayed = false;
                q.RulesVisible = true;
            }

            foreach (ExecutePage p in mPages)
            {
                p.ClearSuperGridQuestions();
            }
        }

        /// <summary>
        /// Uses a two-pass placeholder scheme. For example, take positions 0 to 4 holding A, B, C,
        /// D and E, where B and D share group 1 in chapter 5. Pass one replaces positions 1 and 3
        /// with the key "5_1" and collects [B, D]. After a shuffle to [D, B], pass two puts D at 1
        /// and B at 3. Grouped questions therefore only trade the positions they already held, and
        /// ungrouped ones never move.
        /// </summary>
        protected virtual void RandomizeSurvey()
        {
            // Cleared at the start; GetRandomForScale can set it again during this run.
            mNeedsReRandom = false;

            List<int> randomGroupedQuestions = new List<int>();
            Dictionary<string, List<ExecuteQuestion>> randGrpToQues = new Dictionary<string, List<ExecuteQuestion>>();
            // Nothing is randomized unless both the engine and the survey allow it. The mHas*
            // flags are only ever set to true here, never reset.
            if (mAllowRandom && mSurvey.Randomed)
            {
                ExecuteQuestion eQ = null;
                for (int i = 0; i < mQuestions.Count; i++)
                {
                    eQ = (ExecuteQuestion)mQuestions[i];
                    //Randomize the answers, if need to
                    if (eQ.LogicQuestion.RandomAnswers)
                    {
                        // Answer or topic order is shuffled per question, optionally as a cyclic
                        // rotation. Setting mHasRandomTopAns makes later partial inits eligible
                        // for re-randomizing.
                        this.mHasRandomTopAns = true;
                        if (eQ.LogicQuestion.IsTopicsQuestion)
                        {
                            eQ.RandomizeTopics(Rand, null, eQ.LogicQuestion.RandomAnswersAsCyclic);
                        }
                        else
                        {
                            eQ.RandomizeAnswers(Rand, null, eQ.LogicQuestion.RandomAnswersAsCyclic);
                        }
                    }

                    // A RandomGroup of -1 means the question is not in any group, so it keeps its
                    // position.
                    if (eQ.LogicQuestion.Randomed && (eQ.LogicQuestion.RandomGroup != -1))
                    {
                        this.mHasRandomQuestions = true;
                        List<ExecuteQuestion> quesList;
                        // The key includes the chapter ID, so equal group numbers in different
                        // chapters stay separate.
                        string grpStr = eQ.LogicChapter.ID.ToString() + "_" + eQ.LogicQuestion.RandomGroup.ToString();
                        if (!randGrpToQues.TryGetValue(grpStr, out quesList) || quesList == null)
                        {
                            quesList = new List<ExecuteQuestion>();
                            randGrpToQues[grpStr] = quesList;
                        }
                        quesList.Add(eQ);
                        randomGroupedQuestions.Add(i);
                        // Until the refill loop below finishes, this slot holds a string key
                        // instead of an ExecuteQuestion, so no code may cast the list's items in
                        // between.
                        mQuestions[i] = grpStr;
                    }
                }
                if (randomGroupedQuestions.Count > 0)
                {
                    // Randomize the different groups
                    foreach (KeyValuePair<string, List<ExecuteQuestion>> kp in randGrpToQues)
                    {
                        // A group is rotated cyclically only when its registered group info asks
                        // for it. The resulting cyclic key is stored on the chapter when one is
                        // recorded, and every other group gets a plain shuffle.
                        if (mEngineData != null && mEngineData.mChapterQuestionRandomGroupInfo.ContainsKey(kp.Key) && mEngineData.mChapterQuestionRandomGroupInfo[kp.Key].RandomizeCyclic)
                        {
                            int cyclicKey;
                            ListRandomizer<ExecuteQuestion>.CyclicRandomize(kp.Value, Rand, out cyclicKey);
                            if (mEngineData.mChapterQuestionRandomGroupInfo[kp.Key].Chapter != null)
                            {
                                mEngineData.mChapterQuestionRandomGroupInfo[kp.Key].Chapter.SetQuestionCyclicKey(cyclicKey);
                            }
                        }
                        else
                        {
                            ListRandomizer<ExecuteQuestion>.Randomize(kp.Value, Rand);
                        }
                    }
                    // Positions are visited in ascending order, and each takes the front of its
                    // group's shuffled list. Each list holds exactly as many items as there are
                    // slots with its key, so every list ends empty.
                    foreach (int i in randomGroupedQuestions)
                    {
                        string idKey = (string)mQuestions[i];
                        List<ExecuteQuestion> quesToAdd = randGrpToQues[idKey];
                        mQuestions[i] = quesToAdd[0];
                        quesToAdd.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the subject's stored order into distinct IDs in first-seen order, for example
        /// "12,7,12,9" becomes [12, 7, 9]. A parse failure stops parsing but keeps the IDs read so
        /// far. If the count still differs from the question count while the subject has exactly
        /// one answer per question, the order is taken from the answers' positions instead.
        /// </summary>
        private int[] GetQuestionIDsByOrder()
        {
            List<int> ids = new List<int>();
            if (mCurrSubject.QuestionIDsByOrder != string.Empty)
            {
                try
                {
                    string[] strIDs = mCurrSubject.QuestionIDsByOrder.Split(',');
                    foreach (string strID in strIDs)
                    {
                        int id = Int32.Parse(strID);
                        if (!ids.Contains(id))
                        {
                            ids.Add(id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            } //upgrade from previous version
            if ((ids.Count != mQuestions.Count) && (mCurrSubject.SubjectAnswers.Count == mQuestions.Count))
            {
                ids.Clear();
                for (int i = 0; i < mQuestions.Count; i++)
                {
                    int id = mCurrSubject.SubjectAnswers[i].QuestionID;
                    if (!ids.Contains(id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Resets the cancel and filter markers to -1 and restores the running duration. LoadSerBag
        /// must run before InitByCurrSubject, because it supplies the navigation data that
        /// InitByCurrSubject reads from mEngineData.
        /// </summary>
        private void DoInitByCurrSubject()
        {
            mCurrSubject.CanceledOut = -1;
            mCurrSubject.FilteredOut = -1;
            mCurrSubject.WasCanceled = false;
            RunningDuration = mCurrSubject.ClientDuration;

            ClearCurrentIteration();

            LoadSerBag();
            InitByCurrSubject();
        }

        protected virtual void InitByCurrSubject()
        {
            // Once this is true, the stored order is not trusted: the engine keeps its current
            // mQuestions order and the interview restarts from the beginning.
            bool needsLoadFromSubjectAnsewrs = false;
            int[] ids = GetQuestionIDsByOrder();
            // Without a stored order, the IDs come from the answers, and a restart is forced.
            if (ids == null || ids.Length == 0)
            {
                ids = TryLoadFromSubjectAnswers();
                needsLoadFromSubjectAnsewrs = true;
            }
            // Clears the previous state before the saved answers are attached to the questions.
            ClearAllSubjectAnswers();

            //Reset active chapter memory data
            ClearChapterData();

            if (ids.Length >= 0)
            {
                // newArr collects questions in the stored order. jumpToIndexes is sized like the
                // array from BuildQuestionsArray, with question slots followed by chapter-intro
                // slots.
                ArrayList newArr = new ArrayList(this.mQuestions.Count);
                bool[] jumpToIndexes = new bool[mSurvey.Questions.Count + mSurvey.RootChapter.GetAllSubChapters().Count];
                HashSet20<int> addedIDs = new HashSet20<int>();
                int currIdxInSubjectAnswers = 0;

                // An ID with no matching question forces a restart. It is still passed on with a
                // null question so that a matching answer under the cursor is skipped.
                foreach (int id in ids)
                {
                    ExecuteQuestion ques = GetQuestionByID(id);
                    if (ques == null)
                    {
                        needsLoadFromSubjectAnsewrs = true;
                    }
                    else
                    {
                        addedIDs.Add(id);
                    }
                    this.AttachQuestionToSubjectAnswer(newArr, jumpToIndexes, id, ques, ref currIdxInSubjectAnswers);
                }
                // Questions missing from the stored order are appended with their answers, but
                // their presence forces a restart.
                if (!needsLoadFromSubjectAnsewrs)
                {
                    //Make sure all the questions are there
                    foreach (ExecuteQuestion ques in this.mQuestions)
                    {
                        if (!addedIDs.Contains(ques.ID))
                        {
                            needsLoadFromSubjectAnsewrs = true;
                            AttachQuestionToSubjectAnswer(newArr, jumpToIndexes, ques.ID, ques, ref currIdxInSubjectAnswers);
                        }
                    }
                }
                bool surveyVersionChanged = mCurrSubject.SurveyVersion != mSurvey.Version;
                // A restart is also forced when the lengths differ, or when the survey version
                // changed and ShouldIgnoreVersionChange does not allow continuing.
                needsLoadFromSubjectAnsewrs = needsLoadFromSubjectAnsewrs || (newArr.Count != mQuestions.Count || (surveyVersionChanged && !ShouldIgnoreVersionChange()));
                // The version log is written whenever the versions differ, even if the interview
                // continues.
                if (surveyVersionChanged || needsLoadFromSubjectAnsewrs)
                {
                    DoDifferentSurveyLog(needsLoadFromSubjectAnsewrs);
                }

                // The rebuilt order is adopted only when it was trusted; otherwise mQuestions
                // keeps the engine's own order.
                if (!needsLoadFromSubjectAnsewrs)
                {
                    mQuestions = newArr;
                }

                //if started, we might can to skip some questions, need to get the page
                if (mCurrSubject.LastVisitedQuesIdx != -1 && !needsLoadFromSubjectAnsewrs)
                {
                    // The saved resume position is mapped by GetArrayIndex to a list index, and
                    // that question's chapter becomes the last checked chapter.
                    mCurrArrayIndex = this.GetArrayIndex(mCurrSubject.LastVisitedQuesIdx);
                    ExecuteQuestion ques = (ExecuteQuestion)mQuestions[mCurrArrayIndex];
                    mLastCheckedChapter = ques.Chapter;
                }
                else
                {
                    ClearCurrentIteration();
                    mCurrArrayIndex = -1;
                    mCurrPageArrayIndex = -1;
                    mLastCheckedChapter = null;
                }
                
                // The pages are always rebuilt fully, using the jump flags gathered while
                // attaching answers.
                InitPagesArray(true, jumpToIndexes);

                //Load chapters
                if (mEngineData.NavigationData != null)
                {
                    // On a restart, DoDifferentSurvey marks every question, stamps the subject
                    // with the current version and clears the navigation history before the pop
                    // below.
                    if (needsLoadFromSubjectAnsewrs)
                    {
                        DoDifferentSurvey(true);
                    }
                    // The most recent navigation event supplies the page and iteration to resume
                    // at. The iteration chapter is the first question's chapter, or its parent
                    // iteration when that chapter does not iterate itself.
                    NavigationEvent navEvent = mEngineData.NavigationData.PopNavigationEvent();
                    if (navEvent != null)
                    {
                        mCurrPageArrayIndex = navEvent.PageIndex;
                        try
                        {
                            // An event whose page index is out of range or points to an empty page
                            // is only logged, and any exception during the restore is logged too.
                            if (mPages != null && mPages.Count > navEvent.PageIndex && navEvent.PageIndex >= 0) //sometimes happens when survey gets an update, need to protect ourselves)
                            {
                                if (mPages[navEvent.PageIndex].Questions.Count > 0)
                                {
                                    ExecuteChapter chapter = mPages[navEvent.PageIndex].Questions[0].Chapter;
                                    if (!chapter.LogicChapter.HasIteration)
                                    {
                                        chapter = chapter.ParentIteration;
                                    }
                                    ExecuteChapter.ChapterIterationValue civ = new ExecuteChapter.ChapterIterationValue(chapter, navEvent.IterationValue);
                                    SetCurrentIteration(civ.CurrentIterationChapterID, civ.CurrentIteration);
                                    SetChaptersIterationValues(civ.ChapterIDToChapterIteration);
                                    // Walks up the parent iterations, generating iterations for
                                    // each super-grid chapter until it reaches a non-super-grid
                                    // chapter or null.
                                    while (SupportsSuperGrid && chapter != null && chapter.LogicChapter.SuperGrid) // forn SuperGrid, also can not be null id
                                    {
                                        chapter.GenerateIterations();
                                        chapter = chapter.ParentIteration;
                                    }
                                }
                                else
                                {
                                    DoEmulatorMessage(string.Format("*****Last navigation event requesting a page without Questions PageIndex[{0}]", navEvent.PageIndex));
                                }
                            }
                            else
                            {
                                DoEmulatorMessage(string.Format("****Last navigation event is out of range. PageIndex[{0}], Pages Count[{1}]", navEvent.PageIndex, mPages == null ? "NULL" : mPages.Count.ToString()));
                            }
                        }
                        catch (Exception exc)
                        {
                            DoEmulatorMessage("Error loading Navigation Event: " + exc.Message);
                        }
                    }
                    else
                    {
                        // With no saved event, the position is reset to before the first question.
                        this.ClearCurrentIteration();
                        mCurrArrayIndex = -1;
                        mCurrPageArrayIndex = -1;
                        mLastCheckedChapter = null;
                    }
                }
                // Marks the start scripts to run for the restored position.
                this.mShouldRunStartScripts = true;
            }

            InitCurrSubjectValues();
            DoEmulatorMessage(string.Format("Subject re-entered, Version[{0}], Session[{1}]", mCurrSubject.Version, mInfo.GetSurveySessionsCount() + 1));
            // Writes the current order back so the next load parses the same order.
            mCurrSubject.QuestionIDsByOrder = GetQuestionOrder(this.mQuestions);
        }

        /// <summary>
        /// Matches answers with a cursor. The answer at the cursor is taken only if its QuestionID
        /// matches and its IterationIdx is -1, and then the cursor advances; otherwise the answer
        /// is looked up by ID or a new one is created. For example, with answers [Q5, Q7, Q9] and
        /// IDs [5, 9], 5 matches at the cursor and moves it to 1. Then 9 does not match Q7, so it
        /// is found by lookup and the cursor stays at 1.
        /// </summary>
        private void AttachQuestionToSubjectAnswer(System.Collections.ArrayList inQuestions,  bool[] ioJumpToIndexes, int inQuesID, ExecuteQuestion inQuestion, ref int refCurrIdxInSubjectAnswers)
        {
            SubjectAnswer ans = null;
            if (mCurrSubject.SubjectAnswers.Count > refCurrIdxInSubjectAnswers && inQuesID == mCurrSubject.SubjectAnswers[refCurrIdxInSubjectAnswers].QuestionID && mCurrSubject.SubjectAnswers[refCurrIdxInSubjectAnswers].IterationIdx == -1)
            {
                ans = mCurrSubject.SubjectAnswers[refCurrIdxInSubjectAnswers];
                refCurrIdxInSubjectAnswers++;
            }
            // A null question can still advance the cursor, but nothing is added.
            if (inQuestion != null)
            {
                if (ans == null)
                {
                    ans = mCurrSubject.SubjectAnswers.GetAnswerByQuestionID(inQuestion.ID);
                    if (ans == null)
                    {
                        ans = new SubjectAnswer(inQuestion.LogicQuestion);
                        ans.mSubjectID = mCurrSubject.ID;
                        // No-question items get new answers pre-marked as visited.
                        if (inQuestion.QuestionType == eQuestionType.eqtNoQuestion)
                        {
                            ans.Visited = true;
                        }
                    }
                }

                inQuestions.Add(inQuestion);
                inQuestion.HasJumpRules = QuestionHasJumpRules(inQuestion);
                int[] intArr, outArr;
                // intArr holds target positions, and those outside the flag array are ignored.
                // outArr holds chapter IDs, which are mapped to their intro slots.
                GetJumpToArray(inQuestion, out intArr, out outArr);
                foreach (int i in intArr)
                {
                    if (i < ioJumpToIndexes.Length && i >= 0)
                    {
                        ioJumpToIndexes[i] = true;
                    }
                }
                foreach (int i in outArr)
                {
                    if (i != -1 && mChapterIntros.ContainsKey(i))
                    {
                        ioJumpToIndexes[this.mChapterIntros[i]] = true;
                    }
                }

                // The displayed state comes from the answer's Visited flag, and the answer is then
                // bound to the question.
                inQuestion.WasEverDisplayed = ans.Visited;
                inQuestion.SetSubjectAnswer(ans);
                inQuestion.RulesVisible = true;
                inQuestion.HideErrorMsg();
            }
        }

        /// <summary>
        /// Virtual hook that derived engines can override; the base version only writes the start
        /// log.
        /// </summary>
        protected virtual void InitCurrSubjectValues()
        {
            InterviewStartLogs(null);
        }

        /// <summary>
        /// Builds one log message from several parts. Each part is wrapped separately, so one part
        /// failing does not drop the others, and any recorded survey load issues are appended.
        /// </summary>
        protected void InterviewStartLogs(string inExtraInfo)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.AppendLine(CreateInfoString());
            }
            catch (Exception)
            {
            }


            if (!string.IsNullOrEmpty(inExtraInfo))
            {
                sb.AppendLine(inExtraInfo);
            }
            try
            {
                sb.AppendLine(string.Format("Survey Information:\r\n\tID: {0}\r\n\tName: {1}\r\n\tVersion: {2}\r\n", mSurvey.ID, mSurvey.Name, mSurvey.Version));
                sb.AppendLine("Interview Information:\r\n\tIndex:  " + CurrentSubject.GetSurveyDisplayDeviceIndex() +
                              "\r\n\tDevice Index: " + CurrentSubject.GetDisplayDeviceIndex() +
                              "\r\n\tCAWI Request URL: " + CAWIInterviewURL +
                                           "\r\n\t\t\t\t");

            }
            catch
            { }
            if (mSurveyLoadIssues != null && mSurveyLoadIssues.Length > 0)
            {
                sb.AppendLine(mSurveyLoadIssues.ToString());
            }
            DoEmulatorMessage(sb.ToString());
        }

        /// <summary>
        /// Logs the version change and whether the interview restarts, then records it in the info
        /// bag when one exists.
        /// </summary>
        protected void DoDifferentSurveyLog(bool inStartFromTheBeginning)
        {
            DoEmulatorMessage(string.Format("Survey Version was changed from [{0}] to [{1}].\r\nsurvey {2} from the beginning because the survey structure {3}.\r\nLast structure change version [{4}], SurveyProp to continue from last page on small changes [{5}]",
                                mCurrSubject.SurveyVersion, mSurvey.Version,
                               inStartFromTheBeginning ? "started" : "did not start",
                               inStartFromTheBeginning ? "changed" : "did not change",
                                mSurvey.ContinueSubjectsFromBeginningLastVer, mSurvey.ContinueSubjectsFromLastPageOnSmallChange));
            if (mInfo != null)
            {
                mInfo.AddLocalChange(mSurvey.Version, mCurrSubject.SurveyVersion);
            }
        }

        /// <summary>
        /// Stamps the subject with the current survey version and clears iteration randomization,
        /// navigation history and entered iterations. It needs both mInfo and the navigation data
        /// to be non-null.
        /// </summary>
        protected void DoDifferentSurvey(bool inShowChanged)
        {
            foreach (ExecuteQuestion q in this.mQuestions)
            {
                q.SetVersionChange();
            }
            mCurrSubject.ShowVersionChange = inShowChanged;
            mCurrSubject.SurveyVersion = mSurvey.Version;
            mCurrSubject.VersionChange = true;
            this.mInfo.ClearIterRandom();
            this.mEngineData.NavigationData.ClearAll();
            this.mInfo.ClearEnteredIterations();
        }

        protected virtual string CreateInfoString()
        {
            return "NOT IMPL";
        }

        /// <summary>
        /// Produces the format that GetQuestionOrder's parser reads, for example questions 12, 7
        /// and 9 give "12,7,9". The trailing comma is removed, and a null or empty list gives an
        /// empty string.
        /// </summary>
        protected static string GetQuestionOrder(System.Collections.ArrayList inQuestions)
        {
            if (inQuestions == null || inQuestions.Count == 0)
            {
                return "";
            }
            System.Text.StringBuilder order = new System.Text.StringBuilder(inQuestions.Count * 2);

            foreach (ExecuteQuestion eq in inQuestions)
            {
                order.Append(eq.ID.ToString());
                order.Append(",");
            }
            order.Remove(order.Length - 1, 1);
            return order.ToString();
        }

        /// <summary>
        /// Collects the distinct QuestionIDs of the answers in first-seen order; answers that share
        /// an ID count once.
        /// </summary>
        private int[] TryLoadFromSubjectAnswers()
        {
            List<int> ids = new List<int>();

            foreach (SubjectAnswer ans in mCurrSubject.SubjectAnswers)
            {
                if (!ids.Contains(ans.QuestionID))
                {
                    ids.Add(ans.QuestionID);
                }
            }
            return ids.ToArray();
        }


        /// <summary>
        /// Allows continuing despite a version change only when the survey permits it for small
        /// changes and has a last structure version that the subject's version is not below. For
        /// example, a subject at version 3 continues when that last version is 2 but restarts when
        /// it is 4; a last version of -1 always disallows continuing.
        /// </summary>
        protected virtual bool ShouldIgnoreVersionChange()
        {
            return mSurvey.ContinueSubjectsFromLastPageOnSmallChange && mSurvey.ContinueSubjectsFromBeginningLastVer !=-1 &&
                                !(mCurrSubject.SurveyVersion < mSurvey.ContinueSubjectsFromBeginningLastVer);
        }

        /// <summary>
        /// A bag that fails to deserialize is replaced by a fresh ExecuteData. Afterwards the
        /// navigation data and mPublicInfo both come from mInfo.
        /// </summary>
        protected virtual void LoadSerBag()
        {
            if (mCurrSubject != null && mCurrSubject.SerBag != null)
            {
                try
                {
                    mInfo = ExecuteData.Deserialize(mCurrSubject.SerBag, this, false);
                }
                catch
                {
                    mInfo = new ExecuteData(this);
                }
            }
            else
            {
                mInfo = new ExecuteData(this);
            }
            mEngineData.NavigationData = mInfo.NavigationData;
            mPublicInfo = mInfo;

        }

        /// <summary>
        /// Pushes the current page and iteration just long enough to serialize them as the resume
        /// point, then pops the event so the in-memory navigation stack is unchanged. Any failure
        /// leaves the subject's bag as it was.
        /// </summary>
        protected virtual void SaveSerBag()
        {
            try
            {
                if (mInfo != null)
                {
                    bool addedNavEvent = false;
                    if (mEngineData.NavigationData != null)
                    {
                        this.mEngineData.NavigationData.PushNavigationEvent(new NavigationEvent(mCurrPageArrayIndex, CurrentIterationExecuteChapterIterationValue));
                        mInfo.NavigationData = mEngineData.NavigationData;
                        addedNavEvent = true;
                    }

                    mCurrSubject.SerBag = mInfo.Serialize();

                    if (addedNavEvent)
                    {
                        this.mEngineData.NavigationData.PopNavigationEvent();
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Write
        //-----------------------------------------//
        // Write
        //-----------------------------------------//

        public Subject WriteToClone() //CLONE
        {
            // Writes every question's answers into a fresh clone, using each question's list
            // position as its answer index.
            Subject cloneSubj = CurrentSubject.Clone(null, false);
            cloneSubj.InitSubjectAnswers();
            SubjectAnswers ansCollec = cloneSubj.SubjectAnswers;
            int currAnsIdx = 0;
            foreach (ExecuteQuestion q in mQuestions)
            {
                q.WriteClonedSubjecAnswers(false, true, mSurvey.AllowDurationForEmptyQuestions, currAnsIdx, cloneSubj.ID, ansCollec);
                currAnsIdx++;
            }
            return cloneSubj;
        }


        #endregion

        #region SCore
        //-----------------------------------------//

        #region quality control

        public virtual bool ShouldFlagQuestions(bool inCompleted, QCUtils.eSurveyQualityControlQuestionFlags inFlags)
        {
            // The base version flags questions whenever any QC flag is set and ignores
            // inCompleted.
            return inFlags != QCUtils.eSurveyQualityControlQuestionFlags.None;
        }

        /// <summary>
        /// Counters from the latest WriteToSubject, which replaces them with a new instance on
        /// every call.
        /// </summary>
        public QCUtils.QCCounters QCCounters
        {
            get
            {
                return mQCCounters;
            }
        }

        #endregion quality control

        public void WriteToSubject(bool inCompleted, bool inUserInitiated, bool inUploadStopped)
        {
            // The order matters here: QC flags are cleared before re-flagging, the subject is
            // reset before answers are written by list position, and SaveSerBag runs last so the
            // bag matches the saved state.
            bool keepAllAnswers = this.mSurvey.KeepAllVisitedAnswers;
            bool durationForEmpty = this.Survey.AllowDurationForEmptyQuestions;
            mQCCounters = new QCUtils.QCCounters();
            // The flags are zero when the survey skips QC for completed subjects that were edited
            // on the client, so the base ShouldFlagQuestions then returns false.
            QCUtils.eSurveyQualityControlQuestionFlags flags = (Survey.DoNotRunQCFlagsForCompletedSubjects && mCurrSubject.WasEditedOnClient) ? 0 : QCUtils.GeSurveyQuestionsFlags(Survey);// get qc defaults;
            bool shouldFlagQuestions = this.ShouldFlagQuestions(inCompleted, flags);
            if (shouldFlagQuestions)
            {
                QCUtils.ClearSurveyQuestionsFlags(this); // remove current flags before going through the questions again.            
            }
            mCurrSubject.InitAll();
            SubjectAnswers outAnswers = mCurrSubject.SubjectAnswers;
            int currAnsIdx = 0;
            int subjectID = mCurrSubject.ID;
            foreach (ExecuteQuestion q in mQuestions)
            {
                if (shouldFlagQuestions)
                {
                    try
                    {
                        q.FlagQuestion(mQCCounters, flags);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The first argument is true only for an ordinary partial save, and all visited
                // answers are kept when the survey asks for it or when the upload was stopped.
                q.WriteClonedSubjecAnswers(!(inCompleted || inUploadStopped), keepAllAnswers || inUploadStopped, durationForEmpty, currAnsIdx, subjectID, outAnswers);
                currAnsIdx++;
            }

            if (shouldFlagQuestions)
            {
                try
                {
                    QCUtils.FlagSurveyWithCounters(this, flags, mQCCounters);
                    this.OnQuestionsQCCalculated(mQCCounters);
                    this.OnSurveyQCFlagChanged(new QCUtils.QCSurveyFlags(mCurrSubject.QualityControlFlagNew, mQCCounters));
                }
                catch {}
            }

            // A flagged subject becomes PendingReview, with a log only when completed or stopped.
            // The upload-stopped branch below runs later, so Partial overrides it.
            if (this.Survey.ReviewFlaggedSubjects && QCUtils.IsSubjectFlagedWithAnyFlag(mCurrSubject))
            {
                if (inCompleted || inUploadStopped)
                {
                    DoEmulatorMessage("Subject was set to status 'Pending Review' because it is flagged with: " + QCUtils.GetQCFlagsPrettyString(mCurrSubject));
                }
                mCurrSubject.Status = eSubjectStatus.PendingReview;
            }

            if (inCompleted)
            {
                CalcScore(mCurrSubject);
            }

            mCurrSubject.Completed = inCompleted;
            if (inUserInitiated)
            {
                mCurrSubject.NODBSavedByUser = inUserInitiated;
            }

            if (inUploadStopped)
            {
                mCurrSubject.Status = eSubjectStatus.Partial;
                mCurrSubject.IsUploadAfterStopped = true;
            }
            mCurrSubject.IsDirty = true;
            DoEmulatorMessage("Interview Saved");
            //load and save bag
            SaveSerBag();
        }

        #endregion

        #region Randomize
        //-----------------------------------------//
        // Randomize
        //-----------------------------------------//
        internal int[] GetRandomForScale(int inScaleID, bool inRotate, out bool outGroupRandom)
        {
            // Returns a cached permutation from the info bag, so each scale is shuffled once per
            // subject. Otherwise it builds one, using the grouped form when the answer codes allow
            // it and a plain positional order when they do not, and stores it. A scale ID of -1
            // returns null.
            int[] ret = null;
            outGroupRandom = false;

            try
            {
                if (inScaleID != -1)
                {
                    if (mPublicInfo != null)
                    {
                        try
                        {
                            ret = mPublicInfo.GetScaleRandom(inScaleID, out outGroupRandom);
                        }
                        catch
                        {
                        }
                        if (ret == null)
                        {
                            SurveyScale pScale = mSurvey.SurveyScales.GetScaleByID(inScaleID);
                            if (pScale != null)
                            {
                                ret = CreateRandomPositionArray(Rand, pScale.Answers.GetIAnswerArray(), inRotate);
                                if (ret == null)  //means not regular scale sequence, ie 1,2,3,10,20,30 - keep it regular
                                {
                                    ret = CreateRandomPositionArray(Rand, pScale.Answers.Count, 0, inRotate, out _);
                                } 
                                else
                                {
                                    outGroupRandom = true;
                                }
                                mPublicInfo.SetScaleRandom(inScaleID, ret, outGroupRandom);
                            }
                        }
                    }
                    else
                    {
                        // With no info bag yet, null is returned and a re-randomization is
                        // requested for the next init.
                        mNeedsReRandom = true;
                    }
                }
            }
            catch
            {
            }
            return ret;
        }

        #endregion

        #region Start Validate
        //-----------------------------------------//
        // Start Validate
        //-----------------------------------------//
        private void RunStartScripts()
        {
            // Runs the start scripts for each non-intro question on the current page, and first
            // its chapter's scripts when the survey asks for all of them. An exception stops the
            // remaining questions.
            try
            {
                foreach (ExecuteQuestion q in CurrPage.GetAllQuestions())
                {
                    if (!q.IsChapterIntro)
                    {
                        if (mSurvey.RunAllStartScripts)
                        {
                            this.StartChapter(q.Chapter, false);
                            mLastCheckedChapter = q.Chapter;
                        }
                        StartQuestion(q);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion


        #region Descendent Stuff
        //-----------------------------------------//
        // Descendent Stuff
        //-----------------------------------------//

        protected void ResetBuckets()
        {
            // Does nothing when the results map has not been built.
            if (mBucketResults != null)
            {
                mBucketResults.Clear();
            }
        }

        /// <summary>
        /// Maps each question location to the buckets depending on it. Advanced quotas with a hash
        /// take their dependencies from MetaBucket, and a failure is logged to the load issues and
        /// the bucket is skipped. Other buckets take question indices from the user logic.
        /// </summary>
        protected virtual void BuildBucketQuestions()
        {
            if (mBuckets != null)
            {
                mBucketResults = new Dictionary<int, bool>();
                mBucketQuestions = new Dictionary<int, List<BucketName>>();
                mBucketIDtoBucketDependencies = new Dictionary<int, List<BucketDependency>>();

                MetaBucketsHelper metaHelper = new MetaBucketsHelper(mSurvey, false);
                foreach (BucketName bucketName in mSurvey.BucketNames)
                {
                    int[] indices;
                    if (mSurvey.EffectiveUseAdvancedQuotas && !String.IsNullOrEmpty(bucketName.Hash))
                    {
                        try
                        {
                            indices = null;
                            mBucketIDtoBucketDependencies[bucketName.BucketID] = MetaBucket.GetBucketDependencies(mSurvey, bucketName.Hash, metaHelper, out indices);
                            HandeBucketIndices(bucketName, indices);
                            continue;
                        }
                        catch (Exception exc)
                        {
                            mSurveyLoadIssues.AppendLine(string.Format("Error loading quota, ID[{0}], Name[{1}], Exception[{2}]", bucketName.BucketID, bucketName.Name, exc.Message));
                            continue;
                        }
                    }
                    IDependencies del = mUserLogic.GetBucketDependencies(bucketName.BucketID);
                    if (del != null)
                    {
                        HandeBucketIndices(bucketName, del.QuestionIndices);
                    }
                }
            }
        }

        /// <summary>
        /// A location can collect many buckets, and a repeated index adds the same bucket again.
        /// Null or empty indices add nothing.
        /// </summary>
        private void HandeBucketIndices(BucketName inBucketName, int[] inIndices)
        {
            if (inIndices != null && inIndices.Length > 0)
            {
                foreach (int loc in inIndices)
                {
                    List<BucketName> bucketNames;
                    if (!mBucketQuestions.TryGetValue(loc, out bucketNames))
                    {
                        bucketNames = new List<BucketName>();
                        mBucketQuestions[loc] = bucketNames;
                    }
                    bucketNames.Add(inBucketName);
                }
            }
        }

        #endregion

        #region Quota

        /// <summary>
        /// Joins the selected questions' answer texts with '|' and drops the final separator, for
        /// example "3|[No Answer]". Question types not listed keep the placeholder, and an empty
        /// selection gives an empty string.
        /// </summary>
        protected void CollectSelectedAnswers()
        {
            StringBuilder answers = new StringBuilder();
            foreach (ExecuteQuestion q in mSelectedQuestions)
            {
                string txt = "[No Answer]";
                switch (q.LogicQuestion.QuestionType)
                {
                    case eQuestionType.eqtDateTime:
                        txt = q.CurrSubjectAnswer.DateTimeAnswer.ToString();
                        break;
                    case eQuestionType.eqtAmerican:
                        if (q.CurrSubjectAnswer.IsNullAnswer)
                        {
                            break;
                        }

                        try
                        {
                            // The answer text is found by answer ID within the answer's scale; any
                            // failure keeps the placeholder.
                            int ansID = q.CurrSubjectAnswer.IDAnswer;

                            Answer ans;

                            q.LogicQuestion.Answers.FindByID(ansID, q.CurrSubjectAnswer.ScaleID, out ans);
                            txt = q.GetIText(ans);
                        }
                        catch (Exception exc)
                        {
                            exc.ToString();
                        }
                        break;
                    case eQuestionType.eqtNumeric:
                    case eQuestionType.eqtScale:
                    case eQuestionType.eqtMultiSelect:
                    case eQuestionType.eqtFreeText:
                    case eQuestionType.eqtMultiText:
                    case eQuestionType.eqtListSource:
                        txt = q.CurrSubjectAnswer.TextAnswer;
                        break;
                }
                answers.AppendFormat("{1}|", q.LogicQuestion.GetTextShort(20), txt);
            }
            if (answers.Length > 0)
            {
                mCurrSubject.SelectedAnswers = answers.ToString(0, answers.Length - 1);
            }
            else
            {
                mCurrSubject.SelectedAnswers = String.Empty;
            }
        }
        #endregion 0

        #region PQuota
        /// <summary>
        /// Returns the translated texts in the same order as mSelectedQuestions.
        /// </summary>
        public string[] GetSelectedQuestionsTexts()
        {
            string[] texts = new string[mSelectedQuestions.Count];
            int i = 0;
            foreach (ExecuteQuestion ques in mSelectedQuestions)
            {
                texts[i] = ques.LogicQuestion.TranslatedText;
                i++;
            }
            return texts;
        }
        #endregion

        /// <summary>
        /// A null bucket gives null, and an empty name falls back to a lookup by bucket ID.
        /// </summary>
        public string GetBucketName(Bucket inBucket)
        {
            string name = null;
            if (inBucket != null)
            {
                name = inBucket.Name;
                if (string.IsNullOrEmpty(name))
                {
                    name = GetBucketNameByID(inBucket.BucketID);
                }
            }
            return name;
        }
    }
}
