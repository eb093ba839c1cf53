using System;
using System.Globalization;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// Coordinates given by value (a GPS answer, the subject's position or a script), without
	/// the extended readings of a device fix. Without both angles the coordinates are not valid.
	/// </summary>
	public class SimpleCoordinatesImpl : ISimpleCoordinates
	{
		private DegreesMinutesSeconds mLongitude;
		private DegreesMinutesSeconds mLatitude;
		private string mAddress;
		private bool mIsFake;

		public SimpleCoordinatesImpl()
			: this(null, null, string.Empty, false)
		{
		}

		public SimpleCoordinatesImpl(DegreesMinutesSeconds inLongitude, DegreesMinutesSeconds inLatitude, string inAddress, bool inIsFake)
		{
			mLongitude = inLongitude;
			mLatitude = inLatitude;
			mAddress = inAddress;
			mIsFake = inIsFake;
		}

		#region ISimpleCoordinates Members
		public bool IsEx
		{
			get { return false; }
		}

		public ICoordinates Ex
		{
			get { return null; }
		}

		public bool IsValid
		{
			get { return mLongitude != null && mLatitude != null; }
		}

		public bool IsFake
		{
			get { return mIsFake; }
		}

		public double Latitude
		{
			get { return IsValid ? mLatitude.ToDecimalDegrees() : double.NaN; }
		}

		public double Longitude
		{
			get { return IsValid ? mLongitude.ToDecimalDegrees() : double.NaN; }
		}

		public string LatitudeAsString
		{
			get { return IsValid ? mLatitude.ToString() : string.Empty; }
		}

		public string LongitudeAsString
		{
			get { return IsValid ? mLongitude.ToString() : string.Empty; }
		}

		public string AsString
		{
			get { return IsValid ? string.Format("{0} , {1}", LongitudeAsString, LatitudeAsString) : string.Empty; }
		}

		public string Address
		{
			get { return mAddress; }
		}
		#endregion
	}

	/// <summary>
	/// A location that a script set from coordinates (SetSubjectGPSCoordinates); it carries
	/// the position only and is taken at the moment it is made.
	/// </summary>
	public class SimpleLocation : ILocation
	{
		private ISimpleCoordinates mCoordinates;

		public SimpleLocation(ISimpleCoordinates inCoordinates)
		{
			mCoordinates = inCoordinates;
			Latitude = inCoordinates.Latitude;
			Longitude = inCoordinates.Longitude;
			Time = DateTime.UtcNow;
		}

		#region ILocation Members
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public float Speed { get; set; }
		public double Altitude { get; set; }
		public double Accuracy { get; set; }
		public DateTime Time { get; set; }

		public string Provider
		{
			get { return "Script"; }
		}

		public bool IsFromMockProvider
		{
			get { return mCoordinates.IsFake; }
		}

		public bool IsValid
		{
			get { return mCoordinates.IsValid; }
		}

		public string GetFullInfo()
		{
			return string.Format(CultureInfo.InvariantCulture, "Latitude: {0}\nLongitude: {1}\nProvider: {2}\nTime: {3}\n", Latitude, Longitude, Provider, Time);
		}
		#endregion
	}
}
