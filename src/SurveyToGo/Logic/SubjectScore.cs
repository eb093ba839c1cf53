/*
 * Holds one score result for a subject, optionally tied to a question, chapter or score ID. It is
 * an eight-column row mapped by index in GetColumnData and SetColumnData, with matching sTypes and
 * sNames. ClearObject restores the field defaults, Clone copies through CopyFields, and the XML
 * names are Score and Scores. Deleted is a bool in memory but travels as an int column.
 */
using System;
using System.Data.SqlClient;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// represents a score for a subject
    /// </summary>
    public class SubjectScore : SurveyObject
    {
        #region member variables

        /// <summary>
        /// The ID fields use -1 as their unset value; ClearObject resets every field to the same
        /// values set here, so both places must change together.
        /// </summary>
        private int mSubjectID = -1;
        private string mScoreName = String.Empty;
        private decimal mScore = 00.00M;
        private int mQuestionID = -1;
        private int mChapterID = -1;
        private int mScoreID = -1;
        private bool mIsValid = false;
        private bool mDeleted = false;

        #endregion

        #region member properties

        public int SubjectID
        {
            get { return mSubjectID; }
            set { mSubjectID = value; }
        }

        public string ScoreName
        {
            get { return mScoreName; }
            set { mScoreName = value; }
        }

        public decimal Score
        {
            get { return mScore; }
            set { mScore = value; }
        }

        public int QuestionID
        {
            get { return mQuestionID; }
            set { mQuestionID = value; }
        }

        public int ChapterID
        {
            get { return mChapterID; }
            set { mChapterID = value; }
        }

        public int ScoreID
        {
            get { return mScoreID; }
            set { mScoreID = value; }
        }

        public bool IsValid
        {
            get { return mIsValid; }
            set { mIsValid = value; }
        }

        public bool Deleted
        {
            get { return mDeleted; }
            set { mDeleted = value; }
        }
        #endregion

        public SubjectScore()
        {
        }

        public override void ClearObject()
        {
            mSubjectID = -1;
            mScoreName = String.Empty;
            mScore = 00.00M;
            mIsValid = false;
            mQuestionID = -1;
            mChapterID = -1;
            mScoreID = -1;
            mDeleted = false;

        }

        public SubjectScore Clone()
        {
            SubjectScore newScore= new SubjectScore();
            CopyFields(newScore);
            return newScore;
        }

        internal override string GetXMLObjectName()
        {
            return "Score";
        }

        internal override string GetXMLObjectCollectionName()
        {
            return "Scores";
        }

        /* required overrides from SurveyObject */
        internal override object GetColumnData(int inIdx)
        {
            object data = null;
            switch (inIdx)
            {
                case 0:
                    data = mSubjectID;
                    break;
                case 1:
                    data = mScoreName;
                    break;
                case 2:
                    data = mScore; 
                    break;
                case 3:
                    data = mIsValid; 
                    break;
                case 4:
                    data = mQuestionID; 
                    break;
                case 5:
                    data = mChapterID; 
                    break;
                case 6:
                    // Deleted is written as 1 or 0 to match the int type listed for this column in
                    // sTypes.
                    data = mDeleted==true?1:0; 
                    break;
                case 7:
                    data = mScoreID; 
                    break;
            default:
                    break;
            }
            return data;
        }

        internal override bool SetColumnData(int inIdx, object inData)
        {
            // Each value is cast directly, so a DBNull or a value of another type throws
            // InvalidCastException. If no exception is thrown, the method returns true for any
            // index, including an unknown one.
            bool ret = true;
            switch (inIdx)
            {
                case 0:
                    mSubjectID = (int)inData;
                    break;
                case 1:
                    mScoreName = (string)inData;
                    break;
                case 2:
                    mScore = (decimal)inData;
                    break;
                case 3:
                    mIsValid = (bool)inData;
                    break;
                case 4:
                    mQuestionID = (int)inData;
                    break;
                case 5:
                    mChapterID = (int)inData;
                    break;
                case 6:
                    // Only exactly 1 reads as deleted; 0, 2 or -1 all give false.
                    mDeleted = (int)inData==1;
                    break;
                case 7:
                    mScoreID = (int)inData;
                    break;
                default:
                    break;
            }
            return ret;
        }
        internal override int GetNumOfCols()
        {
            // The count comes from sNames, which must keep the same length and order as sTypes and
            // the switch cases.
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        /// <summary>
        /// Index 6 is int even though the Deleted property is bool; the conversion happens in
        /// GetColumnData and SetColumnData.
        /// </summary>
        private static Type[] sTypes = new Type[] {typeof(int),     //SubjectID
                                                  typeof(string),   //ScoreName
                                                   typeof(decimal),  //Score
                                                   typeof(bool),     //IsValid
                                                   typeof(int),      //QuestionID
                                                   typeof(int),      //ChapterID
                                                   typeof(int),      //Deleted
                                                   typeof(int)       //ScoreID
                                                 };

        private static string[] sNames = new string[] {"SubjectID",
                                                       "ScoreName",      
                                                       "Score",    
                                                       "IsValid",
                                                       "QuestionID",
                                                       "ChapterID",
                                                       "Deleted",
                                                       "ScoreID",
                                                      };
    }

}
