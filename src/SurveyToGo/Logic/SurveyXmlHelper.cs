/*
 * Flattens chapter and meta-bucket trees into lists, and reads flat XML sections of survey items
 * into lookups keyed by an owning id. Each reader method moves to a named section element, then
 * repeatedly finds the next item element and lets a new item parse its own subtree. Each item is
 * filed under its question or score id, and each list is created on first use. All of them move
 * one forward-only reader, and ReadToFollowing never goes back, so they must be called in the
 * order the sections appear; a call that misses its section consumes the rest of the input.
 */
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Xml;

namespace SurveyToGo.Logic
{
    public class SurveyXmlHelper
    {
		/// <summary>
		/// Builds the list depth first, parent before children: A with children B (which holds C)
		/// and D gives A, B, C, D. A null chapter gives an empty list.
		/// </summary>
		public static List<Chapter> GetFlatChaptersList(Chapter inChapter) 
		{
			List<Chapter> retVal = new List<Chapter>();

			if (inChapter != null)
			{
				retVal.Add(inChapter);
					
				if (inChapter.Chapters != null) 
				{
					foreach (Chapter childChapter in inChapter.Chapters)
					{
						retVal.AddRange(GetFlatChaptersList(childChapter));
					}
				}
			}
			return retVal;
		}

		public static List<MetaBucket> GetFlatMetaBucketsList(MetaBucket inMetaBucket) 
		{ 
			return GetFlatMetaBucketsList(inMetaBucket, true);
		}
		/// <summary>
		/// inIncludeSelf applies only to the top bucket; the recursive calls use the one-argument
		/// overload, so every descendant is included.
		/// </summary>
		public static List<MetaBucket> GetFlatMetaBucketsList(MetaBucket inMetaBucket, bool inIncludeSelf) 
		{
			List<MetaBucket> retVal = new List<MetaBucket>();
			if (inMetaBucket != null)
			{
				if (inIncludeSelf)
				{
					retVal.Add(inMetaBucket);
				}
				
				if (inMetaBucket.MetaBuckets != null) 
				{
					foreach (MetaBucket childMetaBucket in inMetaBucket.MetaBuckets)
					{
						retVal.AddRange(GetFlatMetaBucketsList(childMetaBucket));
					}
				}
			}
			return retVal;
		}

        /// <summary>
        /// Splits answers by IsScale into two maps keyed by QuestionID. The item search is not
        /// bounded by the section element, so it also picks up any later element with the same
        /// name.
        /// </summary>
        internal static void GetAnswersByQuestion
            (XmlReader inReader,
             bool inUseNames,
             bool inRemoveExtendedAnswerTexts,
             out Dictionary<int, List<Answer>> outQuestionAnswers,
             out Dictionary<int, List<Answer>> outScaleAnswers)
        {
            outQuestionAnswers = new Dictionary<int, List<Answer>>();
            outScaleAnswers = new Dictionary<int, List<Answer>>();
            inReader.ReadToFollowing("SANs");
            while (inReader.ReadToFollowing("SAN"))
            {
                Answer newAnswer = new Answer();
                newAnswer.LoadFromXmlReader(inReader.ReadSubtree(), "SAN", inUseNames);
                if (newAnswer.IsScale)
                {
                    if (outScaleAnswers.ContainsKey(newAnswer.QuestionID) == false)
                    {
                        outScaleAnswers.Add(newAnswer.QuestionID, new List<Answer>());
                    }
                    outScaleAnswers[newAnswer.QuestionID].Add(newAnswer);
                }
                else
                {
                    if (outQuestionAnswers.ContainsKey(newAnswer.QuestionID) == false)
                    {
                        outQuestionAnswers.Add(newAnswer.QuestionID, new List<Answer>());
                    }
                    outQuestionAnswers[newAnswer.QuestionID].Add(newAnswer);
                }
                //If user wants to remove extended answer info, do so here.
                if (inRemoveExtendedAnswerTexts)
                {
                    // The answer is already stored in its list, so clearing the texts here changes
                    // the stored object.
                    newAnswer._ReviewText = newAnswer._ReportText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Groups topics by QuestionID, clearing the same two text fields when asked.
        /// </summary>
        internal static Dictionary<int, List<Topic>> GetTopicsByQuestion
            (XmlReader inReader,
              bool inUseNames,
              bool inRemoveExtendedAnswerTexts)
        {
            Dictionary<int, List<Topic>> retVal = new Dictionary<int, List<Topic>>();
            inReader.ReadToFollowing("STos");
            while (inReader.ReadToFollowing("STo"))
            {
                Topic newTopic = new Topic();
                newTopic.LoadFromXmlReader(inReader.ReadSubtree(), "STo", inUseNames);
                if (retVal.ContainsKey(newTopic.QuestionID) == false)
                {
                    retVal.Add(newTopic.QuestionID, new List<Topic>());
                }
                retVal[newTopic.QuestionID].Add(newTopic);
                //If user wants to remove extended answer info, do so here.
                if (inRemoveExtendedAnswerTexts)
                {
                    newTopic._ReviewText = newTopic._ReportText = string.Empty;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Groups question attachments by QuestionID.
        /// </summary>
        internal static Dictionary<int, List<QuestionAttachment>> GetQuestionAttachmentList
            (XmlReader inReader,
            bool inUseNames)
        {
            Dictionary<int, List<QuestionAttachment>> retVal = new Dictionary<int, List<QuestionAttachment>>();
            inReader.ReadToFollowing("QAs");
            while (inReader.ReadToFollowing("QA"))
            {
                QuestionAttachment newQuestionAttach = new QuestionAttachment();
                newQuestionAttach.LoadFromXmlReader(inReader.ReadSubtree(), "QA", inUseNames);
                if (retVal.ContainsKey(newQuestionAttach.QuestionID) == false)
                {
                    retVal.Add(newQuestionAttach.QuestionID, new List<QuestionAttachment>());
                }
                retVal[newQuestionAttach.QuestionID].Add(newQuestionAttach);
            }
            return retVal;
        }
        
        internal static List<Chapter> GetChaptersList
            (XmlReader inReader,
             bool inUseNames)
        {
            List<Chapter> retVal = new List<Chapter>();
            inReader.ReadToFollowing("SCs");
            while (inReader.ReadToFollowing("SC"))
            {
                Chapter newChapter = new Chapter();
                newChapter.LoadFromXmlReader(inReader.ReadSubtree(), "SC", inUseNames);
                retVal.Add(newChapter);                
            }
            // The chapters are collected first and then put in the order given by
            // ChapterIdxComparer.
            IComparer<Chapter> comparer = ChapterIdxComparer.Instance;
            retVal.Sort(comparer);
            return retVal;
        }

        internal static Dictionary<int, List<MetaBucket>> GetMetaBucketsByQuestionID
            (XmlReader inReader,
             bool inUseNames,
             out Dictionary<int, MetaBucket> outAllMetaBuckets)
        {
            Dictionary<int, List<MetaBucket>> retVal = new Dictionary<int, List<MetaBucket>>();
            outAllMetaBuckets = new Dictionary<int, MetaBucket>();

            inReader.ReadToFollowing("SMBs");
            while (inReader.ReadToFollowing("SMB"))
            {
                MetaBucket newMetaBucket = new MetaBucket();
                newMetaBucket.LoadFromXmlReader(inReader.ReadSubtree(), "SMB", inUseNames);
                // Buckets whose QuestionID is -1 are left out of the per-question map but still go
                // into outAllMetaBuckets.
                if (newMetaBucket.QuestionID != -1)
                {
                    if (retVal.ContainsKey(newMetaBucket.QuestionID) == false)
                    {
                        retVal.Add(newMetaBucket.QuestionID, new List<MetaBucket>());
                    }
                    retVal[newMetaBucket.QuestionID].Add(newMetaBucket);
                }

                // If two buckets share an ID, the first one read is kept.
                if (outAllMetaBuckets.ContainsKey(newMetaBucket.ID) == false)
                {
                    outAllMetaBuckets[newMetaBucket.ID] = newMetaBucket;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Groups score parts by ScoreID.
        /// </summary>
        internal static Dictionary<int, List<ScorePart>> GetScoreScoreParts
            (XmlReader inReader,
             bool inUseNames)
        {
            Dictionary<int, List<ScorePart>> retVal = new Dictionary<int, List<ScorePart>>();
            inReader.ReadToFollowing("SPs");
            while (inReader.ReadToFollowing("SP"))
            {
                ScorePart newScorePart = new ScorePart(null);
                newScorePart.LoadFromXmlReader(inReader.ReadSubtree(), "SP", inUseNames);
                if (retVal.ContainsKey(newScorePart.ScoreID) == false)
                {
                    retVal.Add(newScorePart.ScoreID, new List<ScorePart>());
                }
                retVal[newScorePart.ScoreID].Add(newScorePart);
            }
            return retVal;
        }
    }
}
