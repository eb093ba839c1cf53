#region Using Directives

using System;

using SurveyToGo.UserLogic.Interfaces;

using SurveyToGo.Logic;

#endregion

namespace SurveyToGo.ExecuteEngines
{
	using Utils = SurveyToGo.Logic.Utils;

	/// <summary>
	/// Class ExecuteEngine derive from ILogicProvider providing the actual provider functionality.  
	/// The Script Engines deal with 'IULQuestion' and 'ULQuestion'.  A calling 'ULQuestion' will
	/// handle the request by asking corresponding 'IQuestion' in the ExecuteQuestionEngine and returning the result.
	/// Where is is best for a method to be handle by the UL question vs the EQ question seems to be the determining
	/// factor.
	/// </summary>
	public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
	{
		#region ILogicProvider Members

		/// <summary>
		/// Determines if the subject has the given choice.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public bool SubjectAnswerContainsChoiceDecimal(int inQuesIdx, decimal inChoice, string inIteration) 
		{
			bool choice = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
				// An answer that fails validation, such as an unanswered question, makes the
				// method return false without looking at its type.
				if(this.ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride))
				{
					switch (question.QuestionType)
					{
						case eQuestionType.eqtNumeric:
							// Emptiness is checked before DecAnswer is compared, so an empty float
							// answer never matches.
							choice = !answer.IsEmpty() && answer.DecAnswer == inChoice;
							break;
						case eQuestionType.eqtMultiNumeric:
							// Count questions search the stored decimal choices. Other types leave
							// the result false.
							choice = answer.ExistChoiceDec(inChoice);
							break;
					}
				}
			}
			return choice;
		}

		/// <summary>
		/// Determines if the subject has the given choice.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public bool SubjectAnswerContainsChoiceString(int inQuesIdx, String inChoice, string inIteration) 
		{
			bool choice = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
				if(this.ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride))
				{
					switch (question.QuestionType)
					{
						case eQuestionType.eqtFreeText:
							// FreeText compares the whole answer with ordinal string equality. MultiText
							// searches its individual choices instead.
							choice = (answer.TextAnswer == inChoice);
							break;
						case eQuestionType.eqtMultiText:
							choice = answer.ExistChoiceString(inChoice);
							break;
					}
				}
			}
			return choice;
		}

		/// <summary>
		/// Sets the visiblity of an answer in the question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>If inAnsIdx is '-1' show or hide all answers on the question.</remarks>
		public void SetAnserVisible(int inQuesIdx, int inAnsIdx, bool inVisible)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// The state is applied first, and the message below is always sent after it.
				question.SetVisibleAnswer(inAnsIdx, inVisible, false);

				// NOTE:  We only want to show emulator messages on actual state changes.
				if(inVisible)
				{
					// -1 applies to all answers. Otherwise the message shows the index 1-based, so
					// index 0 appears as answer 1.
					if(inAnsIdx == -1)
						this.DoEmulatorMessage(question, "Showing all answers");
					else
						this.DoEmulatorMessage(question, "Showing answer " + (inAnsIdx + 1).ToString());
				}
				else
				{
					if(inAnsIdx == -1)
						this.DoEmulatorMessage(question, "Hiding all answers");
					else
						this.DoEmulatorMessage(question, "Hiding answer " + (inAnsIdx + 1).ToString());
				}
			}
		}

		/// <summary>
		/// Determines the visiblity of an answer in the question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>If inAnsIdx is '-1' if all answers are visible.</remarks>
		public bool IsAnswerVisible(int inQuesIdx, int inAnsIdx)
		{
			bool visible = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// -1 asks whether every answer is visible, not whether any answer is.
				if(inAnsIdx == -1)
                    visible = question.AllAnswersVisible();
				else
					visible = question.IsAnswerVisible(inAnsIdx);
			}
			return visible;
		}

		/// <summary>
		/// This function returns true if any answer on the question is visible, false otherwise
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public bool AnyAnswerVisible(int inQuesIdx)
		{
			bool visible = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
                visible = question.AnyAnswerVisible();
			return visible;
		}

		/// <summary>
		/// Sets the visiblity of a topic in the question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>If inTopicIdx is '-1' show or hide all topics on the question.</remarks>
		public void SetTopicVisible(int inQuesIdx, int inTopicIdx, bool inVisible)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
                question.SetVisibleTopic(inTopicIdx, inVisible, false);
				// NOTE:  We only want to show emulator messages on actual state changes.
				if(inVisible)
				{
					// -1 applies to all topics. Topic numbers in messages are 1-based.
					if(inTopicIdx == -1)
						this.DoEmulatorMessage(question, "Showing all topics");
					else
						this.DoEmulatorMessage(question, "Showing topic " + (inTopicIdx + 1).ToString());
				}
				else
				{
					if(inTopicIdx == -1)
						this.DoEmulatorMessage(question, "Hiding all topics");
					else
						this.DoEmulatorMessage(question, "Hiding topic " + (inTopicIdx + 1).ToString());
				}
			}
		}

		/// <summary>
		/// Sets the visibility of an answer for a topic in the question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>If inTopicIdx or inAnswerIdx is '-1' show or hide all answers on the question.</remarks>
		public void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx, bool inVisible)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				question.SetTopicAnswerVisible(inTopicIdx, inAnswerIdx, inVisible, false);

				// NOTE:  We only want to show emulator messages on actual state changes.
				if(inVisible)
				{
					// Only inAnswerIdx decides between the all-answers message and the
					// single-answer message. The topic number is printed 1-based even when it is
					// -1, which shows as 0.
					if(inAnswerIdx == -1)
						this.DoEmulatorMessage(question, string.Format("Showing all topic {0} answers", inTopicIdx + 1));
					else
						this.DoEmulatorMessage(question, string.Format("Showing topic {0} answer {1}", inTopicIdx + 1, inAnswerIdx + 1));
				}
				else
				{
					if(inAnswerIdx == -1)
						this.DoEmulatorMessage(question, string.Format("Hiding all topic {0} answers", inTopicIdx + 1));
					else
						this.DoEmulatorMessage(question, string.Format("Hiding topic {0} answer {1}", inTopicIdx + 1, inAnswerIdx + 1));
				}
			}
		}

		/// <summary>
		/// Determines the visiblity of an answer on a topic in the question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>If inTopicIdx or inAnswerIdx is '-1' if all topics are visible.</remarks>
		public bool IsTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx)
		{
			bool visible = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				visible = question.IsTopicAnswerVisible(inTopicIdx, inAnswerIdx);
			}
			return visible;
		}

        /// <summary>
        /// Determines if the answer is a topic header
        /// </summary>
        public bool IsTopicHeader(int inQuesIdx, int inAnsIdx)
        {
            bool visible = false;
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                visible = question.IsTopicHeader(inAnsIdx);
            }
            return visible;
        }

        /// <summary>
        /// Determines if the answer is a answer header
        /// </summary>
        public bool IsAnswerHeader(int inQuesIdx, int inAnsIdx)
        {
            bool visible = false;
            ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
            if (question != null)
            {
                visible = question.IsAnswerHeader(inAnsIdx);
            }
            return visible;
        }

		/// <summary>
		/// Determines the visiblity of a topic in the question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>If inTopicIdx is '-1' if all topics are visible.</remarks>
		public bool IsTopicVisible(int inQuesIdx, int inAnsIdx)
		{
			bool visible = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// -1 asks whether every topic is visible.
				if(inAnsIdx == -1)
					visible = question.AllTopicsVisible();
				else
					visible = question.IsTopicVisible(inAnsIdx);
			}
			return visible;
		}

		/// <summary>
		/// This function returns true if any Topic is visible on the question, false otherwise
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public bool AnyTopicVisible(int inQuesIdx)
		{
			bool visible = false;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
				visible = question.AnyTopicVisible();
			return visible;
		}

		/// <summary>
		/// Gets the system type of the choice a subject can select.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>Caller must deal with any error conditions for assigning a instance to one of the arguments.  See MSDN Type class.</remarks>
		public Type GetTypeOfAnswer(int inQuesIdx)
		{
			// Null means the question was not found.
			Type answerType = null;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				switch (question.LogicQuestion.QuestionType)
				{
					case eQuestionType.eqtAmerican:
						answerType = typeof(int);
						break;
					case eQuestionType.eqtNumeric:
						// A float question reports decimal only when mAllowFloat is set. Otherwise
						// it reports int.
						answerType = question.LogicQuestion.mAllowFloat ? typeof(decimal) : typeof(int);
						break;
					case eQuestionType.eqtMultiNumeric:
						answerType = typeof(int);
						break;
					default:
						answerType = typeof(string);
						break;
				}
			}
			return answerType;
		}

		/// <summary>
		/// Return how many possible answers there are to a question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public int GetAnswerCount(int inQuesIdx, bool inJustVisible)
		{
			// -1 means the question was not found. This is distinct from a real count of 0.
			int count = -1;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
                if (question.QuestionType == eQuestionType.eqtListSource)
                {
                    eAmericanRenderMode renderMode;
                    SimpleDataList dataList = this.GetDataList(question, out renderMode);
                    if (dataList != null)
                    {
                        // A drop list's count comes from its data list, not from Answers. One is
                        // added when the first answer is an other-specify entry and the list
                        // source does not use keys, so 10 items plus a specify entry give 11.
                        bool hasSpecify = question.Answers.Count > 0 && question.Answers[0].IsOtherSpecify && !question.LogicQuestion.ListSourceOtherSpecifyUseKeys;
                        count = dataList.Items.Length + (hasSpecify ? 1 : 0);
                    }
                }
                else if(inJustVisible)
					count = question.VisibleAnswerCount;
				else
					count = question.Answers.Count;
			}
			return count;
		}
		/// <summary>
		/// Returns the minimum and maximum range of value the subject could select for an answer.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void GetRange(int inQuesIdx, out int outMin, out int outMax)
		{
			outMin = outMax = 0;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// RangeMin and RangeMax are cast to int, which drops any fraction, so 2.9 becomes
				// 2. Both outputs stay 0 when the question is not found.
				outMin = (int)question.RangeMin;
				outMax = (int)question.RangeMax;
			}
		}

		/// <summary>
		/// Return how many possible topics there are to a question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public int GetTopicCount(int inQuesIdx, bool inJustVisible)
		{
			// -1 means the question was not found. A question without topics returns 0.
			int count = -1;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				if(question.LogicQuestion.IsTopicsQuestion)
				{
					if(inJustVisible)
						count = question.VisibleTopicCount;
					else
						count = question.Topics.Count;
				}
				else
					count = 0;
			}
			
			return count;
		}

		/// <summary>
		/// Gets the type of a question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public eULQuestionType GetQuestionType(int inQuesIdx)
		{
			// FreeText is returned when the question is not found.
			eULQuestionType type = eULQuestionType.eqtFreeText;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				type = (eULQuestionType)question.LogicQuestion.QuestionType;
				// NOTE:  MAYBE:  We what the 'QuestionType' to refelect if it is a logical number question.  Since SurveyToGo does not support 
				// a boolean/logical question we treat this question as a number.  However, to the user not
				// being able to tell if this is a logical number questione may cause problems.  So here we will
				// treat the question as logical.  However, this does complicate things since the logical
				// question masquerades as a Single Choice.
				if(type == eULQuestionType.eqtNumeric && question.LogicQuestion.DimIsLogical)
					type = eULQuestionType.eqtAmerican;
			}
			return type;
		}

		/// <summary>
		/// Gets the general type of response for a question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public eQResponseType GetResponseType(int inQuesIdx)
		{
			// Any type not listed below also falls back to Single.
			eQResponseType type = eQResponseType.Single;
			// A missing question reads as FreeText here and so maps to Single.
			switch (this.GetQuestionType(inQuesIdx))
			{
				case eULQuestionType.eqtAmerican:
				case eULQuestionType.eqtNumeric:
				case eULQuestionType.eqtScale:
				case eULQuestionType.eqtFreeText:
				case eULQuestionType.eqtDateTime:
				case eULQuestionType.eqtExpression:
				case eULQuestionType.eqtYesNo:
				case eULQuestionType.eqtMultimedia:
				case eULQuestionType.eqtNoQuestion:
					type = eQResponseType.Single;
					break;
				case eULQuestionType.eqtMatrix:
				case eULQuestionType.eqtCounters:
				case eULQuestionType.eqtStopper:
					type = eQResponseType.MultiNums;
					break;
				case eULQuestionType.eqtMultiSelect:
				case eULQuestionType.eqtRating:
				case eULQuestionType.eqtMassiveMultiSelect:
				case eULQuestionType.eqtMultiTopics:
					type = eQResponseType.MultiIDs;
					break;
				case eULQuestionType.eqtMultiNumeric:
					type = eQResponseType.MultiDecimals;
					break;
				case eULQuestionType.eqtMultiText:
				case eULQuestionType.eqtListSource:
					type = eQResponseType.MultiTexts;
					break;
				case eULQuestionType.eqtMultiTopicsSelect:
					type = eQResponseType.MultiMultiIDs;
					break;
				case eULQuestionType.eqtGPSQuestion:
					type = eQResponseType.MultiDecimals;
					break;
				case eULQuestionType.eqtPositionTopicsOnImage:
					type = eQResponseType.PositionTopicsOnImage;
					break;
				case eULQuestionType.eqtMultiPositionTopicsOnImage:
					type = eQResponseType.MultiPositionTopicsOnImage;
					break;
			}
			return type;
		}

		/// <summary>
		/// Gets the indices of the selected choices by instance of a multiselect question with 'tipics'.
		///  	NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>Returns a empty array if the question is not answered.</remarks>
		public int[][] SubjectAnswerChoicesMultiIDs(int inQuesIdx, string inIteration, bool inCreate) 
		{
			int[][] result = null;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
				if(this.ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride))
				{
					if(question.QuestionType == eQuestionType.eqtMultiTopicsSelect)
					{
						// Stored IDs are laid out per topic with null for missing topics before
						// translation to indices.
						result = question.LogicQuestion.TranslateAnswerIDsToAnswerIndices(
							answer.GetChoicesMultiIDs().GetSortedData(question.Topics, null));
					}
				}
				else if (inCreate)
				{
					// With inCreate, an unanswered grid yields one null entry per topic. Without
					// it, the result is an empty array.
					result = new int[question.Topics.Count][];
					for (int i = 0; i < result.Length; i++)
						result[i] = null;
				}
				else
					result = new int[0][];
			}
			return result;
		}

		/// <summary>
		/// Sets the selected answer for a question with 'topics'.  Will handled failing by storing NULLs in the choices
		///  for the topics that were passed in.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void SetSubjectAnswerChoicesMultiIDs(int inQuesIdx, int inTopicIndex, int[] inChoices, string inAdditionalData, string inIteration) 
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			// Only the upper bound of inTopicIndex is checked here.
			if(question != null && (inTopicIndex < question.Topics.Count))
			{
				int[] translateChoices = inChoices;
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, true);
				// First translate the passed in choice indeices.
				if(question.QuestionType == eQuestionType.eqtMultiTopicsSelect)
				{
					// Script indices are translated to stored answer IDs, and empty or duplicate
					// IDs are then removed. The result can therefore be shorter than inChoices,
					// and the emulator message below depends on that difference.
					translateChoices = Utils.RemoveEmptyAndOrDuplicateChoicesIDs(question.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(inChoices));
				}
				else
					throw new Exception("SetSubjectAnswerChoicesIDs does not work for " + question.QuestionType.ToString());

				// Export as sorted
				// Find all the existing data choices
				int[][] data = answer.GetChoicesMultiIDs().GetSortedData(question.LogicQuestion.Topics, null);
				// Replace the passed in choices
				data[inTopicIndex] = translateChoices;
				// Store the 'topics order'
				answer.TopicsOrder = question.LogicQuestion.GetTopicsOrderString();
				// Finally store back in the subject answer
				answer.ChoicesMultiIDs = data;
				// HasCode is cleared because these values come from answer indices.
				answer.HasCode = false;

				// Equal lengths mean every passed index became a distinct ID. Any other outcome,
				// including null on either side, is reported as invalid indices, but it is still
				// stored.
				if (inChoices != null && translateChoices != null && inChoices.Length == translateChoices.Length)
					this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer TopicIndex[{2}], Indices[{0}], IDs[{1}]",
						Utils.IntArrayToString(inChoices, true), Utils.IntArrayToString(translateChoices), inTopicIndex + 1));
				else
					this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer called with invalid indices: TopicIndex[{2}], Indices[{0}], IDs[{1}]",
						Utils.IntArrayToString(inChoices, true), Utils.IntArrayToString(translateChoices), inTopicIndex + 1));

				// Set answer not null.
				question.SetAnswerNull(false, answer);
			}
		}

		/// <summary>
		/// Sets the selected answer for a question with 'tipics'.  Will handled failing by storing NULLs in the choices
		///  for the choices that are NULL in the passed in array.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void SetSubjectAnswerChoicesMultiIDs(int inQuesIdx, int[][] inChoices, string inAdditionalData, string inIteration) 
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// In case the passed in length is bigger than the number of topics.
				if(inChoices != null && question.Topics.Count > 0 && question.Topics.Count < inChoices.Length)
				{
					int[][] tmp = new int[question.Topics.Count][];
					Array.Copy(inChoices, 0, tmp, 0, question.Topics.Count);
					inChoices = tmp;
				}
				int[][] translateChoices = inChoices;
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, true);
				// First translate the passed in choice indeices.
				if(question.QuestionType == eQuestionType.eqtMultiTopicsSelect)
				{
					// After translation, empty or duplicate IDs are removed, so translateChoices
					// may be shorter than inChoices. The length check further down relies on this.
					translateChoices = Utils.RemoveEmptyAndOrDuplicateChoicesIDs(question.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(inChoices));
				}
				else
					throw new Exception("SetSubjectAnswerChoicesIDs does not work for " + question.QuestionType.ToString());
				
				// Store the 'topics order'
				if(question.LogicQuestion.IsTopicsQuestion)
					answer.TopicsOrder = question.LogicQuestion.GetTopicsOrderString();

				// Finally store back in the subject answer.
				answer.ChoicesMultiIDs = translateChoices;
				answer.HasCode = false;

				// Only a one-to-one translation gets the normal message. A mismatch or a null
				// array is still stored and only reported differently.
				if (inChoices != null && translateChoices != null && inChoices.Length == translateChoices.Length)
					this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer Indices[{0}], IDs[{1}]",
						Utils.IntArrayToString(inChoices, true), Utils.IntArrayToString(translateChoices)));
				else
					this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer called with invalid indices: Indices[{0}], IDs[{1}]",
						Utils.IntArrayToString(inChoices, true), Utils.IntArrayToString(translateChoices)));

				// Set answer not null.
				question.SetAnswerNull(false, answer);
			}
		}

		/// <summary>
		/// Gets the indices of the selected choices of a single select or a multiselect question.
		///  	NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>Returns a empty array if the question is not answered.</remarks>
		public int[] SubjectAnswerChoicesIDs(int inQuesIdx, string inIteration, bool inCreate) 
		{
			int[] result = null;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
				if(this.ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride))
				{
					switch (question.QuestionType)
					{
						case eQuestionType.eqtAmerican:
							// An answered but empty single choice gives an empty array rather than
							// null or -1.
							if(!answer.IsEmpty())
								result = new int[] { question.LogicQuestion.TranslateAnswerIDToAnswerIndex(answer.IDAnswer) };
							else
								result = new int[0];
							break;
						case eQuestionType.eqtMultiSelect:
						case eQuestionType.eqtRating:
							result = question.LogicQuestion.TranslateAnswerIDsToAnswerIndices(answer.GetChoicesIDs().UnSortedData);
							break;
						case eQuestionType.eqtMultiTopics:
							result = question.LogicQuestion.TranslateAnswerIDsToAnswerIndices(
								answer.GetChoicesIDs().GetSortedData(question.Topics, -1));
							break;
						default:
							result = null;
							break;
					}
				}
				else if (inCreate)
				{
					// With inCreate, an unanswered question yields one -1 per topic, matching the
					// unanswered marker used for MultiTopics. Without it, the result is an empty
					// array.
					result = new int[question.Topics.Count];
					for (int i = 0; i < result.Length; i++)
						result[i] = -1;
				}
				else
					result = new int[0];
			}
			return result;
		}

		/// <summary>
		/// Sets the selected answer for a question with 'topics'.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void SetSubjectAnswerChoicesIDs(int inQuesIdx, int inTopicIdx, int inChoice, string inAdditionalData, string inIteration)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, true);

				bool otherSpecify = false, hasCode = false;
				// Only MultiTopics is accepted here, and it always allows other-specify text. Any
				// other type throws after the answer has already been fetched with create set to
				// true.
				if(question.QuestionType == eQuestionType.eqtMultiTopics)
					otherSpecify = true;
				else
					throw new Exception("SetSubjectAnswerChoicesIDs does not work for " + question.QuestionType.ToString());

				// First translate the passed in choice indeices.
				int[] choices = question.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(new int[] { inChoice });

				// Find all the existing data choices
				int[] data = answer.GetChoicesIDs().GetSortedData(question.Topics, -1);
				// The choice is replaced only when exactly one ID results and the topic index fits
				// the sorted data. Otherwise the data stays unchanged, but additional text, topics
				// order, HasCode and the not-null state below are still applied.
				if(choices != null && choices.Length == 1 && inTopicIdx < data.Length)
				{
					// Replace the passed in choice
					data[inTopicIdx] = choices[0];
					// Finally store back in the subject answer
					answer.ChoicesIDs = data;
					this.DoEmulatorMessage(question, inIteration, string.Format("SetSubjectAnswerChoicesIDs TopicIdx[{0}] Indices[{1}], IDs[{2}]", inTopicIdx,
						inChoice, Utils.IntArrayToString(choices)));
				}
				else
					this.DoEmulatorMessage(question, inIteration, string.Format("SetSubjectAnswerChoicesIDs called with invalid indices: TopicIdx[{0}], Indices[{1}], IDs[{2}]",inTopicIdx,
						inChoice, Utils.IntArrayToString(choices)));

				// See if we need to store the additional date.
				if(otherSpecify && inAdditionalData != null)
					answer.SetAdditionalText(inAdditionalData, question.LogicQuestion.IsOtherSpecifyNumeric(null));

				/* 2.4.50.0 Correcting to store the proper Topic order for this question if it is a topics question, this is similar to the multiple choice
				 * answers editings above.
				*/
				// Store the 'topics order'
				if(question.LogicQuestion.IsTopicsQuestion)
					answer.TopicsOrder = question.LogicQuestion.GetTopicsOrderString();

				// hasCode is always false on this path.
				answer.HasCode = hasCode;
	
				// Set answer not null.
				question.SetAnswerNull(false, answer);
			}
		}
	
		/// <summary>
		/// Sets the selected answers for a single choice or multiple choice question 
		/// (mutually exclusive is not included in these answers).
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void SetSubjectAnswerChoicesIDs(int inQuesIdx, int[] inChoices, string inAdditionalData, string inIteration)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// In case the passed in length is bigger than the number of topics.
				if(inChoices != null && question.Topics.Count > 0 && question.Topics.Count < inChoices.Length)
				{
					int[] tmp = new int[question.Topics.Count];
					Array.Copy(inChoices, 0, tmp, 0, question.Topics.Count);
					inChoices = tmp;
				}
				int[] translateChoices = inChoices;
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, true);

				// First translate the passed in choice indices.
				bool otherSpecify = false, singleChoice = false, hasCode = false;
				switch (question.QuestionType)
				{
					case eQuestionType.eqtAmerican:
						// Single choice accepts other-specify text and stores into IDAnswer rather
						// than ChoicesIDs.
						otherSpecify = singleChoice = true;
						translateChoices = Utils.RemoveEmptyAndOrDuplicateChoicesIDs(question.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(inChoices));
						break;
					case eQuestionType.eqtMultiSelect:
						otherSpecify = true;
						translateChoices = Utils.RemoveEmptyAndOrDuplicateChoicesIDs(question.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(inChoices));
						break;
					case eQuestionType.eqtRating:
					case eQuestionType.eqtMultiTopics:
						// Grid types translate without removing empties or duplicates, so each
						// entry keeps its topic position.
						translateChoices = question.LogicQuestion.TranslateAnswerIndicesToAnswerIDs(inChoices);
						break;
					case eQuestionType.eqtNumeric:
					case eQuestionType.eqtFreeText:
					case eQuestionType.eqtScale:
						// Float, Text and Scale take the single-choice path with hasCode set, and
						// inChoices is used without translation. As written, translateChoices is
						// still inChoices here, so an array like {3} stores 3 as IDAnswer.
						singleChoice = hasCode = true;
						break;
					default:
						throw new Exception("SetSubjectAnswerChoicesIDs does not work for " + question.QuestionType.ToString());
				}

				if(singleChoice)
				{
					// A single-choice answer is set only when exactly one ID remains after
					// translation and cleanup. Zero IDs or several IDs store -1 and produce the
					// invalid-index message.
					answer.IDAnswer = translateChoices != null && translateChoices.Length == 1 ? translateChoices[0] : -1;
					if(answer.IDAnswer == -1)
						this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer called with an invalid index: Index[{0}]",
							Utils.IntArrayToString(inChoices, true)));
					else
						this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer A[{0}], AID[{1}]", inChoices[0] + 1, answer.IDAnswer));
				}
				else
				{
					// Finally store back in the subject answer.
					answer.ChoicesIDs = translateChoices;
					if (inChoices != null && translateChoices != null && inChoices.Length == translateChoices.Length)
						this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer Indices[{0}], IDs[{1}]",
							Utils.IntArrayToString(inChoices, true), Utils.IntArrayToString(translateChoices)));
					else
						this.DoEmulatorMessage(question, inIteration, string.Format("SetAnswer called with invalid indices: Indices[{0}], IDs[{1}]",
							Utils.IntArrayToString(inChoices, true), Utils.IntArrayToString(translateChoices)));
				}

				// See if we need to store the additional date.
				if(otherSpecify && inAdditionalData != null)
					answer.SetAdditionalText(inAdditionalData, question.LogicQuestion.IsOtherSpecifyNumeric(null));
				
				// Store the 'topics order'
				if(question.LogicQuestion.IsTopicsQuestion)
					answer.TopicsOrder = question.LogicQuestion.GetTopicsOrderString();

				// HasCode is true only for Float, Text and Scale.
				answer.HasCode = hasCode;

				// Set answer not null.
				question.SetAnswerNull(false, answer);
			}
		}
		
		/// <summary>
		/// Gets the indices of the selected choices of a numeric question.
		///  	NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>Returns a empty array if the question is not answered.</remarks>
		public int[] SubjectAnswerChoicesNumeric(int inQuesIdx, string inIteration, bool inCreate) 
		{
			int[] result = null;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
				if(this.ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride))
				{
					switch (question.QuestionType)
					{
						case eQuestionType.eqtMatrix:
							// Matrix topics without a value are filled with RangeMax + 1, so a range
							// ending at 5 reports 6 for unranked topics.
							result = answer.GetChoicesNums().GetSortedData(question.Topics, (int)question.RangeMax + 1);
							break;
						case eQuestionType.eqtNumeric:
						case eQuestionType.eqtMultiNumeric:
							result = answer.GetChoicesNums().UnSortedData;
							break;
						case eQuestionType.eqtCounters:
						case eQuestionType.eqtStopper:
							// Counters and Stopper topics without a value are filled with -1.
							result = answer.GetChoicesNums().GetSortedData(question.Topics, -1); 
							break;
						default:
							result = null;
							break;
					}
				}
				else if (inCreate)
				{
					// With inCreate, an unanswered numeric question yields one zero per topic.
					// Without inCreate, the result stays null rather than an empty array.
					result = new int[question.Topics.Count];
					for (int i = 0; i < result.Length; i++)
						result[i] = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the selected answer for a numeric question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void SetSubjectAnswerChoicesNumeric(int inQuesIdx, int[] inChoices, string inIteration)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// In case the passed in length is bigger than the number of topics.
				if(inChoices != null && question.Topics.Count > 0 && question.Topics.Count < inChoices.Length)
				{
					int[] tmp = new int[question.Topics.Count];
					Array.Copy(inChoices, 0, tmp, 0, question.Topics.Count);
					inChoices = tmp;
				}
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, true);

				// First translate the passed in choice indices.
				bool foundQuestionType = false;
				switch (question.QuestionType)
				{
					case eQuestionType.eqtMultiNumeric:
					case eQuestionType.eqtMatrix:
					case eQuestionType.eqtCounters:
					case eQuestionType.eqtStopper:
						if(question.LogicQuestion.IsTopicsQuestion)
							answer.TopicsOrder = question.LogicQuestion.GetTopicsOrderString();

						answer.ChoicesNums = inChoices;
						answer.HasCode = false;
						this.DoEmulatorMessage(question, inIteration, "SetAnswer Nums = " + Utils.ToStringPrintArray<int>(inChoices));

						// Set answer not null.
						question.SetAnswerNull(false, answer);

						foundQuestionType = true;
						break;
				}
				// Unsupported types throw only after the answer was fetched with create set to
				// true.
				if(!foundQuestionType)
					throw new Exception("SetSubjectAnswerChoicesNumeric does not work for " + question.QuestionType.ToString());
			}
		}

		/// <summary>
		/// Gets the selected answers for a string question.
		///  	NOTE:  Scripter Compatiblity
		/// </summary>
		/// <remarks>Returns a empty array if the question is not answered or if it is a text question.</remarks>
		public string[] SubjectAnswerChoicesString(int inQuesIdx, string inIteration, bool inCreate) 
		{
			string[] result = null;
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, false);
				if(this.ValidateSubjectAnswer(answer, question.TakeNullIntoAccountOverride))
				{
					switch (question.QuestionType)
					{
						// (2.1.15) Text can only have one answer so just return as an array of size 1, see previous version for the code
						//		that returns an array length 0 if empty which may cause a problem for the scripter.
						case eQuestionType.eqtFreeText:
							// Text is returned unsorted, as stored, and not laid out by topic.
							result = answer.GetChoicesString().UnSortedData;
							break;
						case eQuestionType.eqtMultiText:
							// MultiText answers are laid out in topic order with null for missing
							// topics.
							result = answer.GetChoicesString().GetSortedData(question.Topics, null);
							break;
						default:
							result = null;
							break;
					}
				}
				else if (inCreate)
				{
					// With inCreate, an unanswered string question yields one empty string per
					// topic. Otherwise the result stays null.
					result = new string[question.Topics.Count];
					for (int i = 0; i < result.Length; i++)
						result[i] = string.Empty;
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the selected answer for a question.
		/// NOTE:  Scripter Compatiblity
		/// </summary>
		public void SetSubjectAnswerChoicesString(int inQuesIdx, string[] inChoices, string inIteration)
		{
			ExecuteQuestion question = this.GetQuestionByIdx(inQuesIdx, true);
			if(question != null)
			{
				// In case the passed in length is bigger than the number of topics.
				if(inChoices != null && question.Topics.Count > 0 && question.Topics.Count < inChoices.Length)
				{
					string[] tmp = new string[question.Topics.Count];
					Array.Copy(inChoices, 0, tmp, 0, question.Topics.Count);
					inChoices = tmp;
				}
				// Verify the question is answered first.
				SubjectAnswer answer = question.GetSubjectAnswer(inIteration, true);

				// First translate the passed in choice indeices.
				bool foundQuestionType = false;
				switch (question.QuestionType)
				{
					case eQuestionType.eqtFreeText:
					case eQuestionType.eqtMultiText:
						if(question.LogicQuestion.IsTopicsQuestion)
							answer.TopicsOrder = question.LogicQuestion.GetTopicsOrderString();
		
						answer.StringChoices = inChoices;
						answer.HasCode = false;
						// "@_@" is passed as the separator when the strings are joined for the
						// message.
						this.DoEmulatorMessage(question, inIteration, "SetAnswer String = " + Utils.ToStringPrintArray<string>(inChoices, "@_@"));

						// Set answer not null.
						question.SetAnswerNull(false, answer);

						foundQuestionType = true;
						break;
				}
				if(!foundQuestionType)
					throw new Exception("SetSubjectAnswerChoicesString does not work for " + question.QuestionType.ToString());
			}
		}
		
		#endregion
	}
}
