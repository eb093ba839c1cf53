using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SurveyToGo.Utils
{
    /// <summary>
    /// Lets the user pick the device's time zone and local time (options form, time zones tab);
    /// Save applies what was changed to the system.
    /// </summary>
    public class SystemTimeEditCtrl : UserControl
    {
        #region Members
        public delegate void TimeZoneIsDirtyHandler();
        public event TimeZoneIsDirtyHandler TimeZoneIsDirty;

        private ComboBox mZones;
        private DateTimePicker mDate;
        private DateTimePicker mTime;
        private bool mZoneDirty;
        private bool mTimeDirty;
        private bool mLoading;
        #endregion

        #region Constructor
        public SystemTimeEditCtrl()
        {
            mLoading = true;
            mZones = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
            mDate = new DateTimePicker { Format = DateTimePickerFormat.Short, Dock = DockStyle.Top };
            mTime = new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true, Dock = DockStyle.Top };
            Controls.Add(mTime);
            Controls.Add(mDate);
            Controls.Add(mZones);

            TimeZoneInfo local = TimeZoneInfo.Local;
            foreach (TimeZoneInfo tz in TimeZoneInfo.GetSystemTimeZones())
            {
                int idx = mZones.Items.Add(new ZoneItem(tz));
                if (tz.Id == local.Id)
                    mZones.SelectedIndex = idx;
            }
            mDate.Value = mTime.Value = DateTime.Now;

            mZones.SelectedIndexChanged += delegate { OnChanged(ref mZoneDirty); };
            mDate.ValueChanged += delegate { OnChanged(ref mTimeDirty); };
            mTime.ValueChanged += delegate { OnChanged(ref mTimeDirty); };
            mLoading = false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the chosen time zone and local time on the system (only what the user changed).
        /// </summary>
        public void Save()
        {
            ZoneItem item = mZones.SelectedItem as ZoneItem;
            if (mZoneDirty && item != null)
            {
                TimeHelper.SetTimeZone(item.ToWin32TimeZone(mZones.SelectedIndex));
                mZoneDirty = false;
            }
            if (mTimeDirty)
            {
                TimeHelper.SetTime(mDate.Value.Date + mTime.Value.TimeOfDay);
                mTimeDirty = false;
            }
        }
        #endregion

        #region Private Methods
        private void OnChanged(ref bool ioDirty)
        {
            if (mLoading)
                return;
            ioDirty = true;
            if (TimeZoneIsDirty != null)
                TimeZoneIsDirty();
        }
        #endregion

        #region ZoneItem
        private class ZoneItem
        {
            private TimeZoneInfo mZone;

            public ZoneItem(TimeZoneInfo inZone)
            {
                mZone = inZone;
            }

            public override string ToString()
            {
                return mZone.DisplayName;
            }

            /// <summary>
            /// The zone as the system's structure wants it: the transition days of this year's rule
            /// as "n-th weekday of the month" dates.
            /// </summary>
            public Win32TimeZone ToWin32TimeZone(int inIndex)
            {
                SystemTime daylight = new SystemTime();
                SystemTime std = new SystemTime();
                foreach (TimeZoneInfo.AdjustmentRule rule in mZone.GetAdjustmentRules())
                {
                    if (rule.DateStart <= DateTime.Today && rule.DateEnd >= DateTime.Today)
                    {
                        daylight = ToSystemTime(rule.DaylightTransitionStart);
                        std = ToSystemTime(rule.DaylightTransitionEnd);
                    }
                }
                return new Win32TimeZone(inIndex, mZone.DisplayName, mZone.BaseUtcOffset, mZone.StandardName, mZone.StandardName, daylight, std);
            }

            private static SystemTime ToSystemTime(TimeZoneInfo.TransitionTime inTransition)
            {
                SystemTime st = new SystemTime();
                st.Month = (Int16)inTransition.Month;
                st.DayOfWeek = (Int16)inTransition.DayOfWeek;
                st.Day = (Int16)(inTransition.IsFixedDateRule ? inTransition.Day : inTransition.Week);
                st.Hour = (Int16)inTransition.TimeOfDay.Hour;
                st.Minute = (Int16)inTransition.TimeOfDay.Minute;
                return st;
            }
        }
        #endregion
    }
}
