/*
 * Lets survey scripts compare, check, set and clear question answers, read and write GPS answers,
 * and show or hide answers and topics. Each public method takes 1-based question, answer, topic
 * and iteration numbers, converts them to the 0-based indices and iteration IDs that mSurvey uses,
 * and passes the call on. GetIterID turns an iteration number, or a comma-separated path of
 * numbers, into an iteration ID, and returns null when neither is given. InnerEquals reads the
 * stored answer for that iteration and picks a comparison by the question's response type and
 * question type. Callers must resolve the iteration while the question number is still 1-based,
 * because GetIterID subtracts one itself.
 */
using System;

using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {

        #region Utils

        /// <summary>
        /// Compares the stored answer of 1-based question inQuesIdx with inOValue, which may be a
        /// scalar or an int[], decimal[] or string[]. When inIsFullIterProper is true,
        /// inFullIteration is already an iteration ID and is used unchanged, as EqualsAnyIter does.
        /// Otherwise the iteration comes from GetIterID, which may throw for a bad iteration.
        /// Returns true only when the branch chosen for the question's response type and question
        /// type finds a match.
        /// </summary>
        public bool InnerEquals(int inQuesIdx, object inOValue, int? inUserIterIdx, string inFullIteration, bool inIsFullIterProper)
        {
            //get iteration id
            string lIterID = inIsFullIterProper ? inFullIteration : GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

            //convert questID 1based ->0based
            inQuesIdx--;

            //get raw answer data
            string lAnswerRAW = mSurvey.GetSubjectAnswerData(inQuesIdx, lIterID);
            // With no raw data stored for this iteration, nothing is compared and the result is
            // false for every kind of value.
            if (lAnswerRAW == null)
            {
                return false;
            }

            //compare answer data with given 
            bool lRet = false;
            // Shift between the 1-based choice numbers a script passes and the 0-based choice IDs
            // that are stored. Only the multi-select and multi-topic branches under MultiIDs set
            // it to 1.
            int lIdxFix = 0;
            eULQuestionType lQtype = mSurvey.GetQuestionType(inQuesIdx);
            DVar lAnswerRAW_Var = DVar.Create(lAnswerRAW);
            DVar lValueRAW_Var = DVar.Create(inOValue);

            // The Str and Int checks pass true to SupportType and the DaTi check passes false. The
            // array flags are plain type tests. The ValueDisplay branch tests lIsStr before
            // lIsInt, so a value with both flags set is compared as a string there.
            bool lIsStr = lValueRAW_Var.SupportType(DVar.eVT.Str, true);
            bool lIsInt = lValueRAW_Var.SupportType(DVar.eVT.Int, true);
            bool lIsDecimal = inOValue is decimal[];
            bool lIsInts = inOValue is int[];
            bool lIsStrs = inOValue is string[];
            bool lIsDaTi = lValueRAW_Var.SupportType(DVar.eVT.DaTi, false);

            // Stays DateTime.MinValue unless the value supports DaTi. Only the DateTime branch
            // reads it, and that branch is guarded by lIsDaTi.
            DateTime lValueDaTi = DateTime.MinValue;
            if (lIsDaTi)
            {
                lValueDaTi = (DateTime)lValueRAW_Var;
            }

            //response type of question
            eQResponseType lRespType = mSurvey.GetResponseType(inQuesIdx);

            
          
            
            
            // A response type with no case here leaves lRet false.
            switch (lRespType)
            {
                case eQResponseType.ValueDisplay:
                    // ValueDisplay answers are compared only for list-source questions. All other
                    // question types give false.
                    if (eULQuestionType.eqtListSource == lQtype)
                    {
                        // Filled through the out parameter by mSurvey. Only the array branches
                        // below check it for null.
                        ListSourceAnswer[] lLA = null;
                        mSurvey.SubjectAnswerValueDisplay(inQuesIdx, lIterID, out lLA);
                        if (lIsStr)
                        {
                            // A single string matches only when exactly one list answer is stored
                            // and CompareListSourceAnswer accepts it. Two stored items give false
                            // even if one of them is equal.
                            lRet = ((lLA.Length == 1) && CompareListSourceAnswer(inQuesIdx, lLA[0], (string)lValueRAW_Var));
                        }
                        else if (lIsInt)
                        {
                            // The int is turned into its decimal string, so the value 7 is
                            // compared as "7" against the single stored list answer.
                            lRet = ((lLA.Length == 1) && CompareListSourceAnswer(inQuesIdx, lLA[0], ((int)lValueRAW_Var).ToString()));
                        }
                        else if (lIsStrs && (lLA != null) && (lLA.Length == ((string[])inOValue).Length))
                        {
                            // Starts as true and the loop turns it false at the first mismatch.
                            // The lengths already match, so lLA[lI] stays in range.
                            lRet = true;
                            // Items are compared by position: stored {A, B} matches {"A","B"} but
                            // not {"B","A"}.
                            for (int lI = 0; lI < ((string[])inOValue).Length; lI++)
                            {
                                if (!CompareListSourceAnswer(inQuesIdx, lLA[lI], ((string[])inOValue)[lI]))
                                {
                                    lRet = false;
                                    break;
                                }
                            }
                        }
                        else if (lIsInts && (lLA != null) && (lLA.Length == ((int[])inOValue).Length))
                        {
                            lRet = true;
                            // Same positional check as the string array, with each int turned into
                            // its string first.
                            for (int lI = 0; lI < ((int[])inOValue).Length; lI++)
                            {
                                if (!CompareListSourceAnswer(inQuesIdx, lLA[lI], ((int[])inOValue)[lI].ToString()))
                                {
                                    lRet = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        lRet = false;
                    }
                    break;


                case eQResponseType.Single:
                    switch (lQtype)
                    {
                        // The stored value is one less than the number the script passes. For
                        // example, stored 2 matches a value of 3, because 3 - 1 = 2.
                        case eULQuestionType.eqtAmerican: lRet = lAnswerRAW_Var == (lValueRAW_Var - 1); break;
                        case eULQuestionType.eqtYesNo:
                        case eULQuestionType.eqtNumeric:
                        case eULQuestionType.eqtFreeText:
                        case eULQuestionType.eqtScale:
                        case eULQuestionType.eqtExpression:
                            // These single-answer types compare the stored DVar and the given DVar
                            // directly with DVar's == operator, with no index shift.
                            lRet = lAnswerRAW_Var == lValueRAW_Var;
                            break;
                        case eULQuestionType.eqtDateTime:
                            if (lIsDaTi)
                            {
                                try
                                {
                                    // The raw answer is parsed as a 64-bit Windows file time and
                                    // converted to a UTC DateTime. It must equal the value
                                    // exactly, since DateTime equality compares ticks. If parsing
                                    // fails, the exception is caught and lRet stays false.
                                    lRet = DateTime.FromFileTimeUtc(Int64.Parse(lAnswerRAW)) == lValueDaTi;
                                }
                                catch (Exception e)
                                {
                                    e.ToString();
                                }
                            }
                            break;
                        default:
                            lRet = false;
                            break;
                    }
                    break;

                case eQResponseType.MultiIDs:
                    {
                        // The choices are read for lIterID. This branch, MultiNums, MultiDecimals
                        // and MultiTexts all do the same, so they use the iteration resolved
                        // above.
                        int[] lAnsIdxs = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, lIterID, false);

                        switch (lQtype)
                        {
                            // A single int matches only when exactly one choice is stored and it
                            // equals the value minus 1. An int array must have the same length and
                            // match position by position after the shift. For example, stored
                            // {0,2} matches new int[]{1,3} but not {3,1}. Other value kinds leave
                            // false.
                            case eULQuestionType.eqtMultiSelect:
                                lIdxFix = 1;
                                if (lIsInt)
                                {
                                    if (lAnsIdxs == null)
                                    {
                                        lRet = false;
                                    }
                                    else
                                    {
                                        // A null choice list gives false here; the int array
                                        // branch below handles null the same way.
                                        lRet = lAnsIdxs.Length == 1 && (lAnsIdxs[0] == (int)(lValueRAW_Var - lIdxFix));
                                    }
                                }
                                else if (lIsInts)
                                {
                                    if (lAnsIdxs == null)
                                    {
                                        lRet = false;
                                    }
                                    else if (lAnsIdxs.Length != ((int[])inOValue).Length)
                                    {
                                        lRet = false;
                                    }
                                    else
                                    {
                                        lRet = true;
                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {
                                            // Each script number is shifted down by lIdxFix before
                                            // it is compared with the stored 0-based ID.
                                            if (lAnsIdxs[lInd] != (((int[])inOValue)[lInd] - lIdxFix))
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }

                                    }
                                }
                                break;

                            // Under MultiIDs, multi-topic questions accept only int[] or decimal[]
                            // values, each shifted down by one. A single int is not compared and
                            // gives false.
                            case eULQuestionType.eqtMultiTopics:
                                {
                                    lIdxFix = 1;
                                    if (lIsInts)
                                    {
                                        if (lAnsIdxs == null)
                                        {
                                            lRet = false;
                                        }
                                        else if (lAnsIdxs.Length != ((int[])inOValue).Length)
                                        {
                                            lRet = false;
                                        }
                                        else
                                        {
                                            lRet = true;
                                            for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                            {
                                                if (lAnsIdxs[lInd] != (((int[])inOValue)[lInd] - lIdxFix))
                                                {
                                                    lRet = false;
                                                    break;
                                                }

                                            }

                                        }
                                    }
                                    else if (lIsDecimal)
                                    {
                                        if (lAnsIdxs == null)
                                        {
                                            lRet = false;
                                        }
                                        else if (lAnsIdxs.Length != ((decimal[])inOValue).Length)
                                        {
                                            lRet = false;
                                        }
                                        else
                                        {
                                            lRet = true;

                                            for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                            {

                                                // The stored int ID is widened to decimal for the
                                                // comparison. So 3.0m matches stored ID 2, while
                                                // 3.5m never matches any ID.
                                                if (lAnsIdxs[lInd] != (((decimal[])inOValue)[lInd] - lIdxFix))
                                                {
                                                    lRet = false;
                                                    break;
                                                }

                                            }

                                        }

                                    }


                                }
                                break;




                            default:
                                lRet = false;
                                break;
                        }

                    }
                    break;

                // MultiNums values are compared as stored, with no index shift. The same
                // multi-topic question type is handled differently here than under MultiIDs; the
                // response type decides which comparison applies.
                case eQResponseType.MultiNums:
                    {
                        int[] lAnsIdxs = mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, lIterID, false);
                        switch (lQtype)
                        {
                            case eULQuestionType.eqtMultiNumeric:
                            case eULQuestionType.eqtMatrix:
                            case eULQuestionType.eqtGPSQuestion:
                            case eULQuestionType.eqtMultiTopics:
                                if (lIsInts)
                                {
                                    if ((lAnsIdxs != null) && (lAnsIdxs.Length == ((int[])inOValue).Length))
                                    {
                                        lRet = true;

                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {

                                            if (lAnsIdxs[lInd] != ((int[])(inOValue))[lInd])
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }
                                    }
                                }
                                // A value cannot be both int[] and decimal[], so at most one of
                                // these two blocks sets lRet.
                                if (lIsDecimal)
                                {
                                    if ((lAnsIdxs != null) && (lAnsIdxs.Length == ((decimal[])inOValue).Length))
                                    {
                                        lRet = true;

                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {

                                            // Each stored int is widened to decimal, so the
                                            // decimal 4.0m matches a stored 4.
                                            if (lAnsIdxs[lInd] != ((decimal[])(inOValue))[lInd])
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }
                                    }
                                }
                                break;

                            default:
                                lRet = false;
                                break;
                        }



                    }
                    break;

                // The stored answers are decimals. For an int[] value each stored decimal is cast
                // to int, which truncates toward zero, so stored 2.7 matches 2. A stored value
                // outside the int range makes the cast throw OverflowException.
                case eQResponseType.MultiDecimals:
                    {
                        decimal[] lAnsIdxs = mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, lIterID, false);
                        switch (lQtype)
                        {
                            case eULQuestionType.eqtMultiNumeric:
                                if (lIsInts)
                                {
                                    if ((lAnsIdxs != null) && (lAnsIdxs.Length == ((int[])inOValue).Length))
                                    {
                                        lRet = true;

                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {

                                            if ((int)lAnsIdxs[lInd] != ((int[])(inOValue))[lInd])
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }
                                    }
                                }
                                else if (lIsDecimal)
                                {
                                    if ((lAnsIdxs != null) && (lAnsIdxs.Length == ((decimal[])inOValue).Length))
                                    {
                                        lRet = true;

                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {

                                            if (lAnsIdxs[lInd] != ((decimal[])(inOValue))[lInd])
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }
                                    }
                                }
                                break;

                            // GPS answers under MultiDecimals are compared only against a
                            // decimal[] of the same length, element by element and exactly. Any
                            // other value kind gives false.
                            case eULQuestionType.eqtGPSQuestion:
                                if (lIsDecimal)
                                {
                                    if ((lAnsIdxs != null) && (lAnsIdxs.Length == ((decimal[])inOValue).Length))
                                    {
                                        lRet = true;

                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {

                                            if (lAnsIdxs[lInd] != ((decimal[])(inOValue))[lInd])
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }
                                    }
                                }
                                break;

                            default:
                                lRet = false;
                                break;
                        }
                    }
                    break;

                // Only multi-text questions with a string[] value are compared. The lengths must
                // match and the order matters.
                case eQResponseType.MultiTexts:
                    {
                        string[] lAnsIdxs = mSurvey.SubjectAnswerChoicesString(inQuesIdx, lIterID, false);
                        switch (lQtype)
                        {
                            case eULQuestionType.eqtMultiText:
                                if (lIsStrs)
                                {
                                    if ((lAnsIdxs != null) && (lAnsIdxs.Length == ((string[])inOValue).Length))
                                    {
                                        lRet = true;

                                        for (int lInd = 0; lInd < lAnsIdxs.Length; lInd++)
                                        {

                                            // The comparison ignores case, so a stored "Yes"
                                            // matches "YES". Leading or trailing spaces still
                                            // count.
                                            if (string.Compare(lAnsIdxs[lInd], ((string[])(inOValue))[lInd], true) != 0)
                                            {
                                                lRet = false;
                                                break;
                                            }

                                        }
                                    }
                                }
                                break;

                            default:
                                lRet = false;
                                break;
                        }
                    }
                    break;
            }

            // Stays false on every path that found no match or had no branch for the value kind.
            return lRet;
        }





        #endregion Utils


        #region QRefDomain

        /// <summary>
        /// Gets every iteration ID of the question (0-based index) and tests each one with
        /// InnerEquals, stopping at the first match. A null or empty list gives false.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool EqualsAnyIter(int inQuesIdx, object inValue)
        {

           

            bool lRet = false;

            string[] lIterIDs = mSurvey.GetAllPossibleIterations(inQuesIdx - 1);

            if (lIterIDs != null)
            {
                foreach (string lIterID in lIterIDs)
                {
                    // Passes the 1-based question number because InnerEquals subtracts one itself.
                    // The true flag makes InnerEquals use lIterID as an ID rather than resolve it
                    // again.
                    if (InnerEquals(inQuesIdx, inValue,null,lIterID,true))
                    {
                        lRet = true;
                        break;
                    }

                }
            }

            return lRet;
        }


        /// <summary>
        /// No iteration is given, so GetIterID returns null and WasAnswered gets a null iteration
        /// ID. The null flag leaves the treatment of null answers to WasAnswered.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool Answered(int inQuesIdx)
        {
            return InnerAnswered(inQuesIdx, null, null, null);
        }

        /// <summary>
        /// Same as the one-argument form, but the caller's null-handling flag is passed through.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool Answered(int inQuesIdx, bool inNullDoesNotCount)
        {
            return InnerAnswered(inQuesIdx, null, null, inNullDoesNotCount);
        }

        /// <summary>
        /// Negates the one-argument Answered, so the null-handling flag passed on is null.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotAnswered(int inQuesIdx)
        {
            return !Answered(inQuesIdx);
        }

        /// <summary>
        /// inIterIdx is 1-based. GetIterID throws when no iteration ID exists for it.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AnsweredIter(int inQuesIdx, int inIterIdx)
        {
            return InnerAnswered(inQuesIdx, inIterIdx, null, null);

        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AnsweredIter(int inQuesIdx, int inIterIdx, bool inNullDoesNotCount)
        {
            return InnerAnswered(inQuesIdx, inIterIdx, null, inNullDoesNotCount);
        }

        /// <summary>
        /// Negates the two-argument AnsweredIter, so the null-handling flag is null here as well.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool NotAnsweredIter(int inQuesIdx, int inIterIdx){
            return !AnsweredIter(inQuesIdx, inIterIdx);
        }

        /// <summary>
        /// GetIterID gets the 1-based question number, and WasAnswered gets the 0-based one.
        /// </summary>
        private bool InnerAnswered(int inQuesIdx, int? inUserIterIdx, string inFullIteration, bool? inNullDoesNotCount)
        {
            return mSurvey.WasAnswered(inQuesIdx - 1, GetIterID(inQuesIdx, inUserIterIdx, inFullIteration), inNullDoesNotCount);
        }


        /// <summary>
        /// Checks every iteration in mSurvey, so no iteration ID is resolved here.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AnsweredAnyIter(int inQuesIdx)
        {
            return InnerAnsweredAnyIter(inQuesIdx, null);
        }

        /// <summary>
        /// The flag is passed on unchanged. It is null when the one-argument overload is used.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AnsweredAnyIter(int inQuesIdx, bool inTakeNullIntoAccount)
        {
            return InnerAnsweredAnyIter(inQuesIdx, inTakeNullIntoAccount);
        }

        private bool InnerAnsweredAnyIter(int inQuesIdx, bool? inTakeNullIntoAccount)
        {
            return mSurvey.WasAnsweredAnyIteration(inQuesIdx - 1, inTakeNullIntoAccount);
        }



        /// <summary>
        /// Resolves an iteration ID for the 1-based question number. A numeric iteration wins over
        /// the string, and the string is then ignored. When neither is given, null is returned and
        /// no exception is thrown.
        /// </summary>
        private string GetIterID(int inQuesIdx, int? inUserIterIdx, string inFullIteration)
        {
            string lRet = null;
            // Only a supplied iteration number takes this branch. The number is 1-based, so 3
            // looks up index 2.
            if (inUserIterIdx.HasValue && (inUserIterIdx != null))
            {
                lRet = mSurvey.GetIterationIdByIdx(inQuesIdx - 1, inUserIterIdx.Value - 1);
                if (string.IsNullOrEmpty(lRet))
                {
                    throw new Exception(string.Format("Bad iteration supplied, Iter[{0}] ", inUserIterIdx.Value));
                }
            }
            else if (!string.IsNullOrEmpty(inFullIteration))
            {
                // A comma means a nested iteration path. For example, "2,3" becomes the 0-based
                // array {1,2}. int.Parse throws FormatException on a non-numeric or empty part, as
                // in "2,,3".
                if (inFullIteration.IndexOf(",") != -1)
                {
                    string[] lSplit = inFullIteration.Split(new char[] { ',' });
                    int[] lSplitInt = new int[lSplit.Length];
                    for (int i = 0; i < lSplitInt.Length; i++)
                    {
                        lSplitInt[i] = int.Parse(lSplit[i]) - 1;
                    }

                    lRet = mSurvey.GetIterationIdByIdx(inQuesIdx - 1, lSplitInt);
                }
                else
                {
                    // A single number such as "4" is still passed as a one-element array, here
                    // {3}.
                    lRet = mSurvey.GetIterationIdByIdx(inQuesIdx - 1, new int[] { int.Parse(inFullIteration) - 1 });
                }



                // A path that resolves to no ID throws, naming the string as the caller gave it.
                if (string.IsNullOrEmpty(lRet))
                {
                    throw new Exception(string.Format("Bad iteration supplied, Iter[{0}] ", inFullIteration));
                }
            }

            return lRet;
        }


        #endregion QRefDomain

        #region QRef GPS

        
        /// <summary>
        /// Passes the address text to mSurvey unchanged and returns its coordinates.
        /// </summary>
        public ISimpleCoordinates LocateAddress(string inAddress)
        {
            return mSurvey.LocateAddress(inAddress);
        }

        
        public string[] GetAddressInfo(ISimpleCoordinates inCoords)
        {
            return new string[0];
        }

        /// <summary>
        /// Sets all given coordinates on the question for the iteration GetIterID resolves from no
        /// arguments, which is null. Every GPS setter funnels into GPSSetAnswerIterInner.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void GPSSetAnswers(int inQuesIdx, params ISimpleCoordinates[] inCoords)
        {
            GPSSetAnswerIterInner(inQuesIdx, null, null, inCoords);
        }


        /// <summary>
        /// inIter is a 1-based iteration number.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void GPSSetAnswersIter(int inQuesIdx, int inIter, params ISimpleCoordinates[] inCoords)
        {
            GPSSetAnswerIterInner(inQuesIdx, inIter, null, inCoords);
        }

        /// <summary>
        /// inFullIteration is a comma-separated path of 1-based iteration numbers, such as "1,2".
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void GPSSetAnswersIter(int inQuesIdx, string inFullIteration, params ISimpleCoordinates[] inCoords)
        {
            GPSSetAnswerIterInner(inQuesIdx, null, inFullIteration, inCoords);
        }

        /// <summary>
        /// Wraps the single coordinate in a one-element array so it takes the same path as the
        /// multi-coordinate setters.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void GPSSetAnswer(int inQuesIdx, ISimpleCoordinates inCoords)
        {
            GPSSetAnswerIterInner(inQuesIdx, null, null, new ISimpleCoordinates[] { inCoords });
        }

        [QRef(QRefAttribute.eType.Question)]
        public void GPSSetAnswerIter(int inQuesIdx, int inIter, ISimpleCoordinates inCoords)
        {
            GPSSetAnswerIterInner(inQuesIdx, inIter, null, new ISimpleCoordinates[] { inCoords });
        }

        [QRef(QRefAttribute.eType.Question)]
        public void GPSSetAnswerIter(int inQuesIdx, string inIter, ISimpleCoordinates inCoords)
        {
            GPSSetAnswerIterInner(inQuesIdx, null, inIter, new ISimpleCoordinates[] { inCoords });
        }


        /// <summary>
        /// Resolves the iteration while the question number is still 1-based, then shifts it to
        /// 0-based for mSurvey.
        /// </summary>
        private void GPSSetAnswerIterInner(int inQuesIdx, int? inIter, string inFullIteration, params ISimpleCoordinates[] inCoords)
        {
            string lIterId = GetIterID(inQuesIdx, inIter, inFullIteration);
            inQuesIdx--;

            mSurvey.GPSSetAnswer(inQuesIdx, lIterId, inCoords);
        }

        /// <summary>
        /// Reads one coordinate for the question with no iteration given. The iteration overloads
        /// differ only in how the iteration is named.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public ISimpleCoordinates GPSAnswer(int inQuesIdx)
        {
            return GPSAnswerIterInner(inQuesIdx, null, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public ISimpleCoordinates GPSAnswerIter(int inQuesIdx, int inIter)
        {
            return GPSAnswerIterInner(inQuesIdx, inIter, null);
        }
        [QRef(QRefAttribute.eType.Question)]
        public ISimpleCoordinates GPSAnswerIter(int inQuesIdx, string inFullIteration)
        {
            return GPSAnswerIterInner(inQuesIdx, null, inFullIteration);
        }
        /// <summary>
        /// Returns every stored coordinate for the question at the comma-separated iteration path.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public ISimpleCoordinates[] GPSAnswersIter(int inQuesIdx, string inFullIteration)
        {
            return GPSAnswersIterInner(inQuesIdx, null, inFullIteration);
        }
        /// <summary>
        /// Same order of steps as the setter: resolve the iteration first, then decrement the
        /// question number.
        /// </summary>
        private ISimpleCoordinates GPSAnswerIterInner(int inQuesIdx, int? inIter, string inFullIteration)
        {
            string lIterId = GetIterID(inQuesIdx, inIter, inFullIteration);
            inQuesIdx--;

            return mSurvey.GetGPSAnswer(inQuesIdx, lIterId);
        }

        [QRef(QRefAttribute.eType.Question)]
        public ISimpleCoordinates[] GPSAnswers(int inQuesIdx)
        {
            return GPSAnswersIterInner(inQuesIdx, null, null);
        }

        [QRef(QRefAttribute.eType.Question)]
        public ISimpleCoordinates[] GPSAnswersIter(int inQuesIdx, int inIter)
        {
            return GPSAnswersIterInner(inQuesIdx, inIter, null);
        }

        /// <summary>
        /// Array form of GPSAnswerIterInner, reading every coordinate stored for the iteration.
        /// </summary>
        private ISimpleCoordinates[] GPSAnswersIterInner(int inQuesIdx, int? inIter, string inFullIteration)
        {
            string lIterId = GetIterID(inQuesIdx, inIter, inFullIteration);
            inQuesIdx--;

            return mSurvey.GetGPSAnswers(inQuesIdx, lIterId);
        }


        #endregion QRef GPS

        #region QRef Visibility

        //UserLogic wants the IDs of things, ViewLogic wants the indices, keep in mind.


        #region Answer Visibility

        [QRef(QRefAttribute.eType.Question)]
        public void SetAnswerVisible(int inQuesIdx, bool inVisible)
        {
            // -1 is passed in place of an answer index. AreAllAnswersVisible queries with the same
            // value.
            inQuesIdx -= 1;
            mSurvey.SetAnserVisible(inQuesIdx, -1, inVisible);
        }

        /// <summary>
        /// When inReset is true, the whole question is first set to the opposite of inVisible, and
        /// only then are the listed answers set. For example, (true, true, 2, 5) hides all answers
        /// and then shows answers 2 and 5. The reset call runs before the decrement because that
        /// overload subtracts one itself.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetAnswerVisible(int inQuesIdx, bool inVisible, bool inReset, params int[] inArray)
        {
            if (inReset)
            {
                SetAnswerVisible(inQuesIdx, !inVisible);
            }

            inQuesIdx -= 1;
            // A null or empty list changes nothing beyond the optional reset.
            if ((inArray != null) && (inArray.Length != 0))
            {
                foreach (int lAnsIdx in inArray)
                {
                    // Each listed answer number is 1-based and is shifted to 0-based for mSurvey.
                    mSurvey.SetAnserVisible(inQuesIdx, lAnsIdx - 1, inVisible);
                }
            }
        }

        /// <summary>
        /// Question and answer numbers are both 1-based.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetAnswerVisible(int inQuesIdx, int inAnswerIdx, bool inVisible)
        {
            inQuesIdx -= 1;
            inAnswerIdx -= 1;
            mSurvey.SetAnserVisible(inQuesIdx, inAnswerIdx, inVisible);
        }

        
        /// <summary>
        /// Returns mSurvey's visibility for the 0-based answer of the 0-based question.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsAnswerVisible(int inQuesIdx, int inAnswerIdx)
        {
            inQuesIdx -= 1;
            inAnswerIdx -= 1;
            return mSurvey.IsAnswerVisible(inQuesIdx, inAnswerIdx);
        }

        
        /// <summary>
        /// Returns mSurvey's header check for the answer, using the same 1-based to 0-based shift.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsAnswerHeader(int inQuesIdx, int inAnswerIdx)
        {
            
            inQuesIdx -= 1;
            inAnswerIdx -= 1;
            return mSurvey.IsAnswerHeader(inQuesIdx, inAnswerIdx);
        }

        
        /// <summary>
        /// Queries with -1 as the answer index, the same value the question-wide setter uses.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AreAllAnswersVisible(int inQuesIdx)
        {
            inQuesIdx -= 1;
            return mSurvey.IsAnswerVisible(inQuesIdx, -1);
        }

        
        /// <summary>
        /// Delegates to mSurvey with the 0-based question index, without an answer index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsAnyAnswerVisible(int inQuesIdx)
        {
            inQuesIdx -= 1;

            return mSurvey.AnyAnswerVisible(inQuesIdx);
        }

        

        #endregion


        #region Topic Visibility

        /// <summary>
        /// Topic counterpart of the question-wide answer setter, passing -1 as the topic index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicVisible(int inQuesIdx, bool inVisible)
        {
            inQuesIdx -= 1;
            mSurvey.SetTopicVisible(inQuesIdx, -1, inVisible);
        }

        /// <summary>
        /// Same reset-then-set order as SetAnswerVisible. The reset goes through the two-argument
        /// overload before this method decrements inQuesIdx.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicVisible(int inQuesIdx, bool inVisible, bool inReset, params int[] inArray)
        {
            if (inReset)
            {
                SetTopicVisible(inQuesIdx, !inVisible);
            }

            inQuesIdx -= 1;
            if ((inArray != null) && (inArray.Length != 0))
            {
                foreach (int lAnsIdx in inArray)
                {
                    // Topic numbers in the list are 1-based and shifted down by one.
                    mSurvey.SetTopicVisible(inQuesIdx, lAnsIdx - 1, inVisible);
                }
            }
        }




        /// <summary>
        /// Question and topic numbers are both 1-based.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicVisible(int inQuesIdx, int inTopicIdx, bool inVisible)
        {
            inQuesIdx -= 1;
            inTopicIdx -= 1;

            mSurvey.SetTopicVisible(inQuesIdx, inTopicIdx, inVisible);
        }

        
        /// <summary>
        /// Returns mSurvey's visibility for the 0-based topic of the 0-based question.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsTopicVisible(int inQuesIdx, int inTopicIdx)
        {
            inQuesIdx -= 1;
            inTopicIdx -= 1;
            return mSurvey.IsTopicVisible(inQuesIdx, inTopicIdx);
        }


        
        //Topic answer
        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, bool inVisible, bool inReset, params int[] inArray)
        {
            // Both numbers are shifted before the reset, because the reset below calls mSurvey
            // directly and not through an overload that would subtract one again.
            inQuesIdx -= 1;
            inTopicIdx -= 1;

            if (inReset)
            {
                // The reset sets every answer of this topic to the opposite of inVisible, using -1
                // as the answer index.
                mSurvey.SetTopicAnswerVisible(inQuesIdx, inTopicIdx, -1, !inVisible);
            }

            if ((inArray != null) && (inArray.Length != 0))
            {
                foreach (int lAnsIdx in inArray)
                {
                    mSurvey.SetTopicAnswerVisible(inQuesIdx, inTopicIdx, lAnsIdx - 1, inVisible);
                }
            }
        }

        
        /// <summary>
        /// Question, topic and answer numbers are all 1-based.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx, bool inVisible)
        {
            inQuesIdx -= 1;
            inTopicIdx -= 1;

            inAnswerIdx -= 1;

            mSurvey.SetTopicAnswerVisible(inQuesIdx, inTopicIdx, inAnswerIdx, inVisible);
        }

        
        /// <summary>
        /// Returns mSurvey's visibility for one answer within one topic, after shifting all three
        /// numbers.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx)
        {
            inQuesIdx -= 1;
            inTopicIdx -= 1;

            inAnswerIdx -= 1;

            return mSurvey.IsTopicAnswerVisible(inQuesIdx, inTopicIdx, inAnswerIdx);
        }

        
        /// <summary>
        /// Returns mSurvey's header check for the topic, using the same 1-based to 0-based shift.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsTopicHeader(int inQuesIdx, int inTopicIdx)
        {

            inQuesIdx -= 1;
            inTopicIdx -= 1;

            return mSurvey.IsTopicHeader(inQuesIdx, inTopicIdx);
        }

       

        /// <summary>
        /// Queries with -1 as the topic index, the same value the question-wide topic setter uses.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool AreAllTopicsVisible(int inQuesIdx)
        {
            inQuesIdx -= 1;

            return mSurvey.IsTopicVisible(inQuesIdx, -1);
        }

        
        /// <summary>
        /// Delegates to mSurvey with the 0-based question index, without a topic index.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsAnyTopicVisible(int inQuesIdx)
        {
            inQuesIdx -= 1;

            return mSurvey.AnyTopicVisible(inQuesIdx);
        }

        #endregion

        #endregion

        #region ClearWasAnswered, ClearAnswer and SetAnswer

        //WAS ANSWERED V2
      
        [QRef(QRefAttribute.eType.Question)]
        public void ClearWasAnswered(int inQuesIdx)
        {
            // No iteration is given, so the answered state is cleared for a null iteration ID.
            ClearWasAnsweredInner(inQuesIdx, null, null);            
        }

        [QRef(QRefAttribute.eType.Question)]
        public void ClearWasAnsweredIter(int inQuesIdx, int inIter)
        {
            ClearWasAnsweredInner(inQuesIdx, inIter, null);
            
        }

        /// <summary>
        /// inFullIteration is a comma-separated path of 1-based iteration numbers.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void ClearWasAnsweredIter(int inQuesIdx, string inFullIteration)
        {
            ClearWasAnsweredInner(inQuesIdx, null, inFullIteration);
            
        }

        //DELETE A ANSWER V2

        [QRef(QRefAttribute.eType.Question)]
        public void ClearAnswer(int inQuesIdx)
        {
            // Removes the answer for the iteration resolved from no arguments, which is null.
            ClearAnswerInner(inQuesIdx, null, null);
            
        }
        [QRef(QRefAttribute.eType.Question)]
        public void ClearAnswerIter(int inQuesIdx, int inIter)
        {
            ClearAnswerInner(inQuesIdx, inIter, null);            
        }
        [QRef(QRefAttribute.eType.Question)]
        public void ClearAnswerIter(int inQuesIdx, string inFullIteration)
        {
            ClearAnswerInner(inQuesIdx, null, inFullIteration);
        }



       

        /// <summary>
        /// Resolves the iteration while the question number is still 1-based; GetIterID throws for
        /// a bad iteration. It then clears the answer at the 0-based question.
        /// </summary>
        private void ClearAnswerInner(int inQuesIdx, int? inUserIterIdx, string inFullIteration)
        {
            //get iteration id
            string lIterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            //convert questID 1based ->0based
            inQuesIdx--;

            mSurvey.ClearAnswer(inQuesIdx, lIterID);
        }



        /// <summary>
        /// Forwards to SetAnswerInner with no iteration number and no extra data string. The other
        /// setters pass those only where their signatures take them.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswer(int inQuesIdx, params DVar[] inValues)
        {
            return SetAnswerInner(inQuesIdx, null, null, null, inValues);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerIter(int inQuesIdx, int inIterIdx, params DVar[] inValues)
        {
            return SetAnswerInner(inQuesIdx, inIterIdx, null, null, inValues);
        }


        /// <summary>
        /// inData is passed to SetAnswerInner in the slot for extra data, alongside the answer
        /// values.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerWithAdditional(int inQuesIdx, string inData, params DVar[] inValues)
        {
            return SetAnswerInner(inQuesIdx, null, null, inData, inValues);
        }
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool SetAnswerWithAdditionalIter(int inQuesIdx, int inIterIdx, string inData, params DVar[] inValues)
        {
            return SetAnswerInner(inQuesIdx, inIterIdx, null, inData, inValues);
        }

        /// <summary>
        /// Resolves the iteration, then shifts the question number, in the same order as
        /// ClearAnswerInner. It returns true once ClearWasAnswered returns, and the public wrappers
        /// discard that result.
        /// </summary>
        private bool ClearWasAnsweredInner(int inQuesIdx, int? inUserIterIdx, string inFullIteration)
        {
            //get iteration id
            string lIterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);
            //convert questID 1based ->0based
            inQuesIdx--;

            mSurvey.ClearWasAnswered(inQuesIdx, lIterID);
            return true;
        }

        #endregion
    }
}
