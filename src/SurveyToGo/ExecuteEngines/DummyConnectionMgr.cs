/*
 * Answers IConnectionMgr calls with fixed values and no real connection work: every member first
 * hands an interface-qualified name to the inherited Log, then returns a constant or does nothing.
 * The properties report no connection and empty strings for the base URL and credentials. The
 * notification and signal methods have no effect. No fields are kept, so the members can be called
 * in any order and always give the same answers.
 */
using System;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
  class DummyConnectionMgr : DummyBase, IConnectionMgr
  {
    /// <summary>
    /// The engine is only passed on to DummyBase; this class stores nothing of its own.
    /// </summary>
    public DummyConnectionMgr(ExecuteEngine inEngine) : base(inEngine) 
    {
    }

    #region IConnectionMgr Members

    public bool IsConnected
    {
      get 
      {
        Log("IConnectionMgr.IsConnected");
        // This is a constant false, and nothing here can change it.
        return false;
      }
    }

    public string BaseURL
    {
      get 
      {
        Log("IConnectionMgr.BaseURL");
        return String.Empty;
      }
    }

    public string UserName
    {
      get 
      {
        Log("IConnectionMgr.UserName");
        return String.Empty;
      }
    }

    public string Password
    {
      get 
      {
        Log("IConnectionMgr.Password");
        return String.Empty;
      }
    }

    public string Organization
    {
      get 
      {
        Log("IConnectionMgr.Organization");
        return String.Empty;
      }
    }

    public void SetProxyDefaults(object inWebRequestOrProxy)
    {
      Log("IConnectionMgr.SetProxyDefaults(inWebRequestOrProxy)");
    }

    public void RegisterForNotifications()
    {
      Log("IConnectionMgr.RegisterForNotifications()");
    }

    public void RequestOneTimeNotification()
    {
      Log("IConnectionMgr.RequestOneTimeNotification()");
    }

    public void UnregisterForNotifications()
    {
      Log("IConnectionMgr.UnregisterForNotifications()");
    }

    public void RequestSignalStrengths()
    {
      Log("IConnectionMgr.RequestSignalStrengths()");
    }

    public int GetWiFiSignal()
    {
      Log("IConnectionMgr.GetWiFiSignal()");
      // -1 tells callers no WiFi reading is available.
      return -1;
    }

    public void UnregisterSignalStrengths()
    {
      Log("IConnectionMgr.UnregisterSignalStrengths()");
    }

    public eSimState GetSimState(int inSimIndex)
    {
      // The logged name does not match the method name, so search logs for eSimState.
      Log("IConnectionMgr.eSimState(inSimIndex)");
      // inSimIndex is never read, so every index gets Unknown, including negative or out-of-range
      // ones.
      return eSimState.Unknown;
    }
    #endregion
  }
}
