/*
 * Builds a surveyor settings profile from item definitions that ProfileData.LoadFromProfile reads,
 * together with values cached in an XML DataSet file, and applies server connection settings
 * whenever that cache is updated. ProfileValues loads the cached values on demand. Loading also
 * drops the built profile so it is rebuilt from the new values. Update saves package values or the
 * current ones, then Reload(false) drops the profile. Rebuilding it sets GenInfo's server address,
 * URL and HTTPS mode, with fallbacks for empty settings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Data.SqlServerCe;
using SurveyToGo.Logic;
using SurveyToGo.API.Helper;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class ProfileDataMgr
    {
        static private ProfileDataMgr sThis = null;
        public const string kAssigningCacheFileName = "ProfileData.dat";
        /// <summary>
        /// The built profile, rebuilt on the next read after Reload or a file load sets it to null.
        /// </summary>
        private Profile<ePCProfileProps> mProfile = null;

        /// <summary>
        /// Null means the values are not loaded. Only Reload(true) or a failed load resets it.
        /// </summary>
        protected ProfileItemValues mProfileDatas = null;
        private ProfileDataMgr()
        {
        }
        static public ProfileDataMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new ProfileDataMgr();
                }
                return sThis;
            }
        }

        public Profile<ePCProfileProps> Profile
        {
            get
            {
                if (mProfile == null)
                {
                    Dictionary<int, string> lProfileValues = new Dictionary<int, string>();
                    try
                    {
                        // Keyed by PropertyID. A later value for the same ID overwrites an earlier
                        // one. A load failure is swallowed, leaving the dictionary partly filled
                        // or empty.
                        foreach (ProfileItemValue lProfileValue in this.ProfileValues)
                        {
                            lProfileValues[lProfileValue.PropertyID] = lProfileValue.Value;
                        }
                    }
                    catch
                    { }
                    ProfileData lProfileData = null;
                    try
                    {
                        string lSource;
                        lProfileData = ProfileData.LoadFromProfile("SurveyToGo.Pocket.Profile.PCSurveyorSettings.xml", out lSource);
                    }
                    catch
                    {
                        // If the definitions cannot be loaded, an empty definition set is used, so
                        // a profile is still built.
                        lProfileData = ProfileData.CreateEmpty();
                    }
                    mProfile = new Profile<ePCProfileProps>(lProfileData.ProfileItems, lProfileValues, false);
                }
                return (mProfile);
            }
        }

        private ProfileItemValues ProfileValues
        {
            get
            {
                if (mProfileDatas == null)
                {
                    LoadSurveyorInstances();
                }

                return (mProfileDatas);
            }
        }

        protected void LoadSurveyorInstances()
        {
            LoadAssigningFromFile();
        }

        protected void LoadAssigningFromFile()
        {
            string lFileName = Path.Combine(GenInfo.FilesFullPath, kAssigningCacheFileName);
            mProfileDatas = new ProfileItemValues();
            // Dropping the profile here keeps it in step with the values just reloaded.
            mProfile = null;
            if (File.Exists(lFileName) == false)
                return;

            DataSet lDS = new DataSet();
            XmlTextReader lXTR = null;
            try
            {
                lXTR = new XmlTextReader(lFileName);
                lDS.ReadXml (lXTR, XmlReadMode.Auto);
                mProfileDatas.LoadFromDataSet(lDS, true);
            }
            catch (XmlException ex)
            {
                try
                {
                    if (lXTR != null)
                    {
                        lXTR.Close();
                        lXTR = null;
                    }
                }
                catch
                { }
                Logger.AddEntry(eLogEntry.PPCTRACE, new object[] { "Corrupt profiledata file: " + ex.ToString() });
                try
                {
                    File.Copy(lFileName, lFileName + ".bad");
                }
                catch
                { }
                File.Delete(lFileName);
            }
            catch(Exception ex) 
            { 
                mProfileDatas = null; 
                Logger.AddEntry(eLogEntry.PPCTRACE, new object[]{ex.ToString()}); 
                if (lXTR != null)
                    lXTR.Close();
                throw; 
            }
            if (lXTR != null)
                lXTR.Close();
        }

        /// <summary>
        /// Always drops the profile. With true it also drops the values so the file is read again.
        /// </summary>
        public void Reload(bool inFromFile)
        {
            mProfile = null;
            if (inFromFile)
            {
                mProfileDatas = null;
            }
        }

        public void Update(System.Data.DataSet inPackageDS)
        {
            try
            {
                bool lUpdatedCollection = false;
                DataSet lProcessed = new DataSet();
                // Only a package containing a "ProfileItemValues" table replaces the cache. A null
                // package saves the current values, and any other package changes nothing.
                if ((inPackageDS != null) && inPackageDS.Tables.Contains("ProfileItemValues"))
                {
                    DataTable lCount = inPackageDS.Tables["ProfileItemValues"];
                    // Removed from the package first because a DataTable can belong to only one
                    // DataSet.
                    inPackageDS.Tables.Remove(lCount);
                    lProcessed = new DataSet();
                    lProcessed.Tables.Add(lCount);
                    lUpdatedCollection = true;
                }
                else
                    ProfileValues.SaveToDataSet(ref lProcessed);

                if (lUpdatedCollection || (inPackageDS == null))
                {
                    // Save to local file and reload
                    lProcessed.Locale = CultureInfo.CreateSpecificCulture("en-US");
                    string lAttachmentsCacheFile = Path.Combine(GenInfo.FilesFullPath, kAssigningCacheFileName);
                    if (File.Exists(lAttachmentsCacheFile) == false)
                        File.Create(lAttachmentsCacheFile).Close();

                    XmlTextWriter lXTW = new XmlTextWriter(lAttachmentsCacheFile, System.Text.Encoding.Unicode);
                    using (lXTW.BaseStream)
                    {
                        lXTW.Formatting = Formatting.Indented;
                        // WriteSchema keeps column types for the loader's ReadXml.
                        lProcessed.WriteXml(lXTW, System.Data.XmlWriteMode.WriteSchema);
                        lXTW.Close();
                    }
                    if (lUpdatedCollection)
                        ProfileValues.LoadFromDataSet(lProcessed, true);
                    // Drops the profile so the Profile reads below rebuild it from the values just
                    // stored.
                    Reload(false);
                    try
                    {                       
                        // An empty or missing setting falls back to a built-in address. The server
                        // URL below falls back to "ws/" in the same way.
                        GenInfo.ServerAddress = (!string.IsNullOrEmpty(this.Profile.GetString(ePCProfileProps.General_ServerAddress, null))) ? this.Profile.GetString(ePCProfileProps.General_ServerAddress, null) : "app.server.example";
                        GenInfo.URL = (!string.IsNullOrEmpty(this.Profile.GetString(ePCProfileProps.General_ServerURL, null))) ? this.Profile.GetString(ePCProfileProps.General_ServerURL, null) : "ws/";
                        // Without the override setting the mode is Default. With it, the HTTPS
                        // setting (default true) chooses True or False. For example, override true
                        // and HTTPS false gives False.
                        GenInfo.UserUseHTTPS = this.Profile.GetBool(ePCProfileProps.General_ServerHTTPSOverride, false) ? (this.Profile.GetBool(ePCProfileProps.General_ServerHTTPS, true) ? GenInfo.eTriStateSetting.True : GenInfo.eTriStateSetting.False) : GenInfo.eTriStateSetting.Default;
                        // Runs after the assignments above so the new server settings are in place
                        // before the web service URL is refreshed. Any failure in this block is
                        // swallowed.
                        GenInfo.ReadDefaultValues();
                        SurveyToGo.WebServices.Clients.UpdateUrl();
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so a failed update leaves the earlier cache and
                // settings in use.
                Logger.AddExceptionTrace(ex);
            }
        }
    }
}
