using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// One selectable answer from a list source, made of a stored value, its display text and its
    /// other-specify flags.
    /// </summary>
    [HideMe]
    public class ListSourceAnswer
    {
        private bool mIsOtherSpecify = false;
        private bool mIsOtherSpecifyKey = false;
        private string mValue;
        private string mDisplay;

        /// <summary>
        /// All fields are set only here, and the getters are read-only, so an instance cannot
        /// change after construction.
        /// </summary>
        public ListSourceAnswer(string inValue, string inDisplay, bool inIsOtherSpecify, bool inIsOtherSpecifyKey)
        {
            mValue = inValue;
            mDisplay = inDisplay;
            mIsOtherSpecify = inIsOtherSpecify;
            mIsOtherSpecifyKey = inIsOtherSpecifyKey;
        }

        #region Public Properties

        /// <summary>
        ///Specifies whether the answer is an "other specify" answer, and the RL shall ignore the value of the answer
        ///and copy over the current answer text instead (the text that the user has entered)
        /// </summary>
        public bool IsOtherSpecify
        {
            get { return mIsOtherSpecify; }
        }


        public bool IsOtherSpecifyKey
        {
            get { return mIsOtherSpecifyKey; }
        }

        /// <summary>
        /// The value that the attribute represents. When this answer is chosen, the value is set
        /// as the answer to the corresponding question.
        /// </summary>
        public string Value
        {
            get { return mValue; }
        }

        /// <summary>
        /// The display string that the user sees for this answer.
        /// </summary>
        public string Display
        {
            get { return mDisplay; }
        }
        #endregion
    }
}
