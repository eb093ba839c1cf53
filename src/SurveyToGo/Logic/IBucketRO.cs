/*
 * Read-only bucket counters for a user and instance: current, target and exceed counts, plus the
 * exceed kind and action from Bucket's nested enums.
 */
using System;

namespace SurveyToGo.Logic
{
	#region Public interface
	public interface IBucketRO
	{
        decimal InstanceID { get; }
        Guid SurveyID { get;}
        string UserID{ get; }
		int BucketID{ get; }
        int CountCurr{ get; }
        int CountTarget { get; }
        int CountExceed { get; }
		Bucket.ExceedActionType ExceedAction { get; }
		Bucket.ExceedType Exceed { get; }
		int GetHashCode();
		bool Equals(object obj);
		string ToString();
		string Name { get; }
	}
	#endregion
}
