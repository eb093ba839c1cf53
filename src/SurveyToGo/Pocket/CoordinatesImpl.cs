/*
 * Presents a GPS position as ICoordinates, either fixed from stored values or taken from the
 * device location manager. The stored-values constructor blocks refreshing, so that position never
 * changes. The other constructors let Refresh request the current position, and OnLocationChanged
 * accepts one later update and then unsubscribes. Every reading returns NaN, an empty string or
 * DateTime.MinValue while there is no valid position.
 */
using System;
using System.Text;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    public class CoordinatesImpl : ICoordinates, ISimpleCoordinates
    {
        bool mIsFake;
        ILocation mPos;
        bool mBlockRefresh;
        string mAddress;

        /// <summary>
        /// Builds a position only when both latitude and longitude are given; otherwise mPos stays
        /// null and IsValid is false. Refresh is blocked in either case.
        /// </summary>
        public CoordinatesImpl(DegreesMinutesSeconds inLong, DegreesMinutesSeconds inLat, string inAddress, decimal? inAltitude, decimal? inBearing, decimal? inSpeed, DateTime? inTime, bool? inIsFake)
        {
            mBlockRefresh = true;
            mAddress = inAddress;
            if (inLat != null && inLong != null)
            {
                mPos = new Location();
                mPos.Latitude = inLat.ToDecimalDegrees();
                mPos.Longitude = inLong.ToDecimalDegrees();
                if (inAltitude != null)
                    mPos.Altitude = (double)inAltitude.Value ;
                if (inSpeed != null)
                    mPos.Speed = (float)inSpeed.Value;
                if (inTime != null)
                    mPos.Time = inTime.Value;
                mIsFake = inIsFake != null && inIsFake.Value;
            }
        }

        /// <summary>
        /// Refresh is not blocked here, so a later Refresh may replace this position. IsFake
        /// reflects only the position passed in.
        /// </summary>
        public CoordinatesImpl(ILocation inPos)
        {
            mPos = inPos;
            mIsFake = mPos != null && mPos.IsFromMockProvider;
        }

        /// <summary>
        /// Requests the current position at once; mPos stays null if none is returned yet.
        /// </summary>
        public CoordinatesImpl()
        {
            Refresh();
        }

        public bool IsFake
        {
            get { return mIsFake; }
        }

        public bool IsValid
        {
            get { return (mPos != null && mPos.IsValid); }
        }

        /// <summary>
        /// Adopts the delivered location only if the location manager judges it valid, then
        /// unsubscribes, so at most one delivery per registration is used.
        /// </summary>
        public void OnLocationChanged(object sender, ExtraTools.LocationChangedArgs inArgs)
        {
            StringBuilder log = null;
            if (ExtraTools.GPSLocationMgr.IsValid(log, inArgs.Location, false))
                mPos = inArgs.Location;
            ExtraTools.GPSLocationMgr.Manager.Provider.UnRegisterLocationChanged (OnLocationChanged);
        }

        public double Latitude
        {
            get { return IsValid ? mPos.Latitude : double.NaN; }
        }

        public double Longitude
        {
            get { return IsValid ? mPos.Longitude : double.NaN; }
        }

        public string LatitudeAsString
        {
            get { return IsValid ? new DegreesMinutesSeconds(mPos.Latitude).ToString() : string.Empty; }
        }

        public string LongitudeAsString
        {
            get { return IsValid ? new DegreesMinutesSeconds(mPos.Longitude).ToString() : string.Empty; }
        }

        public string AsString
        {
            // Longitude comes before latitude, separated by " , ".
            get { return IsValid ? string.Format("{0} , {1}", LongitudeAsString, LatitudeAsString) : string.Empty; }
        }

        public string Address
        {
            get { return mAddress; }
        }

        /// <summary>
        /// Always -1, whatever the position.
        /// </summary>
        public int SatelliteCount
        {
            get { return -1; }
        }

        public int SatellitesInViewCount
        {
            get
            {
                return -1;
            }
        }

        public double SeaLevelAltitude
        {
            get { return IsValid ? mPos.Altitude : double.NaN; }
        }

        public float EllipsoidAltitude
        {
            // Available only when the position is the concrete Location type; other ILocation
            // implementations give NaN.
            get { return IsValid && mPos is Location ? ((Location)mPos).AltitudeEllipsoid : float.NaN; }
        }

        public float Heading
        {
            get { return float.NaN; }
        }

        public float Speed
        {
            get { return IsValid ? mPos.Speed : float.NaN; }
        }
        
        public DateTime LastUpdate
        {
            get { return IsValid ? mPos.Time : DateTime.MinValue; }
        }

        public DateTime LastUpdateLocal
        {
            get { return IsValid ? LastUpdate.ToLocalTime() : DateTime.MinValue; }
        }

        /// <summary>
        /// Does nothing for fixed coordinates. GetCurrentPosition may return a position at once or
        /// deliver one later through OnLocationChanged, and exceptions are swallowed.
        /// </summary>
        public void Refresh()
        {
            try
            {
                if (mBlockRefresh)
                    return;
                Location pos;
                if (ExtraTools.GPSLocationMgr.Manager.GetCurrentPosition(OnLocationChanged, out pos))
                {
                    if (pos != null)
                        mPos = pos;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike Refresh, it returns true only when a non-null position came back at once, and
        /// exceptions from the location manager propagate.
        /// </summary>
        public bool RefreshAndOpenIfNeeded()
        {
            if (mBlockRefresh)
                return false;
            bool ret = false;
            Location pos;
            if (ExtraTools.GPSLocationMgr.Manager.GetCurrentPosition(OnLocationChanged, out pos))
            {
                if (pos != null)
                {
                    mPos = pos;
                    ret = true;
                }
            }
            return ret;
        }


        /// <summary>
        /// When an address is set, it is appended after the location's own description. An invalid
        /// position gives "Not valid".
        /// </summary>
        public string GetFullInfo()
        {
            string ret = string.Empty;
            if (IsValid)
            {
                ret = mPos.GetFullInfo();
                if (!string.IsNullOrEmpty (mAddress))
                    ret += "Address:\n" + mAddress;
            }
            else
                ret = "Not valid";
            return ret;
        }

        #region ICoordinates Members


        public bool IsEx
        {
            get { return true; }
        }

        public ICoordinates Ex
        {
            get { return this; }
        }

        #endregion
    }
}
