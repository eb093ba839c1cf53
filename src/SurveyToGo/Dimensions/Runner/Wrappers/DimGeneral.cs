/*
 * Gives scripts access to engine-wide settings and services: parameter and variable collections,
 * location lookups, formatting cultures, the platform name and GPS coordinates. Every member
 * forwards to Runner.Engine. Getters that return collections or locations build a new wrapper
 * around what the engine returns on each call.
 */
using System;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using static SurveyToGo.Logic.DimensionsLogic;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimGeneral : DimWrapper
    {

        #region Constructors
        public DimGeneral(DimScriptRunner inRunner) : base(inRunner) { }
        #endregion

        #region Methods


        /// <summary>
        /// Input parameters get the read-only wrapper. Output parameters, globals and vars below
        /// get the writable wrapper, which adds SetValue and Clear.
        /// </summary>
        public DimSTGVariablesRO InputParams { get { return new DimSTGVariablesRO(Runner, Runner.Engine.InputParams); } }

        public DimSTGVariables OutputParams { get { return new DimSTGVariables(Runner, Runner.Engine.OutputParams); } }
        public DimSTGVariables GlobalVars { get { return new DimSTGVariables(Runner, Runner.Engine.Globals); } }
        public DimSTGVariables Vars { get { return new DimSTGVariables(Runner, Runner.Engine.Vars); } }

        /// <summary>
        /// Wraps whatever location the engine's user logic finds for the ID in a new
        /// DimSTGLocationProps.
        /// </summary>
        public DimSTGLocationProps FindLocationByID(int inLocationID)
        {
            return new DimSTGLocationProps(Runner,
                Runner.Engine.UserAccesiableUserLogic.FindLocationByID(inLocationID));
        }

        public DimSTGLocationProps GetLocationProps()
        {
            return new DimSTGLocationProps(Runner,
                Runner.Engine.UserAccesiableUserLogic.GetLocationProps());
        }

        /// <summary>
        /// Both culture properties read and write the engine's value directly, so later reads
        /// through the engine see the change.
        /// </summary>
        public Int32 FormattingCulture
        {
            get { return Runner.Engine.FormattingCulture; }
            set { Runner.Engine.FormattingCulture = value; }
        }

        public Int32 FormattingResponseCulture
        {
            get { return Runner.Engine.FormattingResponseCulture; }
            set { Runner.Engine.FormattingResponseCulture = value; }
        }

        /// <summary>
        /// Returns a string indicating the device platform
        /// </summary>
        public string Platform
        {
            // The engine's platform value is turned into text with ToString.
            get { return Runner.Engine.GetPlatform().ToString(); }
        }

        /// <summary>
        /// Opens communication with the internal/external GPS device.
        /// </summary>
        public bool OpenGPS() { return Runner.Engine.OpenGPS(); }
        /// <summary>
        /// Closes GPS and saves location.
        /// </summary>
        public bool CloseGPS() { return Runner.Engine.CloseGPS(); }
        /// <summary>
        /// Returns the current gps location
        /// </summary>
        public ICoordinates GetGPSLocation() { return new DimGPSLocation(Runner,Runner.Engine.GetGPSCoordinates()); }

        /// <summary>
        /// Builds coordinates from latitude and longitude, passing String.Empty as the engine's
        /// third argument, and wraps them as a DimLocation.
        /// </summary>
        public DimLocation CreateCoords(Double inLatitude, Double inLongitude) { return new DimLocation(Runner,Runner.Engine.CreateCoordinates(inLatitude, inLongitude, String.Empty)); }

        public DimLocation GetSubjectGPSLocation() 
        {
            return new DimLocation(Runner,Runner.Engine.GetSubjectGPSCoordinates());
        }
        /// <summary>
        /// The location is handed to the engine as given, without wrapping or conversion.
        /// </summary>
        public void SetSubjectGPSLocation(ISimpleCoordinates inLocation)
        {
            Runner.Engine.SetSubjectGPSCoordinates(inLocation);
        }
        #endregion
    }
}
