/*
 * Holds the child meta buckets of one parent bucket, plus a root wrapper. MetaBuckets loads rows
 * matching the parent's survey and ID, excluding the Unassigned type. Add links each bucket to the
 * parent, the parent ID and the survey. RootMetaBucket loads the survey's Unassigned bucket with
 * ParentID -1, and GetRoot returns its first item or a new bucket. IDComparer orders buckets by
 * ID.
 */
using System;
using System.Collections;
using System.Data.Common;

namespace SurveyToGo.Logic
{
	public class MetaBuckets : SurveyObjectCollection, IMetaBucketsRO
	{
		public static string sTableName = "MetaBuckets";
		protected MetaBucket mParent;

		#region Initialization

		public MetaBuckets(MetaBucket inParent) : base()
		{
			mParent = inParent;
		}

		#endregion

		#region Implementation

		protected override string GetTableName()
		{
			return sTableName;
		}

		protected override SurveyObject CreateNewObject()
		{
			return new MetaBucket(mParent);
		}

		public MetaBucket AddNew()
		{
			MetaBucket bucket = new MetaBucket(mParent);
			Add(bucket);
			return bucket;
		}

		protected override string GetSelectStatment()
		{
			// The survey ID is quoted as text and the parent ID is numeric; Unassigned rows are
			// the ones RootMetaBucket's filter selects.
			return string.Format("SurveyID = '{0}' AND ParentID = {1} and Type <> {2}",
				mParent.SurveyID, mParent.ID, (int)MetaBucket.eMetaBucketType.Unassigned);
		}

		public void Add(MetaBucket inBucket)
		{
			List.Add(inBucket);
			inBucket.mParent = mParent;
			inBucket.mParentID = mParent.ID;
			inBucket.mSurvey = mParent.Survey;
		}

		/// <summary>
		/// Throws for any index outside 0 to Count-1 before touching the list.
		/// </summary>
		public void Remove(int index)
		{
			if ((index > Count - 1) || (index < 0))
			{
				throw (new IndexOutOfRangeException("MetaBucket does not exist"));
			}

			List.RemoveAt(index);
		}

		public MetaBucket this[int index]
		{
			get {
				return (MetaBucket)List[index];
			}
		}

		#endregion

		#region IMetaBucketsRO Members

		public IMetaBucketRO GetBucket(int index)
		{
			return this[index];
		}

		#endregion

		/// <summary>
		/// Used for debugging and tracing
		/// </summary>
		public override string ToString()
		{
			string retVal = string.Empty;
			foreach (MetaBucket bucket in this)
			{
				retVal = retVal + bucket.ToString() + "\r\n";
			}
			return retVal;
		}

		public IComparer GetIDComparer()
		{
			return IDComparer.Instance;
		}

		public class IDComparer : IComparer
		{
			private IDComparer() { }
			private static IDComparer sThis;
			public static IDComparer Instance
			{
				get
				{
					// Created on first use; every later call returns the same object.
					if (sThis == null)
					{
						sThis = new IDComparer();
					}
					return sThis;
				}
			}

			public int Compare(object x, object y)
			{
				// Subtracts the IDs: 3 and 7 gives -4, so x sorts first.
				return ((MetaBucket)x).ID - ((MetaBucket)y).ID;
			}
		}
	}

	/// <summary>
	/// Surrogate MetaBuckets root for easier impl of Validation
	/// </summary>
	class RootMetaBucket : SurveyObjectCollection
	{
		private Survey mSurvey;
		private static string sTableName = "MetaBuckets";

		public RootMetaBucket(Survey inSurvey)
		{
			mSurvey = inSurvey;
		}
		public RootMetaBucket(MetaBucket inRoot)
		{
			mSurvey = inRoot.mSurvey;
			List.Add(inRoot);
		}

		protected override string GetTableName()
		{
			return sTableName;
		}

		protected override SurveyObject CreateNewObject()
		{
			return new MetaBucket(mSurvey);
		}

		public MetaBucket GetRoot()
		{
			MetaBucket retVal = null;
			if (this.Count > 0)
			{
				retVal = (MetaBucket)this.List[0];
			}
			else
			{
				// With nothing loaded, a new bucket for the survey is returned without being added
				// to this collection.
				retVal = new MetaBucket(mSurvey);
			}
			return retVal;
		}

		protected override string GetSelectStatment()
		{
			return string.Format("SurveyID = '{0}' AND ParentID = -1 and Type = {1}", mSurvey.ID, (int)MetaBucket.eMetaBucketType.Unassigned);
		}
	}
}
