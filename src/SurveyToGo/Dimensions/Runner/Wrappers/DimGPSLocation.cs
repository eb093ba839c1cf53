/*
 * Exposes GPS readings and refresh operations to scripts by forwarding each member to a
 * coordinates object held by the base class. When no object is held, reads return a neutral value
 * (zero, DateTime.MinValue or an empty string), Refresh does nothing and RefreshAndOpenIfNeeded
 * returns false.
 */
using System;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimGPSLocation : DimLocation, SurveyToGo.UserLogic.Interfaces.ICoordinates, SurveyToGo.UserLogic.Interfaces.ISimpleCoordinates
    {
        public DimGPSLocation(DimScriptRunner inRunner, SurveyToGo.UserLogic.Interfaces.ICoordinates inCoordinates)
            : base(inRunner, inCoordinates)
        {

        }

        /// <summary>
        /// The base field is cast on every access; a null field gives null, which each member below
        /// checks before forwarding.
        /// </summary>
        private SurveyToGo.UserLogic.Interfaces.ICoordinates Loc
        {
            get {return (SurveyToGo.UserLogic.Interfaces.ICoordinates)mLoc; }
        }

        #region ICoordinates Members

        public int SatelliteCount
        {
            get { return (Loc == null) ? 0 : Loc.SatelliteCount; }
        }

        public int SatellitesInViewCount
        {
            get { return (Loc == null) ? 0 : Loc.SatellitesInViewCount; }
        }

        public float EllipsoidAltitude
        {
            get { return (Loc == null) ? 0.0f : Loc.EllipsoidAltitude; }
        }

        public double SeaLevelAltitude
        {
            get { return (Loc == null) ? 0.0 : Loc.SeaLevelAltitude; }
        }

        public float Heading
        {
            get { return (Loc == null) ? 0.0f : Loc.Heading; }
        }

        public float Speed
        {
            get { return (Loc == null) ? 0.0f : Loc.Speed; }
        }

        public DateTime LastUpdate
        {
            // DateTime.MinValue sorts before any real timestamp, so an absent location compares as
            // the oldest update.
            get { return (Loc == null) ? DateTime.MinValue : Loc.LastUpdate; }
        }

        public DateTime LastUpdateLocal
        {
            get { return (Loc == null) ? DateTime.MinValue : Loc.LastUpdateLocal; }
        }

        public string GetFullInfo()
        {
            return (Loc == null) ? string.Empty : Loc.GetFullInfo();
        }

        public void Refresh()
        {
            if (Loc != null)
                Loc.Refresh();
        }

        public bool RefreshAndOpenIfNeeded()
        {
            // Callers cannot tell a missing location from a false result returned by the wrapped
            // call.
            return (Loc != null) ? Loc.RefreshAndOpenIfNeeded() : false;
        }

        #endregion
    }
}
