/*
 * Exposes the survey's navigation-hiding settings to the engine by reading them from the engine's
 * Survey on every call.
 */
using SurveyToGo.Logic;

namespace SurveyToGo.ExecuteEngines
{
  public class DefaultSurveyExecutionProvider : ISurveyExecutionProvider
  {
    ExecuteEngine mEngine;

    public DefaultSurveyExecutionProvider(ExecuteEngine inEngine)
    {
      mEngine = inEngine;
    }

    public bool HideBack
    {
      get { return mEngine.Survey.HideBack; }
    }

    public bool HideStart
    {
      // The start button hides only with HideFast. The end button hides with either HideEnd or
      // HideFast, and forward is never hidden.
      get { return mEngine.Survey.HideFast; }
    }

    public bool HideEnd
    {
      get { return mEngine.Survey.HideEnd || mEngine.Survey.HideFast; }
    }

    public bool HideForward
    {
      get { return false; }
    }
  }
}
