/*
 * Converts between DateTime values and packed integer dates: yyyyMM for months, yyyyMMdd for days,
 * and yyyyMMddSS for quarter-hour slices, where SS counts 15-minute steps from midnight (0 to 95).
 * The generic GetDateTime(int) tells day and hour encodings apart by comparing with
 * kIntDateHourMin, since every yyyyMMdd value stays below it. TimeDiffDays builds on that to
 * subtract two encoded values of either kind.
 */
using System;

namespace Lorbenix.GenericLib
{
	public static class DateTimeUtils
	{
		//Numbers greater than 1,000,000,000 (YMD + quarter-hour slice) are considered hour, less or equal are day
		public static int kIntDateHourMin = 1000000000;

		public enum eDateChecks {Min, Max, Both, Any};
		/// <summary>
		/// Min gives true when inDT is neither DateTime.MinValue nor in year 1; Max, when not in
		/// year 9999; Both, when neither check hits; Any, when either one does.
		/// </summary>
		public static bool CheckNotMinMaxDate(DateTime inDT, eDateChecks inCheck)
		{			
			bool outBad = false;

			if (inCheck == eDateChecks.Min || inCheck == eDateChecks.Both || inCheck == eDateChecks.Any)
			{
				outBad = (inDT != DateTime.MinValue && inDT.Year != DateTime.MinValue.Year);
			}
			if (inCheck == eDateChecks.Max || inCheck == eDateChecks.Both || inCheck == eDateChecks.Any)
			{
				switch (inCheck)
				{
					case eDateChecks.Max :
						outBad = (inDT != DateTime.MaxValue && inDT.Year != DateTime.MaxValue.Year);
						break;
					case eDateChecks.Both :
						outBad = outBad && (inDT != DateTime.MaxValue && inDT.Year != DateTime.MaxValue.Year);
						break;
					case eDateChecks.Any :
						outBad = outBad || (inDT != DateTime.MaxValue && inDT.Year != DateTime.MaxValue.Year);
						break;
				}
			}

			return outBad;
		}

		//---

		public static DateTime GetDateTime(int inMonthYear, bool inStart)
		{
			// Example: 202403 gives year 2024 and month 3; with inStart false the result is 1
			// April minus one second, i.e. 31 March 23:59:59.
			int year = inMonthYear / 100;
			int month = inMonthYear % 100;
			int day = 01;
			DateTime outDate = new DateTime(year, month, day);
			if (!inStart)
			{
				//return last date of month
				outDate = outDate.AddMonths(1).AddSeconds(-1);
			}
			return outDate;
		}



		//---

		/// <summary>
		/// Cuts the hour slice off dates greater than kIntDateHourMin, leaving the day
		/// </summary>
		public static int GetDateTimeInt(int inMonthYearDay)
		{
			// Example: 2024031537 is above the threshold, so dividing by 100 drops the slice and
			// leaves 20240315.
			return inMonthYearDay <= kIntDateHourMin ? inMonthYearDay : (inMonthYearDay / 100);
		}

		//---

		public static int ResetDateTimeInt(int inMonthYearDay)
		{
			// Zeroes the last two digits, e.g. 2024031537 becomes 2024031500, the midnight slice
			// of that day.
			return inMonthYearDay - inMonthYearDay % 100;
		}

		//---


		public static DateTime GetDateTime(int inMonthYearDay)
		{
			return inMonthYearDay <= kIntDateHourMin ? GetDateTimeDay(inMonthYearDay) : GetDateTimeHour(inMonthYearDay);
		}

		//---

		public static DateTime GetDateTimeDay(int inMonthYearDay)
		{
			int year = inMonthYearDay / 10000;
			int month = (inMonthYearDay / 100) % 100;
			int day = (inMonthYearDay % 100);
			return new DateTime(year, month , day);
		}

		//---

		public static int GetDateTimeInt(DateTime inDate)
		{
			return inDate.Year * 10000 + inDate.Month * 100 + inDate.Day;
		}

		public static int GetDateTimeIntMonth(DateTime inDate)
		{
			return inDate.Year * 100 + inDate.Month;
		}

		//---

		public static DateTime GetDateTimeHour(int inMonthYearDayHour)
		{
			int year = inMonthYearDayHour / 1000000;
			int month = (inMonthYearDayHour / 10000) % 100;
			int day = (inMonthYearDayHour / 100) % 100;
			int slice = inMonthYearDayHour % 100;
			// The slice becomes hour and minute: 37 gives 37 / 4 = 9 hours and (37 % 4) * 15 = 15
			// minutes.
			return new DateTime(year, month , day, slice / 4, (slice % 4) * 15, 0);
		}

		//---

		public static DateTime GetDateTimeZeroHour(int inMonthYearDayHour)
		{
			int year = inMonthYearDayHour / 1000000;
			int month = (inMonthYearDayHour / 10000) % 100;
			int day = (inMonthYearDayHour / 100) % 100;
			return new DateTime(year, month , day, 0, 0, 0);
		}

		//---

		public static int GetDateTimeIntHour(DateTime inDate)
		{
			// Inverse of GetDateTimeHour; minutes are rounded down to the quarter hour, so 09:20
			// gives slice 9 * 4 + 1 = 37.
			return inDate.Year * 1000000 + inDate.Month * 10000 + inDate.Day * 100 + inDate.Hour * 4 + (inDate.Minute / 15);
		}

		//---

		public static int GetDateTimeIntZeroHour(DateTime inDate)
		{
			return inDate.Year * 1000000 + inDate.Month * 10000 + inDate.Day * 100;
		}

		//--

		public static int TimeDiffDays(int Date1, int Date2)
		{
			int outDays = -1;
			try
			{
				DateTime dt1 = GetDateTime(Date1);
				DateTime dt2 = GetDateTime(Date2);
				TimeSpan timeSpan = dt1.Subtract(dt2);	
				// Date1 minus Date2, with the fraction cut toward zero, so 6 hours apart gives 0.
				outDays = (int)timeSpan.TotalDays;
			}
			catch
			{
				throw;
			}
			return outDays;
		}


	}
}
