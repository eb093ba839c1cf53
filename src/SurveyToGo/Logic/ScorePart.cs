/*
 * Defines one weighted link from a score to a child, which is either a question or another score
 * depending on ScorePartType, along with the collection that holds one score's links. Persistence
 * goes through the SurveyObject column accessors, where indexes 0 to 7 in GetColumnData,
 * SetColumnData, sNames and sTypes must stay aligned. The in-memory flags mNotActive and mTempPart
 * are not columns. The scoring code uses them to skip parts and to mark the parts it created.
 */
using System;
using System.Collections.Generic;
using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
    public class ScorePart: SurveyObject
    {
        /// <summary>
        /// The owning score, given at construction.
        /// </summary>
        internal Score      mScore;
        protected Guid      mSurveyID = Guid.Empty;

        protected int       mScoreID;
        protected int       mChildID;
        protected int       mType;
        protected int       mWeight;
        protected int       mFlags;
        protected int       mDeleted;
        protected int       mSubScoreID;

        /// <summary>
        /// Set when a part's question has been moved into a category score. Parts with this flag
        /// are skipped when scores are computed.
        /// </summary>
        [CodeGen]
        internal bool       mNotActive      = false;

        /// <summary>
        /// Set on every part that the score-building code creates.
        /// </summary>
        [CodeGen]
        internal bool       mTempPart = false;
        [CodeGen]
        public bool IsCreatedScorePart { get { return mTempPart; } }

        public ScorePart(Score inSscore)
        {
            mScore       = inSscore;
        }

        [CodeGenSurveyID]
        public Guid SurveyID
        {
            get { return mSurveyID; }
            set { mSurveyID = value;}
        }

        public int ScoreID
        {
            get { return mScoreID; }
            set { mScoreID = value;}
        }

        public int ChildID
        {
            get { return mChildID; }
            set { mChildID = value;}
        }

        /// <summary>
        /// Stored as a byte, matching sTypes and the cast that SetColumnData uses for this column.
        /// </summary>
        public eScorePartType ScorePartType
        {
            get { return (eScorePartType)mType; }
            set { mType = (byte)value;}
        }

        public int Weight
        {
            get { return mWeight; }
            set { mWeight = value;}
        }

        public int Flags
        {
            get { return mFlags; }
            set { mFlags = value;}
        }

        public int Deleted
        {
            get { return mDeleted; }
            set { mDeleted = value;}
        }

        public int SubScoreID
        {
            get { return mSubScoreID; }
            set { mSubScoreID = value;}
        }

        internal override object GetColumnData(int inIdx)
        {
            object retVal = null;
            switch (inIdx)
            {
                case 0:  retVal =  mSurveyID; break;
                case 1:  retVal =  mScoreID; break;
                case 2:  retVal =  mChildID; break;
                case 3:  retVal =  mType; break;
                case 4:  retVal =  mWeight; break;
                case 5:  retVal =  mFlags; break;
                case 6:  retVal =  mDeleted; break;
                case 7:  retVal =  mSubScoreID; break;

            }
            return retVal;
        }

        internal override bool SetColumnData(int inIdx, Object inData)
        {
            bool retVal = true;
            switch (inIdx)
            {
                case 0:  mSurveyID = (Guid) inData; break;
                case 1:  mScoreID = (int) inData; break;
                case 2:  mChildID = (int) inData; break;
                // The incoming value must be a boxed byte, because unboxing any other integer type
                // throws.
                case 3:  mType = (byte) inData; break;
                case 4:  mWeight = (int) inData; break;
                case 5:  mFlags = (int) inData; break;
                case 6:  mDeleted = (int) inData; break;
                case 7:  mSubScoreID = (int) inData; break;
                // An unknown index is rejected by returning false rather than by throwing.
                default: retVal = false; break;
            }
            return retVal;
        }

        internal override int GetNumOfCols()
        {
            // Eight columns, counted from sNames so the count follows that array.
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

        static private
            Type[] sTypes = {typeof(Guid), typeof(int), typeof(int), typeof(byte), 
                    typeof(int), typeof(int), typeof(int), typeof(int)};

        static private
            String[] sNames = {
              "SurveyID", "ScoreID",  "ChildID",  "Type", 
              "Weight",   "Flags",    "Deleted",  "SubScoreID"
            };
    }

    public class ScoreParts : SurveyObjectCollection
    {
        private Score mScore = null;

        public ScoreParts(Score inScore)
        {
            mScore = inScore;
        }

        /// <summary>
        /// Stamps the owner's current ScoreID on the part. A later change to the owner's ID does
        /// not reach parts added before it, so owners get their ID before parts are added.
        /// </summary>
        public void Add(ScorePart inScorePart)
        {
            this.List.Add(inScorePart);
            inScorePart.ScoreID = mScore.ScoreID;
        }

        protected override String GetTableName()
        {
            return ScoreParts.sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            // New parts are bound to this collection's owning score.
            return new ScorePart(mScore);
        }

        protected override String GetSelectStatment()
        {
            // Filters rows to the owning score within its survey, so the owner's SurveyID and
            // ScoreID must be set before loading.
            return String.Format("SurveyID = '{0}' AND ScoreID = {1}", mScore.SurveyID, mScore.ScoreID);
        }

        /// <summary>
        /// Returns the first part that matches both type and child ID, or null when none does.
        /// </summary>
        public ScorePart GetScorePart(eScorePartType inType, int inChildID)
        {
            ScorePart  retVal = null;
            foreach(ScorePart part in this.List)
            {
                if (part.ScorePartType == inType && part.ChildID == inChildID)
                {
                    retVal = part;
                    break;
                }
            }

            return retVal;
        }

        public ScorePart this[int index]
        {
            get { return (ScorePart)this.List[index]; }
        }

        /// <summary>
        /// Typed enumeration, so that foreach over the parts gets ScorePart items.
        /// </summary>
        public new IEnumerator<ScorePart> GetEnumerator()
        {
            // Casting each stored item to ScorePart gives foreach typed parts; this enumerator
            // hides the base one only when the collection is used as ScoreParts.
            foreach (ScorePart part in List)
            {
                yield return part;
            }
        }

        public static String sTableName = "ScoreCatagoryPart";		
	}
}
