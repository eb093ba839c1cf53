/*
 * Holds other-specify texts for a multi-topic question, keyed by topic and then by answer, and
 * converts them to and from a prefixed JSON string. CreateFromString strips a fixed marker prefix,
 * parses the JSON into a topic-to-answer-to-text map and converts each text to local form.
 * ToString does the reverse: it converts texts to invariant form and adds the prefix back. Answer
 * ID -1 stands for the topic's own other-specify value rather than an answer's. Whether a text is
 * numeric comes from the question, refined by the matched topic or answer when that item is
 * other-specify.
 */
using System;
using System.Collections.Generic;


using SurveyToGo.Json;

namespace SurveyToGo.Logic
{
    public class MultiTopicOtherSpecifyData
    {
        /// <summary>
        /// A stored string must begin with this marker for CreateFromString to parse it.
        /// ToString(false) prepends it, and CreateFromJSON adds it so bare JSON goes through the
        /// same parser.
        /// </summary>
        protected const string kTopicMultiOtherSpecPrefix = "_*!^!*_";

        private Question mQuestion;
        /// <summary>
        /// Maps topic ID to a map of answer ID to text. It may be null until Data is first read.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> mData;

        public MultiTopicOtherSpecifyData(Question inQuestion)
            : this(inQuestion, null)
        {
        }
        public MultiTopicOtherSpecifyData(Question inQuestion, Dictionary<int, Dictionary<int, string>> inData)
        {
            mQuestion = inQuestion;
            mData = inData;
        }

        public static MultiTopicOtherSpecifyData CreateFromJSON(Question inQuestion, string inJSON)
        {
            return MultiTopicOtherSpecifyData.CreateFromString(inQuestion, kTopicMultiOtherSpecPrefix + inJSON);
        }

        public static MultiTopicOtherSpecifyData CreateFromString(Question inQuestion, string inAdditionalText)
        {
            Dictionary<int, Dictionary<int, string>> aData = null;
            // Null, empty or unprefixed input gives an instance with no values, not an error.
            if (inAdditionalText != null && inAdditionalText != string.Empty)
            {
                if (inAdditionalText.StartsWith(kTopicMultiOtherSpecPrefix))
                {
                    var jsonString = inAdditionalText.Substring(kTopicMultiOtherSpecPrefix.Length);
                    try
                    {
                        // Starts from the question-wide numeric flag. The flag is replaced each
                        // time a looked-up item is other-specify, and the new value carries over
                        // to later entries.
                        bool aIsNumeric = inQuestion.IsOtherSpecifyNumeric(null);

                        JsonParser aParser = new JsonParser();
                        JObject aParsed = aParser.Parse(jsonString);

                        aData = new Dictionary<int, Dictionary<int, string>>();
                        foreach (var p in aParsed.Properties)
                        {
                            var aTopic = p.Name;
                            var aTopicsObj = aParsed.GetObject(aTopic);

                            var aAnswerTexts = new Dictionary<int, string>();
                            foreach (var ta in aTopicsObj.Properties)
                            {
                                // Keys must be integer strings and values JSON strings, or the
                                // catch discards everything. Example: {"5":{"-1":"x","12":"y"}}
                                // gives topic 5 with topic-level text x and answer 12 text y.
                                var aAnswerID = Convert.ToInt32(ta.Name);
                                // Key -1 looks up the topic itself by the outer key, and any other
                                // key looks up an answer. A missing item leaves the numeric flag
                                // unchanged.
                                var aAnswer = (aAnswerID == -1) ? (IAnswer)inQuestion.Topics.GetTopicByID(Convert.ToInt32(aTopic)) : (IAnswer)inQuestion.Answers.FindByID(aAnswerID);
                                if (aAnswer != null && aAnswer.IsOtherSpecify)
                                    aIsNumeric = inQuestion.IsOtherSpecifyNumeric(aAnswer);

                                aAnswerTexts[aAnswerID] = SubjectAnswer.HandleAdditionalText_ConvertToLocal(((JString)ta.Value).Value, aIsNumeric);
                            }
                            aData[Convert.ToInt32(aTopic)] = aAnswerTexts;
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure drops all data parsed so far, so partial data is never kept.
                        aData = null;
                    }

                }
            }

            return new MultiTopicOtherSpecifyData(inQuestion, aData);
        }

        /// <summary>
        /// Creates the map lazily, so callers never see null, even after a failed parse.
        /// </summary>
        public Dictionary<int, Dictionary<int, string>> Data
        {
            get
            {
                if (mData == null)
                    mData = new Dictionary<int, Dictionary<int, string>>();
                return mData;
            }
        }

        public void ClearTopic(int inTopicID)
        {
            Data.Remove(inTopicID);
        }

        public bool HasTopicValue(int inTopicID)
        {
            return HasValue(inTopicID, -1);
        }
        public string GetTopicValue(int inTopicID)
        {
            return GetValue(inTopicID, -1);
        }
        public void SetTopicValue(int inTopicID, string inValue)
        {
            SetValue(inTopicID, -1, inValue);
        }

        public bool HasValue(int inTopicID, int inAnswerID)
        {
            // Both levels are checked, so a topic with an empty answer map reports no value.
            return Data.ContainsKey(inTopicID) && Data[inTopicID].ContainsKey(inAnswerID);
        }
        public string GetValue(int inTopicID, int inAnswerID)
        {
            // A missing topic or answer yields an empty string.
            string aResult = string.Empty;
            if (Data.ContainsKey(inTopicID) && Data[inTopicID].ContainsKey(inAnswerID))
                aResult = Data[inTopicID][inAnswerID];

            return aResult;
        }
        public void ClearValue(int inTopicID, int inAnswerID)
        {
            if (Data.ContainsKey(inTopicID) && Data[inTopicID].ContainsKey(inAnswerID))
                Data[inTopicID].Remove(inAnswerID);
        }
        public void SetValue(int inTopicID, int inAnswerID, String inValue)
        {
            Dictionary<int, string> aAnswers;
            if (Data.ContainsKey(inTopicID))
                aAnswers = Data[inTopicID];
            else
            {
                aAnswers = new Dictionary<int,string>();
                Data[inTopicID] = aAnswers;
            }

            aAnswers[inAnswerID] = inValue;
        }

        public string CleanJSON()
        {
            return ToString(true);
        }

        public override string ToString()
        {
            return this.ToString(false);
        }
        /// <summary>
        /// With inAsJSON true, returns bare JSON, or "{}" when nothing non-empty is stored. With
        /// false, returns prefixed JSON, or an empty string.
        /// </summary>
        public string ToString(bool inAsJSON)
        {
            string aResult = string.Empty;

            if (Data.Count != 0)
            {
                JObject aJSON = new JObject();

                bool aAnyAnswers = false;

                bool aIsNumeric = mQuestion.IsOtherSpecifyNumeric(null);

                foreach (var kvp in Data)
                {
                    JObject aAnswers = new JObject();
                    bool aAnyAnswer = false;

                    foreach (var kvp2 in kvp.Value)
                    {
                        // An exception for one entry drops only that entry and keeps the rest.
                        try
                        {
                            // Null or empty texts are skipped, and a topic left with no texts is
                            // left out of the output entirely.
                            if (!string.IsNullOrEmpty(kvp2.Value))
                            {
                                var aAnswer = (kvp2.Key == -1) ? (IAnswer)mQuestion.Topics.GetTopicByID(kvp.Key) : (IAnswer)mQuestion.Answers.FindByID(kvp2.Key);
                                if (aAnswer != null && aAnswer.IsOtherSpecify)
                                    aIsNumeric = mQuestion.IsOtherSpecifyNumeric(aAnswer);

                                aAnswers.Set(Convert.ToString(kvp2.Key), SubjectAnswer.HandleAdditionalText_ConvertToInvariant(kvp2.Value, aIsNumeric));

                                aAnyAnswers = aAnyAnswer = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    try
                    {
                        if (aAnyAnswer)
                            aJSON.Set(Convert.ToString(kvp.Key), aAnswers);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (aAnyAnswers)
                {
                    if (inAsJSON)
                        aResult = aJSON.ToString();
                    else
                        aResult = kTopicMultiOtherSpecPrefix + aJSON.ToString();
                }
            }

            if (inAsJSON && string.IsNullOrEmpty(aResult))
                aResult = "{}";

            return aResult;
        }

        /// <summary>
        /// Returns the first matching entry's text in dictionary enumeration order. The XOR selects
        /// key -1 when inIsTopicOtherSpec is true and any other key when false. For example,
        /// {3:"a",-1:"b"} gives "b" for true and "a" for false. Null input or no match gives an
        /// empty string.
        /// </summary>
        public static string FirstValue(Dictionary<int, string> inData, bool inIsTopicOtherSpec)
        {
            string aResult = string.Empty;
            if (inData != null)
            {
                foreach (var kvp in inData)
                {
                    if (inIsTopicOtherSpec ^ (kvp.Key != -1))
                    {
                        aResult = kvp.Value;
                        break;
                    }
                }
            }
            return aResult;
        }
    }
}
