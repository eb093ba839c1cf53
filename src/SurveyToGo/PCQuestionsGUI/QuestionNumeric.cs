/*
 * Collects a decimal answer through a numeric text box, with an optional set of code radios as an
 * alternative answer. There are two editor layouts: a drop-down input panel attached to the box,
 * or, for the Calculator editor type, a separate keypad that drives two boxes whose product is
 * added to a stored memory value. Render calls InitRender to build the controls, fills them from
 * the current answer and relays out through ReArrangeControls. answerChanged and CodesRadioChanged
 * write the answer back, and each clears the other kind of input. IsInRange checks range,
 * precision and scale, and a chosen code makes an otherwise invalid number acceptable.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using HtmlRenderer;
using SurveyToGo.Pocket;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Logic;

namespace SurveyToGo.PCQuestionsGUI
{
  //===========================================================
  public sealed class QuestionNumeric : PocketQuestion
  {
    /// <summary>
    /// Caps the input panel width at 450, both in ReArrangeControls and as the Calculator panel's
    /// MaximumSize; in MaximumSize a 0 height sets no height limit.
    /// </summary>
    Size mMaxInputPanelSize = new Size( 450 , 0 );

    private NumericTextBox mNumBox = null;
    private NumericTextBox mNumBox2 = null;
    private NumericInputPanel mPanel = null;
    private Label mLblMemory = null;

    /// <summary>
    /// Calculator memory: the answer is this value plus the product of the two boxes.
    /// </summary>
    private decimal mOrigVal = 0;
    /// <summary>
    /// True while mNumBox owns the keypad; Switch moves the keypad and flips this flag.
    /// </summary>
    private bool mFirstIsActive = false;
    /// <summary>
    /// Set only when code radios are built, so answerChanged knows mRadios is filled.
    /// </summary>
    private bool mHasRadiosAndText = false;
    private List<IControl> mRadios = null;

    private IBeforeAfterControl mNumBoxWrapper = null;

    public QuestionNumeric( Question inBaseQues )
      : base( inBaseQues )
    {
    }
//-----------------------
    protected override void DetachSpecific()
    {
      mNumBox = null;
      mNumBox2 = null;
      mPanel = null;
      mLblMemory = null;
      mRadios = null;
    }
//-----------------------    
    public decimal Minimum
    {
      get
      { return RangeMin; }
    }
//-----------------------    
    public decimal Maximum
    {
      get
      { return RangeMax; }
    }
//-----------------------    
    private void InitRender()
    {
      base.Render();

      mNumBox = Collector.Create( new NumericTextBox( false ) );
      // Height scales with the answer font factor, so a factor of 1.5 gives 24 pixels.
      mNumBox.Height = (int)( 16f * UIHelper.GetAnswerFontScaleLib( AnswersFontScale ).FontFactor );
      mNumBox.AllowDecimal = mLogicQuestion.mAllowFloat;
      mNumBox.ValueChanged += new EventHandler( answerChanged );
      mNumBox.Font = AnswerFont;
      mNumBox.ReadOnly = ExecutionProvider.ReadOnly( null );

      mNumBoxWrapper = UIHelper.WrapBeforeAfter( mNumBox , this , null , false );
      mNumBoxWrapper.Font = AnswerFont;
      mNumBoxWrapper.Bounds = new Rectangle( 5 , 3 , MaxWidth - 10 , (int)( 16f * UIHelper.GetAnswerFontScaleLib( AnswersFontScale ).FontFactor ) );

      Rectangle inputPanelBounds = new Rectangle( 5 , mNumBox.Bottom + 5 , MaxWidth , 0 );
      // A height of 130 scaled by the answer font factor, for example 195 at a factor of 1.5.
      inputPanelBounds.Height = ( int )( 130f * PCAnswerFonts.FontFactor );

      if( base.LogicQuestion.NumericEditorType != eNumericEditorType.Calculator )
      {
        mNumBox.InputPanelBounds = inputPanelBounds;
        mNumBoxWrapper.Width = inputPanelBounds.Width;
        if( RTL )
        {
          // In right-to-left layout the wrapper is aligned right and keeps 5 plus 25 pixels clear
          // of the panel edge.
          mNumBoxWrapper.Left = AnswerPanel.Width - mNumBoxWrapper.Width - 5 - 25;
          mNumBoxWrapper.Anchor = AnchorStyles.Top | AnchorStyles.Right;
          inputPanelBounds.X = AnswerPanel.Width - mNumBoxWrapper.Width - 5 - 25;
        }

        mNumBox.OwnNumeric = true;
        mNumBox.F1Text = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericStore );
        mNumBox.F2Text = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericSwitch );
        mNumBox.F3Text = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericResetButtonText );
        mNumBox.ClearText = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericClear );
      }
      else
      {
        mPanel = Collector.Create( new NumericInputPanel( false ) );
        mPanel.MaximumSize = mMaxInputPanelSize;
        mPanel.Bounds = inputPanelBounds;
        mPanel.ShowFLine = true;
        mPanel.F1Text = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericStore );
        mPanel.F2Text = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericSwitch );
        mPanel.F3Text = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericResetButtonText );
        mPanel.ClearText = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericClear );
        mPanel.Func += new NumericInputPanel.FuncHanlder( mPanel_Func );
        // The keypad starts on mNumBox, which is why mFirstIsActive is set to true below.
        mNumBox.NumericPanel = mPanel;
        mNumBox.Width = 75;
        if( RTL )
          mNumBox.Left = mNumBox.NumericPanel.Left;

        mNumBox2 = Collector.Create( new NumericTextBox( false ) );
        mNumBox2.Bounds = new Rectangle( mNumBox.Right + 3 , 3 , (int)( 75f * PCAnswerFonts.FontFactor ) , (int)( 16f * PCAnswerFonts.FontFactor ) );
        mNumBox2.AllowDecimal = mLogicQuestion.mAllowFloat;
        mNumBox2.ValueChanged += new EventHandler( answerChanged );
        mNumBox2.Font = AnswerFont;

        mLblMemory = Collector.Create( new Label() );
        mLblMemory.Text = "M = 0";
        mLblMemory.TextAlign = ContentAlignment.TopLeft;
        mLblMemory.Font = AnswerFont;
        mLblMemory.Bounds = new Rectangle( mNumBox2.Right + 3 , 3 , (int)( 64f * PCAnswerFonts.FontFactor ) , (int)( 16f * PCAnswerFonts.FontFactor ) );

        mFirstIsActive = true;
      }
      if( Answers.Count > 0 )
      {
        mHasRadiosAndText = true;
        // Radios are built only when the question has code answers; their checked state is set in
        // Render.
        mRadios = UIHelper.InitRenderRadios( this , Answers , InvisibleAnswerIndices , CodesRadioChanged , ForceParamsRows , MaxWidth );
      }
    }
//-----------------------    
    public override void Render()
    {
      InitRender();

      AnswerPanel.Controls.Add( mNumBoxWrapper.Ctrl );
      if( base.LogicQuestion.NumericEditorType == eNumericEditorType.Calculator )
      {
        AnswerPanel.Controls.Add( mPanel );
        AnswerPanel.Controls.Add( mNumBox2 );
        AnswerPanel.Controls.Add( mLblMemory );
        // Starts the calculator at 0 times 1, with memory loaded from the stored answer.
        ResetView();
      }
      else
      {
        // A code answer leaves the box empty; a stored number is shown only when GetSafeDecAnswer
        // succeeds.
        if( CurrSubjectAnswer.HasCode )
          mNumBox.Text = string.Empty;
        else
        {
          decimal val;
          if( !CurrSubjectAnswer.IsEmpty() && GetSafeDecAnswer( SubjectAnswer.kMissingDecimal , out val ) )
            mNumBox.Value = val;
          else
            mNumBox.Text = string.Empty;
        }
      }

      if( Answers.Count > 0 )
      {
        int id;
        string codeAsString = String.Empty;
        // A radio is checked when its Tag, as text, equals the stored code id; -1 is the fallback
        // when no id can be read.
        if( CurrSubjectAnswer.HasCode && GetSafeIDAnswer( -1 , out id ) )
          codeAsString = id.ToString();

        foreach( IControl ictrl in mRadios )
        {
          if( ictrl != null )
          {
            if( ictrl is IButtonBase )
            {
              bool isChecked = ( ictrl.Tag ).ToString() == codeAsString;
              ( ictrl as IButtonBase ).Checked = isChecked;
            }
              // Every non-null control is added to the panel, whether or not it is a button.
              AnswerPanel.Controls.Add( ictrl.Control );
          }
        }
      }
      DoRelayout( null );
    }

    protected override int ReArrangeAnswerPanel( RearrangeArgs inArgs )
    {
      return ReArrangeControls();
    }
//-----------------------    
    public int ReArrangeControls()
    {
      int resultBottom = -1;
      if( base.LogicQuestion.NumericEditorType == eNumericEditorType.Calculator )
      {
        // The keypad spans the width less a scaled 5 pixels; in right-to-left layout the box, the
        // second box and the memory label follow it in turn, 3 pixels apart.
        mPanel.Width = MaxWidth - Scaler.GetFactorX( 5 );
        if( RTL )
        {
          mPanel.Left = AnswerPanel.Width - mPanel.Width - 5 - 25;
          mNumBoxWrapper.Left = mPanel.Left;
          mNumBox2.Left = mNumBoxWrapper.Right + 3;
          mLblMemory.Left = mNumBox2.Right + 3;
        }
        resultBottom = mPanel.Bottom;
      }
      else
      {
        Rectangle rect = mNumBox.InputPanelBounds;
        // The width is the smaller of 450 and MaxWidth minus a scaled 5, for example 295 when
        // MaxWidth is 300 and the scaled margin is 5.
        mNumBoxWrapper.Width = rect.Width = Math.Min( mMaxInputPanelSize.Width , ( MaxWidth - Scaler.GetFactorX( 5 ) ) );
        if( RTL )
        {
          rect.X = AnswerPanel.Width - rect.Width - 5 - 25;
          mNumBoxWrapper.Left = rect.X;
        }
        rect.Y = mNumBoxWrapper.Bottom + 5;
        mNumBox.InputPanelBounds = rect;
        // Toggling DroppedDown twice leaves it as it was, after passing through both states with
        // the new bounds set.
        mNumBox.DroppedDown = !mNumBox.DroppedDown;
        mNumBox.DroppedDown = !mNumBox.DroppedDown;
        resultBottom = mNumBox.InputPanelBounds.Bottom;
      }
      // Code radios are laid out below the input, and their bottom becomes the height that is
      // returned.
      resultBottom = UIHelper.ReArrangeRadios( this , mRadios , resultBottom );
      return resultBottom;
    }
//-----------------------
    private void ResetView()
    {
      ResetView( true );
    }
//-----------------------
    private void ResetView( bool inAllGood )
    {
      // A full reset reloads memory and resets both boxes; a partial reset only arms clearing and
      // moves the keypad back to the first box.
      if( inAllGood )
      {
        mOrigVal = 0;
        if( CurrSubjectAnswer.TextAnswer != string.Empty )
          mOrigVal = GetSafeDecAnswer( 0 );
        mNumBox.Text = "0";
        mNumBox.ClearOnNextInput = true;

        if( base.LogicQuestion.NumericEditorType == eNumericEditorType.Calculator )
        {
          mLblMemory.Text = "M = " + mOrigVal.ToString();
          mNumBox2.Text = "1";
          mNumBox2.ClearOnNextInput = true;
          // Switch moves the keypad back to mNumBox; since the first box is not active here, it
          // toggles rather than beeping.
          if( !mFirstIsActive )
            Switch();
        }
      }
      else
      {
        mNumBox.ClearOnNextInput = true;
        if( !mFirstIsActive )
          Switch();
      }
    }
//-----------------------
    public override void UpdateRender()
    {
      mNumBox.Minimum = Minimum;
      mNumBox.Maximum = Maximum;
      mNumBox.AllowDecimal = mLogicQuestion.mAllowFloat;
    }
//-----------------------
    private void answerChanged( object sender , EventArgs e )
    {
      // The mRendered guard stops programmatic text changes, such as those made in Render and
      // CodesRadioChanged, from writing an answer.
      if( mRendered )
      {
        ResetSubjectAnswer();
        if( base.LogicQuestion.NumericEditorType == eNumericEditorType.Calculator )
        {
          decimal value1 = new decimal();
          decimal value2 = new decimal();
          try
          {
            // A box whose text fails to parse counts as 0.
            value1 = decimal.Parse( mNumBox.Text );
          }
          catch { }
          try
          {
            value2 = decimal.Parse( mNumBox2.Text );
          }
          catch { }

          decimal sum = mOrigVal;
          try
          {
            // With memory 10 and boxes 3 and 4 the answer is 22; if the product overflows, the
            // answer stays at the memory value.
            sum += value1 * value2;
          }
          catch { }

          CurrSubjectAnswer.DecAnswer = sum;
        }
        else if( mNumBox.Text != string.Empty )
        {
          // When the box is empty, the answer stays as ResetSubjectAnswer left it.
          CurrSubjectAnswer.DecAnswer = mNumBox.Value;
        }
        // A usable number replaces any code: the code flag is cleared and all radios are
        // unchecked.
        if( !CurrSubjectAnswer.IsEmpty() && GetSafeDecAnswer( SubjectAnswer.kMissingDecimal ) != SubjectAnswer.kMissingDecimal )
        {
          CurrSubjectAnswer.HasCode = false;
          if( mHasRadiosAndText )
          {
            foreach( IControl ictrl in mRadios )
            {
              if( ictrl is IButtonBase )
                ( ictrl as IButtonBase ).Checked = false;
            }
          }
        }

        OnAnswerUpdated();
        ErrorMsg = String.Empty;
      }
    }
//-----------------------
    protected override void UpdateErrorMsgNew()
    {
      if( !WasAnsweredCorrectly )
      {
        // In Calculator mode an invalid answer also rearms the box and returns the keypad to the
        // first box before the message is shown.
        if( base.LogicQuestion.NumericEditorType == eNumericEditorType.Calculator )
          ResetView( false );
        UIHelper.eNumericError err;
        IsInRange( this , out err );
        ErrorMsg = UIHelper.GetNumericErrorMessage( this , err );
      }
    }
//-------------------------------------------
    protected override bool SpecificWasAnsweredCorrectly
    {
      get 
      { 
          UIHelper.eNumericError err;
          return IsInRange( this , out err );
      }
    }
//-------------------------------------------
    public static bool IsInRange( PocketQuestion inQuestion , out UIHelper.eNumericError outError )
    {
      bool valid = true;
      outError = UIHelper.eNumericError.None;
      try
      {
        bool validPrecision = true;
        bool validScale = true;
        // An empty answer passes when nulls are allowed or the provider is read-only; otherwise
        // the value must lie within the range and pass ValidateDecimal. Because of
        // short-circuiting, an out-of-range value skips ValidateDecimal, so both flags stay true
        // and the error is NotInRange.
        valid = ( inQuestion.CurrSubjectAnswer.IsEmpty() && ( inQuestion.AllowNull || inQuestion.ExecutionProvider.ReadOnly( null ) ) ) ||
          ( ( inQuestion.CurrSubjectAnswer.DecAnswer >= inQuestion.RangeMin ) &&
          ( inQuestion.CurrSubjectAnswer.DecAnswer <= inQuestion.RangeMax ) &&
          Logic.Utils.ValidateDecimal( inQuestion.CurrSubjectAnswer.DecAnswer , inQuestion.NumericPrecision , inQuestion.NumericScale , out validPrecision , out validScale ) );
        if( !valid )
        {
          if( !validPrecision )
            outError = UIHelper.eNumericError.Precision;
          else if( !validScale )
            outError = UIHelper.eNumericError.Scale;
          else
            outError = UIHelper.eNumericError.NotInRange;
        }
        // When code answers exist, an invalid number is still accepted if the answer holds a code.
        if( ( inQuestion.Answers.Count > 0 ) && ( !valid ) )
          valid = inQuestion.CurrSubjectAnswer.HasCode;
      }
      catch
      { valid = false; }
      return valid;
    }
//-----------------------
    private void CodesRadioChanged( object sender , EventArgs inArgs )
    {
      if( mRendered &&
        sender is IButtonBase ) 
      {
        if( ( sender as IButtonBase ).Checked )
        {
          ResetSubjectAnswer();
          ErrorMsg = String.Empty;
          // Clearing mRendered stops the text reset from firing answerChanged and overwriting the
          // code answer.
          mRendered = false;
          mNumBox.Text = string.Empty;
          mNumBox.ClearOnNextInput = true;
          mRendered = true;

          CurrSubjectAnswer.ScaleID = mLogicQuestion.ScaleID;
          // Here the Tag is cast to int, while Render compares it as text.
          CurrSubjectAnswer.IDAnswer = ( int )( sender as IControl ).Tag;
          CurrSubjectAnswer.HasCode = true;

          OnAnswerUpdated();
        }
        else
        {
          // When the single choice is shown as a checkbox, unchecking it clears the answer instead
          // of leaving the code in place.
          if( ShouldShowSingleAsCheckbox )
          {
            // I decided that its better to reset single code when there are no other options - as the answer is no longer valid
            ResetSubjectAnswer();
            ErrorMsg = String.Empty;
            OnAnswerUpdated();
          }
        }
      }
    }
//-------------------------------------
    protected override bool HasHardValidations
    {
      get { return true; }
    }
    //-------------------------------------
    public override void Enter()
    {
      base.Enter();
      if( mRendered )
        mNumBox.DroppedDown = true;
    }
    //------------------
    private void mPanel_Func( object inSender , int inFunc )
    {
      // Values other than 0, 1 and 2 are ignored.
      switch( inFunc )
      {
        case 0: MemStore(); break;
        case 1: Switch(); break;
        case 2: MemClear(); break;
      }
    }
//-------------------    
    private void MemStore()
    {
      // Memory is reloaded from the current answer, which already holds memory plus the product:
      // with memory 10 and boxes 3 and 4, storing gives M = 22 and boxes of 0 and 1.
      ResetView();
    }
//-------------------    
    private void Switch()
    {
      // Switching away from the first box while it holds 0 only beeps.
      if( mFirstIsActive && mNumBox.Value == 0 )
        Beep( 300 );
      else
      {
        NumericTextBox numFrom = ( mFirstIsActive ) ? mNumBox : mNumBox2;
        NumericTextBox numTo = ( mFirstIsActive ) ? mNumBox2 : mNumBox;
        mFirstIsActive = !mFirstIsActive;
        // Only the active box holds the keypad, so it is detached from one box and attached to the
        // other.
        numFrom.NumericPanel = null;
        numTo.NumericPanel = mPanel;
      }
    }
//-------------------    
    private void MemClear()
    {
      string msg = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericResetText );
      string cap = UILogic.GetSurveyText( PocketSurvey , eUIPartsSubType.QuestionNumericResetCaption );

      DialogResult res = DBLMessageBox.Show( null , msg , cap , MessageBoxButtons.YesNo , MessageBoxIcon.Question , MessageBoxDefaultButton.Button2 );
      if( res == DialogResult.Yes )
      {
        // Clearing the text answer makes ResetView load a memory of 0.
        CurrSubjectAnswer.TextAnswer = string.Empty;
        ResetView();
      }
    }
  }
  //===========================================================
}
