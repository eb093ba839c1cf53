/*
 * A collection of MetaBucketGroup rows stored in the MetaBucketGroups table. ValidateAnswerIDs
 * reconciles the groups with a bucket's question answers. It keeps each answer ID in at most one
 * group and removes groups left with none. Answers no group covers are appended to a non-main
 * group, or each gets a new main group.
 */
using System;
using System.Data.Common;
using System.Collections.Generic.Net20;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	public class MetaBucketGroups : SurveyObjectCollection
	{
		private static string sTableName = "MetaBucketGroups";

		public MetaBucketGroups()
		{
		}

		protected override string GetTableName()
		{
			return sTableName;
		}

		protected override SurveyObject CreateNewObject()
		{
			return new MetaBucketGroup();
		}

		protected override string GetSelectStatment()
		{
			return null;
		}

		public void Add(MetaBucketGroup metaBucketGroup)
		{
			List.Add(metaBucketGroup);
		}

		/// <summary>
		/// Ensures that all and only those AnswerIDs the question has are used in MetaBucketGroups.
		/// </summary>
		/// <param name="inBucket"></param>
		public void ValidateAnswerIDs(MetaBucket inBucket)
		{
			// Starts with every answer ID of the question and removes each one once it is claimed,
			// so a repeated ID is dropped from later groups and the set ends up holding unclaimed
			// answers.
			HashSet20<int> answerIdsUsed = new HashSet20<int>();
			foreach (Answer a in inBucket.Question.Answers)
			{
				answerIdsUsed.Add(a.ID);
			}

			MetaBucketGroup checkMetaBucketGroup = null;
			// Walks backward so RemoveAt never shifts an index not yet visited; groups later in
			// the list claim shared IDs first.
			for (int i = List.Count - 1; i >= 0; --i)
			{
				MetaBucketGroup metaBucketGroup = (MetaBucketGroup)List[i];
				List<int> newKeep = new List<int>();
				foreach (int ansId in metaBucketGroup.AnswerIDs)
				{
					if (answerIdsUsed.Contains(ansId))
					{
						newKeep.Add(ansId);
						answerIdsUsed.Remove(ansId);
					}
				}
				if (newKeep.Count > 0)
				{
					metaBucketGroup.AnswerIDs = newKeep.ToArray();
					if (metaBucketGroup.IsMain == false)
					{
						// Since the loop runs downward, this ends as the lowest-index non-main
						// group that kept any answer.
						checkMetaBucketGroup = metaBucketGroup;
					}
				}
				else
				{
					List.RemoveAt(i);
				}
			}
			if (answerIdsUsed.Count > 0)
			{
				if (checkMetaBucketGroup != null)
				{
					List<int> updated = new List<int>(checkMetaBucketGroup.AnswerIDs);
					updated.AddRange(answerIdsUsed);
					checkMetaBucketGroup.AnswerIDs = updated.ToArray();
				}
				else
				{
					// Each leftover answer becomes an active, main, multi-choice group whose ID is
					// the answer ID and whose name is the answer text.
					foreach (int ansId in answerIdsUsed)
					{
						MetaBucketGroup newMetaBucketGroup = new MetaBucketGroup();
						newMetaBucketGroup.MetaBucketID = inBucket.ID;
						newMetaBucketGroup.IsActive = true;
						newMetaBucketGroup.IsMain = true;
						newMetaBucketGroup.IsMultiChoice = true;
						newMetaBucketGroup.ID = ansId;
						newMetaBucketGroup.Name = inBucket.Question.Answers.FindByID(ansId).Text;
						newMetaBucketGroup.AnswerIDs = new int[] { ansId };
						inBucket.MetaBucketGroups.Add(newMetaBucketGroup);
					}
				}
			}
		}
	}
}
