using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Options that modify what a user can select when choosing values from lists or managin assignments.
    /// See GetUserSelection for an example.
    /// </summary>
    public class UserSelectionOptions
    {
        /// <summary>
        /// Tag is fixed at construction. Title stays null until it is set, while Context starts as
        /// "".
        /// </summary>
        private String mTag;
        private String mTitle;

        public UserSelectionOptions(String inTag)
        {
            mTag = inTag;
        }

        /// <summary>
        /// The tag set through the constructor.
        /// </summary>
        public String Tag
        {
            get { return mTag; }
        }

        /// <summary>
        /// A hint used to decide which queryables (lists, assignments) are shown to the user.
        /// </summary>
        private String mContext = string.Empty;
        public String Context
        {
            get { return mContext; }
            set { mContext = value; }
        }

        /// <summary>
        /// A UI-friendly title with which to label the selection.
        /// </summary>
        public String Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }
    }
}
