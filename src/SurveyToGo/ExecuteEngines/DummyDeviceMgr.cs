/*
 * Answers IDeviceMgr calls with fixed placeholder values: every member except TakeScreenshot
 * passes an interface-qualified name to the inherited Log before it returns. The battery reads
 * 100, and the identity strings (IMEI, SIM, model, user agent) read "NA". Screen count, dimensions
 * and rotation read 0, sizes in inches and the time-zone offset read -1, and the device type is
 * Desktop. No state is kept and no screen index is read, so results never depend on call order or
 * arguments.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
  class DummyDeviceMgr : DummyBase, IDeviceMgr
  {
    public DummyDeviceMgr(ExecuteEngine inEngine) : base(inEngine) 
    {
    }

    #region IDeviceMgr Members

    public int BatteryLevel
    {
      get 
      {
        Log("IDeviceMgr.BatteryLevel");
        // The level is a constant 100 and does not change between reads.
        return 100;
      }
    }

    public string DeviceIMEI
    {
      get 
      {
        Log("IDeviceMgr.DeviceIMEI");
        // "NA" is returned rather than null or an empty string, so string consumers always receive
        // a non-empty value.
        return "NA";
      }
    }

    public string SimID
    {
      get 
      {
        Log("IDeviceMgr.SimID");
        return "NA";
      }
    }

    public string DeviceModel
    {
      get 
      {
        Log("IDeviceMgr.DeviceModel");
        return "NA";
      }
    }

    public string UserAgent
    {
      get 
      {
        Log("IDeviceMgr.UserAgent");
        return "NA";
      }
    }

    public bool IsExtendedScreenActive
    {
      get 
      {
        Log("IDeviceMgr.IsExtendedScreenActive");
        return false;
      }
    }

    public double ScreenSizeInInches
    {
      get 
      {
        Log("IDeviceMgr.ScreenSizeInInches");
        // -1 marks the size as unknown, while screen counts and sizes return 0.
        return -1;
      }
    }


    public int ScreenCount
    {
      get
      {
        Log("IDeviceMgr.ScreenCount");
        // Zero screens are reported, yet the per-screen methods below still answer for any index.
        return 0;
      }
    }

    public int ScreenHeight
    {
      get
      {
        Log("IDeviceMgr.ScreenHeight");
        return 0;
      }
    }

    public int ScreenWidth
    {
      get
      {
        Log("IDeviceMgr.ScreenWidth");
        return 0;
      }
    }

    public int ScreenRotation
    {
      get
      {
        Log("IDeviceMgr.ScreenRotation");
        return 0;
      }
    }

    public double GetScreenSizeInInches(int inScreen)
    {
      Log("IDeviceMgr.GetScreenSizeInInches(inScreen)");
      // This gives the same -1 as ScreenSizeInInches, whatever the inScreen value.
      return -1;
    }

    public int GetScreenHeight(int inScreen)
    {
      Log("IDeviceMgr.GetScreenHeight(inScreen)");
      return 0;
    }

    public bool GetScreenPrimary(int inScreen)
    {
      Log("IDeviceMgr.GetScreenPrimary(inScreen)");
      // Every screen index reports as primary, though ScreenCount is 0.
      return true;
     }

    public int GetScreenRotation(int inScreen)
    {
      Log("IDeviceMgr.GetScreenRotation(inScreen)");
      return 0;
    }

    public int GetScreenWidth(int inScreen)
    {
      Log("IDeviceMgr.GetScreenWidth(inScreen)");
      return 0;
    }

    /// <summary>
    /// Does nothing and, unlike the other members, does not log.
    /// </summary>
    public void TakeScreenshot()
    {
    }
    public int ClientTimeZoneOffset
    {
      get
      {
        // Logged as ClientTimezone; -1 is returned rather than a real offset.
        Log("IDeviceMgr.ClientTimezone");
        return -1;
      }
    }

    public eDeviceType DeviceType
    {
      get
      {
        Log("IDeviceMgr.DeviceType");
        // Desktop is returned on every call, since there is no real device to detect.
        return eDeviceType.Desktop;
      }
    }

    #endregion
  }
}
