using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace SurveyToGo.Utils
{
    /// <summary>
    /// The native SYSTEMTIME layout (fields in this order, 16 bits each). In a time zone rule,
    /// Year 0 means "every year", Day the week of the month (5 = last) and DayOfWeek the weekday.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
        public Int16 Year;
        public Int16 Month;
        public Int16 DayOfWeek;
        public Int16 Day;
        public Int16 Hour;
        public Int16 Minute;
        public Int16 Second;
        public Int16 Milliseconds;
    }

    /// <summary>
    /// When daylight time starts or ends: the inWeek'th (1..4, 5 = last) inDayOfWeek of inMonth,
    /// at inTimeOfDay.
    /// </summary>
    [Serializable]
    public class DaylightTimeChange
    {
        #region Members
        private readonly int mMonth;
        private readonly DayOfWeek mDayOfWeek;
        private readonly int mWeek;
        private readonly TimeSpan mTimeOfDay;
        #endregion

        public DaylightTimeChange(int inMonth, DayOfWeek inDayOfWeek, int inWeek, TimeSpan inTimeOfDay)
        {
            mMonth = inMonth;
            mDayOfWeek = inDayOfWeek;
            mWeek = inWeek;
            mTimeOfDay = inTimeOfDay;
        }

        public int Month { get { return mMonth; } }
        public DayOfWeek DayOfWeek { get { return mDayOfWeek; } }
        public int Week { get { return mWeek; } }
        public TimeSpan TimeOfDay { get { return mTimeOfDay; } }

        /// <summary>
        /// The local time of the change in inYear.
        /// </summary>
        public DateTime GetDate(int inYear)
        {
            DateTime lFirst = new DateTime(inYear, mMonth, 1);
            int lOffset = ((int)mDayOfWeek - (int)lFirst.DayOfWeek + 7) % 7;
            DateTime lDay = lFirst.AddDays(lOffset + 7 * (Math.Min(mWeek, 5) - 1));
            while (lDay.Month != mMonth)
                lDay = lDay.AddDays(-7);
            return lDay + mTimeOfDay;
        }
    }

    /// <summary>
    /// A time zone of fixed rules: a standard offset from UTC and, optionally, a daylight delta
    /// applied between two yearly changes. It also keeps the native rule times (DayLight, Std)
    /// for setting the system zone.
    /// </summary>
    [Serializable]
    public class SimpleTimeZone : TimeZone
    {
        #region Members
        protected TimeSpan _standardOffset;
        protected string _standardName;
        protected string _standardAbbreviation;
        protected TimeSpan _daylightDelta;
        protected string _daylightName;
        protected string _daylightAbbreviation;
        protected DaylightTimeChange _daylightTimeChangeStart;
        protected DaylightTimeChange _daylightTimeChangeEnd;
        protected SystemTime _dayLight;
        protected SystemTime _std;
        #endregion

        #region Constructors
        public SimpleTimeZone(TimeSpan inStandardOffset, string inStandardName, string inStandardAbbreviation, SystemTime inDayLight, SystemTime inStd)
        {
            _standardOffset = inStandardOffset;
            _standardName = inStandardName;
            _standardAbbreviation = inStandardAbbreviation;
            _daylightName = inStandardName;
            _daylightAbbreviation = inStandardAbbreviation;
            _dayLight = inDayLight;
            _std = inStd;
        }

        public SimpleTimeZone(TimeSpan inStandardOffset, string inStandardName, string inStandardAbbreviation,
            TimeSpan inDaylightDelta, string inDaylightName, string inDaylightAbbreviation,
            DaylightTimeChange inDaylightTimeChangeStart, DaylightTimeChange inDaylightTimeChangeEnd,
            SystemTime inDayLight, SystemTime inStd)
            : this(inStandardOffset, inStandardName, inStandardAbbreviation, inDayLight, inStd)
        {
            _daylightDelta = inDaylightDelta;
            _daylightName = inDaylightName;
            _daylightAbbreviation = inDaylightAbbreviation;
            _daylightTimeChangeStart = inDaylightTimeChangeStart;
            _daylightTimeChangeEnd = inDaylightTimeChangeEnd;
        }
        #endregion

        #region Properties
        public override string StandardName { get { return _standardName; } }
        public override string DaylightName { get { return _daylightName; } }
        public string StandardAbbreviation { get { return _standardAbbreviation; } }
        public string DaylightAbbreviation { get { return _daylightAbbreviation; } }

        public bool HasDaylightTime
        {
            get { return _daylightTimeChangeStart != null && _daylightTimeChangeEnd != null && _daylightDelta != TimeSpan.Zero; }
        }

        /// <summary>
        /// The native daylight bias, in minutes (minus the daylight delta).
        /// </summary>
        public int DayLightBias { get { return -(int)_daylightDelta.TotalMinutes; } }
        public SystemTime DayLight { get { return _dayLight; } }
        public SystemTime Std { get { return _std; } }
        #endregion

        #region TimeZone
        public override DaylightTime GetDaylightChanges(int year)
        {
            if (!HasDaylightTime)
                return new DaylightTime(DateTime.MinValue, DateTime.MinValue, TimeSpan.Zero);
            return new DaylightTime(_daylightTimeChangeStart.GetDate(year), _daylightTimeChangeEnd.GetDate(year), _daylightDelta);
        }

        public override TimeSpan GetUtcOffset(DateTime time)
        {
            if (time.Kind == DateTimeKind.Utc)
                return TimeSpan.Zero;
            return IsDaylightSavingTime(time) ? _standardOffset + _daylightDelta : _standardOffset;
        }
        #endregion
    }
}
