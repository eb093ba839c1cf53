/*
 * Wraps a Location API lat/long report into the engine's ILocation shape. LatLong copies latitude,
 * longitude and altitude from the report once, at construction, and keeps speed in its own field;
 * error radius, sensor ID, timestamp and raw values are read live from the wrapped report. If one
 * altitude read throws, a static flag makes every later LatLong report NaN altitude without asking
 * the report again. Location builds a LatLong from a report, turns its timestamp into a DateTime
 * and exposes properties that fall back to NaN when no LatLong exists. Location also computes
 * great-circle distances in metres.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using LocationApiLib;

namespace SurveyToGo.Pocket
{
    internal class LatLong : ILatLongReport, ILocationReport
    {
        private double mAltitude;
        private double mLatitude;
        private double mLongitude;
        private float mSpeed;
        private float mAltitudeEllipsoid; //altitude

        private ILatLongReport mReport;
        private LocationApiLib._tagpropertykey SENSOR_DATA_TYPE_ALTITUDE_ELLIPSOID_METERS;
        private LocationApiLib._tagpropertykey SENSOR_DATA_TYPE_SPEED_KNOTS;

        /// <summary>
        /// Shared by every LatLong instance. Once one altitude read throws, this flag stays true,
        /// and later reports get NaN altitude without calling GetAltitude.
        /// </summary>
        private static bool sAltIsDead = false;

        public LatLong(ILatLongReport inReport)
        {
            SENSOR_DATA_TYPE_ALTITUDE_ELLIPSOID_METERS = new LocationApiLib._tagpropertykey();
            SENSOR_DATA_TYPE_ALTITUDE_ELLIPSOID_METERS.fmtid = new System.Guid(0x055c74d8, 0xca6f, 0x47d6, 0x95, 0xc6, 30, 0xd3, 0x63, 0x7a, 15, 0xf4);
            SENSOR_DATA_TYPE_ALTITUDE_ELLIPSOID_METERS.pid = 5;

            SENSOR_DATA_TYPE_SPEED_KNOTS = new LocationApiLib._tagpropertykey();
            SENSOR_DATA_TYPE_SPEED_KNOTS.fmtid = new System.Guid(0x055c74d8, 0xca6f, 0x47d6, 0x95, 0xc6, 30, 0xd3, 0x63, 0x7a, 15, 0xf4);
            SENSOR_DATA_TYPE_SPEED_KNOTS.pid = 6;

            // The outer catch swallows failures from the latitude or longitude reads, including a
            // null report. Fields not yet read keep their default of 0.0, which Location.IsValid
            // rejects only when both coordinates are zero.
            try
            {
                mReport = inReport;
                mLatitude = inReport.GetLatitude();
                mLongitude = inReport.GetLongitude();
                try
                {
                    mAltitude = sAltIsDead ? Double.NaN : inReport.GetAltitude();
                }
                catch
                {
                    mAltitude = Double.NaN;
                    sAltIsDead = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forwards to the wrapped report on every call. If the report was null, this throws
        /// NullReferenceException.
        /// </summary>
        public double GetAltitudeError()
        {
            return mReport.GetAltitudeError();
        }

        public double GetAltitude()
        {
            return mAltitude;
        }

        public void SetAltitude(double inValue)
        {
            mAltitude = inValue;
        }

        public double GetLatitude()
        {
            return mLatitude;
        }

        public void SetLatitude(double inValue)
        {
            mLatitude = inValue;
        }

        public double GetLongitude()
        {
            return mLongitude;
        }

        public void SetLongitude(double inValue)
        {
            mLongitude = inValue;
        }

        public Guid GetSensorID()
        {
            return mReport.GetSensorID();
        }

        public LocationApiLib._SYSTEMTIME GetTimestamp()
        {
            return mReport.GetTimestamp();
        }

        public LocationApiLib.tag_inner_PROPVARIANT GetValue(ref LocationApiLib._tagpropertykey pKey)
        {
            return mReport.GetValue(ref pKey);
        }

        public double GetErrorRadius()
        {
            return mReport.GetErrorRadius();
        }

        /// <summary>
        /// Returns the value set through SetSpeed; the constructor never reads speed from the
        /// report.
        /// </summary>
        public float GetSpeed()
        {
            return mSpeed;
        }

        public void SetSpeed(float inValue)
        {
            mSpeed = inValue;
        }

        public float GetAltitudeEllipsoid()
        {
            return mAltitudeEllipsoid;
        }
    }
    /// <summary>
    /// Has two constructors. The parameterless one leaves mLatLong and mReport null, so the getters
    /// return NaN or Guid.Empty and the setters throw NullReferenceException.
    /// </summary>
    public class Location : ExecuteEngines.ILocation
    {
        private LatLong mLatLong;
        private ILocationReport mReport;
        private DateTime mTime;

        public Location()
        {
        }
        public Location(ILocationReport inReport, StringBuilder inLog)
        {
            mReport = inReport;

            try
            {
                // A report that is not an ILatLongReport becomes null here, and LatLong's
                // constructor catches the failures that follow.
                mLatLong = new LatLong(mReport as ILatLongReport);
                LocationApiLib._SYSTEMTIME time = mReport.GetTimestamp();
                // Milliseconds from the report are dropped. If the timestamp read or the DateTime
                // constructor throws, mTime stays DateTime.MinValue, which GetFullInfo reports as
                // invalid time, while mLatLong remains set.
                mTime = new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond);
                try
                {
                    // The log line has its own try, so a failure while formatting it (for example
                    // a null inLog or a throwing GetSensorID) does not affect the location already
                    // built.
                    inLog.Append("Received LatLongReport, Longitude[" + mLatLong.GetLongitude() + "] Latitude[" + mLatLong.GetLatitude() + "] SensorID[" + mLatLong.GetSensorID() + "] TimeStamp[" + mTime + "] Altitude[" + mLatLong.GetAltitude() + "] ErrorRadius[" + mLatLong.GetErrorRadius() + "]");
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Uses the Latitude and Longitude properties, so a side without a LatLong contributes NaN
        /// and the result is NaN. A null inLocation throws.
        /// </summary>
        public double DistanceTo(Location inLocation)
        {
            return DistanceTo(this.Latitude, this.Longitude, inLocation.Latitude, inLocation.Longitude);
        }

        /// <summary>
        /// Spherical law of cosines. The angle in degrees times 60 gives nautical miles, times
        /// 1.1515 gives statute miles, then times 1.609344 and 1000 gives metres. For two equator
        /// points 1 degree of longitude apart, the result is 1 degree, then 60, 69.09, about 111.19
        /// km, and about 111,190 m.
        /// </summary>
        public static double DistanceTo(double inFromLatitude, double inFromLongitude, double inToLatitude, double inToLongitude)
        {
            double ret;

            double radlat1 = Math.PI * inFromLatitude / 180;
            double radlat2 = Math.PI * inToLatitude / 180;
            double theta = inFromLongitude - inToLongitude;
            double radtheta = Math.PI * theta / 180;

            // The argument is clamped to [-1, 1] because rounding can push it slightly outside
            // that range, where Math.Acos would return NaN. For example, identical points could
            // otherwise give NaN instead of 0.
            ret = Math.Acos(Math.Max(-1.0, Math.Min(1.0, Math.Sin(radlat1) * Math.Sin(radlat2) + Math.Cos(radlat1) * Math.Cos(radlat2) * Math.Cos(radtheta))));
            ret = ret * 180 / Math.PI;
            ret = ret * 60 * 1.1515;
            ret *= 1.609344;
            // ret is in kilometers, convet it to meters
            ret *= 1000;

            return ret;
        }

        /// <summary>
        /// Derived from SensorID; the setter ignores its value.
        /// </summary>
        public string Provider
        {
            get
            {
                return SensorID.ToString();
            }
            set
            {
            }
        }

        public double Latitude
        {
            get
            {
                double rResult = Double.NaN;
                if (mLatLong != null)
                {
                    try
                    {
                        rResult = mLatLong.GetLatitude();
                    }
                    catch
                    {
                        rResult = Double.NaN;
                    }

                }

                return rResult;
            }
            set
            {
                mLatLong.SetLatitude(value);
            }
        }
        public double Longitude
        {
            get
            {
                double rResult = Double.NaN;
                if (mLatLong != null)
                {
                    try
                    {
                        rResult = mLatLong.GetLongitude();
                    }
                    catch
                    {
                        rResult = Double.NaN;
                    }
                }
                return rResult;
            }
            set
            {
                mLatLong.SetLongitude(value);
            }
        }
        public DateTime Time
        {
            get
            {
                return mTime;
            }
            set
            {
                mTime = value;
            }
        }
        public Guid SensorID
        {
            get
            {
                if (mReport != null)
                {
                    return mReport.GetSensorID();
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Reads the error radius live from the wrapped report, not from a cached copy. The setter
        /// ignores its value.
        /// </summary>
        public double Accuracy
        {
            get
            {
                if (mLatLong != null)
                    return mLatLong.GetErrorRadius();
                else
                    return Double.NaN;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the altitude cached at construction, which is NaN once altitude reads have
        /// failed anywhere.
        /// </summary>
        public double Altitude
        {
            get
            {
                if (mLatLong != null)
                    return mLatLong.GetAltitude();
                else
                    return Double.NaN;
            }
            set
            {
                mLatLong.SetAltitude(value);
            }
        }

        public float AltitudeEllipsoid
        {
            get
            {
                if (mLatLong != null)
                    return mLatLong.GetAltitudeEllipsoid();
                else
                    return float.NaN;
            }
        }

        public float Speed
        {
            get
            {
                if (mLatLong != null)
                    return mLatLong.GetSpeed();
                else
                    return float.NaN;
            }
            set
            {
                mLatLong.SetSpeed(value);
            }
        }

        /// <summary>
        /// True only when a LatLong exists, neither coordinate is NaN, and the pair is not exactly
        /// (0, 0). For example, (0, 0) is invalid, while (0, 34.8) is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool rResult = false;
                try
                {
                    rResult = ((mLatLong != null) && !Double.IsNaN(this.Longitude) && !Double.IsNaN(this.Latitude)) && ((this.Longitude != 0.0) || (this.Latitude != 0.0));
                }
                catch
                {
                    rResult = false;
                }

                return rResult;
            }
        }

        public bool IsFake
        {
            get
            {
                return false;
            }
        }

        public bool IsFromMockProvider
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Builds a newline-separated report, writing each value or an "invalid" line in its place.
        /// Without a LatLong it returns only "Position Is Not valid".
        /// </summary>
        public string GetFullInfo()
        {
            string rValue = string.Empty;
            if (mLatLong != null)
            {
                if (!Double.IsNaN(this.Latitude))
                {
                    rValue += "Latitude (DD):\n   " + this.Latitude + "\n";
                    rValue += "Latitude (D,M,S):\n   " + this.Latitude + "\n";
                }
                else
                {
                    rValue += "Latitude invalid" + "\n";
                }

                if (!Double.IsNaN(this.Longitude))
                {
                    rValue += "Longitude (DD):\n   " + this.Longitude + "\n";
                    rValue += "Longitude (D,M,S):\n   " + this.Longitude + "\n";
                }

                else
                {
                    rValue += "Longitude invalid" + "\n";
                }

                if (!float.IsNaN(this.Speed))
                {
                    rValue += "Speed :   " + this.Speed + "\n";
                }

                else
                {
                    rValue += "Speed invalid" + "\n";
                }

                if (mLatLong != null && !float.IsNaN(mLatLong.GetAltitudeEllipsoid()))
                {
                    rValue += "Altitude :   " + mLatLong.GetAltitudeEllipsoid() + "\n";
                }

                else
                {
                    rValue += "Altitude invalid" + "\n";
                }

                // DateTime.MinValue marks a timestamp the constructor could not read.
                if (this.Time != DateTime.MinValue)
                {
                    rValue += "Time:\n   " + this.Time + "\n";
                    // The DateTime built in the constructor has Kind Unspecified, and ToLocalTime
                    // treats such a value as UTC.
                    rValue += "LocalTime:\n   " + this.Time.ToLocalTime() + "\n";
                }
                else
                {
                    rValue += "time invalid\n";
                }

                // The "up to date" or "out of date" verdict comes from GPSLocationMgr.IsValid,
                // applied to this location.
                if (ExtraTools.GPSLocationMgr.IsValid(null, this, false))
                {
                    rValue += "GPS information is up to date" + "\n";
                }
                else
                {
                    rValue += "GPS information is out of date" + "\n";
                }
            }
            else
            {
                rValue = "Position Is Not valid";
            }

            return rValue;
        }
    }
}
