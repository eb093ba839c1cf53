/*
 * Lets survey scripts attach additional texts to answers, read built-in properties, attachment
 * lists, timestamps, visit counts and durations of questions, and control flags, GPS updates,
 * intents, extra fields, net-duration measures, date parsing and answer formatting. Almost every
 * public member is a thin adapter that turns the 1-based indices scripts use into 0-based ones and
 * forwards to mSurvey. Overload families differ only in how an iteration is addressed: not at all,
 * by an int index, or by a string value. Each family funnels into one private Inner method, which
 * first resolves an iteration id through GetIterID using the still 1-based question index and only
 * then decrements. SetAnswerWithAdditionalTextsInner is the one place with real branching: by
 * question type it builds DVar answer lists and 0-based text keys and chooses which survey calls
 * store them.
 */
using System;
using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;
using System.Xml;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        /// <summary>
        /// Sets the answer with the corresponding additional text. This function is for a not iterated question
        /// </summary>
        /// <param name="inQuesIdx">Question index, 1 based</param>
        /// <param name="inValues"></param>
        /// <returns>true for success</returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
              "This function sets the answer together with an additional text. The question may be singlechoice, multichoice, american or a choice question." +
              "If the value is 0 or an empty string, the answer is removed. If an answer with the identical value exists already, the existing one will be replaced.",
              CodeActionAttribute.ActionTypes.Write, "Set answer with additional text", "Question", 1, 1)]
        [CodeParam("Value of the answer (see site manager). Ignored(can be empty), if answer type is a text box, keypad or HTML text", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetAnswerWithAdditionalTexts(int inQuesIdx, params AnswerWithAdditionalText[] inValues)
        {
            // Passes null for topic, iteration index and iteration value, so GetIterID is asked
            // for the id of the question without an iteration. The Inner method's own
            // additional-text argument is also null, so only the texts inside inValues are stored.
            // When the params list is empty, an American or multi-select question is left as it is
            // and the call returns false.
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, null, null, null, null, inValues);
        }

        /// <summary>
        /// Sets the answer with the corresponding additional text. This function is for an iterated question
        /// </summary>
        /// <param name="inQuesIdx">Question index, 1 based</param>
        /// <param name="inIter">Iteration value (not index) in string form. Works for all iteration types.</param>
        /// <param name="inValues"></param>
        /// <returns>true for success</returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the answer together with an additional text. The question may be singlechoice, multichoice, american or a choice question." +
            "If the value is 0 or an empty string, the answer is removed. If an answer with the identical value exists already, the existing one will be replaced." +
            "This function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Set answer with additional text of iter", "Question", 1, 1)]
        [CodeParam("Value of the answer (see site manager). Ignored(can be empty), if answer type is a text box, keypad or HTML text", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam(
            "Value/number of the iteration, always as string! The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). If iterated question(s) in the survey already exist(s) with the same iteration value, the first the chapter is aborted. " +
            "In any case, at least one iteration with the given name will be added", CodeParamAttribute.ParamTags.Number, "IterationValue", "")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetAnswerWithAdditionalTextsIter(int inQuesIdx, string inIter, params AnswerWithAdditionalText[] inValues)
        {
            // The string overload sends the iteration as inIter and leaves inIterIdx null. The
            // compiler picks between this overload and the int one by the static type of the
            // second argument, so a script that passes a number as a string lands here, not in the
            // index overload.
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, null, null, inIter, null, inValues);
        }

        /// <summary>
        /// Sets the answer with the corresponding additional text. This function is for an iterated question
        /// </summary>
        /// <param name="inQuesIdx">Question index, 1 based</param>
        /// <param name="inIter">Iteration index (not value) starting with 1 for the first iteration</param>
        /// <param name="inValues"></param>
        /// <returns>true for success</returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the answer together with an additional text. The question may be singlechoice, multichoice, american or a choice question." +
            "If the value is 0 or an empty string, the answer is removed. If an answer with the identical value exists already, the existing one will be replaced." +
            "This function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Set answer with additional of iter", "Question", 3, 3)]
        [CodeParam("Value of the answer (see site manager). Ignored(can be empty), if answer type is a text box, keypad or HTML text", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("Index of the iteration, 1 based, -1 for the last iteration", CodeParamAttribute.ParamTags.Number, "IterationIndex", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetAnswerWithAdditionalTextsIter(int inQuesIdx, int inIter, params AnswerWithAdditionalText[] inValues)
        {
            // The int overload sends the iteration as inIterIdx and leaves the string value null.
            // How that number is turned into an iteration id is decided entirely by GetIterID.
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, null, inIter, null, null, inValues);
        }

        /// <summary>
        /// Sets the answer with the corresponding additional texts. This function is for a not iterated question.
        /// </summary>
        /// <param name="inQuesIdx">Question index, 1 based</param>
        /// <param name="inTopicIndex">Topic index, 1 based</param>
        /// <param name="inValues"></param>
        /// <returns>true for success</returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the answer together with an additional text. This function is only for the choice question. " +
            "The topic index must belong to the answered choice. If the value is 0 or an empty string, the answer is removed. If an answer with the identical value exists already, " +
            "the existing one will be replaced.",
            CodeActionAttribute.ActionTypes.Write, "Set answer with additional text choice", "Question", 2, 3)]
        [CodeParam("Topic index of the choice question, 1 based", CodeParamAttribute.ParamTags.Number, "TopicIndex", "1")]
        [CodeParam("Value of the answer (see site manager). Ignored(can be empty), if answer type is a text box, keypad or HTML text", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetAnswerChoiceAdditionalTexts(int inQuesIdx, int inTopicIndex, params AnswerWithAdditionalText[] inValues)
        {
            // Supplies the 1-based topic index and no iteration. The two multi-topic branches of
            // the Inner method require a topic. With one or more values they call
            // inTopicIndex.Value, which throws InvalidOperationException when it is null, so the
            // overloads without a topic cannot set answers on those question types.
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, inTopicIndex, null, null, null, inValues);
        }

        /// <summary>
        /// Sets the answer with the corresponding additional texts. This function is for an iterated question.
        /// </summary>
        /// <param name="inQuesIdx">Question index, 1 based</param>
        /// <param name="inTopicIndex">Topic index, 1 based</param>
        /// <param name="inIter">Iteration value (not index) in string form. Works for all iteration types.</param>
        /// <param name="inValues"></param>
        /// <returns>true for success</returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the answer together with an additional text. This function is only for the choice question. " +
            "The topic index must belong to the answered choice. If the value is 0 or an empty string, the answer is removed. If an answer with the identical value exists already, " +
            "the existing one will be replaced. This function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Set answer with additional text choice iter", "Question", 3, 4)]
        [CodeParam("Topic index of the choice question, 1 based", CodeParamAttribute.ParamTags.Number, "TopicIndex", "1")]
        [CodeParam("Value of the answer (see site manager). Ignored(can be empty), if answer type is a text box, keypad or HTML text", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). If iterated question(s) in the survey already exist(s) with the same iteration value, the first " +
            "the chapter is aborted. In any case, at least one iteration with the given name will be added.", CodeParamAttribute.ParamTags.Number, "IterationValue", "")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetAnswerChoiceAdditionalTextsIter(int inQuesIdx, int inTopicIndex, string inIter, params AnswerWithAdditionalText[] inValues)
        {
            // Same as the topic overload above, but the iteration is addressed by its string
            // value, passed through unchanged as inIter.
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, inTopicIndex, null, inIter, null, inValues);
        }

        /// <summary>
        /// Sets the answer with the corresponding additional texts. This function is for an iterated question.
        /// </summary>
        /// <param name="inQuesIdx">Question index, 1 based</param>
        /// <param name="inTopicIndex">Topic index, 1 based</param>
        /// <param name="inIter">Iteration index (not value) starting with 1 for the first iteration</param>
        /// <param name="inValues"></param>
        /// <returns>true for success</returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the answer together with an additional text. This function is only for the choice question. " +
            "The topic index must belong to the answered choice. If the value is 0 or an empty string, the answer is removed. If an answer with the identical value exists already, " +
            "the existing one will be replaced. This function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Set answer with additional text choice iter", "Question", 4, 5)]
        [CodeParam("Topic index of the choice question, 1 based", CodeParamAttribute.ParamTags.Number, "TopicIndex", "1")]
        [CodeParam("Value of the answer (see site manager). Ignored(can be empty), if answer type is a text box, keypad or HTML text", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("Index of the iteration, 1 based, -1 for the last iteration", CodeParamAttribute.ParamTags.Number, "IterationIndex", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetAnswerChoiceAdditionalTextsIter(int inQuesIdx, int inTopicIndex, int inIter, params AnswerWithAdditionalText[] inValues)
        {
            // Same as the topic overload above, but the iteration is addressed by its int index,
            // passed through unchanged as inIterIdx.
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, inTopicIndex, inIter, null, null, inValues);
        }

        /// <summary>
        /// sets answers with additional texts.
        /// This is an ugly code locking helper, which combines the different options and consequences.
        /// Its goal is that no OtherSpecify texts are lost.
        /// </summary>
        /// <param name="inQuesIdx"></param>
        /// <param name="inTopicIndex"></param>
        /// <param name="inIterIdx"></param>
        /// <param name="inIter"></param>
        /// <param name="inValues"></param>
        /// <returns></returns>
        private bool SetAnswerWithAdditionalTextsInner(int inQuesIdx, int? inTopicIndex, int? inIterIdx, string inIter, string inAdditionalText, params AnswerWithAdditionalText[] inValues)
        {
            // Stays false unless one of the four handled question types runs a branch that sets
            // it. Any other question type falls out of the switch and returns false without
            // touching the survey.
            bool retVal = false;
            // The survey API is 0-based, so question 1 from the script is looked up as index 0.
            // The returned type alone decides which branch stores the values.
            eULQuestionType qType = mSurvey.GetQuestionType(inQuesIdx - 1);
            // Maps 0-based answer key strings to their additional texts. Only the American and
            // multi-select branches fill and submit this map in one call. The two topic branches
            // write each text directly instead.
            Dictionary<string, string> otherSpecifys = new Dictionary<string, string>();
            // Resolved once, before the switch, from the 1-based question index and whichever of
            // inIterIdx or inIter is set, so every branch writes to the same iteration.
            string iterID = GetIterID(inQuesIdx, inIterIdx, inIter);

            // A null or empty params array leaves values null. Every branch tests values for null
            // to choose between storing answers and clearing or doing nothing. When entries exist,
            // the capacity equals their count.
            List<DVar> values = inValues != null && inValues.Length > 0 ? new List<DVar>(inValues.Length) : null;

            switch (qType)
            {
                // The American branch reads only inValues[0]. Any further entries in the params
                // array are ignored.
                case eULQuestionType.eqtAmerican:
                    {
                        if (values != null)
                        {
                            // int.Parse throws FormatException for a non-numeric identifier and
                            // OverflowException for one outside the int range. The throw happens
                            // before any survey call in this branch, so nothing is written.
                            int val = int.Parse(inValues[0].AnswerIdentifier);
                            values.Add(DVar.Create(val));
                            // Stores the text under the 0-based answer key. Identifier "3" gives
                            // val 3 and key "2". XmlConvert.ToString always formats the int in
                            // invariant form, so the key does not depend on the current culture.
                            otherSpecifys[XmlConvert.ToString(val - 1)] = inValues[0].AdditionalText;
                            // Here the first entry's text is also passed as SetAnswerInner's text
                            // argument, while the multi-select branch passes null there.
                            // SetAnswerInner receives the 1-based question index and the raw
                            // iteration arguments, not the resolved iterID.
                            SetAnswerInner(inQuesIdx, inIterIdx, inIter, inValues[0].AdditionalText, values.ToArray());
                            // Runs after the answer has been set. It submits the whole key-to-text
                            // map for the resolved iteration in one call.
                            mSurvey.SetSubjectAnswerOtherSpecifyTexts(inQuesIdx - 1, iterID, otherSpecifys);
                            // Becomes true once both calls have returned without throwing. Their
                            // own results are not part of the return value.
                            retVal = true;
                        }
                        break;
                    }

                // Every entry becomes one answer value and one text key. All values are then set
                // together in a single SetAnswerInner call, followed by a single submission of the
                // map.
                case eULQuestionType.eqtMultiSelect:
                    {
                        if (values != null)
                        {
                            foreach (AnswerWithAdditionalText item in inValues)
                            {
                                // All identifiers are parsed inside this loop before any survey
                                // call. One bad identifier therefore throws before anything is
                                // written, even if earlier entries were fine.
                                int val = int.Parse(item.AnswerIdentifier);
                                values.Add(DVar.Create(val));
                                // Duplicate identifiers are not filtered out. The entries
                                // ("2","a") and ("2","b") give values [2, 2] and a single key "1"
                                // whose text is "b", because the later assignment overwrites the
                                // earlier one.
                                otherSpecifys[XmlConvert.ToString(val - 1)] = item.AdditionalText;
                            }
                            // Null is passed as the text argument, because the per-answer texts
                            // travel separately in otherSpecifys.
                            SetAnswerInner(inQuesIdx, inIterIdx, inIter, null, values.ToArray());
                            mSurvey.SetSubjectAnswerOtherSpecifyTexts(inQuesIdx - 1, iterID, otherSpecifys);
                            retVal = true;
                        }
                        break;
                    }

                // The multi-topic branch handles one answer per topic and reads only the first
                // entry. Unlike the two branches above, it returns true even when there are no
                // values, because the else path clears instead.
                case eULQuestionType.eqtMultiTopics:
                    {
                        if (values != null)
                        {
                            int val = int.Parse(inValues[0].AnswerIdentifier);
                            values.Add(DVar.Create(val));
                            // inTopicIndex.Value throws InvalidOperationException when no topic
                            // was supplied. SetAnswerChoiceInner receives the topic still 1-based,
                            // while the text call below receives inTopicIndex - 1.
                            SetAnswerChoiceInner(inQuesIdx, inTopicIndex.Value, inIterIdx, inIter, null, values.ToArray());
                            // inTopicIndex - 1 is lifted nullable arithmetic, so topic 2 becomes
                            // 1. The answer key is 0-based, as in the branches above. The final
                            // true is the same flag that the Override variants of
                            // SetSelectedAnswerAdditionalText pass as inAllowSet.
                            mSurvey.ReplaceSubjectAnswerOtherSpecifyText(inQuesIdx - 1, inTopicIndex - 1, iterID, XmlConvert.ToString(val - 1), inValues[0].AdditionalText, true);
                        }
                        else
                        {   // Clear
                            // Clearing passes a null answer key together with inAdditionalText.
                            // Here a missing topic index does not throw, because inTopicIndex - 1
                            // on a null nullable simply yields null.
                            mSurvey.ReplaceSubjectAnswerOtherSpecifyText(inQuesIdx - 1, inTopicIndex - 1, iterID, null, inAdditionalText, true);
                        }
                        // Set after either branch, so a multi-topic question reports true for both
                        // storing and clearing.
                        retVal = true;
                        break;
                    }

                // The multi-select topic branch writes each text inside the loop, before the
                // answer values are set. This order is the reverse of the multi-topic branch
                // above.
                case eULQuestionType.eqtMultiTopicsSelect:
                    {
                        if (values != null)
                        {
                            foreach (AnswerWithAdditionalText item in inValues)
                            {
                                // Because texts are written as the loop goes, a non-numeric
                                // identifier in the third entry throws only after the first two
                                // texts have been stored. In that case SetAnswerChoiceInner is
                                // never reached.
                                int val = int.Parse(item.AnswerIdentifier);
                                values.Add(DVar.Create(val));
                                // Each entry is stored under its own 0-based key for the resolved
                                // topic and iteration. A duplicate identifier makes the later call
                                // replace the earlier text, while the value list still holds the
                                // number twice.
                                mSurvey.ReplaceSubjectAnswerOtherSpecifyText(inQuesIdx - 1, inTopicIndex - 1, iterID, XmlConvert.ToString(val - 1), item.AdditionalText, true);
                            }
                            // All parsed values go in one call, with the topic still 1-based and a
                            // null text argument.
                            SetAnswerChoiceInner(inQuesIdx, inTopicIndex.Value, inIterIdx, inIter, null, values.ToArray());
                        }
                        else
                        {   // Clear
                            // The clear path for this type is identical to the multi-topic clear:
                            // a null answer key with inAdditionalText and a nullable 0-based
                            // topic.
                            mSurvey.ReplaceSubjectAnswerOtherSpecifyText(inQuesIdx - 1, inTopicIndex - 1, iterID, null, inAdditionalText, true);
                        }
                        retVal = true;
                        break;
                    }
            }
            // True only for a branch that completed. False for an American or multi-select
            // question without values and for any other question type.
            return retVal;
        }

        /// <summary>
        /// Builds the pair that the params overloads above expect. The identifier is stored as the
        /// given string and is parsed only later by the Inner method, so a bad value fails there,
        /// not here.
        /// </summary>
        public AnswerWithAdditionalText CreateAnswerWithAdditional(string inAnswerIdentifier, string inAdditional)
        {
            return new AnswerWithAdditionalText() { AnswerIdentifier = inAnswerIdentifier, AdditionalText = inAdditional };
        }

        /// <summary>
        /// Addresses the answer directly by its identifier, with no topic and no iteration. It
        /// passes false as inAllowSet, which together with the forwarded identifier is all that
        /// separates it from the Override variant.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "Additonal Texts can only get overwritte if the corresponding answer is set.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text", "Question", 3, 3)]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetSelectedAnswerAdditionalText(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText)
        {
            // Null topic, false for inAllowSet, and null for both iteration forms: the
            // non-iterated, non-override combination.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, null, inAnswerIdentifier, inAdditionalText, false, null, null);
        }


        /// <summary>
        /// The int iteration overload of the non-override text setter. The number goes to GetIterID
        /// as an iteration index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "Additonal Texts can only get overwritte if the corresponding answer is set.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text of iter", "Question", 4, 4)]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as number! The meaning of the value depends on the type of the iteration " +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). If iterated question(s) in the survey already exist(s) with the same iteration value, " +
            "the first " +
            "the chapter is aborted. In any case, at least one iteration with the given name will be added", CodeParamAttribute.ParamTags.Number, "IterationValue", "1")]
        public bool SetSelectedAnswerAdditionalTextIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, int inIter)
        {
            // The int goes in the inIterIdx slot, the sixth argument, and the string slot stays
            // null.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, null, inAnswerIdentifier, inAdditionalText, false, inIter, null);
        }


        /// <summary>
        /// The string iteration overload. It shares its name and first three parameters with the
        /// int overload, so the argument's static type chooses between them.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "Additonal Texts can only get overwritte if the corresponding answer is set.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text of iter", "Question", 4, 4)]

        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as string! The meaning of the value depends on the type of the iteration" +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). ", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        public bool SetSelectedAnswerAdditionalTextIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, string inIter)
        {
            // The string goes in the inIter slot, the last argument, and the index slot stays
            // null.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, null, inAnswerIdentifier, inAdditionalText, false, null, inIter);
        }

        /// <summary>
        /// The Override variant differs from SetSelectedAnswerAdditionalText only by passing true
        /// as inAllowSet. Whatever the survey does with that flag happens inside
        /// ReplaceSubjectAnswerOtherSpecifyText.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text override", "Question", 3, 3)]
        [CodeParam("Value of the selected answer (see site manager). The corresponding answer will be used, even if current not selected.", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetSelectedAnswerAdditionalTextOverride(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText)
        {
            // True for inAllowSet, no topic, no iteration.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, null, inAnswerIdentifier, inAdditionalText, true, null, null);
        }

        /// <summary>
        /// The Override variant with an int iteration index, mirroring
        /// SetSelectedAnswerAdditionalTextIter(int) except for the flag.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text override", "Question", 3, 3)]
        [CodeParam("Value of the selected answer (see site manager). The corresponding answer will be used, even if current not selected.", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as number! The meaning of the value depends on the type of the iteration " +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). If iterated question(s) in the survey already exist(s) with the same iteration value, " +
            "the first " +
            "the chapter is aborted. In any case, at least one iteration with the given name will be added", CodeParamAttribute.ParamTags.Number, "IterationValue", "1")]
        public bool SetSelectedAnswerAdditionalTextOverrideIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, int inIter)
        {
            // Same argument layout as the non-override int overload, with inAllowSet flipped to
            // true.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, null, inAnswerIdentifier, inAdditionalText, true, inIter, null);
        }

        /// <summary>
        /// The Override variant with a string iteration value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text override", "Question", 3, 3)]
        [CodeParam("Value of the selected answer (see site manager). The corresponding answer will be used, even if current not selected.", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as string! The meaning of the value depends on the type of the iteration " +
            "(for example, for a numeric iteration, this should be a string." +
            "For a selection iteration, this should be the item number). ", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        public bool SetSelectedAnswerAdditionalTextOverrideIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, string inIter)
        {
            // True for inAllowSet, with the value in the last slot.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, null, inAnswerIdentifier, inAdditionalText, true, null, inIter);
        }

        /// <summary>
        /// The topic-qualified setter. The 1-based topic index is decremented in the Inner method
        /// only because it has a value, so these overloads reach the survey with a 0-based topic.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "Additonal Texts can only get overwritte if the corresponding answer is set.<br>" +
            "This function is for choice question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text", "Question", 4, 4)]
        [CodeParam("Topic Index the selected answer belongs to", CodeParamAttribute.ParamTags.NumberOrText, "Index", "1")]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetSelectedAnswerChoiceAdditionalText(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText)
        {
            // Topic present, non-override, no iteration.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, inTopicIdx, inAnswerIdentifier, inAdditionalText, false, null, null);
        }

        /// <summary>
        /// The topic-qualified setter with an int iteration index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text of iter", "Question", 5, 5)]

        [CodeParam("Topic Index the selected answer belongs to", CodeParamAttribute.ParamTags.Number, "Index", "1")]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as number! The meaning of the value depends on the type of the iteration " +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). If iterated question(s) in the survey already exist(s) with the same iteration value, " +
            "the first " +
            "the chapter is aborted. In any case, at least one iteration with the given name will be added", CodeParamAttribute.ParamTags.Number, "IterationValue", "1")]
        public bool SetSelectedAnswerChoiceAdditionalTextIter(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText, int inIter)
        {
            // The iteration index is passed as inIterIdx, the string slot stays null, and
            // inAllowSet is false.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, inTopicIdx, inAnswerIdentifier, inAdditionalText, false, inIter, null);
        }

        /// <summary>
        /// The topic-qualified setter with a string iteration value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for choice question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text of iter", "Question", 5, 5)]
        [CodeParam("Topic Index the selected answer belongs to", CodeParamAttribute.ParamTags.NumberOrText, "Index", "1")]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as string! The meaning of the value depends on the type of the iteration" +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). ", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        public bool SetSelectedAnswerChoiceAdditionalTextIter(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText, string inIter)
        {
            // The string is passed as inIter, and inAllowSet is false.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, inTopicIdx, inAnswerIdentifier, inAdditionalText, false, null, inIter);
        }

        /// <summary>
        /// The topic-qualified Override variant, with no iteration.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text override", "Question", 4, 4)]
        [CodeParam("Topic Index the selected answer belongs to", CodeParamAttribute.ParamTags.Number, "Index", "1")]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        public bool SetSelectedAnswerChoiceAdditionalTextOverride(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText)
        {
            // Topic present and inAllowSet true, matching the flag that the multi-topic branches
            // of SetAnswerWithAdditionalTextsInner pass.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, inTopicIdx, inAnswerIdentifier, inAdditionalText, true, null, null);
        }

        /// <summary>
        /// The topic-qualified Override variant with an int iteration index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text override", "Question", 5, 5)]
        [CodeParam("Topic Index the selected answer belongs to", CodeParamAttribute.ParamTags.Number, "Index", "1")]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as number! The meaning of the value depends on the type of the iteration " +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). If iterated question(s) in the survey already exist(s) with the same iteration value, " +
            "the first " +
            "the chapter is aborted. In any case, at least one iteration with the given name will be added", CodeParamAttribute.ParamTags.Number, "IterationValue", "1")]
        public bool SetSelectedAnswerChoiceAdditionalTextOverrideIter(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText, int inIter)
        {
            // Every optional slot is filled except the string iteration value.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, inTopicIdx, inAnswerIdentifier, inAdditionalText, true, inIter, null);
        }

        /// <summary>
        /// The topic-qualified Override variant with a string iteration value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        [CodeAction(
            "This function sets the AdditionalText of a given answerIdentifier in a question.<br>" +
            "If the question is not answers as expected nothing is did.<br>" +
            "This function is for a not iterated question.<br>" +
            "Usable for American, MultiSelect, ChoiceBox(Single), ChoiceBoxMulti, MultiTopic, MultiTopicSelect Question-Types.",
            CodeActionAttribute.ActionTypes.Write, "Set selected answer additional text override", "Question", 5, 5)]
        [CodeParam("Topic Index the selected answer belongs to", CodeParamAttribute.ParamTags.Number, "Index", "1")]
        [CodeParam("Value of the selected answer (see site manager).", CodeParamAttribute.ParamTags.NumberOrText, "AnswerValue", "1")]
        [CodeParam("AdditionalText, the text which is stored additionally to the answer", CodeParamAttribute.ParamTags.NumberOrText, "AdditionalText", "")]
        [CodeParam(
            "Value/number of the iteration, always as string! The meaning of the value depends on the type of the iteration " +
            "(for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number). ", CodeParamAttribute.ParamTags.Number, "IterationValue", "1")]
        public bool SetSelectedAnswerChoiceAdditionalTextOverrideIter(int inQuesIdx, int inTopicIdx, string inAnswerIdentifier, string inAdditionalText, string inIter)
        {
            // inAllowSet true, and the iteration value goes in the last slot.
            return SetSelectedAnswerAdditionalTextInner(inQuesIdx, inTopicIdx, inAnswerIdentifier, inAdditionalText, true, null, inIter);
        }

        /// <summary>
        /// Shared by all twelve SetSelectedAnswer overloads. It normalizes indices and the answer
        /// key to the survey's 0-based form, and then makes one text-replacement call.
        /// </summary>
        private bool SetSelectedAnswerAdditionalTextInner(int inQuesIdx, int? inTopicIdx, string inAnswerIdentifier, string inAdditionalText, bool inAllowSet, int? inIterIdx, string inIter)
        {
            // Must run before the decrement below, because GetIterID is given the 1-based question
            // index just as in every other Inner method of this class. Moving it after the
            // decrement would hand it a different question.
            string iterID = GetIterID(inQuesIdx, inIterIdx, inIter);
            inQuesIdx--;
            // A nullable topic is shifted only when one was supplied, so topic 1 becomes 0 and a
            // missing topic stays null for the survey call.
            if (inTopicIdx.HasValue)
                inTopicIdx--;

            // Uses the already 0-based question index. List-source questions keep their identifier
            // as given, and null or empty identifiers are never parsed, so they pass through
            // unchanged.
            if (mSurvey.GetQuestionType(inQuesIdx) != eULQuestionType.eqtListSource && !String.IsNullOrEmpty(inAnswerIdentifier))
            {
                // Shifts a 1-based numeric identifier to the 0-based key form used by the answer
                // setters above: "4" becomes "3". A non-integer identifier on a non-list-source
                // question throws FormatException here, before the survey is touched.
                inAnswerIdentifier = XmlConvert.ToString(int.Parse(inAnswerIdentifier) - 1);
            }
            // The boolean result comes straight from the survey. This method adds no success logic
            // of its own.
            return mSurvey.ReplaceSubjectAnswerOtherSpecifyText(inQuesIdx, inTopicIdx, iterID, inAnswerIdentifier, inAdditionalText, inAllowSet);
        }


        /// <summary>
        /// disables gps updates for this iteration
        /// </summary>
        [CodeAction(
            "Disables GPS updates until the end of the iteration. This is useful for indoor interviews, where GPS data does not exist, ever.<br>" +
            "<i>Note: this also affects GPS updates which are configured to stay on after leaving the page.</i>",
            CodeActionAttribute.ActionTypes.Write, "Disable GPS updates", "Session")]
        public bool DisableAutomaticGPSUpdates
        {
            // Reads the flag stored in mSurvey. This class keeps no copy, so the getter reflects
            // changes made elsewhere.
            get { return mSurvey.DisableAutomaticGPSUpdates; }
            // Writes straight through to mSurvey. Stopping updates and ending the stop at the
            // iteration's end are handled there.
            set { mSurvey.DisableAutomaticGPSUpdates = value; }
        }

        /// <summary>
        /// flags the current interview
        /// </summary>
        [CodeAction("Flags the interview for high up in the report list. This feature is used to mark interviews for high up in the report list, for example for review.", CodeActionAttribute.ActionTypes.Write, "Flag interview", "Session")]
        [CodeParam("Text, which shall be displayed in the report list a flag symbol", CodeParamAttribute.ParamTags.Text, "Comment", "")]
        public void FlagInterview(string inComment)
        {
            // The comment text is forwarded unchanged. Any formatting or length handling happens
            // inside mSurvey.FlagInterview.
            mSurvey.FlagInterview(inComment);
        }

        /// <summary>
        /// Forwards to mSurvey with no arguments and no return value. Calling it without a flag set
        /// is left to mSurvey to handle.
        /// </summary>
        [CodeAction("Removes the flag from the interview.", CodeActionAttribute.ActionTypes.Write, "Clear Flag from interview", "Session")]
        public void ClearFlag()
        {
            // mSurvey.ClearFlag is the counterpart of FlagInterview above.
            mSurvey.ClearFlag();
        }

        /// <summary>
        /// Iterations are randomized when they are generated. Usually, this happens automatically. However, with pregeneration, all iterations are generated before the survey starts. With pregeneration,
        /// the randomization has been done already as well. For this mode, there is this method which can be used to randomize the iterations after they are done making
        /// </summary>
        /// <param name="inChapterIdx">1-based index</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Chapter)]
        [CodeAction("Randomizes the generated iterations in the given chapter.", CodeActionAttribute.ActionTypes.Write, "Rerandomize the iterations", "Chapter", 1, 1)]
        [CodeParam("Index of the chapter, 1 based",CodeParamAttribute.ParamTags.Number, "chapter index", "1")]
        public bool ReRandomizeIterations(int inChapterIdx)
        {
            // Scripts pass a 1-based chapter, so chapter 1 becomes 0 before forwarding.
            inChapterIdx--;
            // The boolean comes from mSurvey unchanged.
            return mSurvey.ReRandomizeIterations(inChapterIdx);
        }

        /// <summary>
        /// Hands out the IIntentInfo object that StartIntent takes as its second argument and that
        /// OnIntentDone later receives.
        /// </summary>
        public IIntentInfo CreateIntentInfo()
        {
            // Creation is delegated entirely. Nothing here tracks or reuses the returned object.
            return mSurvey.CreateIntentInfo();
        }

        /// <summary>
        /// Both arguments go to mSurvey unchanged. The ticket string is the value that OnIntentDone
        /// receives as inTicket.
        /// </summary>
        [CodeAction("Starts the external application for which the intent-info has been created. " +
            "It is possible to send more than one intent-ticket out at the very same time, in which case different tickets shall be used", CodeActionAttribute.ActionTypes.Read, "Start Intent", "Session", 2, 2)]
        [CodeParam("Special string, which shall be used to identify the returned calendar entry object. This can be also used with 2 or more simultaneously sent calendar entries",
            CodeParamAttribute.ParamTags.NumberOrText, "Ticket Value", "")]
        [CodeParam("Intent info, which was created right before", CodeParamAttribute.ParamTags.Text, "Intent information", "")]
        public bool StartIntent(string inTicket, IIntentInfo inInfo)
        {
            // The result is mSurvey's answer about whether the start succeeded.
            return mSurvey.StartIntent(inTicket, inInfo);
        }

        /// <summary>
        /// This handler is called when the activity which has been started through the StartIntent is finished,
        /// either manually or automatically. The result code indicates whether status of the app with ResultOK (-1) or ResultCanceled (0).
        /// </summary>
        /// <param name="inTicket">Identifier, which has been submitted with the StartIntent call</param>
        /// <param name="inCode">Result Code, which is either -1 (RESULT_OK), 0 (RESULT_CANCELED) or 1 (RESULT_TIMEOUT)</param>
        /// <param name="inInfo"></param>
        [CodeEvent("Event onIntentDone is raised, when the intent which has been started with the method 'Start Intent' is finished.", CodeEventAttribute.EventTypes.NoLog, "onIntentDone", "Session", 3, 3)]
        [CodeParam("Special string, which shall be used to identify the returned calendar entry object. This can be also used with 2 or more simultaneously sent calendar entries",
           CodeParamAttribute.ParamTags.NumberOrText, "Ticket Value", "")]
        [CodeParam("Result Code, which is either -1 (RESULT_OK), 0 (RESULT_CANCELED) or 1 (RESULT_TIMEOUT)", CodeParamAttribute.ParamTags.Text, "Result Code", "")]
        [CodeParam("Intent info, which was created right before. It contains the information as to what intent (application) has been finished", CodeParamAttribute.ParamTags.Text, "Intent information", "")]
        #region "Callbacks from the survey"
        public virtual void OnIntentDone(string inTicket, int inCode, IIntentInfo inInfo)
        {
        }

        /// <summary>
        /// By default this returns false. A derived class overrides it to return true when the
        /// upload button should be offered after an interview has been aborted.
        /// </summary>
        [CodeEvent("Event onOnAllowUploadOfStoppedInterview is raised, when the iplan finished prematurely, for example because the user pressed the Abort button. " +
            "This happens automatically only when the property spec 'ShowUploadForStoppedInterview' of the plan is set to true. " +
            "This can be done in realtime, of course. The return value of this function is used to show or hide the upload button on the technical screen", CodeEventAttribute.EventTypes.NoLog, "onOnAllowUploadOfStoppedInterview", "Plan", 0, 0)]
        [CodeReturnParam("Return tag", CodeReturnParamAttribute.ReturnTags.Boolean, "Return value", "false")]
        public virtual bool OnAllowUploadOfStoppedInterview()
        {
            // The default return keeps the upload button hidden unless a subclass overrides this
            // method.
            return false;
        }

        /// <summary>
        /// A virtual hook with a fixed default. A subclass returns a different
        /// eUploadOfStoppedInterviewStatus to change the outcome.
        /// </summary>
        [CodeEvent("Event onOnUploadOfStoppedInterview is raised, when the iplan finished prematurely, for example because the user pressed the Abort button, and has archived in the evaluation language, ready to upload a copy of the interview. " +
            "This can be done in realtime, of course. The return value of this function is used to show or hide the upload button on the technical screen", CodeEventAttribute.EventTypes.NoLog, "onOnUploadOfStoppedInterview", "Plan", 0, 0)]
        [CodeReturnParam("Return tag", CodeReturnParamAttribute.ReturnTags.Text, "Return value", "Standard upload")]
        public virtual eUploadOfStoppedInterviewStatus OnUploadOfStoppedInterview()
        {
            // Without an override, the reported status is Stopped.
            return eUploadOfStoppedInterviewStatus.Stopped;
        }

        #endregion


        /// <summary>
        /// Returns a list of readonly variables of the current survey
        /// </summary>
        /// <returns></returns>
        [CodeAction("Returns the built-in properties of a survey.", CodeActionAttribute.ActionTypes.Write, "Get property of survey", "Session", 1, 1)]
        [CodeReturnParam("Property value", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        [CodeProperty("NetDuration", CodeParamAttribute.ParamTags.NumberOrText, "Number", "")]
        [CodeProperty("TicketIds", CodeParamAttribute.ParamTags.Text, "Text", "")]
        public IVariables GetPropertySurvey()
        {
            // Returns mSurvey's variable set as it is. Which properties it contains is determined
            // there, not here.
            return mSurvey.GetPropertySurvey();
        }

        /// <summary>
        /// Returns a list of readonly variables of the current question
        /// </summary>
        /// <param name="inQuesIdx">Index of the question</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "This method returns the <a href=\"?menuitem=code_actions&page=constants&bestshow=constantStructure_questionDef\">built-in properties of a question</a>. These properies are returned as return tags. " +
                "This function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get property of question", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("Return tag", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        [CodeProperty("VisitCount", CodeParamAttribute.ParamTags.NumberOrText, "Number", "")]
        [CodeProperty("Timestamp", CodeParamAttribute.ParamTags.Date_Time, "Date", "")]
        public IVariables GetPropertyQuestion(int inQuesIdx)
        {
            // Non-iterated: both iteration slots are null.
            return GetPropertyQuestionInner(inQuesIdx, null, null);
        }

        /// <summary>
        /// Iteration addressed by an int index, which goes to GetIterID unchanged.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "This method returns the <a href=\"?menuitem=code_actions&page=constants&bestshow=constantStructure_questionDef\">built-in properties of a question</a>. These properies are returned as return tags. " +
                "This function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get property of question of iter", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based index of iteration. This can be also -1 for the last iteration", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]

        [CodeReturnParam("Return tag", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        [CodeProperty("VisitCount", CodeParamAttribute.ParamTags.NumberOrText, "Number", "")]
        [CodeProperty("Timestamp", CodeParamAttribute.ParamTags.Date_Time, "Date", "")]
        public IVariables GetPropertyQuestionIter(int inQuesIdx, int inIterationIndex)
        {
            // The index goes in the second slot, the value slot stays null.
            return GetPropertyQuestionInner(inQuesIdx, inIterationIndex, null);
        }

        /// <summary>
        /// Iteration addressed by a string value. The overload is chosen by the static type of the
        /// second argument.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "This method returns the <a href=\"?menuitem=code_actions&page=constants&bestshow=constantStructure_questionDef\">built-in properties of a question</a>. These properies are returned as return tags. " +
                "This function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get property of question of iter", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        [CodeReturnParam("Return tag", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        [CodeProperty("VisitCount", CodeParamAttribute.ParamTags.NumberOrText, "Number", "")]
        [CodeProperty("Timestamp", CodeParamAttribute.ParamTags.Date_Time, "Date", "")]
        public IVariables GetPropertyQuestionIter(int inQuesIdx, string inIterationValue)
        {
            // The value goes in the last slot, the index slot stays null.
            return GetPropertyQuestionInner(inQuesIdx, null, inIterationValue);
        }

        /// <summary>
        /// Follows the class-wide order: resolve the iteration id with the 1-based question index,
        /// then decrement for the survey call.
        /// </summary>
        private IVariables GetPropertyQuestionInner(int inQuesIdx, int? inIterIdx, string inIter)
        {
            string iterID = GetIterID(inQuesIdx, inIterIdx, inIter);
            // Question 1 becomes index 0.
            inQuesIdx--;
            // The iteration id resolved above selects which iteration's properties are returned.
            return mSurvey.GetPropertyQuestion(inQuesIdx, iterID);
        }

        /// <summary>
        /// Returns a list of readonly variables of the current answer
        /// </summary>
        /// <param name="inQuesIdx"></param>
        /// <param name="inAnswerIdx"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        public IVariables GetPropertyAnswer(int inQuesIdx, int inAnswerIdx)
        {
            // Answer properties have no CodeAction metadata here, only the QRef marker. Both
            // indices are 1-based on entry and are shifted in the Inner method.
            return GetPropertyAnswerInner(inQuesIdx, inAnswerIdx, null, null);
        }

        /// <summary>
        /// The int iteration index goes to GetIterID as the third argument.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public IVariables GetPropertyAnswerIter(int inQuesIdx, int inAnswerIdx, int inIterationIndex)
        {
            // The answer index is passed through still 1-based. The Inner method shifts it.
            return GetPropertyAnswerInner(inQuesIdx, inAnswerIdx, inIterationIndex, null);
        }

        /// <summary>
        /// The string iteration value fills the last slot.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public IVariables GetPropertyAnswerIter(int inQuesIdx, int inAnswerIdx, string inIterationValue)
        {
            // Index slot null, value slot set.
            return GetPropertyAnswerInner(inQuesIdx, inAnswerIdx, null, inIterationValue);
        }

        /// <summary>
        /// GetIterID gets the 1-based question index. Only after that are both question and answer
        /// shifted: the call (2, 3) reaches the survey as question 1, answer 2.
        /// </summary>
        private IVariables GetPropertyAnswerInner(int inQuesIdx, int inAnswerIdx, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIdx, inIterationIndex, inIterationValue);
            inQuesIdx--;
            // Only the answer index is shifted here. It plays no part in resolving the iteration
            // id.
            inAnswerIdx--;
            // The variables come from mSurvey for the 0-based question, 0-based answer and
            // resolved iteration.
            return mSurvey.GetPropertyAnswer(inQuesIdx, inAnswerIdx, iterID);
        }

        /// <summary>
        /// Returns a list of readonly variables of the current topic
        /// </summary>
        /// <param name="inQuesIdx"></param>
        /// <param name="inTopicIndex"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        public IVariables GetPropertyTopic(int inQuesIdx, int inTopicIndex)
        {
            // Topic properties use the same pattern as answer properties, with a 1-based topic
            // index in place of the answer index.
            return GetPropertyTopicInner(inQuesIdx, inTopicIndex, null, null);
        }

        /// <summary>
        /// The int iteration index is forwarded in the third slot.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public IVariables GetPropertyTopicIter(int inQuesIdx, int inTopicIndex, int inIterationIndex)
        {
            // The topic index stays 1-based until the Inner method.
            return GetPropertyTopicInner(inQuesIdx, inTopicIndex, inIterationIndex, null);
        }

        /// <summary>
        /// The string iteration value is forwarded in the last slot.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public IVariables GetPropertyTopicIter(int inQuesIdx, int inTopicIndex, string inIterationValue)
        {
            // Index slot null, value slot set.
            return GetPropertyTopicInner(inQuesIdx, inTopicIndex, null, inIterationValue);
        }

        /// <summary>
        /// The iteration id is resolved before any decrement, and then question and topic are
        /// shifted together: (3, 1) becomes question 2, topic 0.
        /// </summary>
        private IVariables GetPropertyTopicInner(int inQuesIdx, int inTopicIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIdx, inIterationIndex, inIterationValue);
            inQuesIdx--;
            // A topic index of 0 from a script becomes -1. No range check happens here, so
            // out-of-range handling is left to mSurvey.
            inTopicIndex--;
            // The result is mSurvey's variable set for the resolved iteration.
            return mSurvey.GetPropertyTopic(inQuesIdx, inTopicIndex, iterID);
        }

        /// <summary>
        /// This parameterless overload counts across the whole interview, so it takes no index and
        /// does no conversion. The overload with a question index, further down, counts per
        /// question.
        /// </summary>
        [CodeAction("Returns the number of string attached to the interview", CodeActionAttribute.ActionTypes.Write, "Get Attached Files of the whole interview", "Session")]
        [CodeReturnParam("Number of attached files", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetAttachedFilesCount()
        {
            // Forwarded unchanged, with no question or iteration context.
            return mSurvey.GetAttachedFilesCount();
        }

        /// <summary>
        /// Returns the pathes of all attachments of the current interview in an array.
        /// </summary>
        /// <param name="inQuesIndex">1-based question index</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachments by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFiles</a>. " +
            "The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get Attached Files", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("List of the attachments, represented in a data structure", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        public string[] GetAttachedFiles(int inQuesIndex)
        {
            // Non-iterated attachment paths: both iteration slots are null.
            return GetAttachedFilesInner(inQuesIndex, null, null);
        }

        /// <summary>
        /// Iteration addressed by int index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachments by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFiles</a>. " +
            "The function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get Attached Files of iter", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based, index of the iteration. This can be also -1 for the last iteration (this is a number, not a string)", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]
        [CodeReturnParam("List of the attachments, represented in a data structure", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        public string[] GetAttachedFilesIter(int inQuesIndex, int inIterationIndex)
        {
            // The index is forwarded to the Inner method unchanged.
            return GetAttachedFilesInner(inQuesIndex, inIterationIndex, null);
        }

        /// <summary>
        /// Iteration addressed by string value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachments by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFiles</a>. " +
            "The function is for an iterated question. The attachments and iterations belong to the passed iteration value",
            CodeActionAttribute.ActionTypes.Write, "Get Attached Files of iterValue", "Question", 1, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        [CodeReturnParam("List of the attachments, represented in a data structure", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        public string[] GetAttachedFilesIter(int inQuesIndex, string inIterationValue)
        {
            // The value is forwarded in the last slot.
            return GetAttachedFilesInner(inQuesIndex, null, inIterationValue);
        }

        /// <summary>
        /// Resolves the iteration id with the 1-based question index, then asks mSurvey with the
        /// 0-based one.
        /// </summary>
        private string[] GetAttachedFilesInner(int inQuesIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIndex, inIterationIndex, inIterationValue);
            // Question 1 becomes 0.
            inQuesIndex--;
            // The array comes from mSurvey. This method adds no filtering.
            return mSurvey.GetAttachedFiles(inQuesIndex, iterID);
        }

        /// <summary>
        /// Returns the names of all attachments of the current interview in an array.
        /// </summary>
        /// <param name="inQuesIndex">1-based question index</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachment names by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFilesNames</a>. " +
            "The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get Attachments", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("List of the attachments, represented in a data structure", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        public string[] GetAttachedFilesNames(int inQuesIndex)
        {
            // Returns attachment names rather than paths, through the same overload pattern as
            // GetAttachedFiles.
            return GetAttachedFilesNamesInner(inQuesIndex, null, null);
        }

        /// <summary>
        /// Iteration addressed by int index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachment names by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFilesNames</a>. " +
            "The function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get Attachments of iter", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based, iteration index. This can be also -1 for the last iteration", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]
        [CodeReturnParam("List of the attachments, represented in a data structure", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        public string[] GetAttachedFilesNamesIter(int inQuesIndex, int inIterationIndex)
        {
            // The index goes in the inIterationIndex slot.
            return GetAttachedFilesNamesInner(inQuesIndex, inIterationIndex, null);
        }

        /// <summary>
        /// Iteration addressed by string value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachment names by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFilesNames</a>. " +
            "The function is for an iterated question. The attachments and iterations belong to the passed iteration value",
            CodeActionAttribute.ActionTypes.Write, "Get Attachments of iterValue", "Question", 1, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        [CodeReturnParam("List of the attachments, represented in a data structure", CodeReturnParamAttribute.ReturnTags.Variables, "Return value", "")]
        public string[] GetAttachedFilesNamesIter(int inQuesIndex, string inIterationValue)
        {
            // The value goes in the inIterationValue slot.
            return GetAttachedFilesNamesInner(inQuesIndex, null, inIterationValue);
        }

        /// <summary>
        /// Same order as every Inner method here: GetIterID first with the 1-based question index.
        /// </summary>
        private string[] GetAttachedFilesNamesInner(int inQuesIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIndex, inIterationIndex, inIterationValue);
            // Shifts to the survey's 0-based question index.
            inQuesIndex--;
            // Names come straight from mSurvey for the resolved iteration.
            return mSurvey.GetAttachedFilesNames(inQuesIndex, iterID);
        }

        /// <summary>
        /// Returns the number of attachments of the given question.
        /// </summary>
        /// <param name="inQuesIndex">1-based question index</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachment count by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFilesCount</a>. " +
            "  The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get Attachments count", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("Number of attachments", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetAttachedFilesCount(int inQuesIndex)
        {
            // The per-question count overload: an int question index and no iteration.
            return GetAttachedFilesCountInner(inQuesIndex, null, null);
        }

        /// <summary>
        /// Iteration addressed by int index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachment count by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFilesCount</a>. " +
            "The function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Get Attachments count of iter", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based, iteration index. This can be also -1 for the last iteration", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]
        [CodeReturnParam("Number of attachments", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetAttachedFilesCountIter(int inQuesIndex, int inIterationIndex)
        {
            // The index is forwarded in the second slot.
            return GetAttachedFilesCountInner(inQuesIndex, inIterationIndex, null);
        }

        /// <summary>
        /// Iteration addressed by string value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns a list of the attachment count by calling the method <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=strattachmentFile\">getAttachedFilesCount</a>. " +
            "The function is for an iterated question. The attachments and iterations belong to the passed iteration value",
            CodeActionAttribute.ActionTypes.Write, "Get Attachments count of iterValue", "Question", 1, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "IterationValue", "")]
        [CodeReturnParam("Number of attachments", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetAttachedFilesCountIter(int inQuesIndex, string inIterationValue)
        {
            // The value is forwarded in the third slot.
            return GetAttachedFilesCountInner(inQuesIndex, null, inIterationValue);
        }

        /// <summary>
        /// Resolves the iteration id before shifting, matching the other attachment Inner methods.
        /// </summary>
        private int GetAttachedFilesCountInner(int inQuesIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIndex, inIterationIndex, inIterationValue);
            // Question 1 becomes 0.
            inQuesIndex--;
            // The count is whatever mSurvey reports for that question and iteration.
            return mSurvey.GetAttachedFilesCount(inQuesIndex, iterID);
        }

        /// <summary>
        /// Tries to convert a date string to a datetime variable object
        /// </summary>
        /// <param name="inDateFormat">In .NET style, e.g. yyyy-MM-dd</param>
        /// <param name="inDate"></param>
        /// <returns></returns>
        [CodeFunction("This function tries to convert a date string to a variable of type date." +
                     "Dates are fundamentally internal numbers in a Survey To Go interview, " +
                     "this type of variable allows to access these numbers as text. " +
                     "The dateformat is a string like \"yyyy-MM-dd\", other components may be used.", ".NET",
            CodeFunctionAttribute.FunctionTags.DateTime, "Parse a date string", 2, 2)]
        [CodeParam("Date format, in .NET style, e.g. yyyy-MM-dd, can be also 'yyyy-MM-ddTHH:mm:ss'", CodeParamAttribute.ParamTags.Text, "Date format", "")]
        [CodeParam("Text from which the date shall be extracted, corresponding to the parameters above.", CodeParamAttribute.ParamTags.Text, "Date string", "")]
        [CodeReturnParam("Returns the date object on success", CodeParamAttribute.ParamTags.Date_Time, "Date", "null")]
        public DVar ParseDate(string inDateFormat, string inDate)
        {
            // Passes null instead of a bool, which makes DoParseDate take the culture from the
            // global DVar.sULInvariantLocaleNewMode switch rather than from the caller.
            return DoParseDate(inDateFormat, inDate, null);
        }

        /// <summary>
        /// The three-argument form lets the script fix the culture: true for invariant, false for
        /// the current culture.
        /// </summary>
        [CodeFunction("This function tries to convert a date string to a variable of type date. " +
                     "Dates are fundamentally internal numbers in a Survey To Go interview, " +
                     "this type of variable allows to access these numbers as text. " +
                     "The dateformat is a string like \"yyyy-MM-dd\", other components may be used - such as time. " +
                     "This overload allows to choose whether the string to be converted is invariant or in the users locale", ".NET",
            CodeFunctionAttribute.FunctionTags.DateTime, "Parse a date string2", 3, 3)]
        [CodeParam("Date format, in .NET style, e.g. yyyy-MM-dd, can be also 'yyyy-MM-ddTHH:mm:ss'.", CodeParamAttribute.ParamTags.Text, "Date format", "")]
        [CodeParam("Text from which the date shall be extracted, corresponding to the parameters above.", CodeParamAttribute.ParamTags.Text, "Date string", "")]
        [CodeParam("Whether the date string is in invariant format", CodeParamAttribute.ParamTags.Boolean, "invariant", "false")]
        [CodeReturnParam("Returns the date object on success", CodeParamAttribute.ParamTags.Date_Time, "Date", "null")]
        public DVar ParseDate(string inDateFormat, string inDate, bool inInvariant)
        {
            // The bool is boxed into the nullable, so DoParseDate always sees HasValue here and
            // ignores the global switch.
            return DoParseDate(inDateFormat, inDate, inInvariant);
        }

        /// <summary>
        /// Never throws to the caller. Parsing succeeds into a date DVar or falls back to the
        /// parameterless DVar.Create result.
        /// </summary>
        private DVar DoParseDate(string inDateFormat, string inDate, bool? inInvariant)
        {
            try
            {
                // Culture choice: true gives InvariantCulture, false gives CurrentCulture, and
                // null follows DVar.sULInvariantLocaleNewMode, which yields InvariantCulture or a
                // null provider that .NET treats as the current culture. ParseExact needs the
                // whole string to match the format, and with no styles given, leading or trailing
                // spaces make it fail.
                DateTime dt = DateTime.ParseExact(inDate, inDateFormat, inInvariant.HasValue ? (inInvariant.Value ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture) : (DVar.sULInvariantLocaleNewMode ? CultureInfo.InvariantCulture : null));
                // Wraps the parsed DateTime in a date-typed DVar.
                return DVar.Create(dt);
            }
            catch (Exception)
            {
                // Catches every exception, including FormatException for a mismatched string and
                // ArgumentNullException for a null string or format. In each case the
                // parameterless DVar.Create result is returned.
                return DVar.Create();
            }
        }

        /// <summary>
        /// Returns the interface for all device-access related requests
        /// </summary>
        [CodeAction(
            "Returns an object which has a function family to access device built-ins (functions which are not code language related, like GPS location retrieval)." +
            "The objects offers functions directly, its container contains further sub-objects", CodeActionAttribute.ActionTypes.Write, "Get Device Manager", "Session")]
        public IDeviceMgr DeviceMgr
        {
            get
            {
                // Calls mSurvey.GetDeviceMgr on every read. This property caches nothing.
                return mSurvey.GetDeviceMgr();
            }
        }


        /// <summary>
        /// Both the enum field and the DVar value go to mSurvey unchanged. Unlike question indices,
        /// the field is not shifted.
        /// </summary>
        [CodeAction(
            "Sets the extra field of an interview and submits the value to the sitemanager (requires at least build 9.3.4 of sitemanager). " +
            "Those fields are the, to the user, invisible exta fields of an interview." +
            "The function can be running on every survey page, this is not restricted, even though it should be done on as little scren as possible (ideally once on the first screen)",
            CodeActionAttribute.ActionTypes.Write, "Set the interview extra field", "Plan")]
        [CodeParam("which extra field to access (0 - 99)", CodeParamAttribute.ParamTags.Number, "extra fieldm", "0")]
        [CodeParam("value to set", CodeParamAttribute.ParamTags.Text, "value", "")]
        public void SetInterviewExtraField(eInterviewExtraField inField, DVar inValue)
        {
            // Storing and submitting the value are done entirely inside mSurvey.
            mSurvey.SetInterviewExtraField(inField, inValue);
        }

        /// <summary>
        /// reads the extra field of the interview and returns it
        /// </summary>
        /// <param name="inField">which extra field to read(0 - 99)</param>
        /// <returns></returns>
        [CodeAction(
            "Gets the extra field of an interview. Those fields are the, to the user, invisible exta fields of an interview." +
            "The function can be running on every survey page, this is not restricted.",
            CodeActionAttribute.ActionTypes.Write, "Get extra field of interview", "Plan", 1, 1)]
        [CodeParam("which extra field to read (0 - 99)", CodeParamAttribute.ParamTags.Number, "extra field", "0")]
        [CodeReturnParam("Return tag", CodeReturnParamAttribute.ReturnTags.Block, "The value of the extra field", "false")]
        public DVar GetInterviewExtraField(eInterviewExtraField inField)
        {
            // Returns mSurvey's value for the field. No conversion or default is applied here.
            return mSurvey.GetInterviewExtraField(inField);
        }

        /// <summary>
        /// Views the attachment with the given name in the default app.
        /// The name can be the bare name or the bare name + the . + the extension, e.g. "myyoutube". This method will throw a user logic exception if the named attachment could not be found.
        /// </summary>
        /// <param name="inAttachmentName">Name of the attachment</param>
        [CodeAction("Views an attachment in the default app. ", CodeActionAttribute.ActionTypes.Read, "Show attachment", "Session", 1, 1)]
        [CodeParam("Name of a project-wide attachment", CodeParamAttribute.ParamTags.NumberOrText, "Attachment Name", "myvideo.mpg")]
        public void ViewAttachment(string inAttachmentName)
        {
            // The name is forwarded as it is. Resolving the name, and any error when no attachment
            // matches, happens inside mSurvey.ViewAttachment.
            mSurvey.ViewAttachment(inAttachmentName);
        }


        /// <summary>
        /// number of seconds of the net time since the interview has been started.
        /// </summary>
        [CodeAction("Retrieve the Net Duration of the Interview (time that the interview has been presented on screen)", CodeActionAttribute.ActionTypes.Read, "NetDuration", "Session")]
        [CodeReturnParam("Net Duration", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int NetDuration
        {
            get
            {
                // Read-only: each access returns mSurvey's current figure, so two reads can differ
                // while the interview runs.
                return mSurvey.NetDuration;
            }
        }

        [CodeAction("Clear a Net Duration Measure", CodeActionAttribute.ActionTypes.Write, "NetDurationMeasureClear", "Question", 1, 1)]
        [CodeProperty("Key to access correct measurement", CodeParamAttribute.ParamTags.Text, "Text", "")]
        public void NetDurationMeasureClear(string inKey)
        {
            // Measures are kept per string key inside mSurvey. Clearing one key leaves the others
            // untouched.
            mSurvey.NetDurationMeasureClear(inKey);
        }

        [CodeAction("Start a Net Duration Measure", CodeActionAttribute.ActionTypes.Write, "NetDurationMeasureStart", "Question", 1, 1)]
        [CodeProperty("Key to access correct measurement", CodeParamAttribute.ParamTags.Text, "Text", "")]
        public void NetDurationMeasureStart(string inKey)
        {
            // Starts the measure for this key in mSurvey. Stop and Value below use the same key.
            mSurvey.NetDurationMeasureStart(inKey);
        }

        [CodeAction("Stop  Net Duration Measure", CodeActionAttribute.ActionTypes.Write, "NetDurationMeasureStop", "Question", 1, 1)]
        [CodeProperty("Key to access correct measurement", CodeParamAttribute.ParamTags.Text, "Text", "")]
        [CodeReturnParam("Time of stop in seconds", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int NetDurationMeasureStop(string inKey)
        {
            // Returns mSurvey's int for the key. The same key must be used as for the start call.
            return mSurvey.NetDurationMeasureStop(inKey);
        }

        [CodeAction("Query Net Duration Measure", CodeActionAttribute.ActionTypes.Read, "NetDurationMeasureValue", "Question", 1, 1)]
        [CodeProperty("Key to access correct measurement", CodeParamAttribute.ParamTags.Text, "Text", "")]
        [CodeReturnParam("Duration of measurement in seconds", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int NetDurationMeasureValue(string inKey)
        {
            // Queries the key's measure without starting or stopping it.
            return mSurvey.NetDurationMeasureValue(inKey);
        }

        /// <summary>
        /// Returns the value of the headers.Timestamp property, which is the timestamp when the user has entered the question
        /// </summary>
        /// <param name="inQuesIndex"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_Timestamp\">Timestamp</a> of a question." +
            "Function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Timestamp", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("Date/time of when the question was entered", CodeReturnParamAttribute.ReturnTags.Date_Time, "Return value", "")]
        public DVar GetQuestionTimestamp(int inQuesIndex)
        {
            // Non-iterated timestamp: both iteration slots are null.
            return GetQuestionTimestampInner(inQuesIndex, null, null);
        }

        /// <summary>
        /// Iteration addressed by int index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_Timestamp\">Timestamp</a> of a question." +
            "Function is for an iterated question.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Timestamp of iter", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based, index of iteration. This can be also -1 for the last iteration (this is a number, not a string)", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]
        [CodeReturnParam("Date/time of when the question was entered", CodeReturnParamAttribute.ReturnTags.Date_Time, "Return value", "")]
        public DVar GetQuestionTimestampIter(int inQuesIndex, int inIterationIndex)
        {
            // The index is forwarded in the second slot.
            return GetQuestionTimestampInner(inQuesIndex, inIterationIndex, null);
        }

        /// <summary>
        /// Iteration addressed by string value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_Timestamp\">Timestamp</a> of a question." +
            "Function is for an iterated question. The iteration belongs to the iteration value",
            CodeActionAttribute.ActionTypes.Read, "Get Question Timestamp of iter value", "Question", 1, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "Iteration value", "")]
        [CodeReturnParam("Date/time of when the question was entered", CodeReturnParamAttribute.ReturnTags.Date_Time, "Return value", "")]
        public DVar GetQuestionTimestampIter(int inQuesIndex, string inIterationValue)
        {
            // The value is forwarded in the third slot.
            return GetQuestionTimestampInner(inQuesIndex, null, inIterationValue);
        }

        /// <summary>
        /// GetIterID gets the 1-based question index, and only then is the index shifted for
        /// mSurvey.
        /// </summary>
        private DVar GetQuestionTimestampInner(int inQuesIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIndex, inIterationIndex, inIterationValue);
            // Question 1 becomes 0.
            inQuesIndex--;
            // Returns mSurvey's DVar for the question and iteration as it is.
            return mSurvey.GetQuestionTimestamp(inQuesIndex, iterID);
        }


        /// <summary>
        /// Returns the number of times that a question has been entered, usually by navigating to another question, by pushing the back button from another question, by refreshing a screen after a change in the data model etc.
        /// </summary>
        /// <param name="inQuesIndex"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_VisitCount\">VisitCount</a> of a question. " +
            "Function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Visit Count", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("Count of entrances to the question", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetQuestionVisitCount(int inQuesIndex)
        {
            // Non-iterated visit count: both iteration slots are null.
            return GetQuestionVisitCountInner(inQuesIndex, null, null);
        }

        /// <summary>
        /// Iteration addressed by int index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_VisitCount\">VisitCount</a> of a question." +
            "Function is for an iterated question. The iteration belongs to a index.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Visit Count of iter index", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based, index of iteration. This can be also -1 for the last iteration (this is a number, not a string)", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]
        [CodeReturnParam("Count of entrances to the question", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetQuestionVisitCountIter(int inQuesIndex, int inIterationIndex)
        {
            // The index is forwarded in the second slot.
            return GetQuestionVisitCountInner(inQuesIndex, inIterationIndex, null);
        }

        /// <summary>
        /// Iteration addressed by string value.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_VisitCount\">VisitCount</a> of a question." +
            "Function is for an iterated question. The iteration belongs to an iteration value",
            CodeActionAttribute.ActionTypes.Read, "Get Question Visit Count of iter value", "Question", 1, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "Iteration value", "")]
        [CodeReturnParam("Count of entrances to the question", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetQuestionVisitCountIter(int inQuesIndex, string inIterationValue)
        {
            // The value is forwarded in the third slot.
            return GetQuestionVisitCountInner(inQuesIndex, null, inIterationValue);
        }

        /// <summary>
        /// Same resolve-then-shift order as the timestamp and duration helpers.
        /// </summary>
        private int GetQuestionVisitCountInner(int inQuesIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIndex, inIterationIndex, inIterationValue);
            // Question 1 becomes 0.
            inQuesIndex--;
            // The count is whatever mSurvey tracks for that question and iteration.
            return mSurvey.GetQuestionVisitCount(inQuesIndex, iterID);
        }


        /// <summary>
        /// returns the time which the user has spent on that question - could even exceed the time between the question and the time of the last presentation in the case of (say) a "back" button.
        /// </summary>
        /// <param name="inQuesIndex"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_Duration\">Duration</a> of a question. This is the time which " +
                "the question has been in display.Function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Duration", "Question", 1, 1)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeReturnParam("Duration in seconds", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetQuestionDuration(int inQuesIndex)
        {
            // Non-iterated duration: both iteration slots are null.
            return GetQuestionDurationInner(inQuesIndex, null, null);
        }

        /// <summary>
        /// returns the time which the user has spent on that question - could even exceed the time between the question and the time of the last presentation in the case of (say) a "back" button.
        /// </summary>
        /// <param name="inQuesIndex"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_Duration\">Duration</a> of a question. This is the time which " +
                "the question has been in display. Function is for an iterated question. The iteration belongs to an index.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Duration of iter index", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("iteration number, 1 based, index of iteration. This can be also -1 for the last iteration (this is a number, not a string)", CodeParamAttribute.ParamTags.Number, "iteration idx", "1")]
        [CodeReturnParam("Duration in seconds", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetQuestionDurationIter(int inQuesIndex, int inIterationIndex)
        {
            // The int iteration index is forwarded in the second slot.
            return GetQuestionDurationInner(inQuesIndex, inIterationIndex, null);
        }

        /// <summary>
        /// returns the time which the user has spent on that question - could even exceed the time between the question and the time of the last presentation in the case of (say) a "back" button.
        /// </summary>
        /// <param name="inQuesIndex"></param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Returns the <a href=\"?menuitem=code_actions&page=constants&ConstantStructureID=questionDef_Duration\">Duration</a> of a question. This is the time which " +
                "the question has been in display. Function is for an iterated question. The iteration belongs to an iteration value.",
            CodeActionAttribute.ActionTypes.Read, "Get Question Duration of iter value", "Question", 1, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam(
            "Value/number of the iteration. The meaning of the value depends on the type of the iteration (for example, for a numeric iteration, this should be a number." +
            "For a selection iteration, this should be the item number)", CodeParamAttribute.ParamTags.NumberOrText, "Iteration value", "")]
        [CodeReturnParam("Duration in seconds", CodeReturnParamAttribute.ReturnTags.Number, "Return value", "")]
        public int GetQuestionDurationIter(int inQuesIndex, string inIterationValue)
        {
            // The string iteration value is forwarded in the third slot.
            return GetQuestionDurationInner(inQuesIndex, null, inIterationValue);
        }

        /// <summary>
        /// Resolves the iteration id with the 1-based question index, then shifts for mSurvey.
        /// </summary>
        private int GetQuestionDurationInner(int inQuesIndex, int? inIterationIndex, string inIterationValue)
        {
            string iterID = GetIterID(inQuesIndex, inIterationIndex, inIterationValue);
            // Question 1 becomes 0.
            inQuesIndex--;
            // The int comes straight from mSurvey for the resolved iteration.
            return mSurvey.GetQuestionDuration(inQuesIndex, iterID);
        }

        /// <summary>
        /// No iteration is involved. Both indices are shifted in place before forwarding, so (1, 1)
        /// reaches mSurvey as question 0, answer 0.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Reset the appearance (bold, colors) of answers by question" +
                "The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Reset Appearance Answer", "Question", 2, 2)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("The answer index, 1 based. For the first answer, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        public void ResetAnswerTextProps(int inQuesIndex, int inAnswerIndex)
        {
            inQuesIndex--;
            inAnswerIndex--;

            // The reset itself is done by mSurvey.
            mSurvey.ResetAnswerTextProps(inQuesIndex, inAnswerIndex);
        }

        /// <summary>
        /// Same shape as the answer reset, but the second index is a topic and is shifted the same
        /// way.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Reset the appearance (bold, colors) of topic by question" +
                "The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Reset Appearance Topic", "")]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("The answer index, 1 based. For the first answer, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        public void ResetTopicTextProps(int inQuesIndex, int inTopicIndex)
        {
            inQuesIndex--;
            inTopicIndex--;

            // Forwards the 0-based question and topic to mSurvey.
            mSurvey.ResetTopicTextProps(inQuesIndex, inTopicIndex);
        }

        /// <summary>
        /// Shifts both indices to 0-based and passes the color string unchanged. It is neither
        /// parsed nor validated here.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Format answer by color." +
                "The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Set answer color", "Question", 3, 3)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("The answer index, 1 based. For the first answer, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("The color to set", CodeParamAttribute.ParamTags.Text, "Color", "FF55555")]
        [Skip(CodeParamAttribute.TargetTypes.Android)]
        public void SetAnswerColor(int inQuesIndex, int inAnswerIndex, string inHtmlColor)
        {
            inQuesIndex--;
            inAnswerIndex--;

            // The color string reaches mSurvey exactly as the script wrote it.
            mSurvey.SetAnswerColor(inQuesIndex, inAnswerIndex, inHtmlColor);
        }

        /// <summary>
        /// Shifts both indices to 0-based and forwards the bool unchanged, so false is passed on
        /// just like true.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        [CodeAction(
            "Format answer by bold state." +
                "The function is for a not iterated question.",
            CodeActionAttribute.ActionTypes.Write, "Set answer bold", "Question", 3, 3)]
        [CodeParam("The question index, 1 based. For the first question, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("The answer index, 1 based. For the first answer, this should be 1", CodeParamAttribute.ParamTags.Number, "index", "1")]
        [CodeParam("The appearance", CodeParamAttribute.ParamTags.Boolean, "Bold", "true")]
        [Skip(CodeParamAttribute.TargetTypes.Android)]
        public void SetAnswerBold( int inQuesIndex, int inAnswerIndex, bool inValue )
        {
            inQuesIndex--;
            inAnswerIndex--;

            // mSurvey receives the 0-based question and answer together with the requested bold
            // state.
            mSurvey.SetAnswerBold( inQuesIndex, inAnswerIndex, inValue );
        }
    }
}
