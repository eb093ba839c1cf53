/*
 * Keeps one stored measurement row per user and survey with the time and location of the last
 * interview, and uses it to fill the subject's distance and seconds since the last interview.
 * HandleSurveyorMeasurement reads the row through DAL and builds a replacement. When the subject
 * changes, the stored current location moves into the previous slots. It then writes the deltas
 * onto the subject and updates or inserts the row. Any exception is logged and the method returns
 * false.
 */
using System;
using System.Runtime.InteropServices;

using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using static SurveyToGo.Pocket.ResultsDAL;
using SurveyToGo.WebServices;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// Shared instance reached only through Instance, since the constructor has no access modifier
    /// and is therefore private.
    /// </summary>
    public class SurveyorMeasurementsManager
    {
        private static SurveyorMeasurementsManager sThis = null;

        [DllImport("kernel32", EntryPoint = "GetTickCount64")]
        private static extern UInt64 GetTickCount64();

        SurveyorMeasurementsManager()
        { }

        public static SurveyorMeasurementsManager Instance
        {
            get
            {
                if (sThis == null) sThis = new SurveyorMeasurementsManager();
                return sThis;
            }
        }

        public bool HandleSurveyorMeasurement(Guid inSurveyID, Subject inSubject, ILocation inLocation, bool inLocationUpdate)
        {
            bool retVal = false;

            // check if exists measurement record
            try
            {
                SurveyorMeasurements sm;
                // A false lookup skips all work and returns false. A true lookup with a null sm
                // means no row exists yet and leads to an insert.
                if (DAL.GetSurveyorMeasurements(Clients.UserID, inSurveyID, out sm))
                {
                    // calculate current time values
                    long deviceTime = DateTime.UtcNow.Ticks;
                    // Scaling by TicksPerMillisecond (10,000) puts uptime in the same 100 ns units
                    // as DeviceTime, so 5,000 ms becomes 50,000,000 ticks.
                    long upTime = (long)GetTickCount64() * TimeSpan.TicksPerMillisecond;      // by default this is in ulong milliseconds

                    // do not update "server time" if it was called because location is now available
                    bool keepTimes = ((sm != null) && inLocationUpdate);
                    
                    // preserve timing info
                    SurveyorMeasurements savedSM = new SurveyorMeasurements();
                    savedSM.UserID = Clients.UserID;
                    savedSM.SurveyID = inSurveyID;
                    savedSM.LastUniqueNum = inSubject.UniqueNum;
                    // With keepTimes set, the stored timestamps carry over, so a location-only
                    // call does not move the base from which the next interview's elapsed time is
                    // measured.
                    savedSM.DeviceTime = keepTimes ? sm.DeviceTime : deviceTime;
                    savedSM.UpTime = keepTimes ? sm.UpTime : upTime;

                    if (sm != null)
                    {
                        // Subjects are compared by UniqueNum. Repeated calls for one subject keep
                        // the stored previous fix, while a new subject shifts the stored current
                        // fix into the previous slots.
                        bool sameSubject = inSubject.UniqueNum == sm.LastUniqueNum;

                        // copy new or previous location data
                        savedSM.CurrLatitude = inLocation != null ? inLocation.Latitude : (sameSubject ? sm.CurrLatitude : Double.NaN);
                        savedSM.CurrLongitude = inLocation != null ? inLocation.Longitude : (sameSubject ? sm.CurrLongitude : Double.NaN);
                        savedSM.CurrLocationTime = inLocation != null ? inLocation.Time.Ticks : (sameSubject ? sm.CurrLocationTime : -1);
                        savedSM.PrevLatitude = sameSubject ? sm.PrevLatitude : sm.CurrLatitude;
                        savedSM.PrevLongitude = sameSubject ? sm.PrevLongitude : sm.CurrLongitude;
                        savedSM.PrevLocationTime = sameSubject ? sm.PrevLocationTime : sm.CurrLocationTime;

                        // fill in location info for input
                        if (!Double.IsNaN(savedSM.CurrLatitude) && !Double.IsNaN(savedSM.PrevLatitude) &&
                            savedSM.CurrLocationTime > 0 && savedSM.PrevLocationTime > 0)
                        {
                            if ((savedSM.PrevLatitude != savedSM.CurrLatitude) || (savedSM.PrevLongitude != savedSM.CurrLongitude))
                            {
                                inSubject.MetersFromLastInterview = (int?)Location.DistanceTo(
                                    savedSM.PrevLatitude, savedSM.PrevLongitude, savedSM.CurrLatitude, savedSM.CurrLongitude);
                            }

                            if (savedSM.CurrLocationTime != savedSM.PrevLocationTime)
                            {
                                // Example: previous 10,000,000,000 and current 11,234,567,890
                                // ticks differ by 1,234,567,890, which gives 123 seconds after
                                // integer division by 10,000,000.
                                inSubject.SecondsFromLastInterview = (int?)((savedSM.CurrLocationTime - savedSM.PrevLocationTime) / TimeSpan.TicksPerSecond);
                            }
                        }

                        // now try to derive missing seconds info, if we are not executed for position change update
                        // on user's machine
                        if (inSubject.SecondsFromLastInterview == null && !inLocationUpdate)
                        {
                            // device elapsed time is preferred as it does not include time spent for animation, etc.
                            long? derivedTimeDiff = (upTime <= sm.UpTime) ?
                                ((deviceTime <= sm.DeviceTime) ? (long?)null : (long?)(deviceTime - sm.DeviceTime)) :
                                (long?)(upTime - sm.UpTime);

                            if (derivedTimeDiff != null)
                            {
                                inSubject.SecondsFromLastInterview = (int?)(derivedTimeDiff / TimeSpan.TicksPerSecond);
                            }
                        }

                        retVal = DAL.UpdateSurveyorMeasurements(savedSM);
                    }
                    else
                    {
                        // insert new one
                        if (inLocation != null)
                        {
                            savedSM.CurrLatitude = inLocation.Latitude;
                            savedSM.CurrLongitude = inLocation.Longitude;
                            savedSM.CurrLocationTime = inLocation.Time.Ticks;
                        }

                        retVal = DAL.InsertSurveyorMeasurements(savedSM);
                    }
                }
            }
            catch (Exception ex)
            {
                // retVal is still false here, so callers see the failure.
                Logger.AddEntry(eLogEntry.PPC0052E, inSurveyID, inSubject.UniqueNum, ex);
            }

            return retVal;
        }
    }
}
