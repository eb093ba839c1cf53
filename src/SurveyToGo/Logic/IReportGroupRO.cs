/*
 * Read-only views of a report group and of the report-group collection. A group exposes its
 * survey, descriptive and order fields, and its scores as IScoresRO.
 */
using _System = System;

namespace SurveyToGo.Logic
{
	public interface IReportGroupRO
	{
		ISurveyRO SurveyRO { get; }

		/// <summary>
		/// Deleted and Flags are int here, unlike the bool Deleted on IQuestionRO.
		/// </summary>
		int Deleted { get; }
		string Description { get; }
		string ReportGroupName { get; }
		int Flags { get; }
		int ReportOrder { get; }
		_System.Guid SurveyID { get; }

		IScoresRO ScoresRO { get; }

	}

	public interface IReportGroupsRO
	{
		IReportGroupRO GetReportGroupROByOrder(int inOrder);
		IReportGroupRO GetReportGroup(int index);
	}

}
