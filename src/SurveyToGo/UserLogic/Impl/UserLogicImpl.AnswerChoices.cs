/*
 * Reads a survey subject's recorded answers from mSurvey and exposes them to callers in user
 * indexes, where questions, answers and choices count from 1. Each method subtracts 1 from
 * incoming indexes before calling mSurvey and adds 1 back to indexes it returns. The public QRef
 * methods are thin wrappers over Inner* methods, which take an optional iteration number or full
 * iteration string and turn it into an iteration id through GetIterID. Most reads wrap their
 * survey calls in empty catch blocks, so a failure yields a default: -1, null, an empty string or
 * an empty DVar. The text methods choose a formatting path per question type and join several
 * choices with ", ", while SetAnswerCodeInner writes a code back as a single answer ID or clears
 * the answer.
 */
using System.Text;
using System.Xml;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    /// <summary>
    /// This partial class implements the user interface methods.
    /// 
    /// All methods receive user indexes (i.e. binggining with 1).
    /// Strings are the exception - since strings are accepted as NULL references
    /// in many occasions, the code expects them in the "code system" (i.e. beggining with 0).
    /// 
    /// All varaibless are returned in the "user system" (i.e. same as for indexes).
    /// </summary>
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        #region private functions

        /// <summary>
        /// Returns the recorded choices of question inQuesIdx (user index) as an int array, or null
        /// when nothing is recorded, the type is not handled here, or any survey call throws. For
        /// the multi-select family the entries are IDs shifted into user indexes; for matrix and
        /// counters the array comes back exactly as SubjectAnswerChoicesNumeric gives it, with no
        /// shift.
        /// </summary>
        private int[] IntAnswerChoiceUserIndexInt(int inQuesIdx)
        {
            int[] answerChoices = null;

            // Switch to the code index once, up front; every mSurvey call below takes zero-based
            // indexes.
            inQuesIdx -= 1;

            try
            {
                // The null second argument is the iteration id, so only the non-iterated answer is
                // read. Null data means nothing was recorded, and answerChoices stays null.
                if (null != mSurvey.GetSubjectAnswerData(inQuesIdx, null))
                {
                    switch (mSurvey.GetQuestionType(inQuesIdx))
                    {
                        case eULQuestionType.eqtMultiSelect:
                        case eULQuestionType.eqtRating:
                        case eULQuestionType.eqtMultiTopics:
                        case eULQuestionType.eqtMassiveMultiSelect:
                            // these are the only types that should be-maybe hanlded by this method:
                            answerChoices = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, null, false);

                            // convert to user indexes:
                            if (answerChoices != null)
                            {
                                for (int i = 0; i < answerChoices.Length; i++)
                                {
                                    // Entries of -1 are kept as -1 so callers can still tell an
                                    // empty slot from a choice; every other entry moves from code
                                    // to user index, so [0, 2, -1] becomes [1, 3, -1].
                                    if (answerChoices[i] != -1)
                                    {
                                        answerChoices[i]++;
                                    }
                                }
                            }
                            break;
                        case eULQuestionType.eqtMatrix:
                        case eULQuestionType.eqtCounters:
                            // No +1 here: these values are returned as read, not converted like
                            // the IDs above.
                            answerChoices = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, null, false);
                            break;
                    }
                }
            }
            catch
            {
            }

            return answerChoices;
        }

        /// <summary>
        /// Decimal counterpart of IntAnswerChoiceUserIndexInt, used only for eqtMultiNumeric
        /// questions; any other type, no recorded data or a thrown exception gives null.
        /// </summary>
        private decimal[] IntAnswerChoiceUserIndexDecimal(int inQuesIdx)
        {
            decimal[] answerChoices = null;

            inQuesIdx -= 1;

            try
            {
                if ((null != mSurvey.GetSubjectAnswerData(inQuesIdx, null)) && (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtMultiNumeric))
                {
                    // these are the only types that should be-maybe hanlded by this method:
                    answerChoices = mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, null, false);
                }
            }
            catch
            {
            }

            return answerChoices;
        }

        /// <summary>
        /// Returns one ID array per row for eqtMultiTopicsSelect questions, or null otherwise. The
        /// IDs are left in code indexes here; the +1 shift happens in
        /// IntArrayAnswerChoiceUserIndexChoice when one row is picked.
        /// </summary>
        private int[][] IntArrayAnswerChoiceUserIndexMultiInt(int inQuesIdx)
        {
            int[][] answerChoicesMultiIDs = null;

            inQuesIdx -= 1;

            try
            {
                if (null != mSurvey.GetSubjectAnswerData(inQuesIdx, null) && (mSurvey.GetQuestionType(inQuesIdx) == eULQuestionType.eqtMultiTopicsSelect))
                {
                    answerChoicesMultiIDs = mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, null, false);
                }
            }
            catch
            {
            }

            return answerChoicesMultiIDs;
        }

        /// <summary>
        /// Picks the inChoiceIdx-th value (user index) from a decimal array and truncates it to
        /// int. The result is -1 when the array is null, the index is past the end, or the entry
        /// equals kMissingDecimal. With [2.7m, kMissingDecimal], choice 1 gives 2, choice 2 gives
        /// -1 and choice 3 gives -1.
        /// </summary>
        private static int IntAnswerChoiceUserIndexChoice(decimal[] answerChoices, int inChoiceIdx)
        {
            int result = -1;

            inChoiceIdx -= 1;

            if (answerChoices != null && inChoiceIdx < answerChoices.Length)
            {
                if (answerChoices[inChoiceIdx] != kMissingDecimal)
                {
                    // The cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
                    result = (int)answerChoices[inChoiceIdx];
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the entry as it is stored, without a further shift, so the array must already
        /// hold whatever system the caller wants back, such as the user indexes built by
        /// IntAnswerChoiceUserIndexInt. A null array or an index past the end gives -1.
        /// </summary>
        private static int IntAnswerChoiceUserIndexChoice(int[] answerChoices, int inChoiceIdx)
        {
            int result = -1;

            inChoiceIdx -= 1;

            if (answerChoices != null && inChoiceIdx < answerChoices.Length)
            {
                result = answerChoices[inChoiceIdx];
            }

            return result;
        }

    	/// <summary>
    	/// Reads a single-answer question whose stored data is one integer code index and returns
    	/// it as a user index: "4" becomes 5 and "-1" stays -1. If nothing is recorded, or the data
    	/// is not an integer so that int.Parse throws, the result stays -1.
    	/// </summary>
    	private int IntAnswerChoiceUserIndexSingleChoice(int inQuesIdx)
		{
			int singleAnswer = -1;

		    inQuesIdx -= 1;

			try
			{
				string answerData = mSurvey.GetSubjectAnswerData(inQuesIdx, null);

				if (null != answerData)
				{
					singleAnswer = int.Parse(answerData);

					if (-1 != singleAnswer)
					{
						singleAnswer++;		// change to user-index
					}
				}
			}
			catch
			{
			}

			return singleAnswer;
		}

		/// <summary>
		/// Picks one row (user index) of a jagged ID array and adds 1 to each of its elements. The
		/// row itself is changed, not a copy, so the jagged array passed in is modified, and
		/// picking the same row twice from the same array shifts it twice. A null array or an index
		/// past the end gives null; an index of 0 or less makes the array access throw, which is
		/// caught and also gives null.
		/// </summary>
		private static int[] IntArrayAnswerChoiceUserIndexChoice(int[][] answerChoices, int inChoiceIdx)
		{
			int[] result = null;

			inChoiceIdx -= 1;

			try
			{
				if (answerChoices != null && inChoiceIdx < answerChoices.Length)
				{
					result = answerChoices[inChoiceIdx];

					if (result != null)
					{
						for (int i = 0; i < result.Length; i++)
						{
							result[i]++;
						}
					}
				}
			} 
			catch
			{
			}

			return result;
		}

        #endregion

        #region answer choice operations

        /// <summary>
        /// Returns the code of answer inAnswerIdx (both user indexes) for question inQuesIdx.
        /// Anything that fails (no survey, an exception, a null code) gives string.Empty, so
        /// callers never receive null. SelectedAnswerCode and SelectedAnswerChoiceCode feed it the
        /// user index obtained from the stored answer.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AnswerCode(int inQuesIdx, int inAnswerIdx)
        {
            string result = null;

            inQuesIdx -= 1;
            inAnswerIdx -= 1;

            if (mSurvey != null)
            {
                try
                {
                    result = mSurvey.GetAnswerCode(inQuesIdx, inAnswerIdx);
                }
                catch
                {
                }
            }

            if (result == null)
            {
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Unlike most methods here, this has no try block and no null check on mSurvey, so any
        /// exception from the survey reaches the caller.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool HasOtherSpec(int inQuesIdx)
        {
            inQuesIdx -= 1;

            return mSurvey.HasOtherSpec(inQuesIdx);
        }

        /// <summary>
        /// Same pattern as HasOtherSpec: both indexes are converted to code indexes and any
        /// exception from mSurvey reaches the caller.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsOtherSpec(int inQuesIdx, int inAnsIdx)
        {
            inQuesIdx -= 1;
            inAnsIdx -= 1;

            return mSurvey.IsOtherSpec(inQuesIdx, inAnsIdx);
        }

        /// <summary>
        /// The four SelectedAnswerText overloads all route to InnerSelectedAnswerText; they differ
        /// only in whether an iteration number is given and whether other-specify answers show the
        /// respondent's typed text.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerText(int inQuesIdx)
        {
            return InnerSelectedAnswerText(inQuesIdx, null, null, false);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerTextIter(int inQuesIdx, int inIter)
        {
            return InnerSelectedAnswerText(inQuesIdx, inIter, null, false);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerText(int inQuesIdx, bool inUseOtherSpecText)
        {
            return InnerSelectedAnswerText(inQuesIdx, null, null, inUseOtherSpecText);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerTextIter(int inQuesIdx, int inIter, bool inUseOtherSpecText)
        {
            return InnerSelectedAnswerText(inQuesIdx, inIter, null, inUseOtherSpecText);
        }

        /// <summary>
        /// Builds the display string of the whole answer to question inQuesIdx. inQuesIdx stays a
        /// user index here because every helper called does its own -1 shift; only the direct
        /// mSurvey calls subtract 1 inline. Types not listed, such as eqtMultiTopicsSelect,
        /// eqtMassiveMultiSelect or eqtNoQuestion, give an empty string, as does any exception,
        /// because result is only assigned after a case finishes.
        /// </summary>
        private string InnerSelectedAnswerText(int inQuesIdx, int? inUserIterIdx, string inFullIteration, bool inUseOtherSpecText)
        {
            string result = string.Empty;

            try
            {
                eULQuestionType questionType = mSurvey.GetQuestionType(inQuesIdx - 1);
                switch (questionType)
                {
                    case eULQuestionType.eqtAmerican:
                        // A single-choice answer: InnerAnswer returns the chosen user index
                        // (stored code index + 1), and that index is looked up as display text, or
                        // as typed text when inUseOtherSpecText is set and the answer is
                        // other-specify.
                        result = InnerAnswerText(inQuesIdx, (int)InnerAnswer(inQuesIdx, inUserIterIdx, inFullIteration), inUserIterIdx, inFullIteration, inUseOtherSpecText);
                        break;
                    case eULQuestionType.eqtYesNo:
                    case eULQuestionType.eqtFreeText:
                    case eULQuestionType.eqtNumeric:
                    case eULQuestionType.eqtScale:
                    case eULQuestionType.eqtDateTime:
                    case eULQuestionType.eqtExpression:
                        // These types show the raw answer value through DVar.ToString rather than
                        // an answer text.
                        result = InnerAnswer(inQuesIdx, inUserIterIdx, inFullIteration).ToString();
                        break;
                    case eULQuestionType.eqtMultiNumeric:
                    case eULQuestionType.eqtMatrix:
                    case eULQuestionType.eqtMultiText:
                    case eULQuestionType.eqtCounters:
                    case eULQuestionType.eqtStopper:
                    case eULQuestionType.eqtGPSQuestion:
                        {
                            string resultStr = string.Empty;
                            // choiceIdx counts in user indexes from 1, and the bound is recomputed
                            // by InnerNumOfSelectedChoices on each pass. Each choice value is
                            // printed as is, so values 3 and 5 give "3, 5".
                            for (int choiceIdx = 1; choiceIdx <= InnerNumOfSelectedChoices(inQuesIdx, inUserIterIdx, inFullIteration); choiceIdx++)
                            {
                                if (choiceIdx != 1)
                                {
                                    resultStr += ", ";
                                }
                                resultStr += InnerAnswerChoice(inQuesIdx, choiceIdx, inUserIterIdx, inFullIteration).ToString();
                            }

                            result = resultStr;
                        }
                        break;
                    case eULQuestionType.eqtRating:
                    case eULQuestionType.eqtMultiSelect:
                    case eULQuestionType.eqtMultiTopics:
                        {
                            string resultStr = string.Empty;
                            for (int choiceIdx = 1; choiceIdx <= InnerNumOfSelectedChoices(inQuesIdx, inUserIterIdx, inFullIteration); choiceIdx++)
                            {
                                if (choiceIdx != 1)
                                {
                                    resultStr += ", ";
                                }
                                // Here each choice value is an answer index and is turned into its
                                // text, so choices 2 and 4 give "text of answer 2, text of answer
                                // 4".
                                resultStr += InnerAnswerText(inQuesIdx, (int)InnerAnswerChoice(inQuesIdx, choiceIdx, inUserIterIdx, inFullIteration), inUserIterIdx, inFullIteration, inUseOtherSpecText);
                            }

                            result = resultStr;
                        }
                        break;
                    case eULQuestionType.eqtListSource:
                        {
                            string resultStr = string.Empty;
                            ListSourceAnswer[] lArr;
                            // List-source answers are read straight from the survey as value and
                            // display pairs for the resolved iteration id; choiceIdx counts from 0
                            // here because it indexes lArr directly.
                            string iid = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
                            mSurvey.SubjectAnswerValueDisplay(inQuesIdx - 1, iid, out lArr);
                            if (lArr != null)
                            {
                                for (int choiceIdx = 0; choiceIdx < lArr.Length; choiceIdx++)
                                {
                                    if (choiceIdx != 0)
                                    {
                                        resultStr += ", ";
                                    }

                                    // Three cases: a plain entry shows its Display; an
                                    // other-specify key entry shows either the typed text or its
                                    // Display; any other other-specify entry holds an answer ID
                                    // that is looked up to find the answer's index.
                                    if (lArr[choiceIdx].IsOtherSpecify)
                                    {
                                        if (lArr[choiceIdx].IsOtherSpecifyKey)
                                        {
                                            if (inUseOtherSpecText)
                                            {
                                                // No answer index is passed, so the other-specify
                                                // text is read for the question as a whole at this
                                                // iteration.
                                                resultStr += InnerAdditionalValue(inQuesIdx, null, inUserIterIdx, inFullIteration).ToString();
                                            }
                                            else
                                            {
                                                resultStr += lArr[choiceIdx].Display;
                                            }
                                        }
                                        else
                                        {
                                            bool found, expression;
                                            // Value holds an answer ID as text. If it is not an
                                            // integer, int.Parse throws, the catch below swallows
                                            // it, and the whole method returns an empty string
                                            // instead of the partly built list.
                                            int idx = mSurvey.GetAnswerIdxByID(inQuesIdx - 1, int.Parse(lArr[choiceIdx].Value), out found, out expression);
                                            if (found)
                                            {
                                                if (inUseOtherSpecText)
                                                {
                                                    resultStr += InnerAdditionalAnswerText(inQuesIdx, null, null, inUserIterIdx, inFullIteration);
                                                }
                                                else
                                                {
                                                    // GetAnswerIdxByID returns a code index, so +1 gives
                                                    // the user index InnerAnswerText expects.
                                                    resultStr += InnerAnswerText(inQuesIdx, idx + 1, inUserIterIdx, inFullIteration, inUseOtherSpecText);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        resultStr += lArr[choiceIdx].Display;
                                    }
                                }
                            }
                            result = resultStr;
                        }
                        break;
                }
            }
            catch
            {
            }

            return result;
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerChoiceText(int inQuesIdx, int inChoiceIdx)
        {
            return InnerSelectedAnswerChoiceTextIter(inQuesIdx, inChoiceIdx, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, int inIter)
        {
            return InnerSelectedAnswerChoiceTextIter(inQuesIdx, inChoiceIdx, inIter, null);
        }

        /// <summary>
        /// Returns the text of a single selected choice inChoiceIdx (user index), formatted by
        /// question type much as InnerSelectedAnswerText does. For the single-answer types,
        /// inChoiceIdx is not used and the whole answer is returned. Unknown types and any
        /// exception give an empty string.
        /// </summary>
        private string InnerSelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, int? inUserIterIdx, string inFullIteration)
        {
            string result = string.Empty;

            try
            {
                eULQuestionType questionType = mSurvey.GetQuestionType(inQuesIdx - 1);
                switch (questionType)
                {
                    case eULQuestionType.eqtAmerican:
                        // AnswerText is called without iteration and without other-specify text,
                        // so the plain display text of the chosen answer is returned.
                        result = AnswerText(inQuesIdx, (int)InnerAnswer(inQuesIdx, inUserIterIdx, inFullIteration));
                        break;
                    case eULQuestionType.eqtYesNo:
                    case eULQuestionType.eqtFreeText:
                    case eULQuestionType.eqtNumeric:
                    case eULQuestionType.eqtScale:
                    case eULQuestionType.eqtDateTime:
                    case eULQuestionType.eqtExpression:
                        result = InnerAnswer(inQuesIdx, inUserIterIdx, inFullIteration).ToString();
                        break;
                    case eULQuestionType.eqtMultiNumeric:
                    case eULQuestionType.eqtMatrix:
                    case eULQuestionType.eqtCounters:
                    case eULQuestionType.eqtStopper:
                    case eULQuestionType.eqtMultiText:
                    case eULQuestionType.eqtGPSQuestion:
                        // Raw value of the picked choice, printed as is, with no text lookup.
                        result = InnerAnswerChoice(inQuesIdx, inChoiceIdx, inUserIterIdx, inFullIteration).ToString();
                        break;
                    case eULQuestionType.eqtRating:
                    case eULQuestionType.eqtMultiSelect:
                    case eULQuestionType.eqtMultiTopics:
                        // The picked choice value is an answer index whose display text is
                        // returned.
                        result = AnswerText(inQuesIdx, (int)InnerAnswerChoice(inQuesIdx, inChoiceIdx, inUserIterIdx, inFullIteration));
                        break;
                    case eULQuestionType.eqtMultiTopicsSelect:
                        // InnerAnswerChoices supplies the row's answer indexes, and the array
                        // overload of InnerAnswerText joins their texts with ", ".
                        result = InnerAnswerText(inQuesIdx, InnerAnswerChoices(inQuesIdx, inChoiceIdx, inUserIterIdx, inFullIteration), inUserIterIdx, inFullIteration, false);
                        break;
                    case eULQuestionType.eqtListSource:
                        {
                            ListSourceAnswer[] lArr;
                            string iid = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
                            // User index to zero-based position in lArr. A choice of 0 or less
                            // gives a negative position; the array access then throws, and the
                            // catch leaves the result empty.
                            int idx = inChoiceIdx - 1;

                            mSurvey.SubjectAnswerValueDisplay(inQuesIdx - 1, iid, out lArr);
                            if (lArr != null)
                            {
                                if (idx < lArr.Length)
                                {
                                    // Unlike InnerSelectedAnswerText, an other-specify key entry
                                    // falls into the else branch and shows its Display; typed text
                                    // is never used here.
                                    if (lArr[idx].IsOtherSpecify && !lArr[idx].IsOtherSpecifyKey)
                                    {
                                        bool found, expression;
                                        int tidx = mSurvey.GetAnswerIdxByID(inQuesIdx - 1, int.Parse(lArr[idx].Value), out found, out expression);
                                        if (found)
                                        {
                                            // An entry whose ID is not found leaves result as
                                            // string.Empty.
                                            result = InnerAnswerText(inQuesIdx, tidx + 1, inUserIterIdx, inFullIteration, false);

                                        }
                                    }
                                    else
                                    {
                                        result = lArr[idx].Display;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Answer returns the stored index already shifted to a user index, which AnswerCode shifts
        /// back: stored "2" gives Answer 3, and AnswerCode(q, 3) reads the code of code index 2.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerCode(int inQuesIdx)
        {
            return AnswerCode(inQuesIdx, (int)Answer(inQuesIdx));
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string SelectedAnswerChoiceCode(int inQuesIdx, int inChoiceIdx)
        {
            // Same chain as SelectedAnswerCode, using the value of choice inChoiceIdx as the
            // answer index.
            return AnswerCode(inQuesIdx, (int)AnswerChoice(inQuesIdx, inChoiceIdx));
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AnswerText(int inQuesIdx, int inAnswerIdx)
        {
            // No iteration and no other-specify text, so this always returns the plain display
            // text, or an empty string.
            return InnerAnswerText(inQuesIdx, inAnswerIdx, null, null, false);
        }

        /// <summary>
        /// Joins the texts of several user-index answers with ", ", for example [1, 3] gives
        /// "text1, text3". A null or empty array gives an empty string.
        /// </summary>
        public string InnerAnswerText(int inQuesIdx, int[] inAnswerIdx, int? inUserIterIdx, string inFullIteration, bool inUseOtherSpecText)
        {
            StringBuilder sb = new StringBuilder();

            bool isFirst = true;
            if (inAnswerIdx != null && inAnswerIdx.Length > 0)
            {
                foreach (int idx in inAnswerIdx)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        sb.Append(", ");
                    }

                    sb.Append(InnerAnswerText(inQuesIdx, idx, inUserIterIdx, inFullIteration, inUseOtherSpecText));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the text of one answer, both indexes being user indexes. When inUseOtherSpecText
        /// is set and the answer is other-specify, the respondent's typed text for that answer is
        /// returned instead of the answer's own text. Failures and null text give string.Empty.
        /// </summary>
        public string InnerAnswerText(int inQuesIdx, int inAnswerIdx, int? inUserIterIdx, string inFullIteration, bool inUseOtherSpecText)
        {
            string result = null;

            inQuesIdx -= 1;
            inAnswerIdx -= 1;

            if (mSurvey != null)
            {
                try
                {
                    if (inUseOtherSpecText && mSurvey.IsOtherSpec(inQuesIdx, inAnswerIdx))
                    {
                        // The +1 restores user indexes because InnerAdditionalValue applies its
                        // own -1 shift.
                        result = InnerAdditionalValue(inQuesIdx + 1, inAnswerIdx + 1, inUserIterIdx, inFullIteration).ToString();
                    }
                    else
                    {
                        result = mSurvey.GetAnswerDisplayText(inQuesIdx, inAnswerIdx);
                    }
                }
                catch
                {
                }
            }

            if (result == null)
            {
                result = string.Empty;
            }

            return result;
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AdditionalText(int inQuesIdx)
        {
            // The AdditionalText variants return the other-specify value as a string; the
            // AdditionalValue variants below return the same value as a DVar.
            return InnerAdditionalValue(inQuesIdx, null, null, null).ToString();
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AdditionalTextIter(int inQuesIdx, int inIter)
        {
            return InnerAdditionalValue(inQuesIdx, null, inIter, null).ToString();
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AdditionalValue(int inQuesIdx)
        {
            return InnerAdditionalValue(inQuesIdx, null, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AdditionalValueIter(int inQuesIdx, int inIter)
        {
            return InnerAdditionalValue(inQuesIdx, null, inIter, null);
        }

        /// <summary>
        /// Reads the other-specify text stored for question inQuesIdx and, when inAnswerIdx is
        /// given, for that answer. The answer index turns into a zero-based string through
        /// XmlConvert, which uses invariant formatting, so user index 3 becomes "2"; with no index
        /// a null string is passed. The result is never null: failure gives an empty DVar.
        /// </summary>
        private DVar InnerAdditionalValue(int inQuesIdx, int? inAnswerIdx, int? inUserIterIdx, string inFullIteration)
        {
            DVar result = null;

            // GetIterID receives the user question index, as in every other call to it in this
            // file, so it has to run before the shift below.
            string iid = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            inQuesIdx -= 1;

            string userAnsIdxStr = null;
            if (inAnswerIdx.HasValue)
            {
                userAnsIdxStr = XmlConvert.ToString(inAnswerIdx.Value - 1);
            }

            if (mSurvey != null)
            {
                try
                {
                    result = DVar.Create(mSurvey.GetSubjectAnswerOtherSpec(inQuesIdx, null, userAnsIdxStr, iid));
                }
                catch
                {
                }
            }

            if (result == null)
            {
                result = DVar.Create();
            }

            return result;
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar Answer(int inQuesIdx)
        {
            // Answer and the AnswerIter overloads all funnel into the four-argument InnerAnswer;
            // only the last overload also passes an allow-null flag and a full iteration string.
            return InnerAnswer(inQuesIdx, null, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerIter(int inQuesIdx, int inIterIdx)
        {
            return InnerAnswer(inQuesIdx, inIterIdx, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public DVar AnswerIter(int inQuesIdx, bool inAllowNullAnswer, string inIterValue)
        {
            return InnerAnswer(inQuesIdx, inAllowNullAnswer, null, inIterValue);
        }

        private DVar InnerAnswer(int inQuesIdx, int? inUserIterIdx, string inFullIteration)
        {
            // Passes null for inAllowNullAnswer, leaving that choice to the survey calls.
            return InnerAnswer(inQuesIdx, null, inUserIterIdx, inFullIteration);
        }

        /// <summary>
        /// Converts the stored answer string of question inQuesIdx into a typed DVar according to
        /// the question type. An empty DVar comes back when there is no survey, the question was
        /// not answered, the data is null, the type is not listed, or parsing throws.
        /// </summary>
        private DVar InnerAnswer(int inQuesIdx, bool? inAllowNullAnswer, int? inUserIterIdx, string inFullIteration)
        {
            DVar result = null;

            string iid = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            if (mSurvey != null)
            {
                inQuesIdx -= 1;
                try
                {
                    if (mSurvey.WasAnswered(inQuesIdx, iid, inAllowNullAnswer))
                    {
                        string ans = mSurvey.GetSubjectAnswerData(inQuesIdx, iid, inAllowNullAnswer);
                        if (ans != null)
                        {
                            eULQuestionType qt = mSurvey.GetQuestionType(inQuesIdx);
                            switch (qt)
                            {
                                case eULQuestionType.eqtAmerican:
                                    {
                                        // Stored as a code index, returned as a user index: "3"
                                        // becomes 4.
                                        result = DVar.Create(1 + int.Parse(ans));
                                    }
                                    break;
                                case eULQuestionType.eqtNumeric:
                                    {
                                        // When the question was answered with a code rather than a
                                        // value, ans holds an answer ID, and the code for that ID
                                        // is returned instead of the number.
                                        if (mSurvey.IsCodesAnswer(inQuesIdx, iid, null))
                                        {
                                            result = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, int.Parse(ans)));
                                        }
                                        else
                                        {
                                            // XmlConvert.ToDecimal accepts only the invariant
                                            // form, so "12.5" parses while "12,5" throws and ends
                                            // as an empty DVar.
                                            result = DVar.Create(XmlConvert.ToDecimal(ans));
                                        }
                                    }
                                    break;
                                case eULQuestionType.eqtYesNo:
                                    {
                                        result = DVar.Create(ans);
                                    }
                                    break;
                                case eULQuestionType.eqtFreeText:
                                    {
                                        if (mSurvey.IsCodesAnswer(inQuesIdx, iid, null))
                                        {
                                            result = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, int.Parse(ans)));
                                        }
                                        else
                                        {
                                            result = DVar.Create(ans);
                                        }
                                    }
                                    break;
                                case eULQuestionType.eqtNoQuestion:
                                case eULQuestionType.eqtExpression:
                                    {
                                        result = DVar.Create(ans);
                                    }
                                    break;
                                case eULQuestionType.eqtScale:
                                    {
                                        // Scale answers are whole numbers; anything else makes
                                        // int.Parse throw and yields an empty DVar.
                                        result = DVar.Create(int.Parse(ans));
                                    }
                                    break;
                                case eULQuestionType.eqtDateTime:
                                    {
                                        if (mSurvey.IsCodesAnswer(inQuesIdx, iid, null))
                                        {
                                            result = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, int.Parse(ans)));
                                        }
                                        else
                                        {
                                            // just check the range (DateTime / long)
                                            long.Parse(ans);		// just checking 
                                            // The value is a Windows file time (100-nanosecond
                                            // ticks since 1601 UTC) and becomes a UTC DateTime; a
                                            // negative or out-of-range value throws, which is
                                            // caught and yields an empty DVar.
                                            result = DVar.Create(System.DateTime.FromFileTimeUtc(long.Parse(ans)));
                                        }
                                    }
                                    break;
                                case eULQuestionType.eqtListSource:
                                    int min, max;
                                    // we currently only allow single answer answers:
                                    mSurvey.GetRange(inQuesIdx, out min, out max);

                                    // Only list sources whose maximum is 1 and which hold exactly
                                    // one entry give a value; anything else returns an empty DVar.
                                    if (max == 1)
                                    {
                                        ListSourceAnswer[] lArr;
                                        mSurvey.SubjectAnswerValueDisplay(inQuesIdx, iid, out lArr);
                                        if (lArr != null && lArr.Length == 1)
                                        {
                                            if (lArr[0].IsOtherSpecify && !lArr[0].IsOtherSpecifyKey)
                                            {
                                                // An other-specify entry holding an answer ID
                                                // returns that answer's code; any other entry
                                                // returns its raw Value string.
                                                result = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, int.Parse(lArr[0].Value)));
                                            }
                                            else
                                            {
                                                result = DVar.Create(lArr[0].Value);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (result == null)
            {
                result = DVar.Create();
            }

            return result;
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool IsCodesAnswer(int inQuesIdx)
        {
            return InnerIsCodesAnswer(inQuesIdx, null, null, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool IsCodesAnswerIter(int inQuesIdx, int inIter)
        {
            return InnerIsCodesAnswer(inQuesIdx, inIter, null, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool IsCodesAnswerIter(int inQuesIdx, string inFullIteration)
        {
            return InnerIsCodesAnswer(inQuesIdx, null, inFullIteration, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool IsCodesAnswerIter(int inQuesIdx, string inFullIteration, bool inTakeNullIntoAccount)
        {
            return InnerIsCodesAnswer(inQuesIdx, null, inFullIteration, inTakeNullIntoAccount);
        }

        /// <summary>
        /// True only when a numeric, free-text or date-time question was answered with a code
        /// rather than a value. Unanswered questions, other types, a missing survey and exceptions
        /// all give false. inTakeNullIntoAccount is passed to both WasAnswered and IsCodesAnswer.
        /// </summary>
        private bool InnerIsCodesAnswer(int inQuesIdx, int? inUserIterIdx, string inFullIteration, bool? inTakeNullIntoAccount)
        {
            bool result = false;

            string iid = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            if (mSurvey != null)
            {
                inQuesIdx -= 1;
                try
                {
                    if (mSurvey.WasAnswered(inQuesIdx, iid, inTakeNullIntoAccount))
                    {
                        eULQuestionType qt = mSurvey.GetQuestionType(inQuesIdx);
                        switch (qt)
                        {
                            case eULQuestionType.eqtNumeric:
                            case eULQuestionType.eqtFreeText:
                            case eULQuestionType.eqtDateTime:
                                result = mSurvey.IsCodesAnswer(inQuesIdx, iid, inTakeNullIntoAccount);
                                break;
                        }
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool SetAnswerCode(int inQuesIdx, string inCode)
        {
            return SetAnswerCodeInner(inQuesIdx, inCode, null, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool SetAnswerCodeIter(int inQuesIdx, string inCode, int inIteration)
        {
            return SetAnswerCodeInner(inQuesIdx, inCode, inIteration, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public bool SetAnswerCodeIter(int inQuesIdx, string inCode, string inFullIteration)
        {
            return SetAnswerCodeInner(inQuesIdx, inCode, null, inFullIteration);
        }

        /// <summary>
        /// A null or empty code clears the answer for the resolved iteration and returns true
        /// whatever the question type. Otherwise the code is looked up to find its answer ID, and
        /// that ID is stored as the only answer; false comes back when the type is not listed or
        /// the code is unknown. There is no try block, so exceptions from the survey reach the
        /// caller.
        /// </summary>
        private bool SetAnswerCodeInner(int inQuesIdx, string inCode, int? inUserIterIdx, string inFullIteration)
        {
            bool result = false;

            string iid = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            inQuesIdx -= 1;
            if (string.IsNullOrEmpty(inCode))
            {
                mSurvey.ClearWasAnswered(inQuesIdx, iid);
                result = true;
            }
            else
            {
                eULQuestionType qt = mSurvey.GetQuestionType(inQuesIdx);
                switch (qt)
                {
                    case eULQuestionType.eqtNumeric:
                    case eULQuestionType.eqtFreeText:
                    case eULQuestionType.eqtDateTime:
                    case eULQuestionType.eqtListSource:
                        {
                            bool found;
                            int id = mSurvey.GetAnswerIDByCode(inQuesIdx, inCode, out found);
                            if (found)
                            {
                                // The answer is replaced by a one-element ID array, so a previous
                                // value or code for this iteration is overwritten.
                                mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, new int[] { id }, null, iid);
                                result = true;
                            }
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the topic count of question inQuesIdx (user index); the flag passed to mSurvey
        /// is false here and true in GetVisibleTopicCount, which is the only difference between
        /// them.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public int GetTopicCount(int inQuesIdx)
        {
            inQuesIdx = inQuesIdx - 1;
            return mSurvey.GetTopicCount(inQuesIdx, false);
        }

        [QRef(QRefAttribute.eType.Question)]
        public int GetVisibleTopicCount(int inQuesIdx)
        {
            inQuesIdx = inQuesIdx - 1;
            return mSurvey.GetTopicCount(inQuesIdx, true);
        }

        #endregion
    }
}
