/*
 * Dispatches survey-engine events to script handlers that a subclass registers by overriding
 * AddHandlers, which Init calls after storing the survey interface. Handlers sit in three arrays
 * of Hashtables for questions, chapters and code snippets. Each array is indexed by handler
 * subtype, and each Hashtable is keyed by question index, chapter ID or snippet key. Each public
 * entry point looks up its handler, casts the stored delegate to the signature it expects, invokes
 * it and turns the outcome into a result enum, a value or an error string, falling back to a
 * default when nothing is registered. While a handler runs, mQuestionIdx, mChapterID and
 * mIterationID hold the current context, and exceptions from invoked handlers are caught rather
 * than propagated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SurveyToGo.UserLogic.Interfaces;


namespace SurveyToGo.UserLogic.Impl
{
    /// <summary>
    /// Base class for userlogic's full user scripting.
    /// </summary>
    [Serializable]
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        /// <summary>
        /// Survey interface handed to Init; it is stored before AddHandlers runs, so subclass
        /// registration code can already use it, and GetAttachmentSource passes it to each
        /// AttachmentSourceImpl it creates.
        /// </summary>
        protected IUserLogicSurveyInterface mSurvey;

        /// <summary>
        /// One Hashtable per question handler subtype, indexed by the subtype cast to int. Each
        /// Hashtable maps a question index (a boxed int) to its QuestionHandlerInfo.
        /// </summary>
        private Hashtable[] mQuestionTable;
        /// <summary>
        /// One Hashtable per chapter handler subtype, mapping a chapter ID to its
        /// ChapterHandlerInfo.
        /// </summary>
        private Hashtable[] mChapterTable;
        /// <summary>
        /// One Hashtable per snippet subtype. Keys are objects whose runtime type depends on the
        /// lookup: buckets are read with an int key, while text replacements, list sources,
        /// attachment sources and custom actions are read with string keys. A handler registered
        /// under a boxed int 5 is therefore not found by a lookup for "5".
        /// </summary>
        private Hashtable[] mCodeSnippetsTable;

        /// <summary>
        /// Context of the handler being run, with -1 meaning none. The question entry points set
        /// this field and restore the previous value afterward, so nested calls see their own
        /// question and then get the outer one back.
        /// </summary>
        protected int mQuestionIdx = -1;
        /// <summary>
        /// Set by the chapter and iteration entry points for the duration of a handler and reset to
        /// -1 afterward. GetAttachmentSource can also override it temporarily.
        /// </summary>
        protected int mIterationID = -1;
        protected int mChapterID = -1;

        private Random mRand;
                

        /// <summary>
        /// Implicit ctor
        /// </summary>
        public UserLogicImpl()
        {
            // Each array gets one Hashtable per subtype. The xxLast enum member gives the length,
            // so any subtype cast to int must be below it. That is also why an unmatched
            // dependency type that maps to xxLast makes the lookup throw.
            mQuestionTable = new Hashtable[(int)eQuestionHandlerType.eqhtLast];
            for (int i = 0; i < (int)eQuestionHandlerType.eqhtLast; ++i)
            {
                mQuestionTable[i] = new Hashtable();
            }

            mChapterTable = new Hashtable[(int)eChapterHandlerType.echtLast];
            for (int i = 0; i < (int)eChapterHandlerType.echtLast; ++i)
            {
                mChapterTable[i] = new Hashtable();
            }

            mCodeSnippetsTable = new Hashtable[(int)eSnippetType.estLast];
            for (int i = 0; i < (int)eSnippetType.estLast; ++i)
            {
                mCodeSnippetsTable[i] = new Hashtable();
            }
        }

        /// <summary>
        /// Maps a handler family to its table array. An unknown family returns null, which makes
        /// AddBaseHandler throw and then report false.
        /// </summary>
        private Hashtable[] Table(eHandlerType inType)
        {
            Hashtable[] arrOut = null;
            switch (inType)
            {
                case eHandlerType.ehtQuestion:
                    arrOut = mQuestionTable;
                    break;
                case eHandlerType.ehtChapter:
                    arrOut = mChapterTable;
                    break;
                case eHandlerType.ehtSnippet:
                    arrOut = mCodeSnippetsTable;
                    break;
            }
            return arrOut;
        }
        
        /// <summary>
        /// Override point where a subclass calls the AddHandler overloads. Init calls it once and
        /// ignores its return value.
        /// </summary>
        protected virtual bool AddHandlers()
        {


            return true;
        }

        /// <summary>
        /// Registers a handler under one family, subtype and key. Returns false when the key is
        /// already present, and the first registration is kept. It also returns false on any
        /// exception, such as a null table, a subtype outside the array or a null key.
        /// </summary>
        private bool AddBaseHandler(eHandlerType inType, int inSubType, object inKey, HandlerInfo inInfo)
        {
            bool bRes = false;
            try
            {
                Hashtable[] arr = Table(inType);
                // ContainsKey is checked first because Hashtable.Add throws on a duplicate key. A
                // second handler for the same question and subtype is rejected silently instead.
                if (!arr[inSubType].ContainsKey(inKey))
                {
                    arr[inSubType].Add(inKey, inInfo);
                    bRes = true;
                }
            }
            catch
            {
            }
            return bRes;
        }

        /// <summary>
        /// Question handlers are keyed by the int question index. The delegate must match the
        /// signature the matching entry point casts to, or that entry point's catch will swallow
        /// the cast failure.
        /// </summary>
        protected bool AddHandler(eQuestionHandlerType inHandlerType, int inQuestionIdx, MulticastDelegate inHandler, int[] inQuestionDependencies, int[] inChapterDependencies, eULSkipBehavior inBehavior)
        {
            return AddBaseHandler(eHandlerType.ehtQuestion, (int)inHandlerType, inQuestionIdx, new QuestionHandlerInfo(inQuestionIdx, inHandler, inQuestionDependencies, inChapterDependencies, inBehavior));
        }

        protected bool AddHandler(eQuestionHandlerType inHandlerType, int inQuestionIdx, MulticastDelegate inHandler, int[] inQuestionDependencies, int[] inChapterDependencies)
        {
            // Registers with eULSkipBehavior.ecsbDefault.
            return AddHandler( inHandlerType,  inQuestionIdx,  inHandler,  inQuestionDependencies, inChapterDependencies,  eULSkipBehavior.ecsbDefault);
        }

        /// <summary>
        /// Stores a QuestionJumpHandlerInfo in the eqhtJumpingRule table, the same slot a plain
        /// AddHandler with eqhtJumpingRule would use, so whichever registration comes first wins.
        /// GetJumpOptions can only return options for entries added through this method, because
        /// its cast fails on a plain QuestionHandlerInfo.
        /// </summary>
        protected bool AddJumpHandler(int inQuestionIdx, MulticastDelegate inHandler, int[] inQuestionDependencies, int[] inChapterDependencies, int[] inQuestionJumpOptions, int[] inChapterJumpOptions, eJumpQuestionResult[]  inOtherJumpOptions, eULSkipBehavior inBehavior)
        {
            return AddBaseHandler(eHandlerType.ehtQuestion, (int)eQuestionHandlerType.eqhtJumpingRule, inQuestionIdx, new QuestionJumpHandlerInfo(inQuestionIdx, inHandler, inQuestionDependencies, inChapterDependencies, inBehavior, inQuestionJumpOptions, inChapterJumpOptions, inOtherJumpOptions));
        }

        protected bool AddHandler(eChapterHandlerType inHandlerType, int inChapterID, MulticastDelegate inHandler, int[] inQuestionDependencies, int[] inChapterDependencies)
        {
            // Chapter handlers are keyed by chapter ID. The same ID can hold one handler per
            // chapter subtype.
            return AddBaseHandler(eHandlerType.ehtChapter, (int)inHandlerType, inChapterID, new ChapterHandlerInfo(inChapterID, inHandler, inQuestionDependencies, inChapterDependencies));
        }

        protected bool AddHandler(eSnippetType inHandlerType, object inKey, MulticastDelegate inHandler, int[] inQuestionDependencies, int[] inChapterDependencies)
        {
            // The key object is stored as given. It must have the runtime type the lookup later
            // uses: an int for buckets, a string for the other snippet kinds.
            return AddBaseHandler(eHandlerType.ehtSnippet, (int)inHandlerType, inKey, new SnippetHandlerInfo(inKey, inHandler, inQuestionDependencies, inChapterDependencies));
        }

        protected bool AddHandler(eSnippetType inHandlerType, object inKey, MulticastDelegate inHandler, int[] inQuestionDependencies, int[] inChapterDependencies, string inName)
        {
            // Same as the previous overload but records a display name. GetListSources,
            // GetAttachmentSources and GetCustomActions read that name back as info.mName.
            return AddBaseHandler(eHandlerType.ehtSnippet, (int)inHandlerType, inKey, new SnippetHandlerInfo(inKey, inHandler, inQuestionDependencies, inChapterDependencies, inName));
        }

        #region Callback

        /// <summary>
        /// Default quota callback that returns eQuotaFilledResult.Default. Subclasses override it
        /// to react to a filled quota.
        /// </summary>
        public virtual eQuotaFilledResult OnQuotaFilled(string inQuotaName, int inBucketID, eQuotaExceedActionType inActionType, eQuotaExceedType inExceedType, int inQuestionUserIndex)
        {
            return eQuotaFilledResult.Default;
        }

        public virtual void OnCancel()
        {
        }

        public virtual void OnSave()
        {
        }

        public virtual void OnSubmit()
        {
        }

        public virtual void OnFilter()
        {
        }

        public virtual void OnPageRendered()
        {
        }

        public virtual void OnLoadForm()
        {
        }

        public virtual void OnGPSUpdated(ICoordinates inCords)
        {
        }

        public virtual void OnTimer(string inKey)
        {
        }

        /// <summary>
        /// Returns null by default. Only an override can supply a different iteration order for the
        /// chapter.
        /// </summary>
        public virtual int[] OnCreateIterationOrder(int inChapterIndex, int[] inIterationOrder)
        {
            return null;
        }

        public virtual void OnFileMonitor(string inKey, string inFilePath, string inName, string inOldPath, string inOldName, FileChangeTypes inChangeType)
        {
        }

        #endregion

        #region IUserLogic

        /// <summary>
        /// Stores the survey interface before calling AddHandlers, so registrations may depend on
        /// it. Returns true regardless of what AddHandlers reports.
        /// </summary>
        public bool Init(IUserLogicSurveyInterface inSurvey)
        {
            mSurvey = inSurvey;

            AddHandlers();

            return true;
        }
        
        public virtual void StartSurvey()
        {
        }

        #endregion

        #region IUserAccessiable

        /// <summary>
        /// Returns this instance.
        /// </summary>
        public IUserAccessiable GetUA()
        {
            return this;
        }

        #endregion

        #region IExecutionMgr

        /// <summary>
        /// Runs the entrance rule for a question. The result is eeqrEnter when the handler returns
        /// true and eeqrSkip when it returns false. It stays eeqrNotImpl when no handler is
        /// registered, or when the lookup, cast or handler throws; in that last case outError
        /// carries the exception text.
        /// </summary>
        public eEnterQuestionResult EnterQuestion(int inQuestionIdx, out string outError)
        {
            eEnterQuestionResult rtrn = eEnterQuestionResult.eeqrNotImpl;
            outError = string.Empty;

            // The previous index is saved so a nested call does not lose the caller's question. It
            // is restored after the try/catch, so it is restored even when the handler throws.
            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuestionIdx;

            try
            {
                // Hashtable returns null for a missing key, so an unregistered question falls
                // through with eeqrNotImpl. A delegate of the wrong type throws
                // InvalidCastException here, which ends up in outError.
                QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtEntranceRule][inQuestionIdx];
                if (info != null)
                {
                    QuestionEnterEvalHandler h = (QuestionEnterEvalHandler)info.mDelegate;
                    if (h != null)
                    {
                        if (h())
                        {
                            rtrn = eEnterQuestionResult.eeqrEnter;
                        }
                        else
                        {
                            rtrn = eEnterQuestionResult.eeqrSkip;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }

            mQuestionIdx = savedQuestionIdx;
            
            return rtrn;
        }

        /// <summary>
        /// Returns the registered handler's dependencies for one rule kind of a question. It
        /// returns null when nothing is registered or any step throws.
        /// </summary>
        public IDependencies GetQuestionDependencies(int inQuestionIdx, eQuestionDependencyType inType)
        {
            IDependencies deps = null;
            try
            {
                // A dependency type not matched below leaves eqhtLast, which is one past the end
                // of mQuestionTable. That index throws, and the catch turns it into a null result.
                eQuestionHandlerType typ = eQuestionHandlerType.eqhtLast;
                switch (inType)
                {
                    case eQuestionDependencyType.eqdtEntrance:
                        typ = eQuestionHandlerType.eqhtEntranceRule;
                        break;
                    case eQuestionDependencyType.eqdtJump:
                        typ = eQuestionHandlerType.eqhtJumpingRule;
                        break;

                    case eQuestionDependencyType.eqdtValidation:
                        typ = eQuestionHandlerType.eqhtValidationRule;
                        break;

                    case eQuestionDependencyType.eqdtExpression:
                        typ = eQuestionHandlerType.eqhtExpression;
                        break;
                    case eQuestionDependencyType.eqdtStart:
                        typ = eQuestionHandlerType.eqhtStart;
                        break;
                    case eQuestionDependencyType.eqdtEnd:
                        typ = eQuestionHandlerType.eqhtEnd;
                        break;
                }
                // Only the HandlerInfo base type is needed here, so both plain and jump handler
                // entries are accepted.
                HandlerInfo info = (HandlerInfo)mQuestionTable[(int)typ][inQuestionIdx];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        /// <summary>
        /// Evaluates where to go after a question. outIdx is -1 and the result is ejqrNone unless a
        /// handler says otherwise. The general jump handler can override the question's own rule,
        /// as described below.
        /// </summary>
        public eJumpQuestionResult JumpQuestion(int inQuestionIdx, out int outIdx, out string outError)
        {
            eJumpQuestionResult rtrn = eJumpQuestionResult.ejqrNone;
            outIdx = -1;
            outError = string.Empty;
            bool bBreak = false;

            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuestionIdx;

            try
            {
                // The general jump key (ULConsts.kGeneralJumpIdx) is checked before the question's own jump rule. When that handler
                // returns anything other than ejqrNone, the result is used as is and the
                // per-question rule does not run.
                QuestionHandlerInfo generalJumpInfo = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtJumpingRule][ULConsts.kGeneralJumpIdx];
                if (generalJumpInfo != null)
                {
                    QuestionJumpEvalHandler h = (QuestionJumpEvalHandler)generalJumpInfo.mDelegate;
                    if (h != null)
                    {
                        int idx;
                        eJumpQuestionResult generalJumpResult = h(out idx);
                        if (generalJumpResult != eJumpQuestionResult.ejqrNone)
                        {
                            rtrn = generalJumpResult;
                            // The general handler's index is converted by subtracting one, with
                            // anything 0 or below becoming -1. For example, a returned 5 gives
                            // outIdx 4, and a returned 0 gives -1.
                            outIdx = (idx > 0 ? idx - 1 : -1);
                            bBreak = true;
                        }
                    }
                }

            }
            catch (Exception )
            {
            }

            // bBreak is set only after the general handler has returned a non-None result. If that
            // handler throws, the exception is discarded without touching outError, and the
            // question's own rule still runs.
            if (!bBreak)
            {
                try
                {
                    QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtJumpingRule][inQuestionIdx];
                    if (info != null)
                    {
                        QuestionJumpEvalHandler h = (QuestionJumpEvalHandler)info.mDelegate;
                        if (h != null)
                        {
                            // Unlike the general handler's value, the per-question rule writes
                            // outIdx directly with no adjustment.
                            rtrn = h(out outIdx);
                        }
                    }

                }
                catch (Exception e)
                {
                    // Exceptions from the jump rule are reported through outError. The
                    // result keeps whatever value it had when the exception was thrown.
                    outError = e.ToString();
                }
            }

            // Restored after both stages, so the caller's question index is back in place whether
            // or not a handler threw.
            mQuestionIdx = savedQuestionIdx;
            
            return rtrn;
        }

        /// <summary>
        /// Returns the jump destinations declared when the handler was added. It returns null when
        /// no jump handler is registered, or when the entry was not created by AddJumpHandler,
        /// because the cast below then throws and is caught.
        /// </summary>
        public IDestinationOptions GetJumpOptions(int inQuestionIdx)
        {
            IDestinationOptions opts = null;
            try
            {
                QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtJumpingRule][inQuestionIdx];
                if (info != null)
                {
                    // The downcast is what separates AddJumpHandler entries from plain
                    // jumping-rule entries.
                    opts = ((QuestionJumpHandlerInfo)info).GetJumpOptions();
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return opts;
        }

        /// <summary>
        /// Runs a question's validation rule and returns whether the answer is accepted. Without a
        /// handler, it returns true with outID -1, an empty message and evwHard.
        /// </summary>
        public bool ValidateQuestion(int inQuestionIdx, int[] inSeenSoft, out int outID, out string outMessage, out eValidationWarning outWarning)
        {
            outMessage = string.Empty;
            bool bRes = true;
            outID = -1;
            // Defaults to a hard warning, so a handler that does not report a level leaves
            // outWarning as evwHard.
            outWarning = eValidationWarning.evwHard;

            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuestionIdx;

            try
            {
                QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtValidationRule][inQuestionIdx];
                if (info != null)
                {
                    // Three delegate shapes are supported, tested by runtime type. The first
                    // reports only a message, the second adds an ID, and the third also receives
                    // the soft warnings already seen and reports the warning level. A delegate
                    // object has a single delegate type, so at most one branch runs.
                    if (info.mDelegate is QuestionValidateEvalHandler)
                    {
                        QuestionValidateEvalHandler h = (QuestionValidateEvalHandler)info.mDelegate;
                        if (h != null)
                        {
                            bRes = h(out outMessage);
                        }
                    }
                    if (info.mDelegate is QuestionValidateEvalHandler2)
                    {
                        QuestionValidateEvalHandler2 h = (QuestionValidateEvalHandler2)info.mDelegate;
                        if (h != null)
                        {
                            bRes = h(out outID, out outMessage);
                        }
                    }
                    if (info.mDelegate is QuestionValidateEvalHandler3)
                    {
                        QuestionValidateEvalHandler3 h = (QuestionValidateEvalHandler3)info.mDelegate;
                        if (h != null)
                        {
                            // inSeenSoft is passed unchanged to the handler, and only this third
                            // shape receives it.
                            bRes = h(inSeenSoft, out outID, out outMessage, out outWarning);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is discarded. bRes keeps whatever value it had, which is true if
                // the handler threw before returning.
                e.ToString();
            }

            mQuestionIdx = savedQuestionIdx;

            return bRes;
        }

        /// <summary>
        /// Evaluates a question's expression handler. The result is never null: a missing handler,
        /// a handler that returned null, or a failure all yield DVar.Create(). Only an exception
        /// sets outSuccessful to false and fills outError.
        /// </summary>
        public DVar CalcQuestionExpression(int inQuestionIdx, out bool outSuccessful, out string outError)
        {
            DVar rtrn = null;
            outSuccessful = true;
            outError = string.Empty;


            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuestionIdx;

            try
            {
                QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtExpression][inQuestionIdx];
                if (info != null)
                {
                    QuestionExpressionEvalHandler h = (QuestionExpressionEvalHandler)info.mDelegate;
                    if (h != null)
                    {
                        rtrn = h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
                outSuccessful = false;
            }


            mQuestionIdx = savedQuestionIdx;

            // The null check runs after the catch, so the caller gets a DVar even on failure and
            // must check outSuccessful to tell the cases apart.
            if (rtrn == null)
            {
                rtrn = DVar.Create();
            }
            return rtrn;
        }

        /// <summary>
        /// Runs the question's start action with mQuestionIdx set to inQuestionIdx. Any exception
        /// is returned as text in outError, and the previous index is restored.
        /// </summary>
        public void StartQuestion(int inQuestionIdx, out string outError)
        {
            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuestionIdx;
            outError = string.Empty;
            try
            {
                QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtStart][inQuestionIdx];
                if (info != null)
                {
                    ActionHandler h = (ActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }
            mQuestionIdx = savedQuestionIdx;
        }

        /// <summary>
        /// Mirror of StartQuestion that uses the eqhtEnd table.
        /// </summary>
        public void EndQuestion(int inQuestionIdx, out string outError)
        {
            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuestionIdx;
            outError = string.Empty;
            try
            {
                QuestionHandlerInfo info = (QuestionHandlerInfo)mQuestionTable[(int)eQuestionHandlerType.eqhtEnd][inQuestionIdx];
                if (info != null)
                {
                    ActionHandler h = (ActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }
            mQuestionIdx = savedQuestionIdx;
        }

        #endregion

        #region IFormMgr

        /// <summary>
        /// Runs a bucket calculation snippet. Returns -1 when no bucket handler exists for the ID
        /// or anything throws.
        /// </summary>
        public int CalcBucket(int inBucketID)
        {
            int rtrn = -1;
            try
            {
                // Buckets are looked up by the boxed int ID, unlike the string keys used for list
                // sources and custom actions.
                SnippetHandlerInfo info = (SnippetHandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estBucket][inBucketID];
                if (info != null)
                {
                    BucketCalcHandler h = (BucketCalcHandler)info.mDelegate;
                    if (h != null)
                    {
                        rtrn = h();
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return rtrn;
        }

        /// <summary>
        /// Copies every registered bucket key into an int array. The order follows Hashtable
        /// enumeration, which is unspecified. CopyTo throws if any bucket key is not an int, and
        /// nothing here catches that.
        /// </summary>
        public int[] GetBuckets()
        {
            int[] rtrn = new int[mCodeSnippetsTable[(int)eSnippetType.estBucket].Keys.Count];
            mCodeSnippetsTable[(int)eSnippetType.estBucket].Keys.CopyTo(rtrn, 0);
            return rtrn;
        }

        /// <summary>
        /// Returns an empty name by default. Only an override supplies bucket names.
        /// </summary>
        public virtual string GetBucketName(int inBukcetID)
        {
            return string.Empty;
        }

        public IDependencies GetBucketDependencies(int inBucketID)
        {
            IDependencies deps = null;
            try
            {
                HandlerInfo info = (HandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estBucket][inBucketID];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        /// <summary>
        /// Text replacement entries are looked up by the string ID as given.
        /// </summary>
        public IDependencies GetTextReplacementDependencies(string inTextReplacemnetID)
        {
            IDependencies deps = null;
            try
            {
                HandlerInfo info = (HandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estTextReplacement][inTextReplacemnetID];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        /// <summary>
        /// Calls the text replacement snippet with the iterator index and returns its string. It
        /// returns an empty string when no handler is registered or anything throws.
        /// </summary>
        public string GetTextReplacement(string inTextReplacemnetID, int inIteratorIdx)
        {
            string rtrn = string.Empty;
            try
            {
                SnippetHandlerInfo info = (SnippetHandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estTextReplacement][inTextReplacemnetID];
                if (info != null)
                {
                    TextReplacementHandler h = (TextReplacementHandler)info.mDelegate;
                    if (h != null)
                    {
                        rtrn = h(inIteratorIdx);
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return rtrn;
        }

        #endregion

        #region IListSourceMgr

        /// <summary>
        /// The numeric ID is converted to a string for the lookup, so list source handlers must
        /// have been registered with string keys.
        /// </summary>
        public IDependencies GetListSourceDependencies(int inListSourceID)
        {
            IDependencies deps = null;
            try
            {
                HandlerInfo info = (HandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estListSource][inListSourceID.ToString()];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        public IDependencies GetAttachmentSourceDependencies(int inListSourceID)
        {
            IDependencies deps = null;
            try
            {
                HandlerInfo info = (HandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estAttachmentSource][inListSourceID.ToString()];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        public IDependencies GetCustomActionDependencies(int inCustomActionID)
        {
            IDependencies deps = null;
            try
            {
                HandlerInfo info = (HandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estCustomAction][inCustomActionID.ToString()];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        /// <summary>
        /// Builds a list source by passing a new ListSourceImpl to the handler and collecting its
        /// items afterward. mQuestionIdx is set to inQuesIdx during the call and then restored.
        /// Returns null when no handler is registered or anything throws.
        /// </summary>
        public STGListItem[] GetListSource(int inListSourceID, int inQuesIdx)
        {
            STGListItem[] rtrn = null;
            int savedQuestionIdx = mQuestionIdx;
            mQuestionIdx = inQuesIdx;
            try
            {
                SnippetHandlerInfo info = (SnippetHandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estListSource][inListSourceID.ToString()];
                if (info != null)
                {
                    ListSourceHandler h = (ListSourceHandler)info.mDelegate;
                    if (h != null)
                    {
                        // A new ListSourceImpl is created for each call, so items never carry over
                        // from an earlier request.
                        ListSourceImpl impl = new ListSourceImpl();
                        h(impl);
                        rtrn = impl.GetListItems();
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            mQuestionIdx = savedQuestionIdx;
            return rtrn;
        }

        public STGAttachmentItem[] GetAttachmentSource(int inListSourceID, int inQuesIdx, AttachmentSourceParams ioParams)
        {
            return GetAttachmentSource(inListSourceID, inQuesIdx, ioParams, -1, -1);
        }

        /// <summary>
        /// Like GetListSource, but it also lets the caller set the iteration and chapter context
        /// for the handler. All three context fields are restored afterward.
        /// </summary>
        public STGAttachmentItem[] GetAttachmentSource(int inListSourceID, int inQuesIdx, AttachmentSourceParams ioParams, int inIterationID, int inChapterID)
        {
            STGAttachmentItem[] rtrn = null;
            int savedQuestionIdx = mQuestionIdx;
            int savedIterationID = mIterationID;
            int savedChapterID = mChapterID;
            mQuestionIdx = inQuesIdx;
            // A value of -1 means keep the current context. The two-argument overload passes -1
            // for both, so only the question index changes.
            mIterationID = (inIterationID != -1 ? inIterationID : mIterationID);
            mChapterID = (inChapterID != -1 ? inChapterID : mChapterID);
            try
            {
                SnippetHandlerInfo info = (SnippetHandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estAttachmentSource][inListSourceID.ToString()];
                if (info != null)
                {
                    AttachmentSourceHandler h = (AttachmentSourceHandler)info.mDelegate;
                    if (h != null)
                    {
                        // The attachment source is built with the survey interface, unlike
                        // ListSourceImpl, and the handler also receives ioParams.
                        AttachmentSourceImpl impl = new AttachmentSourceImpl(mSurvey);
                        h(impl, ioParams);
                        rtrn = impl.GetListItems();
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            mQuestionIdx = savedQuestionIdx;
            mIterationID = savedIterationID;
            mChapterID = savedChapterID;
            return rtrn;
        }

        /// <summary>
        /// Invokes the custom action handler with true and discards its return value. Failures are
        /// swallowed, and a missing handler does nothing.
        /// </summary>
        public void DoCustomAction(int inActionID)
        {
            try
            {
                SnippetHandlerInfo info = (SnippetHandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estCustomAction][inActionID.ToString()];
                if (info != null)
                {
                    CustomActionHandler h = (CustomActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h(true);
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Calls the same handler as DoCustomAction but passes false and returns its result.
        /// Returns false when no handler exists or anything throws.
        /// </summary>
        public bool CheckCustomAction(int inActionID)
        {
            bool rtrn = false;
            try
            {
                SnippetHandlerInfo info = (SnippetHandlerInfo)mCodeSnippetsTable[(int)eSnippetType.estCustomAction][inActionID.ToString()];
                if (info != null)
                {
                    CustomActionHandler h = (CustomActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        rtrn = h(false);
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return rtrn;
        }

        /// <summary>
        /// Lists every registered attachment source in Hashtable order, which is unspecified. Each
        /// key is turned back into an int through ToString and int.Parse. A non-numeric key throws
        /// FormatException out of this method, because there is no catch here.
        /// </summary>
        public AttachmentSourceHeader[] GetAttachmentSources()
        {
            List<AttachmentSourceHeader> lst = new List<AttachmentSourceHeader>();
            foreach (HandlerInfo info in mCodeSnippetsTable[(int)eSnippetType.estAttachmentSource].Values)
            {
                lst.Add(new AttachmentSourceHeader(int.Parse(info.mKey.ToString()), info.mName));
            }
            return lst.ToArray();
        }

        public ListSourceHeader[] GetListSources()
        {
            List<ListSourceHeader> lst = new List<ListSourceHeader>();
            foreach (HandlerInfo info in mCodeSnippetsTable[(int)eSnippetType.estListSource].Values)
            {
                lst.Add(new ListSourceHeader(int.Parse(info.mKey.ToString()), info.mName));
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Static helpers that only construct header objects from an ID and a name.
        /// </summary>
        public static AttachmentSourceHeader CreateAttachmentSourceHeader(int inID, string inName)
        {
            return new AttachmentSourceHeader(inID, inName);
        }

        public static ListSourceHeader CreateListSourceHeader(int inID, string inName)
        {
            return new ListSourceHeader(inID, inName);
        }

        public static CustomActionHeader CreateCustomActionHeader(int inID, string inName)
        {
            return new CustomActionHeader(inID, inName);
        }

        public CustomActionHeader[] GetCustomActions()
        {
            List<CustomActionHeader> lst = new List<CustomActionHeader>();
            foreach (HandlerInfo info in mCodeSnippetsTable[(int)eSnippetType.estCustomAction].Values)
            {
                lst.Add(new CustomActionHeader(int.Parse(info.mKey.ToString()), info.mName));
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Fills a new ListSourceImpl through FillFromLocation. A return value of -1 from that call
        /// yields null, and any other value returns the collected items. Exceptions also give null.
        /// </summary>
        public STGListItem[] GetLocationList()
        {
            STGListItem[] rtrn = null;
            try
            {
                ListSourceImpl impl = new ListSourceImpl();
                if (-1 != FillFromLocation(impl))
                {
                    rtrn = impl.GetListItems();
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return rtrn;
        }

        public STGListItem[] GetSubjectStoreList()
        {
            STGListItem[] rtrn = null;
            try
            {
                ListSourceImpl impl = new ListSourceImpl();
                if (-1 != FillFromSubjectStore(impl))
                {
                    rtrn = impl.GetListItems();
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return rtrn;
        }

        public STGListItem[] GetStoreList(int inExtRefNum)
        {
            STGListItem[] rtrn = null;
            try
            {
                ListSourceImpl impl = new ListSourceImpl();
                // The external reference number is turned into a string with a fixed prefix before
                // being passed as the store key.
                if (-1 != FillFromStore(impl, "@_@" + inExtRefNum.ToString()))
                {
                    rtrn = impl.GetListItems();
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return rtrn;
        }
        #endregion

        #region IChapterMgr

        /// <summary>
        /// Chapter counterpart of GetQuestionDependencies. An unmatched type leaves echtLast, which
        /// indexes past mChapterTable and results in null through the catch.
        /// </summary>
        public IDependencies GetChapterDependencies(int inChapterID, eChapterDependencyType inType)
        {
            IDependencies deps = null;

            try
            {
                eChapterHandlerType typ = eChapterHandlerType.echtLast;
                switch (inType)
                {
                    case eChapterDependencyType.ecdtEntrance:
                        typ = eChapterHandlerType.echtEntranceRule;
                        break;
                    case eChapterDependencyType.ecdtLoop:
                        typ = eChapterHandlerType.echtLoopCondition;
                        break;
                    case eChapterDependencyType.ecdtStart:
                        typ = eChapterHandlerType.echtStart;
                        break;
                    case eChapterDependencyType.ecdtEnd:
                        typ = eChapterHandlerType.echtEnd;
                        break;
                }
                HandlerInfo info = (HandlerInfo)mChapterTable[(int)typ][inChapterID];
                if (info != null)
                {
                    return info.GetDependencies();
                }
            }
            catch
            {
            }
            return deps;
        }

        /// <summary>
        /// Runs the chapter entrance rule, mapping true to eecrEnter and false to eecrSkip. It
        /// returns eecrNotImpl when no handler is registered or on an exception, which is reported
        /// in outError.
        /// </summary>
        public eEnterChapterResult EnterChapter(int inChapterID , out string outError)
        {
            eEnterChapterResult rtrn = eEnterChapterResult.eecrNotImpl;
            outError = string.Empty;

            mChapterID = inChapterID;
            
            try
            {
                ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtEntranceRule][inChapterID];
                if (info != null)
                {
                    ChapterEnterEvalHandler h = (ChapterEnterEvalHandler)info.mDelegate;
                    if (h != null)
                    {
                        if (h())
                        {
                            rtrn = eEnterChapterResult.eecrEnter;
                        }
                        else
                        {
                            rtrn = eEnterChapterResult.eecrSkip;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }

            // mChapterID is reset to -1 rather than restored to its previous value, unlike the
            // save-and-restore pattern of the question methods.
            mChapterID = -1;
            
            return rtrn;
        }

        /// <summary>
        /// Sets both chapter and iteration context, runs the chapter start action, then resets both
        /// fields to -1. Exception text goes to outError.
        /// </summary>
        public void StartChapter(int inChapterID, int inIterationID, out string outError)
        {
            mChapterID = inChapterID;
            mIterationID = inIterationID;

            outError = string.Empty;
            try
            {
                ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtStart][inChapterID];
                if (info != null)
                {
                    ActionHandler h = (ActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }
            mChapterID = -1;
            mIterationID = -1;
        }

        public void EndChapter(int inChapterID, int inIterationID, out string outError)
        {
            mChapterID = inChapterID;
            mIterationID = inIterationID;

            outError = string.Empty;
            try
            {
                ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtEnd][inChapterID];
                if (info != null)
                {
                    ActionHandler h = (ActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }
            mChapterID = -1;
            mIterationID = -1;
        }

        /// <summary>
        /// Same pattern as StartChapter, but it reads the echtStartIteration table.
        /// IterationEndScript below uses echtEndIteration.
        /// </summary>
        public void IterationStartScript(int inChapterID, int inIterationID, out string outError)
        {
            mIterationID = inIterationID;
            mChapterID = inChapterID;

            outError = string.Empty;
            try
            {
                ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtStartIteration][inChapterID];
                if (info != null)
                {
                    ActionHandler h = (ActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }
            mChapterID = -1;
            mIterationID = -1;
        }

        public void IterationEndScript(int inChapterID, int inIterationID, out string outError)
        {
            mIterationID = inIterationID;
            mChapterID = inChapterID;

            outError = string.Empty;
            try
            {
                ChapterHandlerInfo info = (ChapterHandlerInfo)mChapterTable[(int)eChapterHandlerType.echtEndIteration][inChapterID];
                if (info != null)
                {
                    ActionHandler h = (ActionHandler)info.mDelegate;
                    if (h != null)
                    {
                        h();
                    }
                }
            }
            catch (Exception e)
            {
                outError = e.ToString();
            }
            mChapterID = -1;
            mIterationID = -1;
        }

        #endregion


        /// <summary>
        /// Has an empty body, so calling it has no effect here.
        /// </summary>
        public void StopS()
        {
        }

        /// <summary>
        /// Always returns -1, and CallAdHocHandler below always returns null.
        /// </summary>
        public int CreateAdHocHandler(string inScript)
        {
            return -1;
        }

        public object CallAdHocHandler(int inHanderID)
        {
            return null;
        }

    }
}
