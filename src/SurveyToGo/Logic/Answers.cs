using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Net20 = System.Net20;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Orders answers by their Index property, ascending; a negative result means x sorts first.
	/// Both arguments must be Answer instances or the casts throw.
	/// </summary>
	public class AIdxComparer : IComparer
	{
		private static AIdxComparer sThis;
		public static AIdxComparer Instance
		{
			get
			{
				// Lazy creation without a lock: two threads racing here can each build an
				// instance, which is harmless because the comparer holds no state.
				if (sThis == null)
				{
					sThis = new AIdxComparer();
				}
				return sThis;
			}
		}

		private AIdxComparer()
		{
		}

		public int Compare(
			object x,
			object y
			)
		{
			// Subtraction cannot overflow in practice because loaded rows are filtered to Idx >=
			// 0, so both operands are non-negative.
			return ((Answer)x).Index - ((Answer)y).Index;
		}
	}

	/// <summary>
	/// Answer list owned by either a question or a scale, never both; every add and load re-points
	/// each answer at that owner.
	/// </summary>
	public class Answers : SurveyObjectCollection, IEnumerable<Answer>, IAnswersRO
	{
		private Question mQuestion;
		private SurveyScale mScale;
		private static string sTableName = "Answers";

		protected override string GetTableName()
		{
			return sTableName;
		}

		protected override SurveyObject CreateNewObject()
		{
			return new Answer();
		}

		public bool HasExtendScreenGoodAnswers()
		{
			bool retval = false;
			foreach (Answer a in this.List)
			{
				if (a.ExtendScreenGoodAnswer)
				{
					retval = true;
					break;
				}
			}
			return retval;
		}

		public int ExtendScreenHiddenAnswerCount
		{
			get
			{
				int retval = 0;
				foreach (Answer a in this.List)
				{
					if (a.ExtendScreenHidden)
					{
						retval++;
					}
				}
				return retval;
			}
		}

		public int GetNextAnswerID()
		{
			// With neither owner set, mScale is null too and this call throws.
			if (this.mQuestion == null)
			{
				return this.mScale.GetNextAnswerID();
			}
			else
			{
				return this.mQuestion.GetNextAnswerID();
			}
		}

		protected override string GetSelectStatment(DataTable inTable, bool inIgnoreInactives)
		{
			// The IsScale filter is only added when the table actually has that column, so older
			// tables without it still load.
			bool isScale = inTable != null && inTable.Columns.Contains("IsScale");
			if (this.mQuestion != null)
			{
				// Question answers and scale answers share one table and are told apart by IsScale
				// 0 versus 1; Deleted is written as the text '0' or '1' to match the owner's
				// state.
				return string.Format("(QuestionID = {0}) AND (SurveyID = '{1}') AND (Deleted = '{2}') AND (Idx >= 0)" + (isScale ? " AND (IsScale = 0)" : string.Empty) + (inIgnoreInactives ? " AND (IsActive = 1)" : string.Empty),
					this.mQuestion.ID, this.mQuestion.SurveyID, (this.mQuestion.Deleted ? 1 : 0).ToString());
			}
			else if (this.mScale != null)
			{
				return string.Format("(QuestionID = {0}) AND (SurveyID = '{1}') AND (Deleted = '{2}') AND (Idx >= 0)" + (isScale ? " AND (IsScale = 1)" : string.Empty) + (inIgnoreInactives ? " AND (IsActive = 1)" : string.Empty),
					this.mScale.ScaleID, this.mScale.SurveyID, (this.mScale.Deleted ? 1 : 0).ToString());
			}
			else
			{
				// No owner means no filter string; the base loader decides what that yields.
				return null;
			}
		}

		protected internal override IComparer GetComparer()
		{
			return AIdxComparer.Instance;
		}

		protected override string GetSortStatement(DataTable inTable)
		{
			return "Idx ASC";
		}

		public Answers(Question inQuestion)
		{
			this.mQuestion = inQuestion;
		}

		public Answers(SurveyScale inScale)
		{
			this.mScale = inScale;
		}

		public void Add(Answer inAns)
		{
			// The owner is assigned after the answer is already in the list, so it is in the
			// collection even if the property setter throws.
			this.List.Add(inAns);
			if (this.mQuestion != null)
			{
				inAns.Question = this.mQuestion;
			}
			else if (this.mScale != null)
			{
				inAns.Scale = this.mScale;
			}
		}

		public Answer AddNew()
		{
			Answer ans = null;
			if (this.mQuestion != null)
			{
				ans = new Answer(this.mQuestion, false);
			}
			else
			{
				if (this.mScale != null)
				{ 
					ans = new Answer(this.mScale, false);
				}
				else
				{
					// Answer with no owner; Add then leaves its Question and Scale untouched.
					ans = new Answer(false);
				}				
			}
			this.Add(ans);
			return ans;
		}

		/// <summary>
		/// Inserts an item to the list at a specified index
		/// </summary>
		/// <param name="inIdx">The zero-based index at which item should be 
		/// inserted.</param>
		/// <param name="inAns">Item to add.</param>
		public void Insert(int inIdx, Answer inAns)
		{
			// Unlike Add, Insert does not set the answer's Question or Scale, so the caller must
			// do it.
			this.List.Insert(inIdx, inAns);
		}

		public void Remove(int inIndex) 
		{
			// Explicit range check so a bad index gives this message rather than the list's own
			// exception.
			if (inIndex > Count - 1 || inIndex < 0)
				throw new IndexOutOfRangeException("Answer does not exist");
			else
				List.RemoveAt(inIndex);
		}

		public Answer this[int index]
		{
			get
			{
				return (Answer)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public IAnswerRO GetAnswerRO(int index)
		{
			return this[index];
		}		

		public override bool LoadFromDataSet(DataSet inDataSet, bool inFullLoad, bool inIgnoreInactives)
		{
			// Owner links are only restored when the base load reports success; on failure the
			// list is left as the base loader left it.
			bool retval = base.LoadFromDataSet(inDataSet, inFullLoad, inIgnoreInactives);
			if (retval)
			{
				foreach (Answer ans in this.List)
				{
					if (this.mQuestion != null)
					{
						ans.Question = this.mQuestion;
					}
					else if (this.mScale != null)
					{
						ans.Scale = this.mScale;
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Loads Answers from XML file
		/// </summary>
		/// <param name="inReader">Represent the data source</param>
		public override bool LoadFromNestedXmlReader(XmlReader inReader, bool inAddToList = true, bool inUseNames = false, SurveyObjectCollection.ObjectReady inHandler = null)
		{
			bool retval = base.LoadFromNestedXmlReader(inReader, inAddToList, inUseNames, inHandler);
			if (retval)
			{
				foreach (Answer ans in this.List)
				{
					// The flag is raised around the owner assignment while loading from XML and
					// lowered straight after, so setters can tell a load from a user edit.
					ans.mXMLLoading = true;
					if (this.mQuestion != null)
					{
						ans.Question = this.mQuestion;
					}
					else if (this.mScale != null)
					{
						ans.Scale = this.mScale;
					}
					ans.mXMLLoading = false;
				}
			}
			return retval;			
		}

		public bool IsSameStructure(Answers inAnswers)
		{
			bool retval = true;
			bool exists = false;
			// Different counts fail at once; otherwise every answer must find a partner with the
			// same ID and a matching structure. Duplicate IDs in the other list are not detected.
			if (this.List.Count == inAnswers.List.Count)
			{
				foreach (Answer ans1 in this.List)
				{
					exists = false;
					foreach (Answer ans2 in inAnswers.List)
					{
						if (ans1.ID == ans2.ID)
						{
							exists = true;
							retval = ans1.IsSameStructure(ans2);
							break;
						}
					}
					if (!exists || !retval)
					{
						retval = false;
						break;
					}
				}
			}
			else
			{
				retval = false;
			}
			return retval;
		}

		public bool GetAnswerByShortID(string inShortID, out Answer outAnswer)
		{
			outAnswer = null;
			foreach (Answer a in this.List)
			{
				// Case-insensitive match; the first hit wins when short IDs repeat.
				if (string.Compare(a.ShortID, inShortID, true) == 0)
				{
					outAnswer = a;
					break;
				}
			}
			return outAnswer != null;
		}

		public bool GetAnswerROByShortID(string inShortID, out IAnswerRO outAnswer)
		{
			Answer ans;
			bool retval = this.GetAnswerByShortID(inShortID, out ans);
			outAnswer = ans;
			return retval;
		}

		public int FindByText(string inText)
		{
			Answer outAns;
			return this.FindByText(inText, out outAns);
		}

		public int FindByText(string inText, out Answer outAnswer)
		{
			int retVal = -1;
			outAnswer = null;
			// Only the search text is trimmed, not the stored answer texts, so an answer saved
			// with padding never matches. Null search text matches only answers whose Text is
			// null.
			inText = inText != null ? inText.Trim() : null;
			for (int ansIdx = 0; retVal == -1 && ansIdx < this.List.Count; ansIdx++)
			{
				if (string.Compare(((Answer)this.List[ansIdx]).Text, inText, true) == 0)
				{
					retVal = ansIdx;
					outAnswer = (Answer)this.List[ansIdx];
				}
			}
			return retVal;
		}

		public int FindByTextRO(string inText, out IAnswerRO outAnswer)
		{
			Answer ans;
			int retval = this.FindByText(inText, out ans);
			outAnswer = ans;
			return retval;
		}

		/// <summary>
		/// Searches for answer with specified index.
		/// </summary>
		/// <param name="inIdx">Answer index.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
		public int FindByIndex(int inIdx)
		{
			Answer outAns;
			return this.FindByIndex(inIdx, out outAns);
		}

		/// <summary>
		/// Searches for answer with specified index.
		/// </summary>
		/// <param name="inIdx">Answer index.</param>
		/// <param name="outAnswer">On return will be the answer found with the specified index.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
		public int FindByIndex(int inIdx, out Answer outAnswer)
		{
			int retVal = -1;
			outAnswer = null;
			Answer ans = null;
			for (int ansIdx = 0; retVal == -1 && ansIdx < this.List.Count; ansIdx++)
			{
				ans = (Answer)this.List[ansIdx];
				// Inactive answers are skipped, and the result is the list position, not the Index
				// value. For example, Index 5 stored third in the list returns 2.
				if (ans.IsActive && ans.Index == inIdx)
				{
					retVal = ansIdx;
					outAnswer = (Answer)this.List[ansIdx];
				}
			}
			return retVal;
		}

		public int FindByIndexRO(int inIdx, out IAnswerRO outAnswer)
		{
			Answer ans;
			int retval = this.FindByIndex(inIdx, out ans);
			outAnswer = ans;
			return retval;
		}

		/// <summary>
		/// Searches for answer with specified dimensions name, case-insensitive.
		/// </summary>
		/// <param name="inDimName">Dimensions name.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
		public int FindByDimensionsName(string inDimName)
		{
			Answer outAns;
			return this.FindByDimensionsName(inDimName, out outAns);
		}

		/// <summary>
		/// Searches for answer with specified dimensions name, case-insensitive.
		/// </summary>
		/// <param name="inDimName">Dimensions name.</param>
		/// <param name="outAnswer">On return will be the answer found with the specified dimensions name.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
		public int FindByDimensionsName(string inDimName, out Answer outAnswer)
		{
			int retVal = -1;
			outAnswer = null;
			for (int ansIdx = 0; retVal == -1 && ansIdx < this.List.Count; ansIdx++)
			{
				// Throws if an answer's DimensionsName is null.
				if (((Answer)this.List[ansIdx]).DimensionsName.Equals(inDimName, StringComparison.InvariantCultureIgnoreCase))
				{
					retVal = ansIdx;
					outAnswer = (Answer)this.List[ansIdx];
				}
			}
			return retVal;
		}

		public int FindByDimensionsNameRO(string inDimName, out IAnswerRO outAnswer)
		{
			Answer ans;
			int retval = this.FindByDimensionsName(inDimName, out ans);
			outAnswer = ans;
			return retval;
		}

		/// <summary>
		/// Searches for answer with specified coding.
		/// </summary>
		/// <param name="inCoding">Answer coding.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
		public int FindByCoding(decimal inCoding)
		{
			Answer outAns;
			return this.FindByCoding(inCoding, out outAns);
		}

		/// <summary>
		/// Searches for answer with specified coding.
		/// </summary>
		/// <param name="inCoding">Answer coding.</param>
		/// <param name="outAnswer">On return will be the answer found with the specified coding.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
		public int FindByCoding(decimal inCoding, out Answer outAnswer)
		{
			int retVal = -1;
			outAnswer = null;
			for (int ansIdx = 0; retVal == -1 && ansIdx < this.List.Count; ansIdx++)
			{
				// Exact decimal equality, so 1.0 and 1 match, since decimal compares by value.
				if (((Answer)this.List[ansIdx]).Coding == inCoding)
				{
					retVal = ansIdx;
					outAnswer = (Answer)this.List[ansIdx];
				}
			}
			return retVal;
		}
		public int FindByCodingRO(decimal inCoding, out IAnswerRO outAnswer)
		{
			Answer ans;
			int retval = this.FindByCoding(inCoding, out ans);
			outAnswer = ans;
			return retval;
		}

		/// <summary>
		/// Searches for the answer with specified ID.
		/// </summary>
		/// <param name="inID">Answer ID.</param>
        /// <param name="inScaleID">Scale ID the answer belongs to.</param>
		/// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
        public int FindByID(int inID, int inScaleID)
        {
            Answer outAns;
            return this.FindByID(inID, inScaleID, out outAns);
        }

        /// <summary>
        /// Searches for the answer with specified ID.
        /// </summary>
        /// <param name="inID">Answer ID.</param>
        /// <param name="outAnswer">On return will be the answer found with the specified ID.</param>
        /// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
        public int FindByID(int inID, out Answer outAnswer)
        {
            // -1 stands for "no scale"; the scale ID is never used in the lookup below anyway.
            return this.FindByID(inID, -1, out outAnswer);
        }

		public int FindByIDRO(int inID, out IAnswerRO outAnswer)
		{
			Answer ans;
			int retval = this.FindByID(inID, out ans);
			outAnswer = ans;
			return retval;
		}

		/// <summary>
		/// Searches for the answer with specified ID and returns it (not the index)
		/// </summary>
		/// <param name="inID">Answer ID.</param>
		/// <returns>Answer</returns>
		public Answer FindByID(int inID)
		{
			Answer ans;
			int index = this.FindByID(inID, -1, out ans);
			return ans;
		}

		public IAnswerRO FindByIDRO(int inID)
		{
			return this.FindByID(inID);
		}

        /// <summary>
        /// Searches for the answer with specified ID.
        /// </summary>
        /// <param name="inID">Answer ID.</param>
        /// <param name="inScaleID">Scale ID the answer belongs to.</param>
        /// <param name="outAnswer">On return will be the answer found with the specified ID.</param>
        /// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
        public int FindByID(int inID, int inScaleID, out Answer outAnswer)
        {
            int retVal = -1;
            outAnswer = null;
            int ansIdx = 0;
            foreach (Answer a in this.List)
            {
                // Inactive answers are invisible to ID lookup, even when their ID matches.
                if (a.IsActive && a.ID == inID)
                {
                    retVal = ansIdx;
                    outAnswer = a;
                    break;
                }
                ansIdx++;
            }
            return retVal;
        }

		public int FindByIDRO(int inID, int inScaleID, out IAnswerRO outAnswer)
		{
			Answer ans;
			int retval = this.FindByID(inID, inScaleID, out ans);
			outAnswer = ans;
			return retval;
		}

        /// <summary>
        /// Maps an answer ID to its answer and list position. It is built lazily and never cleared;
        /// each hit is checked against the list and searched again when it no longer matches. Only
        /// hits are stored, so misses are searched again every time.
        /// </summary>
        private Dictionary<int, Net20.Tuple20<Answer, int>> mAnswerIDToIndexCache = null;
        private System.Threading.ReaderWriterLock mAnswerIDToIndexCacheLock = new System.Threading.ReaderWriterLock();

        private bool IsCachedAnswerCurrent(int inID)
        {
            Net20.Tuple20<Answer, int> entry = this.mAnswerIDToIndexCache[inID];
            return entry.Item2 >= 0 && entry.Item2 < this.List.Count && object.ReferenceEquals(this.List[entry.Item2], entry.Item1) && entry.Item1.IsActive && entry.Item1.ID == inID;
        }

        /// <summary>
        /// Searches for the answer with specified ID.
        /// </summary>
        /// <param name="inID">Answer ID.</param>
        /// <param name="inScaleID">Scale ID the answer belongs to.</param>
        /// <param name="outAnswer">On return will be the answer found with the specified ID.</param>
        /// <returns>Answer index (not its ID, but index in list) or -1 if the answer doesn't exist.</returns>
        public int FindByIDWithCache(int inID, int inScaleID, out Answer outAnswer)
        {
            int retVal = -1;
            outAnswer = null;
            int ansIdx = 0;
            // Double-checked creation: the second null test under the writer lock stops two
            // threads from each creating a dictionary.
            if (mAnswerIDToIndexCache == null)
            {
                try
                {
                    this.mAnswerIDToIndexCacheLock.AcquireWriterLock(-1);
                    if (mAnswerIDToIndexCache == null)
                        this.mAnswerIDToIndexCache = new Dictionary<int, Net20.Tuple20<Answer, int>>();
                }
                finally
                {
                    this.mAnswerIDToIndexCacheLock.ReleaseLock();
                }
            }
            try
            {
                this.mAnswerIDToIndexCacheLock.AcquireReaderLock(-1);
                if (!this.mAnswerIDToIndexCache.ContainsKey(inID) || !this.IsCachedAnswerCurrent(inID))
                {
                    foreach (Answer a in this.List)
                    {
                        if (a.IsActive && a.ID == inID)
                        {
                            retVal = ansIdx;
                            // Upgrading may briefly release the reader lock, so another thread can
                            // add this ID in between; assigning through the indexer replaces any
                            // entry rather than throwing a duplicate-key exception.
                            System.Threading.LockCookie lockCookie = this.mAnswerIDToIndexCacheLock.UpgradeToWriterLock(-1);
                            this.mAnswerIDToIndexCache[inID] = new Net20.Tuple20<Answer, int>(a, ansIdx);
                            // The lock is downgraded back to reader so the single ReleaseLock in
                            // the finally block frees it correctly.
                            this.mAnswerIDToIndexCacheLock.DowngradeFromWriterLock(ref lockCookie);
                            outAnswer = a;
                            break;
                        }
                        ansIdx++;
                    }
                }
                else
                {
                    retVal = this.mAnswerIDToIndexCache[inID].Item2;
                    outAnswer = this.mAnswerIDToIndexCache[inID].Item1;
                }
            }
            finally
            {
                this.mAnswerIDToIndexCacheLock.ReleaseLock();
            }
            return retVal;
        }

        public int FindByIDWithCacheRO(int inID, int inScaleID, out IAnswerRO outAnswer)
        {
            Answer ans;
            int retval = this.FindByIDWithCache(inID, inScaleID, out ans);
            outAnswer = ans;
            return retval;
        }

        public int GetActiveAnswersCount()
        {
            int retVal = 0;
            for (int ansIdx = 0; ansIdx < this.List.Count; ansIdx++)
            {
                if (((Answer)this.List[ansIdx]).IsActive)
                {
                    retVal++;
                }
            }
            return retVal;
        }

        public static IAnswer[] GetIAnswerArray(Answer[] inArray)
        {
            List<IAnswer> retval = new List<IAnswer>();
            foreach (Answer ans in inArray)
            {
                retval.Add(ans);
            }
            return retval.ToArray();
        }

		public IAnswer[] GetIAnswerArray()
		{
			return this.GetIAnswerList().ToArray();
		}

		public IAnswerRO[] GetIAnswerROArray()
		{
			return this.GetIAnswerROList().ToArray();
		}

        public List<IAnswer> GetIAnswerList(bool inClone = false)
        {
            List<IAnswer> retVal = new List<IAnswer>();
			foreach(Answer a in this.List)
			{
				// Clones are made with a null owner, so callers who ask for them get copies with
				// no question or scale link.
				retVal.Add(inClone ? a.Clone(null, true, true, false) : a);
			}
            return retVal;
        }

		public List<IAnswerRO> GetIAnswerROList(bool inClone = false)
		{
			List<IAnswerRO> retval = new List<IAnswerRO>();
			foreach (Answer a in this.List)
			{
				retval.Add(inClone ? a.Clone(null, true, true, false) : a);
			}
			return retval;
		}

        /// <summary>
        /// Converts answers to string array.
        /// </summary>
        /// <returns>String array.</returns>
        public string[] ToStringArray()
        {
            int i = 0;
            // Sized from Count; this relies on Count matching the number of entries in List.
            string[] retVal = new string[this.Count];
            foreach (Answer a in this.List)
            {
                retVal[i] = a.Text;
                i++;
            }
            return retVal;
        }

		public int[] TranslateAnswerIndicesToAnswerIDs(int inScaleID, params int[] inIndices)
		{
			int[] retVal = null;
			if (inIndices != null)
			{
				retVal = new int[inIndices.Length];
				int i = 0;
				Answer outAns;
				foreach (int idx in inIndices)
				{
					// Indices that are missing or belong to inactive answers become -1 in the same
					// slot, so the output lines up with the input. Null input returns null, not an
					// empty array.
					this.FindByIndex(idx, out outAns);
					if (outAns != null)
						retVal[i] = outAns.ID;
					else retVal[i] = -1;
					i++;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Translates the specified IDs to indices.
		/// </summary>
		/// <param name="inIDs">IDs to translate.</param>
		/// <returns>List of translated IDs. The first one is the original ID and the second one is the index, could be -1 if the answer does not exist.</returns>
		public List<Net20.Tuple20<int, int>> TranslateAnswerIDsToAnswerIndicesListWithCache(int inScaleID, params int[] inIDs)
		{
			List<Net20.Tuple20<int, int>> retVal = null;
			if (inIDs != null)
			{
				retVal = new List<Net20.Tuple20<int, int>>(inIDs.Length);
				Answer outAns;
				foreach (int id in inIDs)
				{
					// A miss gives the pair (-1, -1). A hit's first item is the answer ID, which
					// equals the requested ID.
					int index = this.FindByIDWithCache(id, inScaleID, out outAns);
					if (outAns != null)
						retVal.Add(new Net20.Tuple20<int, int>(outAns.ID, index));
					else retVal.Add(new Net20.Tuple20<int, int>(-1, -1));
				}
			}
			return retVal;
		}

        /// <summary>
        /// Translates the specified IDs to indices.
        /// </summary>
        /// <param name="inIDs">IDs to translate.</param>
        /// <returns>List of translated IDs. The first one is the original ID and the second one is the index, could be -1 if the answer does not exist.</returns>
        public List<Net20.Tuple20<int, int>> TranslateAnswerIDsToAnswerIndicesList(int inScaleID, params int[] inIDs)
        {
            List<Net20.Tuple20<int, int>> retVal = null;
            if (inIDs != null)
            {
                retVal = new List<Net20.Tuple20<int, int>>(inIDs.Length);
                Answer outAns;
                foreach (int id in inIDs)
                {
                    int index = this.FindByID(id, inScaleID, out outAns);
                    if (outAns != null)
                        retVal.Add(new Net20.Tuple20<int, int>(outAns.ID, index));
                    else retVal.Add(new Net20.Tuple20<int, int>(-1, -1));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Translates the specified IDs to absolute indices.
        /// </summary>
        /// <param name="inIDs">IDs to translate.</param>
		/// <returns>List of indices, -1 items are included.</returns>
        public int[] TranslateAnswerIDsToAnswerIndices(int inScaleID, params int[] inIDs)
        {
            int[] retVal = null;
            if (inIDs != null)
            {
                retVal = new int[inIDs.Length];
                int i = 0;
                Answer outAns;
                foreach (int id in inIDs)
                {
                    this.FindByID(id, inScaleID, out outAns);
                    if (outAns != null)
                        retVal[i] = outAns.Index;
                    else retVal[i] = -1;
                    i++;
                }
            }
            return retVal;
        }

		public IEnumerator<Answer> GetEnumerator()
		{
			foreach (Answer a in this.List)
			{
				yield return a;
			}
		}

		public IEnumerator<IAnswerRO> GetEnumeratorRO()
		{
			foreach (Answer ans in this.List)
			{
				yield return ans;
			}
		}
	}
}
