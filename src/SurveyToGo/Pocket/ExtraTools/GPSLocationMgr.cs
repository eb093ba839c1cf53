/*
 * Keeps one lazily created manager around a location provider. The provider is a
 * GPSLocationProvider backed by the LocationApiLib COM API, or a dummy provider when GPS is off. A
 * fix travels from LocationEvents.OnLocationChanged through the provider's mLocationChanged event
 * into the manager's OnLocationChanged or OnTrackingLocation, and then into HandleNewPosition.
 * HandleNewPosition passes throttled fixes to UILogic and, when sampling is on, queues
 * UserLocationWire records in MiscDataMgr, whose registered UploadHandler sends them with
 * Service.InsMapLocations. Survey entry and exit and the Open/Close calls switch between regular
 * and constant-interval tracking by first unregistering and then re-registering listeners. IsValid
 * judges a fix against GenInfo.GPSStaleTimeOut and raises QC flags for stale or other-day fixes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SurveyToGo.WebServices.Services.Clients;
using static SurveyToGo.WebServices.Clients;
using SurveyToGo.ExecuteEngines;
using System.Diagnostics;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// Singleton reached through Manager. Its tracking flags are changed only by
    /// DoEnableGPSTracking and DisableGPSTracking, which callers pair as disable-then-enable when
    /// they switch mode.
    /// </summary>
    class GPSLocationMgr
    {
        /// <summary>
        /// The single instance, created on the first read of Manager; ClearMgr and SetMgr act on it
        /// only when it already exists.
        /// </summary>
        private static GPSLocationMgr sThis;
        /// <summary>
        /// True from DoEnableGPSTracking until DisableGPSTracking; read by Open, GPSOpen and
        /// getGPSOpen.
        /// </summary>
        private bool mGPSListen;
        /// <summary>
        /// True only when both SampleGPSDataForPosition and UseGPS were set at the last enable; it
        /// gates queueing fixes for upload.
        /// </summary>
        private bool mTrackingLocation;
        /// <summary>
        /// True while listeners were registered at the constant interval (in a survey or after
        /// Open) rather than the regular sampling interval.
        /// </summary>
        private bool mConstantUpdates;
        /// <summary>
        /// Minimum distance a sampled fix must move past the last queued one, copied from GenInfo
        /// at enable time.
        /// </summary>
        private int mLocationTrackingMeter;
        /// <summary>
        /// Minimum time gap in milliseconds between queued fixes, also used as the regular report
        /// interval.
        /// </summary>
        private uint mLocationTrackingTime;
        /// <summary>
        /// Set only by a successful Open, so Close undoes only tracking that Open turned on.
        /// </summary>
        private bool mOpenedByUL;

        ILocationProvider mLocProvider;

        public const string GPS_PROVIDER = "gps";

        /// <summary>
        /// Private so that instances come only from CreateInstance, which also registers the upload
        /// handler.
        /// </summary>
        private GPSLocationMgr()
        {
            SetProvider();
        }

        public ILocationProvider Provider
        {
            get { return mLocProvider; }
        }
               
        public string GetCurrentProvider()
        {
            return GetBestProvider();
        }

        /// <summary>
        /// Returns the "gps" provider name when only real GPS hardware may be used, and an empty
        /// string otherwise.
        /// </summary>
        public static string GetBestProvider()
        {
            if (GenInfo.UseOnlyRealGPS)
            {
                return GPS_PROVIDER;
            }
            return String.Empty;
        }

        /// <summary>
        /// Drops the provider's listeners and the provider itself, without creating a manager; any
        /// exception is swallowed.
        /// </summary>
        public static void ClearMgr()
        {
            try
            {
                if (sThis != null)
                {
                    sThis.ClearProvider();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Re-creates and re-initializes the provider after ClearMgr, again only on an existing
        /// manager.
        /// </summary>
        public static void SetMgr()
        {
            try
            {
                if (sThis != null)
                {
                    sThis.SetProvider();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Picks the provider only when none is held. After ClearProvider nulled it, a new one is
        /// built according to the current UseGPS setting.
        /// </summary>
        private void SetProvider()
        {
            try
            {
                if (mLocProvider == null)
                {
                    if (GenInfo.UseGPS)
                    {
                        mLocProvider = new GPSLocationProvider();
                    }
                    else
                    {
                        mLocProvider = new GPSDummyLocationProvider();
                    }
                }

                try
                {
                    // Logged before Init so diagnostics show whether a reused provider was already
                    // set up.
                    LogDiagnostics("SetProvider:: LocationProvider is: " + ((mLocProvider.Initialized) ? "Initialized" : "Not Initialized"));
                    if (!mLocProvider.Initialized)
                    {
                        mLocProvider.Init();
                    }

                    // Runs on every call, so a call not preceded by ClearProvider adds
                    // OnStatusChanged to the same provider again.
                    mLocProvider.RegisterStatusChanged(OnStatusChanged);
                }
                catch
                { }
            }
            catch
            { }
        }

        /// <summary>
        /// Does nothing for a provider that was never initialized; such a provider stays in place
        /// and SetProvider reuses it.
        /// </summary>
        private void ClearProvider()
        {
            if (mLocProvider != null && mLocProvider.Initialized)
            {
                LogDiagnostics("Clearing Provider");
                mLocProvider.ClearLocationChangedListners();
                mLocProvider.ClearStatusChangedListners();
                mLocProvider = null;
            }
        }
        
        /// <summary>
        /// Builds the instance and registers the GPS upload handler with MiscDataMgr before the
        /// instance is handed out.
        /// </summary>
        private static GPSLocationMgr CreateInstance()
        {
            try
            {
                sThis = new GPSLocationMgr();
            }
            catch
            { }
            sThis.DoRegister();
            return sThis;
        }

        public static GPSLocationMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = CreateInstance();
                }
                return sThis;
            }
        }

        #region Upload Mechanism

        /// <summary>
        /// Upload callback given to MiscDataMgr. It reports success only when the service stores
        /// exactly inData.Length records; for example, 9 stored out of 10 returns false. A thrown
        /// exception also returns false.
        /// </summary>
        private static bool UploadHandler(UserLocationWire[] inData)
        {
            bool retVal = false;
            try
            {
                int amount = Service.InsMapLocations(inData);
                Logger.AddTrace("UploadGPSData, Records Loaded[{0}]", amount);
                retVal = (amount == inData.Length);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("Exception in UploadGPSData", ex);
            }
            Logger.AddTrace("UploadGPSData, retVal[{0}]", retVal);
            return retVal;
        }

        private void DoRegister()
        {
            // Ties the GPSLocation misc-data type to UploadHandler, so records queued by
            // AddGPSLocation are later sent through it.
            MiscDataMgr.Manager.RegisterMiscData<UserLocationWire>(MiscDataMgr.eMiscDataType.GPSLocation, UploadHandler);
        }

        private static bool UploadGPSData(UserLocationWire[] inData)
        {
            bool retVal = false;
            try
            {
                int amount = Service.InsMapLocations(inData);
                Logger.AddEntry(eLogEntry.PPC0023I, amount);
                retVal = (amount == inData.Length);
            }
            catch (Exception ex)
            {
                Logger.AddEntry(eLogEntry.PPC0025E, ex);
            }
            Logger.AddEntry(eLogEntry.PPC0024I, retVal);
            return retVal;
        }

        /// <summary>
        /// Queues one sampled fix under the GPSLocation type; the return value is MiscDataMgr's
        /// result, which is logged as well.
        /// </summary>
        private bool AddGPSLocation(string inSource, string inProvider, UserLocationWire inLocationData)
        {
            Logger.AddEntry(eLogEntry.PPC0026I, inSource, inProvider, inLocationData.UpdateTime);
            bool retVal = MiscDataMgr.Manager.AddMiscData(MiscDataMgr.eMiscDataType.GPSLocation, inLocationData);
            Logger.AddEntry(eLogEntry.PPC0027I, retVal);
            return retVal;
        }

        #endregion

        #region GPS Handling

        /// <summary>
        /// Constant in-survey updates need both the general GPS switch and the constant-position
        /// setting.
        /// </summary>
        private bool UserWantsConstantUpdatesInSurvey()
        {
            return GenInfo.UseGPS && GenInfo.ConstantGPSDataForPosition;
        }

        /// <summary>
        /// Switches to constant tracking on survey entry. It skips the switch when constant mode is
        /// already on, for example after Open.
        /// </summary>
        public void EnterSurvey()
        {
            if (UserWantsConstantUpdatesInSurvey() && !mConstantUpdates)
            {
                // Disabling first removes both handlers, so re-registering does not leave two
                // copies of either delegate on the provider event.
                DisableGPSTracking();
                DoEnableGPSTracking(true);
            }
        }

        public void DisableGPSTracking()
        {
            Logger.AddEntry(eLogEntry.PPC0033I, "Stopped tracking GPS");
            if (mLocProvider != null)
            {
                mLocProvider.UnRegisterLocationChanged(OnTrackingLocation);
                mLocProvider.UnRegisterLocationChanged(OnLocationChanged);
            }
            mGPSListen = false;
            mConstantUpdates = false;
            mTrackingLocation = false;
            mOpenedByUL = false;
        }

        /// <summary>
        /// Regular (non-constant) tracking starts only when GPS use is enabled; otherwise tracking
        /// stays off after a disable.
        /// </summary>
        private void StartRegularTracking()
        {
            if (GenInfo.UseGPS)
            {
                DoEnableGPSTracking(false);
            }
        }
        /// <summary>
        /// Returns to regular tracking only if constant mode was on. Because DisableGPSTracking
        /// clears mOpenedByUL, this also ends constant tracking that Open had turned on.
        /// </summary>
        public void ExitSurvey()
        {
            if (mConstantUpdates)
            {
                DisableGPSTracking();
                StartRegularTracking();
            }
        }
        /// <summary>
        /// Clearing both last positions lets the next valid fix pass both ComparePosition checks in
        /// HandleNewPosition.
        /// </summary>
        public void EnableGPSTracking()
        {
            mLastPosition = null;
            mLastPositionUL = null;
            StartRegularTracking();
        }

        /// <summary>
        /// Snapshot returned by GetState; Enabled is derived from State there.
        /// </summary>
        public class GPSState
        {
            public string Provider;
            public eGPSState State;
            public bool Enabled;
            public string getAsString()
            {
                return string.Format("Provider: {0} Enabled: {1} State: {2}",Provider,Enabled,State.ToString());
            }
        }

        public static bool IsValid(StringBuilder inExtraInfo, Location loc)
        {
            return IsValid(inExtraInfo, loc, true);
        }

        /// <summary>
        /// A fix is valid when it is non-null, reports IsValid, and is not stale. With a timeout of
        /// 120, a fix 90 s old is valid and one 150 s old is stale. A timeout of zero or less skips
        /// the age check.
        /// </summary>
        public static bool IsValid(StringBuilder inExtraInfo, Location loc ,bool inAllowLogs)
        {
            bool retVal = false;
            long gPSStaleTimeOut = GenInfo.GPSStaleTimeOut;
            if (loc != null && loc.IsValid)
            {
                if (gPSStaleTimeOut > 0)
                {
                    // A fix time later than the device clock counts as fresh rather than stale.
                    if (loc.Time.ToLocalTime().Ticks > DateTime.Now.Ticks)
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = (Math.Abs(DateTime.Now.Subtract(loc.Time.ToLocalTime()).TotalSeconds) < gPSStaleTimeOut);
                    }
                    if (!retVal)
                    {
                        string message = String.Format("IsValid: False, Location is stale, Timeout[{0}], MyTime[{1}], LocationTime[{2}], Latitude[{3}], Longitude[{4}]", gPSStaleTimeOut, DateTime.Now, loc.Time, loc.Latitude, loc.Longitude);
                        if (inAllowLogs)
                        {
                            LogGpsExtraInfo(inExtraInfo, message);
                        }
                        try
                        {
                            // QC flagging happens only while a survey has a current subject, and
                            // errors from it are swallowed so that validation still returns.
                            if (UILogic.Instance.PocketSurvey != null && UILogic.Instance.PocketSurvey.CurrentSubject != null)
                            {
                                QCUtils.FlagByGPSTimeDifferenceStale(message, UILogic.Instance.PocketSurvey);
                            }
                        }
                        catch { }
                    }
                }
                else
                {
                    retVal = true;
                }

                if (retVal && inAllowLogs)
                {
                    LogGpsExtraInfo(inExtraInfo, String.Format("IsValid: True, Location is Valid, Timeout[{0}], LocationTime[{1}], Latitude[{2}], Longitude[{3}]", gPSStaleTimeOut, loc.Time.ToString(), loc.Latitude, loc.Longitude));
                }

                try
                {
                    if (UILogic.Instance.PocketSurvey != null && UILogic.Instance.PocketSurvey.CurrentSubject != null)
                    {
                        // Compares loc.Time's date with today's date. This runs for stale and
                        // fresh fixes alike, so a valid fix from another day is still flagged.
                        if (loc.Time.Date != DateTime.Today)
                        {
                            QCUtils.FlagByGPSTimeDifferenceDate(String.Format("Location Date Difference, Timeout[{0}], MyTime[{1}], LocationTime[{2}], Latitude[{3}], Longitude[{4}]", gPSStaleTimeOut, DateTime.Now, loc.Time, loc.Latitude, loc.Longitude), UILogic.Instance.PocketSurvey);
                        }
                    }
                }
                catch { }
            }
            else
            {
                if (inAllowLogs)
                {
                    if (loc == null)
                    {
                        LogGpsExtraInfo(inExtraInfo, String.Format("IsValid: False, Location is null"));
                    }
                    else
                    {
                        LogGpsExtraInfo(inExtraInfo, String.Format("IsValid: False, LocationTime[{0}], Latitude[{1}], Longitude[{2}]", loc.Time.ToString(), loc.Latitude, loc.Longitude));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handler registered at the constant or tracking interval; it always forwards to
        /// HandleNewPosition under this source name.
        /// </summary>
        public void OnLocationChanged(object sender, LocationChangedArgs inArgs)
        {
            LogDiagnostics("OnLocationChanged::Updated location received - " + inArgs.Log);
            HandleNewPosition("HandlerLocationListener", inArgs.Location);
        }

        /// <summary>
        /// Last fix queued for upload, compared against using the tracking time and meter
        /// thresholds.
        /// </summary>
        Location mLastPosition = null;
        /// <summary>
        /// Last fix passed to UILogic, compared against with a fixed 15000 ms and 1 m.
        /// </summary>
        Location mLastPositionUL = null;

        /// <summary>
        /// Synchronized on the instance because both handlers can deliver fixes, and both read and
        /// update the two last-position fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void HandleNewPosition(string inSource, Location inLocation)   
        {
            try
            {
                if (inLocation != null)
                {
                    LogDiagnostics(String.Format("Location Manager: HandleNewPosition, Updating position Source[{0}], Provider[{1}], Time[{2}], Location[{3},{4}]",
                        inSource, inLocation.Provider, inLocation.Time, inLocation.Latitude, inLocation.Longitude));
                }
                else
                {
                    LogDiagnostics(String.Format("Location Manager: HandleNewPosition, Updating position Source[{0}], location is null",
                    inSource));
                }

                // Forwards to the UI only when the fix differs from the last forwarded one. A fix
                // 20 s later and 5 m away passes; one 10 s later does not. When both handlers
                // deliver the same fix, the second call sees distance 0 and is dropped.
                if (ComparePosition(mLastPositionUL, inLocation, 15000, 1))
                {
                    mLastPositionUL = inLocation;
                    UILogic.Instance.OnGpsLocation(inLocation);
                }
            }
            catch
            { }


            // This block is outside the try, so an exception here reaches the handler that called
            // HandleNewPosition.
            if (mTrackingLocation)
            {
                if (inLocation != null)
                {
                    if (ComparePosition(mLastPosition, inLocation, mLocationTrackingTime, mLocationTrackingMeter))
                    {
                        mLastPosition = inLocation;
                        UserLocationWire locationWire = new UserLocationWire();
                        locationWire.Latitude = inLocation.Latitude;
                        locationWire.Longitude = inLocation.Longitude;
                        locationWire.UpdateTime = inLocation.Time;
                        locationWire.SID = GenInfo.SID;
                        AddGPSLocation(inSource, inLocation.Provider, locationWire);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for a non-null valid new fix when there is no old fix, or when it is both
        /// more than inMinMeter away and more than inMinTime ms apart. If an exception is thrown,
        /// retVal keeps its initial true.
        /// </summary>
        static private bool ComparePosition(Location inOldLocation, Location inNewLocation, uint inMinTime, int inMinMeter)
        {
            bool retVal = true;
            try
            {
                retVal = ((inNewLocation != null) &&
                              inNewLocation.IsValid &&
                              (
                              (inOldLocation == null) ||
                              (
                              (Math.Abs(inOldLocation.DistanceTo(inNewLocation)) > inMinMeter) &&
                              (Math.Abs(inOldLocation.Time.Subtract(inNewLocation.Time).TotalMilliseconds) > inMinTime)
                              ))
                              );
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Reads all tracking settings fresh from GenInfo on each enable. It does nothing without a
        /// provider, and logs and swallows provider errors.
        /// </summary>
        private void DoEnableGPSTracking(bool inConstant)
        {
            if (mLocProvider != null)
            {
                try
                {
                    mTrackingLocation = (GenInfo.SampleGPSDataForPosition && GenInfo.UseGPS);
                    // Resetting the last status makes the next status event differ from it, so
                    // that event gets logged.
                    mLastStatus = eGPSState.Unknown;
                    mLocationTrackingMeter = GenInfo.SampleGPSDataForPositionMeterInterval;
                    mLocationTrackingTime = GenInfo.SampleGPSDataForPositionTimeInterval;
                    mGPSListen = true;
                    mConstantUpdates = inConstant;

                    if (mTrackingLocation)
                    {
                        // OnTrackingLocation is registered only when sampling is on. With constant
                        // updates it uses the constant interval; otherwise it uses the sampling
                        // time.
                        mLocProvider.RegisterLocationChanged(OnTrackingLocation,
                            mConstantUpdates ? GenInfo.ConstantGPSDataForPositionTimeInterval : mLocationTrackingTime);
                        // Set explicitly because RegisterLocationChanged changes the interval only
                        // for the first listener or for a shorter interval.
                        mLocProvider.ReportInterval = mConstantUpdates ? GenInfo.ConstantGPSDataForPositionTimeInterval : mLocationTrackingTime;
                    }

                    if (mConstantUpdates)
                    {
                        uint constTime = GenInfo.ConstantGPSDataForPositionTimeInterval;
                        LogDiagnostics(
                            String.Format("Location Manager: Starting constant GPS, Constant[{0}], ProviderStatus[{1}], LastLocation[{2},{3}]",
                            inConstant,
                            mLocProvider.GetState(),
                            mLocProvider.LastLocation != null ? mLocProvider.LastLocation.Longitude.ToString() : String.Empty,
                            mLocProvider.LastLocation != null ? mLocProvider.LastLocation.Latitude.ToString() : String.Empty
                        )

                        );
                        // OnLocationChanged is always registered. Together with
                        // OnTrackingLocation, this means a sampled fix may arrive twice;
                        // HandleNewPosition's comparisons absorb the duplicate.
                        mLocProvider.RegisterLocationChanged(OnLocationChanged, constTime);
                    }
                    else
                    {
                        LogDiagnostics(
                            String.Format("Location Manager: Start tracking GPS, Constant[{0}], ProviderStatus[{1}], LastLocation[{2},{3}]",
                            inConstant,
                            mLocProvider.GetState(),
                            mLocProvider.LastLocation != null ? mLocProvider.LastLocation.Longitude.ToString() : String.Empty,
                            mLocProvider.LastLocation != null ? mLocProvider.LastLocation.Latitude.ToString() : String.Empty
                        )
                        );
                        mLocProvider.RegisterLocationChanged(OnLocationChanged, mLocationTrackingTime);
                    }

                }
                catch (Exception ex)
                {
                    Logger.AddExceptionTrace("GPSLocationManager::EnableGPSTracking", ex);
                }
            }
        }

        /// <summary>
        /// Ignores fixes once sampling is off or the provider is gone. Its exceptions are logged
        /// here rather than propagated to the provider event.
        /// </summary>
        void OnTrackingLocation(object sender, LocationChangedArgs inArgs)
        {
            try
            {
                if (mTrackingLocation && mLocProvider != null)
                {
                    LogDiagnostics("OnTrackingLocation::Updated location received - " + inArgs.Log);
                    HandleNewPosition(
                        "TrackingLocationRunnable",
                        inArgs.Location
                        );
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("[GPSLM007E]  Exception in TrackingLocationRunnable. Exception[{0}]", ex);
            }
        }
        /// <summary>
        /// Last mapped provider status, reported by GetState and used to suppress repeated status
        /// logs.
        /// </summary>
        private eGPSState mLastStatus;
        /// <summary>
        /// Maps the COM report status to eGPSState. It logs only when the mapped state changes, so
        /// a series of RUNNING events logs once.
        /// </summary>
        public void OnStatusChanged(object sender, LocationStatusChangedArgs newStatus)
        {
            string nLog = "GPS ";
            eGPSState state = eGPSState.Unknown;
            switch (newStatus.Status)
            {
                case LocationApiLib.LOCATION_REPORT_STATUS.LOCATION_REPORT_RUNNING:
                    nLog += "REPORT_RUNNING";
                    state = eGPSState.Available;
                    break;
                case LocationApiLib.LOCATION_REPORT_STATUS.LOCATION_REPORT_ERROR:
                    nLog += "REPORT_ERROR";
                    state = eGPSState.Error;
                    break;
                case LocationApiLib.LOCATION_REPORT_STATUS.LOCATION_REPORT_NOT_SUPPORTED:
                    nLog += "REPORT_NOT_SUPPORTED";
                    state = eGPSState.NotSupported;
                    break;
                case LocationApiLib.LOCATION_REPORT_STATUS.LOCATION_REPORT_INITIALIZING:
                    nLog += "REPORT_INITIALIZING";
                    state = eGPSState.Initializing;
                    break;
                default:
                    state = eGPSState.Other;
                    nLog += newStatus.ToString();
                    break;
            }
            if (state != mLastStatus)
            {
                mLastStatus = state;
                Logger.AddTrace(nLog);
            }
        }

        #endregion //GPS Handling ]

        #region From UL (since we do not change contracts any more)

        /// <summary>
        /// called when open/close gps is pressed in UL. Causes the device to track the gps
        /// in constant intervals, regulary if it was not constant before, or close it if
        /// it was opened by UL (but not opened by constant gps if the survey is in constant gps mode)
        /// </summary>
        public bool Close()
        {
            if (mOpenedByUL)
            {
                mOpenedByUL = false;
                // Together with the inner check, this reverts to regular tracking only when
                // constant mode is on and the user setting does not ask for constant updates in
                // the survey.
                if (!UserWantsConstantUpdatesInSurvey() || !mConstantUpdates)
                {
                    if (mConstantUpdates)
                    {
                        DisableGPSTracking();
                        StartRegularTracking();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Open GPS and tracks it cosntantly
        /// </summary>
        public bool Open()
        {
            // Re-enables in constant mode unless already listening constantly. If constant mode
            // came from EnterSurvey, the call returns the existing mOpenedByUL, which is false.
            if (!mGPSListen || !mConstantUpdates)
            {
                DisableGPSTracking();
                DoEnableGPSTracking(true);
                mOpenedByUL = true;
            }
            return mOpenedByUL;
        }

        public bool getGPSOpen()
        {
            return mGPSListen;
        }

        public bool GetCurrentPosition(EventHandler<LocationChangedArgs> inLocationListener,out Location outLocation)
        {
            return GetCurrentPositionWithInfo(inLocationListener, null, false, out outLocation);
        }

        /// <summary>
        /// Returns true only for a fix that passes IsValid. outLocation is still set to the fix
        /// when it is stale or invalid. Provider errors, including a null provider, are caught and
        /// return false.
        /// </summary>
        public bool GetCurrentPositionWithInfo(EventHandler<LocationChangedArgs> inLocationListener, StringBuilder ioExtraInfo , bool inForNewSubject, out Location outLocation)
        {
            bool retVal = false; 
            outLocation = null;
            try
            {
                LogGpsExtraInfo(ioExtraInfo, "Provider States: " + GetProviderStatesString());
                LogGpsExtraInfo(ioExtraInfo, String.Format("Use only Gps Hardware: {0}", GenInfo.UseOnlyRealGPS));
                LogGpsExtraInfo(ioExtraInfo, String.Format("Always Update: {0}", GenInfo.AlwaysUpdateGPSonNewInterviews));

                // inForNewSubject lets the provider ask for a fresh fix when
                // AlwaysUpdateGPSonNewInterviews is set.
                Location location = mLocProvider.GetLastBestLocation(inLocationListener,inForNewSubject);
                outLocation = location;
                if (IsValid(ioExtraInfo , location))
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("[GPSLM006E]  Exception in GetCurrentPosition. Exception[{0}]", ex);
                LogGpsExtraInfo(ioExtraInfo, "Exception getting position");
                retVal = false;
            }
            return retVal;
        }

        public bool GPSOpen
        {
            get { return mGPSListen; }
        }

        public Location GetValidKnownLocation()
        {
            return GetValidKnownLocation(true);
        }

        /// <summary>
        /// Returns the provider's cached best fix, or null when IsValid rejects it; inAllowLogs is
        /// passed on to IsValid.
        /// </summary>
        public Location GetValidKnownLocation(bool inAllowLogs)
        {
            Location retVal = mLocProvider.GetLastBestLocation(null);
            if (!IsValid(null,retVal,inAllowLogs))
            {
                retVal = null;
            }
            return retVal;
        }

        /// <summary>
        /// Appends each entry as a tab-indented CRLF line; a null builder turns logging off.
        /// </summary>
        private static void LogGpsExtraInfo(StringBuilder inExtraInfo, string inInfo)
        {
            if (inExtraInfo != null)
            {
                inExtraInfo.Append("\t\t" + inInfo + "\r\n");
            }
        }

        public string GetProviderStatesString()
        {
            return mLocProvider.GetState();
        }

        /// <summary>
        /// Trace output appears only when GPS diagnostics are enabled in GenInfo.
        /// </summary>
        private void LogDiagnostics(string inMessage)
        {
            if (GenInfo.UseGPSDiagnostics)
            {
                Logger.AddTrace(inMessage);
            }
        }


        /// <summary>
        /// Returns null when there is no provider or on error. Enabled is true only while the last
        /// status mapped to Available.
        /// </summary>
        public GPSLocationMgr.GPSState GetState()
        {
            GPSLocationMgr.GPSState ret = null;
            try
            {
                if (mLocProvider != null)
                {
                    ret = new GPSLocationMgr.GPSState();
                    ret.Provider = GetCurrentProvider();
                    ret.State = mLastStatus;
                    ret.Enabled = (ret.State == eGPSState.Available);
                }
            }
            catch (Exception)
            {
                ret = null;
            }
            return ret;
        }

        #endregion

        #region Detect Mock Locations

        private static List<string> sMockLocationsApps = new List<string>();

        #endregion
    }

    /// <summary>
    /// Real provider over LocationApiLib. It keeps the best fix seen so far and keeps the COM
    /// report interval at the shortest interval any registered listener asked for.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    class GPSLocationProvider : ILocationProvider
    {
        /// <summary>
        /// Written by LocationEvents when a report is judged better, and read by LastLocation and
        /// GetLastBestLocation.
        /// </summary>
        Location mLastBestLocation;
        LocationApiLib.LocationClass mLocClass;
        LocationEvents mEvents;
        public bool mInitialized = false;
        LocationApiLib.LOCATION_REPORT_STATUS mStatus;
        /// <summary>
        /// 120000 ms, the age gap in IsBetterLocation beyond which one fix wins on time alone.
        /// </summary>
        const int TWO_MINUTES = 1000 * 60 * 2;

        /// <summary>
        /// Maps each requested interval to the hash codes of the listeners that asked for it, so
        /// that unregistering can recompute the shortest interval still needed.
        /// </summary>
        Lorbenix.GenericLib.DicOfList<uint, int> mIntervalToLocationListners = new Lorbenix.GenericLib.DicOfList<uint, int>();

        public LocationApiLib.LOCATION_REPORT_STATUS Status
        {
            set { mStatus = value; }
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, rounded by adding 0.5 before truncation.
        /// </summary>
        long GetTime()
        {
            DateTime centuryBegin = new DateTime(1970, 1, 1);
            DateTime currentDate = DateTime.Now.ToUniversalTime();

            TimeSpan elapsedSpan = new TimeSpan(currentDate.Ticks - centuryBegin.Ticks);
            return (long)(elapsedSpan.TotalMilliseconds + 0.5);
        }

        public bool Initialized
        {
            get { return mInitialized; }
        }

        public Location LastLocation
        {
            get
            {
                return mLastBestLocation;
            }
        }

        public uint ReportInterval
        {
            get
            {
                try
                {
                    // Returns 0 when the COM call throws, for example before Init has created
                    // mLocClass.
                    return mLocClass.GetReportInterval(typeof(LocationApiLib.ILatLongReport).GUID);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    if (mLocClass != null)
                    {
                        // The new interval is applied only while the lat/long report is running;
                        // otherwise the assignment is silently ignored.
                        if (mLocClass.GetReportStatus(typeof(LocationApiLib.ILatLongReport).GUID) == LocationApiLib.LOCATION_REPORT_STATUS.LOCATION_REPORT_RUNNING)
                        {
                            mLocClass.SetReportInterval(typeof(LocationApiLib.ILatLongReport).GUID, value);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        event EventHandler<LocationStatusChangedArgs> mStatusChanged;
        event EventHandler<LocationChangedArgs> mLocationChanged;

        [DebuggerHidden]
        public void Init()
        {
            try
            {
                // Set before the COM object is created, so Initialized reads true even when a
                // later step throws.
                mInitialized = true;
                mLocClass = new LocationApiLib.LocationClass();

                try
                {
                    Guid guidLatLongReport = typeof(LocationApiLib.ILatLongReport).GUID;

                    mEvents = new LocationEvents(this);

                    try
                    {
                        // A failed Connect is logged on its own and leaves the event sink and COM
                        // object in place.
                        mLocClass.Connect();
                    }
                    catch (Exception exConnect)
                    {
                        Logger.AddTrace("Exception: GPSLocationProvider::Connect: " + exConnect.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Logger.AddTrace("Exception: GPSLocationProvider::RegisterForReport: " + ex.ToString());
                }

            }
            catch (Exception ex)
            {
                Logger.AddTrace("Exception: GPSLocationProvider: " + ex.ToString());
            }
        }

        public Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener)
        {
            return GetLastBestLocation(inListener, false);
        }

        /// <summary>
        /// Uses the current epoch milliseconds minus the stale timeout as the time bound for the
        /// private overload.
        /// </summary>
        public Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener, bool inForNewSubject)
        {
            return GetLastBestLocation(inListener, this.GetTime() - GenInfo.GPSStaleTimeOut, inForNewSubject);
        }

        private Location GetLastBestLocation(EventHandler<LocationChangedArgs> inListener, long minTime, bool inForNewSubject)
        {
            Location best = null;
            try
            {
                // A cached fix that passes IsValid, with logging and its side effects off, is
                // returned directly, after an optional fresh-fix request for a new subject.
                if ((mLastBestLocation != null && GPSLocationMgr.IsValid(null, mLastBestLocation, false)))
                {
                    if (inForNewSubject && GenInfo.AlwaysUpdateGPSonNewInterviews)
                    {
                        RequestSingleGPSUpdate(inListener);
                    }
                    best = mLastBestLocation;
                }
                else
                {
                    // With real GPS only, the cached fix is returned even when it is stale or
                    // null, and the caller's IsValid rejects it. Otherwise best stays null.
                    if (GenInfo.UseOnlyRealGPS)
                    {
                        if (inForNewSubject && GenInfo.AlwaysUpdateGPSonNewInterviews)
                        {
                            RequestSingleGPSUpdate(inListener);
                        }

                        return mLastBestLocation;
                    }
                }

                // Here best is the cached fix itself, so IsBetterLocation returns false on its
                // identity check and best stays the cached fix.
                if (best != null)
                {
                    if (IsBetterLocation(best ,mLastBestLocation,null))
                    {
                        mLastBestLocation = best;
                    }
                    else
                    {
                        best = mLastBestLocation;
                    }
                }
            }
            catch (Exception locEx)
            {
                Logger.AddTrace(locEx.StackTrace);
            }
            return best;
        }

        private static void Log(StringBuilder inBuilder, string inText)
        {
            if (inBuilder != null)
            {
                inBuilder.Append(inText);
            }
        }

        /// <summary>
        /// Prefers a fix that is more than 2 minutes newer and rejects one more than 2 minutes
        /// older. Within that window it looks at the Accuracy difference (new minus current).
        /// </summary>
        private static bool IsBetterLocation(Location location, Location currentBestLocation, StringBuilder inLog)
        {
            if (currentBestLocation == null || !currentBestLocation.IsValid)
            {
                // A new location is always better than no location
                return true;
            }

            if (location == currentBestLocation)
            {
                return false;
            }

            // Check whether the new location fix is newer or older
            double timeDelta = location.Time.Subtract(currentBestLocation.Time).TotalMilliseconds;
            bool isSignificantlyNewer = timeDelta > TWO_MINUTES;
            bool isSignificantlyOlder = timeDelta < -TWO_MINUTES;
            bool isNewer = timeDelta > 0;

            // If it's been more than two minutes since the current location, use the new location
            // because the user has likely moved
            if (isSignificantlyNewer)
            {
                Log(inLog, "location is newer\n");
                return true;
            }
            else if (isSignificantlyOlder)
            {
                Log(inLog, "location is older\n");
                return false;
            }

            // Check whether the new location fix is more or less accurate
            double accDelta = location.Accuracy - currentBestLocation.Accuracy;
            bool isMoreAccurate = accDelta > 0;
            bool isSignificantlyLessAccurate = accDelta < 0;
            bool isSignificantlyUnRealisticInaccurate = accDelta > 200;

            if (isSignificantlyLessAccurate)
            {
                Log(inLog, "location is more accurate\n");
                return true;
            }
            else if (isNewer && !isMoreAccurate)
            {
                Log(inLog, "location is newer and more accurate\n");
                return true;
            }
            else if (isNewer && !isSignificantlyUnRealisticInaccurate)
            {
                Log(inLog, "location is from the same provider and newer but less accurate\n");
                return true;
            }
            return false;
        }

        #region ILocationProvider Implementation

        public void ClearLocationChangedListners()
        {
            try
            {
                // Dropping every handler is followed by stopping the COM report, since no listener
                // remains. mIntervalToLocationListners is left as it is.
                mLocationChanged = null; // Because mLocationChanged is used to unregister on Dotnet, we must check it later in un-register


                mLocClass.UnregisterForReport(typeof(LocationApiLib.ILatLongReport).GUID);
            }
            catch
            {
            }
        }

        public void ClearStatusChangedListners()
        {
            mStatusChanged = null;
        }

        /// <summary>
        /// Removes the handler and its interval entry, stops the report when no handler remains,
        /// and otherwise lengthens the report interval if the shortest one is no longer needed.
        /// </summary>
        public void UnRegisterLocationChanged(EventHandler<LocationChangedArgs> inListener)
        {
            try
            {                
                mLocationChanged -= inListener;
                // IF this listener is the only one with this interval - remove from list
                uint key = 0;
                foreach (uint inKey in mIntervalToLocationListners.Keys)
                {
                    // Listeners are identified by the delegate's hash code, and the first interval
                    // list that contains it wins.
                    if (mIntervalToLocationListners[inKey].Contains(inListener.GetHashCode()))
                    {
                        key = inKey;
                        break;
                    }
                }
                if (key != 0)
                {
                    mIntervalToLocationListners.RemoveFromList(key, inListener.GetHashCode());
                    // an interval no listener asks for any more is not the minimum to report at
                    if (mIntervalToLocationListners[key].Count == 0)
                    {
                        mIntervalToLocationListners.Remove(key);
                    }
                }

                if (mLocationChanged == null || mLocationChanged.GetInvocationList().Length == 0)
                {
                    mLocClass.UnregisterForReport(typeof(LocationApiLib.ILatLongReport).GUID);
                }
                // In case the listener was the last -
                // or enection of listeners with the same interval and hence time
                else if (key == ReportInterval)
                {
                    if (mIntervalToLocationListners[key] == null ||
                        mIntervalToLocationListners[key].Count == 0)
                    {
                        // Find the minimum time and re-regsiter with this interval
                        List<uint> keys = new List<uint>(mIntervalToLocationListners.Keys);
                        keys.Sort(delegate(uint a, uint b) { return a.CompareTo(b); });
                        ReportInterval = keys[0];
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first handler starts the COM report at its interval, and later handlers only shorten
        /// it. Registered at 5000, a new listener at 1000 sets 1000, and one at 10000 changes
        /// nothing. Adding the same delegate twice gives two invocations.
        /// </summary>
        public void RegisterLocationChanged(EventHandler<LocationChangedArgs> inListener, uint inInterval)
        {
            try
            {
                mLocationChanged += inListener;
                mIntervalToLocationListners.AddToList(inInterval, inListener.GetHashCode());
                if (mLocationChanged.GetInvocationList().Length == 1)
                {
                    mLocClass.RegisterForReport(mEvents, typeof(LocationApiLib.ILatLongReport).GUID, inInterval);
                }
                else if (ReportInterval != inInterval && ReportInterval > inInterval)
                {
                    ReportInterval = inInterval;
                }
            }
            catch
            {
            }
        }

        #endregion

        public void UnRegisterStatusChanged(EventHandler<LocationStatusChangedArgs> inListener)
        {
            try
            {
                mStatusChanged -= inListener;
            }
            catch
            {
            }
        }

        public void RegisterStatusChanged(EventHandler<LocationStatusChangedArgs> inListener)
        {
            try
            {
                mStatusChanged += inListener;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Initializes on demand, then registers the listener at interval 100, which shortens the
        /// running report interval to 100 if it is longer.
        /// </summary>
        private void RequestSingleGPSUpdate(EventHandler<LocationChangedArgs> inListener)
        {
            try
            {
                if (!mInitialized)
                {
                    try
                    {
                        Init();
                    }
                    catch
                    { }
                }

                RegisterLocationChanged(inListener, 100);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Text of the last status pushed in by LocationEvents.OnStatusChanged; before any event it
        /// is the enum's default value.
        /// </summary>
        public string GetState()
        {
            return mStatus.ToString();
        }

        /// <summary>
        /// COM event sink handed to RegisterForReport, which forwards reports into the owning
        /// provider's fields and events.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class LocationEvents : LocationApiLib.ILocationEvents
        {
            GPSLocationProvider mProvider;

            public LocationEvents(GPSLocationProvider inProvider)
            {
                mProvider = inProvider;
            }

            #region ILocationEvents Members

            /// <summary>
            /// Wraps the report and keeps it as best only when IsBetterLocation agrees, but always
            /// raises the event with the cached best fix. A null report is forwarded as a null
            /// location, and exceptions are swallowed so that none escapes into the COM caller.
            /// </summary>
            public void OnLocationChanged(ref Guid reportType, LocationApiLib.ILocationReport inLocation)
            {
                try
                {
                    StringBuilder sb = new StringBuilder("Received Request From: GPS\n");
                    if (inLocation == null)
                    {
                        sb.Append("Location is NULL");
                        if (mProvider.mLocationChanged != null)
                        {
                            mProvider.mLocationChanged(this, new LocationChangedArgs(null,sb.ToString()));
                        }
                    }
                    else
                    {
                        Location newLocation = new Location(inLocation,sb);
                        if (newLocation != null)
                        {
                            if(IsBetterLocation(newLocation, mProvider.mLastBestLocation,sb))
                            {
                                sb.Append(" returning new location");
                                mProvider.mLastBestLocation = newLocation;
                            }
                            else
                            {
                                sb.Append(" returning old location");
                            }

                            sb.Append(String.Format("  Latitude[{0}], Longitude[{1}], Device Time[{2}], Location Time[{3}]", mProvider.mLastBestLocation.Latitude, mProvider.mLastBestLocation.Longitude, DateTime.Now, mProvider.mLastBestLocation.Time));
                            if (mProvider.mLocationChanged != null)
                            {
                                mProvider.mLocationChanged(this, new LocationChangedArgs(mProvider.mLastBestLocation,sb.ToString()));
                            }
                        }
                    }
                }
                catch
                { }
            }

            /// <summary>
            /// Stores the status for GetState before raising the event, so handlers that read
            /// GetState see the new status.
            /// </summary>
            public void OnStatusChanged(ref Guid reportType, LocationApiLib.LOCATION_REPORT_STATUS newStatus)
            {
                try
                {
                    mProvider.Status = newStatus;
                    if (mProvider.mStatusChanged != null)
                    {
                        mProvider.mStatusChanged(this, new LocationStatusChangedArgs(newStatus));
                    }
                }
                catch
                {
                }
            }

            #endregion
        }
    }

    /// <summary>
    /// Event data for a fix; Log carries the diagnostic text that LocationEvents built while
    /// judging the report.
    /// </summary>
    public class LocationChangedArgs : EventArgs
    {
        public Location Location;
        public string Log;

        public LocationChangedArgs(Location inLocation,string inLog)
        {
            Location = inLocation;
            Log = inLog;
        }
    }

    /// <summary>
    /// Event data carrying the raw COM report status, which GPSLocationMgr.OnStatusChanged maps to
    /// eGPSState.
    /// </summary>
    public class LocationStatusChangedArgs : EventArgs
    {
        public LocationApiLib.LOCATION_REPORT_STATUS Status;

        public LocationStatusChangedArgs(LocationApiLib.LOCATION_REPORT_STATUS inStatus)
        {
            Status = inStatus;
        }
    }
}
