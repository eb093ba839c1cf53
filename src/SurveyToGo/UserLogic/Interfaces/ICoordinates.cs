/*
 * Extends ISimpleCoordinates with satellite counts, two altitudes, heading, speed, update times
 * and refresh calls.
 */
using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Because ISimpleCoordinates exposes Ex as this type, a simple coordinate can hand out this
    /// fuller view.
    /// </summary>
    public interface ICoordinates : ISimpleCoordinates
    {
        // Additional properties
        int SatelliteCount { get; }
        int SatellitesInViewCount { get; }
        float EllipsoidAltitude { get; }
        double SeaLevelAltitude { get; }
        float Heading { get; }
        float Speed { get; }
        DateTime LastUpdate { get; }    // UTC
        DateTime LastUpdateLocal { get; }    // Local time
        void Refresh();
        bool RefreshAndOpenIfNeeded();
        string GetFullInfo();
    }
}
