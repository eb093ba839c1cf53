/*
 * Keeps an ordered map from answer value to display text and converts it between three forms: the
 * map itself, a flat delimited string, and an array of pairs carrying two flags. A key is either a
 * plain value or an other-specify key. An other-specify key is kOtherSpecifyDelim plus a numeric
 * answer id, or kOtherSpecifyKeyDelim plus a string key. The Add, Exist and Remove methods build
 * these prefixed keys, and the Is... statics strip them. MultiOtherSpecifyDataChoices and
 * MultiOtherSpecifyDataValueDisplay wrap per-answer texts keyed by answer id or by string
 * identifier, with a fallback default value.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace SurveyToGo.Logic
{
    public class ValueDisplays
    {
        #region Members and Constants
        /// <summary>
        /// Two of these delimiters prefix other-specify keys, one for string keys and one for
        /// numeric answer ids. kAnswerDelim separates a key from its display, and
        /// kValueDisplayDelim ends each entry. If any value changes, strings built with the old
        /// values no longer parse.
        /// </summary>
        protected const string kOtherSpecifyKeyDelim = "_*+*_";
        protected const string kOtherSpecifyDelim = "_*!*_";
        protected const string kValueDisplayDelim = "_*^*_";
        protected const string kAnswerDelim = "_*%*_";
        /// <summary>
        /// OrderedDictionary keeps insertion order, so GenerateData, GetAsKeyCollection and
        /// GetSingleValueDisplay see entries in the order they were first added. Setting an
        /// existing key again replaces its text without moving it.
        /// </summary>
        private OrderedDictionary mValueDisplay;
        #endregion
        #region Constructors

        public ValueDisplays()
        {
            mValueDisplay = new OrderedDictionary();
        }

        public ValueDisplays(string inData)
        {
            mValueDisplay = new OrderedDictionary();
            if (!String.IsNullOrEmpty(inData))
            {
                // The outer split drops whatever follows the last kValueDisplayDelim, which is
                // empty for strings from GenerateData. Example: "1_*%*_Yes_*^*_2_*%*_No_*^*_"
                // splits into "1_*%*_Yes" and "2_*%*_No". The inner split keeps its last token,
                // giving key 1 mapped to Yes and key 2 mapped to No.
                foreach (string valueDisplayItemsString in MySplitString(inData, kValueDisplayDelim, false))
                {
                    string[] valueDisplay = MySplitString(valueDisplayItemsString, kAnswerDelim, true);
                    // A repeated key overwrites the earlier display text. A segment without
                    // kAnswerDelim yields a single token, and indexing [1] then throws
                    // IndexOutOfRangeException.
                    this.mValueDisplay[valueDisplay[0]] = valueDisplay[1];
                }
            }
        }

        public ValueDisplays(OrderedDictionary inValueDisplay)
        {
            // Stores the caller's dictionary itself, not a copy, so later changes made on either
            // side are seen by both.
            mValueDisplay = inValueDisplay;
        }

        /// <summary>
        /// Each element pairs (value, display) with (isOtherSpecify, isKeyed). (false, any) adds a
        /// plain entry and (true, true) a string-keyed other-specify entry. (true, false) adds a
        /// numeric other-specify entry whose value must parse as Int32, or Parse throws.
        /// </summary>
        public ValueDisplays(KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>[] inValueDisplay)
        {
            mValueDisplay = new OrderedDictionary(inValueDisplay.Length);
            foreach (KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>> valueDisplayPair in inValueDisplay)
            {
                if (valueDisplayPair.Value.Key)
                {
                    if (valueDisplayPair.Value.Value)
                    {
                        this.AddOtherSpecifyKey(valueDisplayPair.Key.Key, valueDisplayPair.Key.Value);
                    }
                    else
                    {
                        this.AddOtherSpecify(Int32.Parse(valueDisplayPair.Key.Key), valueDisplayPair.Key.Value);
                    }
                }
                else
                {
                    this.AddValueDisplay(valueDisplayPair.Key.Key, valueDisplayPair.Key.Value);
                }
            }
        }

        #endregion

        #region Methods and Properties
        public OrderedDictionary ValueDisplay
        {
            get
            {
                return this.mValueDisplay;
            }
        }

        /// <summary>
        /// Inverse of the array constructor: prefixes are stripped and the flags are set as
        /// follows. Numeric other-specify keys get (true, false), string-keyed ones get (true,
        /// true), and plain values get (false, false). Passing the result back to that constructor
        /// rebuilds the same keys in the same order.
        /// </summary>
        public void GetAsKeyCollection(out KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>[] outValueDisplay)
        {
            outValueDisplay = new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>[this.mValueDisplay.Count];
            int i = 0;
            foreach (DictionaryEntry lValueDisplayPair in this.mValueDisplay)
            {
                int lAnswerID;
                // The numeric prefix is tested first. A key with that prefix followed by
                // non-numeric text makes Int32.Parse throw out of this method.
                if (IsValueDisplayOtherSpecify((string)lValueDisplayPair.Key, out lAnswerID))
                {
                    outValueDisplay[i] = new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>(new KeyValuePair<string, string>(lAnswerID.ToString(), (string)lValueDisplayPair.Value), new KeyValuePair<bool, bool>(true, false));
                }
                else
                {
                    string lValue;
                    if (ValueDisplays.IsValueDisplayOtherSpecifyKey((string)lValueDisplayPair.Key, out lValue ))
                    {
                        outValueDisplay[i] = new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>(new KeyValuePair<string, string>(lValue, (string)lValueDisplayPair.Value), new KeyValuePair<bool, bool>(true, true));
                    }
                    else
                    {
                        outValueDisplay[i] = new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>(new KeyValuePair<string, string>((string)lValueDisplayPair.Key, (string)lValueDisplayPair.Value), new KeyValuePair<bool, bool>(false, false));
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Reads only the first entry, because every branch of the loop reaches a break on its
        /// first pass. Returns true when an entry exists, with outValue stripped of any
        /// other-specify prefix and outIsOtherSpecify true for either kind. An empty map, or an
        /// exception such as a failed Int32.Parse, gives false, and any outputs already assigned
        /// keep their values.
        /// </summary>
        public bool GetSingleValueDisplay(out string outValue, out string outDisplay, out bool outIsOtherSpecify)
        {
            bool success = false;
            outValue = null;
            outDisplay = null;
            outIsOtherSpecify = false;
            try
            {
                if (this.mValueDisplay.Count > 0)
                {
                    foreach (DictionaryEntry lValuePair in this.mValueDisplay)
                    {
                        outValue = (string)lValuePair.Key;
                        outDisplay = (string)lValuePair.Value;
                        int lAnswerID;
                        // The assignment inside the condition sets outIsOtherSpecify from the
                        // numeric test. If that test fails, the string-key test below sets it.
                        if (outIsOtherSpecify = IsValueDisplayOtherSpecify((string)lValuePair.Key, out lAnswerID))
                        {
                            outValue = lAnswerID.ToString();
                            break;
                        }
                        string lOtherSpecValue;
                        if (!(outIsOtherSpecify = IsValueDisplayOtherSpecifyKey((string)lValuePair.Key, out lOtherSpecValue)))
                        {
                            break;
                        }
                        outValue = lOtherSpecValue;
                        break;
                    }
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception)
            {

            }
            return success;
        }

        /// <summary>
        /// Example: "_*!*_12" gives true and 12. A key that does not start with the prefix gives
        /// false and -1. The prefix followed by text that is not an integer makes Int32.Parse
        /// throw.
        /// </summary>
        public static bool IsValueDisplayOtherSpecify(string inValue, out int outOtherSpecifyAnswerID)
        {
            bool outIsOtherSpecify = false;
            outOtherSpecifyAnswerID = -1;
            if (inValue.StartsWith(kOtherSpecifyDelim))
            {
                outIsOtherSpecify = true;
                outOtherSpecifyAnswerID = Int32.Parse(inValue.Substring(kOtherSpecifyDelim.Length));
            }
            return outIsOtherSpecify;
        }

        /// <summary>
        /// Same test for the string-key prefix, with the rest returned unchanged, so the prefix
        /// alone gives true and an empty value.
        /// </summary>
        public static bool IsValueDisplayOtherSpecifyKey(string inValue, out string outOtherSpecifyValue)
        {
            bool outIsOtherSpecify = false;
            outOtherSpecifyValue = null;
            if(inValue.StartsWith(kOtherSpecifyKeyDelim))
            {
                outIsOtherSpecify = true;
                outOtherSpecifyValue = inValue.Substring(kOtherSpecifyKeyDelim.Length);
            }
            return outIsOtherSpecify;
        }
        public bool ExistValueDisplay(string inValue)
        {
            return mValueDisplay.Contains(inValue);
        }

        public bool ExistValueDisplayOtherSpecify(int inValue)
        {
            return mValueDisplay.Contains(String.Format("{0}{1}", kOtherSpecifyDelim, inValue));
        }
        public bool ExistValueDisplayOtherSpecifyKey(string inValue)
        {
            return mValueDisplay.Contains(String.Format("{0}{1}", kOtherSpecifyKeyDelim, inValue));
        }

        /// <summary>
        /// Every entry, including the last, is followed by kValueDisplayDelim; the string
        /// constructor relies on this when it drops the final token. An empty map gives an empty
        /// string, which that constructor reads as no entries. Keys are written with their
        /// prefixes, so other-specify entries survive the round trip.
        /// </summary>
        public string GenerateData()
        {
            StringBuilder outData = new StringBuilder();

            foreach (DictionaryEntry lValuePair in this.mValueDisplay)
            {
                outData.AppendFormat(null,  "{0}{1}{2}{3}",                
                                        (string)lValuePair.Key,         kAnswerDelim,
                                        (string)lValuePair.Value,       kValueDisplayDelim);
            }
            return outData.ToString();
        }

        public void RemoveOtherSpecify(int inValue)
        {
            // OrderedDictionary.Remove ignores an absent key, so removing an entry that is not
            // there changes nothing.
            this.mValueDisplay.Remove(String.Format("{0}{1}", kOtherSpecifyDelim, inValue));
        }

        public void RemoveOtherSpecifyKey(string inValue)
        {
            this.mValueDisplay.Remove(String.Format("{0}{1}", kOtherSpecifyKeyDelim, inValue));
        }

        public void RemoveValueDisplay(string inValue)
        {
            this.mValueDisplay.Remove(inValue);
        }

        public void AddValueDisplay(string inValue, string inDisplay)
        {
            // Setting through the indexer either appends a new key at the end or replaces the text
            // of an existing key in place.
            mValueDisplay[inValue] = inDisplay;
        }

        public void AddOtherSpecify(int inValue, string inDisplay)
        {
            mValueDisplay[String.Format("{0}{1}", kOtherSpecifyDelim, inValue)] = inDisplay;
        }

        public void AddOtherSpecifyKey(string inValue, string inDisplay)
        {
            mValueDisplay[String.Format("{0}{1}", kOtherSpecifyKeyDelim, inValue)] = inDisplay;
        }

        internal static string GenerateValueDisplayString(string inValue, string inDisplay)
        {
            
            return String.Format("{0}{1}{2}{3}",
                                 inValue, kAnswerDelim,
                                 inDisplay, kValueDisplayDelim);
        }

        internal static string GenerateOtherSpecifyString(string inValue, string inDisplay)
        {

            // Format item {4}, the prefix, is placed first. So GenerateOtherSpecifyString("12",
            // "Other") yields the prefix, 12, kAnswerDelim, Other and kValueDisplayDelim, which is
            // the segment GenerateData writes after AddOtherSpecify(12, "Other").
            return String.Format("{4}{0}{1}{2}{3}",
                                 inValue, kAnswerDelim,
                                 inDisplay, kValueDisplayDelim,
                                 kOtherSpecifyDelim);
        }

        internal static string GenerateOtherSpecifyKeyString(string inValue, string inDisplay)
        {

            return String.Format("{4}{0}{1}{2}{3}",
                                 inValue, kAnswerDelim,
                                 inDisplay, kValueDisplayDelim,
                                 kOtherSpecifyKeyDelim);
        }

        public ValueDisplays Clone()
        {
            // Copies each key and display into a new dictionary, so adding to or removing from the
            // clone leaves this object's map unchanged.
            ValueDisplays outClone = new ValueDisplays();
            foreach (DictionaryEntry lValuePair in this.mValueDisplay)
            {
                outClone.ValueDisplay[(String)lValuePair.Key] = (String)lValuePair.Value;
            }
            return outClone;
        }
        #endregion 

        /// <summary>
        /// String split algorithm
        /// Splits the input strings into an array
        /// The separator is a string, which indeed can be one or more character long.
        /// The boolean flag inIncludeEnd indicates whether the last token in the input
        /// string has to be included in the array or not.
        /// </summary>
        /// <param name="inString">The string, which has to be split</param>
        /// <param name="inSepartor">Separator string</param>
        /// <param name="inIncludeEnd">Boolean to indicate whether the last token of the input 
        /// string should be included as the array element or not</param>
        /// <returns></returns>
        private string[] MySplitString(string inString, string inSepartor, bool inIncludeEnd)
        {
            // Walks IndexOf from LowerBound and collects the text between separators. Example with
            // separator "|": "a|b|" gives a and b when the end is dropped, and a, b and "" when it
            // is kept. A string with no separator gives an empty array, or the whole string when
            // the end is kept.
            ArrayList tokens = new ArrayList();

            int UpperBound = 0;
            int LowerBound = 0;

            UpperBound = inString.IndexOf(inSepartor, LowerBound);

            while (UpperBound != -1)
            {
                string tempString = inString.Substring(LowerBound, UpperBound - LowerBound);
                tokens.Add(tempString);

                // Skipping the separator's full length keeps multi-character separators out of the
                // next token.
                LowerBound = UpperBound + inSepartor.Length;

                UpperBound = inString.IndexOf(inSepartor, LowerBound);

            }

            if (inIncludeEnd)
            {
                tokens.Add(inString.Substring(LowerBound));
            }

            return (string[])tokens.ToArray(typeof(string));
        }

        /// <summary>
        /// An inOtherAnswerID other than -1 checks only that numeric entry. Otherwise, a non-empty
        /// inOtherAnswerKey checks only that string-keyed entry. With neither given, any entry of
        /// either kind counts. An empty map gives false, and an exception thrown during the scan is
        /// discarded, leaving whatever result was last assigned.
        /// </summary>
        public bool HasOtherSpec(int inOtherAnswerID, string inOtherAnswerKey)
        {
            bool outHasOtherSpec = false;
            try
            {
                if (this.mValueDisplay.Count > 0)
                {
                    if (inOtherAnswerID != -1 || !String.IsNullOrEmpty(inOtherAnswerKey))
                    {
                        if (inOtherAnswerID != -1)
                        {
                            outHasOtherSpec = this.ExistValueDisplayOtherSpecify(inOtherAnswerID);
                        }
                        else
                        {
                            outHasOtherSpec = this.ExistValueDisplayOtherSpecifyKey(inOtherAnswerKey);
                        }
                    }
                    else
                    {
                        foreach (DictionaryEntry lValuePair in this.mValueDisplay)
                        {
                            int lAnswerID;
                            if (outHasOtherSpec = IsValueDisplayOtherSpecify((string)lValuePair.Key, out lAnswerID))
                            {
                                break;
                            }
                            string lOtherSpecValue;
                            if (outHasOtherSpec = IsValueDisplayOtherSpecifyKey((string)lValuePair.Key, out lOtherSpecValue))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return outHasOtherSpec;

        }
    }

    /// <summary>
    /// Holds per-answer texts keyed by answer id in the inherited mData, with mDefaultValue as the
    /// fallback; enumerating yields the pairs of mData directly.
    /// </summary>
    public class MultiOtherSpecifyDataChoices : MultiOtherSpecifyData, IEnumerable<KeyValuePair<int, string>>
    {
        public MultiOtherSpecifyDataChoices(Question inQuestion)
            : base(inQuestion)
        { }

        public MultiOtherSpecifyDataChoices(Question inQuestion, Dictionary<int, string> inData, string inDefaultValue)
            : base(inQuestion, inDefaultValue)
        {
            // A null inData leaves in place whatever mData the base constructor set.
            if (inData != null)
            {
                this.mData = inData;
            }
        }

        public static new MultiOtherSpecifyDataChoices CreateFromJSON(Question inQuestion, string inJSON)
        {
            // Prepends kMultiOtherSpecPrefix and passes the text to CreateFromString; the (int[])
            // cast selects the overload that takes an int array.
            return CreateFromString(inQuestion, kMultiOtherSpecPrefix + inJSON, null, (int[])null);
        }

        new public string this[int inAnswerID]
        {
            get
            {
                // Reads mData directly, so an id that is not present throws KeyNotFoundException.
                return this.mData[inAnswerID];
            }
            set
            {
                this.mData[inAnswerID] = value;
                // Writing any entry clears mDefaultValue to String.Empty, so later lookups that
                // miss fall back to an empty string instead of the earlier default.
                this.mDefaultValue = String.Empty;
            }
        }

        public Dictionary<int, string> DataRaw
        {
            get
            {
                return this.mData;
            }
        }

        public bool ContainsKey(int inAnswerID)
        {
            return this.mData.ContainsKey(inAnswerID);
        }

        public string GetValueOrDefault(int inAnswerID)
        {
            string lValue;
            TryGetValue(inAnswerID, out lValue);
            return lValue;
        }

        /// <summary>
        /// When mData exists, a hit returns true and a miss returns false with outValue set to
        /// mDefaultValue. When mData is null, outValue is mDefaultValue and the result is true.
        /// GetValueOrDefault ignores the result flag and uses only outValue.
        /// </summary>
        public bool TryGetValue(int inAnswerID, out string outValue)
        {
            if (this.mData != null)
            {
                if (this.mData.TryGetValue(inAnswerID, out outValue))
                {
                    return true;
                }
                else
                {
                    outValue = this.mDefaultValue;
                    return false;
                }
            }
            else
            {
                outValue = this.mDefaultValue;
                return true;
            }
        }

        public void Remove(int inAnswerID)
        {
            this.mData.Remove(inAnswerID);
        }

        public IEnumerator<KeyValuePair<int, string>> GetEnumerator()
        {
            return this.mData.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.mData.GetEnumerator();
        }
    }

    /// <summary>
    /// Follows the same pattern as MultiOtherSpecifyDataChoices, but texts are keyed by string
    /// identifier in the inherited mDataValueDisplay.
    /// </summary>
    public class MultiOtherSpecifyDataValueDisplay : MultiOtherSpecifyData
    {
        #region Constructors

        public MultiOtherSpecifyDataValueDisplay(Question inQuestion, Dictionary<string, string> inData, string inDefaultValue)
            : base(inQuestion, inDefaultValue)
        {
            if (inData != null)
            {
                this.mDataValueDisplay = inData;
            }
        }

        #endregion
        #region Methods and Properties

        new public string this[string inKey]
        {
            get
            {
                return this.mDataValueDisplay[inKey];
            }
            set
            {
                this.mDataValueDisplay[inKey] = value;
                // As in the id-keyed indexer, any write clears mDefaultValue to String.Empty.
                this.mDefaultValue = String.Empty;
            }
        }

        public Dictionary<string, string> DataRaw
        {
            get
            {
                return this.mDataValueDisplay;
            }
        }

        public bool TryGetValue(string inAnswerIdentifier, out string outValue)
        {
            if (this.mDataValueDisplay != null)
            {
                // Unlike the id-keyed variant, a miss on an existing dictionary returns false with
                // outValue null, not mDefaultValue. Only a null dictionary yields mDefaultValue
                // together with true.
                return this.mDataValueDisplay.TryGetValue(inAnswerIdentifier, out outValue);
            }
            else
            {
                outValue = this.mDefaultValue;
                return true;
            }
        }

        public bool ContainsKey(string inAnswerIdentifier)
        {
            return this.mDataValueDisplay.ContainsKey(inAnswerIdentifier);
        }

        #endregion
    }
}
