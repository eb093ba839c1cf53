using Lorbenix.GenericLib;
using System;
using System.Drawing;
using System.ComponentModel;

namespace SurveyToGo.Logic
{
	public static class DisplayTimeHelper
	{
		public enum eDisplayTime
		{
			[Description("My Timezone ")]			// I used space to distingush between both values, as the '+' makes the both seem together (also can be used to double click)
			MyTimezone = 0,
			[Description("Interview Timezone")]
			InterviewTimezone = 1
		}

		public static Int32 DisplayTimeDiff(eDisplayTime inDisplayTime, Int32 inOrigUTCMins, DateTime? inToUse)
		{
			if (inDisplayTime == eDisplayTime.InterviewTimezone)
			{
				Int32 lRetVal = 0;
				try
				{
					lRetVal = (Int32)(inOrigUTCMins - TimeZone.CurrentTimeZone.GetUtcOffset(inToUse.HasValue ? inToUse.Value : DateTime.Now).TotalMinutes);
				}
				catch { lRetVal = (Int32)(inOrigUTCMins - TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes); }
				return lRetVal;
			}
			return 0;
		}

		public static Color GetDisplayTimeColor(eDisplayTime inDisplay)
		{
			switch (inDisplay)
			{
				case eDisplayTime.MyTimezone:
					return Color.SeaShell;
				case eDisplayTime.InterviewTimezone:
					return Color.Azure;
			}
			return Color.SeaShell;
		}
	}
}
