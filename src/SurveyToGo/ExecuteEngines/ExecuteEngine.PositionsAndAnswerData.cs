/*
 * Works out which questions on the current page pass their chapter and entrance rules, builds and
 * repairs the position arrays that randomize or rotate answer order, formats arrays as text, and
 * reads or writes a subject's answers and other-specify texts by question index.
 * CheckPageEntranceRule sets each question's RulesVisible flag, which UpdateErrorMessages and
 * LastVisibleQuesInCurrPage read afterwards, so it must run for the current page first. Position
 * arrays pass from CreateRandomPositionArray through FixPositionArray into
 * FillArrayByPositionArray, all drawing on the engine's Rand. Each answer accessor resolves the
 * question with GetQuestionByIdx, fetches the SubjectAnswer for an iteration and then branches on
 * question type.
 */
namespace SurveyToGo.ExecuteEngines {
    using SurveyToGo.Logic;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using SurveyToGo.UserLogic.Interfaces;
    using System.Xml;

    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData {
        /// <summary>
        /// Refreshes the error message of every rule-visible question on the current page and
        /// passes one reason back through outReason, which starts empty. The loop walks the page
        /// from the bottom up and fills outReason only while it is still empty, so the result is
        /// the reason of the lowest visible question that gave a non-empty one. Example: reasons A
        /// (top), empty, B (bottom) give B.
        /// </summary>
        public void UpdateErrorMessages(out string outReason) {
            outReason = string.Empty;
            List<ExecuteQuestion> list = this.CurrPage.GetAllQuestions();
            for (int index = list.Count - 1; index > -1; index--) {
                if (list[index].RulesVisible) {
                    string reason;
                    list[index].UpdateErrorMsgBase(out reason);
                    // UpdateErrorMsgBase is still called for every visible question once outReason
                    // is set; only the assignment is skipped. A null reason also stops later
                    // assignments, because null does not equal string.Empty.
                    if (outReason == string.Empty) {
                        outReason = reason;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the zero-based position in mPages of the page whose Questions list holds a
        /// question with mIdx equal to inQuesIdx, so a question on the third page gives 2. An input
        /// of -1 returns -1 without scanning. Only each page's Questions list is searched, not
        /// GetAllQuestions.
        /// </summary>
        public int GetPageIdx(int inQuesIdx) {
            int pageIdx = -1;
            if (inQuesIdx != -1) {
                foreach (ExecutePage page in this.mPages) {
                    pageIdx++;
                    foreach (ExecuteQuestion questionDef in page.Questions) {
                        if (questionDef.mIdx == inQuesIdx) {
                            return pageIdx;
                        }
                    }
                }
            }
            return pageIdx;
        }

        /// <summary>
        /// Decides whether the current page has anything to show. With rules active it re-evaluates
        /// every question from GetAllQuestions: first the chapter entrance test, then the
        /// question's own entrance rule through the user logic. Each question that is not
        /// EffectiveVisible is then logged as skipped. Without rules it only asks whether some
        /// question in CurrPage.Questions is not marked as never shown, and RulesVisible is left as
        /// it was.
        /// </summary>
        public bool CheckPageEntranceRule() {
            bool anyVisible = false;
            // Rules run only when they are enabled, user logic is loaded and the survey is not run
            // as Dimensions; every other case takes the simpler check in the else branch.
            if (this.mUseRules && (this.mUserLogic != null) && !this.mSurvey.RunAsDimensions) {
                anyVisible = false;
                ExecuteChapter lastCheckedChapter = this.mLastCheckedChapter;
                foreach (ExecuteQuestion question in this.CurrPage.GetAllQuestions()) {
                    // Reset for each question so that an error from an earlier question is not
                    // reported again for this one.
                    string ruleError = string.Empty;
                    // mLastCheckedChapter is advanced after each question below, so each chapter
                    // test is made relative to the chapter of the question checked just before it.
                    question.RulesVisible = question.Chapter.CanEnterChapter(this.mLastCheckedChapter);
                    if (question.RulesVisible) {
                        // For a super grid chapter the entrance rule is evaluated inside the
                        // question's preset iteration. The current iteration is switched to the
                        // last iteration ID taken from PreSetIterationValue, and the question must
                        // also have that value among its EnteredIterations. The saved iteration is
                        // then restored so the rest of the page runs in the original one.
                        if (this.SupportsSuperGrid && question.LogicQuestion.Chapter.SuperGrid) {
                            int currentIterationChapterIterationID = this.CurrentIterationChapterIterationID;
                            this.SetCurrentIteration(ChapterIterationValueBase.GetLastIterationIDFromIterationValue(question.PreSetIterationValue));
                            question.RulesVisible = question.EnteredIterations.Contains(question.PreSetIterationValue) && (this.mUserLogic.EnterQuestion(question.mIdx, out ruleError) != eEnterQuestionResult.eeqrSkip);
                            this.SetCurrentIteration(currentIterationChapterIterationID);
                        } else {
                            question.RulesVisible = this.mUserLogic.EnterQuestion(question.mIdx, out ruleError) != eEnterQuestionResult.eeqrSkip;
                        }
                        // With IgnoreEntranceRules set, a failed entrance rule is logged and the
                        // question is shown anyway. A failed chapter test is never overridden,
                        // since this branch is reached only after the chapter test passed.
                        if (!question.RulesVisible && this.IgnoreEntranceRules) {
                            this.DoEmulatorMessage(question, "Entrance Rule returned false, ignoring due to Ignore flag");
                            question.RulesVisible = true;
                        }
                    }
                    // Reported whether or not the question stayed visible, including when
                    // IgnoreEntranceRules forced it back on.
                    if (!string.IsNullOrEmpty(ruleError)) {
                        this.DoEmulatorMessage(question, "Error in Question Entrance Rule: " + ruleError);
                    }
                    this.mLastCheckedChapter = question.Chapter;
                    // The page result depends on EffectiveVisible rather than on RulesVisible
                    // directly; every question whose EffectiveVisible is false goes to
                    // DoQuestionWasSkipped for logging.
                    if (question.EffectiveVisible) {
                        anyVisible = true;
                    } else {
                        this.DoQuestionWasSkipped(question);
                    }
                }
                this.mLastCheckedChapter = mLastCheckedChapter;
            } else {
                // Without rules, the loop stops at the first question not flagged
                // QuestionWillNeverBeShown, and nothing is logged on this path.
                foreach (ExecuteQuestion question in this.CurrPage.Questions) {
                    if (!question.QuestionWillNeverBeShown) {
                        anyVisible = true;
                        break;
                    }
                }
            }
            return anyVisible;
        }

        /// <summary>
        /// Writes an emulator line explaining why a question is hidden. Reasons are tried in order:
        /// not part of the survey, never rendered (worded separately for chapter intros), then a
        /// failed entrance rule. If none applies the reason stays UNKNOWN. A null question is
        /// ignored.
        /// </summary>
        private void DoQuestionWasSkipped(ExecuteQuestion inQuestion) {
            if (inQuestion != null) {
                string reason = "UNKNOWN";
                if (inQuestion.QuestionNoPartOfSurvey) {
                    reason = "Do not show to surveyor";
                } else if (inQuestion.QuestionWillNeverBeShown) {
                    if (inQuestion.IsChapterIntro) {
                        reason = "ChapterIntro - Do not render";
                    } else {
                        reason = "Do not render";
                    }
                } else if (!inQuestion.RulesVisible) {
                    reason = "RULE: Entrance Rule";
                }
                // mCurrPageArrayIndex is zero-based and the message is one-based, so index 0
                // prints as Page[1].
                this.DoEmulatorMessage(string.Format("Page[{0}]: NOT showing {1}: {2}", this.mCurrPageArrayIndex + 1, inQuestion.GetEMUName(), reason));
            }
        }

        /// <summary>
        /// Returns null when there is no current page or its Questions list is empty; otherwise
        /// returns the first entry of GetAllQuestions.
        /// </summary>
        public ExecuteQuestion FirstQuesInCurrPage {
            get {
                if ((this.CurrPage != null) && (this.CurrPage.Questions.Count > 0)) {
                    return this.CurrPage.GetAllQuestions()[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the same guard as FirstQuesInCurrPage and returns the final entry of
        /// GetAllQuestions instead.
        /// </summary>
        public ExecuteQuestion LastQuesInCurrPage {
            get {
                if ((this.CurrPage != null) && (this.CurrPage.Questions.Count > 0)) {
                    List<ExecuteQuestion> list = this.CurrPage.GetAllQuestions();
                    return list[list.Count - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the last question on the page that is not a chapter intro and has RulesVisible
        /// true, or null when there is none or no current page. It depends on CheckPageEntranceRule
        /// having set RulesVisible for this page.
        /// </summary>
        public ExecuteQuestion LastVisibleQuesInCurrPage {
            get {
                ExecuteQuestion question = null;
                if (this.CurrPage != null) {
                    List<ExecuteQuestion> list = this.CurrPage.GetAllQuestions();
                    if (list.Count > 0) {
                        // Scans backwards and stops once question is non-null; each rejected entry
                        // sets it back to null, so the scan continues. Example: visible, hidden,
                        // chapter intro (top to bottom) returns the first of the three.
                        for (int i = list.Count - 1; (question == null) && (i >= 0); i--) {
                            question = (!list[i].IsChapterIntro && list[i].RulesVisible) ? list[i] : null;
                        }
                    }
                }
                return question;
            }
        }

        /// <summary>
        /// Checks that inArray, after inOffset is added to every entry, is a permutation of 0 to
        /// Length-1, and returns the shifted array. Otherwise, or when inArray is null, it returns
        /// null. Example: {2,3,1} with offset -1 becomes {1,2,0}, while {0,3,1} fails because 3 is
        /// outside 0..2. An empty array passes and is returned unchanged.
        /// </summary>
        public static int[] ValidatePositionArray(int[] inArray, int inOffset) {
            int[] array = null;
            if (inArray != null) {
                // Entries are overwritten with their shifted values as they are checked, so a
                // non-zero offset works on a copy and leaves the caller's array untouched. With
                // offset zero the values written back are the same, and the same instance is
                // returned.
                if (inOffset != 0) {
                    inArray = (int[])inArray.Clone();
                }
                bool valid = true;
                int size = inArray.Length;
                int[] seen = new int[size];
                for (int i = 0; valid && (i < inArray.Length); i++) {
                    int index = inArray[i] + inOffset;
                    bool inRange = (index >= 0) && (index < size);
                    valid = inRange;
                    if (inRange) {
                        // seen marks the indices met so far, so a duplicate fails the check.
                        // Example: {1,0,1} gives null.
                        if ((valid = seen[index] == 0) != false) {
                            seen[index] = 1;
                            inArray[i] = index;
                        }
                    }
                }
                // Only a fully checked array is returned. A failure midway yields null, even
                // though the working copy may already be partly shifted.
                if (valid) {
                    array = inArray;
                }
            }
            return array;
        }

        /// <summary>
        /// Builds the display order of a question's answers and returns their Index values in that
        /// order. A header answer opens a group that collects every following non-header answer
        /// until the next header, and answers before the first header stand alone. The top level of
        /// loose answers and headers is reordered first, then each header's sub-items unless
        /// DoNotRandomSubItems is set. Sub-items therefore always stay directly after their header.
        /// Returns null when there is no header and no RandomGroup.
        /// </summary>
        internal int[] CreateRandomPositionArray(Random inRand, IAnswer[] inAnswers, bool inRotate) {
            int[] positions = null;
            try {
                List<GroupOfIAnswer> groups = new List<GroupOfIAnswer>();
                GroupOfIAnswer header = null;
                bool hasGroups = false;
                foreach (IAnswer answer in inAnswers) {
                    GroupOfIAnswer item = new GroupOfIAnswer();
                    item.DoNotRandom = answer.DoNotRandom;
                    item.RandomGroup = answer.RandomGroup;
                    item.Answer = answer;
                    if (answer.IsHeader) {
                        hasGroups = true;
                        item.DoNotRandomSubItems = answer.DoNotRandomSubItems;
                        item.SubItems = new List<GroupOfIAnswer>();
                        groups.Add(item);
                        header = item;
                    } else if (header == null) {
                        groups.Add(item);
                    } else {
                        header.SubItems.Add(item);
                    }
                    // A RandomGroup other than -1 on any answer, whether a header or a sub-item,
                    // also switches randomization on.
                    if (item.RandomGroup != -1) {
                        hasGroups = true;
                    }
                }
                // Example: answers with Index 0 to 5, where 1 and 4 are headers, give top-level
                // items 0, H1[2,3], H4[5]. One possible result is {4,5,0,1,3,2}.
                if (hasGroups) {
                    this.RandomizeListOfGroup(groups, inRotate);
                    List<int> indices = new List<int>();
                    foreach (GroupOfIAnswer group in groups) {
                        indices.Add(group.Answer.Index);
                        if ((group.SubItems != null) && (group.SubItems.Count > 0)) {
                            if (!group.DoNotRandomSubItems) {
                                this.RandomizeListOfGroup(group.SubItems, inRotate);
                            }
                            foreach (GroupOfIAnswer subItem in group.SubItems) {
                                indices.Add(subItem.Answer.Index);
                            }
                        }
                    }
                    positions = indices.ToArray();
                }
            } catch {
            }
            // Any exception while grouping or reordering is swallowed, and the method then returns
            // null.
            return positions;
        }

        /// <summary>
        /// Reorders ioList in place while fixed items keep their slots. An item with a RandomGroup
        /// other than -1 moves only among the slots of its own group. Ungrouped items with
        /// DoNotRandom false share one pool under key -1, and ungrouped items with DoNotRandom stay
        /// put. Example: [X fixed, A g1, B, C g1, D] can become [X, C, D, A, B], but A and C never
        /// leave slots 1 and 3.
        /// </summary>
        private void RandomizeListOfGroup(List<GroupOfIAnswer> ioList, bool inRotate) {
            List<int> movableSlots = new List<int>();
            ArrayList items = new ArrayList();
            Dictionary<int, List<GroupOfIAnswer>> dictionary = new Dictionary<int, List<GroupOfIAnswer>>();
            int slot = 0;
            foreach (GroupOfIAnswer answer in ioList) {
                bool movable = false;
                int key = -1;
                // RandomGroup is checked first, so a grouped item moves with its group even when
                // its DoNotRandom is set.
                if (answer.RandomGroup != -1) {
                    movable = true;
                    key = answer.RandomGroup;
                } else if (!answer.DoNotRandom) {
                    key = -1;
                    movable = true;
                }
                if (movable) {
                    List<GroupOfIAnswer> members;
                    if (!dictionary.TryGetValue(key, out members) || (members == null)) {
                        members = new List<GroupOfIAnswer>();
                        dictionary[key] = members;
                    }
                    members.Add(answer);
                    // items holds the fixed item itself, or a placeholder key that is swapped for
                    // a shuffled member later.
                    movableSlots.Add(slot);
                    items.Add(key);
                } else {
                    items.Add(answer);
                }
                slot++;
            }
            // Each pool is reordered on its own. When rotating, it is passed to CyclicRandomize
            // with a start from Rand.Next(Count), which lies in 0..Count-1; otherwise it is
            // shuffled with Rand.
            if (movableSlots.Count > 0) {
                foreach (List<GroupOfIAnswer> members in dictionary.Values) {
                    if (inRotate) {
                        ListRandomizer<GroupOfIAnswer>.CyclicRandomize(members, this.Rand.Next(members.Count));
                    } else {
                        ListRandomizer<GroupOfIAnswer>.Randomize(members, this.Rand);
                    }
                }
                // Placeholder slots are refilled left to right from the front of the reordered
                // pool for that slot's key. Each pool has exactly as many members as it has slots,
                // so every pool ends empty.
                foreach (int index in movableSlots) {
                    int key = (int)items[index];
                    List<GroupOfIAnswer> members = dictionary[key];
                    items[index] = members[0];
                    members.RemoveAt(0);
                }
            }
            // Every placeholder key has been replaced by a GroupOfIAnswer at this point; a
            // leftover boxed key would make the typed ToArray throw.
            ioList.Clear();
            ioList.AddRange((GroupOfIAnswer[])items.ToArray(typeof(GroupOfIAnswer)));
        }

        /// <summary>
        /// Returns the values inStartValue to inStartValue+inNumOfPositions-1 in random or rotated
        /// order, using inRand when given and the engine's Rand otherwise. Example: 4 positions
        /// from 2 start as {2,3,4,5} before reordering. outCyclicKey receives the key from
        /// CyclicRandomize only when rotating and stays null for a shuffle.
        /// </summary>
        internal int[] CreateRandomPositionArray(Random inRand, int inNumOfPositions, int inStartValue, bool inRotate, out int? outCyclicKey) {
            int[] array = new int[inNumOfPositions];
            outCyclicKey = null;
            for (int i = 0; i < inNumOfPositions; i++) {
                array[i] = i + inStartValue;
            }
            if (inRotate) {
                int cyclicKey;
                ListRandomizer<int>.CyclicRandomize(array, (inRand == null) ? this.Rand : inRand, out cyclicKey);
                outCyclicKey = cyclicKey;
            } else {
                BaseArrayRandomizer<int>.Randomize(array, (inRand == null) ? this.Rand : inRand);
            }
            return array;
        }

        /// <summary>
        /// Returns a reordered copy of inArray in which slot i holds inArray[outFixedPosition[i]].
        /// The position array is first fitted by FixPositionArray to inArray's length and pinned
        /// entries. Example: positions {2,0,1} over {a,b,c} give {c,a,b}. A null inArray gives null
        /// for both the result and outFixedPosition. When FixPositionArray returns null, the
        /// original instance comes back unchanged.
        /// </summary>
        internal T[] FillArrayByPositionArray<T>(int[] inPositionArray, int[] inNonMovable, T[] inArray, bool inRotate, out int[] outFixedPosition) {
            T[] localArray = inArray;
            outFixedPosition = null;
            if (inArray != null) {
                outFixedPosition = this.FixPositionArray(inPositionArray, inNonMovable, inArray.Length, inRotate);
                if (outFixedPosition != null) {
                    localArray = new T[inArray.Length];
                    for (int i = 0; i < inArray.Length; i++) {
                        localArray[i] = inArray[outFixedPosition[i]];
                    }
                }
            }
            return localArray;
        }

        /// <summary>
        /// Applies inPositionArray without checks. It must have at least inArray.Length entries,
        /// each a valid index into inArray, or an IndexOutOfRangeException is thrown. A null
        /// position array returns inArray itself.
        /// </summary>
        public static T[] UnsafeFillArrayByPositionArray<T>(int[] inPositionArray, T[] inArray) {
            T[] localArray = inArray;
            if (inPositionArray != null) {
                localArray = new T[inArray.Length];
                for (int i = 0; i < inArray.Length; i++) {
                    localArray[i] = inArray[inPositionArray[i]];
                }
            }
            return localArray;
        }

        /// <summary>
        /// Brings a position array to inNewSize entries with values in
        /// inOffset..inOffset+inNewSize-1. A null or too long array is replaced by the plain
        /// sequence from inOffset, which drops the old order. A shorter array keeps its entries and
        /// appends the unused values in ascending order. An array of the right length is returned
        /// as the same instance without checks.
        /// </summary>
        public static int[] FillOutMissingPostions(int[] inPositionArray, int inNewSize, int inOffset) {
            int[] result = null;
            if ((inPositionArray == null) || (inPositionArray.Length > inNewSize)) {
                result = new int[inNewSize];
                for (int i = 0; i < inNewSize; i++) {
                    result[i] = i + inOffset;
                }
            } else if (inPositionArray.Length < inNewSize) {
                result = new int[inNewSize];
                bool[] used = new bool[inNewSize];
                for (int j = 0; j < inPositionArray.Length; j++) {
                    result[j] = inPositionArray[j];
                    used[inPositionArray[j] - inOffset] = true;
                }
                for (int k = inPositionArray.Length; k < inNewSize; k++) {
                    // IndexOf finds the lowest unused value. It cannot run out, because at most
                    // Length slots are marked before the appends and each append marks only one of
                    // the remaining slots.
                    result[k] = Array.IndexOf<bool>(used, false) + inOffset;
                    used[result[k] - inOffset] = true;
                }
            } else {
                result = inPositionArray;
            }
            return result;
        }

        /// <summary>
        /// Returns a position array of exactly inFixedSize entries that keeps the pins in
        /// inNonMovable, or null when inNonMovable is given with a different length.
        /// inNonMovable[i] is the value that must sit in slot i, or -1 when slot i is free. A
        /// missing array is generated, a long one trimmed and a short one extended. Pinned values
        /// are then forced into place, and the values they push out refill the free slots the
        /// pinned values had occupied.
        /// </summary>
        internal int[] FixPositionArray(int[] inPositionArray, int[] inNonMovable, int inFixedSize, bool inRotate) {
            int[] array = null;
            int? cyclicKey = null;
            // With no position array a fresh random or rotated one is made, and cyclicKey receives
            // the rotation key when rotating.
            if ((inNonMovable == null) || (inNonMovable.Length == inFixedSize)) {
                array = (inPositionArray == null) ? this.CreateRandomPositionArray(null, inFixedSize, 0, inRotate, out cyclicKey) : inPositionArray;
                // Trimming keeps, in their current order, only the entries below inFixedSize.
                // Example: {4,0,3,1,2} trimmed to size 3 gives {0,1,2}.
                if (array.Length > inFixedSize) {
                    int[] trimmed = new int[inFixedSize];
                    int index = 0;
                    foreach (int position in array) {
                        if (position < inFixedSize) {
                            trimmed[index++] = position;
                        }
                    }
                    array = trimmed;
                } else if (array.Length < inFixedSize) {
                    int missingCount = inFixedSize - array.Length;
                    int[] sourceArray = this.CreateRandomPositionArray(null, missingCount, array.Length, inRotate, out cyclicKey);
                    int[] extended = new int[inFixedSize];
                    Array.Copy(array, extended, array.Length);
                    Array.Copy(sourceArray, 0, extended, array.Length, sourceArray.Length);
                    array = extended;
                }
                if (inNonMovable != null) {
                    // Copied before the pinning pass so that a position array passed in by the
                    // caller is not overwritten.
                    array = (int[])array.Clone();
                    List<int> displaced = new List<int>();
                    List<int> emptiedSlots = new List<int>();
                    for (int i = 0; i < inFixedSize; i++) {
                        // In a pinned slot the pinned value is written. The value it replaces is
                        // kept for reinsertion, unless that value is itself pinned and will be
                        // written at its own slot.
                        if (inNonMovable[i] != -1) {
                            int pushedOut = array[i];
                            array[i] = inNonMovable[i];
                            if (Array.IndexOf<int>(inNonMovable, pushedOut) == -1) {
                                displaced.Add(pushedOut);
                            }
                        } else if (Array.IndexOf<int>(inNonMovable, array[i]) != -1) {
                            emptiedSlots.Add(i);
                            array[i] = -1;
                        }
                    }
                    // Example: inNonMovable {-1,-1,-1,-1,0} and array {2,3,4,0,1}. Slot 3 is
                    // blanked because 0 is pinned to slot 4, and the 1 pushed out of slot 4 is
                    // displaced, leaving {2,3,4,-1,0}. Without rotation, 1 fills slot 3, giving
                    // {2,3,4,1,0}.
                    if (emptiedSlots.Count > 0) {
                        // When rotating with a known key, the free slots are rebuilt as one run
                        // counting up from cyclicKey that skips pinned values. With key 2 the
                        // example above yields 2, 3, 4, then skips 0 as pinned and takes 1, again
                        // giving {2,3,4,1,0}. If cyclicKey is null, as when a full-length array
                        // was passed in, the swap-back branch is used.
                        if (inRotate && cyclicKey.HasValue) {
                            int step = 0;
                            int[] rotated = new int[array.Length];
                            for (int j = 0; j < array.Length; j++) {
                                // The -1 test is needed because inNonMovable also holds -1 for
                                // free slots. Without it, a blanked slot would count as pinned and
                                // keep its -1.
                                if ((array[j] != -1) && (Array.IndexOf<int>(inNonMovable, array[j]) != -1)) {
                                    rotated[j] = array[j];
                                } else {
                                    // step only increases, so the modulo walks each index at most
                                    // once per lap.
                                    int next = (cyclicKey.Value + step++) % array.Length;
                                    while (Array.IndexOf<int>(inNonMovable, next) != -1) {
                                        next = (cyclicKey.Value + step++) % array.Length;
                                    }
                                    rotated[j] = next;
                                }
                            }
                            array = rotated;
                        } else {
                            // Displaced values fill the blanked slots pairwise, both lists having
                            // been collected left to right.
                            for (int k = 0; k < displaced.Count; k++) {
                                array[emptiedSlots[k]] = displaced[k];
                            }
                        }
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// Joins the rows of a jagged array with ';' and each row's items with ',', adding a space
        /// after each separator when inSpace is set. Example: {{1,2},{3}} with inSpace gives 1, 2;
        /// 3. A null row adds an empty segment.
        /// </summary>
        public static string GetArrAsString<T>(T[][] inArr, bool inSpace) {
            StringBuilder builder = new StringBuilder();
            bool first = true;
            string separator = inSpace ? "; " : ";";
            foreach (T[] localArray in inArr) {
                if (!first) {
                    builder.Append(separator);
                } else {
                    first = false;
                }
                AppendArrAsString(builder, localArray, inSpace);
            }
            return builder.ToString();
        }

        public static string GetArrAsString<T>(T[] inArr, bool inSpace) {
            StringBuilder builder = new StringBuilder();
            AppendArrAsString(builder, inArr, inSpace);
            return builder.ToString();
        }

        /// <summary>
        /// Appends the items of inArr to inBuilder separated by ',' or ', ', with nothing before
        /// the first item. A null array appends nothing.
        /// </summary>
        public static void AppendArrAsString<T>(StringBuilder inBuilder, T[] inArr, bool inSpace) {
            bool first = true;
            string separator = inSpace ? ", " : ",";
            if (inArr != null) {
                foreach (T local in inArr) {
                    if (!first) {
                        inBuilder.Append(separator);
                    } else {
                        first = false;
                    }
                    inBuilder.Append(local);
                }
            }
        }

        /// <summary>
        /// Reads the other-specify text a subject entered for a question in iteration inIter. It
        /// returns an empty string whenever the question, answer, topic or identified answer cannot
        /// be resolved. inAnswerIdentifier is read as an answer index for topic and choice
        /// questions and as an answer coding for list-source questions. When it is empty, the
        /// topic's own text or the default value is read instead.
        /// </summary>
        public string GetSubjectAnswerOtherSpec(int inQuestionIdx, int? inTopicIndex, string inAnswerIdentifier, string inIter) {
            string otherSpecText = null;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIter, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) {
                    switch (questionByIdx.QuestionType) {
                        case eQuestionType.eqtMultiTopics:
                        case eQuestionType.eqtMultiTopicsSelect: {
                            Topic topic;
                            // The topic index must be below Topics.Count and must resolve through
                            // FindByIndex; otherwise nothing is read.
                            if ((inTopicIndex.HasValue && (inTopicIndex.Value < questionByIdx.Topics.Count)) && ((questionByIdx.Topics.FindByIndex(inTopicIndex.Value, out topic) != -1) && (topic != null))) {
                                MultiTopicOtherSpecifyData answersTopicChoices = answer.GetOtherSpecAnswersTopicChoices(questionByIdx.LogicQuestion);
                                // With no identifier, the topic's own text is returned, and only
                                // when the topic itself is marked as other-specify.
                                if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                    if (topic.IsOtherSpecify) {
                                        otherSpecText = answersTopicChoices.GetTopicValue(topic.ID);
                                    }
                                    break;
                                }
                                int result = 0;
                                // A non-numeric identifier leaves the result null, which the final
                                // line turns into an empty string.
                                if (!int.TryParse(inAnswerIdentifier, out result)) {
                                    break;
                                }
                                Answer otherSpecAnswer = null;
                                questionByIdx.Answers.FindByIndex(result, out otherSpecAnswer);
                                if ((otherSpecAnswer != null) && otherSpecAnswer.IsOtherSpecify) {
                                    otherSpecText = answersTopicChoices.GetValue(topic.ID, otherSpecAnswer.ID);
                                }
                            }
                            break;
                        }
                        case eQuestionType.eqtListSource:
                            if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                otherSpecText = answer.GetOtherSpecAnswersValueDisplay(questionByIdx.LogicQuestion).DefaultValue;
                            } else {
                                MultiOtherSpecifyDataValueDisplay display = answer.GetOtherSpecAnswersValueDisplay(questionByIdx.LogicQuestion);
                                Answer otherSpecAnswer = null;
                                decimal coding = 0M;
                                // The identifier is first read as a decimal coding; the matching
                                // answer's text is looked up under its ID written with XmlConvert.
                                // If that finds nothing, the raw identifier is tried as the key
                                // itself.
                                if (decimal.TryParse(inAnswerIdentifier, out coding)) {
                                    questionByIdx.Answers.FindByCoding(coding, out otherSpecAnswer);
                                }
                                if (otherSpecAnswer != null) {
                                    display.TryGetValue(XmlConvert.ToString(otherSpecAnswer.ID), out otherSpecText);
                                }
                                if (otherSpecText == null) {
                                    display.TryGetValue(inAnswerIdentifier.ToString(), out otherSpecText);
                                }
                            }
                            break;
                        default:
                            // Texts here are keyed by answer ID. The identifier must be an answer
                            // index that resolves to an answer marked IsOtherSpecify.
                            if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                otherSpecText = answer.GetOtherSpecAnswersChoices(questionByIdx.LogicQuestion).DefaultValue;
                            } else {
                                MultiOtherSpecifyDataChoices choices = answer.GetOtherSpecAnswersChoices(questionByIdx.LogicQuestion);
                                int answerIndex = 0;
                                if (int.TryParse(inAnswerIdentifier, out answerIndex)) {
                                    Answer otherSpecAnswer = null;
                                    questionByIdx.Answers.FindByIndex(answerIndex, out otherSpecAnswer);
                                    if ((otherSpecAnswer != null) && otherSpecAnswer.IsOtherSpecify) {
                                        choices.TryGetValue(otherSpecAnswer.ID, out otherSpecText);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            return (otherSpecText ?? string.Empty);
        }

        /// <summary>
        /// Sets all other-specify texts of a non-list-source question in one go. Each dictionary
        /// key is an answer index; keys that are not integers or do not resolve to an other-specify
        /// answer are skipped along with their values. The texts are put into a new choices object,
        /// which is stored with SetOtherSpecAnswersChoices instead of being merged into the
        /// answer's current choices.
        /// </summary>
        public void SetSubjectAnswerOtherSpecifyTexts(int inQuestionIdx, string inIter, Dictionary<string, string> inSpecsByIdentifiers) {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIter, false);
                if ((answer != null) && (questionByIdx.QuestionType != eQuestionType.eqtListSource)) {
                    MultiOtherSpecifyDataChoices choices = new MultiOtherSpecifyDataChoices(questionByIdx.LogicQuestion);
                    foreach (KeyValuePair<string, string> pair in inSpecsByIdentifiers) {
                        int answerIndex;
                        if (int.TryParse(pair.Key, out answerIndex)) {
                            Answer otherSpecAnswer = null;
                            questionByIdx.Answers.FindByIndex(answerIndex, out otherSpecAnswer);
                            if ((otherSpecAnswer != null) && otherSpecAnswer.IsOtherSpecify) {
                                choices[otherSpecAnswer.ID] = pair.Value;
                            }
                        }
                    }
                    answer.SetOtherSpecAnswersChoices(choices);
                }
            }
        }

        /// <summary>
        /// Writes one other-specify text into the subject's answer for inIter and returns true only
        /// when something was stored. With inAllowSet false, only an existing text is overwritten
        /// and no new one is added. For topic questions an empty identifier targets the topic's own
        /// text; otherwise the identifier is an answer index. Any exception, such as int.Parse on a
        /// non-numeric identifier, is swallowed and yields false.
        /// </summary>
        public bool ReplaceSubjectAnswerOtherSpecifyText(int inQuestionIdx, int? inTopicIndex, string inIter, string inAnswerIdentifier, string inText, bool inAllowSet) {
            bool written = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIter, true);
                if ((answer != null) && (questionByIdx.QuestionType != eQuestionType.eqtListSource)) {
                    try {
                        if (questionByIdx.LogicQuestion.IsTopicsQuestion) {
                            Topic topic;
                            if ((inTopicIndex.HasValue && (inTopicIndex.Value < questionByIdx.Topics.Count)) && ((questionByIdx.Topics.FindByIndex(inTopicIndex.Value, out topic) != -1) && (topic != null))) {
                                MultiTopicOtherSpecifyData answersTopicChoices = answer.GetOtherSpecAnswersTopicChoices(questionByIdx.LogicQuestion);
                                if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                    // The edited object is stored back through
                                    // SetOtherSpecAnswersTopicChoices before written is set.
                                    if (topic.IsOtherSpecify && (inAllowSet || answersTopicChoices.HasTopicValue(topic.ID))) {
                                        answersTopicChoices.SetTopicValue(topic.ID, inText);
                                        answer.SetOtherSpecAnswersTopicChoices(answersTopicChoices);
                                        written = true;
                                    }
                                } else {
                                    Answer otherSpecAnswer = null;
                                    questionByIdx.Answers.FindByIndex(int.Parse(inAnswerIdentifier), out otherSpecAnswer);
                                    if ((otherSpecAnswer != null) && (otherSpecAnswer.IsOtherSpecify && (inAllowSet || answersTopicChoices.HasValue(topic.ID, otherSpecAnswer.ID)))) {
                                        answersTopicChoices.SetValue(topic.ID, otherSpecAnswer.ID, inText);
                                        answer.SetOtherSpecAnswersTopicChoices(answersTopicChoices);
                                        written = true;
                                    }
                                }
                            }
                        } else {
                            // A non-topic question needs a numeric identifier. An empty one makes
                            // int.Parse throw, and the catch turns that into false.
                            Answer otherSpecAnswer = null;
                            questionByIdx.Answers.FindByIndex(int.Parse(inAnswerIdentifier), out otherSpecAnswer);
                            if ((otherSpecAnswer != null) && otherSpecAnswer.IsOtherSpecify) {
                                MultiOtherSpecifyDataChoices choices = answer.GetOtherSpecAnswersChoices(questionByIdx.LogicQuestion);
                                if (inAllowSet || choices.ContainsKey(otherSpecAnswer.ID)) {
                                    choices[otherSpecAnswer.ID] = inText;
                                    answer.SetOtherSpecAnswersChoices(choices);
                                    written = true;
                                }
                            }
                        }
                    } catch {
                    }
                }
            }
            return written;
        }

        public void SetSubjectAnswerCatchProp(int inQuesIdx, string inIteration, bool inIsCatchProp) {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer subjAnswer = questionByIdx.GetSubjectAnswer(inIteration, true);
                subjAnswer.IsCatchProp = inIsCatchProp;
            }
        }

        /// <summary>
        /// Stores raw answer data for a question in one iteration, parsing inData by question type.
        /// The data can be a single answer index, a list of choice indexes, a jagged list for
        /// multi-topic select, string or decimal lists, list-source value displays, or plain text.
        /// Index-based types are translated to answer IDs before storing. Afterwards HasCode is
        /// cleared and the answer is marked as not null. Parse errors, such as non-numeric data for
        /// a single-choice question, are not caught.
        /// </summary>
        public void SetSubjectAnswerData(int inQuesIdx, string inData, string inAdditionalText, string inIteration) {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, true);
                bool acceptsAdditionalText = false;
                // Read once before the switch because SetAdditionalText below needs it.
                bool isOtherSpecifyNumeric = questionByIdx.LogicQuestion.IsOtherSpecifyNumeric(null);
                switch (questionByIdx.QuestionType) {
                    case eQuestionType.eqtAmerican: {
                        int answerIndex = int.Parse(inData);
                        answer.IDAnswer = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(answerIndex);
                        acceptsAdditionalText = true;
                        break;
                    }
                    // Multi-select accepts an additional text. The massive multi-select and
                    // multi-topics cases store choices the same way but do not accept one.
                    case eQuestionType.eqtMultiSelect:
                        acceptsAdditionalText = true;
                        {
                            int outChoicesCount = 0;
                            int[] choiceIDs = SubjectAnswer.SplitChoices(inData, out outChoicesCount);
                            choiceIDs = questionByIdx.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(choiceIDs);
                            answer.ChoicesIDs = choiceIDs;
                            break;
                        }
                    case eQuestionType.eqtMassiveMultiSelect:
                    case eQuestionType.eqtMultiTopics: {
                        int choicesCount = 0;
                        int[] choiceIDs = SubjectAnswer.SplitChoices(inData, out choicesCount);
                        choiceIDs = questionByIdx.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(choiceIDs);
                        answer.ChoicesIDs = choiceIDs;
                        break;
                    }
                    case eQuestionType.eqtMultiTopicsSelect: {
                        int outAnswersCount = 0;
                        int outRowsCount = 0;
                        int[][] choicesMulti = SubjectAnswer.SplitChoicesMulti(inData, out outAnswersCount, out outRowsCount);
                        choicesMulti = questionByIdx.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(choicesMulti);
                        answer.ChoicesMultiIDs = choicesMulti;
                        break;
                    }
                    // Matrix, counter and stopper values are stored exactly as parsed, with no
                    // index-to-ID translation.
                    case eQuestionType.eqtMatrix:
                    case eQuestionType.eqtCounters:
                    case eQuestionType.eqtStopper: {
                        int choicesCount = 0;
                        int[] choiceIDs = SubjectAnswer.SplitChoices(inData, out choicesCount);
                        answer.ChoicesIDs = choiceIDs;
                        break;
                    }
                    case eQuestionType.eqtMultiText: {
                        int choicesCount = 0;
                        string[] textChoices = SubjectAnswer.SplitStrChoices(inData, out choicesCount);
                        answer.StringChoices = textChoices;
                        break;
                    }
                    case eQuestionType.eqtMultiNumeric:
                    case eQuestionType.eqtScale: {
                        int choicesCount = 0;
                        decimal[] numericChoices = SubjectAnswer.SplitDecChoices(inData, out choicesCount);
                        answer.ChoicesDec = numericChoices;
                        break;
                    }
                    // A list-source answer accepts additional text only when the question's first
                    // answer is other-specify.
                    case eQuestionType.eqtListSource:
                        answer.ValueDisplay = new ValueDisplays(inData);
                        acceptsAdditionalText = (questionByIdx.LogicQuestion.Answers.Count > 0) && questionByIdx.LogicQuestion.Answers[0].IsOtherSpecify;
                        break;
                    // Image-position questions are not written. The emulator is told, and the
                    // method returns before HasCode or the null flag are touched.
                    case eQuestionType.eqtPositionTopicsOnImage:
                    case eQuestionType.eqtMultiPositionTopicsOnImage:
                        this.DoEmulatorMessage(questionByIdx, inIteration, "SetSubjectAnswerData not supported for PositionTopicsOnImage question.");
                        return;
                    default:
                        answer.TextAnswer = inData;
                        break;
                }
                // Topic questions also store the current topic order string along with the data.
                if (questionByIdx.LogicQuestion.IsTopicsQuestion) {
                    answer.TopicsOrder = questionByIdx.LogicQuestion.GetTopicsOrderString();
                }
                this.DoEmulatorMessage(questionByIdx, inIteration, "SetAnswer DATA = " + answer.TextAnswer);
                // Additional text is applied only for single-choice, multi-select and
                // other-specify list-source questions, and only when it is not null; an empty
                // string still counts.
                if (acceptsAdditionalText && (inAdditionalText != null)) {
                    answer.SetAdditionalText(inAdditionalText, isOtherSpecifyNumeric);
                }
                answer.HasCode = false;
                questionByIdx.SetAnswerNull(false, answer);
            }
        }

        /// <summary>
        /// For list-source questions only, tells whether the subject's answer holds inValue. It
        /// tries inValue as a value display, then as an other-specify key. Finally, if inValue
        /// parses as a decimal, it checks whether the answer with that coding has an other-specify
        /// entry under its ID. A value that does not parse is simply not found.
        /// </summary>
        public bool SubjectAnswerContainsValueDisplay(int inQuesIdx, string inValue, string inIteration) {
            bool found = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride) && (questionByIdx.QuestionType == eQuestionType.eqtListSource)) {
                    found = answer.ValueDisplay.ExistValueDisplay(inValue);
                    if (!found) {
                        found = answer.ValueDisplay.ExistValueDisplayOtherSpecifyKey(inValue);
                    }
                    if (!found) {
                        bool parsed = false;
                        decimal result = decimal.MinusOne;
                        try {
                            result = decimal.Parse(inValue);
                            parsed = true;
                        } catch {
                        }
                        if (parsed) {
                            Answer codedAnswer = null;
                            questionByIdx.LogicQuestion.Answers.FindByCoding(result, out codedAnswer);
                            if (codedAnswer != null) {
                                found = answer.ValueDisplay.ExistValueDisplayOtherSpecify(codedAnswer.ID);
                            }
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Tells whether the subject chose the answer at index inChoice, translating the index to
        /// an answer ID first. Single-choice questions compare against IDAnswer when the answer is
        /// not empty, and the multi-choice types use ExistChoiceID. Every other type returns false.
        /// </summary>
        public bool SubjectAnswerContainsChoiceID(int inQuesIdx, int inChoice, string inIteration) {
            bool contains = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) {
                    switch (questionByIdx.QuestionType) {
                        case eQuestionType.eqtAmerican:
                            inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                            if (!answer.IsEmpty()) {
                                contains = answer.IDAnswer == inChoice;
                            }
                            break;

                        case eQuestionType.eqtMultiSelect:
                        case eQuestionType.eqtMassiveMultiSelect:
                        case eQuestionType.eqtMultiTopics:
                            inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                            contains = answer.ExistChoiceID(inChoice);
                            break;
                    }
                }
            }
            return contains;
        }

        /// <summary>
        /// For multi-topic-select only, checks whether the answer at index inChoice, translated to
        /// its ID, was chosen for the topic at inTopicIdx.
        /// </summary>
        public bool SubjectAnswerContainsChoiceMultiIDs(int inQuesIdx, int inTopicIdx, int inChoice, string inIteration) {
            bool contains = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if ((this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) && (questionByIdx.QuestionType == eQuestionType.eqtMultiTopicsSelect)) {
                    inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                    contains = answer.ExistChoiceMultiIDForTopicIndex(inTopicIdx, inChoice);
                }
            }
            return contains;
        }

        /// <summary>
        /// Same as the overload above, but without a topic index; the search is left to
        /// ExistChoiceMultiID.
        /// </summary>
        public bool SubjectAnswerContainsChoiceMultiIDs(int inQuesIdx, int inChoice, string inIteration) {
            bool contains = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if ((this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) && (questionByIdx.QuestionType == eQuestionType.eqtMultiTopicsSelect)) {
                    inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                    contains = answer.ExistChoiceMultiID(inChoice);
                }
            }
            return contains;
        }

        /// <summary>
        /// Checks a numeric choice for rating, matrix and counter questions; other types return
        /// false. inChoice is passed as given, with no index-to-ID translation, just as
        /// SetSubjectAnswerData stores matrix and counter values.
        /// </summary>
        public bool SubjectAnswerContainsChoiceNumeric(int inQuesIdx, int inChoice, string inIteration) {
            bool contains = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) {
                    switch (questionByIdx.QuestionType) {
                        case eQuestionType.eqtRating:
                        case eQuestionType.eqtMatrix:
                        case eQuestionType.eqtCounters:
                            contains = answer.ExistChoiceNum(inChoice);
                            break;
                    }
                }
            }
            return contains;
        }
    }
}
