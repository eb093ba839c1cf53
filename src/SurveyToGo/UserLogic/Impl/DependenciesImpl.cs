/*
 * Exposes a pair of int arrays, question indices and chapter IDs, through IDependencies;
 * HandlerInfo.GetDependencies creates one from its stored arrays.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public class DependenciesImpl : IDependencies
    {
        int[] mQuestions;
        int[] mChapters;

        /// <summary>
        /// The arrays are kept by reference, not copied.
        /// </summary>
        public DependenciesImpl(int[] inQuestions, int[] inChapters)
        {
            mQuestions = inQuestions;
            mChapters = inChapters;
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
    }
}
