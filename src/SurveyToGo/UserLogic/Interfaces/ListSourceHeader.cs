using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Identifies a list source by its ID and name. Only code in the same assembly can create one.
    /// </summary>
    [HideMe]
    public class ListSourceHeader
    {
        private int mID;
        private string mName;

        internal ListSourceHeader(int inID, string inName)
        {
            mID = inID;
            mName = inName;
        }

        /// <summary>
        /// ID of the list source.
        /// WARNING: THIS IS NOT THE SAME AS THE ITERATION!!! 
        /// LIST SOURCES HAVE ID-s THAT ARE NOT NECESSARY 0 BASED!!
        /// WE ARE RECYCLING THE RECORDS FROM THE LIST SOURCES TABLE, TO ATTACH ATTRIBUTES TO THEM.
        /// ATTRIBUTES SOMETIMES HAVE AN ITERATION NUMBER, WHICH IS THEIR 0-BASED IF USER LOGIC CANT
        /// FIND AN ATTRIBUTES IT WILL ATTEMPT TO FIND THEM VIA THIS ID ALSO SO BE CAREFUL!
        /// </summary>
        public int ID
        {
            get { return mID; }
        }

        /// <summary>
        /// The name of the list source
        /// </summary>
        public string Name
        {
            get { return mName; }
        }

    }
}
