/*
 * Represents one report group belonging to a survey, with six columns (SurveyID, ReportOrder,
 * Flags, Name, Description, Deleted) read and written by index. The group owns a Scores
 * collection, created on first access from the survey's scores or emptied by InitScores. Setting
 * ReportOrder pushes the new order into every score already in that collection.
 */
using System;
using System.Data;			//DataRow

namespace SurveyToGo.Logic
{
    public class ReportGroup : SurveyObject, IReportGroupRO
    {
        /// <summary>
        /// Parallel to sNames and the switch cases in GetColumnData and SetColumnData; all three
        /// must stay in the same order.
        /// </summary>
        private static Type[] sTypes = new Type[]
        {
            typeof(Guid),            typeof(Int32),         typeof(Int32),          typeof(String),        typeof(String),      typeof(Int32)       };
        private static string[] sNames = new string[]
        {
            "SurveyID",              "ReportOrder",         "Flags",                "Name",                "Description",       "Deleted"           };


        protected Survey mSurvey;
        private int mFlags;
        private int mDeleted;
        private Guid mSurveyID = Guid.Empty;
        private int mReportOrder = -1;
        private string mReportGroupName = "";
        private string mDescription = "";
        protected Scores mScores;

        public ISurveyRO SurveyRO
        {
            get
            {
                return Survey;
            }
        }

        public Survey Survey { get { return mSurvey; } }
        public int Deleted { get { return mDeleted; } set { mDeleted = value; } }

        public string Description { get { return mDescription; } set { mDescription = value; } }
        public string ReportGroupName { get { return mReportGroupName; } set { mReportGroupName = value; } }
        public int Flags { get { return mFlags; } set { mFlags = value; } }
        public int ReportOrder
        {
            get { return mReportOrder; }
            // Only a collection that already exists is updated; if Scores was never read, no score
            // is touched here.
            set
            {
                if (mScores != null)
                {
                    foreach (Score score in mScores)
                    {
                        score.ReportOrder = value;
                    }
                }
                mReportOrder = value;
            }
        }
        public Guid SurveyID { get { return mSurveyID; } set { mSurveyID = value; } }

        public Scores Scores
        {
            get
            {
                // Lazy creation depends on mSurvey, so a group built without a usable survey fails
                // on first access.
                if (mScores == null)
                {
                    mScores = new Scores(mSurvey.Scores, this);
                }
                return mScores;
            }
        }

        public IScoresRO ScoresRO
        {
            get
            {
                return this.Scores;
            }
        }

        // Constructors:
        public ReportGroup(Survey inSurvey)
        {
            // inSurvey must not be null, because its ID is read right away.
            mSurvey = inSurvey;
            mSurveyID = inSurvey.ID;
        }

        /// <summary>
        /// Replaces any existing collection with one that has a null source, discarding scores
        /// already loaded.
        /// </summary>
        public void InitScores()
        {
            mScores = new Scores(null, this);
        }

        internal override object GetColumnData(int inIdx)
        {
            object ret = null;

            switch (inIdx)
            {
                case 0:
                    ret = mSurveyID;
                    break;
                case 1:
                    ret = mReportOrder;
                    break;
                case 2:
                    ret = mFlags;
                    break;
                case 3:
                    ret = mReportGroupName;
                    break;
                case 4:
                    ret = mDescription;
                    break;
                case 5:
                    ret = mDeleted;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Values of the wrong type are skipped and the field keeps its value. Only an index
        /// outside 0 to 5 returns false.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool ret = true;

            switch (inIdx)
            {
                case 0:
                    if (inData is Guid)
                    {
                        mSurveyID = (Guid)inData;
                    }
                    break;
                case 1:
                    if (inData is int)
                    {
                        mReportOrder = (int)inData;
                    }
                    break;
                case 2:
                    if (inData is int)
                    {
                        mFlags = (int)inData;
                    }
                    break;
                case 3:
                    if (inData is string)
                    {
                        mReportGroupName = (string)inData;
                    }
                    break;
                case 4:
                    if (inData is string)
                    {
                        mDescription = (string)inData;
                    }
                    break;
                case 5:
                    if (inData is int)
                    {
                        mDeleted = (int)inData;
                    }
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Column count comes from sTypes, so sNames must be at least as long.
        /// </summary>
        internal override int GetNumOfCols()
        {
            return sTypes.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }
    }
}
