/*
 * Holds one score of a survey as an eleven-column row. GetColumnData and SetColumnData map the
 * fields by index, and the parallel sTypes and sNames arrays give each column's type and name. Its
 * ScoreParts are delay-loaded: LoadNestedCollections keeps the DataSet, and the first read of
 * ScoreParts calls Load, which builds the parts and drops the DataSet. Question parts point at
 * questions of the owning survey, and Score parts point at other scores in mSurvey.Scores, which
 * the hierarchy methods follow recursively. Changing SurveyID or ScoreID pushes the new value into
 * any parts that are loaded or pending.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Runtime.InteropServices;
using System.Data;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// network object which defines a relationship between either
    /// nodes or score parts
    /// </summary>
    public class Score : SurveyObject, IScoreRO
    {
        //overrides from SurveyObject 
        public override string ToString()
        {
            // Returns the plain name, not the ReportName fallback.
            return mName;
        }
        /// <summary>
        /// Index order 0 to 10 must match sTypes, sNames and SetColumnData; an index outside that
        /// range returns null instead of throwing.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object data = null;
            switch (inIdx)
            {
                case 0:
                    data = mSurveyID;
                    break;
                case 1:
                    data = mScoreID;
                    break;
                case 2:
                    data = mName;
                    break;
                case 3:
                    data = mReportName;
                    break;
                case 4:
                    data = mFlags;
                    break;
                case 5:
                    data = mIsRoot;
                    break;
                case 6:
                    data = mReportOrder;
                    break;
                case 7:
                    data = mDeleted;
                    break;
                case 8:
                    data = mItemOrder;
                    break;
                case 9:
                    data = mIsSubScore;
                    break;
                case 10:
                    data = mIsQA;
                    break;
                default:
                    break;
            }
            return data;
        }
        /// <summary>
        /// A value whose runtime type does not match the column is skipped and the field keeps its
        /// value, yet the call still returns true; only an index outside 0 to 10 returns false. For
        /// example, a DBNull or a long passed for index 1 leaves mScoreID unchanged.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool ret = true;
            switch (inIdx)
            {
                case 0:
                    if (inData is Guid)
                        mSurveyID = (Guid)inData;
                    break;
                case 1:
                    if (inData is int)
                        mScoreID = (int)inData;
                    break;
                case 2:
                    if (inData is string)
                        mName = (string)inData;
                    break;
                case 3:
                    if (inData is string)
                        mReportName = (string)inData;
                    break;
                case 4:
                    if (inData is int)
                        mFlags = (int)inData;
                    break;
                case 5:
                    if (inData is bool)
                        mIsRoot = (bool)inData;
                    break;
                case 6:
                    if (inData is int)
                        mReportOrder = (int)inData;
                    break;
                case 7:
                    if (inData is int)
                        mDeleted = (int)inData;
                    break;
                case 8:
                    if (inData is int)
                        mItemOrder = (int)inData;
                    break;
                case 9:
                    if (inData is bool)
                        mIsSubScore = (bool)inData;
                    break;
                case 10:
                    if (inData is bool)
                        mIsQA = (bool)inData;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// The column count comes from sTypes, so sTypes and sNames must stay the same length and
        /// in the same order as the switch cases above.
        /// </summary>
        internal override int GetNumOfCols()
        {
            return sTypes.Length;
        }

        /// <summary>
        /// Unlike GetColumnData, an index outside the arrays throws IndexOutOfRangeException here
        /// and in GetColumnType.
        /// </summary>
        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        private static Type[] sTypes = new Type[] {typeof(Guid),//SurveyID
                                                     typeof(int), //ScoreID
                                                     typeof(string), //Name        
                                                     typeof(string),//ReportName
                                                     typeof(int), //Flags
                                                     typeof(bool), //IsRoot
                                                     typeof(int), //ReportOrder
                                                     typeof(int), //Deleted
                                                     typeof(int),//ItemOrder
                                                     typeof(bool),//IsSubScore
                                                     typeof(bool)//IsQA
                                                    };

        private static string[] sNames = new string[] {"SurveyID",
                                                         "ScoreID",
                                                         "Name",    
                                                         "ReportName", 
                                                         "Flags",//legacy field
                                                         "IsRoot",//legacy field
                                                         "ReportOrder",
                                                         "Deleted",//legacy field
                                                         "ItemOrder",//legacy field
                                                         "IsSubScore",//legacy field 
                                                         "IsQA",//legacy field
                                                        };


        /// <summary>
        /// Read back through OriginalScoreID only when mCatagoryID is not -1.
        /// </summary>
        [CodeGen()]
        internal int mOriginalScoreID;//old score ID from percentage column old saved surveys

        /// <summary>
        /// Used to resolve child scores and questions by ID in the hierarchy methods and in
        /// FixScores; set once, by the constructor.
        /// </summary>
        protected Survey mSurvey;//private for nested loading

        protected Guid mSurveyID = Guid.Empty;

        protected int mScoreID = -1;
        protected string mName = String.Empty;
        protected string mReportName = String.Empty;

        /// <summary>
        /// legacy flag
        /// </summary>
        protected int mFlags = 0;

        /// <summary>
        /// leagecy flag
        /// </summary>
        protected bool mIsRoot = false;
        protected int mReportOrder = -1;

        /// <summary>
        /// legacy flag
        /// </summary>
        protected int mDeleted = 0;

        /// <summary>
        /// Delay-load state: mDataSet holds the rows until Load runs and is null afterwards, and
        /// mLoaded tells the ScoreParts getter whether Load still has to run.
        /// </summary>
        protected ScoreParts mScoreParts;
        protected bool mLoaded = false;
        protected DataSet mDataSet;


        /// <summary>
        /// Any value other than -1 marks the score as created, which changes IsCreatedScore,
        /// OriginalScoreID and the prefix chosen by GetCompressedColumnName.
        /// </summary>
        [CodeGen()]
        internal int mCatagoryID = -1;//for created scores.


        [CodeGen()]
        internal string mCatagoryName;
        [CodeGen()]
        internal Chapter mCatagory;


        /// <summary>
        /// legacy field
        /// </summary>
        protected int mItemOrder = 0;//extraorder field for chapter depedancy sorting


        /// <summary>
        /// legacy field
        /// </summary>
        protected bool mIsSubScore = false;
        /// <summary>
        /// legacy field
        /// </summary>
        protected bool mIsQA = false;

        /// <summary>
        /// is this a standard score or created for in in report logic
        /// </summary>
        [CodeGen()]
        public bool IsCreatedScore
        {
            get { return (mCatagoryID != -1 || mTempScore); }
        }


        [CodeGen()]
        internal bool mTempScore = false;//a score which is temporarily created in memory, but not send to the server

        /// <summary>
        /// crate a new score class with a survey GUID
        /// </summary>
        /// <param name="inSurvey"></param>
        public Score(Survey inSurvey)
        {
            // inSurvey must not be null, since its ID is read at once.
            mSurvey = inSurvey;
            mSurveyID = inSurvey.ID;
        }

        /// <summary>
        /// get the compressed column name of this score
        /// </summary>
        public string GetCompressedColumnName()
        {
            // Chooses one of four prefixes from the category and root state. For ScoreID 7: no
            // category and root gives ROOT_7, no category and not root gives S_7, a category and
            // root gives RSC_7, and a category without root gives SC_7.
            string name = null;
            if (mCatagoryID == -1)
            {
                if (IsRoot)
                    name = "ROOT_" + mScoreID.ToString();
                else
                    name = "S_" + mScoreID.ToString();
            }
            else if (IsRoot)
            {
                name = "RSC_" + mScoreID.ToString();
            }
            else
            {
                name = "SC_" + mScoreID.ToString();
            }
            return name;
        }

        [CodeGenSurveyID()]
        public Guid SurveyID
        {
            get { return mSurveyID; }
            set
            {
                // Parts are only touched when they already exist or a DataSet is pending. In the
                // pending case, reading ScoreParts runs the delay load first, so the freshly
                // loaded parts receive the new SurveyID before mSurveyID is stored.
                if (mScoreParts != null || mDataSet != null)
                {
                    foreach (ScorePart part in ScoreParts)
                    {
                        part.SurveyID = value;
                    }
                }

                mSurveyID = value;
            }
        }

        public int ScoreID
        {
            get { return mScoreID; }
            set
            {
                // Same rule as SurveyID: the parts take the new ScoreID before this score does,
                // which keeps each part's ScoreID equal to its owner's.
                if (mScoreParts != null || mDataSet != null)
                {
                    foreach (ScorePart part in ScoreParts)
                    {
                        part.ScoreID = value;
                    }
                }

                mScoreID = value;
            }
        }

        public int OriginalScoreID
        {
            get
            {
                // A score with no category reports its current ScoreID; a created score reports
                // the ID kept in mOriginalScoreID.
                if (mCatagoryID == -1)
                    return mScoreID;
                else
                    return mOriginalScoreID;
            }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// name of this score in the report group
        /// </summary>
        [CodeGen()]
        public string ReportName
        {
            get
            {
                // Falls back to Name when mReportName is empty or still one of the two default
                // captions. Example: Name "Service" with mReportName "New Score" returns
                // "Service", while mReportName "Desk" returns "Desk".
                string report = mName;
                if (mReportName != string.Empty &&
                    mReportName != "New Score" &&
                    mReportName != "Root Score")
                {
                    report = mReportName;
                }
                return report;
            }
            set
            {
                // The comparison is against the effective value, so assigning what ReportName
                // already returns stores nothing. Example: with Name "A" and mReportName empty,
                // setting "A" leaves mReportName empty, so a later change of Name still shows
                // through.
                if (value != ReportName)
                    mReportName = value;
            }
        }

        //leagacy
        [CodeGenDefaultValue(0)]
        public int Flags
        {
            get { return mFlags; }
            set
            {
                mFlags = value;
            }
        }

        //legacy
        [CodeGenDefaultValue(false)]
        public bool IsRoot
        {
            get { return mIsRoot; }
            set
            {
                mIsRoot = value;
            }
        }

        [CodeGenDefaultValue(-1)]
        public int ReportOrder
        {
            get { return mReportOrder; }
            set { mReportOrder = value; }
        }

        [CodeGenDefaultValue(0)]
        public int Deleted
        {
            get { return mDeleted; }
            set
            {
                mDeleted = value;
            }
        }


        /// <summary>
        /// calculate mulyipled vaule of score weight in score hierachy
        /// </summary>
        /// <param name="ioTable">Hastable of ScoreID to calculated value</param>
        /// <param name="inFactor">value to muliply weight by</param>
        public void CalcHierachyScores(Hashtable ioTable, int inFactor)
        {
            // Walks Score parts depth first. Each child ID is stored with inFactor times the part
            // weight, and that product becomes the factor for the child's own parts. Example:
            // factor 1, child weight 2 and grandchild weight 3 give table[child] = 2 and
            // table[grandchild] = 6. A child reached twice keeps the value from its last visit,
            // and a part pointing back at this same score is stored but not followed.
            int newfactor;
            foreach (ScorePart part in this.ScoreParts)
            {
                if (part.ScorePartType == eScorePartType.Score)
                {
                    newfactor = inFactor * part.Weight;
                    ioTable[part.ChildID] = newfactor;
                    Score childscore = mSurvey.Scores.GetScoreByID(part.ChildID);
                    if (childscore != null && childscore != this)
                        childscore.CalcHierachyScores(ioTable, newfactor);
                }
            }
        }


        public bool InitScoreParts()
        {
            // Replaces the parts with an empty collection and marks them loaded, so the ScoreParts
            // getter does not run Load and any pending DataSet is not read through it.
            mScoreParts = new ScoreParts(this);
            mLoaded = true;
            return true;
        }


        /// <summary>
        /// return the maximum possible score for this file
        /// </summary>
        public decimal GetMaxScore(Questions inQuestons)
        {
            // Returns the single highest answer score over all Question parts, not a sum, and
            // Score parts are not followed. Because the value starts at 0, no parts, no answer
            // questions or only negative answer scores all give 0.
            decimal maxscore = 0;



            foreach (ScorePart part in this.ScoreParts)
            {
                if (part.ScorePartType == eScorePartType.Question)
                {
                    Question question = inQuestons.GetQuestionByID(part.ChildID);

                    if (question != null && question.IsAnswersQuestion)
                    {
                        foreach (Answer ans in question.Answers)
                        {
                            if (ans.Score > maxscore)
                                maxscore = ans.Score;
                        }
                    }
                }
            }

            return maxscore;
        }


        public ScoreParts ScoreParts
        {
            get
            {
                // The first access runs the delay load without a full load.
                if (!mLoaded)
                    Load(false);
                return mScoreParts;
            }
            set { }
        }

        /// <summary>
        /// legacy field
        /// </summary>
        public int ItemOrder
        {
            get { return mItemOrder; }
            set { mItemOrder = value; }
        }


        /// <summary>
        /// legacy field
        /// </summary>
        [CodeGenDefaultValue(false)]
        public bool IsSubScore
        {
            get { return mIsSubScore; }
            set { mIsSubScore = value; }
        }

        /// <summary>
        /// legacy field
        /// </summary>
        [CodeGenDefaultValue(false)]
        public bool IsQA
        {
            get { return mIsQA; }
            set { mIsQA = value; }
        }

        /// <summary>
        /// Fix scores by removing score parts admins have screwed up.
        /// </summary>
        public void FixScores()
        {
            // Any exception is swallowed, so the method never throws, and removals made before the
            // failure stay in place.
            try
            {
                // Bad parts are gathered first and removed after the loop, so the collection is
                // not changed while it is being enumerated.
                ArrayList removes = new ArrayList();
                foreach (ScorePart s in this.ScoreParts)
                {
                    if (s.ScorePartType == eScorePartType.Question)
                    {
                        // A Question part stays only if the survey still has that question ID;
                        // every other part type is checked as a score ID.
                        if (mSurvey.Questions.GetQuesIdxByID(s.ChildID) == -1)
                            removes.Add(s);
                    }
                    else
                    {
                        if (mSurvey.Scores.GetScoreByID(s.ChildID) == null)
                            removes.Add(s);
                    }
                }
                foreach (ScorePart part in removes)
                {
                    this.ScoreParts.Remove(part);
                }
                removes.Clear();
            }
            catch { }
        }

        public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives)
        {
            // Keeps the DataSet for the delay load. With inFullLoad the parts load at once;
            // otherwise the first ScoreParts read loads them with inFullLoad false.
            mScoreParts = new ScoreParts(this);
            mDataSet = inSet;
            if (inFullLoad)
                Load(true);

            return true;

        }

        public override bool SaveNestedCollections(ref DataSet ioSet)
        {
            // Reading ScoreParts runs any pending delay load first, so parts that were never
            // loaded are still written out.
            return ScoreParts.SaveToDataSet(ref ioSet);
        }

        protected void Load(bool inFullLoad)
        {
            // Always starts from a new collection, and without a DataSet the result is an empty
            // loaded collection. A failed load throws before mLoaded and mDataSet change, so the
            // next access tries the load again.
            mScoreParts = new ScoreParts(this);
            if (mDataSet != null)
            {
                if (!mScoreParts.LoadFromDataSet(mDataSet, inFullLoad))
                    throw new Exception("Delay Load failed on Score Parts");
            }

            mLoaded = true;

            // Dropping the DataSet makes a successful load happen only once.
            mDataSet = null;
        }

        public override bool Equals(System.Object obj)
        {
            bool equal = false;
            if (obj is Score)
            {
                Score rhs = (Score)obj;
                // Two scores are equal when both SurveyID and ScoreID match; the name and other
                // fields are ignored.
                equal = rhs.SurveyID.Equals(SurveyID) && (rhs.ScoreID == ScoreID);
            }
            return equal;
        }

        public Question[] GetScoreQuestions(Dictionary<int, int> ioIDToWeight)//return questions that are used in this score
        {
            // Returns null rather than an empty array when there are no parts. Questions come back
            // sorted by QIdxComparer, and ioIDToWeight receives each question ID with the weight
            // of the first part that reached it.
            Question[] questions = null;

            if (ScoreParts != null && ScoreParts.Count > 0)
            {
                ArrayList list = new ArrayList();
                DoGetScoreQuestions(list, ioIDToWeight);
                list.Sort(QIdxComparer.Instance);
                questions = (Question[])list.ToArray(typeof(Question));
            }

            return questions;
        }

        public IQuestionRO[] GetScoreQuestionsRO(Dictionary<int, int> ioIDToWeight)
        {
            return GetScoreQuestions(ioIDToWeight);
        }

        internal void DoGetScoreQuestions(ArrayList ioList, Dictionary<int, int> ioIDToWeight)
        {
            // Collects depth first, so a question is added only the first time its ID is met and
            // its weight in ioIDToWeight is the first one found. Example: parts Q5 weight 2 and
            // score B, where B holds Q5 weight 4 and Q6 weight 1, give the list Q5, Q6 and the
            // weights {5: 2, 6: 1}. Score parts marked as created are not followed.
            if (ScoreParts != null && ScoreParts.Count > 0)
            {
                //the same question may be included in this score more than once, 
                //the Dictionary Gaurantees that it will only be included once.

                Question question = null;
                foreach (ScorePart part in this.ScoreParts)
                {
                    if (part.ScorePartType == eScorePartType.Question)
                    {
                        question = mSurvey.Questions.GetQuestionByID(part.ChildID);
                        if (question != null && !ioIDToWeight.ContainsKey(part.ChildID))
                        {
                            ioList.Add(question);
                            ioIDToWeight.Add(part.ChildID, part.Weight);
                        }
                    }
                    else if (part.ScorePartType == eScorePartType.Score && !part.IsCreatedScorePart)
                    {
                        Score childscore = mSurvey.Scores.GetScoreByID(part.ChildID);
                        if (childscore != null)
                        {
                            childscore.DoGetScoreQuestions(ioList, ioIDToWeight);
                        }
                    }
                }
            }
        }


    }
}
