/*
 * A position fix with coordinates, speed, altitude and accuracy, plus its provider name,
 * timestamp, mock-provider flag, validity check and a full-info text.
 */
using System;

namespace SurveyToGo.ExecuteEngines
{
	#region public interface ILocation
	public interface ILocation
	{
		double Latitude { get; set; }
		double Longitude { get; set; }
		float Speed { get; set; }
		double Altitude { get; set; }
		double Accuracy { get; set; }

		string Provider { get; }
		DateTime Time { get; set; }
		bool IsFromMockProvider { get; }

		bool IsValid { get; }

		string GetFullInfo();
	}
	#endregion
}
