namespace SurveyToGo.UserLogic.Impl
{
  using System;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;
  using SurveyToGo.UserLogic.Interfaces;

  public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable,
    IExecutionMgr, ILanguageMgr, IChildMgr
  {
    #region FilterValues
    
    private void FilterByAnswers(int inQuesIdx, bool inShow, bool inReset, 
      bool inFilterAnswers, params int[] inQuesIndices)
    {
      // Reset puts every answer or topic of the target in the opposite state first, so only items
      // picked by source answers end up as inShow.
      if (inReset)
      {
        if (inFilterAnswers)
        {
          SetAnswerVisible(inQuesIdx, !inShow);
        }
        else
        {
          SetTopicVisible(inQuesIdx, !inShow);
        }
      }
      foreach(int qidx in inQuesIndices)
      {
        // Unanswered source questions are skipped. Indices are 1-based here, and GetQuestionType
        // takes the 0-based form.
        if (Answered(qidx, true))
        {
          eULQuestionType qType = mSurvey.GetQuestionType(qidx - 1);
          switch (qType)
          {
            case eULQuestionType.eqtAmerican:
              {
                try
                {
                  // A single choice answer yields one chosen index, or -1 when none.
                  int aidx = IntAnswerChoiceUserIndexSingleChoice(qidx);
                  if (aidx != -1)
                  {
                    if (inFilterAnswers)
                    {
                      SetAnswerVisible(inQuesIdx, aidx, inShow);
                    }
                    else
                    {
                      SetTopicVisible(inQuesIdx, aidx, inShow);
                    }
                  }
                }
                catch {}
              }
              break;
            case eULQuestionType.eqtMultiSelect:
            case eULQuestionType.eqtRating:
            case eULQuestionType.eqtMultiTopics:
              {
                int[] answers = IntAnswerChoiceUserIndexInt(qidx);
                for(int aidx = 0; aidx < answers.Length; aidx++)
                {
                  try
                  {
                    int ansChoice = (int)
                      IntAnswerChoiceUserIndexChoice(answers, aidx + 1);
                    if (ansChoice != -1)
                    {
                      if (inFilterAnswers)
                      {
                        SetAnswerVisible(inQuesIdx, ansChoice, inShow);
                      }
                      else
                      {
                        SetTopicVisible(inQuesIdx, ansChoice, inShow);
                      }
                    }
                  }
                  catch {}
                }
              }
              break;
            case eULQuestionType.eqtMultiNumeric:
              {
                decimal[] answers = IntAnswerChoiceUserIndexDecimal(qidx);
                for(int aidx = 0; aidx < answers.Length; aidx++)
                {
                  try
                  {
                    int ansChoice = (int)
                      IntAnswerChoiceUserIndexChoice(answers, aidx + 1);
                    if (ansChoice != -1)
                    {
                      if (inFilterAnswers)
                      {
                        SetAnswerVisible(inQuesIdx, ansChoice, inShow);
                      }
                      else
                      {
                        SetTopicVisible(inQuesIdx, ansChoice, inShow);
                      }
                    }
                  }
                  catch {}
                }
              }
              break;
            case eULQuestionType.eqtMultiTopicsSelect:
              {
                int[][] answers = IntArrayAnswerChoiceUserIndexMultiInt(qidx);
                for(int aidx = 0; aidx < answers.Length; aidx++)
                {
                  try
                  {
                    int[] ansChoices = 
                      IntArrayAnswerChoiceUserIndexChoice(answers, aidx + 1);
                    // Each row of a multi-topic select may list several choices; all get the same
                    // visibility in one call.
                    if ((ansChoices != null) && ((int)ansChoices.Length > 0))
                    {
                      if (inFilterAnswers)
                      {
                        SetAnswerVisible(inQuesIdx, inShow, false, ansChoices);
                      }
                      else
                      {
                        SetTopicVisible(inQuesIdx, inShow, false, ansChoices);
                      }
                    }
                  }
                  catch {}
                }
              }
              break;
          }
        }
      }
    }
        
    /// <summary>
    /// Filter Answers by Topics.
    /// Maintain visibility on answers from a
    /// previous filter.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inValues">
    /// Topics to show.
    /// All other topics not included here will be
    /// hidden.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void FilterAnswersByTopics(int inQuesIdx, 
      int inSourceIdx, params int[] inValues)
    {
      FilterAnswersByTopics(inQuesIdx, true, true, inSourceIdx, inValues);
    }
    
    /// <summary>
    /// Filter Topics by Topics.
    /// Maintain visibility on topics from a
    /// previous filter.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inValues">
    /// Topics to show.
    /// All other topics not included here will be
    /// hidden.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void FilterTopicsByTopics(int inQuesIdx, 
      int inSourceIdx, params int[] inValues)
    {
      FilterTopicsByTopics(inQuesIdx, true, true, inSourceIdx, inValues);
    }
        
    /// <summary>
    /// Filter Answers by Topics.
    /// Maintain visibility on answers from a
    /// previous filter unless inReset is set to true.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inShow">
    /// Set Visibility.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inValues">
    /// Topics to be filtered on inSourceIdx.
    /// Default inShow Visibility will be applied
    /// to these topics.
    /// The opposite visibility will be applied to all
    /// other topics not included here.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void FilterAnswersByTopics(int inQuesIdx, 
      bool inShow, int inSourceIdx, params int[] inValues)
    {
      FilterAnswersByTopics(inQuesIdx, inShow, true, inSourceIdx, inValues);
    }
    
    /// <summary>
    /// Filter Topics by Topics.
    /// Maintain visibility on topics from a
    /// previous filter unless inReset is set to true.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inShow">
    /// Set Visibility.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inValues">
    /// Topics to be filtered on inSourceIdx.
    /// Default inShow Visibility will be applied
    /// to these topics.
    /// The opposite visibility will be applied to all
    /// other topics not included here.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void FilterTopicsByTopics(int inQuesIdx, 
      bool inShow, int inSourceIdx, params int[] inValues)
    {
      FilterTopicsByTopics(inQuesIdx, inShow, true, inSourceIdx, inValues);
    }
        
    /// <summary>
    /// Filter Answers by Topics.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inShow">
    /// Set Visibility.
    /// </param>
    /// <param name="inReset">
    /// Resets all topics visibility to 
    /// opisite visibility of inShow.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inValues">
    /// Topics to be filtered on inSourceIdx.
    /// Default inShow Visibility will be applied
    /// to these topics.
    /// The opposite visibility will be applied to all
    /// other topics not included here.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void FilterAnswersByTopics(int inQuesIdx, bool inShow, bool inReset, 
      int inSourceIdx, params int[] inValues)
    {
      FilterByTopics(inQuesIdx, inShow, inReset, inSourceIdx, 
        true, inValues);
    }
    
    /// <summary>
    /// Filter Topics by Topics.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inShow">
    /// Set Visibility.
    /// </param>
    /// <param name="inReset">
    /// Resets all topics visibility to 
    /// opisite visibility of inShow.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inValues">
    /// Topics to be filtered on inSourceIdx.
    /// Default inShow Visibility will be applied
    /// to these topics.
    /// The opposite visibility will be applied to all
    /// other topics not included here.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void FilterTopicsByTopics(int inQuesIdx, bool inShow, bool inReset, 
      int inSourceIdx, params int[] inValues)
    {
      FilterByTopics(inQuesIdx, inShow, inReset, inSourceIdx, 
        false, inValues);
    }
    
    /// <summary>
    /// Filter By Topics.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index whose topics to be filtered.
    /// </param>
    /// <param name="inShow">
    /// Set Visibility.
    /// </param>
    /// <param name="inReset">
    /// Resets all topics visibility to 
    /// opisite visibility of inShow.
    /// </param>
    /// <param name="inSourceIdx">
    /// A Topic Source Question Index
    /// to be use as a filter on inQuesIdx.
    /// </param>
    /// <param name="inFilterAnswers">
    /// boolean indicating if it will filter
    /// answers or topics.
    /// </param>
    /// <param name="inValues">
    /// Topics to be filtered on inSourceIdx.
    /// Default inShow Visibility will be applied
    /// to these topics.
    /// The opposite visibility will be applied to all
    /// other topics not included here.
    /// </param>
    public void FilterByTopics(int inQuesIdx, bool inShow, bool inReset, 
      int inSourceIdx, bool inFilterAnswers, params int[] inValues)
    {
      if (inReset)
      {
        if (inFilterAnswers)
        {
          SetAnswerVisible(inQuesIdx, !inShow);
        }
        else
        {
          SetTopicVisible(inQuesIdx, !inShow);
        }
      }
      // The target is reset even if the source is unanswered, which leaves all items in the reset
      // state.
      if (Answered(inSourceIdx, true))
      {
        //filter answers by entered Topics
        if (inValues != null)
        {
          // Dictionary gives constant-time lookup; duplicate topic values just overwrite the same
          // key.
          Dictionary<int, bool> topics = new Dictionary<int, bool>(inValues.Length);
          foreach(int t in inValues)
          {
            topics[t] = true;
          }
          eULQuestionType qType = mSurvey.GetQuestionType(inSourceIdx - 1);
          switch (qType)
          {
            case eULQuestionType.eqtCounters:
            case eULQuestionType.eqtRating:
            case eULQuestionType.eqtMultiText:
            case eULQuestionType.eqtMultiTopics:
              {
                int[] answers = IntAnswerChoiceUserIndexInt(inSourceIdx);
                for(int aidx = 0; aidx < answers.Length; aidx++)
                {
                  try
                  {
                    int ansChoice = (int)
                      IntAnswerChoiceUserIndexChoice(answers, aidx + 1);
                    if ((ansChoice != -1) && (topics.ContainsKey(ansChoice)))
                    {
                      if (inFilterAnswers)
                      {
                        // The target item is the source row (aidx+1), not the chosen value. The
                        // row is shown when its answer is one of inValues.
                        SetAnswerVisible(inQuesIdx, aidx + 1, inShow);
                      }
                      else
                      {
                        SetTopicVisible(inQuesIdx, aidx + 1, inShow);
                      }
                    }
                  }
                  catch {}
                }
              }
              break;
            case eULQuestionType.eqtMultiNumeric:
              {
                decimal[] answers = IntAnswerChoiceUserIndexDecimal(inSourceIdx);
                for(int aidx = 0; aidx < answers.Length; aidx++)
                {
                  try
                  {
                    int ansChoice = (int)
                      IntAnswerChoiceUserIndexChoice(answers, aidx + 1);
                    if ((ansChoice != -1) && (topics.ContainsKey(ansChoice)))
                    {
                      if (inFilterAnswers)
                      {
                        SetAnswerVisible(inQuesIdx, aidx + 1, inShow);
                      }
                      else
                      {
                        SetTopicVisible(inQuesIdx, aidx + 1, inShow);
                      }
                    }
                  }
                  catch {}
                }
              }
              break;
            case eULQuestionType.eqtMultiTopicsSelect:
              {
                int[][] answers = IntArrayAnswerChoiceUserIndexMultiInt(inSourceIdx);
                for(int aidx = 0; aidx < answers.Length; aidx++)
                {
                  try
                  {
                    int[] ansChoices = 
                      IntArrayAnswerChoiceUserIndexChoice(answers, aidx + 1);
                    if ((ansChoices != null) && ((int)ansChoices.Length > 0))
                    {
                      //the actual answer may have multiple topics
                      //so we only need to add it once
                      foreach(int ansChoice in ansChoices)
                      {
                        if (topics.ContainsKey(ansChoice))
                        {
                          if (inFilterAnswers)
                          {
                            SetAnswerVisible(inQuesIdx, aidx + 1, inShow);
                          }
                          else
                          {
                            SetTopicVisible(inQuesIdx, aidx + 1, inShow);
                          }
                          // One matching choice is enough for the row, so further choices are not
                          // checked.
                          break;
                        }
                      }
                    }
                  }
                  catch {}
                }
              }
              break;
          }
        }
      }
    }
    #endregion
        
    #region Survey Vars
    public bool IsEmulator
    {
      get
      {
        return mSurvey.IsEmulator;
      }
    }

    public bool IsDummyDataGenerator
    {
      get
      {
        return mSurvey.IsDummyDataGenerator;
      }
    }

    public bool IsReviewer
    {
      get
      {
        return mSurvey.IsReviewer;
      }
    }

    public bool IsAutoResolve
    {
        get
        {
            return mSurvey.IsAutoResolve;
        }
    }

    public bool IsManualResolve
    {
        get
        {
            return mSurvey.IsManualResolve;
        }
    }

    public bool IsGoingBack
    {
      get
      {
        return mSurvey.IsGoingBack();
      }
    }
    
    public IVariables Vars
    {
      get
      {
        return mSurvey.Vars;
      }
    }
    
    public IVariables GlobalVars
    {
      get
      {
        return mSurvey.Globals;
      }
    }
    
    public IVariables SurveyGlobalVars
    {
      get
      {
        return mSurvey.SurveyGlobals;
      }
    }
    
    public IVariables UserGlobalVars
    {
      get
      {
        return mSurvey.UserGlobals;
      }
    }

    public IVariables SurveyUserGlobalVars
    {
      get
      {
        return mSurvey.SurveyUserGlobals;
      }
    }
    
    /// <summary>
    /// Flag variable palette to treat null answer variables
    /// as null or wether it should throw exception.
    /// </summary>
    [HideMe]
    public bool TreatIsNullAnswersAsNull
    {
      set
      {
        mSurvey.TreatIsNullAnswersAsNull = value;
      }
      get
      {
        return mSurvey.TreatIsNullAnswersAsNull;
      }
    }
    #endregion //Survey Vars
        
    #region Question Manipulation
    /// <summary>
    /// Sorts a Survey questions answers choices in ascending order.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index to have its answers sorted.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SortAnswers(int inQuesIdx)
    {
      mSurvey.SortAnswers(inQuesIdx - 1, false);
    }
        
    /// <summary>
    /// Sorts a Survey questions answers choices.
    /// </summary>
    /// <param name="inDesc">
    /// Desending order.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SortAnswers(int inQuesIdx, bool inDesc)
    {
      mSurvey.SortAnswers(inQuesIdx - 1, inDesc);
    }


    [QRef(QRefAttribute.eType.Question)]
    public int[] RandomizeAnswers(int inQuesIdx)
    {
        return RandomizeAnswers(inQuesIdx, null);
    }

    [QRef(QRefAttribute.eType.Question)]
    public int[] RandomizeAnswers(int inQuesIdx, int[] inRandomArray)
    {
      // Scripts use 1-based question indices and the survey engine takes 0-based ones.
      inQuesIdx--;
      return mSurvey.RandomizeAnswers(inQuesIdx, inRandomArray, false);
    }

    [QRef(QRefAttribute.eType.Question)]
    public void SortTopics(int inQuesIdx)
    {
      mSurvey.SortTopics(inQuesIdx - 1, false);
    }
        
    /// <summary>
    /// Sorts a Survey questions topics.
    /// </summary>
    /// <param name="inDesc">
    /// Desending order.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SortTopics(int inQuesIdx, bool inDesc)
    {
      mSurvey.SortTopics(inQuesIdx - 1, inDesc);
    }
        
    /// <summary>
    /// Randomize topics for Question QuesIdx.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index to have its topics randomized.
    /// </param>
    /// <returns></returns>
    [QRef(QRefAttribute.eType.Question)]
    public int[] RandomizeTopics(int inQuesIdx)
    {
        return RandomizeTopics(inQuesIdx, null);
    }
    /// <summary>
    /// Randomize topics for Question QuesIdx.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question index to have its topics randomized.
    /// </param>
    /// <param name="inRandomArray">
    /// An array that contains min index and max index
    /// if present user index will be used to find out where it should end up.
    /// </param>
    /// <returns></returns>
    [QRef(QRefAttribute.eType.Question)]
    public int[] RandomizeTopics(int inQuesIdx, int[] inRandomArray)
    {
      inQuesIdx--;
      return mSurvey.RandomizeTopics(inQuesIdx,  inRandomArray, false);
    }
        
    #endregion //Question Manipulation
        
    #region Jumps
        
    /// <summary>
    /// Determines which question index the survey flow should go from a depending 
    /// random array starting at inStart and ending on inEnd, 
    /// when it reach the end it jumps into inJumpAtEnd.
    /// </summary>
    /// <param name="inStart">
    /// Question index pertaining to the start of cyclic array.
    /// </param>
    /// <param name="inEnd">
    /// Question index pertaining to the end of cyclic array.
    /// </param>
    /// <param name="inJumpAtEnd">
    /// Question index to go to when cyclyc array should end.
    /// </param>
    /// <param name="ioResult">
    /// jump type to be use by the previous method.
    /// </param>
    /// <param name="ioIdx">
    /// jumpIndex to be use by the previous method.
    /// </param>
    /// <returns>
    /// true if the jump is to be use.
    /// </returns>
    public bool DoCyclicJump(int[] inArrayQ, int inStart, 
      int inEnd, int inJumpAtEnd, 
      ref eJumpQuestionResult ioResult, ref int ioIdx)
    {
      bool bResult = false;
      
      // Applies only while the current question lies in inStart..inEnd. Outside that range
      // ioResult and ioIdx are left untouched and false is returned.
      if ((CurrQues >= inStart) && (CurrQues <= inEnd))
      {
        int[] cycArray = inArrayQ;
        int nPos = GetNextCyclicArrayPosition(cycArray, (CurrQues - inStart));
        ioResult = eJumpQuestionResult.ejqrIndex;
        if (nPos != -1)
        {
          // Array values are offsets from inStart. Example: inStart=10 and next value 3 jump to
          // question 13.
          ioIdx = inStart + nPos;
        }
        else
        {
          ioIdx = inJumpAtEnd;
        }
        bResult = true;
      }
      return bResult;
    }
    
    /// <summary>
    /// Retrieves the cyclic array value that will be the
    /// next value to be used for a cyclic test.
    /// </summary>
    /// <param name="inArray">
    /// Cyclic array used in jump.
    /// </param>
    /// <param name="inCurrPos">
    /// jump 's current position to be use as a base in the 
    /// inArray.
    /// </param>
    /// <returns></returns>
    public int GetNextCyclicArrayPosition(int[] inArray, int inCurrPos)
    {
      // A position of 0 (or negative) means the first question of the cycle, so the walk starts at
      // inArray[0].
      int idx = 0;
      if (inCurrPos > 0)
      {
        // The next position is the element after the one equal to the current offset. Example:
        // inArray={3,4,1,2}, offset 4 gives index 1, then index 2, so the result is 1.
        idx = Array.IndexOf(inArray, inCurrPos);
        if (idx != -1)
        {
          idx++;
        }
      }
      // An offset not found in the array stays -1 and an offset at the last slot steps past the
      // end; both return -1, which ends the cycle.
      if ((idx >= 0) && (idx < inArray.Length))
      {
        return inArray[idx];
      }
      else
      {
        return -1;
      }
    }
        
    /// <summary>
    /// Creates a random cyclic array of size inSize.
    /// </summary>
    /// <param name="inSize">
    /// The size of the array to be created.
    /// </param>
    /// <returns>
    /// The integer array that was created.
    /// </returns>
    public int[] CreateRandomCyclicArray(int inSize)
    {
      // Next(inSize) gives 0..inSize-1, and CreateCyclicArray takes a 1-based start, so one is
      // added.
      int start = RandomGenerator.Next(inSize);
      int[] cArray = CreateCyclicArray(inSize, start + 1);            
      if (cArray != null)
      {
        Trace("CreateRandomCyclicArray(inSize={0}) = [{1}]",
          inSize, IntArrayToString(cArray));
      }
      return cArray;
    }
        
    /// <summary>
    /// Creates a cyclic array of size inSize starting at inStart.
    /// </summary>
    /// <param name="inSize">
    /// the size of the array to be created.
    /// </param>
    /// <param name="inStart">
    /// The starting point of the cyclic
    /// </param>
    /// <returns>
    /// The integer array that was created.
    /// </returns>
    public int[] CreateCyclicArray(int inSize, int inStart)
    {
      int[] array = new int[inSize];
      // Converts the 1-based start to 0-based for the modulo below. Example: inSize=4, inStart=3
      // gives {3,4,1,2}. inSize of 0 gives an empty array without entering the loop.
      inStart--;
      for(int n = 0; n < inSize; n++)
      {
        array[n] = (((inStart + n) % inSize) + 1);
      }
      return array;
    }
        
    /// <summary>
    /// Creates a random integer array of size inSize.
    /// </summary>
    /// <param name="inSize">
    /// the size of the array to be created.
    /// </param>
    /// <returns>
    /// The integer array that was created.
    /// </returns>
    public int[] CreateRandomArray(int inSize)
    {
      //create a random array containing numbers from 1 to inSize, minValue=1
      int[] rArray = mSurvey.CreateRandomPositionArray(inSize, 1, false, null);
      if (rArray != null)
      {
        Trace("CreateRandomArray(inSize={0}) = [{1}]", 
          inSize, IntArrayToString(rArray));
      }
      return rArray;
    }
        
    /// <summary>
    /// Creates a random integer array of size inSize.
    /// </summary>
    /// <param name="inSize">
    /// the size of the array to be created.
    /// </param>
    /// <returns>
    /// The integer array that was created.
    /// </returns>
    public int[] CreateRandomArray(int inSize, int inMinValue, int inMaxValue)
    {
      int[] rArray = null;
      // Number of distinct values in the inclusive range. Example: 5..9 gives 5.
      int possibleLength = inMaxValue - inMinValue + 1;
      // A range too small for inSize unique values returns an empty array, not null.
      if (possibleLength >= inSize)
      {
        //create a random array containing numbers from inMinValue to inMaxValue
        int[] fullArray = mSurvey.CreateRandomPositionArray(possibleLength, 
          inMinValue, false, null);
        //create a new array and copy over the first integers.
        rArray = new int[inSize];
        // Takes the first inSize entries of a shuffled full range, so the values are distinct.
        Array.Copy(fullArray, 0, rArray, 0, inSize);
      }
      else
      {
        rArray = new int[0];
      }
      if (rArray != null)
      {
        Trace("CreateRandomArray(inSize={0}, inMinValue={1}, inMaxValue={2}) = [{3}]", 
          inSize, inMinValue, inMaxValue, IntArrayToString(rArray));
      }
      return rArray;
    }

    /// <summary>
    /// Expands a given sequence of inArray up to inLength
    /// such that the result will include every value between
    /// 1 and inLength.
    /// Example:
    /// Either of the followin expansions
    /// are valid expansions of array:
    /// int[] array = new int[3]{3, 2, 1}; 
    /// Expand to size 5:
    /// int[] exp = new int[]{3, 2, 1, 4, 5};
    /// or
    /// int[] exp = new int[]{1, 2, 3, 5, 4};
    /// Note: the array is not randomized this
    /// methods is merely trying to expand the given 
    /// sequnce.
    /// </summary>
    /// <returns>the expanded sequence or null if it
    /// could not expand it.</returns>
    public int[] ExpandSeqArray(int[] inArray, int inLength)
    {
      // Slots up to inArray.Length are filled in the caller's order. Assumes inArray.Length <=
      // inLength; a longer input overflows the new array.
      int[] exparray = new int[inLength];
      for(int x = 0; x < inArray.Length; x++)
      {
        exparray[x] = inArray[x];
      }
      int ep = inArray.Length;
      // Appends each value 1..inLength missing from inArray, in ascending order. Example: {3,2,1}
      // expanded to 5 gives {3,2,1,4,5}.
      for(int n = 1; n <= exparray.Length; n++)
      {
        if (Array.IndexOf(inArray, n) == -1)
        {
          // When inArray holds a duplicate or a value above inLength, more than inLength-Length
          // values count as missing, so no expansion exists and null is returned.
          if (ep >= inLength)
          {
            return null;
          }
          exparray[ep++] = n;
        }
      }
      // If inArray has duplicates or values outside 1..inLength, the appended count falls short of
      // inLength and null is returned. Example: {2,2} to length 3 gives ep=2+2=4? No: missing are
      // 1 and 3, so ep=4, which is not 3, so null.
      if (ep == inLength)
      {
        return exparray;
      }
      else
      {
        return null;
      }
    }
        
    /// <summary>
    /// Randomize an array of integers.
    /// </summary>
    /// <param name="inArray">
    /// The array to be randomized.
    /// </param>
    /// <returns>
    /// The randomized array.
    /// </returns>
    public int[] RandomizeArray(int[] inArray)
    {
      int[] rArray = mSurvey.RandomizeArray(inArray, null);            
      if ((rArray != null) && (inArray != null))
      {
        Trace("RandomizeArray(inArray=[{0}]) = [{1}]", 
          IntArrayToString(inArray), IntArrayToString(rArray));
      }
      return rArray;
    }
        
    /// <summary>
    /// Convert an array of integers to a [x, y, z, ...] format string.
    /// </summary>
    /// <param name="inArray">
    /// The array to be converted to a string.
    /// </param>
    /// <returns>
    /// The string representation of the integer array.
    /// </returns>
    public string IntArrayToString(int[] inArray)
    {
      return mSurvey.IntArrayToString(inArray);
    }
        
    /// <summary>
    /// Convert a string in the format [x, y, ...] to an integer array.
    /// </summary>
    /// <param name="inString">The string to be converted to an integer
    /// array.</param>
    /// <returns></returns>
    public int[] StringToIntArray(string inString)
    {
      return mSurvey.StringToIntArray(inString);
    }
    #endregion //Jumps
        
    #region Methods
    #region IterationID methods
    
    /// <summary>
    /// Retrieve Question inQuesIdx answer indices.
    /// inQuesIdx can be masked with Iteration ID.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question to get answers from (can be masked with Iteration id
    /// i.e 3.2)
    /// </param>
    /// <returns>
    /// The answers.
    /// </returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int[] GetAnswers(int inQuesIdx)
    {
      return DoGetAnswers(inQuesIdx, null, false, null, null);
    }
        
    /// <summary>
    /// Retrieve Question inQuesIdx answer indices.
    /// inQuesIdx can be masked with Iteration ID.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question to get answers from (can be masked with Iteration id
    /// i.e 3.2)
    /// </param>
    /// <param name="inRandom">
    /// randomize the answers.
    /// </param>
    /// <returns>
    /// The answers.
    /// </returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int[] GetAnswers(int inQuesIdx, bool inRandom)
    {
      return DoGetAnswers(inQuesIdx, null, inRandom, null, null);
    }
     
    /// <summary>
    /// Retrieve Question inQuesIdx answer indices.
    /// inQuesIdx can be masked with Iteration ID.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question to get answers from (can be masked with Iteration id
    /// i.e 3.2)
    /// </param>
    /// <param name="inMaxSize">the maximum array size to be returned.
    /// </param>
    /// <param name="inRandom">
    /// randomize the answers.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int[] GetAnswers(int inQuesIdx, int inMaxSize, bool inRandom)
    {
      return DoGetAnswers(inQuesIdx, inMaxSize, inRandom, null, null);
    }
        
    /// <summary>
    /// Retrieve Question inQuesIdx answer indices.
    /// </summary>
    /// <param name="inQuesIdx">Question to get answers from</param>
    /// <param name="inIter">iteration of the question to
    /// get the answers from.</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int[] GetAnswersIter(int inQuesIdx, int inIter)
    {
      return DoGetAnswers(inQuesIdx, null, false, inIter, null);
    }
     
    /// <summary>
    /// Retrieve Question inQuesIdx answer indices.
    /// </summary>
    /// <param name="inQuesIdx">Question to get answers from</param>
    /// <param name="inIter">iteration of the question to
    /// get the answers from.</param>
    /// <param name="inRandom">
    /// randomize the answers.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int[] GetAnswersIter(int inQuesIdx, int inIter, bool inRandom)
    {
      return DoGetAnswers(inQuesIdx, null, inRandom, inIter, null);
    }
     
    /// <summary>
    /// Retrieve Question inQuesIdx answer indices.
    /// inQuesIdx can be masked with Iteration ID.
    /// </summary>
    /// <param name="inQuesIdx">Question to get answers from</param>
    /// <param name="inIter">iteration of the question to
    /// get the answers from.</param>
    /// <param name="inMaxSize">the maximum array size to be returned.
    /// </param>
    /// <param name="inRandom">
    /// randomize the answers.
    /// </param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int[] GetAnswersIter(int inQuesIdx, int inIter, int inMaxSize, bool inRandom)
    {
      return DoGetAnswers(inQuesIdx, inMaxSize, inRandom, inIter, null);
    }
    #endregion //Iter methods

    private int[] DoGetAnswers(int inQuesIdx, int? inMaxSize, 
      bool inRandom, int? inIteration, 
      string inFullIteration)
    {
      int[] answers = null;
      // Resolved while inQuesIdx is still 1-based, before the decrement below.
      string iterID = GetIterID(inQuesIdx, inIteration, inFullIteration);
              
      inQuesIdx--;
      int[] cAnswers = mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterID, false);
      if ((cAnswers != null) && (cAnswers.Length > 0))
      {
        if (inRandom)
        {
          cAnswers = mSurvey.RandomizeArray(cAnswers, null);
        }
        // The cut to inMaxSize happens after randomizing, so a random subset is returned rather
        // than always the first answers.
        if (inMaxSize.HasValue && inMaxSize != null)
        {
          // Capped at the real answer count so Array.Copy does not read past cAnswers.
          inMaxSize = (int)Math.Min(cAnswers.Length, inMaxSize.Value);
          answers = new int[inMaxSize.Value];
          Array.Copy(cAnswers, answers, (int)inMaxSize.Value);
        }
        else
        {
          // With no cap the shift below writes into the array returned by SubjectAnswerChoicesIDs
          // itself.
          answers = cAnswers;
        }
        //index the answers by 1
        for(int x = 0; x < answers.Length; x++)
        {
          // -1 marks a missing answer and stays -1. Other indices shift from 0-based to the
          // 1-based form scripts use.
          if (answers[x] != -1)
          {
            answers[x] = answers[x] + 1;
          }
        }
      }
      else
      {
        // No answers gives an empty array, so callers can take Length without a null check.
        answers = new int[0];
      }
      if (inRandom && (answers != null))
      {        
        Trace("DoGetAnswers(inQuesIdx={0}, inMaxSize={1}, " + 
          "inRandom={2}, inIteration={3}, inFullIteration={4})=[{5}]",
          inQuesIdx  + 1, 
          inMaxSize.HasValue ? (DVar)inMaxSize.Value : null, 
          inRandom, 
          inIteration.HasValue ? (DVar)inIteration.Value : null, 
          inFullIteration, 
          IntArrayToString(answers));
      }
      return answers;
    }
        
    /// <summary>
    /// Check if inValue is inside in Array of integers.
    /// </summary>
    /// <param name="inValue">
    /// The value to check.
    /// </param>
    /// <param name="inArray">
    /// The Array to check.
    /// </param>
    /// <returns>
    /// true if in Array.
    /// </returns>
    public bool InArray(int inValue, int[] inArray)
    {
      bool bFound = false;
      if ((inArray != null) && (inArray.Length != 0))
      {
        bFound = Array.IndexOf(inArray, inValue) != -1;
      }
      return bFound;
    }
        
    /// <summary>
    /// Check if inValue is inside inArray.
    /// Notice if the type of data is integer you must 
    /// type cast it into DVar explicitly meaning you would need
    /// to use: 
    /// (DVar)intValue or it will not find it since it will
    /// consider the type as int not DVar which will alway fail
    /// to find a match.
    /// </summary>
    /// <param name="inValue">
    /// The value to find on the array.
    /// </param>
    /// <param name="inArray">
    /// The array to check.
    /// </param>
    /// <returns>
    /// true if found, false otherwise.
    /// </returns>
    public bool InArray(DVar inValue, params DVar[] inArray)
    {
      bool bResult = false;
      if (inArray != null)
      {
        for (int n = 0; !bResult && n < inArray.Length; n++)
        {
          // Compares with the == operator of DVar, not Equals as IndexOf does below.
          bResult = (inValue == inArray[n]);
        }
      }
      return bResult;
    }
        
    /// <summary>
    /// Creates an Integer Array of its items given
    /// </summary>
    /// <param name="inArray">
    /// The items to create a array with.
    /// </param>
    /// <returns>
    /// An Array of integers created from inArray params.
    /// </returns>
    public int[] CreateIntArray(params int[] inArray)
    {
      return inArray;
    }
        
    /// <summary>
    /// Creates a DVar Array of its items given
    /// </summary>
    /// <param name="inArray">
    /// The items to create a array with.
    /// </param>
    /// <returns>
    /// An Array of integers created from inArray params.
    /// </returns>
    public DVar[] CreateArray(params DVar[] inArray)
    {
      return inArray;
    }
        
    /// <summary>
    /// Get the index of inValue in a index from 0
    /// if it is not found Value will be -1.
    /// </summary>
    /// <param name="inValue">
    /// Value to search for.
    /// </param>
    /// <param name="inArray">
    /// The array to search into.
    /// </param>
    /// <returns></returns>
    public int IndexOfInt(int inValue, params int[] inArray)
    {
      return Array.IndexOf(inArray, inValue);
    }
        
    /// <summary>
    /// Get the index of inValue in a index from 0
    /// if it is not found Value will be -1, also DVar match will be ignored.
    /// </summary>
    /// <param name="inValue">
    /// Value to search for.
    /// </param>
    /// <param name="inArray">
    /// The array to search into.
    /// </param>
    /// <returns></returns>
    public int IndexOf(DVar inValue, params DVar[] inArray)
    {
      int idx = -1;
      for(int n = 0; n < inArray.Length; n++)
      {
        // Throws when inValue is null, because it calls Equals on it.
        if (inValue.Equals(inArray[n]))
        {
          idx = n;
          break;
        }
      }
      return idx;
    }
        
    /// <summary>
    /// Builds a LanguageRef to be use in methods calling it.
    /// Remember this is a class not a struct.
    /// </summary>
    /// <param name="inAnsIdx">
    /// Topic/Answer Index the LangRefs will be refering to.
    /// </param>
    /// <param name="inValues">
    /// Language values to be included regarding its language code.
    /// </param>
    /// <returns></returns>
    public ItemVisibleRef AVRef(int inAnsIdx, string inValues)
    {
      return new ItemVisibleRef()
      {
        ItemIdx = inAnsIdx, Values = inValues
      };
    }
        
    /// <summary>
    /// Builds a LanguageRef to be use in methods calling it.
    /// Remember this is a class not a struct.
    /// This overload will not use Positions by a lang code rather by position
    /// letter assign to it A, B, C, etc.
    /// </summary>
    /// <param name="inValues">
    /// Language values to be included regarding its language code.
    /// </param>
    /// <returns></returns>
    public ItemVisibleRef AVPosRef(string inValues)
    {
      return new ItemVisibleRef()
      {
        ItemIdx = -1, //position based
        Values = inValues.ToUpper()
      };
    }
        
    /// <summary>
    /// Builds a LanguageRef to be use in methods calling it.
    /// Remember this is a class not a struct.
    /// </summary>
    /// <param name="inTopicIdx">
    /// Answer/Topic Index the LangRefs will be refering to.
    /// </param>
    /// <param name="inValues">
    /// Language values to be included regarding its language code.
    /// </param>
    /// <returns></returns>
    public ItemVisibleRef TVRef(int inTopicIdx, string inValues)
    {
      return new ItemVisibleRef()
      {
        ItemIdx = inTopicIdx, Values = inValues
      };
    }      
        
    /// <summary>
    /// Builds a LanguageRef to be use in methods calling it.
    /// Remember this is a class not a struct.
    /// This overload will not use Positions by a lang code rather by position
    /// letter assign to it A, B, C, etc.
    /// </summary>
    /// <param name="inValues">
    /// Language values to be included regarding its language code.
    /// </param>
    /// <returns></returns>
    public ItemVisibleRef TVPosRef(string inValues)
    {
      return new ItemVisibleRef()
      {
        ItemIdx = -1, //position based
        Values = inValues.ToUpper()
      };
    }      
        
    /// <summary>
    /// SetMultiTopicsVisible SetMultiAnswersVisible
    /// function that calculates what topics should be 
    /// visible/!visible and then calls SetTopicsVisible.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question Index to filter values visibility.
    /// </param>
    /// <param name="inValue">
    /// Value to find match on inAVRefs.
    /// </param>
    /// <param name="inAVRefs">
    /// Array of ItemVisibleRef objects that it will use
    /// to determine which topics/answers should be set visible
    /// or not. This is created by AVRef/TVRef / AVPosRef / TVPosRef functions.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, 
      params ItemVisibleRef[] inAVRefs)
    {
      SetMultiTopicsVisible(inQuesIdx, inValue, true, true, inAVRefs);
    }
        
    /// <summary>
    /// SetMultiTopicsVisible SetMultiAnswersVisible
    /// function that calculates what topics should be 
    /// visible/!visible and then calls SetTopicsVisible.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question Index to filter values visibility.
    /// </param>
    /// <param name="inValue">
    /// Value to find match on inAVRefs.
    /// </param>
    /// <param name="inShow">
    /// Show or Hide inValue matches based on inAVRefs
    /// matches result.
    /// </param>
    /// <param name="inAVRefs">
    /// Array of ItemVisibleRef objects that it will use
    /// to determine which topics/answers should be set visible
    /// or not. This is created by AVRef/TVRef / AVPosRef / TVPosRef functions.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, bool inShow,
      params ItemVisibleRef[] inAVRefs)
    {
      SetMultiTopicsVisible(inQuesIdx, inValue, inShow, true, inAVRefs);
    }

    /// <summary>
    /// SetMultiTopicsVisible SetMultiAnswersVisible
    /// function that calculates what topics should be 
    /// visible/!visible and then calls SetTopicsVisible.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question Index to filter values visibility.
    /// </param>
    /// <param name="inValue">
    /// Value to find match on inAVRefs.
    /// </param>
    /// <param name="inShow">
    /// Show or Hide inValue matches based on inAVRefs
    /// matches result.
    /// </param>
    /// <param name="inReset">
    /// resets all topics to visibile property
    /// (visible or not visible) inShow is used as initial visibility flag.
    /// </param>
    /// <param name="inAVRefs">
    /// Array of ItemVisibleRef objects that it will use
    /// to determine which topics/answers should be set visible
    /// or not. This is created by AVRef/TVRef / AVPosRef / TVPosRef functions.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, bool inShow,
      bool inReset, params ItemVisibleRef[] inAVRefs)
    {
      try
      {
        inQuesIdx--;
        // Reset sets every item (-1) to the opposite of inShow before the matches get inShow, so
        // only matched items end up in the inShow state.
        if (inReset) //undo all topics (1 how many, !inShow to reverse)
        {
          mSurvey.SetTopicVisible(inQuesIdx, -1, !inShow);
        }
        int[] val = FindMatches(inValue, inAVRefs);
        mSurvey.SetTopicsVisible(inQuesIdx, val, inShow);
      }
      catch{}
    }
        
    /// <summary>
    /// SetMultiTopicsVisible SetMultiAnswersVisible
    /// function that calculates what topics should be 
    /// visible/!visible and then calls SetTopicsVisible.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question Index to filter values visibility.
    /// </param>
    /// <param name="inValue">
    /// Value to find match on inAVRefs.
    /// </param>
    /// <param name="inAVRefs">
    /// Array of ItemVisibleRef objects that it will use
    /// to determine which topics/answers should be set visible
    /// or not. This is created by AVRef/TVRef / AVPosRef / TVPosRef functions.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, 
      params ItemVisibleRef[] inAVRefs)
    {
      SetMultiAnswersVisible(inQuesIdx, inValue, true, true, inAVRefs);
    }
        
    /// <summary>
    /// SetMultiTopicsVisible SetMultiAnswersVisible
    /// function that calculates what topics should be 
    /// visible/!visible and then calls SetTopicsVisible.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question Index to filter values visibility.
    /// </param>
    /// <param name="inValue">
    /// Value to find match on inAVRefs.
    /// </param>
    /// <param name="inShow">
    /// Show or Hide inValue matches based on inAVRefs
    /// matches result.
    /// </param>
    /// <param name="inAVRefs">
    /// Array of ItemVisibleRef objects that it will use
    /// to determine which topics/answers should be set visible
    /// or not. This is created by AVRef/TVRef / AVPosRef / TVPosRef functions.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, bool inShow,
    params ItemVisibleRef[] inAVRefs)
    {
      SetMultiAnswersVisible(inQuesIdx, inValue, inShow, true, inAVRefs);
    }

    /// <summary>
    /// SetMultiTopicsVisible SetMultiAnswersVisible
    /// function that calculates what topics should be 
    /// visible/!visible and then calls SetTopicsVisible.
    /// </summary>
    /// <param name="inQuesIdx">
    /// Question Index to filter values visibility.
    /// </param>
    /// <param name="inValue">
    /// Value to find match on inAVRefs.
    /// </param>
    /// <param name="inShow">
    /// Show or Hide inValue matches based on inAVRefs
    /// matches result.
    /// </param>
    /// <param name="inReset">
    /// resets all answers to visibile property
    /// (visible or not visible) inShow is used as initial visibility flag.
    /// (e.g. resetvisible = true, inShow = false) results in all answers being made visible.
    /// </param>
    /// <param name="inAVRefs">
    /// Array of ItemVisibleRef objects that it will use
    /// to determine which topics/answers should be set visible
    /// or not. This is created by AVRef/TVRef / AVPosRef / TVPosRef functions.
    /// </param>
    [QRef(QRefAttribute.eType.Question)]
    public void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, bool inShow,
      bool inReset, params ItemVisibleRef[] inAVRefs)
    {
      try
      {
        inQuesIdx--;
        // Reset sets every answer (-1) to the opposite of inShow, then the matches get inShow.
        if (inReset) //undo all answers (1 how many, !inShow to reverse)
        {
          mSurvey.SetAnserVisible(inQuesIdx, -1, !inShow);
        }
        int[] val = FindMatches(inValue, inAVRefs);
        mSurvey.SetAnsersVisible(inQuesIdx, val, inShow);
      }
      catch{}
    }
        
    /// <summary>
    /// Checks if inValues is in inMatch.
    /// </summary>
    /// <returns>true if there is a match (literally or within).</returns>
    public bool IsMatch(string inValues, DVar inMatch)
    {
      return IsMatch(inValues, inMatch, true);
    }
        
    /// <summary>
    /// Checks if inValues is in inMatch.
    /// </summary>
    /// <param name="inValues"></param>
    /// <param name="inMatch"></param>
    /// <param name="inMatchEmpty"></param>
    /// <returns>
    /// true if there is a match (literally or within).
    /// </returns>
    public bool IsMatch(string inValues, DVar inMatch, bool inMatchEmpty)
    {
      return IsMatch(null, inMatchEmpty, inValues, inMatch.ToString());
    }
    /// <summary>
    /// Check if there is a String match.
    /// if inRegEx is null it will use '\W+/' - non-word character.
    /// </summary>
    /// <param name="inValues"></param>
    /// <param name="inMatch"></param>
    /// <returns>
    /// true if there is a match or there are no values to look for.
    /// </returns>
    private static bool IsMatch(Regex inRegEx, bool inMatchEmpty, 
      string inValues, string inMatch)
    {
      bool bFound = false;
      //RegularExpressions Will break down the words seperated
      //by some character into a string aray which is 
      //what I need (e.g. word1,word2,word3,word4)
      if (inRegEx == null)
      {
        inRegEx = new Regex("\\W+", RegexOptions.IgnoreCase);
      }
      // An empty or null list counts as a match only when inMatchEmpty is set. FindMatches always
      // passes true, so a ref with empty Values matches any value.
      if ((inValues == null) || (inValues == String.Empty))
      {
        //if there is no values to look into we can say
        //there is a match
        bFound = inMatchEmpty;
      }
      else if (inValues.IndexOf(inMatch) != -1)
      {
        if (inMatch == inValues)
        {
          bFound = true;
        }
        else
        {
          string[] lancodes = inRegEx.Split(inValues);
          if (Array.IndexOf(lancodes, inMatch, 
            0, lancodes.Length) != -1)
          {
            bFound = true;
          }
        }
      }

      return bFound;
    }
        
    private static int[] FindMatches(DVar inValue, ItemVisibleRef[] inAVRefs)
    {
      Regex regEx = new Regex("\\W+", RegexOptions.IgnoreCase);
      List<int> indices = new List<int>();
      // Upper-cased to match AVPosRef/TVPosRef values, which are upper-cased when built.
      // AVRef/TVRef values are not, so they only match upper-case text.
      string cValue  = inValue.ToString().ToUpper();
      int n = 0;
      foreach(ItemVisibleRef avRef in inAVRefs)
      {
        if (IsMatch(regEx, true, avRef.Values, cValue))
        {
          // A position-based ref (ItemIdx -1) maps to its place in inAVRefs, so the first ref is
          // item 0. Explicit indices are 1-based and shift to 0-based.
          if (avRef.ItemIdx == -1) //Index Based
          {
            indices.Add(n);
          }
          else
          {
            indices.Add(avRef.ItemIdx - 1);
          }
        }
        n++;
      }
      return indices.ToArray();
    }
    #endregion

    #region Language Manipulation
    public bool IsDefaultLanguage
    {
      get
      {
        return mSurvey.IsDefaultLanguage();
      }
    }
        
    public string CurrLanguageID
    {
      get
      {
        return mSurvey.GetCurrentLanguageID();
      }
    }
        
    public string CurrLanguageNetCode
    {
      get
      {
        return mSurvey.GetCurrentLanguageNetCode();
      }
    }

    public string CurrLanguageName
    {
      get
      {
        return mSurvey.GetCurrentLanguageName();
      }
    }
        
    public int FillLanguageList(IListSource ioList)
    {
      return mSurvey.FillListFromAvailableLanguages(ioList);
    }
        
    public bool SetLanguageByID(string inLangID)
    {
      return mSurvey.SetLanguageByID(inLangID);
    }
        
    public bool SetLanguageByNetCode(string inLangCode)
    {
      return mSurvey.SetLanguageByNetCode(inLangCode);
    }
        
    public bool TryToSetLangByCurrentSetting()
    {
      return mSurvey.TryToSetLangByCurrentSetting();
    }
        
    public string CurrentUINetCode
    {
      get
      {
        return mSurvey.GetCurrentUINetCode();
      }
    }

    public string CurrentNetCode
    {
      get
      {
        return mSurvey.GetCurrentNetCode();
      }
    }
        
    public bool LanguageMenuVisible
    {
      get
      {
        return mSurvey.LanguageMenuVisible;
      }
      set
      {
        mSurvey.LanguageMenuVisible = value;
      }
    }
    #endregion //Language Manipuation
        
    #region Goto Methods
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void GotoQuestion(int inQuestionIndex)
    {
      // Converted from the 1-based script index to the 0-based engine index; null leaves
      // validation to the engine default.
      inQuestionIndex--;
      mSurvey.GotoQuestion(inQuestionIndex, null);
    }
        
    [QRef(QRefAttribute.eType.Chapter)]
    public void GotoChapter(int inChapterIndex)
    {
      inChapterIndex--;
      mSurvey.GotoChapter(inChapterIndex, null);
    }
        
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public void GotoQuestion(int inQuestionIndex, bool inNoValidation)
    {
      inQuestionIndex--;
      mSurvey.GotoQuestion(inQuestionIndex, inNoValidation);
    }
        
    [QRef(QRefAttribute.eType.Chapter)]
    public void GotoChapter(int inChapterIndex, bool inNoValidation)
    {
      inChapterIndex--;
      mSurvey.GotoChapter(inChapterIndex, inNoValidation);
    }
        
    public void GotoNext()
    {
      mSurvey.GotoNext();
    }
        
    /// <summary>
    /// Get the survey time duration in seconds from start
    /// to current value.
    /// </summary>
    /// <returns></returns>
    public int Duration
    {
      get
      {
        TimeSpan ts = DateTime.Now.Subtract(
          mSurvey.GetDate(eDateType.Timestamp));
        // Whole seconds since the interview timestamp, rounded by Convert.ToInt32. Overflows after
        // about 68 years.
        int total = Convert.ToInt32(ts.TotalSeconds);
        return total;
      }
    }
        
    public void GotoPrev()
    {
      mSurvey.GotoPrev();
    }
        
    public object GetEE()
    {
      return mSurvey;
    }

    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public object GetEEQ(int inQuestionIndex)
    {
      inQuestionIndex--;
      return mSurvey.GetEEQ(inQuestionIndex);
    }
        
    public ITimers Timers
    {
      get
      {
        return mSurvey.Timers;
      }
    }
        
    public IFileMonitors FileMonitors
    {
      get
      {
        return mSurvey.FileMonitors;
      }
    }
        
    public int SID
    {
      get
      {
        // GetInfo returns object, so the cast throws if the stored type is not int.
        return (int)mSurvey.GetInfo(eInfoType.SID);
      }
    }
        
    public int DeviceIndex
    {
      get
      {
        return (int)mSurvey.GetInfo(eInfoType.DeviceIndex);
      }
    }
        
    public int SurveyIndex
    {
      get
      {
        return (int)mSurvey.GetInfo(eInfoType.SurveyIndex);
      }
    }

        public string DisplayDeviceIndex
        {
            get
            {
                return (string)mSurvey.GetInfo(eInfoType.DisplayDeviceIndex);
            }
        }
    #endregion //Goto Methods
  }
}
