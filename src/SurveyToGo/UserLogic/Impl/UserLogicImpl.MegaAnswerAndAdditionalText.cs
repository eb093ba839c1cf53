using System;
using System.Xml;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    /// <summary>Represents implementation of user logic methods from interfaced.</summary>
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        /// <summary>Parses the XML into a structure the logic functions can tag to.</summary>
        /// <param name="inXml">The In XML to parse.</param>
        /// <returns>The parsed XML in an object of the implementation's choice.</returns>
        public object ParseXml(string inXml) { return mSurvey.ParseXml(inXml); }

        /// <summary>
        /// Reads one answer of a question for script use and always returns at least one element:
        /// when nothing can be read, the result is a single empty DVar. Question and topic indexes
        /// arrive 1-based and are shifted to 0-based here. outIsCode tells the caller whether the
        /// values are answer codes rather than indexes or raw values.
        /// </summary>
        [HideMe]
        public DVar[] MegaGetAnswer(int inQuesIdx, bool inTakeNullIntoAccount, int? inTopicIndex,
                                        int? inUserIterIdx, bool inAsCoding, string inFullIteration, out bool outIsCode)
        {
            DVar ret = null;
            DVar[] retArr = null;
            // The iteration id is resolved from the 1-based question index, so this must run
            // before inQuesIdx is decremented below.
            string iterId = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            outIsCode = false;

            // Topic index is 1-based for scripts and 0-based for the survey, so topic 3 becomes 2.
            if (inTopicIndex != null)
                inTopicIndex = inTopicIndex.Value - 1;

            if (mSurvey != null)
            {
                // Saves the survey-wide null-treatment flag so the finally block can restore it;
                // the flag is changed for this read only.
                bool origTakeIntoAccount = mSurvey.TreatIsNullAnswersAsNull;
                inQuesIdx--;

                // Any exception while parsing or reading (for example Int32.Parse on malformed
                // data) is swallowed, so a bad answer reads back as the single empty DVar instead
                // of failing the script.
                try
                {
                    mSurvey.TreatIsNullAnswersAsNull = inTakeNullIntoAccount;
                    if (mSurvey.WasAnswered(inQuesIdx, iterId, inTakeNullIntoAccount))
                    {
                        string data = mSurvey.GetSubjectAnswerData(inQuesIdx, iterId);
                        if (data != null)
                        {
                            eULQuestionType type = mSurvey.GetQuestionType(inQuesIdx);

                            switch (type)
                            {
                                case eULQuestionType.eqtNoQuestion:
                                case eULQuestionType.eqtExpression:
                                    ret = DVar.Create(data);
                                    break;

                                // Scale answers are stored as plain integer text and returned
                                // unchanged.
                                case eULQuestionType.eqtScale:
                                    ret = DVar.Create(Int32.Parse(data));
                                    break;

                                // Single-choice data holds a 0-based answer index: returned as a
                                // 1-based index (stored "2" gives 3), or as the answer's code when
                                // inAsCoding is set.
                                case eULQuestionType.eqtAmerican:
                                {
                                    outIsCode = inAsCoding;
                                    if (inAsCoding)
                                        ret = DVar.Create(mSurvey.GetAnswerCode(inQuesIdx, Int32.Parse(data)));
                                    else
                                        ret = DVar.Create(1 + Int32.Parse(data));
                                    break;
                                }

                                // Yes/No maps to true only when the stored id resolves to a valid
                                // answer at index 0; any other index or an invalid id reads as
                                // false.
                                case eULQuestionType.eqtYesNo:
                                {
                                    bool valid, reExecute;
                                    int idx = mSurvey.GetAnswerIdxByID(inQuesIdx, Int32.Parse(data), out valid,
                                                                       out reExecute);
                                    ret = DVar.Create(valid && idx == 0);
                                    break;
                                }

                                // A numeric question may hold either a number or a code answer;
                                // IsCodesAnswer decides which way the stored data is read.
                                case eULQuestionType.eqtNumeric:
                                {
                                    if (mSurvey.IsCodesAnswer(inQuesIdx, iterId, inTakeNullIntoAccount))
                                    {
                                        outIsCode = true;
                                        ret = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, Int32.Parse(data)));
                                    }
                                    else
                                        ret = DVar.Create(XmlConvert.ToDecimal(data));
                                    break;
                                }

                                case eULQuestionType.eqtFreeText:
                                {
                                    if (mSurvey.IsCodesAnswer(inQuesIdx, iterId, inTakeNullIntoAccount))
                                    {
                                        outIsCode = true;
                                        ret = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, Int32.Parse(data)));
                                    }
                                    else
                                        ret = DVar.Create(data);
                                    break;
                                }

                                case eULQuestionType.eqtDateTime:
                                {
                                    if (mSurvey.IsCodesAnswer(inQuesIdx, iterId, inTakeNullIntoAccount))
                                    {
                                        outIsCode = true;
                                        ret = DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx, Int32.Parse(data)));
                                    }
                                    else
                                    {
                                        // This first parse result is discarded; the value is
                                        // parsed again on the next line.
                                        Int64.Parse(data);
                                        // Date answers are stored as UTC file time ticks, matching
                                        // the ToFileTimeUtc written by MegaSetAnswer.
                                        ret = DVar.Create(DateTime.FromFileTimeUtc(Int64.Parse(data)));
                                    }
                                    break;
                                }

                                // List-source answers come as value/display pairs. Entries flagged
                                // as other-specify but not as the key hold an answer id and are
                                // returned as codes; all other entries are returned as their
                                // stored text.
                                case eULQuestionType.eqtListSource:
                                {
                                    ListSourceAnswer[] values;
                                    mSurvey.SubjectAnswerValueDisplay(inQuesIdx, iterId, out values);

                                    if (values != null)
                                    {
                                        // Without a topic every entry is returned; with a topic
                                        // only that entry is returned, and a topic past the end
                                        // leaves the result empty.
                                        if (inTopicIndex == null)
                                        {
                                            retArr = new DVar[values.Length];
                                            for (int i = 0; i < values.Length; i++)
                                            {
                                                if (values[i].IsOtherSpecify && !values[i].IsOtherSpecifyKey)
                                                {
                                                    outIsCode = true;
                                                    retArr[i] =
                                                        DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx,
                                                                                              Int32.Parse(values[i].Value)));
                                                }
                                                else
                                                    retArr[i] = DVar.Create(values[i].Value);
                                            }
                                        }
                                        else if (inTopicIndex.Value < values.Length)
                                        {
                                            if (values[inTopicIndex.Value].IsOtherSpecify &&
                                                !values[inTopicIndex.Value].IsOtherSpecifyKey)
                                            {
                                                outIsCode = true;
                                                ret =
                                                    DVar.Create(mSurvey.GetAnswerCodeByID(inQuesIdx,
                                                                                          Int32.Parse(
                                                                                                  values[
                                                                                                      inTopicIndex.Value]
                                                                                                      .Value)));
                                            }
                                            else
                                                ret = DVar.Create(values[inTopicIndex.Value].Value);
                                        }
                                    }
                                    break;
                                }

                                // Id-based choices are returned as codes when inAsCoding is set,
                                // otherwise shifted to 1-based indexes, since the last argument is
                                // the negation of inAsCoding.
                                case eULQuestionType.eqtMultiSelect:
                                case eULQuestionType.eqtRating:
                                case eULQuestionType.eqtMultiTopics:
                                {
                                    outIsCode = inAsCoding;
                                    int[] choices = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterId, false);
                                    retArr = HandleAnswerChoices(choices, inQuesIdx, inTopicIndex, inAsCoding, !inAsCoding);
                                    break;
                                }

                                // Numeric per-topic values are returned as stored, with no code or
                                // index conversion.
                                case eULQuestionType.eqtMatrix:
                                case eULQuestionType.eqtCounters:
                                case eULQuestionType.eqtStopper:
                                {
                                    int[] choices = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterId, false);
                                    retArr = HandleAnswerChoices(choices, inQuesIdx, inTopicIndex, false, false);
                                    break;
                                }

                                case eULQuestionType.eqtMultiText:
                                {
                                    string[] choices = mSurvey.SubjectAnswerChoicesString(inQuesIdx, iterId, false);
                                    retArr = HandleAnswerChoices(choices, inQuesIdx, inTopicIndex, false, false);
                                    break;
                                }

                                case eULQuestionType.eqtMultiNumeric:
                                case eULQuestionType.eqtGPSQuestion:
                                {
                                    decimal[] choices = mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, iterId, false);
                                    retArr = HandleAnswerChoices(choices, inQuesIdx, inTopicIndex, false, false);
                                    break;
                                }

                                // Without a topic the first topic's selections are returned. The
                                // topic index is used here to pick the row and is then passed on
                                // as null, so the whole row is returned.
                                case eULQuestionType.eqtMultiTopicsSelect:
                                {
                                    outIsCode = inAsCoding;
                                    var choices = mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, iterId, false);

                                    if (inTopicIndex == null)
                                        retArr = HandleAnswerChoices(choices[0], inQuesIdx, null, inAsCoding, !inAsCoding);
                                    else
                                        retArr = HandleAnswerChoices(choices[inTopicIndex.Value], inQuesIdx, null,
                                                                     inAsCoding, !inAsCoding);
                                    break;
                                }

                                default:
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Restoring the flag in finally keeps the survey's setting intact even when a
                    // read throws.
                    mSurvey.TreatIsNullAnswersAsNull = origTakeIntoAccount;
                }
            }

            if (retArr == null)
            {
                // The object cast compares references, because DVar may overload ==.
                if ((object)ret == null)
                    ret = DVar.Create();
                retArr = new DVar[] {ret};
            }
            return retArr;
        }

        /// <summary>
        /// Turns raw choice values into DVars. When inAsCoding is set each value is treated as a
        /// 0-based answer index and replaced by its code; otherwise, when inAsUserIndex is set, 1
        /// is added (0 becomes 1). Returns null when the input is null or the topic is out of
        /// range, which makes the caller fall back to a single empty DVar.
        /// </summary>
        private DVar[] HandleAnswerChoices<T>(T[] inAnswerChoices, int inQuesIndex, int? inTopicIndex, bool inAsCoding,
                                              bool inAsUserIndex)
        {
            DVar[] retArr = null;
            if (inAnswerChoices != null)
            {
                if (inTopicIndex == null)
                {
                    retArr = new DVar[inAnswerChoices.Length];
                    for (int i = 0; i < inAnswerChoices.Length; i++)
                    {
                        retArr[i] = DVar.Create(inAnswerChoices[i]);
                        if (inAsCoding)
                            retArr[i] = (DVar)mSurvey.GetAnswerCode(inQuesIndex, (int)retArr[i]);
                        else if (inAsUserIndex)
                            retArr[i] = retArr[i] + (DVar)1;
                    }
                }
                else if (inTopicIndex.Value < inAnswerChoices.Length)
                {
                    retArr = new DVar[1];
                    retArr[0] = DVar.Create(inAnswerChoices[inTopicIndex.Value]);
                    if (inAsCoding)
                        retArr[0] = (DVar)mSurvey.GetAnswerCode(inQuesIndex, (int)retArr[0]);
                    else if (inAsUserIndex)
                        retArr[0] = retArr[0] + (DVar)1;
                }
            }
            return retArr;
        }

        /// <summary>
        /// Writes one answer of a question from script values and returns true only when something
        /// was stored or cleared. A null or empty first value clears the whole answer, or a single
        /// topic when one is given. Failed conversions are traced rather than thrown.
        /// </summary>
        [HideMe]
        public bool MegaSetAnswer(int inQuesIdx, int? inTopicIndex, int? inUserIterIdx, string inFullIteration,
                                  string inAdditionalData, bool inIsCodesAnswers, params DVar[] inValues)
        {
            bool ret = false;
            // As when reading, the iteration id is resolved from the 1-based index before it is
            // decremented.
            string iterId = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            inQuesIdx--;
            bool origTakeIntoAccount = mSurvey.TreatIsNullAnswersAsNull;
            // Null treatment is off during a write so the answer checks made here see the raw
            // state; the original setting is restored in finally.
            mSurvey.TreatIsNullAnswersAsNull = false;

            try
            {
                if (inTopicIndex != null)
                    inTopicIndex = inTopicIndex.Value - 1;

                // we are deleting the answer.
                if (inValues == null || inValues.Length == 0 || DVar.IsNullOrEmpty(inValues[0]))
                {
                    if (inTopicIndex != null)
                        mSurvey.ClearAnswerChoice(inQuesIdx, inTopicIndex.Value, iterId);
                    else
                        mSurvey.ClearAnswer(inQuesIdx, iterId);
                    ret = true;
                }
                else
                {
                    eULQuestionType type = mSurvey.GetQuestionType(inQuesIdx);

                    // get the scalar parameter value
                    bool scalarParam = inValues.Length == 1;
                    // get the array parameter value
                    bool arrayParam = (inValues.Length >= 0);

                    bool success = false;
                    string tempStr = null;
                    decimal tempDec = 0;
                    int[] choiceIDs = null;
                    int[] numericValues = null;
                    decimal[] tempDecArr = null;
                    string[] tempStrArr = null;

                    // In code mode the first value is looked up as an answer code and stored as a
                    // single chosen id. Only single-answer types are handled; every other type
                    // returns false without a trace.
                    if (inIsCodesAnswers)
                    {
                        switch (type)
                        {
                            case eULQuestionType.eqtYesNo:
                            case eULQuestionType.eqtAmerican:
                            case eULQuestionType.eqtFreeText:
                            case eULQuestionType.eqtDateTime:
                            case eULQuestionType.eqtListSource:
                            {
                                string code = inValues[0].ToStr();
                                int id = mSurvey.GetAnswerIDByCode(inQuesIdx, code, out success);
                                if (success)
                                {
                                    mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, new int[] {id}, null, iterId);
                                    ret = true;
                                }
                            }
                                break;
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case eULQuestionType.eqtYesNo:
                            case eULQuestionType.eqtAmerican:
                                if (scalarParam)
                                {
                                    // The value is turned into a 0-based answer index; -1 means it
                                    // could not be matched and nothing is set.
                                    int idx = GetAnswerIndexFromValue(inQuesIdx, inValues[0]);
                                    if (idx != -1)
                                    {
                                        tempStr = idx.ToString();
                                        success = true;
                                    }
                                }
                                break;
                            case eULQuestionType.eqtMultiSelect:
                            case eULQuestionType.eqtRating:
                                {
                                    if (arrayParam)
                                    {
                                        int i = 0;
                                        choiceIDs = new int[inValues.Length];
                                        foreach (DVar val in inValues)
                                        {
                                            // An unmatched value is stored as -1 in the choice
                                            // list; it is not rejected.
                                            choiceIDs[i++] = GetAnswerIndexFromValue(inQuesIdx, val);
                                        }
                                        success = true;
                                    }
                                    break;
                                }

                            case eULQuestionType.eqtScale:
                                if (scalarParam)
                                {
                                    try
                                    {
                                        // The conversion may throw for a value that is not
                                        // numeric; that leaves success false and the failure is
                                        // traced.
                                        tempStr = ((int)inValues[0]).ToString();
                                        success = true;
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;

                            case eULQuestionType.eqtNoQuestion:
                            case eULQuestionType.eqtExpression:
                                success = true;
                                // Expression and non-question values are always accepted, whatever
                                // their length, and only the first value is stored.
                                tempStr = inValues[0].ToString();
                                break;

                            case eULQuestionType.eqtFreeText:
                            {
                                if (scalarParam)
                                {
                                    success = true;
                                    tempStr = mSurvey.FormatResponse(inValues[0]);
                                }
                                break;
                            }

                            case eULQuestionType.eqtListSource:
                            {
                                if (arrayParam)
                                {
                                    int i = 0;
                                    tempStrArr = new String[inValues.Length];

                                    foreach (DVar val in inValues)
                                    {
                                        tempStrArr[i++] = val.ToString();
                                    }
                                    success = true;
                                }
                                break;
                            }

                            case eULQuestionType.eqtDateTime:
                                if (scalarParam)
                                {
                                    try
                                    {
                                        DVar d = inValues[0];
                                        // FixTime adjusts the value before it is stored as UTC
                                        // file time, the form MegaGetAnswer reads back.
                                        tempStr = mSurvey.FixTime((DateTime)d).ToFileTimeUtc().ToString();
                                        success = true;
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;

                            case eULQuestionType.eqtNumeric:
                                if (scalarParam)
                                {
                                    try
                                    {
                                        tempDec = (decimal)inValues[0];
                                        success = true;
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;

                            case eULQuestionType.eqtMatrix:
                            {
                                if (arrayParam)
                                {
                                    int i = 0;
                                    if (inTopicIndex != null)
                                    {
                                        // With a topic, the current values are read (true is
                                        // passed as the last argument) and only that topic's slot
                                        // is changed, so the other topics keep their answers. A
                                        // value that is not an integer leaves the slot as it was.
                                        numericValues = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterId, true);
                                        int? numericValue = DVar.SafeInt(inValues[0]);
                                        if (numericValue != null)
                                            numericValues[inTopicIndex.Value] = numericValue.Value;
                                    }
                                    else
                                    {
                                        numericValues = new int[inValues.Length];
                                        foreach (DVar val in inValues)
                                        {
                                            int? numericValue = DVar.SafeInt(val);
                                            if (numericValue != null)
                                                numericValues[i++] = numericValue.Value;
                                            else
                                            {
                                                int min, max;
                                                mSurvey.GetRange(inQuesIdx, out min, out max);
                                                // A value that is not an integer is stored as one
                                                // above the range maximum; with a range of 1..5 this
                                                // gives 6.
                                                numericValues[i++] = max + 1;
                                            }
                                        }
                                    }
                                    success = true;
                                }
                            }
                                break;

                            case eULQuestionType.eqtCounters:
                            {
                                if (arrayParam)
                                {
                                    if (inTopicIndex != null)
                                    {
                                        numericValues = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterId, true);
                                        int? numericValue = DVar.SafeInt(inValues[0]);
                                        if (numericValue != null)
                                            numericValues[inTopicIndex.Value] = numericValue.Value;
                                    }
                                    else
                                    {
                                        int i = 0;
                                        numericValues = new int[inValues.Length];
                                        foreach (DVar val in inValues)
                                        {
                                            int? numericValue = DVar.SafeInt(val);
                                            if (numericValue != null)
                                                numericValues[i++] = numericValue.Value;
                                            else
                                                numericValues[i++] = -1;
                                        }
                                    }
                                    success = true;
                                }
                                break;
                            }

                            case eULQuestionType.eqtMultiTopics:
                            {
                                if (arrayParam)
                                {
                                    if (inTopicIndex != null)
                                    {
                                        choiceIDs = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterId, true);
                                        choiceIDs[inTopicIndex.Value] = GetAnswerIndexFromValue(inQuesIdx, inValues[0]);
                                    }
                                    else
                                    {
                                        int i = 0;
                                        choiceIDs = new int[inValues.Length];
                                        foreach (DVar val in inValues)
                                        {
                                            choiceIDs[i++] = GetAnswerIndexFromValue(inQuesIdx, val);
                                        }
                                    }
                                    success = true;
                                }
                                break;
                            }

                            case eULQuestionType.eqtMultiNumeric:
                            {
                                if (arrayParam)
                                {
                                    if (inTopicIndex != null)
                                    {
                                        tempDecArr = mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, iterId, true);
                                        decimal? tempDecArrVal = DVar.SafeDec(inValues[0]);
                                        if (tempDecArrVal != null)
                                            tempDecArr[inTopicIndex.Value] = tempDecArrVal.Value;
                                    }
                                    else
                                    {
                                        int i = 0;
                                        tempDecArr = new decimal[inValues.Length];
                                        foreach (DVar val in inValues)
                                        {
                                            decimal? tempDecArrVal = DVar.SafeDec(val);
                                            if (tempDecArrVal != null)
                                                tempDecArr[i++] = tempDecArrVal.Value;
                                            else
                                                tempDecArr[i++] = kMissingDecimal;
                                        }
                                    }
                                    success = true;
                                }
                                break;
                            }
                            case eULQuestionType.eqtMultiText:
                            case eULQuestionType.eqtGPSQuestion:
                                {
                                    if (arrayParam)
                                    {
                                        if (inTopicIndex != null)
                                        {
                                            tempStrArr = mSurvey.SubjectAnswerChoicesString(inQuesIdx, iterId, true);
                                            tempStrArr[inTopicIndex.Value] = mSurvey.FormatResponse(inValues[0]);
                                        }
                                        else
                                        {
                                            int i = 0;
                                            tempStrArr = new String[inValues.Length];
                                            foreach (DVar val in inValues)
                                            {
                                                tempStrArr[i++] = mSurvey.FormatResponse(val);
                                            }
                                        }
                                        success = true;
                                    }
                                break;
                                }
                            case eULQuestionType.eqtMultiTopicsSelect:
                            {
                                // This type can only be set one topic at a time; without a topic
                                // success stays false and the failure is traced.
                                if (arrayParam && inTopicIndex != null)
                                {
                                    int i = 0;
                                    choiceIDs = new int[inValues.Length];
                                    foreach (DVar val in inValues)
                                    {
                                        choiceIDs[i++] = GetAnswerIndexFromValue(inQuesIdx, val);
                                    }
                                    success = true;
                                }
                                break;
                            }
                        }

                        if (success)
                        {
                            // Single-choice answers are saved as a chosen id together with the
                            // additional text, not as raw data.
                            if (type == eULQuestionType.eqtAmerican && tempStr != null)
                            {
                                mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, new int[] {Int32.Parse(tempStr)}, inAdditionalData,
                                                                   iterId);
                                ret = true;
                            }
                            else if (type == eULQuestionType.eqtNumeric)
                            {
                                mSurvey.SetSubjectAnswerChoicesDecimal(inQuesIdx, new decimal[] {tempDec}, iterId);
                                ret = true;
                            }
                            else if (scalarParam && tempStr != null)
                            {
                                mSurvey.SetSubjectAnswerData(inQuesIdx, tempStr, inAdditionalData, iterId);
                                ret = true;
                            }
                            // The array step runs after the scalar step. It chooses the store by
                            // response type, and each branch writes only when its matching temp
                            // array was filled, so a scalar type does not write twice.
                            if (arrayParam)
                            {
                                switch (mSurvey.GetResponseType(inQuesIdx))
                                {
                                    case eQResponseType.MultiIDs:
                                    {
                                        if (choiceIDs != null)
                                        {
                                            mSurvey.SetSubjectAnswerChoicesIDs(inQuesIdx, choiceIDs, inAdditionalData, iterId);
                                            ret = true;
                                        }
                                        break;
                                    }

                                    case eQResponseType.MultiNums:
                                    {
                                        if (numericValues != null)
                                        {
                                            mSurvey.SetSubjectAnswerChoicesNumeric(inQuesIdx, numericValues, iterId);
                                            ret = true;
                                        }
                                        break;
                                    }

                                    case eQResponseType.MultiDecimals:
                                    {
                                        if (tempDecArr != null)
                                        {
                                            mSurvey.SetSubjectAnswerChoicesDecimal(inQuesIdx, tempDecArr, iterId);
                                            ret = true;
                                        }
                                        break;
                                    }

                                    case eQResponseType.MultiTexts:
                                    {
                                        if (tempStrArr != null)
                                        {
                                            mSurvey.SetSubjectAnswerChoicesString(inQuesIdx, tempStrArr, iterId);
                                            ret = true;
                                        }
                                        break;
                                    }

                                    case eQResponseType.ValueDisplay:
                                    {
                                        if (tempStrArr != null)
                                        {
                                            mSurvey.SetSubjectAnswerValueDisplay(inQuesIdx, tempStrArr, inAdditionalData, iterId);
                                            ret = true;
                                        }
                                        break;
                                    }
                                    case eQResponseType.MultiMultiIDs:
                                    {
                                        if (choiceIDs != null && inTopicIndex != null)
                                        {
                                            // The topic index picks which row of selections
                                            // choiceIDs replaces.
                                            mSurvey.SetSubjectAnswerChoicesMultiIDs(inQuesIdx, inTopicIndex.Value, choiceIDs, inAdditionalData,
                                                                                   iterId);
                                            ret = true;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else
                            mSurvey.Trace(
                                string.Format("Could not set Answer of Question[{0}], Choice[{1}] using Values[{2}]",
                                              mSurvey.GetQuestionVarName(inQuesIdx),
                                              inTopicIndex == null ? -1 : inTopicIndex + 1, JoinDVarForDisplay(inValues)));
                    }
                }
            }
            finally
            {
                mSurvey.TreatIsNullAnswersAsNull = origTakeIntoAccount;
            }

            return ret;
        }

        /// <summary>Gets the answer index from the given value according to the specified question index.
        /// If DVar is empty or not of type DVarInt, DVarDecimal or DVarStr return -1</summary>
        private int GetAnswerIndexFromValue(int inQuesIdx, DVar inDVar)
        {
            int res = -1;

            bool revalidate;
            if (inDVar is DVarInt || inDVar is DVarDec)
            {
                res = ((int)inDVar == -1 ? -1 : (int)inDVar - 1);
                return res;
            }

            if (inDVar is DVarStr)
            {
                int answerIdx = mSurvey.GetAnswerIdx(inQuesIdx, (string)inDVar.Value, out revalidate);
                if (answerIdx == -1)
                {
                    DVar converted = inDVar.GetAsType(DVar.eVT.Int);
                    if ((object)converted != null && !converted.IsEmpty)
                        answerIdx = (int)converted.Value - 1;
                }
                res = answerIdx;
            }

            return res;
        }

        /// <summary>
        ///   [!Function-Survey]
        ///   Returns the type of the question (as an enumerator).
        /// </summary>
        /// <param name="inQuesIdx">The index of the question.</param>
        /// <returns> Type of question </returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public eULQuestionType GetQuestionType(int inQuesIdx)
        {
            // Scripts pass a 1-based index; the survey expects it 0-based.
            inQuesIdx--;
            return mSurvey.GetQuestionType(inQuesIdx);
        }

        /// <summary>
        /// Gets the name of the given enum value.
        /// </summary>
        /// <param name="inEnum">The enum value.</param>
        /// <returns></returns>
        public string GetEnumName(Enum inEnum)
        {
            return inEnum.ToString();
        }

        #region Additional Text handling

        /// <summary>
        /// Get the answer additional text (only works in closed questions)
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inAnswerIdentifier">
        /// In a single choice question, and string that contains the index of the selected answer if specified.
        /// In a multiple choice question, a string that contains a comma delimited list of the selected indexes, if specified.
        /// </param>
        /// <returns>
        /// The additional text for the answer (empty string if not found).
        /// </returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AdditionalAnswerText(int inQuesIdx, string inAnswerIdentifier)
        {
            return InnerAdditionalAnswerText(inQuesIdx, null, inAnswerIdentifier, null, null);
        }

        /// <summary>
        /// Get the answer additional text for a closed question with the given iteration id
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inAnswerIdentifier">
        /// In a single choice question, this string is the index of the selected answer, if specified.
        /// In a multiple choice question, a string that contains a comma separated list of the selected answer, if specified.
        /// </param>
        /// <param name="inIter">The iteration id. See IterIDFromUserIterIdx</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AdditionalAnswerTextIter(int inQuesIdx, string inAnswerIdentifier, string inIter)
        {
            return InnerAdditionalAnswerText(inQuesIdx, null, inAnswerIdentifier, null, inIter);
        }

        /// <summary>
        /// Get the answer additional text for a closed question with the given user iteration index
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inAnswerIdentifier">
        /// In a single choice question, this string is the index of the selected answer, if specified.
        /// In a multiple choice question, a string that contains a comma separated list of the selected answer, if specified.
        /// </param>
        /// <param name="inIter">The user iteration id (1 based). 
        /// See UserIterIdx - when inside a repetition question this is the index of the repetition, starting with 1.
        /// Use UserIterIdxIter to determine iteration id</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string AdditionalAnswerTextIter(int inQuesIdx, string inAnswerIdentifier, int inIter)
        {
            return InnerAdditionalAnswerText(inQuesIdx, null, inAnswerIdentifier, inIter, null);
        }

        /// <summary>
        /// Get the additional text from a topic in a question (a question that has textable topics)
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inTopicIndex">Index of the topic (1 based).</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string TopicAdditionalText(int inQuesIdx, int inTopicIndex)
        {
            return InnerAdditionalAnswerText(inQuesIdx, inTopicIndex, null, null, null);
        }

        /// <summary>
        /// Get the additional text from a topic in a question (a question that has textable topics) and the given iteration id
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inTopicIndex">Index of the topic (1 based).</param>
        /// <param name="inIter">The iteration id. See IterIDFromUserIterIdx.</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string TopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, string inIter)
        {
            return InnerAdditionalAnswerText(inQuesIdx, inTopicIndex, null, null, inIter);
        }

        /// <summary>
        /// Get the additional text from a topic in a question (a question that has textable topics) and the given user iteration index
        /// </summary>
        /// <param name="inQuesIdx">Index of the ques.</param>
        /// <param name="inTopicIndex">Index of the topic (1 based).</param>
        /// <param name="inIter">The user iteration id (1 based). 
        /// See UserIterIdx - when inside a repetition question this is the index of the repetition, starting with 1.
        /// Use UserIterIdxIter to determine iteration id</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string TopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, int inIter)
        {
            return InnerAdditionalAnswerText(inQuesIdx, inTopicIndex, null, inIter, null);

        }

        /// <summary>
        /// Get the additional text from a topic in a question (a question that has textable topics)
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inTopicIndex">Index of the topic (this might be the index of lineidtopic for MultiNumeric)</param>
        /// <param name="inAnswerIdentifier">
        /// In a single choice question, this string is the index of the selected answer, if specified.
        /// In a multiple choice question, a string that contains a comma separated list of the selected answer, if specified.
        /// This index is 1 based in case of a non-list source question - like in all other UserLogic functions. 
        /// When refering to a list source question or to a topic, this value is refered to as 0 based.
        /// </param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string ChoiceAdditionalAnswerText(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier)
        {
            return InnerAdditionalAnswerText(inQuesIdx, inTopicIndex, inAnswerIdentifier, null, null);

        }

        /// <summary>
        /// Get the additional text from a topic in a question (a question that has textable topics)
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inTopicIndex">Index of the topic (this might be the index of lineidtopic for MultiNumeric)</param>
        /// <param name="inAnswerIdentifier">
        /// In a single choice question, this string is the index of the selected answer, if specified.
        /// In a multiple choice question, a string that contains a comma separated list of the selected answer, if specified.
        /// This index is 1 based in case of a non-list source question - like in all other UserLogic functions. 
        /// When refering to a list source question or to a topic, this value is refered to as 0 based.
        /// </param>
        /// <param name="inIter">The iteration id. See IterIDFromUserIterIdx</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string ChoiceAdditionalAnswerTextIter(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, string inIter)
        {
            return InnerAdditionalAnswerText(inQuesIdx, inTopicIndex, inAnswerIdentifier, null, inIter);

        }

        /// <summary>
        /// Get the additional text from a topic in a question (a question that has textable topics)
        /// </summary>
        /// <param name="inQuesIdx">Index of the question.</param>
        /// <param name="inTopicIndex">Index of the topic (this might be the index of lineidtopic for MultiNumeric)</param>
        /// <param name="inAnswerIdentifier">
        /// In a single choice question, this string is the index of the selected answer, if specified.
        /// In a multiple choice question, a string that contains a comma separated list of the selected answer, if specified.
        /// This index is 1 based in case of a non-list source question - like in all other UserLogic functions. 
        /// When refering to a list source question or to a topic, this value is refered to as 0 based.
        /// </param>
        /// <param name="inIter">The user iteration id. 
        /// See UserIterIdx - when inside a repetition question this is the index of the repetition, starting with 1.
        /// Use UserIterIdxIter to determine iteration id</param>
        /// <returns></returns>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string ChoiceAdditionalAnswerTextIter(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, int inIter)
        {
            return InnerAdditionalAnswerText(inQuesIdx, inTopicIndex, inAnswerIdentifier, inIter, null);

        }

        /// <summary>
        /// Helper function to AdditionalAnswerText, AdditionalAnswerTextIter, TopicAdditionalText,
        /// </summary>
        /// <param name="qIdx">Index of the question.</param>
        /// <param name="inTopicIdx">Index of the topic.</param>
        /// <param name="inAnswerIdentifier">The answer identifier.</param>
        /// <param name="inUserItertIdx">User iterations index.</param>
        /// <param name="inIter">The iterator.</param>
        /// <returns>The additional answer text</returns>
        private string InnerAdditionalAnswerText(int qIdx, int? inTopicIdx, string inAnswerIdentifier, int? inUserItertIdx, string inIter)
        {
            // The iteration id is resolved before the index is made 0-based, as in the answer
            // methods.
            string iterId = GetIterID(qIdx, inUserItertIdx, inIter);
            qIdx--;

            if (inTopicIdx != null)
                inTopicIdx = inTopicIdx.Value - 1;

            // For questions other than list-source, the answer identifier holds one or more
            // comma-separated 1-based indexes, each made 0-based and written in XML form ("3"
            // becomes "0"-based "2"). List-source identifiers are passed on as they are.
            if (mSurvey.GetQuestionType(qIdx) != eULQuestionType.eqtListSource && !String.IsNullOrEmpty(inAnswerIdentifier))
            {
                string[] parts = inAnswerIdentifier.Split(',');
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = XmlConvert.ToString(Int32.Parse(parts[i]) - 1);
                inAnswerIdentifier = String.Join(",", parts);
            }

            return mSurvey.GetSubjectAnswerOtherSpec(qIdx, inTopicIdx, inAnswerIdentifier, iterId);

        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetTopicAdditionalText(int inQuesIdx, int inTopicIndex, string inAdditionalText)
        {
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, inTopicIndex, null, null, inAdditionalText, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetTopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, string inIter, string inAdditionalText)
        {
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, inTopicIndex, null, inIter, inAdditionalText, null);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetTopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, int inIter, string inAdditionalText)
        {
            return SetAnswerWithAdditionalTextsInner(inQuesIdx, inTopicIndex, inIter, null, inAdditionalText, null);
        }

        #endregion Additional Text handling
    }
}
