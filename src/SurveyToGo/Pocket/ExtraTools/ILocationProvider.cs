/*
 * Declares GPS state codes and the contract for a location source. The source is set up through
 * Init and Initialized, hands out the last or best known location, and lets handlers subscribe and
 * unsubscribe for location and status change events.
 */
using System;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// Every value is explicit, so reordering the members does not change their numbers.
    /// </summary>
    public enum eGPSState{Unknown=0, Available=1, Error=2, NotSupported=3, Other=4, Initializing=5}

    public interface ILocationProvider
    {
        bool Initialized { get; }
        void Init();
        
        /// <summary>
        /// The property is write-only: implementers receive the interval, but the interface gives
        /// no way to read it back.
        /// </summary>
        uint ReportInterval { set; }

        Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener);
        Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener, bool inForNewSubject);
        
        void UnRegisterLocationChanged(EventHandler<LocationChangedArgs> inListener);        
        void ClearLocationChangedListners();

        void ClearStatusChangedListners();
        void UnRegisterStatusChanged(EventHandler<LocationStatusChangedArgs> inListener);

        void RegisterLocationChanged(EventHandler<LocationChangedArgs> inListener, uint inInterval);
        void RegisterStatusChanged(EventHandler<LocationStatusChangedArgs> inListener);


        string GetState();
        Location LastLocation { get; }
    }
}
