/*
 * Lets user logic on the survey engine read and change questions and chapters, mostly by a 1-based
 * index that is shifted to the engine's 0-based indices: topic formatting, read-only state,
 * chapter text, and the orders in which questions, answers, topics and chapters are shown.
 * BuildRandomQuestions fills mTempRandomQuestions with the IDs of each chapter's random question
 * groups, and GetQuestionsRandomOrder later searches that list. ULChapterWrap and MyPageQues wrap
 * engine chapters and questions behind user-logic interfaces, and ExecuteEngineData holds the
 * engine state kept beside a page. The Dummy classes stand in for recording, banner, timer,
 * file-monitor and navigation services by sending a message through the engine's
 * DoEmulatorMessage. ExecutePage holds one page's questions and flags, computes a hash of them and
 * expands super-grid chapters into one question per iteration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using static SurveyToGo.ExecuteEngines.QCUtils;
using System.Linq;

namespace SurveyToGo.ExecuteEngines
{
	using Utils = SurveyToGo.Logic.Utils;

	public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
	{
        /// <summary>
        /// Looks the question up by user index and, when it exists, passes the topic index and
        /// value on unchanged; an unknown question index does nothing.
        /// </summary>
        public void SetTopicUnderline(int inQuesIndex, int inTopicIndex, bool inValue)
        {
            ExecuteQuestion lQuestion = GetQuestionByIdx(inQuesIndex, true);

            if (lQuestion != null)
            {
                lQuestion.SetTopicUnderline(inTopicIndex, inValue);
            }
        }

        public void SetTopicItalic(int inQuesIndex, int inTopicIndex, bool inValue)
        {
            ExecuteQuestion lQuestion = GetQuestionByIdx(inQuesIndex, true);

            if (lQuestion != null)
            {
                lQuestion.SetTopicItalic(inTopicIndex, inValue);
            }
        }

        /// <summary>
        /// Besides setting the flag, writes an emulator message so the change shows in the emulator
        /// log; an unknown index does nothing and logs nothing.
        /// </summary>
        public void SetQuestionReadOnly(int inQuesIndex, bool inValue)
        {
            ExecuteQuestion lQuestion = GetQuestionByIdx(inQuesIndex, true);

            if (lQuestion != null)
            {
                lQuestion.IsReadOnly = inValue;
                DoEmulatorMessage(lQuestion, string.Format("Setting ReadOnly[{0}]", inValue));
            }
        }

        /// <summary>
        /// Same as SetQuestionReadOnly but for a chapter found through GetChapterByIdx.
        /// </summary>
        public void SetChapterReadOnly(int inChapterIndex, bool inValue)
        {
            ExecuteChapter lChapter = GetChapterByIdx(inChapterIndex);

            if (lChapter != null)
            {
                lChapter.IsReadOnly = inValue;
                DoEmulatorMessage(lChapter, string.Format("Setting ReadOnly[{0}]", inValue));
            }
        }

        /// <summary>
        /// The base engine answers null, meaning "unknown"; derived engines may override it with
        /// true or false.
        /// </summary>
        public virtual bool? HasSilentRecordings
        {
            get
            {
                return null;
            }
        }

        public virtual bool ShouldUpdateMessagesWhenChangingIter
        {
            get { return true; }
        }
        #region Random Question Order
        /// <summary>
        /// Rebuilds mTempRandomQuestions from scratch, so it is always an empty list and never null
        /// after this runs, even when randomizing is off for the engine or the survey.
        /// </summary>
        private void BuildRandomQuestions()
        {
            mTempRandomQuestions = new List<int[]>();

            if (mAllowRandom && mSurvey.Randomed)
            {
                // wrap up randomized groups
                Dictionary<String, List<ExecuteQuestion>> lChapterQuestionRandomGroups = new Dictionary<string, List<ExecuteQuestion>>();

                ExecuteQuestion lExecQuestion = null;

                for (int i = 0; i < mQuestions.Count; i++)
                {
                    lExecQuestion = (ExecuteQuestion)mQuestions[i];

                    // Only questions marked Randomed that also carry a real group (not -1) take
                    // part; other questions keep their place.
                    if (lExecQuestion.LogicQuestion.Randomed && lExecQuestion.LogicQuestion.RandomGroup != -1)
                    {
                        List<ExecuteQuestion> lChQs;
                        string lKey = lExecQuestion.LogicChapter.ID.ToString() + "_" + lExecQuestion.LogicQuestion.RandomGroup.ToString();

                        // A missing key or a null list both lead to a new list, so every key maps
                        // to a usable list before the add.
                        if ((lChapterQuestionRandomGroups.TryGetValue(lKey, out lChQs) == false) || (lChQs == null))
                        {
                            lChQs = new List<ExecuteQuestion>();
                            lChapterQuestionRandomGroups[lKey] = lChQs;
                        }

                        // Questions join their group in mQuestions order, so each group's ID array
                        // follows engine order, not any shuffled order.
                        lChQs.Add(lExecQuestion);
                    }
                }

                // if we have groups log each one with tthe question idx
                if (lChapterQuestionRandomGroups.Count > 0)
                {
                    foreach (KeyValuePair<String, List<ExecuteQuestion>> lGroup in lChapterQuestionRandomGroups)
                    {
                        // Each group becomes one int[] of question IDs, which
                        // GetQuestionsRandomOrder later searches.
                        mTempRandomQuestions.Add(GetQuestionIDs(lGroup.Value));
                    }
                }
            }
        }

        // Kind of a weird one here.
        // The engine does know if this page is using random questions or not. 
        // But it does not know which questions were randomly chosen for this subject.
        // This is a backdoor way to tell the page to change the display text of the indexes.
        public int[] GetQuestionsRandomOrder(int inQuesIdx)
        {
            int[] lResults = null;
            ExecuteQuestion lQuestion = GetQuestionByIdx(inQuesIdx, true);

            if (lQuestion != null)
            {
                // is this question randomly assigned
                if (mTempRandomQuestions != null)
                {
                    foreach (int[] lGroupRandom in mTempRandomQuestions)
                    {
                        // Groups hold question IDs, not indices, so membership is tested by the
                        // question's ID and the first group that contains it wins.
                        if (Array.IndexOf(lGroupRandom, lQuestion.ID) != -1)
                        {
                            lResults = mSurvey.Questions.TranslateQuestionIDsToQuestionIndices(lGroupRandom);

                            for (int i = 0; i < lResults.Length; i++)
                            {
                                // An ID that cannot be turned into an index stays -1; all others
                                // become 1-based, e.g. indices {4, 9} become {5, 10}.
                                if (lResults[i] != -1)
                                {
                                    lResults[i]++;
                                }
                            }
                            break;
                        }
                    }
                }
            }

            if (lResults == null)
            {
                // Callers always get an array, never null.
                lResults = new int[0];
            }

            return lResults;
        }
        #endregion
        #region Random Answers
        /// <summary>
        /// Walks the question's Answers in their current order and returns each answer's own
        /// 1-based index, so the array shows which answer sits in each place: answers listed with
        /// Index 2, 0, 1 give {3, 1, 2}.
        /// </summary>
        public int[] GetQuestionAnswersRandomOrder(int inQuesdIndex)
        {
            int[] lResult = null;
            ExecuteQuestion lQuestion = GetQuestionByIdx(inQuesdIndex, true);

            if (lQuestion != null)
            {
                int li = 0;
                lResult = new int[lQuestion.Answers.Count];
                foreach (IAnswer lAnswer in lQuestion.Answers)
                {
                    lResult[li] = lAnswer.Index + 1;
                    li++;
                }
                return lResult;
            }

            // Reached only when the question was not found, so an unknown index yields an empty
            // array.
            if (lResult == null)
            {
                lResult = new int[0];
            }

            return lResult;
        }

        /// <summary>
        /// Same scheme as GetQuestionAnswersRandomOrder, applied to the question's Topics
        /// collection.
        /// </summary>
        public int[] GetQuestionTopicsRandomOrder(int inQuesdIndex)
        {
            int[] lResult = null;
            ExecuteQuestion lQuestion = GetQuestionByIdx(inQuesdIndex, true);

            if (lQuestion != null)
            {
                int li = 0;
                lResult = new int[lQuestion.Topics.Count];
                foreach (IAnswer lTopic in lQuestion.Topics)
                {
                    lResult[li] = lTopic.Index + 1;
                    li++;
                }
                return lResult;
            }

            if (lResult == null)
            {
                lResult = new int[0];
            }

            return lResult;
        }
        #endregion

        /// <summary>
        /// Collects the ID of each question in enumeration order; a null sequence gives an empty
        /// array instead of an error.
        /// </summary>
        public static int[] GetQuestionIDs(IEnumerable<ExecuteQuestion> inQuestions)
        {
            List<int> lList = new List<int>();

            if (inQuestions != null)
            {
                foreach (ExecuteQuestion lQ in inQuestions)
                {
                    lList.Add(lQ.ID);
                }
            }
            return lList.ToArray();
        }

        /// <summary>
        /// Hands back the chapter's RandomChaptersOrderUser array as it is, and an empty array when
        /// the chapter is unknown or has no order.
        /// </summary>
        public int[] GetChaptersRandomOrder(int inChapterIndex)
        {
            int[] lResult = null;
            ExecuteChapter lChapter = GetChapterByIdx(inChapterIndex);

            if (lChapter != null)
            {
                lResult = lChapter.RandomChaptersOrderUser;
            }

            if (lResult == null)
            {
                lResult = new int[0];
            }

            return lResult;
        }

        /// <summary>
        /// inPlainText picks the source: null gives the intro question's OriginalText, true the
        /// chapter's TranslatedText and false its TranslatedHtmlText.
        /// </summary>
        public string GetChapterText(int inChapterIndex, bool? inPlainText = null, int? inLanguageID = null)
        {
            string lResult = string.Empty;
            ExecuteChapter lChapter = GetChapterByIdx(inChapterIndex);

            if (lChapter != null)
            {
                int lPrevLanguageID = -1;

                // When a language is asked for, the survey's current language is switched only for
                // the read and restored afterwards, so the rest of the engine keeps its language.
                if (inLanguageID.HasValue)
                {
                    lPrevLanguageID = mSurvey.CurrentLanguageID;
                    mSurvey.SetCurrentLanguageByID(inLanguageID.Value);
                }

                if (inPlainText.HasValue == false)
                {
                    lResult = lChapter.ChapterIntroQuestion.OriginalText;
                }
                else if (inPlainText.Value)
                {
                    lResult = lChapter.LogicChapter.TranslatedText;
                }
                else
                {
                    lResult = lChapter.LogicChapter.TranslatedHtmlText;
                }

                // The restore is guarded by the same test, so the -1 placeholder in
                // lPrevLanguageID is never passed to SetCurrentLanguageByID.
                if (inLanguageID.HasValue)
                {
                    mSurvey.SetCurrentLanguageByID(lPrevLanguageID);
                }
            }

            return lResult;
        }

        /// <summary>
        /// Reads the display text of the chapter's intro question, which SetChapterDisplayText and
        /// SetChapterDisplayTextFormat change; an unknown chapter gives an empty string.
        /// </summary>
        public string GetChapterDisplayText(int inChapterIndex)
        {
            string lResult = string.Empty;
            ExecuteChapter lChapter = GetChapterByIdx(inChapterIndex);

            if (lChapter != null)
            {
                lResult = lChapter.ChapterIntroQuestion.DisplayText;
            }

            return lResult;
        }

        public void SetChapterDisplayText(int inChapterIndex, string inText)
        {
            ExecuteChapter lChapter = GetChapterByIdx(inChapterIndex);

            if (lChapter != null)
            {
                lChapter.ChapterIntroQuestion.SetDisplayText(inText);
            }
        }

        public void SetChapterDisplayTextFormat(int inChapterIndex, params DVar[] inParams)
        {
            ExecuteChapter lChapter = GetChapterByIdx(inChapterIndex);

            if (lChapter != null)
            {
                lChapter.ChapterIntroQuestion.SetDisplayTextFormat(inParams);
            }
        }

        /// <summary>
        /// Builds a new flags object on each call from the current subject's QC flag and the
        /// engine's QC counters.
        /// </summary>
        public IQCSurveyFlags GetSurveyQCFlags()
        {
            return new QCSurveyFlags(mCurrSubject.QualityControlFlagNew, mQCCounters);
        }

        /// <summary>
        /// A tree node pairing one answer with its random group number, two no-randomize flags and
        /// its child items.
        /// </summary>
        class GroupOfIAnswer
        {
            public int RandomGroup;
            public bool DoNotRandom;
            public bool DoNotRandomSubItems;
            public IAnswer Answer;
            public List<GroupOfIAnswer> SubItems;
        }
        #region Chapter Visibility
        /// <summary>
        /// Wraps an ExecuteChapter as IChapterInfo for user logic, turning the engine's 0-based
        /// values into 1-based ones.
        /// </summary>
        class ULChapterWrap : IChapterInfo, IComparable<ULChapterWrap>
        {
            private ExecuteChapter mChapter;
            private ULChapterWrap mParent;

            public ULChapterWrap(ExecuteChapter inChapter)
            {
                mChapter = inChapter;
            }

            #region IChapterInfo Members

            /// <summary>
            /// -1 means no tick and is passed through; any other tick is made 1-based, so 0 becomes
            /// 1.
            /// </summary>
            public int QuestionTick
            {
                get
                {
                    int lValue = -1;

                    if (mChapter.RandomQuestionsTick != -1)
                    {
                        lValue = 1 + mChapter.RandomQuestionsTick;
                    }

                    return lValue;
                }
            }

            public int SubChapterTick
            {
                get
                {
                    int lValue = -1;

                    if (mChapter.RandomChapterTick != -1)
                    {
                        lValue = 1 + mChapter.RandomChapterTick;
                    }

                    return lValue;
                }
            }

            /// <summary>
            /// Lists the chapter's questions as 1-based indices, leaving out the chapter intro
            /// question so user logic sees only real questions.
            /// </summary>
            public int[] Questions
            {
                get
                {
                    List<int> lList = new List<int>();

                    if (mChapter != null)
                    {
                        foreach (ExecuteQuestion lQ in mChapter.Questions)
                        {
                            if ((lQ != null) && (lQ.IsChapterIntro == false))
                            {
                                lList.Add(lQ.mIdx + 1);
                            }
                        }
                    }
                    return lList.ToArray();
                }
            }

            public bool IsRoot
            {
                get
                {
                    return mChapter.LogicChapter.IsRoot;
                }
            }

            public string Name
            {
                get
                {
                    return mChapter.LogicChapter.TranslateName;
                }
            }

            public int Idx
            {
                get
                {
                    // 1-based for user logic; CompareTo sorts by this value.
                    return mChapter.LogicChapter.Idx + 1;
                }
            }
            public int ID
            {
                get
                {
                    return mChapter.ID;
                }
            }

            /// <summary>
            /// Builds the parent wrapper on first use and keeps it in mParent for later calls; a
            /// root chapter has no parent and gets null.
            /// </summary>
            public IChapterInfo Parent
            {
                get
                {
                    IChapterInfo lParent = mParent;

                    if ((lParent == null) && (IsRoot == false))
                    {
                        lParent = mParent = new ULChapterWrap(mChapter.Parent);
                    }

                    return lParent;
                }
            }

            /// <summary>
            /// Creates new wrappers on every call, so child wrappers are not shared between calls
            /// and do not reuse a cached parent.
            /// </summary>
            public IChapterInfo[] Children
            {
                get
                {
                    List<IChapterInfo> lList = new List<IChapterInfo>();

                    foreach (ExecuteChapter lC in mChapter.Children)
                    {
                        lList.Add(new ULChapterWrap(lC));
                    }
                    return lList.ToArray();
                }
            }

            public bool Visible
            {
                get
                {
                    // Reads as shown only when the chapter is visible and not marked
                    // WillNeverBeShown, so setting true can still read back false.
                    return mChapter.Visible && (mChapter.WillNeverBeShown == false); // True = shown
                }

                set
                {
                    mChapter.Visible = value; // True = show
                }
            }

            public bool WillNeverBeShown
            {
                get
                {
                    return mChapter.WillNeverBeShown;
                }
            }

            public bool Completed
            {
                get
                {
                    // Passes false to GetIsCompleted.
                    return mChapter.GetIsCompleted(false);
                }
            }

            public bool HasIterations
            {
                get
                {
                    return mChapter.LogicChapter.HasIteration;
                }
            }

            public String[] GetIterationsNames()
            {
                int[] lIterations = GetIterations();
                string[] lResults = new string[lIterations.Length];

                for (int i = 0; i < lIterations.Length; i++)
                {
                    lResults[i] = GetIterationName(lIterations[i]);
                }

                return lResults;
            }

            /// <summary>
            /// Returns the positions 1..n of the iteration chapter's direct iterations, not their
            /// IDs: three iteration IDs give {1, 2, 3}.
            /// </summary>
            public int[] GetIterations()
            {
                int[] lResults = null;
                Chapter lCh = mChapter.LogicChapter.GetIterationChapter();

                if (lCh != null)
                {
                    lResults = lCh.GetDirectIterationIDs();
                }

                // With no iteration chapter or no IDs, the result is an empty array rather than
                // null.
                if (lResults != null)
                {
                    int li = 1;

                    for (int i = 0; i < lResults.Length; i++)
                    {
                        lResults[i] = li++;
                    }
                }
                else
                {
                    lResults = new int[0];
                }

                return lResults;
            }

            public String GetIterationName(int inIterationIdx)
            {
                // Turns the 1-based position from GetIterations back into the 0-based index
                // GetIterationByIndex expects; an empty string is passed as the second argument of
                // GetIterationName.
                inIterationIdx--;

                return mChapter.LogicChapter.GetIterationName(mChapter.LogicChapter.GetIterationByIndex(inIterationIdx), string.Empty);
            }
            #endregion

            #region IComparable<ULChapterWrap> Members

            /// <summary>
            /// Orders wrappers by their 1-based chapter index, so sorting puts chapters in survey
            /// order.
            /// </summary>
            public int CompareTo(ULChapterWrap other)
            {
                return Idx - other.Idx;
            }

            #endregion
        }
        #endregion
        #region OnPreparePageParams.PageQuestion
        /// <summary>
        /// Exposes an engine question to page-preparation code as a PageQuestion.
        /// </summary>
        private class MyPageQues : OnPreparePageParams.PageQuestion
        {
            internal ExecuteQuestion mQuestion;
            private int mIterationIndex;

            public MyPageQues(ExecuteQuestion inQuestion)
            {
                mQuestion = inQuestion;
                // The iteration index is read once here, so later changes to the question's
                // IterationIdxUser do not change this wrapper.
                mIterationIndex = inQuestion.IterationIdxUser;
            }

            public override bool Entered
            {
                get
                {
                    // Entered reports whether the question's rules leave it visible.
                    return mQuestion.RulesVisible;
                }
            }

            public override int Index
            {
                get
                {
                    return mQuestion.mIdx + 1;
                }
            }

            public override int IterationIndex
            {
                get
                {
                    return mIterationIndex;
                }
            }
        }
        #endregion
        #region IExecuteEngineDisplay
        public interface IExecuteEngineDisplay
        {
            void Display(eDisplayEvent inEvent, object[] inParams);
        }

        public delegate bool QuestionIteratorHandler(ExecuteQuestion inQuestion);

        public delegate void RequestRenderPageDelegate(int inScrollToQID);

        /// <summary>
        /// One shared static empty list, used by every engine instance.
        /// </summary>
        static List<ExecuteQuestion> sEmptyList = new List<ExecuteQuestion>();

        public enum eDisplayEvent
        {
            ChapterStart,
            ChapterEnd
        }
        #endregion
    }
    /// <summary>
    /// RawExecuteEngine data. This was not directly added into the RawExEngine class because we 
    /// need to serialize this as part of the ExecutePage (which contains its own
    /// set of shared EngineData).
    /// </summary>
    class ExecuteEngineData
    {
        /// <summary>
        /// Random-group data per chapter, keyed by a string.
        /// </summary>
        public Dictionary<string, ChapterQuestionRandomGroupInfo> mChapterQuestionRandomGroupInfo;
        public Dictionary<int, int> mChapterIntros;
        public Dictionary<int, ExecuteQuestion> mChapterClosers;
        // used to specify which question to jump to when ending iterations
        public Dictionary<int, bool> mJumpToQuestions;

        // this contains the sorted(by mIdx) questions that have been executed so far.
        public ArrayList mSelectedQuestions;

        /// <summary>
        /// Chapter IDs looked up as keys, each mapped to a bool.
        /// </summary>
        public Dictionary<int, bool> mJumpToChapterIds;

        // false = include only shown questions
        // true = include all questions
        public Boolean mIncludeExcluded;

        public int mChapterIntroIdx;

        /// <summary>
        /// Used for dynamic refresh. These are all the chapters which are executed.
        /// This should NOT be serialized since each execution contains a different.
        /// mainly, iteration data containing a different chapter instance.
        /// </summary>
        public Dictionary<int, ExecuteChapter> mChapterIDsToExecuteChapters;

        public int mInternalRandomGroup; //Used internally by PackQuestions() - for the chapter we are currently procesing - it's the pointer to the next random group to assign each question to

        public class ChapterQuestionRandomGroupInfo
        {
            //RandomOrderGenerate generates the random order in various ways.
            public Boolean RandomizeCyclic;
            /// <summary>
            /// The chapter this random-group entry belongs to; null until set.
            /// </summary>
            public ExecuteChapter Chapter = null;
        };

        private NavigationData mNavigationData;
        public NavigationData NavigationData
        {
            get { return mNavigationData; }
            set { mNavigationData = value; }
        }
    }
    class DummyBase
    {
        protected ExecuteEngine mEngine;

        public DummyBase(ExecuteEngine inEngine)
        {
            mEngine = inEngine;
        }

        /// <summary>
        /// Used for features this client type lacks, naming the member in the message.
        /// </summary>
        protected void Log(String inFunc)
        {
            mEngine.DoEmulatorMessage(String.Format("'{0}' is not implemented for this client type", inFunc));
        }

        /// <summary>
        /// Used for features that exist but are not active here, which DummyExecutionMgr uses for
        /// navigation.
        /// </summary>
        protected void LogNotActive(String inFunc)
        {
            mEngine.DoEmulatorMessage(String.Format("'{0}' is not active", inFunc));
        }
    }
    class DummySoundRec : DummyBase, ISoundRec
    {
        public DummySoundRec(ExecuteEngine inEngine)
            : base(inEngine)
        {
        }

        #region ISoundRec Members

        public bool Recording
        {
            get
            {
                Log("ISoundRec.Recording");
                return false;
            }
        }

        public int Duration
        {
            get
            {
                Log("ISoundRec.Duration");
                return 0;
            }
        }

        public bool Visible
        {
            get
            {
                Log("ISoundRec.Visible");
                return false;
            }
            set
            {
                Log("ISoundRec.Visible");
            }
        }

        public bool IsPII
        {
            get
            {
                Log("ISoundRec.IsPII");
                return false;
            }
            set
            {
                Log("ISoundRec.IsPII");
            }
        }

        /// <summary>
        /// A default eRecordingSource is the value whose underlying number is zero.
        /// </summary>
        public eRecordingSource RecordingSource
        {
            get
            {
                Log("ISoundRec.RecordingSource");
                return new eRecordingSource();
            }
        }

        public bool StartRecording()
        {
            Log("ISoundRec.StartRecording()");
            return false;
        }

        public bool StartRecording(int inIndex, int inQuestionID, String inIterationValue, String inReason, eRecordingSource inSource)
        {
            Log("ISoundRec.StartRecording(inIndex, inQuestionID, inIterationValue, inReason, inSource)");
            return false;
        }

        public void StopAll()
        {
            Log("ISoundRec.StopAll()");
        }

        public bool StopRecording()
        {
            Log("ISoundRec.StopRecording()");
            return false;
        }

        public bool StopRecording(int inIndex, int inQuestionID, String inIterationValue, String inReason, bool inIsFromBack)
        {
            Log("ISoundRec.StopRecording(inIndex, inQuestionID, inIterationValue, inReason, inIsFromBack)");
            return false;
        }

        /// <summary>
        /// Returns an empty name, so callers get no recording file.
        /// </summary>
        public string StopRecordingAndGetName()
        {
            Log("ISoundRec.StopRecordingAndGetName()");
            return string.Empty;
        }

        #endregion
    }
    class DummyVideoRec : DummyBase, IVideoRecEx
    {
        public DummyVideoRec(ExecuteEngine inEngine)
            : base(inEngine)
        {
        }

        #region IVideoRec Members

        public bool Capturing
        {
            get
            {
                Log("IVideoRec.Capturing");
                return false;
            }
        }

        public bool IsPII
        {
            get
            {
                Log("IVideoRec.IsPII");
                return false;
            }
            set
            {
                Log("IVideoRec.IsPII");
            }
        }

        public bool StartCapturing(bool useFrontCamera)
        {
            Log("IVideoRec.StartCapturing(useFrontCamera)");
            return false;
        }

        public bool StartCapturingEx(bool inUseFronCamera, int inIndex, int inQuestionID, string inIterationValue, string inReason, bool inIsPII)
        {
            Log("IVideoRec.StartCapturingEx(inUseFronCamera, inIndex, inQuestionID, inIterationValue, inReason, inIsPII)");
            return false;
        }

        public bool StopCapturing()
        {
            Log("IVideoRec.StopCapturing()");
            return false;
        }

        public bool StopCapturingEx(int inIndex, int inQuestionID, string inIterationValue, string inReason)
        {
            Log("IVideoRec.StopCapturingEx(inIndex, inQuestionID, inIterationValue, inReason)");
            return false;
        }

        /// <summary>
        /// All out values are set before logging, as C# requires for out parameters: false flags,
        /// -1 for index and ID and an empty iteration value, with false returned.
        /// </summary>
        public bool GetCaptureSource(out bool outUseFrontCamera, out int outQuestionIndex, out int outQuestionID, out string outIterationValue, out bool outIsPII)
        {
            outUseFrontCamera = outIsPII = false;
            outQuestionIndex = outQuestionID = -1;
            outIterationValue = String.Empty;
            Log("IVideoRec.GetCaptureSource(out bool outUseFrontCamera, out int outQuestionIndex, out int outQuestionID, out String outIterationValue, out bool outIsPII)");
            return false;
        }

        #endregion
    }
    class DummyTopBanner : DummyBase, ITopBanner
    {
        public DummyTopBanner(ExecuteEngine inEngine)
            : base(inEngine)
        {
        }

        #region ITopBanner Members

        public int ARGBColor
        {
            get
            {
                Log("ITopBanner.ARGBColor");
                return 0;
            }
            set
            {
                Log("ITopBanner.ARGBColor");
            }
        }

        public int ARGBBackColor
        {
            get
            {
                Log("ITopBanner.ARGBBackColor");
                return 0;
            }
            set
            {
                Log("ITopBanner.ARGBBackColor");
            }
        }

        public Color Color
        {
            get
            {
                Log("ITopBanner.Color");
                return Color.Black;
            }
            set
            {
                Log("ITopBanner.Color");
            }
        }

        public Color BackColor
        {
            get
            {
                Log("ITopBanner.BackColor");
                return Color.Black;
            }
            set
            {
                Log("ITopBanner.BackColor");
            }
        }

        public string Text
        {
            get
            {
                Log("ITopBanner.Text");
                return string.Empty;
            }
            set
            {
                Log("ITopBanner.Text");
            }
        }

        public string FontName
        {
            get
            {
                Log("ITopBanner.FontName");
                return string.Empty;
            }
            set
            {
                Log("ITopBanner.FontName");
            }
        }

        public int FontSize
        {
            get
            {
                Log("ITopBanner.FontSize");
                return 0;
            }
            set
            {
                Log("ITopBanner.FontSize");
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                Log("ITopBanner.FontStyle");
                return new FontStyle();
            }
            set
            {
                Log("ITopBanner.FontStyle");
            }
        }

        public bool Visible
        {
            get
            {
                Log("ITopBanner.Visible");
                return false;
            }
            set
            {
                Log("ITopBanner.Visible");
            }
        }

        public void SetTextFormat(string inFormat, params DVar[] inParams)
        {
            Log("ITopBanner.SetTextFormat(inFormat, ...)");
        }
        #endregion
    }
    class DummyTimers : DummyBase, ITimers
    {
        public DummyTimers(ExecuteEngine inEngine)
            : base(inEngine)
        {
        }

        #region ITimers Members

        public int Count
        {
            get
            {
                Log("ITimers.Count");
                return 0;
            }
        }

        public string[] Keys
        {
            get
            {
                Log("ITimers.Keys");
                // Returns null rather than an empty array, so callers must check for null before
                // enumerating.
                return null;
            }
        }

        public bool IsTimerActive(string inKey)
        {
            Log("ITimers.IsTimerActive(inKey)");
            return false;
        }

        public void PauseTimer(string inKey)
        {
            Log("ITimers.PauseTimer(inKey)");
        }

        public void RemoveTimer(string inKey)
        {
            Log("ITimers.RemoveTimer(inKey)");
        }

        public void ResetTimer(string inKey)
        {
            Log("ITimers.ResetTimer(inKey)");
        }

        public void ResumeTimer(string inKey)
        {
            Log("ITimers.ResumeTimer(inKey)");
        }

        public void SetTimer(string inKey, int inTimeoutMS)
        {
            Log("ITimers.SetTimer(inKey, inTimeoutMS)");
        }

        public void SetTimer(string inKey, int inTimeoutMS, bool inReactivate)
        {
            Log("ITimers.SetTimer(inKey, inTimeoutMS, inReactivate)");
        }

        #endregion
    }
    class DummyFileMonitors : DummyBase, IFileMonitors
    {
        public DummyFileMonitors(ExecuteEngine inEngine)
            : base(inEngine)
        {
        }

        #region IFileMonitors Members

        public int Count
        {
            get
            {
                Log("DummyFileMonitors.Count");
                return 0;
            }
        }

        public string[] Keys
        {
            get
            {
                Log("DummyFileMonitors.Keys");
                return null;
            }
        }

        public bool IsMonitorActive(string inKey)
        {
            Log("IFileMonitors.IsMonitorActive(inKey)");
            return false;
        }

        public void PauseMonitor(string inKey)
        {
            Log("IFileMonitors.PauseMonitor(inKey)");
        }

        public void RemoveMonitor(string inKey)
        {
            Log("IFileMonitors.RemoveMonitor(inKey)");
        }

        public void ResumeMonitor(string inKey)
        {
            Log("IFileMonitors.ResumeMonitor(inKey)");
        }

        public void SetMonitor(string inKey, string inPath, string inFilter)
        {
            Log("IFileMonitors.SetMonitor(inKey, inPath)");
        }

        public void SetMonitor(string inKey, string inPath, string inFilter, bool inReactivate)
        {
            Log("IFileMonitors.SetMonitor(inKey, inPath, inFilter, inReactivate)");
        }

        #endregion
    }
    /// <summary>
    /// Navigation and subject commands only log "not active", while the duration and net-duration
    /// members forward to the engine's RealExecutionMgr, so timing still works.
    /// </summary>
    class DummyExecutionMgr : DummyBase, IExecutionMgr
    {
        public DummyExecutionMgr(ExecuteEngine inEngine)
            : base(inEngine)
        {
        }

        #region IExecutionMgr Members

        public void ResetSubject()
        {
            LogNotActive("IExecutionMgr.ResetSubject()");
        }

        public void SaveSubject()
        {
            LogNotActive("IExecutionMgr.SaveSubject()");
        }

        public void StopSubject()
        {
            LogNotActive("IExecutionMgr.StopSubject()");
        }

        public void FilterSubject()
        {
            LogNotActive("IExecutionMgr.FilterSubject()");
        }

        public void SubmitSubject()
        {
            LogNotActive("IExecutionMgr.SubmitSubject()");
        }

        public void CancelSubject()
        {
            LogNotActive("IExecutionMgr.CancelSubject()");
        }

        public void StopSubjectWithMessage()
        {
            LogNotActive("IExecutionMgr.StopSubjectWithMessage()");
        }

        public void GotoQuestion(int inQuestionIndex)
        {
            LogNotActive("IExecutionMgr.GotoQuestion(int inQuestionIndex)");
        }

        public void GotoChapter(int inChapterIndex)
        {
            LogNotActive("IExecutionMgr.GotoChapter(int inChapterIndex)");
        }

        public void GotoQuestion(int inQuestionIndex, bool inNoValidation)
        {
            LogNotActive("IExecutionMgr.GotoQuestion(int inQuestionIndex, bool inNoValidation)");
        }

        public void GotoChapter(int inChapterIndex, bool inNoValidation)
        {
            LogNotActive("IExecutionMgr.GotoChapter(int inChapterIndex, bool inNoValidation)");
        }

        public void GotoNext()
        {
            LogNotActive("IExecutionMgr.GotoNext()");
        }

        public void GotoPrev()
        {
            LogNotActive("IExecutionMgr.GotoPrev()");
        }

        /// <summary>
        /// Forwards straight to RealExecutionMgr, so its values are the real manager's.
        /// </summary>
        public int CurrDispQues
        {
            get
            {
                return mEngine.RealExecutionMgr.CurrDispQues;
            }
        }

        public int Duration
        {
            get
            {
                return mEngine.RealExecutionMgr.Duration;
            }
        }

        public int NetDuration
        {
            get
            {
                return mEngine.RealExecutionMgr.NetDuration;
            }
        }

        public void NetDurationMeasureClear(string inKey)
        {
            mEngine.RealExecutionMgr.NetDurationMeasureClear(inKey);
        }

        public void NetDurationMeasureStart(string inKey)
        {
            mEngine.RealExecutionMgr.NetDurationMeasureStart(inKey);
        }

        public int NetDurationMeasureStop(string inKey)
        {
            return mEngine.RealExecutionMgr.NetDurationMeasureStop(inKey);
        }

        public int NetDurationMeasureValue(string inKey)
        {
            return mEngine.RealExecutionMgr.NetDurationMeasureValue(inKey);
        }
        #endregion
    }
    public class ExecutePage
    {
        /// <summary>
        /// Each value is one bit, 1, 2, 4 and 8, so several flags fit together in mFlags.
        /// </summary>
        [Flags]
        enum eExecutePageFlags
        {
            None = 0,
            EndsWithJumpRule = 1 << 0,
            StartingIteration = 1 << 1,
            HasSuperGrid = 1 << 2,
            SupportsDynamicRefresh = 1 << 3
        }

        /// <summary>
        /// Cache for GetAllQuestions: one expanded question list per parent iteration value.
        /// </summary>
        Dictionary<string, List<ExecuteQuestion>> mSuperGridQuestions;

        public List<ExecuteQuestion> Questions = new List<ExecuteQuestion>();
        public List<ExecuteChapter> EndingIterationChapters = new List<ExecuteChapter>();
        public ExecuteChapter StartingIterationChapter;
        public int VisiblePageIndex;
        int mFlags;

        /// <summary>
        /// Builds a 17/23 polynomial hash from the flags, the question IDs in page order and the
        /// starting iteration's source, so pages with the same questions but different flags or
        /// iteration sources hash apart. With flags 0 and one question of ID 5 and no iteration
        /// chapter: 17*23+0 = 391, then 391*23+5 = 8998.
        /// </summary>
        public long GetPageHashCode()
        {
            long value = 17;
            value = value * 23 + mFlags;
            foreach (ExecuteQuestion lQues in Questions)
            {
                value = value * 23 + lQues.ID;
            }
            if (StartingIterationChapter != null)
            {
                value = value * 23 + StartingIterationChapter.ID;
                // The scale is looked up only when the iteration source is a scale; otherwise
                // lScale stays null.
                SurveyScale lScale = StartingIterationChapter.LogicChapter.IterationSourceIsScale ? StartingIterationChapter.LogicChapter.Survey.SurveyScales.GetScaleByID(StartingIterationChapter.LogicChapter.IterationScaleID) : null;
                if (StartingIterationChapter.LogicChapter.IterateToMax || lScale != null)
                {
                    // A scale-driven iteration adds the scale ID and each answer ID, so a change
                    // to the scale's answers changes the hash; otherwise only MaxIteration is
                    // added.
                    if (StartingIterationChapter.LogicChapter.IterationSourceIsScale)
                    {
                        value = value * 23 + StartingIterationChapter.LogicChapter.IterationScaleID;
                        foreach (Answer answer in lScale.Answers)
                        {
                            value = value * 23 + answer.ID;
                        }
                    }
                    else
                    {
                        value = value * 23 + StartingIterationChapter.LogicChapter.MaxIteration;
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// Each flag property reads or writes its bit in mFlags through Utils, which is why mFlags
        /// feeds the hash.
        /// </summary>
        public bool EndsWithJumpRule { get { return Utils.IsFlagSet(mFlags, (int)eExecutePageFlags.EndsWithJumpRule); } set { Utils.UpdateFlags(ref mFlags, (int)eExecutePageFlags.EndsWithJumpRule, value); } }
        /// <summary>
        /// Derived from EndingIterationChapters, not stored as a bit.
        /// </summary>
        public bool EndsIterationChapter { get { return EndingIterationChapters.Count > 0; } }
        public bool StartingIteration { get { return Utils.IsFlagSet(mFlags, (int)eExecutePageFlags.StartingIteration); } set { Utils.UpdateFlags(ref mFlags, (int)eExecutePageFlags.StartingIteration, value); } }
        public bool HasSuperGrid { get { return Utils.IsFlagSet(mFlags, (int)eExecutePageFlags.HasSuperGrid); } set { Utils.UpdateFlags(ref mFlags, (int)eExecutePageFlags.HasSuperGrid, value); } }
        public bool SupportsDynamicRefresh { get { return Utils.IsFlagSet(mFlags, (int)eExecutePageFlags.SupportsDynamicRefresh); } set { Utils.UpdateFlags(ref mFlags, (int)eExecutePageFlags.SupportsDynamicRefresh, value); } }

        //This method is called to reclaim the old QC iterations so we can start over fresh.  Used when saving out the Survey with Data and then continuing to Emulate the survey.
        public void ClearSuperGridQuestions()
        {
            // Dropping the cache makes the next GetAllQuestions call build the super-grid lists
            // again.
            mSuperGridQuestions = null;
        }

        //This is used to produce all the questions in the super-grid if we are a super-grid chapter.
        //Otherwise, if we are not a super-grid chapter it just returns all our questions.
        public List<ExecuteQuestion> GetAllQuestions()
        {
            // Only a page that starts an effective super-grid chapter and has questions is
            // expanded; any other page returns Questions itself.
            if ((StartingIterationChapter != null) && (StartingIterationChapter.EffectiveSuperGrid) && (Questions.Count > 0))
            {
                //Only execute code to generate but not if it's already been done - just return it.
                if (mSuperGridQuestions == null)
                {
                    mSuperGridQuestions = new Dictionary<string, List<ExecuteQuestion>>();
                }

                List<ExecuteQuestion> lSuperGridQuestions;
                // The cache key is the parent iteration's value, or "-1" with no parent iteration,
                // so each outer iteration gets its own expanded list.
                string lKey = (Questions[0].Chapter.ParentIteration != null ? Questions[0].Chapter.ParentIteration.GetIterationValue(-1) : "-1");
                if (mSuperGridQuestions.TryGetValue(lKey, out lSuperGridQuestions) == false)
                {
                    lSuperGridQuestions = new List<ExecuteQuestion>();
                    //First sure the chapter intro is added
                    lSuperGridQuestions.Add(Questions[0]);

                    //Make sure the child chapter iterations exist.
                    StartingIterationChapter.GenerateIterations();
                    // For each iteration, adds that iteration's copy of every non-intro question,
                    // ordered by iteration then by page order: an intro, two questions and three
                    // iterations give 1 + 6 = 7 entries.
                    foreach (int iter in StartingIterationChapter.Iterations) //iterate over the child chapter of this super-grid chapter...
                    {
                        //Now make sure the child's questions are added
                        foreach (ExecuteQuestion ques in Questions)
                        {
                            if (ques.IsChapterIntro == false)
                            {
                                lSuperGridQuestions.Add(ques.GetIterationExecuteQuestion(ques.Chapter.GetIterationValue(iter, -1)));
                            }
                        }
                    }
                    // Stored under the key so later calls for the same parent iteration return the
                    // same list.
                    mSuperGridQuestions[lKey] = lSuperGridQuestions;
                }
                return lSuperGridQuestions;
            }

            //no super-grid just return the questions.
            return Questions;
        }

        /// <summary>
        /// Searches the expanded list, so on a super-grid page the first call also builds and
        /// caches the super-grid questions.
        /// </summary>
        public bool PageContainsQuestionByID(int inQuesID)
        {
            bool lResult = false;

            //Get all the questions
            foreach (ExecuteQuestion lQ in GetAllQuestions())
            {
                if (lQ.ID == inQuesID)
                {
                    lResult = true;
                    break;
                }
            }
            return lResult;
        }
    }
}
