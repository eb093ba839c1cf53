/*
 * Builds and carries one navigation request. Each factory first gets the field defaults below,
 * then its object initializer sets the direction and the target: a page index, a question or a
 * chapter. All other state is plain read/write properties with no logic or validation, so any
 * holder of the instance can change Cancel, the messages, the quota text or the button flags.
 * IterJump is the only value that cannot change after construction.
 */
using System;
using SurveyToGo.Logic;

namespace SurveyToGo.ExecuteEngines
{
    /// <summary>
    /// Carries one navigation request and the handlers' answer to it; instances come only from the
    /// static factories, because the constructor is private.
    /// </summary>
    public class IdxChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Only the bool overload of CreateEmptyArgs sets this; every other factory leaves it
        /// false.
        /// </summary>
        public bool IsUserAction { get; set; }
        /// <summary>
        /// The field initializers run before each factory's object initializer, so every instance
        /// starts from the same defaults.
        /// </summary>
        private IdxChangeEventArgs() { }

        private bool mDoNotShowAnyMessage;
        private bool mNonDefaultMessage;
        /// <summary>
        /// Unlike the other strings, Message starts as null rather than empty.
        /// </summary>
        private string mMessage;
        /// <summary>
        /// Both quota strings start empty, so QuotaFullDetails on untouched args gives "Details[],
        /// Name[]".
        /// </summary>
        private string mQuotaName = string.Empty;
        private string mQuotaDetails = string.Empty;

        protected bool mFwd = true;
        /// <summary>
        /// CreateEmptyArgs, CreateQuestionEventArgs and CreateChapterEventArgs keep this default of
        /// 1; the other factories overwrite it.
        /// </summary>
        protected int mNewIndex = 1;
        protected eNavDir mNavDir = eNavDir.Next;
        /// <summary>
        /// No factory sets DisplayIdx, so it stays -1 unless a caller assigns it.
        /// </summary>
        protected int mDisplayIdx = -1;
        protected bool mRefresh = true;
        protected string mReason = string.Empty;
        protected string mReasonForLog = string.Empty;
        protected string mLogDescription = string.Empty;
        /// <summary>
        /// Cancel, CanFwd and CanRwd all start false, and no factory sets them.
        /// </summary>
        protected bool mCancel; 
        protected bool mCanFwd;
        protected bool mCanRwd;
        /// <summary>
        /// Only the jump factories fill these references. Every other instance carries null here.
        /// </summary>
        protected Chapter mChapterToJumpTo;
        protected Question mQuestion;
        protected bool mCantExitPage;
        protected bool mForceAutoAdvance;
        protected bool mIterJump;
        /// <summary>
        /// Null means no free-jump choice has been made, which differs from an explicit false.
        /// </summary>
        protected bool? mFreeJump = null;
        /// <summary>
        /// Starts false, and no factory sets it.
        /// </summary>
        protected bool mQuotaFullCancelOrFilter;
        protected bool mIterJumpInitial = false;

        private bool mIsAutoAdvance;
        private bool mHideForwardAndFinish;
        private bool mHideBack;
        /// <summary>
        /// Starts false and is not set by any factory.
        /// </summary>
        public bool ForceAutoAdvance
        {
            get { return mForceAutoAdvance; }
            set { mForceAutoAdvance = value; }
        }


        /// <summary>
        /// Defaults give a forward Next move to index 1, with refresh on and no display index (-1).
        /// </summary>
        public static IdxChangeEventArgs CreateEmptyArgs()
        {
            return new IdxChangeEventArgs();
        }

        public static IdxChangeEventArgs CreateEmptyArgs(bool inIsUserAction)
        {
            // This is the only factory that can produce IsUserAction true.
            return new IdxChangeEventArgs() { IsUserAction = inIsUserAction };
        }

        public static IdxChangeEventArgs CreateQuestionEventArgs(Question inQuestion)
        {
            // NewIndex keeps its default of 1 here, so the target is carried only by
            // QuestionToJumpTo.
            return new IdxChangeEventArgs()
            {
                NavDir = eNavDir.JumpToQuesIdx,
                QuestionToJumpTo = inQuestion
            };
        }

        /// <summary>
        /// Page 4 gives a request for page 5.
        /// </summary>
        public static IdxChangeEventArgs CreateNextEventArgs(int inCurrPage)
        {
            // No upper bound is checked either. In an unchecked context, int.MaxValue + 1 wraps to
            // int.MinValue.
            return new IdxChangeEventArgs()
                       {
                           NavDir = eNavDir.Next,
                           NewIndex = inCurrPage + 1
                       };
        }

        /// <summary>
        /// Page 4 gives a request for page 3; no lower bound is checked here.
        /// </summary>
        public static IdxChangeEventArgs CreatePrevEventArgs(int inCurrPage)
        {
            // Page 0 gives NewIndex -1, the same value CreateStartOfSurveyEventArg uses.
            return new IdxChangeEventArgs()
                       {
                           NavDir = eNavDir.Back,
                           NewIndex = inCurrPage - 1
                       };
        }

        public static IdxChangeEventArgs CreateChapterEventArgs(Chapter inChapter)
        {
            // Delegates to the two-argument overload with iteration jumping off, so both iteration
            // flags are false.
            return CreateChapterEventArgs(inChapter, false);
        }
        /// <summary>
        /// Both iteration flags start equal; IterJump stays read-only, while IterJumpInitial can be
        /// changed later.
        /// </summary>
        public static IdxChangeEventArgs CreateChapterEventArgs(Chapter inChapter, bool inIterJump)
        {
            // The initializer can assign the private fields because it runs inside the class. No
            // public setter exists for mIterJump.
            return new IdxChangeEventArgs()
                       {
                           NavDir = eNavDir.JumpToChapter,
                           ChapterToJumpTo = inChapter,
                           mIterJump = inIterJump,
                           mIterJumpInitial = inIterJump
                       };
        }

        /// <summary>
        /// Uses NavDir Next even though it targets an explicit page index.
        /// </summary>
        public static IdxChangeEventArgs CreatePageIdxEventArgs(int inPageIdx, string inLogDescription)
        {
            // The log description is set only by this factory; every other instance keeps an empty
            // one.
            return new IdxChangeEventArgs()
                       {
                           NavDir = eNavDir.Next,
                           NewIndex = inPageIdx,
                           LogDescription = inLogDescription
                       };
        }

        /// <summary>
        /// NewIndex -1 marks the position before the first page.
        /// </summary>
        public static IdxChangeEventArgs CreateStartOfSurveyEventArg()
        {
            // Fwd is already true by default, so only NavDir and NewIndex differ from
            // CreateEmptyArgs.
            return new IdxChangeEventArgs() { NavDir = eNavDir.Next, NewIndex = -1, Fwd = true};
        }

        #region Properties

        /// <summary>
        /// Set by code that receives the args; no factory sets it.
        /// </summary>
        public bool Cancel
        {
            get { return mCancel; }
            set { mCancel = value; }
        }

        public Question QuestionToJumpTo
        {
            get { return mQuestion; }
            set { mQuestion = value; }
        }

        public Chapter ChapterToJumpTo
        {
            get { return mChapterToJumpTo; }
            set { mChapterToJumpTo = value; }
        }

        public bool DoNotShowAnyMessage
        {
            get { return mDoNotShowAnyMessage; }
            set { mDoNotShowAnyMessage = value; }
        }

        public bool NonDefaultMessage
        {
            get { return mNonDefaultMessage; }
            set { mNonDefaultMessage = value; }
        }

        public string Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }

        public string QuotaName
        {
            get { return mQuotaName; }
            set { mQuotaName = value; }
        }

        /// <summary>
        /// The name is argument 0 but is printed second, after the details.
        /// </summary>
        public string QuotaFullDetails
        {
            // With name "A" and details "B" this returns "Details[B], Name[A]".
            get { return string.Format("Details[{1}], Name[{0}]", mQuotaName, mQuotaDetails); }
        }

        public bool QuotaFullCancelOrFilter
        {
            get { return mQuotaFullCancelOrFilter; }
            set { mQuotaFullCancelOrFilter = value; }
        }

        public string QuotaDetails
        {
            get { return mQuotaDetails; }
            set { mQuotaDetails = value; }
        }

        public bool IsAutoAdvance
        {
            get { return mIsAutoAdvance; }
            set { mIsAutoAdvance = value; }
        }

        public string Reason
        {
            get { return mReason; }
            set { mReason = value; }
        }

        public string ReasonForLog
        {
            get { return mReasonForLog; }
            set { mReasonForLog = value; }
        }

        public bool Fwd
        {
            get { return mFwd; }
            set { mFwd = value; }
        }

        public bool CanFwd
        {
            get { return mCanFwd; }
            set { mCanFwd = value; }
        }

        public bool CanRwd
        {
            get { return mCanRwd; }
            set { mCanRwd = value; }
        }

        public bool HideForwardAndFinish
        {
            get { return mHideForwardAndFinish; }
            set { mHideForwardAndFinish = value; }
        }

        public bool HideBack
        {
            get { return mHideBack; }
            set { mHideBack = value; }
        }

        public int NewIndex
        {
            get { return mNewIndex; }
            set { mNewIndex = value; }
        }

        public int DisplayIdx
        {
            get { return mDisplayIdx; }
            set { mDisplayIdx = value; }
        }

        /// <summary>
        /// Unlike the other flags this is nullable, so callers must handle three states: null, true
        /// and false.
        /// </summary>
        public bool? FreeJump
        {
            get { return mFreeJump; }
            set { mFreeJump = value; }
        }

        public eNavDir NavDir
        {
            get { return mNavDir; }
            set { mNavDir = value; }
        }

        public bool Refresh
        {
            get { return mRefresh; }
            set { mRefresh = value; }
        }

        public bool CantExitPage
        {
            get { return mCantExitPage; }
            set { mCantExitPage = value; }
        }

        public string LogDescription
        {
            get { return mLogDescription; }
            set { mLogDescription = value; }
        }

        /// <summary>
        /// Set only by CreateChapterEventArgs.
        /// </summary>
        public bool IterJump
        {
            get { return mIterJump; }
        }

        public bool IterJumpInitial
        {
            get { return mIterJumpInitial; }
            set { mIterJumpInitial = value; }
        }

        /// <summary>
        /// An auto-property that starts false and is not set by any factory.
        /// </summary>
        public bool IterationChanged { get; set; }

        #endregion
    }
}
