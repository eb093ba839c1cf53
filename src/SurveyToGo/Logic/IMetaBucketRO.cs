/*
 * Read access to a tree of meta buckets tied to a survey and question, with a pivot, parent links,
 * a tree iterator and sorted chain views. Beside the reads sit add, remove and query members for
 * unchecked IDs and filtered-bucket rows.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	#region Public interface
	public interface IMetaBucketRO
	{
		IMetaBucketRO PivotRO{ get;}
		IEnumerator<IMetaBucketRO> TreeIteratorRO{ get;}
		int GetUncheckedIDsCount();
		int RemoveUnCheckedID(int id);
		/// <summary>
		/// Adding an unchecked ID takes the concrete Answer with it; both this and
		/// RemoveUnCheckedID return an int.
		/// </summary>
		int AddUnCheckedID(int id, Answer answer);
		bool HasUncheckedID(int id);
		string GetIDsAsUserIndexString();
		IMetaBucketRO[] GetMetaBucketsROAsArray(bool inIncludeSelf);
		List<IMetaBucketRO[]> GetSortedMetaBucketsROChains();
		IMetaBucketRO[] GetSortedMetaBucketsRO();
		string GetIDsAsString();
		bool HasFilteredBuckets { get;}
		/// <summary>
		/// Rows are passed as string collections to each filtered-bucket member.
		/// </summary>
		bool HasFilteredBucket(ICollection<string> inRow);
		bool HasFilteredBucketIntersection(ICollection<string> inRow);
		bool RemoveFilteredBucket(ICollection<string> inRow);
		void AddFilteredBucket(ICollection<string> inRow);
		string GetFilteredBucketsAsString();
		Guid SurveyID{ get;}
		IQuestionRO QuestionRO{ get;}
		IMetaBucketRO ParentRO{ get;}
		ISurveyRO SurveyRO{ get;}
		int ParentID{ get;}
		int ID{ get;}
		string Name{ get;}
		string UnCheckedAnswersByID{ get;}
		int DefaultQuota{ get;}
		MetaBucket.eMetaBucketType Type{ get;}
		int QuestionID{ get;}
		IMetaBucketsRO MetaBucketsRO{ get;} 
		bool IsRoot{ get;}
		string ToString();
	}

	public interface IMetaBucketsRO
	{
		string ToString();
		IMetaBucketRO GetBucket(int index);
	}
	#endregion
}
