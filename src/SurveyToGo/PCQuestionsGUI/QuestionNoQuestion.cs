/*
 * Presents a question that takes no input: it renders the base question and, when the logic
 * question asks for attachments in the body, puts an attachment viewer in the answer panel. Render
 * builds the controls through InitRender, adds the viewer and then relays out, and
 * ReArrangeAnswerPanel sizes it. The question always counts as answered, and validation only
 * stamps the current answer's time.
 */
using System;
using System.Windows.Forms;


using SurveyToGo.Pocket.Controls;
using SurveyToGo.Pocket;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;

using SurveyToGo.Logic;


namespace SurveyToGo.PCQuestionsGUI
{
  //===========================================================
  public sealed class QuestionNoQuestion : PocketQuestion
  {
    private AttViewer mAttViewer;
    private Label mLabel;
    
    public QuestionNoQuestion( Question inBaseQues )
      : base( inBaseQues )
    {
      // Lets an empty answer pass validation, as there is nothing here to fill in.
      mLogicQuestion.AllowNull = true;
    }     
//----------------     
    public override void OnOpenChildSurvey()
    {
      base.OnOpenChildSurvey();
      // The viewer exists only when attachments are shown in the body, so the null check covers
      // the other case.
      if( mAttViewer != null )
        mAttViewer.StopApp();
    }
//------------------
protected override void DetachSpecific()
{
  mAttViewer = null;
  mLabel = null;
  base.DetachSpecific();
}    

//--------------------
    private void InitRender()
    {
      base.Render();
      if( mLogicQuestion.DisplayAttachmensInBody  )        
      {
        mAttViewer = new AttViewer();
        System.Collections.Generic.List<PocketQuestion> questions = new System.Collections.Generic.List<PocketQuestion>(); 
        questions.Add( this );
        // The viewer is given a one-item list holding just this question.
        mAttViewer.Init( PocketSurvey , questions , true , eAttachFlags.AutoScale  , null , null );
        mAttViewer.FitImageChecked = !mLogicQuestion.DoNotAutoFitAttachments;
        mAttViewer.ShowToolBar = !mLogicQuestion.HideAttachmentPrevNext; 
      }
      else 
        AnswerPanel.Height = 0; // prevent spill of buttons (outside question) in "required" situation
    }     
//--------------------
    public override void Render()
    {
      InitRender();
      if( mLogicQuestion.DisplayAttachmensInBody )  
      {
        // mAttViewer was created in InitRender under the same flag, so it is not null here.
        AnswerPanel.Controls.Add( mAttViewer );
      }    
      DoRelayout( null );
    }  
//--------------------------------
    protected override int ReArrangeAnswerPanel( RearrangeArgs inArgs )
    {
      int res = 0;
      if( mLogicQuestion.DisplayAttachmensInBody )        
      {
        mAttViewer.Width = MaxWidth;
        // The 8 pixels taken off the height are added back below the viewer, so the reported
        // bottom is the viewer's bottom plus 8; with the flag off the method reports 0.
        mAttViewer.Height = QuestionAnswerRequestedSize - 8;
        res = mAttViewer.Bottom + 8;
      }
      return res;
    }
//------------------------
    public override bool WasAnswered 
    { 
      get { return true;  } 
    }
//---------------------------------------
    protected override bool SpecificWasAnsweredCorrectly 
    {
      get 
      { 
        CurrSubjectAnswer.TimeStamp = DateTime.Now; // mark time always, even for no-answer in case of execute   
        return true; 
      }       
    }
  }
}
