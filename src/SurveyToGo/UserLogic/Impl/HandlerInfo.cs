/*
 * Describes registered handlers: each HandlerInfo pairs a key object and a delegate with the
 * question and chapter indices it depends on, and subclasses add a skip behavior for question
 * handlers and destination lists for jump handlers. Null dependency arrays fall back to an empty
 * array, so GetDependencies never hands out null for them; the jump option arrays get no such
 * fallback. GetDependencies and GetJumpOptions wrap the stored arrays in new interface objects on
 * each call.
 */
using System;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    internal class HandlerInfo
    {
        /// <summary>
        /// These defaults are set before the constructor body runs, so a null argument leaves the
        /// shared empty array in place.
        /// </summary>
        public int[] mQuestionDependencies = sEmptyArray;
        public int[] mChapterDependencies = sEmptyArray;
        public string mName;
        /// <summary>
        /// Typed as MulticastDelegate, so a delegate of any signature fits.
        /// </summary>
        public MulticastDelegate mDelegate;
        public object mKey;

        static int[] sEmptyArray = new int[0];

        /// <summary>
        /// The four-argument form leaves the name as the empty string.
        /// </summary>
        public HandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies) : this(inKey, inDelegate, inQuestionDependencies, inChapterDependencies, string.Empty)
        {
        }

        public HandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies, string inName)
        {
            mDelegate = inDelegate;
            mName = inName;
            mKey = inKey;

            if (inQuestionDependencies != null)
                mQuestionDependencies = inQuestionDependencies;

            if (inChapterDependencies != null)
                mChapterDependencies = inChapterDependencies;
        }

        /// <summary>
        /// Each call returns a new wrapper over the same arrays; nothing is copied.
        /// </summary>
        public IDependencies GetDependencies()
        {
            return new DependenciesImpl(mQuestionDependencies, mChapterDependencies);
        }
    }

    internal class QuestionHandlerInfo : HandlerInfo
    {
        public eULSkipBehavior mBehavior;

        public QuestionHandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies, eULSkipBehavior inBehavior)
            : base(inKey, inDelegate, inQuestionDependencies, inChapterDependencies)
        {
            mBehavior = inBehavior;
        }
    }

    internal class QuestionJumpHandlerInfo : QuestionHandlerInfo
    {
        int[] mQuestionJumpOptions;
        int[] mChapterJumpOptions;
        eJumpQuestionResult[] mOtherJumpOptions;

        /// <summary>
        /// The three jump arrays are stored as given, null included.
        /// </summary>
        public QuestionJumpHandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies, eULSkipBehavior inBehavior, int[] inQuestionJumpOptions, int[] inChapterJumpOptions, eJumpQuestionResult[] inOtherJumpOptions)
            : base(inKey, inDelegate, inQuestionDependencies, inChapterDependencies, inBehavior)
        {
            mQuestionJumpOptions = inQuestionJumpOptions;
            mChapterJumpOptions = inChapterJumpOptions;
            mOtherJumpOptions = inOtherJumpOptions;
        }

        public IDestinationOptions GetJumpOptions()
        {
            return new DestinationOptionsImpl(mQuestionJumpOptions, mChapterJumpOptions, mOtherJumpOptions);
        }
    }

    internal class ChapterHandlerInfo : HandlerInfo
    {
        public ChapterHandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies) : base(inKey, inDelegate, inQuestionDependencies, inChapterDependencies)
        {
        }
    }

    /// <summary>
    /// Snippet handlers may carry a name; without one, HandlerInfo sets it to the empty string.
    /// </summary>
    internal class SnippetHandlerInfo : HandlerInfo
    {
        public SnippetHandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies, string inName) : base(inKey, inDelegate, inQuestionDependencies, inChapterDependencies, inName)
        {
        }

        public SnippetHandlerInfo(object inKey, MulticastDelegate inDelegate, int[] inQuestionDependencies, int[] inChapterDependencies) : base(inKey, inDelegate, inQuestionDependencies, inChapterDependencies)
        {
        }
    }
}
