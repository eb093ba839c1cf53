/*
 * Reports which navigation buttons to hide for a scripted survey. Start and End are always hidden.
 * Back and Forward follow the navigation settings in the Dimensions runner's IOM.
 */
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Dimensions;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.ControlLib;
using DimEnums = SurveyToGo.Dimensions.Runner.DimEnums;
using ISurveyExecutionProvider = SurveyToGo.ExecuteEngines.ISurveyExecutionProvider;

namespace SurveyToGo.Pocket{
  public class MDDScript:ISurveyExecutionProvider{
    
    private ScriptablePocketSurvey mEngine;
    public MDDScript(ScriptablePocketSurvey inSPS) {
      mEngine = inSPS;
    }

    public bool HideBack { get { return this.CheckNavigation(DimEnums.NavigationTypes.nvPrev); } }
    public bool HideStart { get { return true; } }
    public bool HideEnd { get { return true; } }
    public bool HideForward { get { return this.CheckNavigation(DimEnums.NavigationTypes.nvNext); } }
    
    /// <summary>
    /// Defaults to hidden when there is no runner, when no navigation of that type exists, or when
    /// the lookup throws. Otherwise a button is hidden if its style is hidden, it is removed, or
    /// its label is hidden.
    /// </summary>
    private bool CheckNavigation(DimEnums.NavigationTypes inType) {
      bool retVal = true;
      //check if the navigation is turned off in the dim file
      if (mEngine.Runner != null) {
        try {
          DimNavigation nav = mEngine.Runner.IOM.Navigations[inType] as DimNavigation;
          if (nav != null)
            retVal = nav.Style.Hidden || nav.IsRemoved || nav.Label.Style.Hidden;
        } catch { }
      }
      return retVal;
    }
  }
}
