/*
 * Holds a handler's jump destinations through IDestinationOptions: question indices, chapter IDs
 * and other eJumpQuestionResult options, built by QuestionJumpHandlerInfo.GetJumpOptions.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public class DestinationOptionsImpl : IDestinationOptions
    {
        int[] mQuestions;
        int[] mChapters;
        eJumpQuestionResult[] mOthers;

        /// <summary>
        /// Arguments are stored by reference with no null checks, so a null array passed here comes
        /// back as null from its property.
        /// </summary>
        public DestinationOptionsImpl(int[] inQuestions, int[] inChapters, eJumpQuestionResult[] inOthers)
        {
            mQuestions = inQuestions;
            mChapters = inChapters;
            mOthers = inOthers;
        }

        public int[] QuestionIndices
        {
            get
            {
                return mQuestions;
            }
        }

        public int[] ChapterIDs
        {
            get
            {
                return mChapters;
            }
        }

        public eJumpQuestionResult[] OtherOptions
        {
            get
            {
                return mOthers;
            }
        }
    }
}
