/*
 * Builds lookup keys, text labels and filter expressions for meta buckets grouped under pivot
 * roots. The full constructor indexes every bucket in each pivot's tree by pivot, iteration,
 * question and topic, and records whether that pivot uses topics; the slim constructor records
 * only that flag. The flag decides whether GetHash writes the short "Q:A" key or the long
 * "I:Q:T:A" key. It is cached, so it stays stale until RefreshFullMode runs again. HashIterator
 * reads keys back out of a joined hash, and GetSortedHash uses it to rebuild one hash in a fixed
 * order.
 */
using System;
using System.Net20;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	public class MetaBucketsHelper
	{
		/// <summary>
		/// Only the full constructor fills this, with the questions whose SupportsMetaBuckets is
		/// true, keyed by question ID.
		/// </summary>
		public Dictionary<int, Logic.Question> QIDS = new Dictionary<int, SurveyToGo.Logic.Question>();

		/// <summary>
		/// Both hold the same separator. The string form joins keys in GetHash and GetSortedHash.
		/// </summary>
		public static readonly char _formatHashSeperatorForSplit = ';';
		public static readonly string _formatHashSeperator = ";";
		private static readonly string _formatName = "{0} {1} /";
		private static readonly string _formatNameTopic = "{0} ({1}) {2} /";
		private static readonly string _formatAnswer = "{0} Answer({1})=={2} &&";
		/// <summary>
		/// Each answer format ends in "&amp;&amp;", so fragments can be chained onto an expression.
		/// </summary>
		private static readonly string _formatAnswerFull = "{0} AnswerChoiceIter({1}, {2}, {3})=={4} &&";
		private static readonly string _formatAnswerTopic = "{0} AnswerChoice({1}, {2})=={3} &&";
		private static readonly string _formatAnswerIter = "{0} AnswerIter({1}, {2})=={3} &&";
		internal static readonly string _formatHash = "Q{0}:A{1}";
		internal static readonly string _formatHashFull = "I{0}:Q{1}:T{2}:A{3}";
		/// <summary>
		/// The key order is pivot ID, iteration, question, topic. A later bucket with the same four
		/// values replaces an earlier one.
		/// </summary>
		private Dictionary<Tuple20<int, int, int, int>, MetaBucket> mBuckets = new Dictionary<Tuple20<int, int, int, int>, MetaBucket>();
		/// <summary>
		/// Maps a pivot ID to whether any bucket in its tree has a topic. A pivot missing here
		/// counts as short mode.
		/// </summary>
		private Dictionary<int, bool> mIsFullMode = new Dictionary<int, bool>();


		/// <summary>
		/// The slim form fills only the full-mode flags. QIDS and mBuckets stay empty, so
		/// TryGetMetaBucket finds nothing.
		/// </summary>
		public MetaBucketsHelper(Survey inSurvey, bool inIsSlim = false)
		{
			if (inIsSlim)
			{
				RefreshFullMode(inSurvey);
			}
			else
			{
				foreach (Question q in inSurvey.Questions)
				{
					if (q.SupportsMetaBuckets)
					{
						QIDS[q.ID] = q;
					}
				}
				foreach (MetaBucket root in inSurvey.RootMetaBucket.MetaBuckets)
				{
					mIsFullMode[root.ID] = false;
					using (IEnumerator<MetaBucket> metaIterator = root.TreeIterator)
					{
						while (metaIterator.MoveNext())
						{
							mBuckets[new Tuple20<int, int, int, int>(root.ID, metaIterator.Current.IterationID, metaIterator.Current.QuestionID, metaIterator.Current.TopicID)] = metaIterator.Current;
							// A pivot is in full mode when any bucket under it has a topic. Once
							// full, it stays full for the rest of the walk.
							mIsFullMode[root.ID] |= (metaIterator.Current.TopicID == -1) ? false : true;
						}
					}
				}
			}
		}

		public bool IsFullMode(int inPivotID)
		{
			bool value;
			return mIsFullMode.TryGetValue(inPivotID, out value) && value;
		}

		public bool TryGetMetaBucket(int inPivot, int inIterationID, int inQuestionID, int inTopicID, out MetaBucket outBucket)
		{
			return mBuckets.TryGetValue(new Tuple20<int, int, int, int>(inPivot, inIterationID, inQuestionID, inTopicID), out outBucket);
		}

		public void RefreshFullMode(Survey inSurvey)
		{
			// Clearing first drops pivots that are no longer under the root.
			mIsFullMode.Clear();
			foreach (MetaBucket root in inSurvey.RootMetaBucket.MetaBuckets)
			{
				RefreshFullMode(root);
			}
		}

		public void RefreshFullMode(MetaBucket inPivot)
		{
			// Starts false and stops the walk at the first bucket with a topic, which gives the
			// same result as the constructor's OR over the whole tree.
			mIsFullMode[inPivot.ID] = false;
			using (IEnumerator<MetaBucket> metaIterator = inPivot.TreeIterator)
			{
				while (metaIterator.MoveNext())
				{
					if (metaIterator.Current.TopicID != -1)
					{
						mIsFullMode[inPivot.ID] = true;
						return;
					}
				}
			}
		}

		public string GetHash(int inPivotID, BucketDependency bucketDependency)
		{
			bool value;
			if (mIsFullMode.TryGetValue(inPivotID, out value) && value)
			{
				// The pivot's mode picks the layout, not whether this dependency has a topic. So
				// iteration -1, question 5, TopicID -1 and answer 7 in a full pivot give
				// "I-1:Q5:T-1:A7".
				return string.Format(_formatHashFull, bucketDependency.IterationID, bucketDependency.Question.ID, bucketDependency.TopicID, bucketDependency.AnswerID);
			}
			return string.Format(_formatHash, bucketDependency.Question.ID, bucketDependency.AnswerID);
		}

		/// <summary>
		/// Iteration and topic come last. In short mode both are ignored.
		/// </summary>
		public string GetHash(int inPivotID, int inQuestionID, int inAnswerID, int inTopicID = -1, int inIterationID = -1)
		{
			bool value;
			if (mIsFullMode.TryGetValue(inPivotID, out value) && value)
			{
				return string.Format(_formatHashFull, inIterationID, inQuestionID, inTopicID, inAnswerID);
			}
			return string.Format(_formatHash, inQuestionID, inAnswerID);
		}

		public string GetName(MetaBucket inBucket, string inName, string inText)
		{
			// For example, name "Age", topic text "Brand" and text "18-24" give "Age (Brand) 18-24
			// /".
			if (inBucket.Topic != null)
			{
				return string.Format(_formatNameTopic, inName, inBucket.Topic.Text, inText);
			}
			return string.Format(_formatName, inName, inText);
		}

		public string GetAnswer(string inExpression, Question inQuestion, Topic inTopic, Answer inAnswer)
		{
			if (inTopic != null)
			{
				// Indexes are shown 1-based. With question mIdx 0, answer index 2 and no topic,
				// this gives "expr Answer(1)==3 &&". inAnswer is dereferenced, so it must not be
				// null.
				return string.Format(_formatAnswerTopic, inExpression, inQuestion.mIdx + 1, inTopic.Index + 1, inAnswer.Index + 1);
			}
			return string.Format(_formatAnswer, inExpression, inQuestion.mIdx + 1, inAnswer.Index + 1);
		}

		public string GetAnswer(string inExpression, MetaBucket inBucket, MetaBucketGroup inGroup)
		{
			StringBuilder sb = new StringBuilder(inExpression);
			if (inBucket.Topic != null)
			{
				// Filter indexes are 1-based. Choice lists come from GetAnswersAsUserIndexString.
				sb.AppendFormat(" ContainsChoiceOneOf({0},{1},{2}) &&", inBucket.Question.mIndex + 1, inBucket.Topic.Index + 1,
				   inGroup.GetAnswersAsUserIndexString(inBucket.Question));
			}
			else
			{
				// With question mIndex 0 and group answers at indexes 0 and 2, this appends "
				// ContainsOneOf(1,1,3) &&".
				sb.AppendFormat(" ContainsOneOf({0},{1}) &&", inBucket.Question.mIndex + 1, inGroup.GetAnswersAsUserIndexString(inBucket.Question));
			}
			// For a non-main group, the answers of every other group are excluded. The IsActive
			// check is on g, the other group.
			if (!inGroup.IsMain)
			{
				foreach (MetaBucketGroup g in inBucket.MetaBucketGroups)
				{
					if (!object.ReferenceEquals(g, inGroup) && g.IsActive)
					{
                        if (inBucket.Topic != null)
                        {
                            sb.AppendFormat(" !ContainsChoiceOneOf({0},{1},{2}) &&", inBucket.Question.mIndex + 1, inBucket.Topic.Index + 1,
                                g.GetAnswersAsUserIndexString(inBucket.Question));
                        }
                        else
                        {
                            sb.AppendFormat(" !ContainsOneOf({0},{1}) &&", inBucket.Question.mIndex + 1, g.GetAnswersAsUserIndexString(inBucket.Question));
                        }
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Parses a ";"-joined hash from the end, one key per Next call. Any "I" in the string
		/// switches to the full "I:Q:T:A" layout. In short mode, iID and tID stay -1.
		/// </summary>
		internal class HashIterator
		{
			public int iID;
			public int qID;
			public int tID;
			public int aID;
			private bool mIsFull;
			private int iIndex;
			private int qIndex;
			private int tIndex;
			private int aIndex;
			private int lastIndex;
			private string mHash;
			public HashIterator(string inHash)
			{
				mHash = inHash;
				iID = tID = -1;
				// Every search position starts at the last character. aIndex starts at 0 and is
				// set on the first Next.
				tIndex = qIndex = iIndex = lastIndex = inHash.Length - 1;
				mIsFull = inHash.Contains("I");
			}
			public bool Next()
			{
				bool retVal = false;
				bool found;

				if (!mIsFull)
				{
					// Short mode searches back from the previous Q. For "Q5:A7;Q6:A8", the first
					// call finds A at 9 and Q at 6, giving qID 6 and aID 8. The second call gives
					// 5 and 7, and the third finds no A and returns false.
					found = (aIndex = mHash.LastIndexOf('A', qIndex)) != -1 &&
						(qIndex = mHash.LastIndexOf('Q', aIndex)) != -1;
				}
				else
				{
					found = (aIndex = mHash.LastIndexOf('A', iIndex)) != -1 &&
						(tIndex = mHash.LastIndexOf('T', aIndex)) != -1 &&
						(qIndex = mHash.LastIndexOf('Q', tIndex)) != -1 &&
						(iIndex = mHash.LastIndexOf('I', qIndex)) != -1;
				}

				if (found)
				{
					if (mIsFull)
					{
						// XmlConvert.ToInt32 throws a FormatException when a segment is not a
						// plain integer. Negative values such as "-1" parse.
						aID = XmlConvert.ToInt32(mHash.Substring(aIndex + 1, lastIndex - aIndex));
						// The "- 2" skips the ":" before the next letter. For "I1:Q22:T3:A4", tID
						// reads from after T up to just before ":A".
						tID = XmlConvert.ToInt32(mHash.Substring(tIndex + 1, aIndex - tIndex - 2));
						qID = XmlConvert.ToInt32(mHash.Substring(qIndex + 1, tIndex - qIndex - 2));
						iID = XmlConvert.ToInt32(mHash.Substring(iIndex + 1, qIndex - iIndex - 2));
					}
					else
					{
						iIndex = qIndex;
						aID = XmlConvert.ToInt32(mHash.Substring(aIndex + 1, lastIndex - aIndex));
						qID = XmlConvert.ToInt32(mHash.Substring(qIndex + 1, aIndex - qIndex - 2));
					}
					retVal = true;

					// Moves the end back past the ";" that separates keys, so the next search
					// stays inside the previous key.
					lastIndex = (mIsFull ? iIndex : qIndex) - 2;
				}
				return retVal;
			}
		}

		/// <summary>
		/// Rebuilds the keys in numeric order of iteration, question, topic and answer, then adds
		/// the pivot in front, giving "pivot;key;key". The same set of keys gives the same string
		/// in any input order.
		/// </summary>
		public string GetSortedHash(int inPivot, List<string> inHashes)
		{
			List<Tuple20<int, int, int, int>> sorted = new List<Tuple20<int, int, int, int>>();

			foreach (string hash in inHashes)
			{
				// One input can hold several keys. The iterator yields them from last to first,
				// and the sort below makes that order irrelevant.
				HashIterator iterator = new HashIterator(hash);
				while (iterator.Next())
				{
					sorted.Add(new Tuple20<int, int, int, int>(iterator.iID, iterator.qID, iterator.tID, iterator.aID));
				}
			}

			// The subtraction comparer orders numerically, so Q9 sorts before Q10, where plain
			// string order would put Q10 first.
			sorted.Sort(
				delegate(Tuple20<int, int, int, int> first, Tuple20<int, int, int, int> second)
				{
					return (first.Item1 != second.Item1) ? first.Item1 - second.Item1 :
						(first.Item2 != second.Item2) ? first.Item2 - second.Item2 :
						(first.Item3 != second.Item3) ? first.Item3 - second.Item3 :
						first.Item4 - second.Item4;
				});

			StringBuilder sb = new StringBuilder();
			sb.Append(inPivot);
			sb.Append(_formatHashSeperator);
			// Duplicate keys are kept. With pivot 3 in short mode, inputs "Q6:A8" and "Q5:A7" give
			// "3;Q5:A7;Q6:A8". An empty list gives "3;".
			for (int i = 0; i < sorted.Count; ++i)
			{
				Tuple20<int, int, int, int> current = sorted[i];
				// Tuple items are iteration, question, topic, answer, so they are passed in
				// GetHash's question, answer, topic, iteration order. The pivot's current mode
				// picks the output layout, not the layout of the input.
				sb.Append(GetHash(inPivot, current.Item2, current.Item4, current.Item3, current.Item1));
				if (i < sorted.Count - 1)
				{
					sb.Append(_formatHashSeperator);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Unlike GetSortedHash, the result has no pivot prefix, and an empty list gives an empty
		/// string.
		/// </summary>
		public string GetHash(int inPivotID, List<BucketDependency> inHash)
		{
			StringBuilder ret = new StringBuilder();
			// Sorts the caller's list in place.
			inHash.Sort();
			for (int i = 0; i < inHash.Count; ++i)
			{
				ret.Append(GetHash(inPivotID, inHash[i]));
				if (i < inHash.Count - 1)
				{
					ret.Append(_formatHashSeperator);
				}
			}
			return ret.ToString();
		}

		/// <summary>
		/// Legacy mode returns only the answer text. Otherwise a variable name "AGE" and text
		/// "18-24" give "[AGE] 18-24", using the topic's variable name when the bucket has a topic.
		/// </summary>
		public string GetRowText(MetaBucket bucket, Answer answer, bool inLegacyMode)
		{
			if (inLegacyMode)
			{
				return answer.TranslatedText;
			}
			else
			{
				return string.Format("[{0}] {1}",
					(bucket.Topic != null) ? bucket.Topic.VariableName : bucket.Question.VariableName,
					answer.TranslatedText);
			}
		}
	}
}
