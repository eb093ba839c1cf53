/*
 * Sets the Windows time zone and local clock through kernel32, and defines a time zone type that
 * carries the fields those calls need. SetTimeZone turns a Win32TimeZone into a
 * TimeZoneInformation with GetTZI, then passes it to SetTimeZoneInformation. SetTime copies a
 * DateTime field by field into a SystemTime for SetLocalTime. Both methods turn a failed call into
 * a Win32Exception.
 */
using System;
using System.Runtime.InteropServices;

namespace SurveyToGo.Utils
{
    internal class TimeHelper
    {
        [DllImport("kernel32", EntryPoint="SetTimeZoneInformation", SetLastError = true, CharSet=CharSet.Unicode)]
        private static extern int SetTimeZoneInformation([In] ref TimeZoneInformation lpTimeZoneInformation);

        [DllImport("kernel32", EntryPoint = "SetLocalTime", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool SetLocalTime([In] ref SystemTime lpSystemTime);

        public static void SetTimeZone(Win32TimeZone inTZ)
        {
            TimeZoneInformation tzi = TimeHelper.GetTZI(inTZ);
            int Result = SetTimeZoneInformation(ref tzi);
            // A zero result means failure; because the import sets SetLastError, GetLastWin32Error
            // can give the system's error code.
            if (Result == 0)
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }

        public static TimeZoneInformation GetTZI(Win32TimeZone inTZ)
        {
            // Bias is the standard offset in whole minutes, and the daylight and standard
            // SystemTime values are passed through unchanged.
            return new TimeZoneInformation
            {
                bias = inTZ.Bias,
                daylightBias = inTZ.DayLightBias,
                daylightDate = inTZ.DayLight,
                standardDate = inTZ.Std,
                daylightName = inTZ.DaylightName,
                standardName = inTZ.StandardName
            };
        }

        public static void SetTime(DateTime inTime)
        {
            SystemTime systemTime = new SystemTime();
            // Each component is narrowed to Int16, which fits every DateTime value (years up to
            // 9999, milliseconds up to 999); DayOfWeek keeps its enum number, with Sunday as 0.
            systemTime.Day = (Int16)inTime.Day;
            systemTime.DayOfWeek = (Int16)inTime.DayOfWeek;
            systemTime.Hour = (Int16)inTime.Hour;
            systemTime.Milliseconds = (Int16)inTime.Millisecond;
            systemTime.Minute = (Int16)inTime.Minute;
            systemTime.Month = (Int16)inTime.Month;
            systemTime.Second = (Int16)inTime.Second;
            systemTime.Year = (Int16)inTime.Year;

            if (!SetLocalTime(ref systemTime))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }
    }


    [Serializable]
    public class Win32TimeZone : SimpleTimeZone, IComparable<Win32TimeZone>
    {
        /// <summary>
        /// Stored as given; it plays no part in ordering or display.
        /// </summary>
        int _index;
        string _displayName;

        public Win32TimeZone(int index, string displayName, TimeSpan standardOffset,
           string standardName, string standardAbbreviation, SystemTime inDayLight, SystemTime inStd)
           : base(standardOffset, standardName, standardAbbreviation, inDayLight, inStd)
        {
            _index = index;
            _displayName = displayName;
        }

        public Win32TimeZone(int index, string displayName, TimeSpan standardOffset,
               string standardName, string standardAbbreviation,
               TimeSpan daylightDelta,
               string daylightName, string daylightAbbreviation,
               DaylightTimeChange daylightTimeChangeStart, DaylightTimeChange daylightTimeChangeEnd,
               SystemTime inDayLight, SystemTime inStd)
            : base(standardOffset,
            standardName, standardAbbreviation,
            daylightDelta,
            daylightName, daylightAbbreviation,
            daylightTimeChangeStart, daylightTimeChangeEnd,
            inDayLight, inStd)
        {

            _index = index;
            _displayName = displayName;
        }

        public int Bias
        {
            // The cast truncates fractional minutes: an offset of 5 hours 45 minutes gives 345.
            get { return (int)_standardOffset.TotalMinutes; }
        }

        public int Index
        {
            get { return _index; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public override string ToString()
        {
            return _displayName;
        }

        #region IComparable<Win32TimeZone> Members

        public int CompareTo(Win32TimeZone other)
        {
            // Zones are ordered by standard offset only, so two zones with equal offsets compare
            // as equal whatever their index or name; a null argument throws because its field is
            // read directly.
            return _standardOffset.CompareTo(other._standardOffset);
        }

        #endregion
    }
}
