/*
 * Read-only views of a score and of the score collection that IReportGroupRO exposes. A score
 * gives identity, report and order fields, its ScoreParts and its questions. The collection
 * returns scores by position, ID, QA split or root.
 */
using _System = System;

namespace SurveyToGo.Logic
{
	public interface IScoreRO
	{
		bool IsCreatedScore { get; }
		string ToString();
		int OriginalScoreID { get; }
		decimal GetMaxScore(Questions inQuestons);
		_System.Guid SurveyID { get; }
		int ScoreID { get; }
		string Name { get; }
		string ReportName { get; }
		int Flags { get; }
		bool IsRoot { get; }
		int ReportOrder { get; }
		int Deleted { get; }
		bool InitScoreParts();
		ScoreParts ScoreParts { get; }
		int ItemOrder { get; }
		bool IsSubScore { get; }
		bool IsQA { get; }
		bool Equals(object obj);
		/// <summary>
		/// A Dictionary is a reference type, so entries the implementation writes into ioIDToWeight
		/// stay visible to the caller after return.
		/// </summary>
		IQuestionRO[] GetScoreQuestionsRO(_System.Collections.Generic.Dictionary<int,int> ioIDToWeight);
	}

	public interface IScoresRO
	{
		IScoreRO[] GetQAScoresRO();
		IScoreRO[] GetNonQAScoresRO();
		IScoreRO[] GetScoresRO(bool inQA);
		IScoreRO GetScoreRO(int index);
		IScoreRO GetRootScoreRO();
		IScoreRO GetScoreROByID(int inScoreID);
	}
}
