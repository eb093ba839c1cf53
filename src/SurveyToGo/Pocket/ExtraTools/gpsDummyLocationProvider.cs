/*
 * An ILocationProvider that supplies no location: its methods do nothing, both GetLastBestLocation
 * overloads and LastLocation return null, GetState returns an empty string, and Initialized is
 * always true. Listeners passed in are neither stored nor called, and this class never raises its
 * events.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using LocationApiLib;

namespace SurveyToGo.Pocket.ExtraTools
{
   [ComVisible(true)]
   internal class GPSDummyLocationProvider : ILocationProvider
   {
      public event EventHandler<LocationStatusChangedArgs> StatusChanged;
      public event EventHandler<LocationChangedArgs> LocationChanged;

      /// <summary>
      /// The setter accepts and discards the value, as the ReportInterval setter does.
      /// </summary>
      public LOCATION_REPORT_STATUS Status { set { } }
      public bool Initialized { get { return true; } }

      [DebuggerHidden]
      public void Init()
      {
      }

      /// <summary>
      /// Callers get null instead of a location, and inListener is never called.
      /// </summary>
      public Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener)
      {
         return null;
      }

      public Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener, bool inForNewSubject)
      {
         return null;
      }

      public void UnRegisterLocationChanged(EventHandler<LocationChangedArgs> inListener)
      {
      }

      public void UnRegisterStatusChanged(EventHandler<LocationStatusChangedArgs> inListener)
      {
      }

      public void RegisterLocationChanged(EventHandler<LocationChangedArgs> inListener, uint inInterval)
      {
      }

      public void RegisterStatusChanged(EventHandler<LocationStatusChangedArgs> inListener)
      {
      }

      public void ClearLocationChangedListners()
      {
      }

      public void ClearStatusChangedListners()
      {
      }

      public string GetState()
      {
         return string.Empty;
      }

      public uint ReportInterval { set { } }

      public Location LastLocation { get { return null; } }
   }
}
