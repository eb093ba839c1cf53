/*
 * Answers user-logic queries about the UL values (a string, an Int32 and a Decimal) held by the
 * running engine's questions, answers and topics. It also provides plain data holders for
 * web-service options and results. ULValuesImpl takes 1-based indices from callers, lowers them to
 * the engine's 0-based indices, finds questions through its ExecuteEngine, and returns 1-based
 * indices or raw values. Filter queries build one private ULValueChecker and run it over each
 * question, answer or topic. The All variants need every filter kind to match, while the Any
 * variants need just one. A lookup that finds nothing returns an empty string, -1 or an empty
 * array.
 */
using System;
using System.Collections.Generic;
using System.Net.Cache;
using System.Net.Configuration;

using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
    /// <summary>
    /// Adapts the engine to IULValues. Every index parameter and every returned index is 1-based.
    /// </summary>
    public class ULValuesImpl : IULValues
    {
        /// <summary>
        /// Engine that every query reads from. It is set once in the constructor and is
        /// dereferenced by each method, so it must not be null.
        /// </summary>
        private ExecuteEngine mEngine;

        public ULValuesImpl(ExecuteEngine inEngine)
        {
            mEngine = inEngine;        
        }

        #region IULValues Members
        /// <summary>
        /// Returns the 1-based index of each enumerated question whose own UL values pass every
        /// filter kind; a kind with no usable filter values counts as passed. Example: string
        /// filter {"A"} with no int or decimal filters, and a question ULValue of "a|b". The value
        /// becomes "A|B" and splits into "A" and "B". "A" is found, and the empty int and decimal
        /// kinds count as true, so the question is returned.
        /// </summary>
        public int[] GetQuesByULValueAll(bool inIncludeBlanks, SurveyToGo.UserLogic.Interfaces.DVar[] inStringFilter, SurveyToGo.UserLogic.Interfaces.DVar[] inIntFilter, SurveyToGo.UserLogic.Interfaces.DVar[] inDecFilter)
        {
            List<int> retVal = new List<int>();
            ULValueChecker check = new ULValueChecker(true, inIncludeBlanks, inStringFilter, inIntFilter, inDecFilter);

            mEngine.EnumQuestions(delegate(SurveyToGo.ExecuteEngines.ExecuteQuestion inQuestion)
            {
                // Null entries from the enumeration are skipped rather than dereferenced.
                if (inQuestion != null)
                {
                    if (check.Validate(inQuestion.LogicQuestion.ULValue, inQuestion.LogicQuestion.ULValueInt, inQuestion.LogicQuestion.ULValueDec))
                        retVal.Add(inQuestion.mIdx + 1);
                }
                return true;
            });

            return retVal.ToArray();
        }

        /// <summary>
        /// Same walk as GetQuesByULValueAll, but a question is kept when any one filter kind
        /// matches. Here a kind with no filter values counts as failed, so if all three filter
        /// arrays are empty nothing is returned.
        /// </summary>
        public int[] GetQuesByULValueAny(bool inIncludeBlanks, SurveyToGo.UserLogic.Interfaces.DVar[] inStringFilter, SurveyToGo.UserLogic.Interfaces.DVar[] inIntFilter, SurveyToGo.UserLogic.Interfaces.DVar[] inDecFilter)
        {
            List<int> retVal = new List<int>();


            ULValueChecker check = new ULValueChecker(false, inIncludeBlanks, inStringFilter, inIntFilter, inDecFilter);

            mEngine.EnumQuestions(delegate(SurveyToGo.ExecuteEngines.ExecuteQuestion inQuestion)
            {
                if (inQuestion != null)
                {
                    if (check.Validate(inQuestion.LogicQuestion.ULValue, inQuestion.LogicQuestion.ULValueInt, inQuestion.LogicQuestion.ULValueDec))
                        retVal.Add(inQuestion.mIdx + 1);
                }

                return true;
            });
           
            return retVal.ToArray();
        }

        /// <summary>
        /// Filters one question's answers instead of the questions themselves, with the
        /// all-kinds-must-match rule.
        /// </summary>
        public int[] GetQuesAnsByULValueAll(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter)
        {
            List<int> retVal = new List<int>();
            // The caller's index is 1-based and the engine's is 0-based; for example, question 3
            // is looked up as 2. Every lookup below converts the same way.
            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            // An index that names no question yields an empty array.
            if (question != null)
            {
                ULValueChecker check = new ULValueChecker(true, inIncludeBlanks, inStringFilter, inIntFilter, inDecFilter);

                SurveyToGo.Logic.Answer[] answers;
                int[] block;
                bool hasGroups;

                // Answers are walked in their original order, not the order shown, so the result
                // does not depend on how the answers were randomised. The block and hasGroups
                // outputs are not used.
                question.GetOriginalAnswerOrder(out answers, out block, out hasGroups);

                foreach ( SurveyToGo.Logic.Answer answer in answers )
                {
                    // Answer.Index is 0-based, so adding 1 returns indices on the same 1-based
                    // scale as the input.
                    if (check.Validate(answer.ULValue, answer.ULValueInt, answer.ULValueDec))
                        retVal.Add(answer.Index + 1);
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Any-match counterpart of GetQuesAnsByULValueAll: an answer is kept when one filter kind
        /// matches, and empty filter kinds count as failed.
        /// </summary>
        public int[] GetQuesAnsByULValueAny(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter)
        {
            List<int> retVal = new List<int>();
            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                ULValueChecker check = new ULValueChecker(false, inIncludeBlanks, inStringFilter, inIntFilter, inDecFilter);

                SurveyToGo.Logic.Answer[] answers;
                int[] block;
                bool hasGroups;

                question.GetOriginalAnswerOrder(out answers, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Answer answer in answers)
                {
                    if (check.Validate(answer.ULValue, answer.ULValueInt, answer.ULValueDec))
                        retVal.Add(answer.Index + 1);
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Same as the answer variant but walks the question's topics in their original topic
        /// order, returning 1-based topic indices.
        /// </summary>
        public int[] GetQuesTopByULValueAll(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter)
        {
            List<int> retVal = new List<int>();
            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                ULValueChecker check = new ULValueChecker(true, inIncludeBlanks, inStringFilter, inIntFilter, inDecFilter);

                SurveyToGo.Logic.Topic[] topics;
                int[] block;
                bool hasGroups;

                question.GetOriginalTopicOrder(out topics, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Topic topic in topics)
                {
                    if (check.Validate(topic.ULValue, topic.ULValueInt, topic.ULValueDec))
                        retVal.Add(topic.Index + 1);
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Any-match topic query: a topic is kept when one filter kind matches.
        /// </summary>
        public int[] GetQuesTopByULValueAny(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter)
        {
            List<int> retVal = new List<int>();
            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                ULValueChecker check = new ULValueChecker(false, inIncludeBlanks, inStringFilter, inIntFilter, inDecFilter);

                SurveyToGo.Logic.Topic[] topics;
                int[] block;
                bool hasGroups;

                question.GetOriginalTopicOrder(out topics, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Topic topic in topics)
                {
                    if (check.Validate(topic.ULValue, topic.ULValueInt, topic.ULValueDec))
                        retVal.Add(topic.Index + 1);
                }
            }

            return retVal.ToArray();
        }


        /// <summary>
        /// Returns the question's own string UL value exactly as stored, not trimmed or
        /// upper-cased, or String.Empty when the index names no question.
        /// </summary>
        public String GetQuesULStr(int inQuestionIdx)
        {
            String retVal = String.Empty;

            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
                retVal = question.LogicQuestion.ULValue;

            return retVal;
        }

        /// <summary>
        /// -1 is the not-found result, so it cannot be told apart from a question whose UL int is
        /// itself -1.
        /// </summary>
        public Int32 GetQuesULInt(int inQuestionIdx)
        {
            Int32 retVal = -1;

            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
                retVal = question.LogicQuestion.ULValueInt;

            return retVal;
        }

        /// <summary>
        /// Decimal counterpart of GetQuesULInt, also using -1 for a missing question.
        /// </summary>
        public Decimal GetQuesULDec(int inQuestionIdx)
        {
            Decimal retVal = -1;

            inQuestionIdx--;
            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
                retVal = question.LogicQuestion.ULValueDec;

            return retVal;
        }

        /// <summary>
        /// Gets the question's selected answers from the user logic's GetAnswers and passes them to
        /// GetAllAnsULStr, which matches them as 1-based answer indices. The question index is
        /// passed on still 1-based, since GetAllAnsULStr lowers it itself. An empty or null
        /// selection returns the value of every answer, because GetAllAnsULStr treats that as no
        /// filter.
        /// </summary>
        public String[] GetSelectedAnsULStr(int inQuestionIdx)
        {
            int[] answers = mEngine.UserAccesiableUserLogic.GetAnswers(inQuestionIdx);

            return this.GetAllAnsULStr(inQuestionIdx, answers);
        }

        /// <summary>
        /// Int32 form of GetSelectedAnsULStr, with the same empty-selection rule.
        /// </summary>
        public Int32[] GetSelectedAnsULInt(int inQuestionIdx)
        {
            int[] answers = mEngine.UserAccesiableUserLogic.GetAnswers(inQuestionIdx);

            return this.GetAllAnsULInt(inQuestionIdx, answers);
        }

        /// <summary>
        /// Decimal form of GetSelectedAnsULStr, with the same empty-selection rule.
        /// </summary>
        public Decimal[] GetSelectedAnsULDec(int inQuestionIdx)
        {
            int[] answers = mEngine.UserAccesiableUserLogic.GetAnswers(inQuestionIdx);

            return this.GetAllAnsULDec(inQuestionIdx, answers);
        }

        /// <summary>
        /// Both indices are 1-based and are lowered before the lookup. The value comes from the
        /// answer that FindByIndex gives for the 0-based answer index. A -1 return or a null answer
        /// leaves String.Empty.
        /// </summary>
        public String GetAnsULStr(int inQuestionIdx, int inAnswerIdx)
        {
            String retVal = String.Empty;
            SurveyToGo.Logic.Answer answer;

            inQuestionIdx--;
            inAnswerIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            // Short-circuit order matters here: Answers is touched only once the question is known
            // to exist.
            if (   question != null
                && question.Answers.FindByIndex(inAnswerIdx, out answer) != -1
                && answer != null)
            {
                retVal = answer.ULValue;
            }

            return retVal;
        }

        /// <summary>
        /// Int32 form of GetAnsULStr; -1 means no such question or answer.
        /// </summary>
        public Int32 GetAnsULInt(int inQuestionIdx, int inAnswerIdx)
        {
            Int32 retVal = -1;
            SurveyToGo.Logic.Answer answer;

            inQuestionIdx--;
            inAnswerIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null
                && question.Answers.FindByIndex(inAnswerIdx, out answer) != -1
                && answer != null)
            {
                retVal = answer.ULValueInt;
            }

            return retVal;
        }

        /// <summary>
        /// Decimal form of GetAnsULStr; -1 means no such question or answer.
        /// </summary>
        public Decimal GetAnsULDec(int inQuestionIdx, int inAnswerIdx)
        {
            Decimal retVal = -1;
            SurveyToGo.Logic.Answer answer;

            inQuestionIdx--;
            inAnswerIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null
                && question.Answers.FindByIndex(inAnswerIdx, out answer) != -1
                && answer != null)
            {
                retVal = answer.ULValueDec;
            }

            return retVal;
        }

        /// <summary>
        /// Returns answer string UL values in original answer order, keeping only answers whose
        /// 1-based index is in inIndices; a null or empty inIndices keeps all. Example: with
        /// inIndices {3,1} and answers of Index 0, 1 and 2, you get the values for Index 0 then 2.
        /// They come back in original order, not the order given, and a duplicated index does not
        /// repeat a value.
        /// </summary>
        public String[] GetAllAnsULStr(int inQuestionIdx, params int[] inIndices)
        {
            List<String> retVal = new List<String>();
            inQuestionIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                SurveyToGo.Logic.Answer[] answers;
                int[] block;
                bool hasGroups;

                question.GetOriginalAnswerOrder(out answers, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Answer answer in answers)
                {
                    if (    inIndices == null
                        ||  inIndices.Length == 0
                        ||  Array.IndexOf(inIndices, answer.Index + 1) != -1 )
                    {
                        retVal.Add(answer.ULValue);
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Int32 form of GetAllAnsULStr, with the same index filtering and ordering.
        /// </summary>
        public Int32[] GetAllAnsULInt(int inQuestionIdx, params int[] inIndices)
        {
            List<Int32> retVal = new List<Int32>();
            inQuestionIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                SurveyToGo.Logic.Answer[] answers;
                int[] block;
                bool hasGroups;

                question.GetOriginalAnswerOrder(out answers, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Answer answer in answers)
                {
                    if (inIndices == null
                        || inIndices.Length == 0
                        || Array.IndexOf(inIndices, answer.Index + 1) != -1)
                    {
                        retVal.Add(answer.ULValueInt);
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Decimal form of GetAllAnsULStr, with the same index filtering and ordering.
        /// </summary>
        public Decimal[] GetAllAnsULDec(int inQuestionIdx, params int[] inIndices)
        {
            List<Decimal> retVal = new List<Decimal>();
            inQuestionIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                SurveyToGo.Logic.Answer[] answers;
                int[] block;
                bool hasGroups;

                question.GetOriginalAnswerOrder(out answers, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Answer answer in answers)
                {
                    if (inIndices == null
                        || inIndices.Length == 0
                        || Array.IndexOf(inIndices, answer.Index + 1) != -1)
                    {
                        retVal.Add(answer.ULValueDec);
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Topic counterpart of GetAnsULStr. Both indices are 1-based, and a missing question or
        /// topic yields String.Empty.
        /// </summary>
        public String GetTopicULStr(int inQuestionIdx, int inTopicIdx)
        {
            String retVal = String.Empty;
            SurveyToGo.Logic.Topic topic;

            inQuestionIdx--;
            inTopicIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null
                && question.Topics.FindByIndex(inTopicIdx, out topic) != -1
                && topic != null)
            {
                retVal = topic.ULValue;
            }

            return retVal;
        }

        /// <summary>
        /// Int32 topic lookup; -1 when the question or topic is not found.
        /// </summary>
        public Int32 GetTopicULInt(int inQuestionIdx, int inTopicIdx)
        {
            Int32 retVal = -1;
            SurveyToGo.Logic.Topic topic;

            inQuestionIdx--;
            inTopicIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null
                && question.Topics.FindByIndex(inTopicIdx, out topic) != -1
                && topic != null)
            {
                retVal = topic.ULValueInt;
            }

            return retVal;
        }

        /// <summary>
        /// Decimal topic lookup; -1 when the question or topic is not found.
        /// </summary>
        public Decimal GetTopicULDec(int inQuestionIdx, int inTopicIdx)
        {
            Decimal retVal = -1;
            SurveyToGo.Logic.Topic topic;

            inQuestionIdx--;
            inTopicIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null
                && question.Topics.FindByIndex(inTopicIdx, out topic) != -1
                && topic != null)
            {
                retVal = topic.ULValueDec;
            }

            return retVal;
        }

        /// <summary>
        /// Topic counterpart of GetAllAnsULStr: values come in original topic order, filtered by
        /// 1-based topic index, and a null or empty inIndices keeps all.
        /// </summary>
        public String[] GetAllTopULStr(int inQuestionIdx, params int[] inIndices)
        {
            List<String> retVal = new List<String>();
            inQuestionIdx--;

             ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                SurveyToGo.Logic.Topic[] topics;
                int[] block;
                bool hasGroups;

                question.GetOriginalTopicOrder(out topics, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Topic topic in topics)
                {
                    if (inIndices == null
                        || inIndices.Length == 0
                        || Array.IndexOf(inIndices, topic.Index + 1) != -1)
                    {
                        retVal.Add(topic.ULValue);
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Int32 form of GetAllTopULStr.
        /// </summary>
        public Int32[] GetAllTopULInt(int inQuestionIdx, params int[] inIndices)
        {
            List<Int32> retVal = new List<Int32>();
            inQuestionIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                SurveyToGo.Logic.Topic[] topics;
                int[] block;
                bool hasGroups;

                question.GetOriginalTopicOrder(out topics, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Topic topic in topics)
                {
                    if (inIndices == null
                        || inIndices.Length == 0
                        || Array.IndexOf(inIndices, topic.Index + 1) != -1)
                    {
                        retVal.Add(topic.ULValueInt);
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Decimal form of GetAllTopULStr.
        /// </summary>
        public Decimal[] GetAllTopULDec(int inQuestionIdx, params int[] inIndices)
        {
            List<Decimal> retVal = new List<Decimal>();
            inQuestionIdx--;

            ExecuteQuestion question = mEngine.GetQuestionByIdx(inQuestionIdx, true);

            if (question != null)
            {
                SurveyToGo.Logic.Topic[] topics;
                int[] block;
                bool hasGroups;

                question.GetOriginalTopicOrder(out topics, out block, out hasGroups);

                foreach (SurveyToGo.Logic.Topic topic in topics)
                {
                    if (inIndices == null
                        || inIndices.Length == 0
                        || Array.IndexOf(inIndices, topic.Index + 1) != -1)
                    {
                        retVal.Add(topic.ULValueDec);
                    }
                }
            }

            return retVal.ToArray();
        }


        #endregion

        /// <summary>
        /// Holds filter values converted once into strings, Int32s and Decimals, then tests one
        /// item's three UL values against them. In All mode the three kind results are ANDed; in
        /// Any mode they are ORed. A kind with no filter values yields true in All mode and false
        /// in Any mode, so on its own it never changes the outcome.
        /// </summary>
        private class ULValueChecker
        {
            bool mAll;
            bool mIncludeBlanks;
            /// <summary>
            /// Trimmed, upper-cased string filter values.
            /// </summary>
            List<String> mStringValues = new List<String>();
            List<Int32> mIntValues = new List<Int32>();
            List<Decimal> mDecValues = new List<Decimal>();

            public ULValueChecker(bool inAll, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter)
            {
                mAll = inAll;
                mIncludeBlanks = inIncludeBlanks;

                // Each filter array must be non-null, because foreach over a null array throws; an
                // empty array just means no filter of that kind.
                foreach (DVar stringValue in inStringFilter)
                {
                    // String filters are trimmed and upper-cased like the values in Validate.
                    DVar converted = stringValue.GetAsType(DVar.eVT.Str);
                    // A filter value whose conversion comes back null is dropped, so it does not
                    // count toward the filter kind being present.
                    if (converted != null)
                        mStringValues.Add(converted.ToString().Trim().ToUpper());
                }

                foreach (DVar intValue in inIntFilter)
                {
                    DVar converted = intValue.GetAsType(DVar.eVT.Int);
                    if (converted != null)
                        mIntValues.Add((System.Int32)converted);
                }

                foreach (DVar decValue in inDecFilter)
                {
                    DVar converted = decValue.GetAsType(DVar.eVT.Deci);
                    if (converted != null)
                        mDecValues.Add((System.Decimal)converted);
                }
            }

            /// <summary>
            /// Any of the three kinds can pass on its blank value (empty string, 0 or Decimal zero)
            /// when include-blanks is set, even if that value is not among the filters.
            /// </summary>
            public bool Validate(String inULValueString, Int32 inULValueInt, Decimal inULValueDec)
            {
                bool stringRes = false;
                bool intRes    = false;
                bool decRes    = false;

                // A null or empty value becomes String.Empty. Other values are trimmed and
                // upper-cased, so matching against the upper-cased filters ignores case.
                String val = String.IsNullOrEmpty(inULValueString) ? String.Empty : inULValueString.Trim().ToUpper();

                if (mStringValues.Count > 0)
                {
                    // With include-blanks set, an empty value passes the string check before any
                    // matching is tried.
                    if (val == String.Empty && mIncludeBlanks)
                        stringRes = true;
                    else if (mAll)
                    {
                        // All mode reads the value as a '|'-separated list that must contain every
                        // filter string. Example: value "a|b|c" with filters {"A","C"} passes,
                        // while filters {"A","D"} fail at "D".
                        String[] opts = val.Split('|');
                        stringRes = true;
                        foreach (String item in mStringValues)
                        {
                            if (Array.IndexOf<String>(opts, item) == -1)
                            {
                                stringRes = false;
                                break;
                            }
                        }
                    }
                    else if (val != String.Empty && inULValueString.IndexOf('|') != -1)
                    {
                        // Any mode with a '|' list passes as soon as one trimmed part is among the
                        // filters. The assignment inside the if both records and tests the match.
                        // Example: "x|b" with filter {"B"} gives "X" (false) and then "B" (true),
                        // which stops the loop. Split returns at least one part, so the initial
                        // true is always overwritten.
                        String[] opts = val.Split('|');
                        stringRes = true;
                        foreach(String item in opts)
                        {
                            if ( stringRes = mStringValues.Contains(item.Trim()) )
                                break;
                        }
                    }
                    else
                        stringRes = mStringValues.Contains(val);
                }
                else
                {
                    // No string filters gives the neutral result: true in All mode, false in Any
                    // mode.
                    stringRes = mAll;
                }

                if (mIntValues.Count > 0)
                {
                    // With include-blanks set, 0 counts as a blank int and passes; without it, 0
                    // must be among the filter values.
                    if (inULValueInt == 0 && mIncludeBlanks)
                        intRes = true;
                    else
                        intRes = mIntValues.Contains(inULValueInt);
                }
                else
                {
                    intRes = mAll;
                }

                if (mDecValues.Count > 0)
                {
                    // Decimal zero is treated as blank in the same way as int 0.
                    if (inULValueDec == System.Decimal.Zero && mIncludeBlanks)
                        decRes = true;
                    else
                        decRes = mDecValues.Contains(inULValueDec);
                }
                else
                {
                    decRes = mAll;
                }


                // Example: int filters {5} only, and an item whose UL int is 5. intRes is true;
                // the string and decimal results are mAll. So the item passes in both modes: Any
                // through intRes alone, All because the empty kinds count as true.
                return mAll ? stringRes && intRes && decRes : stringRes || intRes || decRes;
            }
        }

    }

    /// <summary>
    /// Mutable holder of web-service call options. Headers and FormData are created with the object
    /// and have no setter, so callers fill them in place rather than replacing them.
    /// </summary>
    public class WebServiceOptionsImpl : IWebServiceOptions
    {
        public String ContentType
        {
            get
            {
                return mContentType;
            }
            set
            {
                mContentType = value;
            }
        }
        public IVariables Headers
        {
            get
            {
                return mHeaders;
            }
        }
        public IVariables FormData
        {
            get
            {
                return mFormData;
            }
        }
        public Int32 WebServiceConnectionTimeout
        {
            get
            {
                return mConnectionTimeOut;
            }
            set
            {
                mConnectionTimeOut = value; 
            }
        }


        /// <summary>
        /// Null until a caller sets ContentType.
        /// </summary>
        private String mContentType;
        private  VariableInfo mFormData = new VariableInfo(true);
        private VariableInfo mHeaders = new VariableInfo(true);
        /// <summary>
        /// Starts at -1 until a caller sets WebServiceConnectionTimeout.
        /// </summary>
        private Int32 mConnectionTimeOut = -1;
    }

    /// <summary>
    /// Plain settable record of a web-service call's outcome. It does no checking and does not tie
    /// IsError to HttpStatusCode.
    /// </summary>
    public class WebServiceResultImpl : IWebServiceResult
    {
        public String Result
        {
            get;
            set;
        }
        public bool IsError
        {
            get;
            set;
        }
        public Int32 HttpStatusCode
        {
            get;
            set;
        }
        public String ContentType
        {
            get;
            set;
        }
    }
}
