/*
 * Read-only list of bucket names, reached by position, by bucket ID, through an ID-keyed
 * dictionary or by enumeration.
 */
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	#region Public interface

	public interface IBucketNamesRO
	{
        IBucketNameRO GetBucketName(int index);
		int Count { get; }
        IBucketNameRO GetBucketNameROByID(int inBucketID);
        Dictionary<int, IBucketNameRO> BucketIDToBucketNameRO { get; }
		IEnumerator<IBucketNameRO> GetEnumerator();
	}
	#endregion
}
