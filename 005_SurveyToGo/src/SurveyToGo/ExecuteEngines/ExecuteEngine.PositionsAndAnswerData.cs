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
        /// Walks the questions bottom-up and refreshes every visible question's error. outReason
        /// ends up as the first non-empty reason met, which is the lowest question on the page that
        /// has one.
        /// </summary>
        public void UpdateErrorMessages(out string outReason) {
            outReason = string.Empty;
            List<ExecuteQuestion> list = this.CurrPage.GetAllQuestions();
            for (int index = list.Count - 1; index > -1; index--) {
                if (list[index].RulesVisible) {
                    string reason;
                    list[index].UpdateErrorMsgBase(out reason);
                    // Once outReason is non-empty it is never overwritten, because later reasons
                    // no longer match string.Empty.
                    if (outReason == string.Empty) {
                        outReason = reason;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the page index containing the question. When it is not found, the result is the
        /// last page index, or -1 if there are no pages or the index is -1.
        /// </summary>
        public int GetPageIdx(int inQuesIdx) {
            int num = -1;
            if (inQuesIdx != -1) {
                foreach (ExecutePage page in this.mPages) {
                    num++;
                    foreach (ExecuteQuestion questionDef in page.Questions) {
                        if (questionDef.mIdx == inQuesIdx) {
                            return num;
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Evaluates entrance rules for each question on the current page and returns true if at
        /// least one question stays effectively visible. When rules are off, the result reflects
        /// only whether any question can ever be shown.
        /// </summary>
        public bool CheckPageEntranceRule() {
            bool flag = false;
            if (this.mUseRules && (this.mUserLogic != null) && !this.mSurvey.RunAsDimensions) {
                flag = false;
                // The chapter is saved because CanEnterChapter is evaluated relative to the
                // previous question's chapter, and mLastCheckedChapter is advanced per question
                // below. It is restored afterwards so page checks leave no trace.
                ExecuteChapter mLastCheckedChapter = this.mLastCheckedChapter;
                foreach (ExecuteQuestion question2 in this.CurrPage.GetAllQuestions()) {
                    string str = string.Empty;
                    question2.RulesVisible = question2.Chapter.CanEnterChapter(this.mLastCheckedChapter);
                    if (question2.RulesVisible) {
                        if (this.SupportsSuperGrid && question2.LogicQuestion.Chapter.SuperGrid) {
                            // Super-grid rules must run in the question's preset iteration, so the
                            // current iteration is switched and then restored. An exception in
                            // EnterQuestion would skip the restore.
                            int currentIterationChapterIterationID = this.CurrentIterationChapterIterationID;
                            this.SetCurrentIteration(ChapterIterationValueBase.GetLastIterationIDFromIterationValue(question2.PreSetIterationValue));
                            question2.RulesVisible = question2.EnteredIterations.Contains(question2.PreSetIterationValue) && (this.mUserLogic.EnterQuestion(question2.mIdx, out str) != eEnterQuestionResult.eeqrSkip);
                            this.SetCurrentIteration(currentIterationChapterIterationID);
                        } else {
                            question2.RulesVisible = this.mUserLogic.EnterQuestion(question2.mIdx, out str) != eEnterQuestionResult.eeqrSkip;
                        }
                        // The ignore flag forces visibility but still logs that the rule said no.
                        if (!question2.RulesVisible && this.IgnoreEntranceRules) {
                            this.DoEmulatorMessage(question2, "Entrance Rule returned false, ignoring due to Ignore flag");
                            question2.RulesVisible = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(str)) {
                        this.DoEmulatorMessage(question2, "Error in Question Entrance Rule: " + str);
                    }
                    this.mLastCheckedChapter = question2.Chapter;
                    if (question2.EffectiveVisible) {
                        flag = true;
                    } else {
                        this.DoQuestionWasSkipped(question2);
                    }
                }
                this.mLastCheckedChapter = mLastCheckedChapter;
            } else {
                foreach (ExecuteQuestion question3 in this.CurrPage.Questions) {
                    if (!question3.QuestionWillNeverBeShown) {
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }

        private void DoQuestionWasSkipped(ExecuteQuestion inQuestion) {
            if (inQuestion != null) {
                string str = "UNKNOWN";
                if (inQuestion.QuestionNoPartOfSurvey) {
                    str = "Do not show to surveyor";
                } else if (inQuestion.QuestionWillNeverBeShown) {
                    if (inQuestion.IsChapterIntro) {
                        str = "ChapterIntro - Do not render";
                    } else {
                        str = "Do not render";
                    }
                } else if (!inQuestion.RulesVisible) {
                    str = "RULE: Entrance Rule";
                }
                this.DoEmulatorMessage(string.Format("Page[{0}]: NOT showing {1}: {2}", this.mCurrPageArrayIndex + 1, inQuestion.GetEMUName(), str));
            }
        }

        public ExecuteQuestion FirstQuesInCurrPage {
            get {
                if ((this.CurrPage != null) && (this.CurrPage.Questions.Count > 0)) {
                    // The guard checks Questions, but the result comes from GetAllQuestions, which
                    // is assumed to be non-empty whenever Questions is.
                    return this.CurrPage.GetAllQuestions()[0];
                }
                return null;
            }
        }

        public ExecuteQuestion LastQuesInCurrPage {
            get {
                if ((this.CurrPage != null) && (this.CurrPage.Questions.Count > 0)) {
                    List<ExecuteQuestion> list = this.CurrPage.GetAllQuestions();
                    return list[list.Count - 1];
                }
                return null;
            }
        }

        public ExecuteQuestion LastVisibleQuesInCurrPage {
            get {
                ExecuteQuestion question = null;
                if (this.CurrPage != null) {
                    List<ExecuteQuestion> list = this.CurrPage.GetAllQuestions();
                    if (list.Count > 0) {
                        // Scans from the end and returns the first visible question that is not a
                        // chapter intro, or null if there is none.
                        for (int i = list.Count - 1; (question == null) && (i >= 0); i--) {
                            question = (!list[i].IsChapterIntro && list[i].RulesVisible) ? list[i] : null;
                        }
                    }
                }
                return question;
            }
        }

        /// <summary>
        /// Returns the array with inOffset added to each entry when it forms a permutation of
        /// 0..Length-1, and null otherwise. The result is null on any out-of-range or duplicate
        /// entry, and also when inArray is null.
        /// </summary>
        public static int[] ValidatePositionArray(int[] inArray, int inOffset) {
            int[] array = null;
            if (inArray != null) {
                // Clone only when values will be shifted. With offset 0 and a valid array, the
                // caller's own array is returned.
                if (inOffset != 0) {
                    inArray = (int[])inArray.Clone();
                }
                bool flag = true;
                int num = inArray.Length;
                int[] numArray = new int[num];
                // The loop stops at the first bad entry. With a nonzero offset the partly shifted
                // array is only a clone and is thrown away.
                for (int i = 0; flag && (i < inArray.Length); i++) {
                    int index = inArray[i] + inOffset;
                    bool flag2 = (index >= 0) && (index < num);
                    flag = flag2;
                    if (flag2) {
                        // numArray marks indices already seen, so a duplicate fails the check.
                        // Example: {1,0,1} gives null.
                        if ((flag = numArray[index] == 0) != false) {
                            numArray[index] = 1;
                            inArray[i] = index;
                        }
                    }
                }
                if (flag) {
                    array = inArray;
                }
            }
            return array;
        }

        /// <summary>
        /// Returns null when no answer is a header or belongs to a random group, so the caller can
        /// fall back to plain shuffling. It also returns null if anything throws.
        /// </summary>
        internal int[] CreateRandomPositionArray(Random inRand, IAnswer[] inAnswers, bool inRotate) {
            int[] numArray = null;
            try {
                List<GroupOfIAnswer> list = new List<GroupOfIAnswer>();
                GroupOfIAnswer answer2 = null;
                bool flag = false;
                foreach (IAnswer answer3 in inAnswers) {
                    GroupOfIAnswer item = new GroupOfIAnswer();
                    item.DoNotRandom = answer3.DoNotRandom;
                    item.RandomGroup = answer3.RandomGroup;
                    item.Answer = answer3;
                    if (answer3.IsHeader) {
                        flag = true;
                        item.DoNotRandomSubItems = answer3.DoNotRandomSubItems;
                        item.SubItems = new List<GroupOfIAnswer>();
                        list.Add(item);
                        answer2 = item;
                    } else if (answer2 == null) {
                        list.Add(item);
                    } else {
                        answer2.SubItems.Add(item);
                    }
                    if (item.RandomGroup != -1) {
                        flag = true;
                    }
                }
                if (flag) {
                    this.RandomizeListOfGroup(list, inRotate);
                    List<int> list2 = new List<int>();
                    foreach (GroupOfIAnswer answer4 in list) {
                        // A header is emitted before its sub-items, so a group always stays
                        // together after its header.
                        list2.Add(answer4.Answer.Index);
                        if ((answer4.SubItems != null) && (answer4.SubItems.Count > 0)) {
                            if (!answer4.DoNotRandomSubItems) {
                                this.RandomizeListOfGroup(answer4.SubItems, inRotate);
                            }
                            foreach (GroupOfIAnswer answer5 in answer4.SubItems) {
                                list2.Add(answer5.Answer.Index);
                            }
                        }
                    }
                    numArray = list2.ToArray();
                }
            } catch {
            }
            return numArray;
        }

        /// <summary>
        /// Shuffles in place. Items that are DoNotRandom without a group keep their exact index.
        /// Other items are only permuted among slots that held members of the same key, where -1 is
        /// the shared pool of free items. This preserves each group's set of slots.
        /// </summary>
        private void RandomizeListOfGroup(List<GroupOfIAnswer> ioList, bool inRotate) {
            List<int> list = new List<int>();
            ArrayList list2 = new ArrayList();
            Dictionary<int, List<GroupOfIAnswer>> dictionary = new Dictionary<int, List<GroupOfIAnswer>>();
            int num = 0;
            foreach (GroupOfIAnswer answer in ioList) {
                bool flag = false;
                int key = -1;
                if (answer.RandomGroup != -1) {
                    flag = true;
                    key = answer.RandomGroup;
                } else if (!answer.DoNotRandom) {
                    key = -1;
                    flag = true;
                }
                if (flag) {
                    List<GroupOfIAnswer> list3;
                    if (!dictionary.TryGetValue(key, out list3) || (list3 == null)) {
                        list3 = new List<GroupOfIAnswer>();
                        dictionary[key] = list3;
                    }
                    list3.Add(answer);
                    // list2 holds the fixed item itself, or a placeholder key that is swapped for
                    // a shuffled member later.
                    list.Add(num);
                    list2.Add(key);
                } else {
                    list2.Add(answer);
                }
                num++;
            }
            if (list.Count > 0) {
                foreach (List<GroupOfIAnswer> list4 in dictionary.Values) {
                    if (inRotate) {
                        ListRandomizer<GroupOfIAnswer>.CyclicRandomize(list4, this.Rand.Next(list4.Count));
                    } else {
                        ListRandomizer<GroupOfIAnswer>.Randomize(list4, this.Rand);
                    }
                }
                foreach (int index in list) {
                    // Each slot takes the next member of its key's shuffled list. The counts match
                    // because every slot added exactly one member.
                    int key = (int)list2[index];
                    List<GroupOfIAnswer> list5 = dictionary[key];
                    list2[index] = list5[0];
                    list5.RemoveAt(0);
                }
            }
            ioList.Clear();
            // After substitution every entry is a GroupOfIAnswer, which the typed ToArray
            // requires.
            ioList.AddRange((GroupOfIAnswer[])list2.ToArray(typeof(GroupOfIAnswer)));
        }

        /// <summary>
        /// Returns inStartValue..inStartValue+n-1 shuffled or rotated, and outCyclicKey is set only
        /// when rotating. A null inRand falls back to the engine's own Rand.
        /// </summary>
        internal int[] CreateRandomPositionArray(Random inRand, int inNumOfPositions, int inStartValue, bool inRotate, out int? outCyclicKey) {
            int[] array = new int[inNumOfPositions];
            outCyclicKey = null;
            for (int i = 0; i < inNumOfPositions; i++) {
                array[i] = i + inStartValue;
            }
            if (inRotate) {
                int num2;
                ListRandomizer<int>.CyclicRandomize(array, (inRand == null) ? this.Rand : inRand, out num2);
                outCyclicKey = num2;
            } else {
                BaseArrayRandomizer<int>.Randomize(array, (inRand == null) ? this.Rand : inRand);
            }
            return array;
        }

        /// <summary>
        /// Reorders a copy of inArray by the fixed positions. If fixing fails (null), the original
        /// array is returned unchanged.
        /// </summary>
        internal T[] FillArrayByPositionArray<T>(int[] inPositionArray, int[] inNonMovable, T[] inArray, bool inRotate, out int[] outFixedPosition) {
            T[] localArray = inArray;
            outFixedPosition = null;
            if (inArray != null) {
                outFixedPosition = this.FixPositionArray(inPositionArray, inNonMovable, inArray.Length, inRotate);
                if (outFixedPosition != null) {
                    localArray = new T[inArray.Length];
                    for (int num = 0; num < inArray.Length; num++) {
                        localArray[num] = inArray[outFixedPosition[num]];
                    }
                }
            }
            return localArray;
        }

        /// <summary>
        /// Does no validation. inPositionArray must be a permutation of 0..inArray.Length-1 at
        /// least as long as inArray, or indexing throws.
        /// </summary>
        public static T[] UnsafeFillArrayByPositionArray<T>(int[] inPositionArray, T[] inArray) {
            T[] localArray = inArray;
            if (inPositionArray != null) {
                localArray = new T[inArray.Length];
                for (int num = 0; num < inArray.Length; num++) {
                    localArray[num] = inArray[inPositionArray[num]];
                }
            }
            return localArray;
        }

        /// <summary>
        /// Resizes a position array to inNewSize. Null or oversized input is replaced by the
        /// identity order plus inOffset, because truncating could leave gaps. Shorter input keeps
        /// its prefix and appends the unused indices in ascending order.
        /// </summary>
        public static int[] FillOutMissingPostions(int[] inPositionArray, int inNewSize, int inOffset) {
            int[] numArray = null;
            if ((inPositionArray == null) || (inPositionArray.Length > inNewSize)) {
                numArray = new int[inNewSize];
                for (int i = 0; i < inNewSize; i++) {
                    numArray[i] = i + inOffset;
                }
            } else if (inPositionArray.Length < inNewSize) {
                numArray = new int[inNewSize];
                bool[] flagArray = new bool[inNewSize];
                for (int j = 0; j < inPositionArray.Length; j++) {
                    numArray[j] = inPositionArray[j];
                    // Assumes every entry lies in inOffset..inOffset+inNewSize-1. An entry outside
                    // that range throws.
                    flagArray[inPositionArray[j] - inOffset] = true;
                }
                for (int k = inPositionArray.Length; k < inNewSize; k++) {
                    // This search is quadratic in size, which is acceptable for short answer
                    // lists. Example: {2,0} grown to 4 with offset 0 gives {2,0,1,3}.
                    numArray[k] = Array.IndexOf<bool>(flagArray, false) + inOffset;
                    flagArray[numArray[k] - inOffset] = true;
                }
            } else {
                numArray = inPositionArray;
            }
            return numArray;
        }

        /// <summary>
        /// Builds a permutation of 0..inFixedSize-1, then pins the non-movable slots. inNonMovable,
        /// when given, must have exactly inFixedSize entries; -1 means the slot may move, any other
        /// value is the index that must sit there. On a length mismatch the result is null.
        /// </summary>
        internal int[] FixPositionArray(int[] inPositionArray, int[] inNonMovable, int inFixedSize, bool inRotate) {
            int[] array = null;
            int? inOffset = null;
            // With no position array a fresh random or rotated one is made, and inOffset receives
            // the rotation key when rotating.
            if ((inNonMovable == null) || (inNonMovable.Length == inFixedSize)) {
                array = (inPositionArray == null) ? this.CreateRandomPositionArray(null, inFixedSize, 0, inRotate, out inOffset) : inPositionArray;
                // A stored order longer than the answer list is cut down by dropping indices that
                // no longer exist, keeping the relative order of the rest. Example: {3,0,2,1} with
                // size 3 becomes {0,2,1}.
                if (array.Length > inFixedSize) {
                    int[] numArray2 = new int[inFixedSize];
                    int index = 0;
                    foreach (int num6 in array) {
                        if (num6 < inFixedSize) {
                            numArray2[index++] = num6;
                        }
                    }
                    array = numArray2;
                } else if (array.Length < inFixedSize) {
                    int inNumOfPositions = inFixedSize - array.Length;
                    int[] sourceArray = this.CreateRandomPositionArray(null, inNumOfPositions, array.Length, inRotate, out inOffset);
                    int[] numArray4 = new int[inFixedSize];
                    Array.Copy(array, numArray4, array.Length);
                    Array.Copy(sourceArray, 0, numArray4, array.Length, sourceArray.Length);
                    array = numArray4;
                }
                if (inNonMovable != null) {
                    // Clone so the caller's stored position array is not changed by the pinning
                    // below.
                    array = (int[])array.Clone();
                    List<int> list = new List<int>();
                    List<int> list2 = new List<int>();
                    // Each pinned slot takes its fixed index, and the value it pushed out is saved
                    // for reuse if that value is not pinned elsewhere. An unpinned slot holding a
                    // pinned value is emptied (-1) so no index ends up twice.
                    for (int i = 0; i < inFixedSize; i++) {
                        if (inNonMovable[i] != -1) {
                            int num2 = array[i];
                            array[i] = inNonMovable[i];
                            if (Array.IndexOf<int>(inNonMovable, num2) == -1) {
                                list.Add(num2);
                            }
                        } else if (Array.IndexOf<int>(inNonMovable, array[i]) != -1) {
                            list2.Add(i);
                            array[i] = -1;
                        }
                    }
                    if (list2.Count > 0) {
                        // When rotating, the movable slots are refilled as a continuous cycle
                        // starting at the rotation key, skipping pinned indices, so the rotation
                        // stays contiguous. Example: key 2, length 4, index 0 pinned: the free
                        // slots get 2, 3, 1.
                        if (inRotate && inOffset.HasValue) {
                            int num4 = 0;
                            int[] numArray5 = new int[array.Length];
                            for (int j = 0; j < array.Length; j++) {
                                if ((array[j] != -1) && (Array.IndexOf<int>(inNonMovable, array[j]) != -1)) {
                                    numArray5[j] = array[j];
                                } else {
                                    // num4 only increases, so the modulo walks each index at most
                                    // once per lap.
                                    int num5 = (inOffset.Value + num4++) % array.Length;
                                    while (Array.IndexOf<int>(inNonMovable, num5) != -1) {
                                        num5 = (inOffset.Value + num4++) % array.Length;
                                    }
                                    numArray5[j] = num5;
                                }
                            }
                            array = numArray5;
                        } else {
                            // Without rotation the displaced values fill the emptied slots in
                            // order. This relies on both lists having the same count.
                            for (int k = 0; k < list.Count; k++) {
                                array[list2[k]] = list[k];
                            }
                        }
                    }
                }
            }
            return array;
        }

        public static string GetArrAsString<T>(T[][] inArr, bool inSpace) {
            StringBuilder inBuilder = new StringBuilder();
            bool flag = true;
            string str = inSpace ? "; " : ";";
            foreach (T[] localArray in inArr) {
                if (!flag) {
                    inBuilder.Append(str);
                } else {
                    flag = false;
                }
                AppendArrAsString(inBuilder, localArray, inSpace);
            }
            return inBuilder.ToString();
        }

        public static string GetArrAsString<T>(T[] inArr, bool inSpace) {
            StringBuilder inBuilder = new StringBuilder();
            AppendArrAsString(inBuilder, inArr, inSpace);
            return inBuilder.ToString();
        }

        public static void AppendArrAsString<T>(StringBuilder inBuilder, T[] inArr, bool inSpace) {
            bool flag = true;
            string str = inSpace ? ", " : ",";
            if (inArr != null) {
                foreach (T local in inArr) {
                    if (!flag) {
                        inBuilder.Append(str);
                    } else {
                        flag = false;
                    }
                    inBuilder.Append(local);
                }
            }
        }

        /// <summary>
        /// Returns the "other, specify" text for an answer, or an empty string on any miss. For
        /// grid types inAnswerIdentifier is an answer index, for subject multiple choice it is a
        /// coding value, and otherwise it is an index. An empty identifier means the topic value or
        /// the default value.
        /// </summary>
        public string GetSubjectAnswerOtherSpec(int inQuestionIdx, int? inTopicIndex, string inAnswerIdentifier, string inIter) {
            string str = null;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIter, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) {
                    switch (questionByIdx.QuestionType) {
                        case eQuestionType.eqtMultiTopics:
                        case eQuestionType.eqtMultiTopicsSelect: {
                            Topic topic;
                            if ((inTopicIndex.HasValue && (inTopicIndex.Value < questionByIdx.Topics.Count)) && ((questionByIdx.Topics.FindByIndex(inTopicIndex.Value, out topic) != -1) && (topic != null))) {
                                MultiTopicOtherSpecifyData answersTopicChoices = answer.GetOtherSpecAnswersTopicChoices(questionByIdx.LogicQuestion);
                                if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                    if (topic.IsOtherSpecify) {
                                        str = answersTopicChoices.GetTopicValue(topic.ID);
                                    }
                                    break;
                                }
                                int result = 0;
                                if (!int.TryParse(inAnswerIdentifier, out result)) {
                                    break;
                                }
                                Answer answer3 = null;
                                questionByIdx.Answers.FindByIndex(result, out answer3);
                                if ((answer3 != null) && answer3.IsOtherSpecify) {
                                    str = answersTopicChoices.GetValue(topic.ID, answer3.ID);
                                }
                            }
                            break;
                        }
                        case eQuestionType.eqtListSource:
                            if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                str = answer.GetOtherSpecAnswersValueDisplay(questionByIdx.LogicQuestion).DefaultValue;
                            } else {
                                MultiOtherSpecifyDataValueDisplay display = answer.GetOtherSpecAnswersValueDisplay(questionByIdx.LogicQuestion);
                                Answer answer4 = null;
                                decimal num3 = 0M;
                                if (decimal.TryParse(inAnswerIdentifier, out num3)) {
                                    questionByIdx.Answers.FindByCoding(num3, out answer4);
                                }
                                if (answer4 != null) {
                                    display.TryGetValue(XmlConvert.ToString(answer4.ID), out str);
                                }
                                // Falls back to treating the identifier as a raw key when it is
                                // not a known coding.
                                if (str == null) {
                                    display.TryGetValue(inAnswerIdentifier.ToString(), out str);
                                }
                            }
                            break;
                        default:
                            if (string.IsNullOrEmpty(inAnswerIdentifier)) {
                                str = answer.GetOtherSpecAnswersChoices(questionByIdx.LogicQuestion).DefaultValue;
                            } else {
                                MultiOtherSpecifyDataChoices choices2 = answer.GetOtherSpecAnswersChoices(questionByIdx.LogicQuestion);
                                int num5 = 0;
                                if (int.TryParse(inAnswerIdentifier, out num5)) {
                                    Answer answer2 = null;
                                    questionByIdx.Answers.FindByIndex(num5, out answer2);
                                    if ((answer2 != null) && answer2.IsOtherSpecify) {
                                        choices2.TryGetValue(answer2.ID, out str);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            return (str ?? string.Empty);
        }

        /// <summary>
        /// Replaces all other-specify texts with a new set built from scratch, so texts whose keys
        /// do not parse or are not other-specify are dropped. Subject multiple choice is left
        /// unchanged.
        /// </summary>
        public void SetSubjectAnswerOtherSpecifyTexts(int inQuestionIdx, string inIter, Dictionary<string, string> inSpecsByIdentifiers) {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuestionIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIter, false);
                if ((answer != null) && (questionByIdx.QuestionType != eQuestionType.eqtListSource)) {
                    MultiOtherSpecifyDataChoices choices = new MultiOtherSpecifyDataChoices(questionByIdx.LogicQuestion);
                    foreach (KeyValuePair<string, string> pair in inSpecsByIdentifiers) {
                        int num;
                        if (int.TryParse(pair.Key, out num)) {
                            Answer answer2 = null;
                            questionByIdx.Answers.FindByIndex(num, out answer2);
                            if ((answer2 != null) && answer2.IsOtherSpecify) {
                                choices[answer2.ID] = pair.Value;
                            }
                        }
                    }
                    answer.SetOtherSpecAnswersChoices(choices);
                }
            }
        }

        /// <summary>
        /// Changes the text only when the answer is other-specify and either inAllowSet is true or
        /// a text already exists. Returns whether anything was written. A non-numeric identifier
        /// throws inside the try and yields false.
        /// </summary>
        public bool ReplaceSubjectAnswerOtherSpecifyText(int inQuestionIdx, int? inTopicIndex, string inIter, string inAnswerIdentifier, string inText, bool inAllowSet) {
            bool flag = false;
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
                                    if (topic.IsOtherSpecify && (inAllowSet || answersTopicChoices.HasTopicValue(topic.ID))) {
                                        answersTopicChoices.SetTopicValue(topic.ID, inText);
                                        answer.SetOtherSpecAnswersTopicChoices(answersTopicChoices);
                                        flag = true;
                                    }
                                } else {
                                    Answer answer3 = null;
                                    questionByIdx.Answers.FindByIndex(int.Parse(inAnswerIdentifier), out answer3);
                                    if ((answer3 != null) && (answer3.IsOtherSpecify && (inAllowSet || answersTopicChoices.HasValue(topic.ID, answer3.ID)))) {
                                        answersTopicChoices.SetValue(topic.ID, answer3.ID, inText);
                                        answer.SetOtherSpecAnswersTopicChoices(answersTopicChoices);
                                        flag = true;
                                    }
                                }
                            }
                        } else {
                            Answer answer4 = null;
                            questionByIdx.Answers.FindByIndex(int.Parse(inAnswerIdentifier), out answer4);
                            if ((answer4 != null) && answer4.IsOtherSpecify) {
                                MultiOtherSpecifyDataChoices choices = answer.GetOtherSpecAnswersChoices(questionByIdx.LogicQuestion);
                                if (inAllowSet || choices.ContainsKey(answer4.ID)) {
                                    choices[answer4.ID] = inText;
                                    answer.SetOtherSpecAnswersChoices(choices);
                                    flag = true;
                                }
                            }
                        }
                    } catch {
                    }
                }
            }
            return flag;
        }

        public void SetSubjectAnswerCatchProp(int inQuesIdx, string inIteration, bool inIsCatchProp) {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                // Creates the subject answer when missing, so setting the flag always has a
                // target.
                SubjectAnswer subjAnswer = questionByIdx.GetSubjectAnswer(inIteration, true);
                subjAnswer.IsCatchProp = inIsCatchProp;
            }
        }

        /// <summary>
        /// Parses inData according to the question type into the answer's matching field, and marks
        /// the answer as not null.
        /// </summary>
        public void SetSubjectAnswerData(int inQuesIdx, string inData, string inAdditionalText, string inIteration) {
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, true);
                bool flag = false;
                bool flag2 = questionByIdx.LogicQuestion.IsOtherSpecifyNumeric(null);
                switch (questionByIdx.QuestionType) {
                    case eQuestionType.eqtAmerican: {
                        // Throws on non-numeric data. Indices are translated to answer IDs before
                        // storing.
                        int inAnswerIndex = int.Parse(inData);
                        answer.IDAnswer = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inAnswerIndex);
                        flag = true;
                        break;
                    }
                    case eQuestionType.eqtMultiSelect:
                        flag = true;
                        {
                            int outChoicesCount = 0;
                            int[] numArray = SubjectAnswer.SplitChoices(inData, out outChoicesCount);
                            numArray = questionByIdx.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(numArray);
                            answer.ChoicesIDs = numArray;
                            break;
                        }
                    case eQuestionType.eqtMassiveMultiSelect:
                    case eQuestionType.eqtMultiTopics: {
                        int num4 = 0;
                        int[] numArray2 = SubjectAnswer.SplitChoices(inData, out num4);
                        numArray2 = questionByIdx.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(numArray2);
                        answer.ChoicesIDs = numArray2;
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
                    case eQuestionType.eqtMatrix:
                    case eQuestionType.eqtCounters:
                    case eQuestionType.eqtStopper: {
                        int num7 = 0;
                        int[] numArray3 = SubjectAnswer.SplitChoices(inData, out num7);
                        answer.ChoicesIDs = numArray3;
                        break;
                    }
                    case eQuestionType.eqtMultiText: {
                        int num8 = 0;
                        string[] textChoices = SubjectAnswer.SplitStrChoices(inData, out num8);
                        answer.StringChoices = textChoices;
                        break;
                    }
                    case eQuestionType.eqtMultiNumeric:
                    case eQuestionType.eqtScale: {
                        int num9 = 0;
                        decimal[] numericChoices = SubjectAnswer.SplitDecChoices(inData, out num9);
                        answer.ChoicesDec = numericChoices;
                        break;
                    }
                    case eQuestionType.eqtListSource:
                        answer.ValueDisplay = new ValueDisplays(inData);
                        // The additional text is stored only if the first answer is other-specify.
                        flag = (questionByIdx.LogicQuestion.Answers.Count > 0) && questionByIdx.LogicQuestion.Answers[0].IsOtherSpecify;
                        break;
                    case eQuestionType.eqtPositionTopicsOnImage:
                    case eQuestionType.eqtMultiPositionTopicsOnImage:
                        this.DoEmulatorMessage(questionByIdx, inIteration, "SetSubjectAnswerData not supported for PositionTopicsOnImage question.");
                        return;
                    default:
                        answer.TextAnswer = inData;
                        break;
                }
                if (questionByIdx.LogicQuestion.IsTopicsQuestion) {
                    answer.TopicsOrder = questionByIdx.LogicQuestion.GetTopicsOrderString();
                }
                this.DoEmulatorMessage(questionByIdx, inIteration, "SetAnswer DATA = " + answer.TextAnswer);
                // Only multiple choice, drop-down and the case above accept inAdditionalText.
                if (flag && (inAdditionalText != null)) {
                    answer.SetAdditionalText(inAdditionalText, flag2);
                }
                // Writing through this path clears HasCode and makes the answer non-null, so it
                // counts as answered.
                answer.HasCode = false;
                questionByIdx.SetAnswerNull(false, answer);
            }
        }

        public bool SubjectAnswerContainsValueDisplay(int inQuesIdx, string inValue, string inIteration) {
            bool flag = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride) && (questionByIdx.QuestionType == eQuestionType.eqtListSource)) {
                    // Checks for a match in order: the display value, then the other-specify key,
                    // then a numeric coding mapped to an answer ID.
                    flag = answer.ValueDisplay.ExistValueDisplay(inValue);
                    if (!flag) {
                        flag = answer.ValueDisplay.ExistValueDisplayOtherSpecifyKey(inValue);
                    }
                    if (!flag) {
                        bool flag2 = false;
                        decimal result = decimal.MinusOne;
                        try {
                            result = decimal.Parse(inValue);
                            flag2 = true;
                        } catch {
                        }
                        if (flag2) {
                            Answer answer2 = null;
                            questionByIdx.LogicQuestion.Answers.FindByCoding(result, out answer2);
                            if (answer2 != null) {
                                flag = answer.ValueDisplay.ExistValueDisplayOtherSpecify(answer2.ID);
                            }
                        }
                    }
                }
            }
            return flag;
        }

        public bool SubjectAnswerContainsChoiceID(int inQuesIdx, int inChoice, string inIteration) {
            bool flag = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) {
                    switch (questionByIdx.QuestionType) {
                        case eQuestionType.eqtAmerican:
                            inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                            if (!answer.IsEmpty()) {
                                flag = answer.IDAnswer == inChoice;
                            }
                            break;

                        case eQuestionType.eqtMultiSelect:
                        case eQuestionType.eqtMassiveMultiSelect:
                        case eQuestionType.eqtMultiTopics:
                            inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                            flag = answer.ExistChoiceID(inChoice);
                            break;
                    }
                }
            }
            return flag;
        }

        public bool SubjectAnswerContainsChoiceMultiIDs(int inQuesIdx, int inTopicIdx, int inChoice, string inIteration) {
            bool flag = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if ((this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) && (questionByIdx.QuestionType == eQuestionType.eqtMultiTopicsSelect)) {
                    inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                    flag = answer.ExistChoiceMultiIDForTopicIndex(inTopicIdx, inChoice);
                }
            }
            return flag;
        }

        public bool SubjectAnswerContainsChoiceMultiIDs(int inQuesIdx, int inChoice, string inIteration) {
            bool flag = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if ((this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) && (questionByIdx.QuestionType == eQuestionType.eqtMultiTopicsSelect)) {
                    inChoice = questionByIdx.LogicQuestion.TranslateAnswerIndexToAnswerID(inChoice);
                    flag = answer.ExistChoiceMultiID(inChoice);
                }
            }
            return flag;
        }

        public bool SubjectAnswerContainsChoiceNumeric(int inQuesIdx, int inChoice, string inIteration) {
            bool flag = false;
            ExecuteQuestion questionByIdx = this.GetQuestionByIdx(inQuesIdx, true);
            if (questionByIdx != null) {
                SubjectAnswer answer = questionByIdx.GetSubjectAnswer(inIteration, false);
                if (this.ValidateSubjectAnswer(answer, questionByIdx.TakeNullIntoAccountOverride)) {
                    switch (questionByIdx.QuestionType) {
                        case eQuestionType.eqtRating:
                        case eQuestionType.eqtMatrix:
                        case eQuestionType.eqtCounters:
                            flag = answer.ExistChoiceNum(inChoice);
                            break;
                    }
                }
            }
            return flag;
        }
    }
}
