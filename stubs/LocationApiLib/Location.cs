// Stand-in for LocationApiLib, the COM interop of the Windows Location API (not to be had here).
// It is a location device that reports the latitude and longitude set in the program's environment
// (LOCATIONAPILIB_LATITUDE and LOCATIONAPILIB_LONGITUDE, as they stand at each report); with no such
// settings it reports LOCATION_REPORT_NOT_SUPPORTED. Only the members the client calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace LocationApiLib
{
    public enum LOCATION_REPORT_STATUS
    {
        LOCATION_REPORT_NOT_SUPPORTED = 0,
        LOCATION_REPORT_ERROR = 1,
        LOCATION_REPORT_ACCESS_DENIED = 2,
        LOCATION_REPORT_INITIALIZING = 3,
        LOCATION_REPORT_RUNNING = 4
    }

    public struct _tagpropertykey
    {
        public Guid fmtid;
        public uint pid;
    }

    public struct _SYSTEMTIME
    {
        public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
    }

    public struct tag_inner_PROPVARIANT
    {
        public ushort vt;
    }

    [Guid("C8B7F7EE-75D0-4DB9-B62D-7A0F369CA456")]
    public interface ILocationReport
    {
        Guid GetSensorID();
        _SYSTEMTIME GetTimestamp();
        tag_inner_PROPVARIANT GetValue(ref _tagpropertykey pKey);
    }

    [Guid("7FED806D-0EF8-4F07-80AC-36A0BEAE3134")]
    public interface ILatLongReport : ILocationReport
    {
        double GetLatitude();
        double GetLongitude();
        double GetErrorRadius();
        double GetAltitude();
        double GetAltitudeError();
    }

    public interface ILocationEvents
    {
        void OnLocationChanged(ref Guid reportType, ILocationReport pLocationReport);
        void OnStatusChanged(ref Guid reportType, LOCATION_REPORT_STATUS newStatus);
    }

    /// <summary>A fix at the set position, taken now.</summary>
    class SettingsReport : ILatLongReport
    {
        private static readonly Guid sSensorID = new Guid("5D3E8B6F-1A60-4C6E-9E71-4F1D2A0B7C11");
        private readonly double mLatitude, mLongitude;
        private readonly DateTime mTime = DateTime.Now;

        public SettingsReport(double inLatitude, double inLongitude)
        {
            mLatitude = inLatitude;
            mLongitude = inLongitude;
        }

        public Guid GetSensorID() { return sSensorID; }
        public _SYSTEMTIME GetTimestamp()
        {
            return new _SYSTEMTIME { wYear = (ushort)mTime.Year, wMonth = (ushort)mTime.Month, wDayOfWeek = (ushort)mTime.DayOfWeek, wDay = (ushort)mTime.Day,
                wHour = (ushort)mTime.Hour, wMinute = (ushort)mTime.Minute, wSecond = (ushort)mTime.Second, wMilliseconds = (ushort)mTime.Millisecond };
        }
        public tag_inner_PROPVARIANT GetValue(ref _tagpropertykey pKey) { return new tag_inner_PROPVARIANT(); }
        public double GetLatitude() { return mLatitude; }
        public double GetLongitude() { return mLongitude; }
        public double GetErrorRadius() { return 0; }
        public double GetAltitude() { return 0; }
        public double GetAltitudeError() { return 0; }
    }

    /// <summary>The location object: reports are sent to the registered events every interval (ms).</summary>
    public class LocationClass
    {
        private readonly Dictionary<Guid, uint> mIntervals = new Dictionary<Guid, uint>();
        private readonly Dictionary<Guid, Timer> mTimers = new Dictionary<Guid, Timer>();

        public void Connect() { }

        /// <summary>
        /// The position set now: the environment is read at each report (the program's config file is not:
        /// under Mono any read of it while the program saves its settings fails the save).
        /// </summary>
        private static bool TryGetPosition(out double outLatitude, out double outLongitude)
        {
            outLongitude = 0;
            return double.TryParse(Environment.GetEnvironmentVariable("LOCATIONAPILIB_LATITUDE"), NumberStyles.Float, CultureInfo.InvariantCulture, out outLatitude)
                & double.TryParse(Environment.GetEnvironmentVariable("LOCATIONAPILIB_LONGITUDE"), NumberStyles.Float, CultureInfo.InvariantCulture, out outLongitude);
        }

        public LOCATION_REPORT_STATUS GetReportStatus(Guid inReportType)
        {
            double lat, lon;
            if (!TryGetPosition(out lat, out lon))
                return LOCATION_REPORT_STATUS.LOCATION_REPORT_NOT_SUPPORTED;
            lock (mTimers)
                return mTimers.ContainsKey(inReportType) ? LOCATION_REPORT_STATUS.LOCATION_REPORT_RUNNING : LOCATION_REPORT_STATUS.LOCATION_REPORT_INITIALIZING;
        }

        public uint GetReportInterval(Guid inReportType)
        {
            uint interval;
            lock (mTimers)
                return mIntervals.TryGetValue(inReportType, out interval) ? interval : 0;
        }

        public void SetReportInterval(Guid inReportType, uint inInterval)
        {
            lock (mTimers)
            {
                mIntervals[inReportType] = inInterval;
                Timer timer;
                if (mTimers.TryGetValue(inReportType, out timer))
                    timer.Change(0, Math.Max(1, (int)inInterval));
            }
        }

        public void RegisterForReport(ILocationEvents inEvents, Guid inReportType, uint inInterval)
        {
            UnregisterForReport(inReportType);
            Guid reportType = inReportType;
            lock (mTimers)
            {
                mIntervals[inReportType] = inInterval;
                mTimers[inReportType] = new Timer(delegate
                {
                    double lat, lon;
                    if (TryGetPosition(out lat, out lon))
                    {
                        inEvents.OnStatusChanged(ref reportType, LOCATION_REPORT_STATUS.LOCATION_REPORT_RUNNING);
                        inEvents.OnLocationChanged(ref reportType, new SettingsReport(lat, lon));
                    }
                    else
                        inEvents.OnStatusChanged(ref reportType, LOCATION_REPORT_STATUS.LOCATION_REPORT_NOT_SUPPORTED);
                }, null, 0, Math.Max(1, (int)inInterval));
            }
        }

        public void UnregisterForReport(Guid inReportType)
        {
            lock (mTimers)
            {
                Timer timer;
                if (mTimers.TryGetValue(inReportType, out timer))
                {
                    timer.Dispose();
                    mTimers.Remove(inReportType);
                }
            }
        }
    }
}
