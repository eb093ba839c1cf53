/*
 * Implements IUIMgr with no real user interface. Every property access and method call only writes
 * its own name through the inherited Log and then returns a fixed value. Flags read as false, and
 * the idle time reads as -1.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
  class DummyUIMgr : DummyBase, IUIMgr
  {
    public DummyUIMgr(ExecuteEngine inEngine) : base(inEngine) 
    {
    }

    #region IUIMgr Members

    public bool WaitCursor
    {
      get 
      {
        Log("IUIMgr.WaitCursor");
        return false;
      }
      // The assigned value is discarded, so a later get still returns false.
      set 
      {
        Log("IUIMgr.WaitCursor");
      }
    }

    public bool ShowNavigationBar
    {
      get 
      {
        Log("IUIMgr.ShowNavigationBar");
        return false;
      }
      set 
      {
        Log("IUIMgr.ShowNavigationBar");
      }
    }

    public bool HideForwardButton
    {
      get 
      {
        Log("IUIMgr.HideForwardButton");
        return false;
      }
      set 
      {
        Log("IUIMgr.HideForwardButton");
      }
    }

    public bool HideBackButton
    {
      get 
      {
        Log("IUIMgr.HideBackButton");
        return false;
      }
      set 
      {
        Log("IUIMgr.HideBackButton");
      }
    }

    public int IdleSeconds
    {
      get 
      {
        Log("IUIMgr.IdleSeconds");
        // -1 is returned regardless of activity, and ResetIdleTimer has no effect on it.
        return -1;
      }
    }

    public void ResetIdleTimer()
    {
      Log("IUIMgr.ResetIdleTimer()");
    }

    #endregion
  }
}
