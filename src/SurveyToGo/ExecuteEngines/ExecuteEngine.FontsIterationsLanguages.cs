/*
 * Implements the user-logic facing part of the execution engine: per-question font scaling for the
 * main and extended screens, answer and topic ordering and visibility, iteration lookups, language
 * selection, navigation requests and null-answer validation. Most public methods resolve a
 * question or chapter by index first and do nothing, or return -1, an empty string or null, when
 * it is not found. Font setters keep an enum scale and a percent in step, converting in either
 * direction. Navigation and redirects requested while the end-of-question script runs are only
 * recorded, not performed. GetSubjectAnswerData and WasAnswered both depend on
 * ValidateSubjectAnswer and the TreatIsNullAnswersAsNull setting to decide whether a stored null
 * answer counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
    using Utils = SurveyToGo.Logic.Utils;

    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
    {
        #region Interface Implementation
        /// <summary>
        /// Sets the question text scale from an enum and derives the matching percent as (1 +
        /// value/10) * 100, so an enum whose integer value is 0 gives 100, 2 gives 120 and -3 gives
        /// 70; an index with no question leaves everything unchanged.
        /// </summary>
        public void SetQuestionFontScale(int inQuestionIdx, eFontSize inFontSize)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.FontScale = inFontSize;
                quest.FontScalePercent = (int)((1 + ((int)inFontSize / 10.0)) * 100);
            }
        }
        /// <summary>
        /// Same conversion as SetQuestionFontScale, applied to the answers' enum scale and percent.
        /// </summary>
        public void SetAnswerFontScale(int inQuestionIdx, eFontSize inFontSize)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.AnswersFontScale = inFontSize;
                quest.AnswersFontScalePercent = (int)((1 + ((int)inFontSize / 10.0)) * 100);
            }
        }
        /// <summary>
        /// Same conversion as SetQuestionFontScale, applied to the topics' enum scale and percent.
        /// </summary>
        public void SetTopicFontScale(int inQuestionIdx, eFontSize inFontSize)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.TopicsFontScale = inFontSize;
                quest.TopicsFontScalePercent = (int)((1 + ((int)inFontSize / 10.0)) * 100);
            }
        }

        /// <summary>
        /// Maps a percent back to the nearest enum bucket; each upper bound is inclusive, so 70
        /// gives XSmall, 71 gives Smaller, 100 gives Regular, 150 gives Large and anything above
        /// 210, including very large values, gives XLarge. Zero and negative percents fall into
        /// XSmall.
        /// </summary>
        public static eFontSize GetApproximateFontSize(int inPercent)
        {
            eFontSize size = eFontSize.Regular;
            
            if (inPercent <= 70)
                size = eFontSize.XSmall;
            else if (inPercent <= 85)
                size = eFontSize.Smaller;
            else if (inPercent <= 95)
                size = eFontSize.Small;
            else if (inPercent <= 110)
                size = eFontSize.Regular;
            else if (inPercent <= 160)
                size = eFontSize.Large;
            else if (inPercent <= 210)
                size = eFontSize.Largest;
            else
                size = eFontSize.XLarge;

            return size;
        }

        /// <summary>
        /// Percent is the primary value here: it is stored exactly as given, while the enum only
        /// approximates it through GetApproximateFontSize, so 130 is kept as 130 with a Large enum.
        /// </summary>
        public void SetQuestionFontScalePercent(int inQuestionIdx, int inValue)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.FontScalePercent = inValue;
                quest.FontScale = GetApproximateFontSize(inValue);
                DoEmulatorMessage(quest, string.Format("Setting Approximate Question Font Scale. Percent[{0}], Scale[{1}]", inValue, quest.FontScale));
            }
        }
        /// <summary>
        /// Topic counterpart of SetQuestionFontScalePercent; the exact percent is kept and the enum
        /// is approximated from it.
        /// </summary>
        public void SetQuestionTopicFontScalePercent(int inQuestionIdx, int inValue)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.TopicsFontScalePercent = inValue;
                quest.TopicsFontScale = GetApproximateFontSize(inValue);
                DoEmulatorMessage(quest, string.Format("Setting Approximate Question Topic Font Scale. Percent[{0}], Scale[{1}]", inValue, quest.TopicsFontScale));
            }
        }
        /// <summary>
        /// Answer counterpart of SetQuestionFontScalePercent; the exact percent is kept and the
        /// enum is approximated from it.
        /// </summary>
        public void SetQuestionAnswerFontScalePercent(int inQuestionIdx, int inValue)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.AnswersFontScalePercent = inValue;
                quest.AnswersFontScale = GetApproximateFontSize(inValue);
                DoEmulatorMessage(quest, string.Format("Setting Approximate Question Answer Font Scale. Percent[{0}], Scale[{1}]", inValue, quest.AnswersFontScale));
            }
        }
        /// <summary>
        /// Extended-screen setters that take an enum only assign the enum; the matching
        /// ExtendScreen percent keeps whatever value it had before.
        /// </summary>
        public void ExtendScreenSetQuestionFontScale(int inQuestionIdx, eFontSize inFontSize)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenFontScale = inFontSize;
            }
        }
        public void ExtendScreenSetAnswerFontScale(int inQuestionIdx, eFontSize inFontSize)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenAnswersFontScale = inFontSize;
            }
        }
        public void ExtendScreenSetTopicFontScale(int inQuestionIdx, eFontSize inFontSize)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenTopicsFontScale = inFontSize;
            }
        }
        /// <summary>
        /// Extended-screen counterpart of SetQuestionFontScalePercent: the percent is stored
        /// exactly and the enum is approximated from it.
        /// </summary>
        public void ExtendScreenSetQuestionFontScalePercent(int inQuestionIdx, int inValue)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenFontScalePercent = inValue;
                quest.ExtendScreenFontScale = GetApproximateFontSize(inValue);
                DoEmulatorMessage(quest, string.Format("Setting Approximate Extend Screen Question Font Scale. Percent[{0}], Scale[{1}]", inValue, quest.ExtendScreenFontScale));
            }
        }
        public void ExtendScreenSetQuestionTopicFontScalePercent(int inQuestionIdx, int inValue)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenTopicsFontScalePercent = inValue;
                quest.ExtendScreenTopicsFontScale = GetApproximateFontSize(inValue);
                DoEmulatorMessage(quest, string.Format("Setting Approximate Extend Screen Question Topic Font Scale. Percent[{0}], Scale[{1}]", inValue, quest.ExtendScreenTopicsFontScale));
            }
        }
        public void ExtendScreenSetQuestionAnswerFontScalePercent(int inQuestionIdx, int inValue)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenAnswersFontScalePercent = inValue;
                quest.ExtendScreenAnswersFontScale = GetApproximateFontSize(inValue);
                DoEmulatorMessage(quest, string.Format("Setting Approximate Extend Screen Question Answer Font Scale. Percent[{0}], Scale[{1}]", inValue, quest.ExtendScreenAnswersFontScale));
            }
        }
        /// <summary>
        /// Copies all six main-screen values, the three enums and the three percents, onto the
        /// extended-screen settings, so later changes on either side are independent.
        /// </summary>
        public void ExtendScreenCopyAllQuestionFontScaleSettings(int inQuestionIdx)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.ExtendScreenFontScale = quest.FontScale;
                quest.ExtendScreenTopicsFontScale = quest.TopicsFontScale;
                quest.ExtendScreenAnswersFontScale = quest.AnswersFontScale;

                quest.ExtendScreenFontScalePercent = quest.FontScalePercent;
                quest.ExtendScreenTopicsFontScalePercent = quest.TopicsFontScalePercent;
                quest.ExtendScreenAnswersFontScalePercent = quest.AnswersFontScalePercent;
            }
        }
        public int GetQuestionIndexByVariableName(string inVarName)
        {
            // -1 is returned when no question carries the variable name.
            int index = -1;
            ExecuteQuestion quest = GetQuestionByVariableName(inVarName);
            if (null != quest)
            {
                index = quest.mIdx;
            }
            return index;
        }
        public void SetQuestionIncludedInScores(int inQuestionIdx, bool inInclude)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                // The stored flag is the inverse of the argument, so passing true clears
                // DoNotUseForScore on the current answer.
                quest.CurrSubjectAnswer.DoNotUseForScore = !inInclude;
            }
        }        
        public bool IsEmulator 
        {
            get { return mEmu; }
        }
        public bool IsDummyDataGenerator
        {
            get { return mIsDummyRun; }
        }
        /// <summary>
        /// The reviewer and resolve modes are never active in this engine; each of these flags
        /// returns a constant false.
        /// </summary>
        public bool IsReviewer
        {
            get { return false; }
        }
        public bool IsAutoResolve
        {
            get { return false; }
        }
        public bool IsManualResolve
        {
            get { return false; }
        }
        /// <summary>
        /// The base engine cannot browse, so it always returns false; derived engines may override
        /// it.
        /// </summary>
        public virtual bool BrowseTo(string inURL)
        {
            return false;
        }
        public virtual void RedirectTo(string inURL, int inQuestionIndexToReturnTo)
        {
        }
        /// <summary>
        /// Works on a copy, so the caller's array is never reordered; when no Random is supplied,
        /// the engine's shared Rand is used. A null array throws when its Length is read.
        /// </summary>
        public int[] RandomizeArray(int[] inArray, Random inRandom = null)
        {
            int[] copy = new int[inArray.Length];
            Array.Copy(inArray, copy, inArray.Length);
            BaseArrayRandomizer<int>.Randomize(copy, inRandom ?? Rand);
            return copy;
        }
        public void SortAnswers(int inQuestionIdx, bool inDesc)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.SortAnswers(inDesc);
            }
        }
        /// <summary>
        /// Returns the execute question as a plain object, or null when the index matches no
        /// question.
        /// </summary>
        public object GetEEQ(int inQuestionIdx)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            return quest;
        }
        /// <summary>
        /// A caller-supplied order is first checked by ValidatePositionArray; if that rejects it,
        /// the method returns null without touching the question. A null order lets the question
        /// pick its own random or rotated order. The positions the question returns pass through
        /// OffsetCopyArray with 1 before they are logged and returned.
        /// </summary>
        public int[] RandomizeAnswers(int inQuestionIdx, int[] inOrder, bool inRotate)
        {
            int[] positions = null;
            bool valid = true;
            if (inOrder != null)
            {
                positions = ValidatePositionArray(inOrder, -1);
                valid = positions != null;
            }
            if (valid)
            {
                ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
                if (null != quest)
                {
                    positions = quest.RandomizeAnswers(Rand, positions, inRotate);
                    if (positions != null)
                    {
                        positions = OffsetCopyArray(positions, 1);
                        DoEmulatorMessage(quest, string.Format("RandomizeAnswers final positions [{0}]", Utils.IntArrayToString(positions)));
                    }
                }
            }
            return positions;
        }
        public void SortTopics(int inQuestionIdx, bool inDesc)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
            if (null != quest)
            {
                quest.SortTopics(inDesc);
            }
        }
        /// <summary>
        /// Topic counterpart of RandomizeAnswers, with the same validation, null-return and offset
        /// rules.
        /// </summary>
        public int[] RandomizeTopics(int inQuestionIdx, int[] inOrder, bool inRotate)
        {
            int[] positions = null;
            bool valid = true;
            if (inOrder != null)
            {
                positions = ValidatePositionArray(inOrder, -1);
                valid = positions != null;
            }
            if (valid)
            {
                ExecuteQuestion quest = GetQuestionByIdx(inQuestionIdx, true);
                if (null != quest)
                {
                    positions = quest.RandomizeTopics(Rand, positions, inRotate);
                    if (positions != null)
                    {
                        positions = OffsetCopyArray(positions, 1);
                        DoEmulatorMessage(quest, string.Format("RandomizeTopics final positions [{0}]", Utils.IntArrayToString(positions)));
                    }
                }
            }
            return positions;
        }
        /// <summary>
        /// Convenience overload that discards the extra out value of the full
        /// CreateRandomPositionArray and falls back to Rand when no Random is given.
        /// </summary>
        public int[] CreateRandomPositionArray(int inSize, int inStartValue, bool inRotate, Random inRandom = null)
        {
            int? junk;
            return CreateRandomPositionArray(inRandom ?? Rand, inSize, inStartValue, inRotate, out junk);
        }
        //Chanegs everything to it's time
        public DateTime FixTime(DateTime dateTime)
        {
            // SpecifyKind keeps the ticks unchanged and only marks the value as Unspecified, so no
            // time-zone conversion happens.
            return DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Applies the same visibility to each listed answer index; the third argument is passed as
        /// false for every one. A null array throws only when the question exists.
        /// </summary>
        public void SetAnsersVisible(int inQuesIdx, int[] inAnsIdx, bool inVisible)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuesIdx, true);
            if (null != quest)
            {
                foreach (int idx in inAnsIdx)
                {
                    quest.SetVisibleAnswer(idx, inVisible, false);
                }
            }
        }

        /// <summary>
        /// Topic counterpart of SetAnsersVisible, applying one visibility value to each listed
        /// topic index.
        /// </summary>
        public void SetTopicsVisible(int inQuesIdx, int[] inTopicIdx, bool inVisible)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuesIdx, true);
            if (null != quest)
            {
                foreach (int idx in inTopicIdx)
                {
                    quest.SetVisibleTopic(idx, inVisible, false);
                }
            }
        }
        internal IEnumerable<SubjectAnswer> GetCurrentSubjectAnswersForIterations(int inQuestionID)
        {
            // Collects every stored answer of the question across iterations for the current
            // subject.
            return CurrentSubject.SubjectAnswers.GetAnswersByQuestionID(inQuestionID, true);
        }
        /// <summary>
        /// Builds a fresh answer record for one iteration; it is not added to the subject's answers
        /// here.
        /// </summary>
        internal SubjectAnswer CreateIterationAnswer(int inQuestionID, int inIterationIdx, string inIterationValue)
        {
            return new SubjectAnswer(inQuestionID)
            {
                IterationIdx = inIterationIdx,
                IterationValue = inIterationValue
            };
        }

        /// <summary>
        /// Each key must be a boxed int chapter ID and each value a boxed int iteration, or the
        /// casts throw. Chapters that resolve to null are skipped; a null or empty dictionary does
        /// nothing.
        /// </summary>
        public void SetChaptersIterationValues(OrderedDictionary inChapterIDToChapterIteration)
        {
            if (inChapterIDToChapterIteration != null && inChapterIDToChapterIteration.Count > 0)
            {
                foreach (DictionaryEntry entry in inChapterIDToChapterIteration)
                {
                    ExecuteChapter chapter = mEngineData.mChapterIDsToExecuteChapters[(int)entry.Key];
                    if (chapter != null)
                    {
                        chapter.Iteration = (int)entry.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Overridable default panel size used when no derived engine supplies one.
        /// </summary>
        internal protected virtual int GetAutoAPanelSize() { return 170; }
        public string GetCurrentIterationValue()
        {
            return GetCurrentSurveyIterationValue();
        }
        public int GetCurrentIterationID()
        {
            return GetCurrentSurveyIterationID();
        }
        /// <summary>
        /// -1 in CurrentIterationChapterIterationID means no iteration is current, and the name is
        /// then empty.
        /// </summary>
        public string GetCurrentIterationName()
        {
            string out_str = string.Empty;
            if (CurrentIterationChapterIterationID != -1)
            {
                Chapter it = GetCurrIterationChapter();
                if (it != null)
                {
                    out_str = it.GetIterationName(CurrentIterationChapterIterationID, string.Empty);
                }
            }
            return out_str;
        }
        /// <summary>
        /// Overload that treats the request as not coming from user logic.
        /// </summary>
        public int GetIterationIdxUser(int inChapterID, int inIterationID)
        {
            return GetIterationIdxUser(inChapterID, inIterationID, false);
        }
        /// <summary>
        /// -1 is returned when the chapter or its logic chapter is missing; otherwise the logic
        /// chapter resolves the index.
        /// </summary>
        public int GetIterationIdxUser(int inChapterID, int inIterationID, bool inFromUserLogic)
        {
            int out_int = -1;
            ExecuteChapter ch = GetChapterByID(inChapterID);
            if (ch != null)
            {
                Chapter log_ch = ch.LogicChapter;
                if (log_ch != null)
                {
                    out_int = log_ch.GetIterationIndex(inIterationID, true, inFromUserLogic);
                }
            }
            return out_int;
        }
        /// <summary>
        /// Empty string is returned when the chapter or its logic chapter is missing.
        /// </summary>
        public string GetIterationName(int inChapterID, int inIterationID, bool inFromUserLogic)
        {
            string out_str = string.Empty;
            ExecuteChapter ch = GetChapterByID(inChapterID);
            if (ch != null)
            {
                Chapter log_ch = ch.LogicChapter;
                if (log_ch != null)
                {
                    out_str = log_ch.GetIterationName(inIterationID, string.Empty, inFromUserLogic, false);
                }
            }
            return out_str;
        }
        /// <summary>
        /// Same -1 rule as GetCurrentIterationName: no current iteration ID means no index is
        /// looked up.
        /// </summary>
        public int GetCurrentIterationIdxUser()
        {
            int out_int = -1;
            if (CurrentIterationChapterIterationID != -1)
            {
                Chapter it = GetCurrIterationChapter();
                if (it != null)
                {
                    out_int = it.GetIterationIndex(CurrentIterationChapterIterationID, true);
                }
            }
            return out_int;
        }
        /// <summary>
        /// Overload that leaves the null-handling choice to the question and the engine setting.
        /// </summary>
        string IUserLogicSurveyInterface.GetSubjectAnswerData(int inQuesIdx, string inIteration)
        {
            return ((IUserLogicSurveyInterface) this).GetSubjectAnswerData(inQuesIdx, inIteration, null);
        }
        /// <summary>
        /// Returns null when the question is missing or the stored answer is rejected by
        /// ValidateSubjectAnswer; null answers are let through when the question overrides it or
        /// the caller passes false. A non-empty text answer is converted by question type:
        /// single-choice IDs become one answer index, multi-select IDs an index list in stored
        /// order, topic types an index list ordered by topics. Multimedia and all other types
        /// return the raw text, and an empty text is returned as it is.
        /// </summary>
        string IUserLogicSurveyInterface.GetSubjectAnswerData(int inQuesIdx, string inIteration, bool? inNullDoesNotCount)
        {
            string data = null;
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if(question != null)
            {
                SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
                if (ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride || (inNullDoesNotCount.HasValue && !inNullDoesNotCount.Value)))
                {
                    data = answer.TextAnswer;
                    if(!(data == null || data == string.Empty))
                    {
                        
                        switch(question.QuestionType)
                        {
                            case eQuestionType.eqtAmerican:
                                data = question.LogicQuestion.TranslateAnswerIDToAnswerIndex(answer.IDAnswer).ToString();
                                break;
                            case eQuestionType.eqtMultiSelect:
                            case eQuestionType.eqtMassiveMultiSelect:
                                data = GetArrAsString<int>(question.LogicQuestion.TranslateAnswerIDsToAnswerIndices((IEnumerable<int>) answer.GetChoicesIDs().UnSortedData), true);
                                break;
                            case eQuestionType.eqtMultiTopics:
                                data = GetArrAsString<int>(question.LogicQuestion.TranslateAnswerIDsToAnswerIndices(answer.GetChoicesIDs().GetSortedData(question.Topics, -1)), true);
                                break;
                            case eQuestionType.eqtMultimedia:
                                break;
                            case eQuestionType.eqtMultiTopicsSelect:
                                data = GetArrAsString<int>(question.LogicQuestion.TranslateAnswerIDsToAnswerIndices(answer.GetChoicesMultiIDs().GetSortedData(question.Topics, (int[]) null)), true);
                                break;
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// false when no answer is stored for the iteration; otherwise the question decides, taking
        /// the null setting into account.
        /// </summary>
        public bool WasAnswered(int inQuesIdx, string inIteration, bool? inTakeNullIntoAccount)
        {
            bool ret = false;
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if(question != null)
            {
                SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
                ret = answer != null && question.GetWasAnswered(answer, inTakeNullIntoAccount);
            }
            return ret;
        }
        /// <summary>
        /// A missing question counts as not answered.
        /// </summary>
        public bool WasAnsweredAnyIteration(int inQuesIdx, bool? inTakeNullIntoAccount)
        {
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            return question != null && question.WasAnsweredAnyIteration(inTakeNullIntoAccount);
        }

        /// <summary>
        /// Returns the numeric iteration ID for an index within the question's iteration chapter,
        /// or -1 when the chapter has none.
        /// </summary>
        public int GetIterationIdByIdxObsolete(int inQuesIdx, int inIdx)
        {
            int out_int = -1;
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                Chapter currIter = question.LogicChapter.GetIterationChapter();
                if (currIter != null)
                {
                    out_int = currIter.GetIterationByIndex(inIdx);
                }
            }
            return out_int;
        }
        /// <summary>
        /// Builds the iteration value for the given index in the question's own iteration chapter,
        /// then, if that chapter has a parent, prefixes the parent iteration chapter's current
        /// value. Only one parent level is added. If the index maps to no iteration, the result may
        /// still hold the parent prefix.
        /// </summary>
        public string GetIterationIdByIdx(int inQuesIdx, int inIdx)
        {
            string out_str = string.Empty;
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                Chapter currIter = question.LogicChapter.GetIterationChapter();
                if (currIter != null)
                {
                    int id = currIter.GetIterationByIndex(inIdx);
                    if (id != -1)
                    {
                        out_str = ChapterIterationValueBase.GetIterationValueFromIteration(currIter.ID, id);
                    }
                    if (currIter.Parent != null)
                    {
                        currIter = currIter.Parent.GetIterationChapter();
                        if (currIter != null)
                        {
                            out_str = GetChapterByID(currIter.ID).GetIterationValue(-1) + out_str;
                        }
                    }
                }
            }
            return out_str;
        }

        /// <summary>
        /// Walks from the innermost iteration chapter outward, pairing it with the last array
        /// element, then each parent with the previous one, prefixing each value. Example: {2, 5}
        /// for a question in C nested in P gives P's value for index 2 followed by C's value for
        /// index 5. When the array runs out before the chapters do, the next outer chapter
        /// contributes its current value and the walk stops.
        /// </summary>
        public string GetIterationIdByIdx(int inQuesIdx, int[] inFullIteration)
        {
            string out_str = string.Empty;
            ExecuteQuestion question = GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                int idx = (inFullIteration.Length - 1);
                for (Chapter currIter = question.LogicChapter.GetIterationChapter(); currIter != null; --idx, currIter = currIter.ParentIteration)
                {
                    if (idx > -1)
                    {
                        int id = currIter.GetIterationByIndex(inFullIteration[idx]);
                        if (id != -1)
                        {
                            out_str = ChapterIterationValueBase.GetIterationValueFromIteration(currIter.ID, id) + out_str;
                        }
                        else
                        {
                            // An index that maps to no iteration empties the result; setting idx
                            // to -1 also suppresses the too-many-items message below.
                            out_str = string.Empty;
                            idx = -1;
                            break;
                        }
                    }
                    else
                    {
                        out_str = GetChapterByID(currIter.ID).GetIterationValue(-1) + out_str;
                        break;
                    }
                }
                // idx still non-negative means the array held more entries than there are nested
                // iteration chapters; the value built so far is still returned.
                if (idx > -1)
                {
                    DoEmulatorMessage(string.Format("Requested Iterations[{0}] for Question[{1}] has too many items", Utils.IntArrayToString(inFullIteration), inQuesIdx + 1));
                }
            }
            return out_str;
        }
        /// <summary>
        /// Adds each active language as a name and ID string pair. The returned count is the list's
        /// total, including items already present; -1 means no list was passed.
        /// </summary>
        public int FillListFromAvailableLanguages(IListSource ioList)
        {
            if (ioList != null)
            {
                foreach (SurveyLanguage lang in Survey.SurveyLanguages)
                {
                    if (lang.IsActive)
                        ioList.Add(lang.Name, lang.LangID.ToString());
                }
            }

            if (ioList != null)
                return ioList.Count;
            return -1;
        }

        /// <summary>
        /// The first language whose DimName matches, ignoring case with invariant rules, wins. Any
        /// exception, including one from SetCurrentLanguage, is swallowed and reported as false.
        /// </summary>
        public bool SetLanguageByDimName(string inLangName)
        {
            bool is_ok = false;
            try
            {
                foreach (SurveyLanguage lang in Survey.SurveyLanguages)
                {
                    if (lang.DimName.Equals(inLangName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        SetCurrentLanguage(lang.LangID);
                        is_ok = true;
                        break;
                    }
                }
            }
            catch { }
            return is_ok;
        }

        /// <summary>
        /// The ID is parsed and handed straight to SetCurrentLanguage without checking it against
        /// SurveyLanguages here; a non-numeric or null string makes Parse throw, which yields
        /// false.
        /// </summary>
        public bool SetLanguageByID(string inLangID)
        {
            bool is_ok = false;
            try
            {
                int id = Int32.Parse(inLangID);
                SetCurrentLanguage(id);
                is_ok = true;
            }
            catch { }
            return is_ok;
        }

        /// <summary>
        /// Tries an exact culture code first and falls back to a partial match, so a code like
        /// "en-US" can still select a language registered under a broader code.
        /// </summary>
        public bool SetLanguageByNetCode(string inNetCode)
        {
            bool is_ok = false;
            try
            {
                SurveyLanguage lang = Survey.SurveyLanguages.GetByNetCode(inNetCode);
                if (lang == null)
                    lang = Survey.SurveyLanguages.GetByPartialNetCode(inNetCode);
                if (lang != null)
                {
                    SetCurrentLanguage(lang.LangID);
                    is_ok = true;
                }
            }
            catch { }
            return is_ok;
        }

        /// <summary>
        /// Extended-screen counterpart of SetLanguageByID; the extra true argument is passed on to
        /// SetExtendScreenCurrentLanguage.
        /// </summary>
        public bool ExtendScreenSetLanguageByID(string inLangID)
        {
            bool is_ok = false;
            try
            {
                int id = Int32.Parse(inLangID);
                SetExtendScreenCurrentLanguage(id, true);
                is_ok = true;
            }
            catch { }
            return is_ok;
        }

        /// <summary>
        /// Extended-screen counterpart of SetLanguageByNetCode, using the same exact-then-partial
        /// lookup.
        /// </summary>
        public bool ExtendScreenSetLanguageByNetCode(string inNetCode)
        {
            bool is_ok = false;
            try
            {
                SurveyLanguage lang = Survey.SurveyLanguages.GetByNetCode(inNetCode);
                if (lang == null)
                    lang = Survey.SurveyLanguages.GetByPartialNetCode(inNetCode);
                if (lang != null)
                {
                    SetExtendScreenCurrentLanguage(lang.LangID, true);
                    is_ok = true;
                }
            }
            catch { }
            return is_ok;
        }
        /// <summary>
        /// Culture names such as "en-US" come from the running thread; derived engines may override
        /// this with a device setting.
        /// </summary>
        public virtual string GetCurrentUINetCode()
        {
            return System.Globalization.CultureInfo.CurrentUICulture.Name;
        }
        public virtual string GetCurrentNetCode()
        {
            return System.Globalization.CultureInfo.CurrentCulture.Name;
        }
        /// <summary>
        /// The base engine always reports the menu as visible and ignores assignments.
        /// </summary>
        public virtual bool LanguageMenuVisible
        {
            get
            {
                return true;
            }
            set
            {

            }
        }
        /// <summary>
        /// Prefers the UI culture and falls back to the formatting culture only when the first has
        /// no matching survey language.
        /// </summary>
        public bool TryToSetLangByCurrentSetting()
        {
            bool is_set = false;
            try
            {
                string net_code = GetCurrentUINetCode();
                if (!SetLanguageByNetCode(net_code))
                {
                    net_code = GetCurrentNetCode();
                    is_set = SetLanguageByNetCode(net_code);
                }
                else
                    is_set = true;
            }
            catch { }
            return is_set;
        }
        //Jumping to a specific quesiton
        private void HandleGoTo(IdxChangeEventArgs inArgs, string inEmuMessage)
        {
            // During the end-of-question script the jump is only stored for later, each call
            // replacing the stored one. The log is marked ignored once a first go-to was already
            // recorded.
            if (mPerformEndQuestion)
            {
                mPerformedGoTo = inArgs;
                DoEmulatorMessage(mFirstPerformedGoTo == null ? inEmuMessage : "[IGNORED] " + inEmuMessage);
                return;
            }
            // Navigation requested from an expression is dropped unless a derived engine allows
            // it.
            if (mPerformingExpression && !AllowNavigationDuringExpression)
            {
                DoEmulatorMessage("Navigation Skipped due to being run by an Expression");
                return;
            }
            DoEmulatorMessage(inEmuMessage);
            DoNavigate(inArgs);
        }

        /// <summary>
        /// In the end script the redirect is stored together with the question to return to.
        /// Otherwise the redirect runs at once and the return index is not used.
        /// </summary>
        protected void HandleRedirect(string inURL, int inQuestionIdxToReturnTo)
        {
            if (mPerformEndQuestion)
            {
                string endMessage = string.Format("RedirectTo in EndScript: URL:{0}, QuestionToReturnTo:{1}", inURL, inQuestionIdxToReturnTo);
                this.PreformedRedirectTo = new KeyValuePair<string, int>(inURL, inQuestionIdxToReturnTo);
                DoEmulatorMessage(FirstPreformedRedirectTo.HasValue ? "[IGNORED] " + endMessage : endMessage);
            }
            else
            {
                DoEmulatorMessage(string.Format("RedirectTo in StartScript: URL:{0}, IGNORED QuestionToReturnTo:{1}", inURL, inQuestionIdxToReturnTo));
                DoRedirect(inURL);
            }
        }

        /// <summary>
        /// Both flags are base defaults that derived engines override; redirects are off and
        /// navigation during expressions is on.
        /// </summary>
        protected virtual bool ShouldPreformRedirect { get { return false; } }

        protected virtual bool AllowNavigationDuringExpression { get { return true; } }
        /// <summary>
        /// No-op in the base engine; the redirect has an effect only where a derived engine
        /// implements it.
        /// </summary>
        protected virtual void DoRedirect(string inURL) { }

        /// <summary>
        /// FreeJump is set only when a value was supplied; the logged question number is one-based.
        /// </summary>
        public void GotoQuestion(int inQuestionIndex, bool? inDoNotValidate)
        {
            ExecuteQuestion quest = GetQuestionByIdx(inQuestionIndex, true);
            if (null != quest)
            {

                IdxChangeEventArgs navArgs = IdxChangeEventArgs.CreateQuestionEventArgs(quest.LogicQuestion);
                if (inDoNotValidate.HasValue && inDoNotValidate.HasValue)
                {
                    navArgs.FreeJump = inDoNotValidate;
                }
                HandleGoTo(navArgs, string.Format("UserLogic Jumping to Q[{0}] SID[{1}]", inQuestionIndex + 1, quest.LogicQuestion.ShortID));
            }
        }
        /// <summary>
        /// Chapter counterpart of GotoQuestion, with the same FreeJump rule and a one-based chapter
        /// number in the log.
        /// </summary>
        public void GotoChapter(int inChapterIdx, bool? inDoNotValidate)
        {
            ExecuteChapter chapter = GetChapterByIdx(inChapterIdx);
            if (null != chapter)
            {
                IdxChangeEventArgs navArgs = IdxChangeEventArgs.CreateChapterEventArgs(chapter.LogicChapter);
                if (inDoNotValidate.HasValue && inDoNotValidate.HasValue)
                {
                    navArgs.FreeJump = inDoNotValidate;
                }
                HandleGoTo(navArgs, string.Format("UserLogic Jumping to ChapterIndex[{0}] ChapterName[{1}]", inChapterIdx + 1, chapter.LogicChapter.Name));
            }
        }
        public void GotoNext()
        {
            // CurrentPageIndex plus one is what the next and previous event arguments are built
            // from.
            IdxChangeEventArgs navArgs = IdxChangeEventArgs.CreateNextEventArgs(CurrentPageIndex + 1);
            HandleGoTo(navArgs, "UserLogic Jumping to next question");
        }
        public void GotoPrev()
        {
            IdxChangeEventArgs navArgs = IdxChangeEventArgs.CreatePrevEventArgs(CurrentPageIndex + 1);
            HandleGoTo(navArgs, "UserLogic Jumping to previous question");
        }
        
        private void printAllChapters()
        {
        }

        /// <summary>
        /// An attachment question takes precedence over the first question of the current page; -1
        /// is returned when neither exists.
        /// </summary>
        public int GetFirstQuestionShowing()
        {
            int inQuesIdxToReturn = -1;
            ExecuteQuestion quest = GetAttachmentQuestion();
            if (null == quest)
            {
                quest = FirstQuesInCurrPage; //For dynamic page, so FirstQuestion will return the first question of the current set
            }
            if (null != quest)
            {
                return quest.mIdx;
            }
            else
            {
                return inQuesIdxToReturn;
            }
        }
        #endregion

        #region media support
        /// <summary>
        /// Each read returns a new dummy instance; real timer and file-monitor support comes from
        /// derived engines.
        /// </summary>
        public virtual ITimers Timers
        {
            get 
            {
                return new DummyTimers(this);
            }
        }
        public virtual IFileMonitors FileMonitors
        {
            get 
            {
                return new DummyFileMonitors(this);
            }
        }
        #endregion
        #region nulls
        /// <summary>
        /// An engine-level value, once assigned, overrides the survey's setting; until then the
        /// survey's value is used. The setter logs a warning each time.
        /// </summary>
        public virtual bool TreatIsNullAnswersAsNull
        {
            get
            {
                if(!mTreatIsNullAnswersAsNull.HasValue)
                {
                    return mSurvey.TreatIsNullAnswersAsNull;
                }
                return mTreatIsNullAnswersAsNull.Value;
            }
            set
            {
                mTreatIsNullAnswersAsNull = value;
                DoEmulatorMessage("Warning! setting TreatIsNullAnswersAsNull to: " + value);
            }
        }
        /// <summary>
        /// true only when the current page supports dynamic refresh and contains the question,
        /// which lets null answers count on such pages.
        /// </summary>
        internal bool CurrPageTreatNullOverride(int inQuestionID)
        {
            if(CurrPage != null && CurrPage.SupportsDynamicRefresh)
            {
                foreach(ExecuteQuestion question in CurrPage.Questions)
                {
                    if(question.ID == inQuestionID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Beyond the table, either override, the caller's flag or the dynamic-page check, also
        /// accepts a null answer; the page scan runs only when the earlier terms are false. A
        /// missing answer is always rejected.
        /// </summary>
        internal bool ValidateSubjectAnswer(SubjectAnswer inAnswer, bool inTreatIsNullAnswersAsNullOverride)
        {
            if(inAnswer != null)
            {
                //IsNull      TreatIsNullAsNull          Ret
                //1           1                          0
                //1           0                            1
                //0           1                          1
                //0           0                          1
                return (!inAnswer.IsNullAnswer || !TreatIsNullAnswersAsNull) || inTreatIsNullAnswersAsNullOverride || CurrPageTreatNullOverride(inAnswer.QuestionID);
            }
            return false;
        }
        /// <summary>
        /// Looks up any other-specify data stored for this answer's ID, passing null when there is
        /// none, and defers to the overload that validates a single choice.
        /// </summary>
        public static bool ValidateChoice(ExecuteQuestion inQuestion, IAnswer inAnswer, MultiOtherSpecifyDataChoices inData, out eOtherSpecifyError outError)
        {
            return ValidateChoice(inQuestion, inAnswer, inData.ContainsKey(inAnswer.ID) ? inData[inAnswer.ID] : null, out outError);
        }
        #endregion

    }

}
