/*
 * Converts script-supplied values into stored survey answers, adds external-list answers, reads
 * and overrides question, answer and topic texts, and computes sums and counts over stored
 * multi-value answers. Every public entry point takes 1-based question, answer and topic numbers
 * and subtracts one before calling into mSurvey, which holds all answer and text state. Answer
 * writes go through two phases: a per-question-type conversion into a scalar or a typed array,
 * then a store call chosen by question type or by the question's response type. Most text and
 * callback helpers swallow exceptions and return false, empty strings or zero instead of throwing.
 */
namespace SurveyToGo.UserLogic.Impl
{
	using System;
	using System.Data;
	using SurveyToGo.UserLogic.Interfaces;

	using SurveyToGo.UserLogic.Impl;
	using System.Text;



	public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
	{

		/// <summary>
		/// Returns true when the answer was cleared or at least one store call ran, and false when
		/// conversion failed. inAdditionalData is forwarded only to the choice-ID, answer-data and
		/// value-display writers.
		/// </summary>
		private bool SetAnswerInner(int inQuesIdx, int? inUserIterIdx, string inFullIteration, string inAdditionalData, params DVar[] inValues)
		{
			bool bRC = false;

			// The iteration ID is resolved from the caller's unadjusted 1-based index, so this
			// call must stay ahead of the decrement below.
			string aIterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

			inQuesIdx--;

			// A null or empty value list clears the answer for the resolved iteration and counts
			// as success.
			if (inValues == null || inValues.Length == 0)
			{
				mSurvey.ClearWasAnswered(inQuesIdx, aIterID);
				bRC = true;
			}
			else
			{
				

				eULQuestionType aQuestionType = mSurvey.GetQuestionType(inQuesIdx);

				// bOneValue gates the single-value question types, so passing two values to a
				// Yes/No or numeric question fails conversion and is traced.
				bool bOneValue = inValues.Length == 1;
				bool bManyValues = inValues.Length >= 0;


				bool bWorked = false;
				string aValue = null;
				decimal dValue = 0;

				// Only one of these holders is filled, depending on question type; the
				// response-type switch below writes whichever is non-null. aValues holds answer
				// indices, aiValues raw integers, adValues decimals, asValues strings.
				int[] aValues = null;
				int[] aiValues = null;
				decimal[] adValues = null;
				string[] asValues = null;

				switch (aQuestionType)
				{
					case eULQuestionType.eqtYesNo:
						if (bOneValue)
						{
							DVar aConvertVal = inValues[0];

							if (aConvertVal is DVarBool)
							{
								// A boolean is mapped to an answer position before looking up its
								// code: false selects position 1 and true selects position 0. An
								// integer value is used directly as that position.
								aValue = mSurvey.GetAnswerCode(inQuesIdx, ((bool)aConvertVal.Value == false ? 1 : 0)); 
							}
							else if (aConvertVal is DVarInt)
							{
								aValue = mSurvey.GetAnswerCode(inQuesIdx, (int)aConvertVal.Value);
							}

							// A DVar of any other type, or a lookup that returns null, leaves
							// bWorked false and ends in the trace message.
							if (aValue != null)
							{
								bWorked = true;
							}
						}

						break;

					case eULQuestionType.eqtAmerican:
						if (bOneValue)
						{
							// The value is resolved to an answer index and stored as its decimal
							// string; -1 means no match and fails the conversion.
							int aIndex = GetAnswerIndexFromValue(inQuesIdx, inValues[0]);

							if (aIndex != -1)
							{
								aValue = aIndex.ToString();
								bWorked = true;
							}
						}

						break;

					case eULQuestionType.eqtNumeric:
						if (bOneValue)
						{
							DVar aConvertVal = inValues[0];

							try
							{
								// The explicit DVar-to-decimal conversion may throw for
								// unconvertible values; the empty catch turns that into a failed
								// conversion.
								dValue = (decimal) aConvertVal;
								bWorked = true;
							}
							catch
							{
							}
						}

						break;

					case eULQuestionType.eqtFreeText:
						if (bOneValue)
						{
							bWorked = true;
							aValue = inValues[0].ToString();
						}

						break;

					case eULQuestionType.eqtMultiSelect:
					case eULQuestionType.eqtRating:
						if (bManyValues)
						{
							int iEntry = 0;
							aValues = new int[inValues.Length];

							foreach (DVar aEntry in inValues)
							{
								// Each entry is mapped to an answer index with no check for -1, so
								// unmatched entries are stored at their positions rather than
								// rejected.
								aValues[iEntry++] = GetAnswerIndexFromValue(inQuesIdx, aEntry);
							}

							bWorked = true;
						}
						break;

					case eULQuestionType.eqtScale:
						if (bOneValue)
						{
							DVar aConvertVal = inValues[0];

							try
							{
								// Scale answers are stored as the integer's decimal string, for
								// example a value of 4 becomes "4"; a failed cast leaves bWorked
								// false.
								aValue = ((int) aConvertVal).ToString();
								bWorked = true;
							}
							catch
							{
							}
						}
						break;

					case eULQuestionType.eqtMatrix:
						if (bManyValues)
						{
							int iEntry = 0;
							aiValues = new int[inValues.Length];

							foreach (DVar aEntry in inValues)
							{
								// Integer entries are kept as-is. Entries that are not integers
								// are replaced with the question's maximum plus one, for example 6
								// when the range is 1..5. SumMulti's matrix case then skips them
								// as out of range.
								int? safeIndex = DVar.SafeInt(aEntry);
								if(safeIndex != null)
								{
									aiValues[iEntry++] = (int)safeIndex;
								}
								else
								{
									int minAnswersCount;
									int maxAnswersCount;
									mSurvey.GetRange(inQuesIdx, out minAnswersCount, out maxAnswersCount);
									aiValues[iEntry++] = maxAnswersCount+1;
								}
							}

							bWorked = true;
						}
						break;

					case eULQuestionType.eqtMultiTopics:
						if (bManyValues)
						{
							int iEntry = 0;
							aValues = new int[inValues.Length];

							foreach(DVar aEntry in inValues)
							{
								aValues[iEntry++] = GetAnswerIndexFromValue(inQuesIdx, aEntry);
							}

							bWorked = true;
						}
						break;

					case eULQuestionType.eqtDateTime:
						if (bOneValue)
						{
							DVar aConvertVal = inValues[0];

							try
							{
								// Dates are passed through mSurvey.FixTime and stored as the
								// decimal string of their UTC file time (100-nanosecond ticks
								// since 1601).
								aValue = mSurvey.FixTime((DateTime)aConvertVal).ToFileTimeUtc().ToString();
								bWorked = true;
							}
							catch
							{
							}
						}

						break;

					case eULQuestionType.eqtCounters:
						if (bManyValues)
						{
							int iEntry = 0;
							aiValues = new int[inValues.Length];

							foreach (DVar aEntry in inValues)
							{
								int? safeInt = DVar.SafeInt(aEntry);
								if (safeInt.HasValue)
								{
									aiValues[iEntry++] = safeInt.Value;
								}
								else
								{
									// Entries that are not integers become -1, which SumMulti
									// skips when totalling counters.
									aiValues[iEntry++] = -1;
								}
							}

							bWorked = true;
						}
						break;
					case eULQuestionType.eqtMultiNumeric:
						if (bManyValues)
						{
							int iEntry = 0;
							adValues = new decimal[inValues.Length];

                            foreach (DVar aEntry in inValues)
                            {
                                decimal? safeDec = DVar.SafeDec(aEntry);
                                if (safeDec.HasValue)
                                {
                                    adValues[iEntry++] = safeDec.Value;
                                }
                                else
                                {
                                    // Entries that are not decimals become kMissingDecimal, which
                                    // SumMulti's multi-numeric case excludes from its total.
                                    adValues[iEntry++] = kMissingDecimal;
                                }
                            }

							bWorked = true;
						}
						break;

					case eULQuestionType.eqtMultiText:
					case eULQuestionType.eqtListSource:
						if (bManyValues)
						{
							int iEntry = 0;
							asValues = new string[inValues.Length];

							foreach (DVar aEntry in inValues)
							{
								// Null or empty entries are stored as empty strings, so the array
								// keeps one slot per input value.
								asValues[iEntry++] = !DVar.IsNullOrEmpty(aEntry) ? aEntry.ToString() : string.Empty;
							}

							bWorked = true;
						}
						break;

					case eULQuestionType.eqtNoQuestion:
					case eULQuestionType.eqtExpression:
						// These types take the first value's string form with no count check; any
						// further values are ignored.
						bWorked = true;
						aValue = inValues[0].ToString();
						break;
				}

				if (bWorked)
				{
					// American answers go back through Int32.Parse because the conversion above
					// stored the index as a string.
					if (aQuestionType == eULQuestionType.eqtAmerican && aValue != null)
					{
						mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, new int[] { Int32.Parse(aValue) }, inAdditionalData, aIterID);
						bRC = true;
					}
					else if (aQuestionType == eULQuestionType.eqtNumeric)
					{
						mSurvey.SetSubjectAnswerChoicesDecimal(inQuesIdx, new decimal[] { dValue }, aIterID);
						bRC = true;
					}
					else if (bOneValue && aValue != null)
					{
						mSurvey.SetSubjectAnswerData(inQuesIdx, aValue, inAdditionalData, aIterID);
						bRC = true;
					}
					// The store method is chosen by the question's response type, not its question
					// type, so it succeeds only if the matching holder was filled above. For
					// single-value types every holder stays null and this switch writes nothing
					// more.
					if (bManyValues)
					{
						switch (mSurvey.GetResponseType(inQuesIdx))
						{
							case eQResponseType.MultiIDs:
								if (aValues != null)
								{
									mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, aValues, inAdditionalData, aIterID);
									bRC = true;
								}
								break;

							case eQResponseType.MultiNums:
								if (aiValues != null)
								{
									mSurvey.SetSubjectAnswerChoicesNumeric(inQuesIdx, aiValues, aIterID);
									bRC = true;
								}
								break;

							case eQResponseType.MultiDecimals:
								if (adValues != null)
								{
									mSurvey.SetSubjectAnswerChoicesDecimal(inQuesIdx, adValues, aIterID);
									bRC = true;
								}
								break;
							case eQResponseType.MultiTexts:
								if (asValues != null)
								{
									mSurvey.SetSubjectAnswerChoicesString(inQuesIdx, asValues, aIterID);
									bRC = true;
								}
								break;
							case eQResponseType.ValueDisplay:
								if (asValues != null)
								{
									mSurvey.SetSubjectAnswerValueDisplay(inQuesIdx, asValues, inAdditionalData, aIterID);
									bRC = true;
								}
								break;
						}
					}
				}
				else
				{
					// The trace names the question's variable name and lists the rejected values
					// through JoinDVarForDisplay.
					mSurvey.Trace(string.Format("Could not set Answer of Question[{0}], using Values[{1}]", mSurvey.GetQuestionVarName(inQuesIdx), JoinDVarForDisplay(inValues)));
				}
			}

			return bRC;
		}

		/// <summary>
		/// Builds a comma-separated display list for trace messages, quoting string-typed values.
		/// Null entries add nothing between their separators. For example "a", null and 3 give "a",
		/// , 3, with "a" in double quotes. A null array returns null.
		/// </summary>
		private string JoinDVarForDisplay(params DVar[] inParams)
		{
			StringBuilder aText = new StringBuilder();

			if (inParams == null)
			{
				return null;
			}

			for (int i = 0; i < inParams.Length; i++)
			{
				if (i > 0)
				{
					aText.Append(", ");
				}

				if (inParams[i] != null)
				{
					if (inParams[i].Type == DVar.eVT.Str)
					{
						aText.Append("\"").Append((string)inParams[i]).Append("\"");
					}
					else
					{
						aText.Append((string)inParams[i]);
					}
				}
			}

			return aText.ToString();
		}

		#region External lists

		/// <summary>
        /// Summary:
        ///     Add single-value ExternalList record to current list of answers.
        /// Parameters:
        /// inQuesIdx:
        ///     Question index The first question is 1
        /// 
        /// inValue:
        ///     Value key of List record
        /// 
        /// inDisplay:
        ///     Free text of answer
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AddExternalListAnswer(int inQuesIdx, string inValue, string inDisplay)
		{
			// Passing neither an iteration number nor an iteration string lets GetIterID resolve
			// the iteration.
			return AddExternalListAnswerInner(inQuesIdx, inValue, inDisplay, null, null);
        }

        /// <summary>
        /// Summary:
        ///     Add single-value ExternalList record to current list of answers.
        /// Parameters:
        /// inQuesIdx:
        ///     Question index The first question is 1
        /// 
        /// inValue:
        ///     Value key of List record
        /// 
        /// inDisplay:
        ///     Free text of answer
        /// inIteration:
        ///     The repeat iteration context, 0 means current.
        /// </summary>
        [QRef(QRefAttribute.eType.Question|QRefAttribute.eType.QuestionExpression)]
        public bool AddExternalListAnswerIter(int inQuesIdx, string inValue, string inDisplay, int inIteration)
        {
			return AddExternalListAnswerInner(inQuesIdx, inValue, inDisplay, inIteration, null);
        }

        /// <summary>
        /// Summary:
        ///     Add single-value ExternalList record to current list of answers.
        /// Parameters:
        /// inQuesIdx:
        ///     Question index The first question is 1
        /// 
        /// inValue:
        ///     Value key of List record
        /// 
        /// inDisplay:
        ///     Free text of answer
        /// inFullIteration:
        ///     If this parameter is an empty or null string, answer would be submitted to
        ///     the current iterations' parameters.
        ///     If this parameter has some string, answer would be submitted to the iterations
        ///     which are defined by this string.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AddExternalListAnswerIter(int inQuesIdx, string inValue, string inDisplay, string inFullIteration)
        {
			return AddExternalListAnswerInner(inQuesIdx, inValue, inDisplay, null, inFullIteration);
		}

		/// <summary>
		/// Adds one value/display pair only when the question is an external-list (ListSource)
		/// question. Any other question type returns false without changing anything.
		/// </summary>
		private bool AddExternalListAnswerInner(int inQuesIdx, string inValue, string inDisplay, int? inUserIterIdx, string inFullIteration)
		{
			bool bRC = false;

			string aIterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

			inQuesIdx--;

			if (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtListSource)
			{
				mSurvey.AddSubjectAnswerValueDisplay(inQuesIdx, inValue, inDisplay, aIterID);
				bRC = true;
			}

			return bRC;
		}

		/// <summary>
		/// Summary:
		///     Add single-value ExternalList record to current list of answers.
		/// Parameters:
		/// inQuesIdx:
		///     Question index The first question is 1
		/// 
		/// inAnswerCode:
		/// 	Search answer with this answerCode to get answer ID
		/// 
		/// inOtherSpecify:
		///     Free text of answer
		/// </summary>
		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool AddExternalListAnswerOtherSpecify(int inQuesIdx, string inAnswerCode, string inOtherSpecify)
		{
			return AddExternalListAnswerOtherSpecifyInner(inQuesIdx, inAnswerCode, inOtherSpecify, null, null);
		}

		/// <summary>
		/// Summary:
		///     Add single-value ExternalList record to current list of answers.
		/// Parameters:
		/// inQuesIdx:
		///     Question index The first question is 1
		/// 
		/// inAnswerCode:
		/// 	Search answer with this answerCode to get answer ID
		/// 
		/// inOtherSpecify:
		///     Free text of answer
		/// inIteration:
		///     The repeat iteration context, 0 means current.
		/// </summary>
		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inAnswerCode, string inOtherSpecify, int inIteration)
		{
			return AddExternalListAnswerOtherSpecifyInner(inQuesIdx, inAnswerCode, inOtherSpecify, inIteration, null);
		}

		/// <summary>
		/// Summary:
		///     Add single-value ExternalList record to current list of answers.
		/// Parameters:
		/// inQuesIdx:
		///     Question index The first question is 1
		/// 
		/// inAnswerCode:
		/// 	Search answer with this answerCode to get answer ID
		/// 
		/// inOtherSpecify:
		///     Free text of answer
		/// inFullIteration:
		///     If this parameter is an empty or null string, answer would be submitted to
		///     the current iterations' parameters.
		///     If this parameter has some string, answer would be submitted to the iterations
		///     which are defined by this string.
		/// </summary>
		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inAnswerCode, string inOtherSpecify, string inFullIteration)
		{
			return AddExternalListAnswerOtherSpecifyInner(inQuesIdx, inAnswerCode, inOtherSpecify, null, inFullIteration);
		}

		/// <summary>
		/// Looks up the answer ID for inAnswerCode first. An unknown code, or a question that is
		/// not ListSource, returns false and stores nothing.
		/// </summary>
		private bool AddExternalListAnswerOtherSpecifyInner(int inQuesIdx, string inAnswerCode, string inOtherSpecify, int? inUserIterIdx, string inFullIteration)
		{
			bool bRC = false;

			string aIterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

			inQuesIdx--;

			if (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtListSource)
			{
				bool bExists;
				int iAnswerID = mSurvey.GetAnswerIDByCode(inQuesIdx, inAnswerCode, out bExists);

				if (bExists)
				{
					mSurvey.AddSubjectAnswerValueDisplayOtherSpecify(inQuesIdx, iAnswerID, inOtherSpecify, aIterID);
					bRC = true;
				}
			}

			return bRC;
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool AddExternalListAnswerOtherSpecify(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify)
		{
			// This overload set differs from the one above by taking a value key and display text
			// in addition to the specify text, and it needs no answer-code lookup.
			return AddExternalListAnswerOtherSpecifyInner(inQuesIdx, inValueKey, inDisplay, inOtherSpecify, null, null);
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify, int inIteration)
		{
			return AddExternalListAnswerOtherSpecifyInner(inQuesIdx, inValueKey, inDisplay, inOtherSpecify, inIteration, null);
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify, string inFullIteration)
		{
			return AddExternalListAnswerOtherSpecifyInner(inQuesIdx, inValueKey, inDisplay, inOtherSpecify, null, inFullIteration);
		}

		/// <summary>
		/// Like AddExternalListAnswerInner, this succeeds only for ListSource questions, and it
		/// adds the other-specify text together with the value/display pair.
		/// </summary>
		private bool AddExternalListAnswerOtherSpecifyInner(int inQuesIdx, string inValueKey, string inDisplay, string inOtherSpecify, int? inUserIterIdx, string inFullIteration)
		{
			bool bRC = false;

			string aIterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

			inQuesIdx--;

			if (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtListSource)
			{
				mSurvey.AddSubjectAnswerValueDisplayOtherSpecify(inQuesIdx, inValueKey, inDisplay, inOtherSpecify, aIterID);
				bRC = true;
			}

			return bRC;
		}

		#endregion

		#region Implementation of IUserLogicCallbacks

		public string CreateQRCode(string inData, int inWidth, int inHeight)
		{
			string aImgName = string.Empty;
			try
			{
				// Any exception from image creation is swallowed and the caller receives an empty
				// string.
				aImgName = mSurvey.CreateQRCode(inData, inWidth, inHeight);
			}
			catch (Exception)
			{
			}
			return aImgName;
		}

		[QRef(QRefAttribute.eType.Question)]
		public void SetTextFormat(int inQuesIdx, params DVar[] inValues)
		{
			try
			{
				inQuesIdx--;
				// The format values are passed to mSurvey unchanged; only the question number is
				// made 0-based. Failures are ignored.
				mSurvey.SetQuestionDisplayTextFormat(inQuesIdx, inValues);
			}
			catch (Exception)
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void SetText(int inQuesIdx, string inText)
		{
			try
			{
				inQuesIdx--;
				mSurvey.SetQuestionDisplayText(inQuesIdx, inText);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetText(int inQuesIdx)
		{
			string aText = string.Empty;

			try
			{
				inQuesIdx--;
				// On any failure, including a bad index, the method returns an empty string
				// instead of throwing.
				aText = mSurvey.GetQuestionDisplayText(inQuesIdx);
			}
			catch
			{
			}

			return aText;
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetOriginalText(int inQuesIdx)
		{
			return DoGetOriginalText(inQuesIdx);
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetOriginalText(int inQuesIdx, bool inPlainText)
		{
			return DoGetOriginalText(inQuesIdx, inPlainText);
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetOriginalText(int inQuesIdx, bool inPlainText, int inLanguageID)
		{
			return DoGetOriginalText(inQuesIdx, inPlainText, inLanguageID);
		}

		/// <summary>
		/// Omitted options reach mSurvey.GetQuestionText as null, leaving the plain-text and
		/// language choice to that method. Exceptions yield an empty string.
		/// </summary>
		private string DoGetOriginalText(int inQuesIdx, bool? inPlainText = null, int? inLanguageID = null)
		{
			string aText = string.Empty;

			try
			{
				inQuesIdx--;
				aText = this.mSurvey.GetQuestionText(inQuesIdx, inPlainText, inLanguageID);
			}
			catch
			{
			}

			return aText;
		}







		[QRef(QRefAttribute.eType.Question)]
		public void SetAnswerTextFormat(int inQuesIdx, int inAnswerIdx, params DVar[] inValues)
		{
			try
			{
				inQuesIdx--;
				inAnswerIdx--;

				mSurvey.SetAnswerDisplayTextFormat(inQuesIdx, inAnswerIdx, inValues);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void ResetAnswerText(int inQuesIdx)
		{
			try
			{
				inQuesIdx--;
				// The one-argument overload sends -1 as the answer index. The two-argument
				// overload sends the caller's number minus one, so passing answer 0 there sends
				// the same -1.
				mSurvey.ResetAnswerText(inQuesIdx, -1);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void ResetTopicText(int inQuesIdx)
		{
			try
			{
				inQuesIdx--;
				// Mirrors ResetAnswerText: -1 is sent as the topic index, the same value the
				// two-argument overload produces for topic 0.
				mSurvey.ResetTopicText(inQuesIdx, -1);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void ResetAnswerText(int inQuesIdx, int inAnswerIdx)
		{
			try
			{
				inQuesIdx--;
				inAnswerIdx--;

				mSurvey.ResetAnswerText(inQuesIdx, inAnswerIdx);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void ResetTopicText(int inQuesIdx, int inTopicIdx)
		{
			try
			{
				inQuesIdx--;
				inTopicIdx--;

				mSurvey.ResetTopicText(inQuesIdx, inTopicIdx);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void SetAnswerText(int inQuesIdx, int inAnswerIdx, string inText)
		{
			try
			{
				inQuesIdx--;
				inAnswerIdx--;

				mSurvey.SetAnswerDisplayText(inQuesIdx, inAnswerIdx, inText);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx)
		{
			return DoGetAnswerOriginalText(inQuesIdx, inAnswerIdx);
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool inPlainText)
		{
			return DoGetAnswerOriginalText(inQuesIdx, inAnswerIdx, inPlainText);
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool inPlainText, int inLanguageID)
		{
			return DoGetAnswerOriginalText(inQuesIdx, inAnswerIdx, inPlainText, inLanguageID);
		}

		/// <summary>
		/// Both the question and answer numbers are made 0-based before the lookup. Null options
		/// are forwarded as-is, and any exception leaves the empty default.
		/// </summary>
		private string DoGetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool? inPlainText = null, int? inLanguageID = null)
		{
			string aText = string.Empty;

			try
			{
				inQuesIdx--;
				inAnswerIdx--;

				aText = this.mSurvey.GetAnswerText(inQuesIdx, inAnswerIdx, inPlainText, inLanguageID);
			}
			catch
			{
			}

			return aText;
		}

		[QRef(QRefAttribute.eType.Question)]
		public void AppendAnswerText(int inQuesIdx, int inAnswerIdx, string inText)
		{
			try
			{
				inQuesIdx--;
				inAnswerIdx--;

				mSurvey.AppendAnswerText(inQuesIdx, inAnswerIdx, inText);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void SetTopicTextFormat(int inQuesIdx, int inTopicIdx, params DVar[] inValues)
		{
			try
			{
				inQuesIdx--;
				inTopicIdx--;

				mSurvey.SetTopicDisplayTextFormat(inQuesIdx, inTopicIdx, inValues);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public void SetTopicText(int inQuesIdx, int inTopicIdx, string inText)
		{
			try
			{
				inQuesIdx--;
				inTopicIdx--;

				mSurvey.SetTopicDisplayText(inQuesIdx, inTopicIdx, inText);
			}
			catch
			{
			}
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetTopicOriginalText(int inQuesIdx, int inTopicIdx)
		{
			return DoGetTopicOriginalText(inQuesIdx, inTopicIdx);
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool inPlainText)
		{
			return DoGetTopicOriginalText(inQuesIdx, inTopicIdx, inPlainText);
		}

		[QRef(QRefAttribute.eType.Question)]
		public string GetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool inPlainText, int inLanguageID)
		{
			return DoGetTopicOriginalText(inQuesIdx, inTopicIdx, inPlainText, inLanguageID);
		}

		/// <summary>
		/// Returns the topic text through mSurvey.GetTopicText; failures yield an empty string.
		/// </summary>
		private string DoGetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool? inPlainText = null, int? inLanguageID = null)
		{
			string aText = string.Empty;

			try
			{
				inQuesIdx--;
				inTopicIdx--;

				aText = this.mSurvey.GetTopicText(inQuesIdx, inTopicIdx, inPlainText, inLanguageID);
			}
			catch
			{
			}

			return aText;
		}

		[QRef(QRefAttribute.eType.Question)]
		public string TopicText(int inQuesIdx, int inTopicIdx)
		{
			string aText = string.Empty;

			try
			{
				inQuesIdx--;
				inTopicIdx--;

				// Reads the current display text, which may differ from the topic's original text
				// returned by GetTopicOriginalText.
				aText = mSurvey.GetTopicDisplayText(inQuesIdx, inTopicIdx);
			}
			catch
			{
			}

			return aText;
		}

		[QRef(QRefAttribute.eType.Question)]
		public void AppendTopicText(int inQuesIdx, int inTopicIdx, string inText)
		{
			try
			{
				inQuesIdx--;
				inTopicIdx--;

				string aText = mSurvey.GetTopicDisplayText(inQuesIdx, inTopicIdx);
				// A single space is always inserted, so appending to an empty topic text yields a
				// leading space, for example "" plus "B" gives " B".
				aText = aText + " " + inText;
				mSurvey.SetTopicDisplayText(inQuesIdx, inTopicIdx, aText);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Compares one column of the subject row with object.Equals. Boxed types must match, so an
		/// int 5 does not equal a long 5. A missing survey, row or column gives false.
		/// </summary>
		public bool SubjectPropEquals(string inPropName, object inValue)
		{
			bool bRC = false;

			if (mSurvey != null)
			{
				DataRow aSubjectRow = mSurvey.GetSubjectRow();
				if (aSubjectRow != null && aSubjectRow.Table.Columns.Contains(inPropName))
				{
					bRC = aSubjectRow[inPropName].Equals(inValue);  
				}
			}
			return bRC;
		}

		public bool NotSubjectPropEquals(string inPropName, object inValue)
		{
			// Because the negation covers the missing-column case too, this returns true when the
			// property does not exist.
			return !SubjectPropEquals(inPropName, inValue);
		}

		public bool IsPlatform(ePlatform inPlatform)
		{
			bool bRC = false;

			if (mSurvey != null)
			{
				// Platforms are compared as bit flags: any bit shared with the current platform
				// makes this true.
				bRC = (inPlatform & mSurvey.GetPlatform()) != 0;
			}

			return bRC;
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public int SumMulti(int inQuesIdx)
		{
			// The one-argument form ignores stored values equal to 0. The two-argument form passes
			// null and ignores nothing.
			return SumMulti(inQuesIdx, 0, new int[] { 0 });
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public int SumMulti(int inQuesIdx, int inOffset)
		{
			return SumMulti(inQuesIdx, inOffset, null);
		}

		/// <summary>
		/// Totals the stored numeric answers of a question, adding inOffset to each counted entry.
		/// It returns 0 when the question has no stored answer data, has a type not handled below,
		/// or throws. For example counters {3, -1, 0, 5} with offset 0 and ignore {0} give 8; with
		/// offset 1 and no ignore list they give 4 + 1 + 6 = 11.
		/// </summary>
		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public int SumMulti(int inQuesIdx, int inOffset, params int[] inIgnoreAnswers)
		{
			int sum = 0;

			inQuesIdx--;

			try
			{
				eULQuestionType aQuestionType = mSurvey.GetQuestionType(inQuesIdx);
				string aRowString = mSurvey.GetSubjectAnswerData(inQuesIdx, null);

				if (aRowString != null && aRowString.Length > 0)
				{
					switch (aQuestionType)
					{
						case eULQuestionType.eqtNoQuestion:
						case eULQuestionType.eqtAmerican:
						case eULQuestionType.eqtDateTime:
						case eULQuestionType.eqtGPSQuestion:
							break;

						case eULQuestionType.eqtMultiNumeric:
							decimal[] aDecimalValues = mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, null, false);

							if (aDecimalValues != null)
							{
								for (int i = 0; i < aDecimalValues.Length; i++)
								{
									// Both -1 and the kMissingDecimal placeholder written by
									// SetAnswerInner are skipped. Values are truncated to int
									// before the ignore check and before summing, so 2.7 counts as
									// 2.
									if (aDecimalValues[i] != -1 && aDecimalValues[i] != kMissingDecimal)
									{
										if (inIgnoreAnswers == null || Array.IndexOf(inIgnoreAnswers, (int)aDecimalValues[i]) == -1)
										{
											sum += (int)aDecimalValues[i] + inOffset;
										}
									}
								}
							}
							break;

						case eULQuestionType.eqtCounters:
							int[] aCounterValues = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, null, false);

							if (aCounterValues != null)
							{
								for (int i = 0; i < aCounterValues.Length; i++)
								{
									if (aCounterValues[i] != -1)
									{
										if (inIgnoreAnswers == null || Array.IndexOf(inIgnoreAnswers, aCounterValues[i]) == -1)
										{
											sum += aCounterValues[i] + inOffset;
										}
									}
								}
							}
							break;

						case eULQuestionType.eqtMultiTopics:
							int[] aTopicIDs = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, null, false);

							for (int i = 0; i < aTopicIDs.Length; i++)
							{
								if (aTopicIDs[i] != -1)
								{
									// Stored topic answer IDs are 0-based, so one is added both
									// for the ignore check and for the sum. An ID of 2 counts as
									// 3.
									if (inIgnoreAnswers == null || Array.IndexOf(inIgnoreAnswers, aTopicIDs[i] + 1) == -1)
									{
										sum += aTopicIDs[i] + 1 + inOffset;
									}
								}
							}
							break;

						case eULQuestionType.eqtMatrix:
							int[] aMatrixValues = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, null, false);

							if (aMatrixValues != null)
							{
								int minAnswersCount; int maxAnswersCount;
								mSurvey.GetRange(inQuesIdx, out minAnswersCount, out maxAnswersCount);

								for (int i = 0; i < aMatrixValues.Length; i++)
								{
									// Only values within the question's min..max range are
									// counted. This drops the max-plus-one placeholders written
									// for non-integer matrix entries.
									if (aMatrixValues[i] != -1 && aMatrixValues[i] >= minAnswersCount && aMatrixValues[i] <= maxAnswersCount)
									{
										if (inIgnoreAnswers == null || Array.IndexOf(inIgnoreAnswers, aMatrixValues[i]) == -1)
										{
											sum += aMatrixValues[i] + inOffset;
										}
									}
								}
							}
							break;
					}
				}
			}

			catch (Exception)
			{
			}

			return sum;
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool CheckTopicsValues(int inQuesIdx, params int[] inValues)
		{
			// A null or empty value list returns false at once. Otherwise the result stays true
			// unless a visible topic's answer is outside inValues, so a question with no visible
			// topics returns true.
			bool bRC = inValues != null && inValues.Length != 0;

			for (int i = GetTopicCount(inQuesIdx), j = 1; bRC && j <= i; j++)
			{
				if (IsTopicVisible(inQuesIdx, j))
				{
					// Hidden topics are skipped. The loop stops at the first visible topic whose
					// answer choice is not in inValues.
					bRC &= Array.IndexOf(inValues, (int)AnswerChoice(inQuesIdx, j)) != -1;
				}
			}

			return bRC;
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public bool CheckTopicsNotValues(int inQuesIdx, params int[] inValues)
		{
			// The same walk as CheckTopicsValues, but each visible topic's answer must be absent
			// from inValues.
			bool bRC = inValues != null && inValues.Length != 0;

			for (int i = GetTopicCount(inQuesIdx), j = 1; bRC && j <= i; j++)
			{
				if (IsTopicVisible(inQuesIdx, j))
				{
					bRC &= Array.IndexOf(inValues, (int)AnswerChoice(inQuesIdx, j)) == -1;
				}
			}

			return bRC;
		}

		[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
		public int GetNumOfTopicsWithValues(int inQuesIdx, params int[] inValues)
		{
			int iRC = 0;

			if (inValues != null && inValues.Length != 0)
			{
				int iTopicCount = GetTopicCount(inQuesIdx);

				// Only this call takes the 0-based index. GetTopicCount, IsTopicVisible and the
				// answer-choice helpers receive the caller's 1-based number.
				eULQuestionType aQuestionType = mSurvey.GetQuestionType(inQuesIdx - 1);

				for (int iTopic = 1; iTopic <= iTopicCount; iTopic++)
				{
					if (IsTopicVisible(inQuesIdx, iTopic))
					{
						if (aQuestionType == eULQuestionType.eqtMultiTopicsSelect)
						{
							// For multi-select topics, each topic counts once if any of its
							// choices is in inValues; the break stops double counting. With values
							// {1,2}, a topic answered {1,2,3} adds 1.
							foreach(int aAnswerChoice in InnerAnswerChoices(inQuesIdx, iTopic, null, null))
							{
								if (Array.IndexOf(inValues, aAnswerChoice) != -1)
								{
									iRC++;
									break;
								}
							}
						}
						else
						{
							if (Array.IndexOf(inValues, (int)AnswerChoice(inQuesIdx, iTopic)) != -1)
							{
								iRC++;
							}
						}
					}
				}
			}

			return iRC;
		}

		#endregion


	}
}
