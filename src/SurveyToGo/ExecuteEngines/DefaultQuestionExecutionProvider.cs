/*
 * Supplies the question-level display and behaviour settings that an execution engine reads while
 * it runs an ExecuteQuestion. Most values pass straight through from the question's LogicQuestion
 * or Chapter, and a few are fixed constants or no-op hooks. An optional second provider can be
 * chained in. Its super-grid and dual-screen flags are copied once at construction, and its
 * IterationValue takes priority on every read. The super-grid flag is computed lazily and cached
 * in a nullable field, so the first read or an explicit set decides it from then on.
 */
using System;
using System.Collections.Generic.Net20;
using System.Linq;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
  public class DefaultQuestionExecutionProvider : IQuestionExecutionProvider
  {
    protected ExecuteQuestion mQuestion = null;
    /// <summary>
    /// Chained provider. When present, it supplies IterationValue and the initial flag values.
    /// </summary>
    protected IQuestionExecutionProvider mOther;

    bool mIsDualScreen = false;
    string mIterationValue = null;
    /// <summary>
    /// Null means "not yet decided". The getter then treats it as false.
    /// </summary>
    bool? mIsSuperGridSubQuestion = null;
    bool? mIsSuperGridQuestion = null;
    bool mAskedAsChild;

    public DefaultQuestionExecutionProvider(ExecuteQuestion inQuestion, IQuestionExecutionProvider inOther = null)
    {
      mQuestion = inQuestion;
      mOther = inOther;

      // Reading inOther.IsSuperGridQuestion may itself compute and cache that provider's value.
      // Because both flags come back as plain bools, this provider's nullable fields become
      // non-null and are never recomputed from its own question.
      if (inOther != null)
      {
        mIsSuperGridQuestion = inOther.IsSuperGridQuestion;
        mIsSuperGridSubQuestion = inOther.IsSuperGridSubQuestion;
        mIsDualScreen = inOther.IsDualScreen;
      }
    }

    public bool ShouldCheckErrorsOnStart
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsSuperGridQuestion
    {
      get
      {
        if (mIsSuperGridQuestion != null)
          return mIsSuperGridQuestion.Value;

        // A question counts as a super-grid question only when it is not a sub-question, the
        // engine is absent or supports super grids, and its chapter exists and is marked
        // SuperGrid. The result is cached, so later changes to the chapter are not picked up
        // unless the setter is used.
        mIsSuperGridQuestion = !IsSuperGridSubQuestion && 
          (mQuestion.Engine == null || mQuestion.Engine.SupportsSuperGrid) && 
           mQuestion.LogicQuestion.Chapter != null && 
           mQuestion.LogicQuestion.Chapter.SuperGrid;
        
        return mIsSuperGridQuestion.Value;
      }
      set
      {
        mIsSuperGridQuestion = value;
      }
    }

    public virtual bool IsSuperGridSubQuestion
    {
      get
      {
        // An unset sub-question flag reads as false.
        return mIsSuperGridSubQuestion != null && mIsSuperGridSubQuestion != null && mIsSuperGridSubQuestion.Value;
      }
      set
      {
        mIsSuperGridSubQuestion = value;
      }
    }

    public virtual bool IsDualScreen
    {
      get
      {
        return mIsDualScreen;
      }
      set
      {
        mIsDualScreen = value;
      }
    }

    public virtual decimal RangeMax
    {
      get
      {
        return mQuestion.LogicQuestion.RangeMax;
      }
    }

    public virtual decimal RangeMin
    {
      get
      {
        return mQuestion.LogicQuestion.RangeMin;
      }
    }

    public virtual string IterationValue
    {
      get
      {
        // A chained provider always wins, so a value stored through the setter is ignored while
        // mOther is present. Without either, the value comes from the chapter.
        if (mOther != null)
          return mOther.IterationValue;

        if (mIterationValue != null)
          return mIterationValue;

        return mQuestion.Chapter.GetIterationValue(-1);
      }
      set
      {
        mIterationValue = value;
      }
    }

    public bool ForceHTML
    {
      get { return false; }
    }

    public bool DoNotShowGridHeader
    {
      get { return mQuestion.LogicQuestion.DoNotShowGridHeader; }
    }

    public string TwoStatementsDelimiter
    {
      get { return "^^^"; }
    }

    public object DimQuestion
    {
      get { return null; }
    }

    public string Format(string inText)
    {
      return inText;
    }

    public virtual bool AllowNull
    {
      get
      {
        return mQuestion.LogicQuestion.AllowNull;
      }
    }

    public virtual int NumOfColumns
    {
      get
      {
        return mQuestion.LogicQuestion.NumOfColumns;
      }
    }

    public virtual int mIdx
    {
      get
      {
        return mQuestion.LogicQuestion.mIdx;
      }
    }

    public virtual LinkedHashSet<string> EnteredIterations
    {
      get
      {
        return mQuestion.Chapter.EnteredIterations;
      }
    }

    public virtual bool AskedAsChild
    {
      get
      {
        return mAskedAsChild;
      }
      set
      {
        mAskedAsChild = value;
      }
    }

    public virtual int RepeatHeaders
    {
      get
      {
        return mQuestion.LogicQuestion.TopicHeaderRepeat;
      }
    }

    public bool ReadOnly(IAnswer inAnswer)
    {
      // A null answer is reported as not read-only.
      return inAnswer != null && inAnswer.ReadOnly;
    }

    public bool NotSelectable(IAnswer inAnswer)
    {
      // inAnswer must be non-null; it is dereferenced directly.
      return inAnswer.NotSelectable;
    }

    /// <summary>
    /// An answer is unselectable within a topic if it or the topic is flagged NotSelectable. It is
    /// also unselectable if the question's invisible topic/answer table holds a final value for the
    /// pair (topic index, answer index). The table check needs a non-null topic.
    /// </summary>
    public bool NotSelectable2(IAnswer inTopic, IAnswer inAnswer)
    {
      if (inAnswer.NotSelectable || (inTopic != null && inTopic.NotSelectable))
        return true;

      if (inTopic != null && mQuestion.InvisibleTopicAnswersIndices != null &&
        mQuestion.InvisibleTopicAnswersIndices.HasFinalValue(inTopic.Index, inAnswer.Index))
      {
        return true;
      }

      return false;
    }

    public virtual float TopicPercentage
    {
      get
      {
        // 27 is used when the question sets no positive percentage. Multimedia and
        // position-on-image questions default to 60 instead. A question value such as 40 overrides
        // both defaults.
        float lResult = 27;
        if (mQuestion.LogicQuestion.TopicPercentage > 0)
          lResult = mQuestion.LogicQuestion.TopicPercentage;
        else
        {
          switch(mQuestion.LogicQuestion.QuestionType)
          {
            case eQuestionType.eqtMultimedia:
            case eQuestionType.eqtPositionTopicsOnImage:
              lResult = 60;
              break;
            default:
              lResult = 27;
              break;
          }
        }
        return lResult;
      }
    }

    public string ColumnTextForSuperGrid
    {
      get
      {
        // Free-text questions rendered as text highlighting show their pre-text in the super-grid
        // column. All other questions show the final display text.
        if (mQuestion.LogicQuestion.QuestionType == eQuestionType.eqtFreeText && mQuestion.LogicQuestion.RenderAsTextHighlighting)
          return mQuestion.TextHighlightingFinalPreText;

        return mQuestion.FinalDisplayText;
      }
    }

    bool IQuestionExecutionProvider.ShowSingleAsCheckbox
    {
      get { return false; }
    }

    public bool DoNotRenderAnswers
    {
      get { return false; }
    }

    public bool DoNotRenderText
    {
      get
      {
        return mQuestion.LogicQuestion.DoNotRenderText;
      }
    }

    public void AttachUIQuestion()
    {
    }

    public void DetachUIQuestion(bool inFromRender)
    {
    }

    public int DisplayColor
    {
      get
      {
        return mQuestion.LogicQuestion.DisplayColor;
      }
    }

    public bool UseBold
    {
      get
      {
        // Bold is on by default; the question stores the opposite flag, NoUseBold.
        return !mQuestion.LogicQuestion.NoUseBold;
      }
    }

    public bool UseItalic
    {
      get
      {
        return mQuestion.LogicQuestion.UseItalic;
      }
    }

    public bool UseUnderline
    {
      get
      {
        return mQuestion.LogicQuestion.UseUnderline;
      }
    }

    public string GetIterationName(string inIterationValue)
    {
      // Only the last iteration ID encoded in the value is used to look up the name in the
      // chapter.
      int lIterationID = ChapterIterationValueBase.GetLastIterationIDFromIterationValue(inIterationValue);
      return mQuestion.LogicChapter.GetIterationName(lIterationID, string.Empty, false, true);
    }

    public bool ClearInvisible
    {
      get { return mQuestion.LogicQuestion.EffectiveClearInvisible; }
    }

    public bool LimitFreeText
    {
      get { return mQuestion.LogicQuestion.LimitFreeText; }
    }

    public bool LimitFreeTextMin
    {
      get { return mQuestion.LogicQuestion.LimitFreeTextMin; }
    }

    public int FreeTextLimit
    {
      get { return mQuestion.LogicQuestion.FreeTextLimit; }
    }

    public int FreeTextLimitMin
    {
      get { return mQuestion.LogicQuestion.FreeTextLimitMin; }
    }

    public int NumericPrecision
    {
      get { return mQuestion.LogicQuestion.NumericPrecision; }
    }

    public int NumericScale
    {
      get { return mQuestion.LogicQuestion.NumericScale; }
    }

    public string BeforeText
    {
      get { return mQuestion.LogicQuestion.TranslatedBeforeText; }
    }

    public string AfterText
    {
      get { return mQuestion.LogicQuestion.TranslatedAfterText; }
    }

    public bool LabelHidden(IAnswer inAnswer)
    {
      return false;
    }
    public bool LabelHidden(IAnswer inTopic, IAnswer inAnswer)
    {
      return false;
    }

    public string FullName
    {
      get
      {
        return mQuestion.LogicQuestion.ShortID;
      }
    }

    public void NotifyNullStateChange(int inIndex, bool inIsNull)
    {
    }

    public Guid HeaderAttachment
    {
      get { return mQuestion.LogicQuestion.HeaderAttachment; }
    }

    public int AnswerPanelWidthPercent
    {
      get { return mQuestion.LogicQuestion.AnswerPanelWidthPercent; }
    }
  }
}
