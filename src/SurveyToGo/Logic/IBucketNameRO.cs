/*
 * Read-only bucket name entry: survey, bucket ID, name, default quota and a hash string, with
 * equality and hashing re-declared.
 */
using System;
using System.Net20;

namespace SurveyToGo.Logic
{
	#region Public interface
	public interface IBucketNameRO
	{
		Guid SurveyID{ get; } 
		int BucketID { get; }
		string Name { get; }
		int DefaultQuota { get; }
		string Hash{ get; }
		bool Equals(object obj);
		int GetHashCode();
		string ToString();
	}
	#endregion
}
