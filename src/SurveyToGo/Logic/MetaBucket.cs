/*
 * Models one node in a survey's bucket tree, which pairs an optional question and topic with a
 * Column, Row or Pivot type, a set of unchecked answers and, for Pivot nodes, a tree of filter
 * rows. Child buckets and groups load lazily from a held DataSet on first access to their
 * properties, and the SurveyObject column methods move each field in and out by an index shared by
 * eMetaBucketEntries, sTypes and sNames. Sorting builds root-to-leaf chains of children, crossing
 * row chains with column chains. Validation, filter trimming and dependency parsing resolve
 * question IDs through a MetaBucketsHelper cache. CalcBucket then checks a subject's answer
 * against one parsed dependency.
 */
using System;
using System.Data;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Collections.Generic.Net20;

using Lorbenix.GenericLib;
using System.Net20;

namespace SurveyToGo.Logic
{

    /// <summary>
    /// A node in the bucket tree; children live in MetaBuckets, and answer groups used by the
    /// multi-select types live in MetaBucketGroups.
    /// </summary>
    public class MetaBucket : SurveyObject, IMetaBucketRO
	{
        /// <summary>
        /// Pivot gets special handling in the Pivot property, RefreshFilteredRows and
        /// ValidateStructure; the numeric values are what the Type column stores.
        /// </summary>
        public enum eMetaBucketType { Unassigned = 0, Column = 1, Row = 2, Pivot = 3 }
        
        #region Fields
        /// <summary>
        /// Set only through Init, so a bucket built with the parameterless constructor has no
        /// survey or parent until a loader fills them.
        /// </summary>
        internal Survey mSurvey;
        internal MetaBucket mParent = null;

        protected int mDefaultQuota;
        protected eMetaBucketType mType;

        /// <summary>
        /// Both collections stay null until InitMetaBuckets, Load or LoadNestedCollections creates
        /// them; the public properties call Load while mLoaded is false.
        /// </summary>
        protected MetaBuckets mMetaBuckets = null;
        protected MetaBucketGroups mMetaBucketGroups = null;
        protected Question mQuestion = null;
        protected Topic mTopic = null;

        /// <summary>
        /// mDataSet holds the source rows for a delayed load; Load consumes it and clears it once
        /// both collections load without error.
        /// </summary>
        private bool mLoaded;
        private DataSet mDataSet;

        // Protect the Serializiable members.
        protected Guid mSurveyID = Guid.Empty;
        /// <summary>
        /// -1 marks a bucket with no assigned ID, and 0 marks the root, as IsRoot checks.
        /// </summary>
        protected int mID = -1;
        protected string mBucketName = string.Empty;
        protected int mQuestionID = -1;
        internal int mParentID = -1;
        /// <summary>
        /// Answer IDs joined by ';', for example "3;7"; RefreshUncheckedIDs parses it into
        /// UnCheckedIDs and GetIDsAsString rebuilds it.
        /// </summary>
        protected string mUnCheckedAnswersByID = string.Empty;
        protected int mTopicID = -1;
        protected int mIterationID = -1;

        /// <summary>
        /// Keyed by answer ID; Dictionary.Add in AddUnCheckedID throws ArgumentException on an ID
        /// that is already present.
        /// </summary>
        private Dictionary<int, Answer> UnCheckedIDs = new Dictionary<int, Answer>();

        /// <summary>
        /// Serialized form of mFilteredBuckets; the tree's root holds an empty string and its top
        /// nodes begin with "Q" plus a question ID and ':'.
        /// </summary>
        protected string mFilteredBucketsString = string.Empty;
        private HashTreeNode<string> mFilteredBuckets = new HashTreeNode<string>(string.Empty);

        /// <summary>
        /// Argument order differs between the two: with index 0, description D and short ID S the
        /// first gives "(1) &lt;S&gt; D", and the second takes index, variable name, then text.
        /// </summary>
        private static string kLabelFormatShortID = "({0}) <{2}> {1}";
        private static string kLabelFormatQuestionIndex = "({0}) [{1}] {2}";
        #endregion

        #region Ctor
        public MetaBucket()
		{			
		}

		/// <summary>
		/// mID 0 makes this bucket a root, as IsRoot tests.
		/// </summary>
		public MetaBucket(Survey inSurvey)
		{
			mID = 0;
			Init(inSurvey, null);
		}

		/// <summary>
		/// The new bucket is not added to inParent.MetaBuckets, and its mID stays -1 until set.
		/// </summary>
		public MetaBucket(MetaBucket inParent)
		{			
			Init(inParent.Survey, inParent);
		}
		#endregion


		#region Ctor Helpers
		/// <summary>
		/// mParentID copies the parent's ID at this moment; a later change through the parent's ID
		/// setter updates it again.
		/// </summary>
		protected void Init(Survey inSurvey, MetaBucket inParent)
		{
			mSurveyID = inSurvey.ID;
			mSurvey = inSurvey;
			mParent = inParent;
			mParentID = (inParent != null) ? inParent.ID : -1;
		}

		public MetaBucket Clone()
		{
			return Clone(null);
		}

		public MetaBucket Clone(MetaBucket myCopy)
		{
			return Clone(myCopy, true, false);
		}

		/// <summary>
		/// With no target given, the copy is built under the same parent or survey but not added to
		/// any collection. The copy's own ID, parent ID and survey ID are saved before CopyFields
		/// and put back unless inFullClone, so a partial clone keeps its identity. Children are
		/// cloned only when inWithNested, with the same flags, and groups are always cloned.
		/// </summary>
		public MetaBucket Clone(MetaBucket myCopy, bool inWithNested, bool inFullClone)
		{
			if (myCopy == null)
			{
				if (mParent != null)
				{
					myCopy = new MetaBucket(mParent);
				}
				else
				{
					myCopy = new MetaBucket(mSurvey);
				}
			}
			int lID = myCopy.mID;
			int lParentID = myCopy.mParentID;
			Guid lSurveyID = myCopy.SurveyID;

			CopyFields(myCopy);

			if (!inFullClone)
			{
				// SurveyID's setter also walks the copy's MetaBuckets, which on a fresh copy runs
				// Load and creates empty collections.
				myCopy.SurveyID = lSurveyID;
				myCopy.mID = lID;
				myCopy.mParentID = lParentID;
			}
			if (inWithNested && mMetaBuckets != null)
			{
				foreach (MetaBucket lMetaBucket in mMetaBuckets)
				{
					myCopy.MetaBuckets.Add(lMetaBucket.Clone(null, inWithNested, inFullClone));
				}
			}
			if (mMetaBucketGroups != null)
			{
				foreach (MetaBucketGroup lGroup in mMetaBucketGroups)
				{
					myCopy.MetaBucketGroups.Add(lGroup.Clone());
				}
			}
			return myCopy;
		}		


		/// <summary>
		/// A bucket without a parent is left as is.
		/// </summary>
		public void Remove()
		{
			if (mParent != null)
			{
				mParent.MetaBuckets.Remove(this);
			}
		}
        #endregion


        #region Public
        #region SurveyID
        [CodeGenSurveyID()]
        public Guid SurveyID
		{
			get
			{
				return mSurveyID;
			}
			// Pushes the new ID down the whole subtree; reading MetaBuckets here runs a pending
			// delayed load first.
			set
			{
				foreach (MetaBucket lBucket in MetaBuckets)
				{
					lBucket.SurveyID = value;
				}
				mSurveyID = value;
			}
		}
		#endregion
		
		#region Question
		public IQuestionRO QuestionRO {
			get { return Question; }
		}

        /// <summary>
        /// The getter resolves mQuestionID by a linear scan of the survey's questions and caches
        /// the match; a miss leaves null and scans again on the next call. Setting a question
        /// rebuilds UnCheckedIDs from the stored string, while setting null only resets the ID and
        /// keeps UnCheckedIDs.
        /// </summary>
        [CodeGen()]
        public Question Question
        {
            get
            {
                if (mQuestion == null && mQuestionID != -1 && mSurvey != null)
                {
                    foreach (Question lQuestion in mSurvey.Questions)
					{
						if (lQuestion.ID == mQuestionID)
						{
							mQuestion = lQuestion;
							break;
						}
					}
				}
                return mQuestion;
            }
            set
            {
				mQuestion = value;
				if (mQuestion != null)
				{
					mQuestionID = value.ID;
					RefreshUncheckedIDs();
				}
				else
				{
					mQuestionID = -1;
				}
            }
        }
         
		/// <summary>
		/// Resolves through the mQuestion field, not the Question property, so the topic is found
		/// only after the question was resolved or set.
		/// </summary>
		[CodeGen()]
		public Topic Topic
		{
			get
			{
				if (mTopic == null && mTopicID != -1 && mQuestion != null)
				{
					mTopic = mQuestion.Topics.GetTopicByID(mTopicID);
				}
				return mTopic;
			}
			set
			{
				mTopic = value;
				if (mTopic != null)
				{
					mTopicID = value.ID;
				}
				else
				{
					mTopicID = -1;
				}
			}
		} 
		#endregion

		#region Parent
		public MetaBucket Parent
		{
			get
			{
				return mParent;
			}
		}
		public IMetaBucketRO ParentRO {
			get { return Parent; }
		}

		public int ParentID
		{
			get
			{
				return mParentID;
			}
		}
		#endregion

		#region Survey
		public ISurveyRO SurveyRO {
			get { return Survey; }
		}

		public Survey Survey
		{
			get
			{
				return mSurvey;
			}
		}
		#endregion

		#region Pivot
		public IMetaBucketRO PivotRO {
			get { return Pivot; }
		}

		/// <summary>
		/// Example: for C under B under a Pivot bucket P, C.Pivot asks B, and B returns itself
		/// because its parent is P.
		/// </summary>
		public MetaBucket Pivot
		{
			get
			{
				// Climbs parents until one whose parent is a Pivot bucket, starting with this one.
				// Returns null when no ancestor is a Pivot bucket, and the returned bucket is that
				// ancestor, never the Pivot bucket itself.
				return (mParent == null) ? null : ((mParent.Type == eMetaBucketType.Pivot) ? this : mParent.Pivot);
			}
		}
        #endregion

        #region Tree Iteration
        /// <summary>
        /// Yields this bucket, then each child's subtree in turn, a pre-order depth-first walk.
        /// Nothing runs until the first MoveNext, and it reads the mMetaBuckets field, so it does
        /// not start a delayed load on this bucket.
        /// </summary>
        public IEnumerator<MetaBucket> TreeIterator
		{
			get
			{
                yield return this;				
                
                if (mMetaBuckets != null)
                {
                    foreach (MetaBucket lBucket in mMetaBuckets)
                    {
                        // Each nested enumerator is disposed when its subtree ends or when the
                        // outer walk is abandoned.
                        using (IEnumerator<MetaBucket> i = lBucket.TreeIterator)
                        {
                            while (i.MoveNext())
                            {
                                yield return i.Current;
                            }
                        }
                    }
                }
			}
		}

        public IEnumerator<IMetaBucketRO> TreeIteratorRO
		{
			get
			{
				yield return this;

				if (mMetaBuckets != null)
				{
                    foreach (MetaBucket lBucket in mMetaBuckets)
                    {
						using (IEnumerator<IMetaBucketRO> i = lBucket.TreeIteratorRO)
						{
							while (i.MoveNext())
							{
								yield return i.Current;
							}
						}
                    }
                }
			}
		}
        #endregion


        #region SortedRO
        public IMetaBucketRO[] GetSortedMetaBucketsRO()
        {
            return GetSortedMetaBuckets();
        }

        public IMetaBucketRO[] GetMetaBucketsROAsArray(bool inIncludeSelf)
        {
            return GetMetaBucketsAsArray(inIncludeSelf);
        }

        /// <summary>
        /// Each MetaBucket[] is added by array covariance as the same array object, so storing a
        /// non-MetaBucket into it would throw ArrayTypeMismatchException.
        /// </summary>
        public List<IMetaBucketRO[]> GetSortedMetaBucketsROChains()
        {
            List<IMetaBucketRO[]> res = new List<IMetaBucketRO[]>();
            foreach (MetaBucket[] lStack in GetSortedMetaBucketsChains())
            {
                res.Add(lStack);
            }
            return res;
        }

        #endregion

        #region UnChecked
		public int GetUncheckedIDsCount()
		{
			return UnCheckedIDs.Count;
		}

		/// <summary>
		/// Removing an ID that is absent changes nothing and still returns the count.
		/// </summary>
		public int RemoveUnCheckedID(int id)
		{
			UnCheckedIDs.Remove(id);
			return UnCheckedIDs.Count;
		}

		public int AddUnCheckedID(int id, Answer answer)
		{
			UnCheckedIDs.Add(id, answer);
			return UnCheckedIDs.Count;
		}

		public bool HasUncheckedID(int id)
		{
			return UnCheckedIDs.ContainsKey(id);
		}


		/// <summary>
		/// Turns each unchecked answer ID into its 1-based position within the question's current
		/// scale, skipping IDs not found there. Example: IDs found at indices 0 and 3 give "1, 4".
		/// It reads the mQuestion field, so the question must already be resolved.
		/// </summary>
		public string GetIDsAsUserIndexString()
		{
			string res = string.Empty;
			foreach (int lAID in UnCheckedIDs.Keys)
			{
				int lIndex = mQuestion.Answers.FindByID(lAID, mQuestion.ScaleID);
				if (lIndex != -1)
				{
					res += (lIndex + 1).ToString() + ", ";
				}
			}
			if (res.EndsWith(", "))
			{
				res = res.Substring(0, res.Length - 2);
			}
			return res;
		}
		/// <summary>
		/// Lists the 1-based Index of every answer not unchecked, joined by commas without spaces;
		/// with answers at indices 0, 1 and 2 and the middle one unchecked the result is "1,3".
		/// </summary>
		public string GetCheckedIDsAsUserIndexString()
		{
			System.Text.StringBuilder res = new System.Text.StringBuilder();
			foreach (Answer lM in Question.Answers)
			{
				if (!UnCheckedIDs.ContainsKey(lM.ID))
				{
					if (res.Length > 0)
					{
						res.Append(",");
					}
					res.Append((lM.Index + 1));
				}
			}
			return res.ToString();
		}
		#endregion

		#region Sorting and Children.
		public MetaBucket[] GetMetaBucketsAsArray(bool inIncludeSelf)
		{
			return SurveyXmlHelper.GetFlatMetaBucketsList(this, inIncludeSelf).ToArray();
		}

        /// <summary>
        /// For each direct child except MagicMetaBucket, collects every path from that child down
        /// to a leaf, with the child first. Column children feed the column list and all other
        /// types feed the row list. If only one list has paths, each path becomes one array; if
        /// both do, every row path is joined with every column path. Example: leaf rows R1 and R2
        /// and a column C with leaves C1 and C2 give four arrays of three buckets. Each array is
        /// sorted by question then topic, and no children at all gives an empty list.
        /// </summary>
        public List<MetaBucket[]> GetSortedMetaBucketsChains()
        {
            List<MetaBucket[]> res = new List<MetaBucket[]>();

            List<MetaBucket> lList = new List<MetaBucket>();
            List<List<MetaBucket>> lColResults = new List<List<MetaBucket>>();
            List<List<MetaBucket>> lRowResults = new List<List<MetaBucket>>();
            foreach (MetaBucket lBucket in MetaBuckets)
            {
                if (lBucket is MagicMetaBucket)
                {
                    continue;
                }
                // lList is reused for each child; the recursive helper copies it only at leaves,
                // so clearing it here is safe.
                lList.Clear();
                lList.Add(lBucket);
                if (lBucket.Type == eMetaBucketType.Column)
                {
                    GetSortedMetaBucketsChains(lColResults, lList, lBucket);
                }
                else
                {
                    GetSortedMetaBucketsChains(lRowResults, lList, lBucket);
                }
            }
            if (lColResults.Count == 0 && lRowResults.Count > 0)
            {
                foreach (List<MetaBucket> lListX in lRowResults)
                {
                    MetaBucket[] lMergedArr = lListX.ToArray();
                    Array.Sort(lMergedArr, MetaBucketSorter);
                    res.Add(lMergedArr);
                }
            }
            else if (lRowResults.Count == 0 && lColResults.Count > 0)
            {
                foreach (List<MetaBucket> lListX in lColResults)
                {
                    MetaBucket[] lMergedArr = lListX.ToArray();
                    Array.Sort(lMergedArr, MetaBucketSorter);
                    res.Add(lMergedArr);
                }
            }
            else
            {
                foreach (List<MetaBucket> lRowList in lRowResults)
                {
                    foreach (List<MetaBucket> lColList in lColResults)
                    {
                        List<MetaBucket> lNewList = new List<MetaBucket>(lRowList);
                        lNewList.AddRange(lColList);
                        MetaBucket[] lMergedArr = lNewList.ToArray();
                        Array.Sort(lMergedArr, MetaBucketSorter);
                        res.Add(lMergedArr);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Orders by QuestionID, then TopicID; Array.Sort is not stable, so buckets equal on both
        /// keep no set order.
        /// </summary>
        private Comparison<MetaBucket> MetaBucketSorter = delegate(MetaBucket x, MetaBucket y)
        {
            int lRes = x.QuestionID.CompareTo(y.QuestionID);
            if (lRes == 0)
            {
                lRes = x.TopicID.CompareTo(y.TopicID);
            }
            return lRes;
        };

        /// <summary>
        /// Backtracking walk: each child is pushed onto inList, its subtree is explored, and it is
        /// popped, so inList always holds the current path. A snapshot is stored only when a bucket
        /// has no children.
        /// </summary>
        private void GetSortedMetaBucketsChains(List<List<MetaBucket>> inResults, List<MetaBucket> inList, MetaBucket inBucket)
        {
            if (inBucket.MetaBuckets.Count > 0)
            {
                foreach (MetaBucket lBucket in inBucket.MetaBuckets)
                {
                    inList.Add(lBucket);
                    GetSortedMetaBucketsChains(inResults, inList, lBucket);
                    inList.RemoveAt(inList.Count - 1);
                }
            }
            else
            {
                inResults.Add(new List<MetaBucket>(inList));
            }
        }

		/// <summary>
		/// All descendants, without this bucket, sorted by question then topic.
		/// </summary>
		public MetaBucket[] GetSortedMetaBuckets()
		{
			MetaBucket[] res =  SurveyXmlHelper.GetFlatMetaBucketsList(this, false).ToArray();
			Array.Sort(res, MetaBucketSorter);
			return res;
		}

		
        #endregion

		#region Converter
		/// <summary>
		/// Inverse of the parse in RefreshUncheckedIDs: keys {3, 7} give "3;7" with no trailing
		/// separator; ValidateStructure compares this with the stored string.
		/// </summary>
		public string GetIDsAsString()
		{
			string res = string.Empty;
			foreach (int lAID in UnCheckedIDs.Keys)
			{
				res += lAID.ToString() + ";";
			}
			if (res.EndsWith(";"))
			{
				res = res.Substring(0, res.Length - 1);
			}
			return res;
		}

        #endregion

        #region Filters Aggregation
        public bool HasFilteredBuckets
        {
            get
            {
                return mFilteredBuckets != null && mFilteredBuckets.ChildCount > 0;
            }
        }
        /// <summary>
        /// Both counts go through GetFilteredBucketsColumnCount; only the child type passed
        /// differs.
        /// </summary>
        public int FilteredBucketsColumnCount
        {
            get
            {
                return GetFilteredBucketsColumnCount(eMetaBucketType.Column);
            }
        }

        public int FilteredBucketsRowCount
        {
            get
            {
                return GetFilteredBucketsColumnCount(eMetaBucketType.Row);
            }
        }

        /// <summary>
        /// Counts the leaves of filter subtrees whose top node starts with "Q" and the question ID
        /// of a child of the given type, followed by ':'. The prefix test does not match longer
        /// IDs, so Q1 does not match "Q12...".
        /// </summary>
        private int GetFilteredBucketsColumnCount(eMetaBucketType inType)
        {
            int res = 0;
            if (HasFilteredBuckets)
            {
                foreach (MetaBucket lBucket in mMetaBuckets)
                {
                    if (lBucket.Type == inType)
                    {
                        // A filter subtree is counted once for each child of the given type whose
                        // question ID matches its prefix.
                        foreach (HashTreeNode<string> lNode in mFilteredBuckets)
                        {
                            if (lNode.Value.StartsWith("Q" + lBucket.QuestionID.ToString() + ":"))
                            {
                                res += CountFiltered(lNode);
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Counts leaves: a node with two children, one a leaf and one holding three leaves, gives
        /// 1 + 3 = 4.
        /// </summary>
        private int CountFiltered(HashTreeNode<string> inNode)
        {
            if (inNode.ChildCount == 0)
            {
                return 1;
            }
            int res = 0;
            foreach (HashTreeNode<string> lNode in inNode)
            {
                res += CountFiltered(lNode);
            }
            return res;
        }

        /// <summary>
        /// Each row is passed to the filter tree as a path of strings; these four methods only
        /// forward to it.
        /// </summary>
        public bool HasFilteredBucket(ICollection<string> inRow)
        {
            return mFilteredBuckets.HasPath(inRow);
        }

        public bool HasFilteredBucketIntersection(ICollection<string> inRow)
        {
            return mFilteredBuckets.HasIntersectingPath(inRow);
        }

        public bool RemoveFilteredBucket(ICollection<string> inRow)
        {
            return mFilteredBuckets.RemovePath(inRow);
        }

        public void AddFilteredBucket(ICollection<string> inRow)
        {
            mFilteredBuckets.AddPath(inRow);
        }

        /// <summary>
        /// An empty tree gives an empty string rather than the tree's own serialization.
        /// </summary>
        public string GetFilteredBucketsAsString()
        {
            if (mFilteredBuckets != null && mFilteredBuckets.ChildCount > 0)
            {
				return mFilteredBuckets.Serialize();
            }
            return string.Empty;
        }
        #endregion


		#region Properties
		#region ID
		public int ID
		{
			get
			{
				return mID;
			}
			// Keeps the parent links in step: every child's mParentID and every group's
			// MetaBucketID take the new value. Reading MetaBuckets here runs a pending delayed
			// load.
			set
			{
				if (mMetaBuckets != null)
				{
					foreach (MetaBucket lBucket in MetaBuckets)
					{
						lBucket.mParentID = value;
					}
				}
				if (mMetaBucketGroups != null)
				{
					foreach (MetaBucketGroup lGroup in mMetaBucketGroups)
					{
						lGroup.MetaBucketID = value;
					}
				}
				mID = value;
			}
		}
		#endregion

		[CodeGenDefaultValue(-1)]
		public int TopicID
		{
			get
			{
				return mTopicID;
			}
			set
			{
				mTopicID = value;
			}
		}

		[CodeGenDefaultValue(-1)]
		public int IterationID
		{
			get
			{
				return mIterationID;
			}
			set
			{
				mIterationID = value;
			}
		}


		
		public string Name
		{
			get
			{
				return mBucketName;
			}
			set
			{
				mBucketName = value;
			}
		}
		
		
		/// <summary>
		/// The setter parses only when Question resolves; otherwise the string waits and is parsed
		/// when a question is set through Question.
		/// </summary>
		public string UnCheckedAnswersByID
		{
			get
			{
				return mUnCheckedAnswersByID;
			}
			set
			{
				mUnCheckedAnswersByID = value;
				if (Question != null)
				{
					RefreshUncheckedIDs();
				}
			}
		}


        /// <summary>
        /// With a null helper, only a Pivot bucket parses the string into the tree and the string
        /// stays as given. With a helper, stale rows are trimmed and the string is replaced by the
        /// trimmed tree's serialization. On a non-Pivot bucket with a helper the string becomes the
        /// serialization of the current tree, which this call did not rebuild.
        /// </summary>
        public void SetFilteredBucketsString(MetaBucketsHelper inHelper, string inValue)
        {
            mFilteredBucketsString = inValue;
            RefreshFilteredRows(inHelper);
            if (inHelper != null)
            {
                // Remove Unused Questions
                mFilteredBucketsString = GetFilteredBucketsAsString();
            }
        }

		public int DefaultQuota
		{
			get
			{
				return mDefaultQuota;
			}
			set
			{
				mDefaultQuota = value;
			}
		}
		
		public eMetaBucketType Type
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}
		
		/// <summary>
		/// The setter does not touch the cached mQuestion, so Question keeps returning the earlier
		/// object if one was cached.
		/// </summary>
		public int QuestionID
		{
			get
			{
				return mQuestionID;
			}
			set
			{
				mQuestionID = value;
			}
		}
		#endregion

		#region Collections
		public IMetaBucketsRO MetaBucketsRO {
			get { return MetaBuckets; }
		}
		/// <summary>
		/// The first read runs Load while mLoaded is false. The setter leaves mLoaded unchanged, so
		/// a value assigned before that first read is replaced when Load runs.
		/// </summary>
		[CodeGen()]
		public MetaBuckets MetaBuckets
		{
			get
			{
				if (!mLoaded)
				{
					Load();
				}
				return mMetaBuckets;
			}
			set
			{
				mMetaBuckets = value;
			}
		}

		[CodeGen()]
		public MetaBucketGroups MetaBucketGroups
		{
			get
			{
				if (!mLoaded)
				{
					Load();
				}
				return mMetaBucketGroups;
			}
			set
			{
				mMetaBucketGroups = value;
			}
		}
		#endregion

        #region IsRoot
        public bool IsRoot {
            get { return mID == 0; }
        }
        #endregion
		
		#region ToString
		public override string ToString()
		{
			// Argument 5 is an empty string padded to width 5, giving fixed runs of spaces; {1,-8}
			// left-aligns the type in eight characters, so "Column" gets two trailing spaces.
			return string.Format("[{0}] {1,-8} P[{2}]{5,5}  Q[{3}]:{5,5} {4}", ID, mType.ToString(), ParentID, QuestionID, Name, string.Empty);
		}
		#endregion

		#region SurveyObject Implementation

        /// <summary>
        /// Returns false only for an unknown index. A value of the wrong type is skipped while true
        /// is still returned. SurveyID and ID go through setters that update the subtree, ParentID,
        /// TopicID and IterationID are written straight to the fields, and the filter string is
        /// parsed with no helper, so nothing is trimmed here.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool lRes = true;
            switch (inIdx)
            {
                case (int)eMetaBucketEntries.SurveyID:
                    if (inData is Guid)
                    {
                        SurveyID = (Guid)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.BucketID:
                    if (inData is int)
                    {
                        ID = (int)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.BucketName:
                    if (inData is string)
                    {
                        Name = (string)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.DefaultQuota:
                    if (inData is int)
                    {
                        DefaultQuota = (int)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.Type:
                    // A boxed int unboxes directly to the enum because eMetaBucketType's
                    // underlying type is int.
                    if (inData is int || inData is eMetaBucketType )
                    {
                        Type = (eMetaBucketType)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.QuestionID:
                    if (inData is int)
                    {
                        QuestionID = (int)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.ParentID:
                    if (inData is int)
                    {
                        mParentID = (int)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.UnCheckedAnswersByID:
                    if (inData is string)
                    {
                        UnCheckedAnswersByID = (string)inData;
                    }
                    break;
                case (int)eMetaBucketEntries.FilteredBucket:
                    if (inData is string)
                    {
                        SetFilteredBucketsString(null, (string)inData);
                    }
                    break;
				case (int)eMetaBucketEntries.TopicID:
					if (inData is int)
					{
						mTopicID = (int)inData;
					}
					break;
				case (int)eMetaBucketEntries.IterationID:
					if (inData is int)
					{
						mIterationID = (int)inData;
					}
					break;
                default:
                    lRes = false;
                    break;
            }
            return lRes;
        }

	    

		/// <summary>
		/// Unknown indices return null.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object res = null;
			switch (inIdx)
			{
				case (int)eMetaBucketEntries.SurveyID:
					res = SurveyID;
					break;
				case (int)eMetaBucketEntries.BucketID:
					res = ID;
					break;
				case (int)eMetaBucketEntries.BucketName:
					res = Name;
					break;
				case (int)eMetaBucketEntries.DefaultQuota:
					res = DefaultQuota;
					break;
				case (int)eMetaBucketEntries.Type:
					res = Type;
					break;
				case (int)eMetaBucketEntries.QuestionID:
					res = QuestionID;
					break;
				case (int)eMetaBucketEntries.ParentID:
					res = ParentID;
					break;
				case (int)eMetaBucketEntries.UnCheckedAnswersByID:
					res = UnCheckedAnswersByID;
					break;
				case (int)eMetaBucketEntries.FilteredBucket:
					res = mFilteredBucketsString;
					break;
				case (int)eMetaBucketEntries.TopicID:
					res = mTopicID;
					break;
				case (int)eMetaBucketEntries.IterationID:
					res = mIterationID;
					break;
			}
			return res;
		}

		/// <summary>
		/// Column indices, in the order of sTypes and sNames.
		/// </summary>
		private enum eMetaBucketEntries
		{
			SurveyID,
			BucketID,
			BucketName,
			DefaultQuota,
			Type,
			QuestionID,
			ParentID,
			UnCheckedAnswersByID,
			FilteredBucket,
			TopicID,
			IterationID
		}

		/// <summary>
		/// sTypes, sNames and eMetaBucketEntries must keep the same eleven entries in the same
		/// order, because each column index is used across all three.
		/// </summary>
		static Type[] sTypes = {
					typeof(Guid),
					typeof(int),
					typeof(string),
					typeof(int),
					typeof(int),
					typeof(int),
					typeof(int),
					typeof(string),
					typeof(string),
					typeof(int),
					typeof(int)
								  };

		static string[] sNames = {"SurveyID", "BucketID", "BucketName", "DefaultQuota", "Type", "QuestionID", "ParentID", "UnCheckedAnswersByID", "FilteredBucketsString", "TopicID", "IterationID" };


		/// <summary>
		/// An index outside 0 to 10 makes GetColumnName and GetColumnType throw
		/// IndexOutOfRangeException.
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
		#endregion
		

		#region Load Save

		/// <summary>
		/// Starts this bucket with empty collections and marks them loaded, so no delayed load
		/// replaces them later.
		/// </summary>
		public void InitMetaBuckets()
		{
			mMetaBuckets = new MetaBuckets(this);
			mMetaBucketGroups = new MetaBucketGroups();
			mLoaded = true;
		}

		protected void Load()
		{
			Load(false);
		}


		/// <summary>
		/// Fresh collections are filled from mDataSet when one is held, and a failed load of either
		/// throws. mLoaded and mDataSet change only after both succeed, so after a throw the next
		/// property read tries again.
		/// </summary>
		protected void Load(bool inFullLoad)
		{
			mMetaBuckets = new MetaBuckets(this);
			mMetaBucketGroups = new MetaBucketGroups();
			if (mDataSet != null && !mMetaBuckets.LoadFromDataSet(mDataSet, inFullLoad))
			{
				throw new System.Exception("Delay Load failed on MetaBuckets");
			}
			if (mDataSet != null && !mMetaBucketGroups.LoadFromDataSet(mDataSet, inFullLoad))
			{
				throw new System.Exception("Delay Load failed on MetaBucketGroups");
			}
			mLoaded = true;
			mDataSet = null;
		}

		/// <summary>
		/// Keeps the DataSet and sets up empty collections; a full load fills them now, otherwise
		/// they fill on the first read of MetaBuckets or MetaBucketGroups. A failed full load
		/// throws rather than returning false.
		/// </summary>
		public override bool LoadNestedCollections(DataSet inSet, bool inFullLoad, bool inIgnoreInactives)
		{
			mDataSet = inSet;
			mMetaBuckets = new MetaBuckets(this);
			mMetaBucketGroups = new MetaBucketGroups();
			if (inFullLoad)
			{
				Load(true);
			}
			else
			{
				mLoaded = false;
			}

			return true;
		}
		
		/// <summary>
		/// Only the root, ID 0, is written, wrapped in a RootMetaBucket; any other bucket returns
		/// false.
		/// </summary>
		public bool SaveRoot(ref DataSet ioSet)
		{
			bool res = false;
			if (IsRoot)
			{
                RootMetaBucket lBucket = new RootMetaBucket(this);
				res = lBucket.SaveToDataSet(ref ioSet);
			}
			return res;
		}

		/// <summary>
		/// The &amp;&amp; short-circuits, so groups are not saved when saving the children fails.
		/// </summary>
		public override bool SaveNestedCollections(ref DataSet ioSet)
		{
			return MetaBuckets.SaveToDataSet(ref ioSet) && MetaBucketGroups.SaveToDataSet(ref ioSet);
		}
		#endregion
		

		#region Validate
		/// <summary>
		/// Resolves each child's question and topic through the helper and recurses, stopping at
		/// the first child that gives false. The result for a bucket with a question is taken from
		/// a comparison of the child's stored unchecked string with its rebuilt form. A Pivot
		/// child without a question compares its own stored and rebuilt filter strings.
		/// </summary>
		public bool ValidateStructure(MetaBucketsHelper inHelper)
		{
			bool res = true;
			if (mMetaBuckets != null)
			{
				Question lQ = null;
				Topic lT = null; 
				foreach (MetaBucket lBucket in mMetaBuckets)
				{
					// Reset for each child so a topic found for one child is never set on the
					// next.
					lT = null;
					if (lBucket.mQuestionID != -1)
					{
						// TryGetValue leaves lQ null on a miss, and the short-circuit means Topics
						// is read only after a hit; lT is assigned inside the condition.
						if (!inHelper.QIDS.TryGetValue(lBucket.mQuestionID, out lQ) || (lBucket.TopicID != -1 && (lT = lQ.Topics.GetTopicByID(lBucket.TopicID)) == null))
						{
							res = false;
						}
						else
						{
							// Setting Question rebuilds the child's UnCheckedIDs, which drops IDs
							// that are not answers of the question.
							lBucket.Question = lQ; // Explicit set.
							lBucket.Topic = lT;
							// Example: stored "3;99" where 99 is not an answer rebuilds as "3", so
							// the strings differ and validation fails.
							res = lBucket.mUnCheckedAnswersByID == lBucket.GetIDsAsString();
						}
					}
					else if (lBucket.mType == eMetaBucketType.Pivot)
                    {
                        // Trimming stale rows and serializing again gives a different string when
                        // any row was removed.
                        lBucket.RefreshFilteredRows(inHelper);
						res = lBucket.mFilteredBucketsString == lBucket.GetFilteredBucketsAsString();
					}
					if (!res)
					{
						break;
					}
					else
					{
						res = lBucket.ValidateStructure(inHelper);
						if (!res)
						{
							break;
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Replaces the dictionary rather than clearing it, and keeps only IDs that are answers of
		/// Question. int.Parse throws FormatException on any non-numeric piece, including the empty
		/// piece after a trailing ';'. Callers check Question for null first, because it is read
		/// for every piece.
		/// </summary>
		private void RefreshUncheckedIDs()
		{
			UnCheckedIDs = new Dictionary<int, Answer>();
			if (!string.IsNullOrEmpty(mUnCheckedAnswersByID))
			{
				String[] lArr = UnCheckedAnswersByID.Split(';');
				foreach (String i in lArr)
				{
					Answer lAnswer = null;
					int lAID = int.Parse(i);
					if (Question.Answers.FindByID(lAID, out lAnswer) != -1)
					{
						UnCheckedIDs[lAID] = lAnswer;
					}
				}
				
			}
		}

        #endregion

        #region Filters
        /// <summary>
        /// Only Pivot buckets change anything. An empty string gives an empty tree. Without a
        /// helper the string is parsed and kept whole. With a helper each row is checked by the
        /// callback: true marks it stale and false keeps it.
        /// </summary>
        public void RefreshFilteredRows(MetaBucketsHelper inHelper)
        {
            int[] lIndices;
            if (mType == eMetaBucketType.Pivot)
            {
                if (!string.IsNullOrEmpty(mFilteredBucketsString))
                {
                    mFilteredBuckets = HashTreeNode<string>.CreateFromString(mFilteredBucketsString);
                    if (inHelper != null)
                    {
                        mFilteredBuckets.TraverseTrim(delegate(string inRow)
                        {
                            if (!string.IsNullOrEmpty(inRow))
                            {
                                List<BucketDependency> lDeps;
                                try
                                {
                                    // The bucket's own ID is put in front because
                                    // GetBucketDependencies reads the first ';'-separated part as
                                    // the bucket ID: mID 4 and row "Q12:..." give "4;Q12:...".
                                    lDeps = GetBucketDependencies(mSurvey, mID + ";" + inRow, inHelper, out lIndices);
                                }
                                catch (KeyNotFoundException)
                                {
                                    // A row naming a question that no longer exists is stale.
                                    return true;
                                }
                                // A row is kept only when it resolves to exactly one dependency
                                // with a question and either an answer or a bucket.
                                if (lDeps.Count == 1 && lDeps[0].Question != null && (lDeps[0].Answer != null || lDeps[0].MetaBucket != null))
                                {
                                    return false;
                                }
                                return true;
                            }
                            // Empty rows, such as the root's value, are kept.
                            return false;
                        });
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    mFilteredBuckets = new HashTreeNode<string>(string.Empty);
                }
                return;
            }
            return;
        }

        /// <summary>
        /// The short-ID label comes first, even when a topic is given; otherwise a topic's text is
        /// used over the question's. Example: mIdx 2 with the question index shown gives "(3) [VAR]
        /// text".
        /// </summary>
        public static string GetProperQuestionText(Question inQuestion, bool inShowShortID, bool inShowQuestionIndex, Topic inTopic, bool inShowQText)
        {
            if (inShowShortID)
            {
                return string.Format(kLabelFormatShortID, inQuestion.mIdx + 1, inQuestion.mDescription, inQuestion.ShortID);
            }
            else if (inTopic != null)
            {
                if (inShowQuestionIndex)
                {
                    return string.Format(kLabelFormatQuestionIndex, inQuestion.mIdx + 1, inTopic.VariableName, inTopic.TranslatedText);
                }
                else
                {
                    return inTopic.TranslatedText;
                }
            }
            else 
            {
                if (inShowQuestionIndex)
                {
                    return string.Format(kLabelFormatQuestionIndex, inQuestion.mIdx + 1, inQuestion.VariableName, inQuestion.TranslatedText);
                }
                else
                {
                    return inQuestion.TranslatedText;
                }
            }
        }
        
        /// <summary>
        /// Starts the walk with an empty map from question ID to topic ID, shared by the whole
        /// tree.
        /// </summary>
        public void FilterTree()
        {
            Dictionary<int, int> lDic = new Dictionary<int, int>();
            FilterTree(lDic);
        }
        /// <summary>
        /// Walks children from last to first so RemoveAt never moves a child not yet visited. A
        /// bucket repeating a question and topic already recorded anywhere earlier in the walk is
        /// removed, so among siblings the last one is kept. The map holds one topic per question,
        /// so question 5 seen with topic 1 and then topic 2 no longer matches a later topic 1.
        /// Column and Row buckets without a question are removed, and other buckets without a
        /// question are kept but not searched below.
        /// </summary>
        private void FilterTree(Dictionary<int, int> inUsedQuestionIDs)
        {
            for (int i = MetaBuckets.Count - 1; i >= 0; i--)
            {
                if (MetaBuckets[i].QuestionID != -1)
                {
                    //remove repeated bucket.
                    int lTID;
                    if (inUsedQuestionIDs.TryGetValue(MetaBuckets[i].QuestionID, out lTID) && lTID == MetaBuckets[i].TopicID)
                    {
                        MetaBuckets.RemoveAt(i);
                    }
                    else
                    {
                        inUsedQuestionIDs[MetaBuckets[i].QuestionID] = MetaBuckets[i].TopicID;
                        MetaBuckets[i].FilterTree(inUsedQuestionIDs);
                    }
                }
                else
                {
                    switch (MetaBuckets[i].Type)
                    {
                        case eMetaBucketType.Unassigned:
                            break;
                        case eMetaBucketType.Column:
                        case eMetaBucketType.Row:
                            //Remove col/row without question.
                            MetaBuckets.RemoveAt(i);
                            break;
                        case eMetaBucketType.Pivot:
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The part before the first ';' is read as the bucket ID passed to TryGetMetaBucket, or -1
        /// for an empty hash. For each step of the iterator, American and MultiTopics questions add
        /// a dependency on an answer. The two select types add one only when the helper finds a
        /// bucket. Every step, whether it added a dependency or not, adds the question's mIdx to
        /// the indices. The dependencies are then reversed and the indices are not, so the two
        /// lists need not line up.
        /// </summary>
        public static List<BucketDependency> GetBucketDependencies(Survey inSurvey, string inHash, MetaBucketsHelper inHelper, out int[] refIndicides)
        {
            List<int> lIndices = new List<int>();
            List<BucketDependency> lDependencies = new List<BucketDependency>();
            Question lQ;
            MetaBucket lMB;
            MetaBucketsHelper.HashIterator it = new MetaBucketsHelper.HashIterator(inHash);

            int lXID = inHash.Length > 0 ? XmlConvert.ToInt32(inHash.Substring(0, inHash.IndexOf(";"))) : -1;
            while (it.Next())
            {
                // Questions not yet in the helper cache are looked up in the survey and cached. A
                // failed lookup is not cached and throws, so the caller can drop the whole hash.
                if (!inHelper.QIDS.TryGetValue(it.qID, out lQ))
                {
                    lQ = inSurvey.Questions.GetQuestionByID(it.qID);
                    if (lQ == null)
                    {
                        throw new KeyNotFoundException(string.Format("Question ID[{0}] not found", it.qID));
                    }
                    inHelper.QIDS[it.qID] = lQ;
                }
                switch (lQ.QuestionType)
                {
                    case eQuestionType.eqtAmerican:
                        lDependencies.Add(new BucketDependency(lQ, it.aID, -1));
                        break;
                    case eQuestionType.eqtMultiSelect:
                        if (inHelper.TryGetMetaBucket(lXID, it.iID, it.qID, it.tID,  out lMB))
                        {
                            lDependencies.Add(new BucketDependency(lQ, lMB, it.aID, -1));
                        }
                        break;
                    case eQuestionType.eqtMultiTopics:
                        lDependencies.Add(new BucketDependency(lQ, it.aID, it.tID));
                        break;
                    case eQuestionType.eqtMultiTopicsSelect:
                        if (inHelper.TryGetMetaBucket(lXID, it.iID, it.qID, it.tID, out lMB))
                        {
                            lDependencies.Add(new BucketDependency(lQ, lMB, it.aID, it.tID));
                        }
                        break;
                }

                lIndices.Add(lQ.mIdx);
            }
            refIndicides = lIndices.ToArray();
            lDependencies.Reverse();
            return lDependencies;
        }

        /// <summary>
        /// Scans backward for each 'Q' and reads the digits up to the next ':' as a question ID,
        /// adding the mapped index for known IDs. Example: "Q3:1;Q7:2" finds Q at 5 and reads "7",
        /// then searches from 3, finds Q at 0 and reads "3", so indices come out in reverse order.
        /// The next search ends two characters before each 'Q', skipping it and the separator
        /// before it. XmlConvert.ToInt32 throws FormatException on non-digits.
        /// </summary>
        public static void GetBucketDependencies(string inHash, Dictionary<int, int> inQIDtoQIdx, List<int> ioIndexes)
        {
            int lQIter, lIQIDEnd, lIQIDStart;
            lQIter = lIQIDEnd = inHash.Length - 1;

            while (lIQIDEnd >= 0 && (lQIter = inHash.LastIndexOf('Q', lIQIDEnd)) != -1 && (lIQIDStart = inHash.IndexOf(':', lQIter)) != -1)
            {
                int lQID = XmlConvert.ToInt32(inHash.Substring(lQIter + 1, lIQIDStart - lQIter - 1));
                int lIdx;
                if (inQIDtoQIdx.TryGetValue(lQID, out lIdx))
                {
                    ioIndexes.Add(lIdx);
                }
                lIQIDEnd = lQIter - 2;
            }
        }

        /// <summary>
        /// American compares the single chosen answer and MultiTopics compares the choice made for
        /// the dependency's topic, with -1 when there is none. The select types test the chosen set
        /// against the bucket's groups. Any other type, or a select type with no bucket, gives
        /// false.
        /// </summary>
        public static bool CalcBucket(BucketDependency inDependency, SubjectAnswer inSubjectAnswer)
        {
            bool lRes = false;
            if (inDependency.Question.QuestionType == eQuestionType.eqtAmerican)
            { 
                // The Const was set.
                lRes = inDependency.AnswerID == inSubjectAnswer.IDAnswer;
            }
            else if (inDependency.Question.QuestionType == eQuestionType.eqtMultiSelect && inDependency.MetaBucket != null)
            {                
                lRes = CalcBucketGroups(inDependency, new HashSet20<int>(inSubjectAnswer.GetChoicesIDs().UnSortedData));
            }
            else if (inDependency.Question.QuestionType == eQuestionType.eqtMultiTopics)
            {                
                // For MT there's one one possiblie answer per a 'ITopic'.
                lRes = inDependency.AnswerID == inSubjectAnswer.GetChoicesIDs().GetProperChoice(inDependency.Topic, -1);
            }
            else if (inDependency.Question.QuestionType == eQuestionType.eqtMultiTopicsSelect && inDependency.MetaBucket != null)
            {                
                lRes = CalcBucketGroups(inDependency, new HashSet20<int>(inSubjectAnswer.GetChoicesMultiIDs().GetProperChoice(inDependency.Topic, null)));
            }
            return lRes;
        }

        /// <summary>
        /// Only the first group with the dependency's GroupID that is active is tested. A non-main
        /// group that matches is cancelled when any other group matches the same choices, whatever
        /// that group's IsActive. Example: main A with {1, 2}, B with {2, 3}, dependency on B:
        /// choices {2} give false because A matches too, and choices {3} give true.
        /// </summary>
        private static bool CalcBucketGroups(BucketDependency inDependency, HashSet20<int> choices)
        {
            bool lRes = false;
            //We look at the active group matching the path.
            foreach (MetaBucketGroup lGroup in inDependency.MetaBucket.MetaBucketGroups)
            {
                if (lGroup.ID == inDependency.GroupID && lGroup.IsActive)
                {
                    lRes = CheckMetaBucketGroup(lGroup, choices);
                    if (lRes && !lGroup.IsMain && lGroup.IsActive)
                    {
                        //If another group also matches the choices, this one doesn't count.
                        foreach (MetaBucketGroup lCGroup in inDependency.MetaBucket.MetaBucketGroups)
                        {
                            if (lGroup != lCGroup && CheckMetaBucketGroup(lCGroup, choices))
                            {
                                lRes = false;
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            return lRes;
        }

        /// <summary>
        /// True when any answer of the group was chosen; a group with no answer IDs never matches.
        /// </summary>
        private static bool CheckMetaBucketGroup(MetaBucketGroup inGroup, HashSet20<int> inChoices)
        {
            bool lRes = false;
            foreach (int lAID in inGroup.AnswerIDs)
            {
                if (inChoices.Contains(lAID))
                {
                    lRes = true;
                    break;
                }
            }
            return lRes;
        }
        #endregion

        #region Entity
        /// <summary>
        /// American and MultiTopics yield the question's answers minus the unchecked ones. Other
        /// types yield one new Answer for each active group, with the group's ID and name and an
        /// Index counting from 1. The body runs lazily, and each enumeration creates new Answer
        /// objects.
        /// </summary>
        public IEnumerable<Answer> GetEffectiveAnswers()
        {
            #region Entity Code
            if (Question.QuestionType == eQuestionType.eqtAmerican || Question.QuestionType == eQuestionType.eqtMultiTopics)
            {
                foreach (Answer lAnswer in Question.Answers)
                {
                    if (HasUncheckedID(lAnswer.ID)) continue;
                    yield return lAnswer;
                }
            }
            else
            {
                int i = 1;
                foreach (MetaBucketGroup lGroup in MetaBucketGroups)
                {
                    if (lGroup.IsActive)
                    {
                        Answer lAnswer = new Answer(Question, true);
                        lAnswer.Text = lGroup.Name;
                        lAnswer.ID = lGroup.ID;
                        lAnswer.Index = i++;
                        yield return lAnswer;
                    }
                }
            }
            #endregion
        }
        public int GetEffectiveAnswersCount()
        {
            // Equals the number of answers GetEffectiveAnswers yields only while every unchecked
            // ID is an answer of the question; AddUnCheckedID accepts any ID.
            if (Question.QuestionType == eQuestionType.eqtAmerican || Question.QuestionType == eQuestionType.eqtMultiTopics)
            {
                return Question.Answers.Count - GetUncheckedIDsCount();
            }
            else
            {
                int res = 0;
                foreach (MetaBucketGroup lGroup in MetaBucketGroups)
                {
                    if (lGroup.IsActive)
                    {
                        res++;
                    }
                }
                return res;
            }
        }
        #endregion
        #endregion
    }
}
