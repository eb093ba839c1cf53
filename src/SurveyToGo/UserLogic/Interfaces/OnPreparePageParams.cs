using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Questions on the page being prepared, passed to script logic so it can change their
    /// visibility.
    /// </summary>
    public class OnPreparePageParams
    {
        public class PageQuestion
        {
            public PageQuestion()
            {
                // Questions are visible by default. Script logic must set this to false to hide
                // one.
                Visible = true;
            }

            /// <summary>
            /// The 1 based index of the question.
            /// </summary>
            public virtual int Index { get; private set; }

            /// <summary>
            /// Whether or not the user entered the question.
            /// </summary>
            public virtual bool Entered { get; private set; }

            /// <summary>
            /// The 1 based iteration index of the question. Negative values means no iteration
            /// (or that the engine couldn't determine which iteration it is!).
            /// </summary>
            public virtual int IterationIndex { get; private set; }


            /// <summary>
            /// Allows user logic to mark the questions on a page as visible or not.
            /// Useful for pages that have the CanHide prop set to true.
            /// The default is true.
            /// A question will be rendered as non visible if query both of these conditions:
            /// 1. Visible = false, 2. Entered = false
            /// A visible question will display normally.
            /// </summary>
            public bool Visible { get; set; }
        }

        /// <summary>
        /// Returns all available information about the questions that are currently on this page.
        /// </summary>
        public PageQuestion[] Questions { get; private set; }

        public OnPreparePageParams(PageQuestion[] inQuestions)
        {
            Questions = inQuestions;
        }

        /// <summary>
        /// True if a question was rendered
        /// </summary>
        public bool IsQuestionInPage(int inQuestionIndex)
        {
            return GetQuestion(inQuestionIndex) != null;
        }

        /// <summary>
        /// Gets information about a question if it is rendered. Null otherwise
        /// </summary>
        public PageQuestion GetQuestion(int inQuestionIndex)
        {
            // Passing -1 matches the first question with this index in any iteration.
            return GetQuestionIter(inQuestionIndex, -1);
        }

        /// <summary>
        /// Gets information about a question if it is rendered. Null otherwise
        /// </summary>
        public PageQuestion GetQuestionIter(int inQuestionIndex, int inIterIndex)
        {
            // Linear scan in array order, where the first match wins. Questions must not be null,
            // or this throws.
            foreach (PageQuestion x in Questions)
            {
                if (x.Index == inQuestionIndex)
                {
                    if (inIterIndex == -1 || inIterIndex == x.IterationIndex)
                        return x;
                }
            }

            return null;
        }
    }
}
