/*
 * Read-only bucket list, reached by index or searched by ID for a concrete Bucket.
 */
namespace SurveyToGo.Logic
{
	#region Public interface
	public interface IBucketsRO
	{
		int FindByID(int inID, out Bucket outBucket);
		Bucket this[int index] { get;}
	}
	#endregion
}
