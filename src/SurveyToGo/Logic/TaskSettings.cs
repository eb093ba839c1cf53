/*
 * Settings types for a task: a quality-control mode and a grace distance, with latitude and
 * longitude added for a single task. LatLon is a plain coordinate pair.
 */
using System.ComponentModel;

namespace SurveyToGo.Logic
{
    public class TaskBaseSettings
    {
        [DefaultValue(eTaskQCSettings.Inherit)]
        public virtual eTaskQCSettings QCSettings { get; set; } = eTaskQCSettings.Inherit;

        [DefaultValue(-1)]
        public virtual int GraceMeters { get; set; } = -1;
    }

    public class TaskSettings : TaskBaseSettings
    {
        /// <summary>
        /// NaN marks a coordinate as unset. The DefaultValue attribute matches the initializer, so
        /// tools that read it treat NaN as the default.
        /// </summary>
        [DefaultValue(double.NaN)]
        public double Latitude { get; set; } = double.NaN;

        [DefaultValue(double.NaN)]
        public double Longitude { get; set; } = double.NaN;
    }

    public class LatLon
    {
        public LatLon()
        {}

        public LatLon(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
