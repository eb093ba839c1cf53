/*
 * Identifies one navigation point by page index and iteration value, which default to -1 and an
 * empty string. Two events are equal when both fields match.
 */
using System;

namespace SurveyToGo.ExecuteEngines
{
	public class NavigationEvent
	{
		public int PageIndex = -1;
		public string IterationValue = string.Empty;

		public NavigationEvent()
		{
		}

		public NavigationEvent(int pageIndex) : base()
		{
			PageIndex = pageIndex;
		}

		public NavigationEvent(int pageIndex, string inIterationValue) : this(pageIndex)
		{
			IterationValue = inIterationValue;
		}

		public string Print()
		{
			return string.Format("PageIndex: {0} IterationValue:{1}",
				PageIndex, IterationValue);
		}

		public override bool Equals(object inEvent)
		{
			NavigationEvent theOther = inEvent as NavigationEvent;
			if (theOther != null)
			{
				return theOther.PageIndex == this.PageIndex
					&& theOther.IterationValue == this.IterationValue;
			}
			// Arguments that are not NavigationEvent, including null, fall back to reference
			// equality, which gives false.
			return base.Equals(inEvent);
		}
	}
}
