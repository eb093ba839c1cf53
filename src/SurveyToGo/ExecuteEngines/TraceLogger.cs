using System;
using System.Diagnostics;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// Writes the engine's own faults (those it cannot put in the interview's log) to the trace
	/// listeners of the application.
	/// </summary>
	internal static class TraceLogger
	{
		public static void Error(string inMessage)
		{
			Trace.TraceError(inMessage);
		}
	}
}
