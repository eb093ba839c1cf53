namespace SurveyToGo.UserLogic.Impl 
{
  using System;
  using SurveyToGo.UserLogic.Interfaces;


  /// <summary>
  /// Standard UserLogic Implementation.
  /// This code is shared in .NET and Windows Mobile.
  /// </summary>
  public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
  {
    #region IUserLogic and IUserLogicCallbacks Implementations

    #region MultiTopics and MultiTopicSelect extensions

    /// <summary>
    /// Returns the number of topics with not select one of the answers.
    /// </summary>
    /// <param name="inQuesIdx">The question index</param>
    /// <param name="inValues">The answers to not include</param>
    /// <returns>The number of topics with not select one of the answers.</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int GetNumOfTopicsWithNotValues(int inQuesIdx, params int[] inValues)
    {
      int numAnswered = 0;
      // A null or empty exclusion list returns 0, not the number of topics.
      if (inValues != null && inValues.Length > 0)
      {
        int numOfTopics = this.GetTopicCount(inQuesIdx);
        eULQuestionType type = this.mSurvey.GetQuestionType(inQuesIdx - 1);

        for (int i = 1; i <= numOfTopics; i++)
        {
          if (IsTopicVisible(inQuesIdx, i))
          {
            if (type == eULQuestionType.eqtMultiTopicsSelect)
            {
              int[] ans = InnerAnswerChoices(inQuesIdx, i, null, null);
              bool found = false;
              foreach (int j in ans)
              {
                // A multi-select topic is counted only when none of its selections is in inValues.
                // A topic with no selections is therefore counted.
                if (Array.IndexOf(inValues, j, 0, inValues.Length) != -1)
                {
                  found = true;
                  break;
                }
              }
              if (!found)
                numAnswered++;
            }
            else if (Array.IndexOf(inValues, (int)this.AnswerChoice(inQuesIdx, i), 0, inValues.Length) == -1)
            {
              numAnswered++;
            }
          }
        }
      }
      return numAnswered;
    }

    /// <summary>
    /// Checks for a topics that is above the maximum value.
    /// Topic Select questions will answer multiple times.
    /// </summary>
    /// <param name="inQuesIdx">The question to check</param>
    /// <param name="inMaxValue">The maximum value to check</param>
    /// <returns>true if no topics are above the maximum value</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool CheckTopicsMaxValue(int inQuesIdx, int inMaxValue)
    {
      bool retVal = true;
      int numTopics = this.GetTopicCount(inQuesIdx);
      eULQuestionType type = this.mSurvey.GetQuestionType(inQuesIdx - 1);
      // The loop stops at the first visible topic that fails the check. Hidden topics are skipped
      // and never make the check fail.
      for (int i = 1; retVal && i <= numTopics; i++)
      {
        // if the topic is visible
        if (IsTopicVisible(inQuesIdx, i))
        {
          if (type == eULQuestionType.eqtMultiTopicsSelect)
          {
            // get all selected and return false if any are above the max
            int[] vals = InnerAnswerChoices(inQuesIdx, i, null, null);
            // For a multi-select topic, every selected value must pass. A topic with nothing
            // selected passes, because InnerAnswerChoices returns an empty array.
            for (int j = 0; retVal && j < vals.Length; j++)
            {
              retVal = vals[j] <= inMaxValue;
            }
          }
          else
            // otherwise, simply check its value
            retVal = this.AnswerChoice(inQuesIdx, i) <= inMaxValue;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Checks for a topics that is below the minimum value.
    /// Topic Select questions will answer multiple times.
    /// </summary>
    /// <param name="inQuesIdx">The question to check</param>
    /// <param name="inMinValue">The minimum value to check</param>
    /// <returns>true if no topics are below the minimum value</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool CheckTopicsMinValue(int inQuesIdx, int inMinValue)
    {
      bool retVal = true;
      int numTopics = this.GetTopicCount(inQuesIdx);
      eULQuestionType type = this.mSurvey.GetQuestionType(inQuesIdx - 1);
      for (int i = 1; retVal && i <= numTopics; i++)
      {
        // if the topic is visible
        if (IsTopicVisible(inQuesIdx, i))
        {
          if (type == eULQuestionType.eqtMultiTopicsSelect)
          {
            // get all selected and return false if any are below the min
            int[] vals = InnerAnswerChoices(inQuesIdx, i, null, null);
            for (int j = 0; retVal && j < vals.Length; j++)
            {
              retVal = vals[j] >= inMinValue;
            }
          }
          else
            // otherwise, simply check its value
            retVal = this.AnswerChoice(inQuesIdx, i) >= inMinValue;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Returns the number of topics that are not above inMaxValue.
    /// Topics Select will not be counted multiple times.
    /// </summary>
    /// <param name="inQuesIdx">The question to check</param>
    /// <param name="inMaxValue">The value to check for</param>
    /// <returns>The number of topics that are not above inMaxValue</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int GetNumOfTopicsNotAboveValue(int inQuesIdx, int inMaxValue)
    {
      int numTopics = this.GetTopicCount(inQuesIdx);
      int numAnswers = 0;

      eULQuestionType type = this.mSurvey.GetQuestionType(inQuesIdx - 1);
      for (int i = 1; i <= numTopics; i++)
      {
        // if the topic is visible
        if (IsTopicVisible(inQuesIdx, i))
        {
          if (type == eULQuestionType.eqtMultiTopicsSelect)
          {
            // get vals and set retVal to true if any are above the max
            int[] vals = InnerAnswerChoices(inQuesIdx, i, null, null);
            bool retVal = false;
            // The condition is evaluated before the update, so the loop stops as soon as one
            // selected value is above the max. After that, retVal still holds that value's result.
            // An empty selection counts the topic.
            for (int j = 0; !retVal && j < vals.Length; retVal = vals[j] > inMaxValue, j++) ;
            if (!retVal)
              numAnswers++;
          }
          else if (this.AnswerChoice(inQuesIdx, i) <= inMaxValue)
            numAnswers++;
        }
      }
      return numAnswers;
    }

    /// <summary>
    /// Returns the number of values that are not below inMinValue.
    /// Topic Select questions will not be counted multiple times.
    /// </summary>
    /// <param name="inQuesIdx">The question to check</param>
    /// <param name="inMinValue">The value to check for</param>
    /// <returns>The number of topics that are not below inMinValue</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int GetNumOfTopicsNotBelowValue(int inQuesIdx, int inMinValue)
    {
      int numTopics = this.GetTopicCount(inQuesIdx);
      int numAnswers = 0;
      eULQuestionType type = this.mSurvey.GetQuestionType(inQuesIdx - 1);
      for (int i = 1; i <= numTopics; i++)
      {
        // if the topic is visible
        if (IsTopicVisible(inQuesIdx, i))
        {
          if (type == eULQuestionType.eqtMultiTopicsSelect)
          {
            // get vals and set retVal to true if any are below the min
            int[] vals = InnerAnswerChoices(inQuesIdx, i, null, null);
            bool retVal = false;
            // Same pattern as the max variant: retVal ends true once any selected value is below
            // the min, and that topic is then not counted.
            for (int j = 0; !retVal && j < vals.Length; retVal = vals[j] < inMinValue, j++) ;
            if (!retVal)
              numAnswers++;
          }
          else if (this.AnswerChoice(inQuesIdx, i) >= inMinValue)
            numAnswers++;
        }
      }
      return numAnswers;
    }

    #endregion

    #region new functions
	/// <summary>
	/// sets a question to the first answer whose code is not larger than the value
	/// </summary>
	/// <param name="inQuesIdx"></param>
	/// <param name="inValue"></param>
	[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
	public bool SetAnswerMatchByCoding(int inQuesIdx, int inValue)
	{
	  return SetAnswerMatchByCoding( inQuesIdx, inValue, true, true );
	}
	/// <summary>
	/// sets a question to the first answer whose code is not larger than the value
	/// </summary>
	/// <param name="inQuesIdx">the question index</param>
	/// <param name="inValue">code value to match</param>
	/// <param name="inMatchTopToBottom">Match the codes from the top of the list or the botoom</param>
	/// <param name="inDefaultToLastAnswer">Use the last index answer or no answer</param>
	/// <returns>true when the answer is found, false otherwise</returns>
	[QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
	public bool SetAnswerMatchByCoding(int inQuesIdx, int inValue, bool inMatchTopToBottom, bool inDefaultToLastAnswer)
	{
	  bool retVal = false;
	  // we're comparing values here, don't compare to choice it self
	  int startIdx  = inMatchTopToBottom ? 1 : this.GetAnswerCount(inQuesIdx);
	  int endIdx    = inMatchTopToBottom ? this.GetAnswerCount(inQuesIdx) + 1 : 0;
	  int defaultIdx = inMatchTopToBottom ? this.GetAnswerCount(inQuesIdx) : 1;
	  int incAmount = inMatchTopToBottom ? 1 : -1;
	  for ( int i = startIdx ; endIdx != i ; i += incAmount )
	  {
		// Every answer code must parse as an integer. A non-numeric code throws FormatException
		// out of this method, because nothing here catches it.
		int code = int.Parse( this.AnswerCode(inQuesIdx,i) );
		// The first answer in scan order whose code is at or below inValue wins. Example: codes
		// 10,20,30 scanned top-down with value 25 select answer 1 (code 10), not answer 2.
		if ( inValue >= code )
		{
		  this.SetAnswer( inQuesIdx, i );
		  retVal = true;
		  break;
		}
	  }
	  // When nothing matches, the fallback is the last answer for top-down and the first for
	  // bottom-up. The method still returns false. defaultIdx > 0 guards a question with no
	  // answers.
	  if ( false == retVal && inDefaultToLastAnswer && defaultIdx > 0)
		this.SetAnswer( inQuesIdx, defaultIdx );

	  return retVal;
	}

    /// <summary>
    /// Checks if the other specify is already answered and is repeated by the other specify value.
    /// </summary>
    /// <param name="inQuesIdx">The question idx</param>
    /// <param name="inOtherSpec">The possible repeated other specify answer id</param>
    /// <returns>True if the other specify is already answered and is repeated by the other specify value.</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool IsOtherSpecRepeated(int inQuesIdx, int inOtherSpec)
    {
      bool retVal = false;
      if (this.Contains(inQuesIdx, inOtherSpec))
      {
        // OK, now we know that the other specify is answered ...
        string val = this.AdditionalText(inQuesIdx);
        // An empty or missing other-specify text is never reported as a repeat.
        if (!String.IsNullOrEmpty(val))
        { 
          val = val.Trim();
          for (int i = 1; i <= this.GetAnswerCount(inQuesIdx); i++)
          {
            // Only other selected answers are compared. The comparison ignores case, and the
            // other-specify text is trimmed but the answer text is not.
            if ((i != inOtherSpec) && this.Contains(inQuesIdx, i) && String.Compare(this.AnswerText(inQuesIdx, i).ToString(), val, true) == 0)
            {
              retVal = true;
              break;
            }
          }
        }
      }
      return retVal;
    }

    /// <summary>
    /// Checks for repeated answers in multitopics, multitopicsselect and matrixes
    /// </summary>
    /// <param name="inQuesIdx">The question idx to check</param>
    /// <returns>True if the question has a repeated answer</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool HasRepeatAnswers(int inQuesIdx)
    {
      return this.HasRepeatAnswers(inQuesIdx, null);
    }

    /// <summary>
    /// Checks for repeated answers in multitopics, multitopicsselect and matrixes
    /// </summary>
    /// <param name="inQuesIdx">The question idx to check</param>
    /// <param name="inIgnoreAnswers">The answers to be ignored for the repeat test.</param>
    /// <returns>True if the question has a repeated answer</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool HasRepeatAnswers(int inQuesIdx, params int[] inIgnoreAnswers)
    {
      bool retval = false;

      // We have to work base 0 here (inFullIteration is always base 0 - so move the values in here)
      --inQuesIdx;

      // check the types that support repeats
      try
      {
        eULQuestionType qt = this.mSurvey.GetQuestionType(inQuesIdx);
        string answerData = this.mSurvey.GetSubjectAnswerData(inQuesIdx, null);
        // Do some checks to make sure the data exists
        if ((answerData != null) && (answerData.Length > 0))
        {
          switch (qt)
          {
            case eULQuestionType.eqtMultiTopicsSelect:
              {
                // Each topic holds an array of 0-based choice ids. A choice is counted once per
                // topic that selected it, so two topics picking choice 3 give choiceAnswered[2] ==
                // 2.
                int[][] choices = this.mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, null, false);
                int numChoices = this.mSurvey.GetAnswerCount(inQuesIdx, false);
                int[] choiceAnswered = new int[numChoices];
                foreach (int[] choice in choices)
                {
                  if ((choice != null) && (choice.Length > 0))
                  {
                    for (int i = 0; i < choice.Length; ++i)
                    {
                      if ((choice[i] != -1) && (choice[i] < numChoices))
                        ++choiceAnswered[choice[i]];
                    }
                  }
                }
                bool findRepeat = false;
                for (int i = 0; !findRepeat && (i < numChoices); ++i)
                {
                  // inIgnoreAnswers holds 1-based answer numbers, so slot i is compared with i +
                  // 1. With ignore {1}, repeats of the first choice are not reported.
                  if ((inIgnoreAnswers == null) || (Array.IndexOf(inIgnoreAnswers, i + 1, 0, inIgnoreAnswers.Length) == -1))
                  {
                    findRepeat = (choiceAnswered[i] > 1);
                  }
                }
                retval = findRepeat;
              } // end scope ineed for C# to know that I don't mix declarations
              break;
			case eULQuestionType.eqtMultiTopics:
			  {
				// Stored choice ids are 0-based; -1 marks an unanswered topic. Ids at or beyond
				// the answer count are skipped, so they can never index past choiceAnswered.
				int[] choices = this.mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, null, false);
				int numChoices = this.mSurvey.GetAnswerCount(inQuesIdx, false);
				int[] choiceAnswered = new int[numChoices];
				for (int i = 0; i < choices.Length; ++i)
				{
				  if ((choices[i] != -1) && (choices[i] < numChoices))
					++choiceAnswered[choices[i]];
				}
				bool findRepeat = false;
				for (int i = 0; !findRepeat  && (i < numChoices); ++i)
				{
				  if ((inIgnoreAnswers == null) || (Array.IndexOf(inIgnoreAnswers, i + 1, 0, inIgnoreAnswers.Length) == -1))
          {
					  findRepeat = (choiceAnswered[i] > 1);
          }
				}
				retval = findRepeat;
			  } // end scope ineed for C# to know that I don't mix declarations
			  break;
            case eULQuestionType.eqtMatrix:
              {
                // for matrix dig the answers and check repeats - very similar to multitopics above
                int[] choices = this.mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, null, false);
                if (choices != null)
                {
                  int rangeStart;
                  int rangeEnd;
                  this.mSurvey.GetRange(inQuesIdx, out rangeStart, out rangeEnd);
                  // Matrix answers are numeric values inside [rangeStart, rangeEnd], not choice
                  // ids, so counts are kept per value. Example: range 1..5 gives 5 slots, and
                  // value 4 goes to slot 3.
                  int range = rangeEnd - rangeStart + 1;
                  int[] choiceAnswered = new int[range];
                  for (int i = 0; i < choices.Length; ++i)
                  {
                    if ((choices[i] != -1) && (choices[i] >= rangeStart) && (choices[i] <= rangeEnd))
                      ++choiceAnswered[choices[i] - rangeStart];
                  }
                  bool findRepeat = false;
                  for(int i = 0; !findRepeat && (i < range); ++i)
                  {
                    // For a matrix, the ignore list is compared with the actual value (i +
                    // rangeStart), not with a 1-based choice number.
                    if ((inIgnoreAnswers == null) || (Array.IndexOf(inIgnoreAnswers, i + rangeStart, 0, inIgnoreAnswers.Length) == -1))
                    {
                      findRepeat = (choiceAnswered[i] > 1);
                    }
                  }
                  retval = findRepeat;
                } // end if choices not null
                else
                  retval = false;
              } // end scope ineed for C# to know that I don't mix declarations
              break;
            case eULQuestionType.eqtMultiNumeric:
            default:
              break;
          }
        }
      }
      catch (Exception)
      {
      }

      return retval;

    }

    #endregion

    #region IUserLogic extensions

    /// <summary>
    /// Gets a DVar object representing "today"(today at midnight)
    /// </summary>
    public DVar Today
    {
      get { return DVar.Create(mSurvey.FixTime(DateTime.Today)); }
    }

    /// <summary>
    /// Gets a DVar object representing now
    /// </summary>
    public DVar Now
    {
      get { return DVar.Create(mSurvey.FixTime(DateTime.Now)); }
    }

    /// <summary>
    /// Creates a DVar object containing a date
    /// </summary>
    /// <param name="inDate">A string representing a date</param>
    /// <remarks>An alias for Date</remarks>
    public DVar CreateDate(string inDate)
    {
      return this.Date(inDate);
    }

    /// <summary>
    /// Create a possitioned date for the user defined date string.
    /// Note: if the time is specified in inDate, it will be ignored
    /// </summary>
    /// <param name="inDate">The user defined date string.</param>
    /// <returns></returns>
    public DVar Date(string inDate)
    {
      DVar retVal = null;
      try
      {
        // .Date drops any time of day, so "2/3 10:00" and "2/3" give the same value.
        DateTime theDate = DateTime.Parse(inDate).Date;
        retVal = DVar.Create(mSurvey.FixTime(theDate));
      }
      catch { }

      if (null == retVal)
      {
        retVal = DVar.Create();
      }
      return retVal;
    }

    /// <summary>
    /// Create a DVar with just the date for the user defined date string.
    /// The time part will be 0:00.
    /// </summary>
    /// <param name="inValue">The user defined date and/or time string.</param>
    /// <returns>A DVar with just the date for the user defined date string.</returns>
    public DVar CreateJustDate(string inValue)
    {
      return this.InnerDate(inValue).DatePart;
    }

    /// <summary>
    /// Create a DVar with just the time for the user defined date and/or time string.
    /// The date part will be 12/30/1899.
    /// </summary>
    /// <param name="inValue">The user defined date and/or time string.</param>
    /// <returns>A DVar with just the time for the user defined date and/or time string.</returns>
    public DVar CreateJustTime(string inValue)
    {
      return this.InnerDate(inValue).TimePart;
    }

    /// <summary>
    /// Create a DVar with the date and time for the user defined date and time string.
    /// </summary>
    /// <param name="inValue">The user defined date and/or time string.</param>
    /// <returns>A DVar with the date and time for the user defined date and time string.</returns>
    public DVar CreateDateAndTime(string inValue)
    {
      return this.InnerDate(inValue);
    }

    /// <summary>
    /// Create a DVar with the date and time for the user defined date and/or time string.
    /// </summary>
    /// <param name="inValue">The user defined date and/or time string.</param>
    /// <returns>A DVar with the date and/or time for the user defined date and/or time string.</returns>
    private DVar InnerDate(string inValue)
    {
      DVar retVal = null;
      try
      {
        // Unlike Date, the time of day is kept here. Callers take DatePart or TimePart from the
        // result.
        DateTime theDate = DateTime.Parse(inValue);
        retVal = DVar.Create(mSurvey.FixTime(theDate));
      }
      catch { }

      if (null == retVal)
      {
        retVal = DVar.Create();
      }
      return retVal;
    }

    /// <summary>
    /// Gets the total number of answers to a question
    /// </summary>
    /// <param name="inQuesIdx">The 1-based question idx</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int NumOfChoices(int inQuesIdx)
    {
      int retVal = 0;
      inQuesIdx--;
      try
      {
        eULQuestionType ulqt = this.mSurvey.GetQuestionType(inQuesIdx);
        switch (ulqt)
        {
          case eULQuestionType.eqtMultiNumeric:
          case eULQuestionType.eqtGPSQuestion:
            decimal[] vals = this.mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, null, false);
            if (vals != null)
              retVal = vals.Length;
            break;
          case eULQuestionType.eqtMultiText:
            string[] texts = this.mSurvey.SubjectAnswerChoicesString(inQuesIdx, null, false);
            if (texts != null)
              retVal = texts.Length;
            break;
          case eULQuestionType.eqtMatrix:
          case eULQuestionType.eqtCounters:
          case eULQuestionType.eqtStopper:
            int[] idVals = this.mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, null, false);
            if (idVals != null)
              retVal = idVals.Length;
            break;
          case eULQuestionType.eqtMultiSelect:
          case eULQuestionType.eqtRating:
          case eULQuestionType.eqtMultiTopics:
          case eULQuestionType.eqtMassiveMultiSelect:
            int[] ids = this.mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, null, false);
            if (ids != null)
              retVal = ids.Length;
            break;
          case eULQuestionType.eqtMultiTopicsSelect:
            // get the doubly nested array
            int[][] dIds = this.mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, null, false);
            if (dIds != null)
              retVal = dIds.Length;
            break;
          case eULQuestionType.eqtListSource:
            ListSourceAnswer[] lsValues;
            this.mSurvey.SubjectAnswerValueDisplay(inQuesIdx, null, out lsValues);
            if (lsValues != null)
              retVal = lsValues.Length;
            break;
        }
      }
      catch { }
      return retVal;
    }

    /// <summary>
    /// Gets the total number of answers selected
    /// </summary>
    /// <param name="inQuesIdx">The 1-based question idx</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int NumOfSelectedChoices(int inQuesIdx)
    {
      return this.InnerNumOfSelectedChoices(inQuesIdx, null, null);
    }

    /// <summary>
    /// Gets the total number of answers selected
    /// </summary>
    /// <param name="inQuesIdx">The 1-based question idx</param>
    /// <param name="inIter">The 0-based iteration index</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int NumOfSelectedChoicesIter(int inQuesIdx, int inIter)
    {
      return this.InnerNumOfSelectedChoices(inQuesIdx, inIter, null);
    }

    /// <summary>
    /// Gets the total number of answers selected
    /// </summary>
    /// <param name="inQuesIdx">The 1-based question idx</param>
    /// <param name="inUserIterIdx">The 0-based iteration index</param>
    /// <param name="inFullIteration">The fulliteration string</param>
    /// <returns>The total number of answers selected</returns>
    private int InnerNumOfSelectedChoices(int inQuesIdx, int? inUserIterIdx, string inFullIteration)
    {
      int retVal = 0;

      string iterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

      inQuesIdx--;
      try
      {
        eULQuestionType ulqt = this.mSurvey.GetQuestionType(inQuesIdx);
        switch (ulqt)
        {
          // For this type, every returned id is counted, including -1 entries, unlike the
          // multi-select case below.
          case eULQuestionType.eqtAmerican:
            int[] ids = this.mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterID, false);
            if (ids != null)
              retVal = ids.Length;
            break;
          case eULQuestionType.eqtMultiText:
            string[] texts = this.mSurvey.SubjectAnswerChoicesString(inQuesIdx, iterID, false);
            if (texts != null)
            {
              for (int i = 0; i < texts.Length; ++i)
                retVal += (texts[i] != string.Empty) ? 1 : 0;
            }
            break;
          case eULQuestionType.eqtMultiNumeric:
          case eULQuestionType.eqtGPSQuestion:
            // Note that .NET Mobile does not support Decimal.MinValue so we just use a number I'm confident won't ever be used
            decimal[] vals = this.mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, iterID, false);
            if (vals != null)
            {
              for (int i = 0; i < vals.Length; ++i)
                retVal += (vals[i] != kMissingDecimal) ? 1 : 0;
            }
            break;
          case eULQuestionType.eqtMatrix:
          case eULQuestionType.eqtCounters:
          case eULQuestionType.eqtStopper:
            int[] idVals = this.mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterID, false);
            if (idVals != null)
            {
              for (int i = 0; i < idVals.Length; ++i)
                retVal += (idVals[i] != -1) ? 1 : 0;
            }
            break;
          case eULQuestionType.eqtMultiSelect:
          case eULQuestionType.eqtRating:
          case eULQuestionType.eqtMultiTopics:
          case eULQuestionType.eqtMassiveMultiSelect:
            int[] ids2 = this.mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterID, false);
            if (ids2 != null)
            {
              for (int i = 0; i < ids2.Length; ++i)
                retVal += (ids2[i] != -1) ? 1 : 0;
            }
            break;
          case eULQuestionType.eqtMultiTopicsSelect:
            int[][] mIds = this.mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, iterID, false);
            if (mIds != null)
            {
              // Counts every selection across all topics. Two topics with two selections each give
              // 4.
              foreach (int[] innerIds in mIds)
                retVal += (innerIds != null) ? innerIds.Length : 0;
            }
            break;
          case eULQuestionType.eqtListSource:
            ListSourceAnswer[] lsValues;
            this.mSurvey.SubjectAnswerValueDisplay(inQuesIdx, iterID, out lsValues);
            if (lsValues != null)
              retVal = lsValues.Length;
            break;
        }
      }
      catch { }
      return retVal;
    }

    /// <summary>
    /// Gets the answer choice idx by its text
    /// </summary>
    /// <param name="inQuesIdx">0 based question index</param>
    /// <param name="inAnswerText">Text coresponding to the answer</param>
    [System.Obsolete]
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int AnswerChoiceIdx(int inQuesIdx, string inAnswerText)
    {
      // This obsolete overload takes a 0-based index and forwards it as 1-based.
      return this.GetAnswerChoiceIdx(inQuesIdx + 1, inAnswerText);
    }

    /// <summary>
    /// Gets the answer choice idx by its code
    /// </summary>
    /// <param name="inQuesIdx">0 based question index</param>
    /// <param name="inAnswerCode">Code corresponding to the answer</param>
    /// <returns></returns>
    [System.Obsolete]
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int AnswerChoiceIdxByCode(int inQuesIdx, string inAnswerCode)
    {
      return this.GetAnswerChoiceIdxByCode(inQuesIdx + 1, inAnswerCode);
    }

    /// <summary>
    /// Returns a ULValues class object
    /// </summary>
    public IULValues ULValues
    {
      get { return this.mSurvey.GetULValues(); }
    }

    /// <summary>
    /// Gets the answer choice idx by its text
    /// </summary>
    /// <param name="inQuesIdx">1 based question index</param>
    /// <param name="inAnswerText">Text coresponding to the answer</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int GetAnswerChoiceIdx(int inQuesIdx, string inAnswerText)
    {
      int val = -1;
      try
      {
        inQuesIdx--;

        bool bIsOther;
        val = this.mSurvey.GetAnswerIdx(inQuesIdx, inAnswerText, out bIsOther);
        // When the match is the other-specify answer, the index is shifted by one. A lookup that
        // fails, or throws, leaves -1.
        if (bIsOther)
          ++val;
      }
      catch { }
      return val;
    }

    /// <summary>
    /// Gets the answer choice idx by its code
    /// </summary>
    /// <param name="inQuesIdx">1 based question index</param>
    /// <param name="inAnswerCode">Code corresponding to the answer</param>
    /// <returns></returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public int GetAnswerChoiceIdxByCode(int inQuesIdx, string inAnswerCode)
    {
      int val = -1;
      try
      {
        inQuesIdx--;

        bool bIsOther;
        val = this.mSurvey.GetAnswerIdxByCode(inQuesIdx, inAnswerCode, out bIsOther);
        if (bIsOther)
          ++val;
      }
      catch { }
      return val;
    }

    /// <summary>
    /// Gets the answer choice a given 1-based question/choice idx
    /// </summary>
    /// <param name="inQuesIdx">The 1-based question idx</param>
    /// <param name="inChoiceIdx">The 1-based choice idx</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public DVar AnswerChoice(int inQuesIdx, int inChoiceIdx)
    {
      return this.InnerAnswerChoice(inQuesIdx, inChoiceIdx, null, null);
    }

    /// <summary>
    /// Gets a bool indicating if the choice was selected
    /// </summary>
    /// <param name="inQuesIdx">1 based question index</param>
    /// <param name="inChoiceIdx">1 based choice index</param>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool AnsweredChoice(int inQuesIdx, int inChoiceIdx)
    {
      return this.InnerAnsweredChoice(inQuesIdx, inChoiceIdx, null, null);
    }

    /// <summary>
    /// Gets a bool indicating if the choice was selected
    /// </summary>
    /// <param name="inQuesIdx">1 based question index</param>
    /// <param name="inChoiceIdx">1 based choice index</param>
    /// <param name="inIterIdx">0 based iteration index</param>
    /// <returns></returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool AnsweredChoiceIter(int inQuesIdx, int inChoiceIdx, int inIterIdx)
    {
      return this.InnerAnsweredChoice(inQuesIdx, inChoiceIdx, inIterIdx, null);
    }

    /// <summary>
    /// Gets a bool indicating if the choice was selected
    /// </summary>
    /// <param name="inQuesIdx">1 based question index</param>
    /// <param name="inChoiceIdx">1 based choice index</param>
    /// <param name="inIterValue">The iteration value</param>
    /// <returns></returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public bool AnsweredChoiceIter(int inQuesIdx, int inChoiceIdx, string inIterValue)
    {
      return this.InnerAnsweredChoice(inQuesIdx, inChoiceIdx, null, inIterValue);
    }

    /// <summary>
    /// Returns the answer at a given iteration
    /// </summary>
    /// <param name="inQuesIdx">The 1 based question idx</param>
    /// <param name="inChoiceIdx">The 1 based choice idx</param>
    /// <param name="inIterIdx">The 0 based iteration idx</param>
    /// <returns>The sprcified answer</returns>
    [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
    public DVar AnswerChoiceIter(int inQuesIdx, int inChoiceIdx, int inIterIdx)
    {
      return this.InnerAnswerChoice(inQuesIdx, inChoiceIdx, inIterIdx, null);
    }

    /// <summary>
    /// Returns the answer at a given iteration
    /// </summary>
    /// <param name="inQuesIdx">The 1 based question idx</param>
    /// <param name="inChoiceIdx">The 1 based choice idx</param>
    /// <param name="inUserIterIdx">The 0 based iteration idx</param>
    /// <param name="inFullIteration">The fulliteration string</param>
    /// <returns>The sprcified answer</returns>
    private DVar InnerAnswerChoice(int inQuesIdx, int inChoiceIdx, int? inUserIterIdx, string inFullIteration)
    {
      DVar retVal = null;

      string iterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

      inQuesIdx--;
      inChoiceIdx--;

      try
      {
        string subjData = this.mSurvey.GetSubjectAnswerData(inQuesIdx, iterID);
        if (subjData != null)
        {
          eQResponseType type = this.mSurvey.GetResponseType(inQuesIdx);
          switch (type)
          {
            case eQResponseType.MultiIDs:
              int[] ids = this.mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterID, false);
              if ((ids != null) && (inChoiceIdx < ids.Length))
                retVal = DVar.Create(1 + ids[inChoiceIdx]);
              break;
            case eQResponseType.MultiNums:
              int[] vals = this.mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterID, false);
              retVal = (vals == null || inChoiceIdx >= vals.Length) ? null : DVar.Create(vals[inChoiceIdx]);
              break;
            case eQResponseType.MultiDecimals:
              decimal[] dVals = this.mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, iterID, false);
              retVal = (dVals == null || inChoiceIdx >= dVals.Length) ? null : DVar.Create(dVals[inChoiceIdx]);
              break;
            case eQResponseType.MultiTexts:
              string[] texts = this.mSurvey.SubjectAnswerChoicesString(inQuesIdx, iterID, false);
              retVal = (texts == null || inChoiceIdx >= texts.Length) ? null : DVar.Create(texts[inChoiceIdx]);
              break;
            case eQResponseType.ValueDisplay:
              ListSourceAnswer[] lsValues;
              this.mSurvey.SubjectAnswerValueDisplay(inQuesIdx, iterID, out lsValues);
              if (lsValues != null && inChoiceIdx < lsValues.Length)
              {
                // A value that is other-specify but not the key is a stored answer id, and it is
                // mapped back to its answer code. The id must parse as an integer, or the catch
                // below leaves the result empty.
                if (lsValues[inChoiceIdx].IsOtherSpecify && !lsValues[inChoiceIdx].IsOtherSpecifyKey)
                  retVal = DVar.Create(this.mSurvey.GetAnswerCodeByID(inQuesIdx, Int32.Parse(lsValues[inChoiceIdx].Value)));
                else
                  retVal = DVar.Create(lsValues[inChoiceIdx].Value);
              }
              break;
            case eQResponseType.Single:
            default:
              // treat single response types as .. single.  The one asking will know the real qtype
              retVal = this.InnerAnswer(inQuesIdx + 1, inUserIterIdx, inFullIteration);
              break;
          }
        }
      }
      catch { }

      // Every failure and missing-data path returns an empty DVar, never null.
      if (null == retVal)
      {
        retVal = DVar.Create();
      }

      return retVal;
    }

    /// <summary>
    /// Gets a bool indicating if the choice was selected
    /// </summary>
    /// <param name="inQuesIdx">1 based question index</param>
    /// <param name="inChoiceIdx">1 based choice index</param>
    /// <param name="inUserIterIdx">The 0 based iteration index</param>
    /// <param name="inFullIteration">The fulliteration string</param>
    private bool InnerAnsweredChoice(int inQuesIdx, int inChoiceIdx, int? inUserIterIdx, string inFullIteration)
    {
      string iterID = this.GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

      inQuesIdx--;
      inChoiceIdx--;
	  // Unlike the other readers, this switch has no try/catch, so exceptions from mSurvey reach
	  // the caller.
	  eULQuestionType type = this.mSurvey.GetQuestionType(inQuesIdx);
      bool val = false;
      switch (type)
      {
        case eULQuestionType.eqtMultiTopics:
          int[] ids = this.mSurvey.SubjectAnswerChoicesIDs(inQuesIdx, iterID, false);
          // -1 marks an unanswered topic. An index outside the array counts as not answered rather
          // than throwing.
          val = (ids != null && ids.Length > inChoiceIdx && ids[inChoiceIdx] > -1);
          break;
        case eULQuestionType.eqtMultiTopicsSelect:
          int[][] mIds = this.mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, iterID, false);
          val = (mIds != null && mIds.Length > inChoiceIdx && mIds[inChoiceIdx] != null);
          break;
        case eULQuestionType.eqtMultiText:
          string[] texts = this.mSurvey.SubjectAnswerChoicesString(inQuesIdx, iterID, false);
          val = (texts != null && texts.Length > inChoiceIdx && !string.IsNullOrEmpty(texts[inChoiceIdx]));
          break;
        case eULQuestionType.eqtMultiNumeric:
          decimal[] vals = this.mSurvey.SubjectAnswerChoicesDecimal(inQuesIdx, iterID, false);
          // Note that .NET Mobile does not support Decimal.MinValue so we just use a number I'm confident won't ever be used
          val = (vals != null && vals.Length > inChoiceIdx && vals[inChoiceIdx] > kMissingDecimal);
          break;
        case eULQuestionType.eqtMatrix:
          int rangeStart;
          int rangeEnd;
          this.mSurvey.GetRange(inQuesIdx, out rangeStart, out rangeEnd);
          int[] idVals = this.mSurvey.SubjectAnswerChoicesNumeric(inQuesIdx, iterID, false);
          // A slot counts as answered when its value is not above rangeEnd. rangeStart is not
          // checked.
          val = (idVals != null && idVals.Length > inChoiceIdx && idVals[inChoiceIdx] <= rangeEnd);
          break;
        case eULQuestionType.eqtPositionTopicsOnImage:
        case eULQuestionType.eqtMultiPositionTopicsOnImage:
          // The indices are shifted back to 1-based here, because the helper takes them that way.
          val = (this.GetTopicPositioningOnImageInner(inQuesIdx + 1, inFullIteration, inUserIterIdx, inChoiceIdx + 1) != null);
          break;
      }
      return val;
    }

    /// <summary>
    /// Gets the answer choice a given 1-based question/choice idx
    /// </summary>
    /// <param name="inQuesIdx">The 1-based question idx</param>
    /// <param name="inChoiceIdx">The 1-based choice idx</param>
    /// <param name="inUserIterIdx">The 0-based iteration idx</param>
    /// <param name="inFullIteration">The full iteration</param>
    /// <returns>The answer</returns>
    private int[] InnerAnswerChoices(int inQuesIdx, int inChoiceIdx, int? inUserIterIdx, string inFullIteration)
    {
      int[] retVal = null;

      string iterID = GetIterID(inQuesIdx, inUserIterIdx, inFullIteration);

      inQuesIdx--;
      inChoiceIdx--;
      try
      {
        string subjData = this.mSurvey.GetSubjectAnswerData(inQuesIdx, iterID);
        if (subjData != null)
        {
          eQResponseType type = this.mSurvey.GetResponseType(inQuesIdx);
          if (type == eQResponseType.MultiMultiIDs)
          {
            int[][] ids = this.mSurvey.SubjectAnswerChoicesMultiIDs(inQuesIdx, iterID, false);
            if (ids != null && inChoiceIdx < ids.Length)
            {
              if (ids[inChoiceIdx] != null)
              {
                retVal = new int[ids[inChoiceIdx].Length];
                for (int i = 0; i < ids[inChoiceIdx].Length; ++i)
                  retVal[i] = 1 + ids[inChoiceIdx][i];
              }
            }
          }
          else
            retVal = null;
        }
      }
      catch { }

      // Callers can iterate the result without a null check. A missing or unanswered topic, or a
      // question that is not multi-topic-select, gives an empty array.
      if (retVal == null)
        retVal = new int[0];

      return retVal;
    }

    #endregion

    #endregion
  }
}
