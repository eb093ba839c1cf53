/*
 * Holds the text typed into a question's "other specify" answers, keyed by choice ID or, for
 * list-source questions, by value-display key. CreateFromString reads stored text in one of two
 * forms. If it starts with one of three recognized prefixes, the remainder is parsed as a JSON
 * object of key-to-text pairs. Otherwise the whole text goes to the first matching other-specify
 * entry. InnerToString writes a prefixed JSON map, or a single value, back out. GetPlainText and
 * DefaultValue read the stored texts and fall back to the default value when no map has entries.
 */
#region "Using"

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Net20;
using System.Xml;
using SurveyToGo.Json;

#endregion

namespace SurveyToGo.Logic
{
	public abstract class MultiOtherSpecifyData
    {
	    #region Members

		/// <summary>
		/// Written by InnerToString in front of JSON output; the next two prefixes are only
		/// recognized when reading.
		/// </summary>
		protected const string kMultiOtherSpecPrefix = "_*!!*_";
		protected const string kMultiOtherSpecPrefix_BAD = "¶¶¶";
		/// <summary>
		/// Matched character by character on its first three characters rather than with
		/// StartsWith.
		/// </summary>
		protected const string kMultiOtherSpecPrefix_ULTRA_BAD = "���";
		protected Question mQuestion;
		protected Dictionary<int, string> mData;
		protected Dictionary<string, string> mDataValueDisplay;
		protected string mDefaultValue;
	    #endregion

	    #region Ctor

		public MultiOtherSpecifyData(Question inQuestion)
			: this(inQuestion, string.Empty)
        {
        }

		public MultiOtherSpecifyData(Question inQuestion, string inDefaultValue)
        {
			mQuestion = inQuestion;
			mDefaultValue = inDefaultValue;
			// Exactly one of the two maps is created and the other stays null, which GetPlainText
			// and GetDefaultValue rely on to tell the modes apart.
			if (inQuestion == null || inQuestion.QuestionType == eQuestionType.eqtListSource)
			{
				mDataValueDisplay = new Dictionary<string, string>();
			}
			else
			{
				mData = new Dictionary<int, string>();
			}
        }

		#endregion

		#region Internal

		/// <summary>
		/// The cast holds only for questions that are not list-source, because those get a Choices
		/// instance; a list-source question here makes the cast throw.
		/// </summary>
		internal static MultiOtherSpecifyDataChoices CreateFromString(Question inQuestion, string inAdditionalText, bool? inConvertToLocal, int[] inChoicesIDs)
		{
			return (MultiOtherSpecifyDataChoices)CreateFromString(inQuestion, inAdditionalText, inConvertToLocal, inChoicesIDs, null);
		}

		internal static MultiOtherSpecifyDataValueDisplay CreateFromString(Question inQuestion, string inAdditionalText, bool? inConvertToLocal, ValueDisplays inValueDisplay)
		{
			return (MultiOtherSpecifyDataValueDisplay)CreateFromString(inQuestion, inAdditionalText, inConvertToLocal, null, inValueDisplay);
		}

		/// <summary>
		/// inConvertToLocal is three-way: null converts each value by its answer's numeric flag,
		/// true converts as numeric, false keeps JSON values raw. inQuestion must not be null.
		/// </summary>
		private static MultiOtherSpecifyData CreateFromString(Question inQuestion, string inAdditionalText, bool? inConvertToLocal, int[] inChoicesIDs, ValueDisplays inValueDisplay)
		{
			Dictionary<int, string> choicesIDsToValues = null;
			Dictionary<string, string> valuesDisplayToValues = null;
			string outPlainText = string.Empty;
			string prefix = string.Empty;
			string outPlainTextForValueDisplay = string.Empty;
			bool isValueDisplay = inQuestion.QuestionType == eQuestionType.eqtListSource;
			bool isNumeric = inQuestion.IsOtherSpecifyNumeric(null);
			if (isValueDisplay) // Value Display
			{
				valuesDisplayToValues = new Dictionary<string, string>();
			}
			else // Choices
			{
				choicesIDsToValues = new Dictionary<int, string>();
			}

			if (!String.IsNullOrEmpty(inAdditionalText))
			{
				if (inAdditionalText.StartsWith(kMultiOtherSpecPrefix))
				{
					prefix = kMultiOtherSpecPrefix;
				}
				else if (inAdditionalText.StartsWith(kMultiOtherSpecPrefix_BAD))
				{
					prefix = kMultiOtherSpecPrefix_BAD;
				}
				else if (inAdditionalText.Length >= kMultiOtherSpecPrefix_ULTRA_BAD.Length
						 && inAdditionalText[0] == kMultiOtherSpecPrefix_ULTRA_BAD[0]
						 && inAdditionalText[1] == kMultiOtherSpecPrefix_ULTRA_BAD[1]
						 && inAdditionalText[2] == kMultiOtherSpecPrefix_ULTRA_BAD[2])
				{
					prefix = kMultiOtherSpecPrefix_ULTRA_BAD;
				}
			}

			if (!String.IsNullOrEmpty(prefix))
			{
				string json = inAdditionalText.Substring(prefix.Length);
				JsonParser parser = new JsonParser();
				// Each property value is cast to JString, so a non-string JSON value throws
				// InvalidCastException.
				JObject jsonObject = parser.Parse(json);

				foreach (JProperty prop in jsonObject.Properties)
				{
					if (isValueDisplay) // Value Display
					{
						valuesDisplayToValues[prop.Name] = ((JString)prop.Value).Value;
					}
					else // Choices
					{
						int id = -1;
						try
						{
							id = XmlConvert.ToInt32(prop.Name);
						}
						catch
						{
							// Non-integer names fall back to decimal and are truncated, so "7.0"
							// and "7.9" both become ID 7.
							id = (int)XmlConvert.ToDecimal(prop.Name);
						}
						if (!inConvertToLocal.HasValue)
						{
							Answer ans;
							if (inQuestion.Answers.FindByID(id, out ans) != -1)
							{
								if (ans.IsOtherSpecify)
								{
									// isNumeric is not reset per property, so a flag set for one
									// other-specify answer carries over to later properties whose
									// answer is not found.
									isNumeric = inQuestion.IsOtherSpecifyNumeric(ans);
								}
							}
							choicesIDsToValues[id] = SubjectAnswer.HandleAdditionalText_ConvertToLocal(((JString)prop.Value).Value, isNumeric);
						}
						else if (inConvertToLocal.Value)
						{
							choicesIDsToValues[id] = SubjectAnswer.HandleAdditionalText_ConvertToLocal(((JString)prop.Value).Value, true);
						}
						else
						{
							choicesIDsToValues[id] = ((JString)prop.Value).Value;
						}
					}
				}
			}
			else if (!String.IsNullOrEmpty(inAdditionalText))
			{
				// Legacy plain text with no prefix is assigned to one entry, and the entry chosen
				// differs by question type.
				if (isValueDisplay) // Value Display
				{
					outPlainTextForValueDisplay = SubjectAnswer.HandleAdditionalText_ConvertToLocal(inAdditionalText, false);
					// The first value-display entry recognized as other-specify, by ID or by key,
					// gets the text. inValueDisplay must not be null here.
					foreach (System.Collections.DictionaryEntry kvp in inValueDisplay.ValueDisplay)
					{
						int otherID;
						if (ValueDisplays.IsValueDisplayOtherSpecify(kvp.Key.ToString(), out otherID))
						{
							valuesDisplayToValues[otherID.ToString()] = outPlainTextForValueDisplay;
							// Clearing the text stops it from also becoming the default value; if
							// no entry matches, the text survives as the default.
							outPlainTextForValueDisplay = String.Empty;
							break;
						}
						string key;
						if(ValueDisplays.IsValueDisplayOtherSpecifyKey(kvp.Key.ToString(), out key))
						{
							valuesDisplayToValues[key] = outPlainTextForValueDisplay;
							outPlainTextForValueDisplay = String.Empty;
							break;
						}
					}
				}
				else // Choices
				{
					// Fallback conversion used when no selected choice is other-specify; with
					// inConvertToLocal false it still passes through the helper, as non-numeric.
					outPlainText = SubjectAnswer.HandleAdditionalText_ConvertToLocal(inAdditionalText, isNumeric && (!inConvertToLocal.HasValue || inConvertToLocal.Value));
					if (inChoicesIDs != null && inChoicesIDs.Length > 0)
					{
						Answer ans;
                        foreach (int ansID in inChoicesIDs)
                        {
                            if (inQuestion.Answers.FindByID(ansID, out ans) != -1 && ans.IsOtherSpecify)
                            {
                                if (!inConvertToLocal.HasValue || inConvertToLocal.Value)
                                {
                                    isNumeric = inQuestion.IsOtherSpecifyNumeric(ans);
                                    outPlainText = SubjectAnswer.HandleAdditionalText_ConvertToLocal(inAdditionalText, isNumeric);    
                                }
                                choicesIDsToValues[ansID] = outPlainText;
                                // Only the first selected other-specify choice receives the text,
                                // and it is cleared so it does not also become the default.
                                outPlainText = String.Empty;
                                break;
                            }
                        }
                    }
				}
			}

			// Whatever plain text was not assigned becomes the new instance's default value.
			if (isValueDisplay) // Value Display
			{
				return new MultiOtherSpecifyDataValueDisplay(inQuestion, valuesDisplayToValues, outPlainTextForValueDisplay);
			}
			else // Choices
			{
				return new MultiOtherSpecifyDataChoices(inQuestion, choicesIDsToValues, outPlainText);
			}
		}

		#endregion

	    /// <summary>
	    /// For choices, walks the subject's selected IDs in order and stops once as many texts as
	    /// stored are found. For example, with stored {3:"a", 5:"b"} and selections [5, 1, 3] it
	    /// returns "b, a". Value-display texts are all joined in dictionary order, and
	    /// inSubjectAnswer is not used for them.
	    /// </summary>
	    public string GetPlainText(SubjectAnswer inSubjectAnswer)
		{
			if (mData != null && mData.Count > 0)
			{
				int[] choicesIDs = inSubjectAnswer.ChoicesIDs;
				List<string> plainText = new List<string>();
				for (int i = 0; (i < choicesIDs.Length && plainText.Count < mData.Count); i++)
				{
					if (mData.ContainsKey(choicesIDs[i]))
					{
						plainText.Add(mData[choicesIDs[i]]);
					}
				}
				return string.Join(", ", plainText.ToArray());
			}
			else if (mDataValueDisplay != null && mDataValueDisplay.Count > 0)
			{
				string [] plainText = new string[mDataValueDisplay.Count];
				mDataValueDisplay.Values.CopyTo(plainText,0);
				return string.Join(", ", plainText);
			}
			return mDefaultValue;
		}

		/// <summary>
		/// With a null subject answer, the single-value path throws inside the try and so returns
		/// an empty string; the JSON path does not need the subject.
		/// </summary>
		public override string ToString()
		{
			return this.ToString((SubjectAnswer)null);
		}

        public string ToString(SubjectAnswer inSubjectAnswer)
		{
			return InnerToString(inSubjectAnswer, null, false);
        }

		public string CleanJSON(SubjectAnswer inSubjectAnswer)
		{
			return InnerToString(inSubjectAnswer, null, true);
		}

		/// <summary>
		/// inAnswerIDs, when given, replaces the subject's selected choices in the single-value
		/// path; inAsCleanJSON drops the prefix and wraps a single value in a JSON object.
		/// </summary>
		internal string InnerToString(SubjectAnswer inSubjectAnswer, int[] inAnswerIDs, bool inAsCleanJSON)
		{
			string answerText = String.Empty;
			bool isNumeric = mQuestion.IsOtherSpecifyNumeric(null);
			// Multiple other-specify answers, or a Dimensions survey, write every stored entry as
			// JSON with values converted to invariant form.
			if (mQuestion.HasMultipleOtherSpec || mQuestion.Survey.RunAsDimensions)
			{
				JObject jsonObject = new JObject();
				if (mQuestion.QuestionType == eQuestionType.eqtListSource) // Value Display
				{
					foreach (KeyValuePair<string, string> kvp in mDataValueDisplay)
					{
						jsonObject.Set(kvp.Key, SubjectAnswer.HandleAdditionalText_ConvertToInvariant(kvp.Value, isNumeric));
					}
				}
				else // Choices
				{
					foreach (KeyValuePair<int, string> kvp in mData)
					{
						// Each choice's numeric flag is taken from its own answer when that answer
						// is other-specify, and otherwise the previous value carries over.
						Answer ans = mQuestion.Answers.FindByID(kvp.Key);
						if (ans != null && ans.IsOtherSpecify)
						{
							isNumeric = mQuestion.IsOtherSpecifyNumeric(ans);
						}
						jsonObject.Set(XmlConvert.ToString(kvp.Key), SubjectAnswer.HandleAdditionalText_ConvertToInvariant(kvp.Value, isNumeric));
					}
				}

                // Clean JSON and the prefixed form share the same JSON text; only the prefix
                // differs.
                answerText = inAsCleanJSON ? jsonObject.ToString() : kMultiOtherSpecPrefix + jsonObject.ToString();
            }
			else
			{
				// Single-value path: the identifier is the value code when the value display
				// reports an other entry, or else the ID of the first selected other-specify
				// answer.
				object identifier = null;
				try
				{
					if (mQuestion.QuestionType == eQuestionType.eqtListSource)	// Value Display
					{
						string valueCode, valueDisplay;
						bool isOther;
						inSubjectAnswer.ValueDisplay.GetSingleValueDisplay(out valueCode, out valueDisplay, out isOther);
						if (isOther)
						{
							identifier = valueCode;
						}
					}
					else														// Choices
					{
						foreach (int ansID in (inAnswerIDs == null ? inSubjectAnswer.ChoicesIDs : inAnswerIDs))
						{
							Answer ans = mQuestion.Answers.FindByID(ansID);
							if (ans != null && ans.IsOtherSpecify)
							{
                                identifier = ans.ID;
                                isNumeric = mQuestion.IsOtherSpecifyNumeric(ans); 
								break;
							}
						}
					}
				}
				catch { }

				if (identifier != null)
				{
					// If the identifier is not a stored key, GetDefaultValue returns the first
					// stored value instead.
					answerText = SubjectAnswer.HandleAdditionalText_ConvertToInvariant(this.GetDefaultValue(identifier), isNumeric);
					if (inAsCleanJSON)
					{
						JObject jsonObject = new JObject();
						// Integer keys go through XmlConvert so the JSON property name does not
						// depend on culture.
						jsonObject.Set(identifier is int ? XmlConvert.ToString((int)identifier) : identifier.ToString(), answerText);
						answerText = jsonObject.ToString();
					}
				}
			}
            // Clean JSON output is never empty; an empty result becomes an empty object.
            if (inAsCleanJSON && String.IsNullOrEmpty(answerText))
            {
                answerText = "{}";
            }
            return answerText;
		}

		public string DefaultValue
		{
			get
			{
				return this.GetDefaultValue(null);
			}
		}

		/// <summary>
		/// The identifier is used only when its type matches the map in use: int for choices,
		/// string for value display. Any other identifier, including null, gives the first value in
		/// enumeration order, and mDefaultValue is returned when both maps are empty or null.
		/// </summary>
		private string GetDefaultValue(object inIdentifier)
		{
			if (mData != null && mData.Count > 0)
			{
				if (inIdentifier is int && mData.ContainsKey((int)inIdentifier))
				{
					return mData[(int)inIdentifier];
				}
				return mData.Values.FirstOrDefault();
			}
			else if (mDataValueDisplay != null && mDataValueDisplay.Count > 0)
			{
				if (inIdentifier is string && mDataValueDisplay.ContainsKey((string)inIdentifier))
				{
					return mDataValueDisplay[(string)inIdentifier];
				}
				return mDataValueDisplay.Values.FirstOrDefault();
			}
			return mDefaultValue;
		}


    }
}
