/*
 * Holds the client's settings and well-known paths as static members of one class. Most settings
 * are text in a config store, read and written by key through ConfigMgr with a fallback given on
 * every read. Many of those values are then handed as the fallback to a per-organization profile
 * lookup, and other members test bits of the logged-in organization's flags from LoginMgr. A few
 * results are cached in static nullable fields: the HTTPS and connectivity choices are reset by
 * ClearCachedSettings or by their user setters, and the persistency flag is updated only by its
 * own setter.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.InteropServices;

using System.Threading;
using Microsoft.Win32;




using Lorbenix.GenericLib;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.ExtraTools;

namespace SurveyToGo.Pocket
{
    public class GenInfo
    {

        /// <summary>
        /// Both legacy folder paths are built from BaseDrive during type initialization, so the
        /// first use of this class already runs the fixed-drive probe below.
        /// </summary>
        public static readonly string kOldLorbenixDir = BaseDrive + @"Lorbenix\SurveyToGo";
        public static readonly string kOldLorbenixDirRoot = BaseDrive + @"Lorbenix";

        /// <summary>
        /// Cache for BaseDrive, where null means not probed yet. It has no initializer, so it is
        /// still null when the earlier static fields call BaseDrive during type initialization.
        /// </summary>
        private static string sBaseDrive;
        public static string BaseDrive
        {
            get
            {
                // Probes once and then serves the cached value. It starts from c:\ and keeps it if
                // that drive is ready and fixed. Otherwise it takes the first ready, fixed drive
                // in GetLogicalDrives order. If none qualifies, or DriveInfo throws, the value
                // stays c:\, so callers always get a non-null drive root.
                if (sBaseDrive == null)
                {
                    sBaseDrive = "c:\\";
                    try
                    {
                        // Example: if c: is a removable or network drive and d:\ is a ready fixed
                        // disk, the loop below settles on d:\ and stops at the first match.
                        DriveInfo di = new DriveInfo(sBaseDrive);
                        if (!di.IsReady || di.DriveType != DriveType.Fixed)
                        {
                            foreach (string driveName in System.Environment.GetLogicalDrives())
                            {
                                DriveInfo dr = new DriveInfo(driveName);
                                if (dr.IsReady && dr.DriveType == DriveType.Fixed)
                                {
                                    sBaseDrive = driveName;
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                }
                return sBaseDrive;
            }
        }


        /// <summary>
        /// Recomputed on every read. Each call goes through GetNonClickUserDataPath, which may
        /// check or create the folder on disk.
        /// </summary>
        public static string LorbenixDirPath
        {
            get
            {
                return GetNonClickUserDataPath();
            }
        }

        /// <summary>
        /// These four paths are fixed once at type initialization from the user data folder, so
        /// that folder is created as soon as the class is first used. An IO exception there
        /// surfaces as a TypeInitializationException when the class is next touched.
        /// </summary>
        protected static readonly string kDataPath
            = System.IO.Path.Combine(LorbenixDirPath, "Data");

        protected static readonly string kDefAttachPath
            = System.IO.Path.Combine(LorbenixDirPath, "Attachments");

        protected static readonly string kSubjectAttachPath
            = System.IO.Path.Combine(LorbenixDirPath, "SbjAttach");

        protected static readonly string kFailedSubjectsPath
            = System.IO.Path.Combine(LorbenixDirPath, "FailedSubjects");

        /// <summary>
        /// Subfolder name under the Data path. FilesFullPath joins them into &lt;user
        /// data&gt;\Data\Files.
        /// </summary>
        protected const string kFilesDirName = "Files";

        public const string kDefaultServerAddress = "stg.server.example";
        public const string kDefaultURL = "ws/";
        private int mKey;
        /// <summary>
        /// Backup root taken from BaseDrive at type initialization. It is passed as BackupPlace's
        /// fallback, and BackupPath appends DBLBackup to whatever place results.
        /// </summary>
        protected static readonly string kDefBackupPlace = GenInfo.BaseDrive;
        /// <summary>
        /// SID held only in memory: -1 at start and changed only by SetSID. OLDSID is the value
        /// kept in the config store.
        /// </summary>
        private static int mSID = -1;
        /// <summary>
        /// Filled by the DeviceID getter on its first read and reused afterwards.
        /// </summary>
        static string sDeviceID = null;
        const string kDefaultLanguage = "";
        const bool kSupportMinimize = true;
        const bool kSupportMaximize = true;
        const bool kDefaultHasArchive = false;
        const bool kDefaultCheckInetAfterSurvey = false;
        /// <summary>
        /// Shared default for DaysToDeleteArchive. ReadDefaultValues also compares against it to
        /// tell whether the setting is still untouched.
        /// </summary>
        const int kDefaultDaysToDeleteArchive = 7;

        const bool kDefaultFormTimerActive = true;

        /// <summary>
        /// Delegates directly to the shared library's FileUtils helper.
        /// </summary>
        public static string GetTempFilePath()
        {
            return Lorbenix.GenericLib.FileUtils.GetTempFilePath();
        }

        static int FILE_DEVICE_HAL = 0x00000101;
        static int FILE_ANY_ACCESS = 0x00000000;
        static int METHOD_BUFFERED = 0x00000000;

        static int IOCTL_HAL_GET_DEVICEID = (FILE_DEVICE_HAL << 16) | (FILE_ANY_ACCESS << 14) | (21 << 2) | METHOD_BUFFERED;

        [DllImport("coredll.dll")]
        static extern bool KernelIoControl(int IoControlCode,
        IntPtr InputBuffer, int InputBufferSize,
        byte[] OutputBuffer, int OutputBufferSize, ref int BytesReturned);

        /// <summary>
        /// Builds LocalApplicationData plus two fixed subfolders with string.Format, so the
        /// separators are always backslashes. The lock on the type object serializes the
        /// exists/create pair between threads of this process. CreateDirectory does not fail when
        /// the folder already exists, so a race with another process does not throw. The method
        /// runs on every read of the user data path.
        /// </summary>
        static string GetNonClickUserDataPath()
        {

            string lorbenixPath = string.Format("{0}\\{1}\\{2}", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Lorbenix", "SurveyToGo");
            lock (typeof(GenInfo))
            {
                if (!Directory.Exists(lorbenixPath))
                {
                    Directory.CreateDirectory(lorbenixPath);
                }
            }

            return lorbenixPath;
        }

        /// <summary>
        /// Every setting and path here is static, so no instance is needed to read or write them.
        /// </summary>
        public GenInfo()
        {
        }

        /// <summary>
        /// Returns the input without a single trailing '\0', copying every char but the last. For
        /// example, "abc\0" becomes "abc", while "ab\0\0" becomes "ab\0" because only the final
        /// char is checked. Empty input is returned as is. The input must not be null, since null
        /// passes the empty check and reaches ToCharArray.
        /// </summary>
        protected static string GetGoodString(string inString)
        {
            string result = inString;
            if (inString != string.Empty)
            {
                char[] chars = inString.ToCharArray();
                if (chars[chars.Length - 1] == 0)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder(inString.Length);
                    for (int i = 0; i < chars.Length - 1; i++)
                    {
                        sb.Append(chars[i]);
                    }
                    result = sb.ToString();
                }
            }
            return result;
        }

        static public void ReadVersionKey()
        {
            string versionType = null;

            if (versionType != null && versionType != string.Empty)
            {
                ConfigMgr.SetGeneralValue("STGVersionType", versionType);
            }
        }

        /// <summary>
        /// Use default Values in case of failure to load
        /// </summary>
        static public void ReadDefaultValues()
        {
            // Each setting is replaced by the build's Properties.Settings value only while it
            // still equals its built-in default, so anything already changed survives. For
            // example, a stored URL of "ws" reads back as "ws/" through the URL getter, matches
            // kDefaultURL and is replaced, while "api/" is kept.
            if (URL == kDefaultURL)
            {
                URL = Properties.Settings.Default.kDefaultURL;
            }
            if (ServerAddress == kDefaultServerAddress)
            {
                ServerAddress = Properties.Settings.Default.kDefaultServer;
            }
            if (LastLoggedInUserOrg == string.Empty)
            {
                LastLoggedInUserOrg = Properties.Settings.Default.kDefaultOrg;
            }
            if (DefaultLanguage == "")
            {
                DefaultLanguage = Properties.Settings.Default.kDefaultLanguage;
            }
            if (DefaultLanguage == "")
            {
                DefaultLanguage = Properties.Settings.Default.kDefaultLanguage;
            }

            // The boolean checks follow each setting's own default. SupportMinimize and
            // SupportMaximize are reapplied only while true, and HasArchive and
            // CheckInetAfterSurvey only while false.
            if (SupportMinimize)
            {
                SupportMinimize = Properties.Settings.Default.kSupportMinimize;
            }
            if (SupportMaximize)
            {
                SupportMaximize = Properties.Settings.Default.kSupportMaximize;
            }

            if (!HasArchive)
            {
                HasArchive = Properties.Settings.Default.kDefaultHasArchive;
            }

            // The getter also returns 7 when the stored text fails to parse, so an unreadable
            // value is replaced here too.
            if (DaysToDeleteArchive == kDefaultDaysToDeleteArchive)
            {
                DaysToDeleteArchive = Properties.Settings.Default.kDefaultDaysToDeleteArchive;
            }

            if (!CheckInetAfterSurvey)
            {
                CheckInetAfterSurvey = Properties.Settings.Default.kDefaultCheckInetAfterSurvey;
            }

            // Unlike the settings above, the test flag is overwritten on every call, whatever it
            // held.
            IsTESTONLY = Properties.Settings.Default.kIsTESTONLY;

            // Writes the HTTPS cache directly, so EffectiveUseHTTPS returns true without computing
            // it. ClearCachedSettings drops this value, but the kORS branch there yields true
            // again.
            if (Properties.Settings.Default.kORS)
            {
                sUseHTTPS = true;
            }
        }

        /// <summary>
        /// True only when the kLW build setting is on. Once the login cache holds data, the result
        /// instead follows the organization's NoPCBranding flag through NoSTGBrand. Any exception
        /// yields false.
        /// </summary>
        public static bool IsStartWhite
        {
            get
            {
                bool result = false;
                try
                {
                    result = Properties.Settings.Default.kLW;
                    if (result && (!LoginMgr.Manager.CacheIsEmpty))
                    {
                        result = NoSTGBrand;
                    }
                }
                catch
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Text-stored booleans like this are written with bool.ToString ("True" or "False") and
        /// read back with an exact, case-sensitive comparison to "True". A stored "true" therefore
        /// reads as false. The second argument is the fallback text.
        /// </summary>
        public static bool AddSTGDesktopIcon
        {
            get { return (ConfigMgr.GetGeneralValue("STGDesktopIcon", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("STGDesktopIcon", value.ToString()); }
        }

        public static bool RunSTGOnStartUp
        {
            get { return (ConfigMgr.GetGeneralValue("RunSTGOnStartUp", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("RunSTGOnStartUp", value.ToString()); }
        }

        public static bool CheckInetAfterSurvey
        {
            get { return (ConfigMgr.GetGeneralValue("CheckInetAfterSurvey", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("CheckInetAfterSurvey", value.ToString()); }
        }

        /// <summary>
        /// Config key with a fallback file under BaseDrive. AltCustomizationPath gives the same
        /// file name in the application folder instead.
        /// </summary>
        public static string CustomizationPath
        {
            get
            {
                return ConfigMgr.GetGeneralValue("CustomizationPath", Path.Combine(BaseDrive, @"STG\STGCustom.xml"));
            }
        }

        public static string AltCustomizationPath
        {
            get
            {
                return Path.Combine(AppDir, @"STGCustom.xml");
            }

        }

        /// <summary>
        /// Each organization property here tests one bit of the logged-in organization's flag words
        /// held by LoginMgr.Manager. Nothing is cached, so every read reflects the flags at that
        /// moment.
        /// </summary>
        public static bool NoSTGBrand
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.NoPCBranding) != 0);
            }
        }
        public static bool ClientGoesToTasks
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.ClientGoesToTasks) != 0);
            }
        }
        public static bool ClientHideTask
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.ClientHideTasks) != 0);
            }
        }
        public static bool SurveyorsCannotEditOptions
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.SurveyorsCannotEditOptions) != 0);
            }
        }
        public static bool AllowUploadResultsFromOtherSurveyors
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.AllowUploadResultsFromOtherSurveyors) != 0);
            }
        }
        public static bool LockUserOnTooManyLoginAttempts
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.LockUserOnTooManyLoginAttempts) != 0);
            }
        }
        public static bool UseAlternativeEncryption
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.UseAlternativeEncryption) != 0);
            }
        }

        /// <summary>
        /// Tests the organization's rights mask rather than its flags.
        /// </summary>
        public static bool CanUseEnhancedClientSecurity
        {
            get
            {
                return ((LoginMgr.Manager.OrgRights & ServerClientEnums.eStdOrgRights.CanUseEnhancedClientSecurity) != 0);
            }
        }
        public static bool ObfuscateSilentRecordings
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags2 & ServerClientEnums.eOrgFlags2.ObfuscateSilentRecordings) != 0);
            }
        }

        /// <summary>
        /// Tests a bit of the second flag word, OrgFlags2, rather than OrgFlags.
        /// </summary>
        public static bool ShowSilentAttachmentsCount
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags2 & ServerClientEnums.eOrgFlags2.ShowSilentAttachmentsCount) != 0);
            }
        }

        public static bool BlockLoginWhenMissingSID
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags2 & ServerClientEnums.eOrgFlags2.BlockLoginWhenMissingSID) != 0);
            }
        }

        public static bool LockOrganizationName
        {
            get
            {
                // New Flags2 enum
                return ((LoginMgr.Manager.OrgFlags2 & ServerClientEnums.eOrgFlags2.LockOrganizationName) != 0);
            }
        }

        /// <summary>
        /// Needs both the org right and the org flag. A flag set without the right gives false.
        /// </summary>
        public static bool EffectiveUseAlternativeEncryption
        {
            get
            {
                return CanUseEnhancedClientSecurity && UseAlternativeEncryption;
            }
        }

        /// <summary>
        /// Computed once from AppVersion and kept for the life of the process. AppVersion has four
        /// dotted parts, so ".9999." only matches 9999 as the second or third part. "1.9999.0.0"
        /// and "1.2.9999.5" match, while "1.2.3.9999" and "9999.1.2.3" do not.
        /// </summary>
        static bool? sFutureVersion;
        public static bool IsFUTUREVERSION
        {
            get
            {
                if (sFutureVersion == null)
                {
                    // Check if AppVersion contains string ".9999."
                    sFutureVersion = AppVersion.Contains(".9999.");
                }
                return (sFutureVersion.Value);
            }
        }

        /// <summary>
        /// ReadDefaultValues overwrites this from the build settings every time it runs, so a value
        /// set here lasts only until that call.
        /// </summary>
        public static bool IsTESTONLY
        {
            get { return (ConfigMgr.GetGeneralValue("IsTESTONLY", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("IsTESTONLY", value.ToString()); }
        }


        public static bool HasArchive
        {
            get { return (ConfigMgr.GetGeneralValue("HasArchive", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("HasArchive", value.ToString()); }
        }

        /// <summary>
        /// Parses the stored text. A missing key yields 7 through the fallback, and unparsable text
        /// also yields 7 through the catch. Zero and negative values pass through unchanged.
        /// </summary>
        public static int DaysToDeleteArchive
        {
            // After how many days the subjects will be deleted for good 
            get
            {
                int result = kDefaultDaysToDeleteArchive;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("DaysToDeleteArchive", kDefaultDaysToDeleteArchive.ToString()));
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("DaysToDeleteArchive", value); }
        }

        /// <summary>
        /// Stored under the key "kDefaultDeviceID", separate from the DeviceID property below.
        /// Reads 0 when the key is missing or the text is unparsable.
        /// </summary>
        public static int DeviceIDNew
        {
            get
            {
                int result = 0;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("kDefaultDeviceID", "0"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("kDefaultDeviceID", value); }
        }

        /// <summary>
        /// Keeping this proerty defined because we want to keep migrating old 
        /// </summary>
        public static int CacheLoginAttempts
        {
            get
            {
                // Reads 0 when the key is missing or the text is unparsable.
                int result = 0;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("CacheLoginAttempts", "0"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("CacheLoginAttempts", value); }
        }

        /// <summary>
        /// Keeping this proerty defined because we want to keep migrating old 
        /// </summary>
        public static string CacheLoginUser
        {
            get { return ConfigMgr.GetGeneralValue("CacheLoginUser", string.Empty); }
            set { ConfigMgr.SetGeneralValue("CacheLoginUser", value); }
        }

        /// <summary>
        /// Two-stage lookup: the config value (default true) becomes the fallback handed to the
        /// profile's GetBool, so the profile lookup has the final say. The setter writes only the
        /// config key, never the profile.
        /// </summary>
        public static bool SupportMinimize
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("SupportMinimize", "True") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(SurveyToGo.Logic.ePCProfileProps.SupportMinimize, result);

                return result;
            }
            set { ConfigMgr.SetGeneralValue("SupportMinimize", value.ToString()); }
        }

        /// <summary>
        /// Config only, with no profile lookup, unlike SupportMinimize.
        /// </summary>
        public static bool SupportMaximize
        {
            get { return (ConfigMgr.GetGeneralValue("SupportMaximize", "True") == "True"); }
            set { ConfigMgr.SetGeneralValue("SupportMaximize", value.ToString()); }
        }

        public static string STGVersionType
        {
            get
            {
                return ConfigMgr.GetGeneralValue("STGVersionType", string.Empty);
            }
        }

        /// <summary>
        /// Reads and writes the key "DisableLogNew", so any key named "DisableLog" is not consulted
        /// here.
        /// </summary>
        public static bool DisableLog
        {
            get { return (ConfigMgr.GetGeneralValue("DisableLogNew", "False") == "True"); }
            set
            {
                ConfigMgr.SetGeneralValue("DisableLogNew", value.ToString());
            }
        }

        /// <summary>
        /// Build the URL prefix to the server - stand alone method to build URL string from the seperate parameters
        /// given (SSL, port, server)
        /// </summary>
        /// <returns>URL string</returns>
        public static string GetURLPrefix()
        {
            // Returns only the scheme, chosen by the cached EffectiveUseHTTPS, so the first call
            // may compute and cache that choice.
            if (!EffectiveUseHTTPS)
            {
                return "http://";
            }
            else
            {
                return "https://";
            }
        }

        /// <summary>
        /// Stored under the key "UseIEProxy" and defaults to true.
        /// </summary>
        public static bool UseDefaultProxy
        {
            get { return (ConfigMgr.GetGeneralValue("UseIEProxy", "True") == "True"); }
            set { ConfigMgr.SetGeneralValue("UseIEProxy", value.ToString()); }
        }

        /// <summary>
        /// Raw stored choice, without the profile. FinalShowKeyboard reads the same key and lets
        /// the profile decide with it as fallback.
        /// </summary>
        public static bool OptionsShowKeyboard
        {
            get { return (ConfigMgr.GetGeneralValue("ShowKeyboard", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("ShowKeyboard", value.ToString()); }
        }

        public static bool OptionsAutoPopUpKeyboard
        {
            get { return (ConfigMgr.GetGeneralValue("AutoPopUpKeyboard", "False") == "True"); }
            set
            {
                ConfigMgr.SetGeneralValue("AutoPopUpKeyboard", value.ToString());
            }
        }

        /// <summary>
        /// True if either the user/profile setting is on or the organization's second recording bit
        /// in OrgFlags2 is set. The org bit cannot be switched off from this class.
        /// </summary>
        public static bool EffectiveUseNewAudioRecording
        {
            get
            {
                return UseNewAudioRecording || ObfuscateSilentRecordings;
            }
        }

        /// <summary>
        /// Same config-then-profile pattern as SupportMinimize, with a false default.
        /// </summary>
        public static bool UseNewAudioRecording
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("UseNewAudioRecording", "False") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.UseNewAudioRecording, result);

                return result;
            }
            set
            {
                ConfigMgr.SetGeneralValue("UseNewAudioRecording", value);
            }
        }

        public static bool TouchEnabledTextBox
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("TouchEnabledTextBox", "False") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.TouchEnabledTextBox, result);

                return result;
            }
            set
            {
                ConfigMgr.SetGeneralValue("TouchEnabledTextBox", value);
            }
        }

        /// <summary>
        /// Same config-then-profile pattern, but the config default is true.
        /// </summary>
        public static bool BreakServerSubjectsToFiles
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("BreakServerSubjectsToFiles", "True") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.BreakServerSubjectsToFiles, result);

                return result;
            }
            set
            {
                ConfigMgr.SetGeneralValue("BreakServerSubjectsToFiles", value);
            }
        }
 
        public static bool FlipCameraOrder
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("FlipCameraOrder", "False") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.FlipCameraOrder, result);

                return result;
            }
            set
            {
                ConfigMgr.SetGeneralValue("FlipCameraOrder", value);
            }
        }

        /// <summary>
        /// Effective keyboard choice: the profile's Keyb_ShowKeyb value, falling back to the
        /// ShowKeyboard key that OptionsShowKeyboard edits.
        /// </summary>
        public static bool FinalShowKeyboard
        {
            get
            {
                return ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Keyb_ShowKeyb,
                    (ConfigMgr.GetGeneralValue("ShowKeyboard", "False") == "True"));
            }
        }

        /// <summary>
        /// Effective auto-popup choice, which pairs with OptionsAutoPopUpKeyboard the same way
        /// FinalShowKeyboard pairs with OptionsShowKeyboard.
        /// </summary>
        public static bool FinalAutoPopUpKeyboard
        {
            get
            {
                return ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Keyb_AutoPop,
                    (ConfigMgr.GetGeneralValue("AutoPopUpKeyboard", "False") == "True"));
            }
        }

        /// <summary>
        /// The credential and proxy members from here on each map to one config key named like the
        /// property.
        /// </summary>
        public static bool UseUserDefinedCredentials
        {
            get { return (ConfigMgr.GetGeneralValue("UseUserDefinedCredentials", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("UseUserDefinedCredentials", value.ToString()); }
        }

        public static bool UseUserDefinedProxyCredentials
        {
            get { return (ConfigMgr.GetGeneralValue("UseUserDefinedProxyCredentials", "False") == "True"); }
            set { ConfigMgr.SetGeneralValue("UseUserDefinedProxyCredentials", value.ToString()); }
        }

        public static string CredentialsUser
        {
            get { return ConfigMgr.GetGeneralValue("CredentialsUser", string.Empty); }
            set { ConfigMgr.SetGeneralValue("CredentialsUser", value); }
        }

        public static string CredentialsPassword
        {
            get { return ConfigMgr.GetGeneralValue("CredentialsPassword", string.Empty); }
            set { ConfigMgr.SetGeneralValue("CredentialsPassword", value); }
        }

        public static string CredentialsDomain
        {
            get { return ConfigMgr.GetGeneralValue("CredentialsDomain", string.Empty); }
            set { ConfigMgr.SetGeneralValue("CredentialsDomain", value); }
        }

        public static string Proxy
        {
            get { return ConfigMgr.GetGeneralValue("Proxy", string.Empty); }
            set { ConfigMgr.SetGeneralValue("Proxy", value); }
        }

        public static string ProxyCredentialsUser
        {
            get { return ConfigMgr.GetGeneralValue("ProxyCredentialsUser", string.Empty); }
            set { ConfigMgr.SetGeneralValue("ProxyCredentialsUser", value); }
        }

        public static string ProxyCredentialsPassword
        {
            get { return ConfigMgr.GetGeneralValue("ProxyCredentialsPassword", string.Empty); }
            set { ConfigMgr.SetGeneralValue("ProxyCredentialsPassword", value); }
        }

        public static string ProxyCredentialsDomain
        {
            get { return ConfigMgr.GetGeneralValue("ProxyCredentialsDomain", string.Empty); }
            set { ConfigMgr.SetGeneralValue("ProxyCredentialsDomain", value); }
        }

        /// <summary>
        /// Defaults to true when nothing is stored.
        /// </summary>
        public static bool UseDefaultTimeouts
        {
            get { return (ConfigMgr.GetGeneralValue("UseDefaultTimeouts", "True") == "True"); }
            set { ConfigMgr.SetGeneralValue("UseDefaultTimeouts", value); }
        }

        /// <summary>
        /// Connection options follow the config-then-profile pattern using the AdvancedConnection
        /// profile properties. All three default to true.
        /// </summary>
        public static bool GetAttachmentsAsURL
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("GetAttachmentsAsURL", "True") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.AdvancedConnection_GetAttachmentsAsURL, result);

                return result;
            }
            set { ConfigMgr.SetGeneralValue("GetAttachmentsAsURL", value); }
        }

        public static bool GetSubjectAnswersAsURL
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("GetSubjectAnswersAsURL", "True") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.AdvancedConnection_GetSubjectAnswersAsURL, result);

                return result;
            }
            set { ConfigMgr.SetGeneralValue("GetSubjectAnswersAsURL", value); }
        }

        public static bool GetBlocksASync
        {
            get
            {
                bool result = (ConfigMgr.GetGeneralValue("GetBlocksASync", "True") == "True");

                result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.AdvancedConnection_GetBlocksAsync, result);

                return result;
            }
            set { ConfigMgr.SetGeneralValue("GetBlocksASync", value); }
        }

        /// <summary>
        /// Missing, unparsable, zero or negative stored values all give 9. For example, "0" or "-3"
        /// read as 9, while "4" reads as 4.
        /// </summary>
        public static int NumOfRetries
        {
            get
            {
                int result = 9;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("NumOfRetries", "9"));
                    if (result <= 0)
                    {
                        result = 9;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("NumOfRetries", value); }
        }

        /// <summary>
        /// Same rule as NumOfRetries, with 10 as the default.
        /// </summary>
        public static int WaitBetweenCalls
        {
            get
            {
                int result = 10;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("WaitBetweenCalls", "10"));
                    if (result <= 0)
                    {
                        result = 10;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("WaitBetweenCalls", value); }
        }

        /// <summary>
        /// Same rule as NumOfRetries, with 100 as the default.
        /// </summary>
        public static int Timeout
        {
            get
            {
                int result = 100;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("Timeout", "100"));
                    if (result <= 0)
                    {
                        result = 100;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("Timeout", value); }
        }

        public static string DefaultLanguage
        {
            get { return ConfigMgr.GetGeneralValue("DefaultLanguage", kDefaultLanguage); }
            set { ConfigMgr.SetGeneralValue("DefaultLanguage", value); }
        }

        /// <summary>
        /// When nothing is stored, the fallback is &lt;user data&gt;\Data\Files\Persistency, built
        /// from FilesFullPath on each read.
        /// </summary>
        public static string PersistencyPath
        {
            get { return ConfigMgr.GetGeneralValue("PersistencyPath", System.IO.Path.Combine(FilesFullPath, "Persistency")); }
            set { ConfigMgr.SetGeneralValue("PersistencyPath", value); }
        }

        /// <summary>
        /// Falls back to the application folder from ConfigMgr.
        /// </summary>
        public static string ProfilePath
        {
            get { return ConfigMgr.GetGeneralValue("ProfilePath", AppDir); }
            set { ConfigMgr.SetGeneralValue("ProfilePath", value); }
        }


        /// <summary>
        /// The attachment and failed-subject paths are fixed at type initialization and have no
        /// config key.
        /// </summary>
        public static string SurveyAttachmentPath
        {
            get
            {
                return kDefAttachPath;
            }
        }

        public static string SubjectAttachmentPath
        {
            get
            {
                return kSubjectAttachPath;
            }
        }

        public static string FailedSubjectsPath
        {
            get
            {
                return kFailedSubjectsPath;
            }
        }

        /// <summary>
        /// Convert.ToBoolean ignores case, so "true" also reads as true here. Unparsable text gives
        /// false.
        /// </summary>
        public static bool Profile
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("Profile", "False"));
                }
                catch (Exception ex) { ex.ToString(); }

                return result;
            }
            set { ConfigMgr.SetGeneralValue("Profile", value); }
        }

        public static string ServerAddress
        {
            get { return ConfigMgr.GetGeneralValue("ServerAddress", kDefaultServerAddress); }
            set { ConfigMgr.SetGeneralValue("ServerAddress", value); }
        }

        /// <summary>
        /// Guarantees a trailing slash: "ws" becomes "ws/", and "ws/" stays as is. Only the
        /// position of the last '/' is checked, so "a/b" becomes "a/b/". The setter stores the
        /// value as given, so the added slash is never written back.
        /// </summary>
        public static string URL
        {
            get
            {
                string result = ConfigMgr.GetGeneralValue("URL", kDefaultURL);

                // Make sure URL ends with /
                if (result.LastIndexOf("/") != (result.Length - 1))
                {
                    result = string.Format("{0}/", result);
                }

                return result;
            }
            set { ConfigMgr.SetGeneralValue("URL", value); }
        }

        /// <summary>
        /// Uses the single-argument read with no fallback, so callers get whatever ConfigMgr
        /// returns for a missing key.
        /// </summary>
        public static string LastLoggedInUser
        {
            get { return ConfigMgr.GetGeneralValue("LastLoggedInUser"); }
            set { ConfigMgr.SetGeneralValue("LastLoggedInUser", value); }
        }

        public static string LastLoggedInUserOrg
        {
            get { return ConfigMgr.GetGeneralValue("LastLoggedInUserOrg"); }
            set { ConfigMgr.SetGeneralValue("LastLoggedInUserOrg", value); }
        }

        public static string FilesDirName
        {
            get
            {
                return kFilesDirName;
            }
        }

        /// <summary>
        /// The last segment of the fixed path, "Attachments". The two properties below give
        /// "SbjAttach" and "FailedSubjects" the same way.
        /// </summary>
        public static string SurveyAttachDirName
        {
            get { return System.IO.Path.GetFileName(kDefAttachPath); }
        }

        public static string SubjectAttachDirName
        {
            get { return System.IO.Path.GetFileName(kSubjectAttachPath); }
        }

        public static string FailedSubjectDirName
        {
            get { return System.IO.Path.GetFileName(kFailedSubjectsPath); }
        }

        /// <summary>
        /// &lt;user data&gt;\Data\Files. CreateDefaults makes sure it exists.
        /// </summary>
        public static string FilesFullPath
        {
            get
            {
                return System.IO.Path.Combine(DataPath, kFilesDirName);
            }
        }


        public static string SelectedCamera
        {
            get { return ConfigMgr.GetGeneralValue("SelectedCamera", string.Empty); }
            set { ConfigMgr.SetGeneralValue("SelectedCamera", value); }
        }

        /// <summary>
        /// Convert.ToBoolean ignores case. Unparsable text falls back to false.
        /// </summary>
        public static bool UseNonDefaultCamera
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("UseNonDefaultCamera", "False"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("UseNonDefaultCamera", value); }
        }

        public static string SelectedMic
        {
            get { return ConfigMgr.GetGeneralValue("SelectedMic", string.Empty); }
            set { ConfigMgr.SetGeneralValue("SelectedMic", value); }
        }

        public static string SelectedAudio
        {
            get { return ConfigMgr.GetGeneralValue("SelectedAudio", string.Empty); }
            set { ConfigMgr.SetGeneralValue("SelectedAudio", value); }
        }

        public static bool UseNonDefaultMic
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("UseNonDefaultMic", "False"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("UseNonDefaultMic", value); }
        }

        /// <summary>
        /// Trims the configured place and appends DBLBackup. For example, "c:\" gives
        /// "c:\DBLBackup", and " d:\bk " gives "d:\bk\DBLBackup". A whitespace-only place is
        /// returned as the empty trimmed text, without the subfolder.
        /// </summary>
        public static string BackupPath
        {
            get
            {
                string result = BackupPlace.Trim();
                if (!string.IsNullOrEmpty(result))
                {
                    result = Path.Combine(result, "DBLBackup");
                }

                return result;
            }
        }
        /// <summary>
        /// Get the place which holds the data of the computer 
        /// This folder will be deleted on uninstallation no need to delTree it on uninstall
        /// </summary>
        public static string BackupPlace
        {
            get { return ConfigMgr.GetGeneralValue("BackupPlace", kDefBackupPlace); }
            set { ConfigMgr.SetGeneralValue("BackupPlace", value); }
        }

        /// <summary>
        /// Cache for UsePersistency. ClearCachedSettings does not reset it, so only the setter
        /// below changes it after the first read.
        /// </summary>
        static bool? sUsePersistency;
        public static bool UsePersistency
        {
            // Try catching Persist files before starting the sync task         
            get
            {
                // False is cached before parsing, so an unparsable stored value stays cached as
                // false for the rest of the process.
                if (((sUsePersistency == null)) || ((sUsePersistency == null)))
                {
                    sUsePersistency = false;
                    try
                    {
                        sUsePersistency = Convert.ToBoolean(ConfigMgr.GetGeneralValue("UsePersistency", "False"));
                    }
                    catch (Exception ex) { ex.ToString(); }

                }
                return (sUsePersistency.Value);
            }
            set
            {
                ConfigMgr.SetGeneralValue("UsePersistency", value);
                sUsePersistency = value;
            }
        }

        /// <summary>
        /// Both cached values depend on organization flags from LoginMgr, so they must be cleared
        /// for changed flags to take effect. The persistency cache is left alone.
        /// </summary>
        public static void ClearCachedSettings()
        {
            sUseHTTPS = null;
            sDoNotCheckServerConnectivity = null;
        }

        public static int MaxFileSize
        {
            // In KB
            get { return LoginMgr.Manager.MaxFileSize; }
        }

        public static int ServerFeatureVersion
        {
            get { return LoginMgr.Manager.ServerFeatureVersion; }
        }

        /// <summary>
        /// Always true, so it never turns off EffectiveUseHTTPS through the &amp;&amp; below.
        /// </summary>
        public static bool CanUseHTTPS
        {
            get { return true; }
        }

        static bool? sUseHTTPS;
        public static bool EffectiveUseHTTPS
        {
            get
            {
                // Cached on first read. The kORS build setting forces true. Otherwise the user's
                // tri-state choice wins, and Default falls back to the organization's
                // ClientUseHTTPS flag. True is stored before the try, so if reading the choice or
                // flags throws, HTTPS stays on. For example, a user choice of Default with the
                // flag clear gives false, and a choice of True gives true whatever the flag.
                if ((sUseHTTPS == null) || (sUseHTTPS == null))
                {
                    if (Properties.Settings.Default.kORS)
                    {
                        sUseHTTPS = true;
                    }
                    else
                    {
                        sUseHTTPS = true;
                        try
                        {
                            sUseHTTPS = (CanUseHTTPS && GetBoolValue(UserUseHTTPS, DefaultUseHTTPS));
                        }
                        catch (Exception ex) { ex.ToString(); }
                    }
                }
                return (sUseHTTPS.Value);
            }

        }

        /// <summary>
        /// Stored under "UseHTTPS2" as an enum name, with "True" passed as the fallback. The setter
        /// drops the cached effective value so the next EffectiveUseHTTPS read recomputes it.
        /// </summary>
        public static eTriStateSetting UserUseHTTPS
        {
            get
            {
                // Check UseHTTPS value , if the value equals True (means that you already saved the value)
                // then use UseHTTPS value
                string oldValue = ConfigMgr.GetGeneralValue("UseHTTPS");
                string defValue = "True";
                if (oldValue == "True")
                {
                    defValue = "True";
                }
                return ToTriState(ConfigMgr.GetGeneralValue("UseHTTPS2", defValue));

            }
            set
            {
                ConfigMgr.SetGeneralValue("UseHTTPS2", value);
                sUseHTTPS = null;
            }
        }

        /// <summary>
        /// Organization default, used only when the user's choice is Default.
        /// </summary>
        static bool DefaultUseHTTPS
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.ClientUseHTTPS) != 0);
            }
        }

        static bool? sDoNotCheckServerConnectivity;
        /// <summary>
        /// Caches like EffectiveUseHTTPS, but no build setting overrides it. False is the value
        /// kept if evaluation throws.
        /// </summary>
        public static bool EffictiveDoNotCheckServerConnectivity
        {
            get
            {
                if ((sDoNotCheckServerConnectivity == null) || (sDoNotCheckServerConnectivity == null))
                {
                    sDoNotCheckServerConnectivity = false;
                    try
                    {
                        sDoNotCheckServerConnectivity = GetBoolValue(UserDoNotCheckServerConnectivity, DefaultDoNotCheckServerConnectivity);
                    }
                    catch (Exception ex) { ex.ToString(); }
                }
                return (sDoNotCheckServerConnectivity.Value);
            }

        }

        /// <summary>
        /// Migrates an old boolean key. If the old key holds "True", that becomes the fallback for
        /// the new "DoNotCheckServerConnectivity2" key. Otherwise the fallback is Default, which
        /// defers to the organization flag. The setter writes only the new key and clears the
        /// cache.
        /// </summary>
        public static eTriStateSetting UserDoNotCheckServerConnectivity
        {
            get
            {
                string oldValue = ConfigMgr.GetGeneralValue("DoNotCheckServerConnectivity");
                string defValue = "Default";
                if (oldValue == "True")
                {
                    defValue = "True";
                }
                return ToTriState(ConfigMgr.GetGeneralValue("DoNotCheckServerConnectivity2", defValue));

            }
            set
            {
                ConfigMgr.SetGeneralValue("DoNotCheckServerConnectivity2", value);
                sDoNotCheckServerConnectivity = null;
            }
        }

        public static bool DefaultDoNotCheckServerConnectivity
        {
            get
            {
                return ((LoginMgr.Manager.OrgFlags & ServerClientEnums.eOrgFlags.DoNotCheckServerConnectivity) != 0);
            }
        }


        /// <summary>
        /// Parses enum names without regard to case, so "true" gives True and "DEFAULT" gives
        /// Default. Null, empty or unknown text such as "yes" gives Default, because the parse
        /// exception is swallowed. Enum.Parse also accepts numeric text, so "1" gives False.
        /// </summary>
        static eTriStateSetting ToTriState(string inValue)
        {
            eTriStateSetting result = eTriStateSetting.Default;
            try
            {
                if (!String.IsNullOrEmpty(inValue))
                {
                    result = (eTriStateSetting)Enum.Parse(typeof(eTriStateSetting), inValue, true);
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// The declaration order fixes the numeric values at True=0, False=1 and Default=2. Default
        /// means defer to the caller's fallback.
        /// </summary>
        public enum eTriStateSetting { True, False, Default };


        /// <summary>
        /// Explicit True or False overrides inDefault. Default, or any other value, returns
        /// inDefault unchanged.
        /// </summary>
        static bool GetBoolValue(eTriStateSetting inSetting, bool inDefault)
        {
            bool result = inDefault;
            if (inSetting == eTriStateSetting.False)
            {
                result = false;
            }
            else if (inSetting == eTriStateSetting.True)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Maps a three-state check box onto the setting, with Indeterminate meaning Default.
        /// ToCheckState is its inverse, so a round trip keeps all three values.
        /// </summary>
        public static eTriStateSetting ToTriState(CheckState inState)
        {
            switch (inState)
            {
                case CheckState.Checked:
                    return eTriStateSetting.True;
                case CheckState.Indeterminate:
                    return eTriStateSetting.Default;
                case CheckState.Unchecked:
                    return eTriStateSetting.False;
                default:
                    return eTriStateSetting.Default;
            }
        }

        public static CheckState ToCheckState(eTriStateSetting inTriState)
        {
            switch (inTriState)
            {
                case eTriStateSetting.True:
                    return CheckState.Checked;
                case eTriStateSetting.False:
                    return CheckState.Unchecked;
                case eTriStateSetting.Default:
                    return CheckState.Indeterminate;
                default:
                    return CheckState.Indeterminate;
            }
        }


        /// <summary>
        /// The profile's AutoSync value, with the Sync_AutoSync config key as fallback. Any
        /// exception gives false. The setter writes only the config key.
        /// </summary>
        public static bool AutoSync
        {
            get
            {
                bool result = false;
                try
                {
                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.AutoSync,
                        SettingsAutoSync);
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { SettingsAutoSync = value; }
        }

        /// <summary>
        /// Requires AutoSync. Because &amp;&amp; short-circuits, the Sync_Surveys profile lookup is
        /// skipped when AutoSync is false. The fallback comes from SettingsAutoSyncSurveys, which
        /// may read the legacy AutoSync key.
        /// </summary>
        public static bool AutoSyncSurveys
        {
            get
            {
                bool result = false;
                try
                {
                    result = AutoSync && ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Sync_Surveys,
                        SettingsAutoSyncSurveys);
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { SettingsAutoSyncSurveys = value; }
        }

        /// <summary>
        /// Unlike the boolean sync settings, a failing profile lookup falls back to the config
        /// interval rather than to 0.
        /// </summary>
        public static int AutoSyncInterval
        {
            get
            {

                int result = 0;
                try
                {

                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetInt(Logic.ePCProfileProps.Sync_Interval,
                        SettingsAutoSyncInterval);
                }
                catch
                {
                    result = SettingsAutoSyncInterval;
                }

                return result;
            }
            set { SettingsAutoSyncInterval = value; }
        }

        /// <summary>
        /// Same gating as AutoSyncSurveys, using the Sync_Results profile value and the results
        /// config setting.
        /// </summary>
        public static bool AutoSyncSubjects
        {
            get
            {
                bool result = false;
                try
                {
                    result = AutoSync && ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Sync_Results,
                        SettingsAutoSyncResults);
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { SettingsAutoSyncResults = value; }
        }

        /// <summary>
        /// Same gating as AutoSyncSurveys. Its config fallback has no legacy key.
        /// </summary>
        public static bool AutoSyncVersion
        {
            get
            {
                bool result = false;
                try
                {
                    result = AutoSync && ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Sync_Version,
                        SettingsAutoSyncVersion);
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { SettingsAutoSyncVersion = value; }
        }

        public static bool CompatabilityTextRendering
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("CompatabilityTextRendering", "False"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("CompatabilityTextRendering", value); }
        }

        /// <summary>
        /// Three outcomes: a missing key reads 600 through the fallback text, a stored "0" becomes
        /// 60, and unparsable text keeps the initial 60. Negative values pass through unchanged.
        /// </summary>
        public static int MiscDataInterval
        {
            // In seconds
            get
            {
                int result = 60;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("MiscDataInterval", "600"));
                    if (result == 0)
                    {
                        result = 60;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("MiscDataInterval", value); }
        }

        /// <summary>
        /// Same three outcomes as MiscDataInterval, but stored under the key "AutoUploadPeriod".
        /// AutoSyncInterval passes it to the profile lookup as the fallback.
        /// </summary>
        public static int SettingsAutoSyncInterval
        {
            get
            {
                int result = 60;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("AutoUploadPeriod", "600"));
                    if (result == 0)
                    {
                        result = 60;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoUploadPeriod", value); }
        }

        /// <summary>
        /// Convert.ToBoolean ignores case. Unparsable text gives false.
        /// </summary>
        public static bool ShouldBackup
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("ShouldBackup", "False"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("ShouldBackup", value); }
        }

        public static bool AutoSave
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("AutoSave", "False"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoSave", value); }
        }

        /// <summary>
        /// A missing key, "0" or unparsable text all give 5. Negative values pass through
        /// unchanged.
        /// </summary>
        public static int AutoSaveInterval
        {
            get
            {
                int result = 5;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("AutoSaveInterval", "5"));
                    if (result == 0)
                    {
                        result = 5;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoSaveInterval", value); }
        }

        /// <summary>
        /// -1 both as the fallback text and on a parse failure.
        /// </summary>
        public static int QuestionFormHeight
        {
            get
            {
                int result = -1;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("QuestionFormHeight", "-1"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("QuestionFormHeight", value); }
        }

        public static int QuestionFormWidth
        {
            get
            {
                int result = -1;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("QuestionFormWidth", "-1"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("QuestionFormWidth", value); }
        }

        /// <summary>
        /// A missing key gives 600, but unparsable text gives -1, so callers can see either value.
        /// </summary>
        public static int PCFormHeight
        {
            get
            {
                int result = -1;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("PCFormHeight", "600"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("PCFormHeight", value); }
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive, so "maximized" throws and reads as Normal. The setter
        /// stores the enum name, for example "Maximized".
        /// </summary>
        public static FormWindowState PCFormState
        {
            get
            {
                FormWindowState result = FormWindowState.Normal;
                try
                {
                    result = (FormWindowState)Enum.Parse(typeof(FormWindowState), ConfigMgr.GetGeneralValue("PCFormState", "Normal"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("PCFormState", value.ToString()); }
        }

        /// <summary>
        /// A missing key gives 800, but unparsable text gives -1.
        /// </summary>
        public static int PCFormWidth
        {
            get
            {
                int result = -1;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("PCFormWidth", "800"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("PCFormWidth", value); }
        }

        public static int QuestionWidth
        {
            get
            {
                int result = -1;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("QuestionWidth", "-1"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("QuestionWidth", value); }
        }

        /// <summary>
        /// Same parsing as PCFormState: the enum name must match exactly, otherwise
        /// eFlowStyle.Default is returned.
        /// </summary>
        public static eFlowStyle FlowStyle
        {
            get
            {
                eFlowStyle result = eFlowStyle.Default;
                try
                {
                    result = (eFlowStyle)Enum.Parse(typeof(eFlowStyle), ConfigMgr.GetGeneralValue("FlowStyle", eFlowStyle.Default.ToString()));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("FlowStyle", value.ToString()); }
        }

        /// <summary>
        /// -1 when the "ClientSID" key is missing or unparsable.
        /// </summary>
        public static int OLDSID
        {
            // new property  - its purpose is to store the 
            //sid that was given from the client scope, the public 
            //SID really depends on the login 
            get
            {
                int result = -1;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("ClientSID", "-1"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("ClientSID", value); }
        }
        /// <summary>
        /// The key "gps_UseStaleTimeou" is used as is for both read and write, so renaming it would
        /// leave stored values unread. bool.Parse ignores case but throws on other text, which
        /// makes the result false even though the config default is true.
        /// </summary>
        public static bool UseStaleTimeout
        {
            get
            {
                bool result = false;
                try
                {

                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Location_DoNotUseOldReadings,
                        bool.Parse(ConfigMgr.GetGeneralValue("gps_UseStaleTimeou", Boolean.TrueString)));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }

            set { ConfigMgr.SetGeneralValue("gps_UseStaleTimeou", value); }

        }
        /// <summary>
        /// Minutes. The profile value, with the gps_StaleTimeout config value as fallback, is read
        /// only when UseStaleTimeout is on. Otherwise, or if parsing throws, the result is 5.
        /// </summary>
        public static int GPSStaleTimeOutRaw
        {
            get
            {
                int result = GPSStaleTimeOutDefault;
                if (UseStaleTimeout)
                {
                    try
                    {
                        result = ExtraTools.ProfileDataMgr.Manager.Profile.GetInt(Logic.ePCProfileProps.Location_StaleTimeOut,
                            Int32.Parse(ConfigMgr.GetGeneralValue("gps_StaleTimeout", GPSStaleTimeOutDefault.ToString())));
                    }
                    catch (Exception ex) { ex.ToString(); }
                }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("gps_StaleTimeout", value); }
        }

        /// <summary>
        /// Minutes. It is also the result whenever UseStaleTimeout is off.
        /// </summary>
        const int GPSStaleTimeOutDefault = 5;

        /// <summary>
        /// Converts the raw minutes to milliseconds, except that -1 is returned unconverted. For
        /// example, 5 gives 300000 and 2 gives 120000. Products above int.MaxValue (more than 35791
        /// minutes) wrap in the default unchecked context.
        /// </summary>
        public static int GPSStaleTimeOut
        {
            get
            {
                int result = GPSStaleTimeOutDefault;
                if (UseStaleTimeout)
                {
                    try
                    {
                        result = GPSStaleTimeOutRaw;
                    }
                    catch (Exception ex) { ex.ToString(); }
                }
                if (result != -1)
                {
                    result = (result * 60 * 1000);
                }
                return result;
            }
        }

        /// <summary>
        /// Profile Location_Diagnostic, with the useGpsDiagnostics config value as fallback,
        /// defaulting to false. Unparsable config text gives false.
        /// </summary>
        public static bool UseGPSDiagnostics
        {
            get
            {
                bool result = false;
                try
                {
                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Location_Diagnostic,
                        bool.Parse(ConfigMgr.GetGeneralValue("useGpsDiagnostics", Boolean.FalseString)));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("useGpsDiagnostics", value); }
        }

        public static bool UseOnlyRealGPS
        {
            // In Pocket always only real
            get
            {
                return true;
            }

        }

        /// <summary>
        /// The config default is true, but unparsable config text makes bool.Parse throw and the
        /// result false.
        /// </summary>
        public static bool AlwaysUpdateGPSonNewInterviews
        {
            get
            {
                bool result = false;
                try
                {
                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Location_AlwaysAttempToUpdate,
                        bool.Parse(ConfigMgr.GetGeneralValue("alwaysUpdate", Boolean.TrueString)));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("alwaysUpdate", value); }
        }

        /// <summary>
        /// Config only, with no profile lookup. The default is true, but unparsable text gives
        /// false.
        /// </summary>
        public static bool SampleGPSDataForPosition
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("sampleGPSDataForPosition", Boolean.TrueString));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("sampleGPSDataForPosition", value); }
        }

        /// <summary>
        /// Profile Location_UseGPS, with the useGps config value as fallback, defaulting to true.
        /// </summary>
        public static bool UseGPS
        {
            get
            {
                bool result = false;
                try
                {
                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Location_UseGPS,
                        bool.Parse(ConfigMgr.GetGeneralValue("useGps", Boolean.TrueString)));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set
            {
                // Compares against the effective getter value, profile included, and starts or
                // stops the GPS manager only on a real change. Enabling creates the manager and
                // then starts tracking. Disabling clears it. The config key is written in every
                // case, after any manager change.
                if (value != UseGPS)
                {
                    if (value)
                    {
                        ExtraTools.GPSLocationMgr.SetMgr();
                        ExtraTools.GPSLocationMgr.Manager.EnableGPSTracking();
                    }
                    else
                    {
                        ExtraTools.GPSLocationMgr.ClearMgr();
                    }
                }
                ConfigMgr.SetGeneralValue("useGps", value);
            }
        }

        public static UInt32 ConstantGPSDataForPositionTimeInterval
        {
            get
            {
                // 1 × 30 × 900 = 27000, a fixed value not read from settings.
                return 1 * 30 * 900;  // Not to overload the GPS module
            }
        }

        public static int SampleGPSDataForPositionMeterInterval
        {
            get
            {
                return 25;
            }
        }

        /// <summary>
        /// Raw minutes from SampleGPSDataForPositionTimeIntervalRaw times 60000, so the default 5
        /// gives 300000. The arithmetic is unsigned 32-bit, so raw values above 71582 wrap.
        /// </summary>
        public static UInt32 SampleGPSDataForPositionTimeInterval
        {
            get
            {
                UInt32 gpsInterval = SampleGPSDataForPositionDefault;
                try
                {
                    gpsInterval = SampleGPSDataForPositionTimeIntervalRaw;
                }
                catch (Exception ex) { ex.ToString(); }
                return (gpsInterval * 60) * 1000;
            }
        }

        /// <summary>
        /// Profile Location_SamplingFrequency, with the config value as fallback. The int result is
        /// cast to UInt32, so in the default unchecked context a negative value becomes a large
        /// unsigned number. A parse failure keeps 5.
        /// </summary>
        public static UInt32 SampleGPSDataForPositionTimeIntervalRaw
        {
            get
            {
                UInt32 gpsInterval = SampleGPSDataForPositionDefault;
                try
                {
                    gpsInterval = (UInt32)ExtraTools.ProfileDataMgr.Manager.Profile.GetInt(Logic.ePCProfileProps.Location_SamplingFrequency,
                        Int32.Parse(ConfigMgr.GetGeneralValue("SampleGPSDataForPositionInterval", SampleGPSDataForPositionDefault.ToString()))
                    );
                }
                catch (Exception ex) { ex.ToString(); }
                return gpsInterval;
            }
            set { ConfigMgr.SetGeneralValue("SampleGPSDataForPositionInterval", value); }
        }

        const UInt32 SampleGPSDataForPositionDefault = 5;

        /// <summary>
        /// Profile Location_ConstantSampling, with the constantGPSDataForPosition config value as
        /// fallback, defaulting to false.
        /// </summary>
        public static bool ConstantGPSDataForPosition
        {
            get
            {
                bool result = false;
                try
                {
                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetBool(Logic.ePCProfileProps.Location_ConstantSampling,
                        bool.Parse(ConfigMgr.GetGeneralValue("constantGPSDataForPosition", Boolean.FalseString)));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("constantGPSDataForPosition", value); }
        }

        public static int SID
        {
            // This property was "extracted/considered" by the server and as such it's dynamic 
            // Can also be a read-only property from the server  
            get { return mSID; }
        }

        /// <summary>
        /// The only writer of the in-memory SID. Nothing here stores it, so it is -1 again on every
        /// start of the process.
        /// </summary>
        public static void SetSID(int inSID)
        {
            mSID = inSID;
        }

        /// <summary>
        /// A missing key, "0" or unparsable text all give 47. Negative values pass through
        /// unchanged.
        /// </summary>
        public static int MaxAttachmentHeaders
        {
            get
            {
                int result = 47;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("MaxAttachmentHeaders", "47"));
                    if (result == 0)
                    {
                        result = 47;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("MaxAttachmentHeaders", value); }
        }

        /// <summary>
        /// Config layer behind SentResultsPackSize. A missing key, "0" or unparsable text give 19.
        /// </summary>
        static int SettingsSentResultsPackSize
        {
            get
            {
                int result = 19;
                try
                {
                    result = Int32.Parse(ConfigMgr.GetGeneralValue("SentResultsPackSize", "19"));
                    if (result == 0)
                    {
                        result = 19;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("SentResultsPackSize", value); }
        }

        /// <summary>
        /// Stored under "Sync_AutoSync". The result starts as true, so unparsable text also reads
        /// as true.
        /// </summary>
        static bool SettingsAutoSync
        {
            get
            {
                bool result = true;
                try
                {
                    result = Boolean.Parse(ConfigMgr.GetGeneralValue("Sync_AutoSync", "True"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("Sync_AutoSync", value); }
        }

        /// <summary>
        /// Old single switch for syncing. It is read only as the fallback for the surveys and
        /// results settings when their own keys are absent.
        /// </summary>
        static bool SettingsAutoSyncLegacy
        {
            get
            {
                bool result = true;
                try
                {
                    result = Boolean.Parse(ConfigMgr.GetGeneralValue("AutoSync", "True"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoSync", value); }
        }

        /// <summary>
        /// HasGeneralValue chooses between the new AutoSyncSurveys key and the legacy AutoSync key.
        /// A legacy value of false therefore keeps survey sync off until the new key is written. A
        /// parse failure gives true.
        /// </summary>
        static bool SettingsAutoSyncSurveys
        {
            get
            {
                bool result = true;
                try
                {
                    result = ConfigMgr.HasGeneralValue("AutoSyncSurveys") ? Boolean.Parse(ConfigMgr.GetGeneralValue("AutoSyncSurveys", "True")) : SettingsAutoSyncLegacy;
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoSyncSurveys", value); }
        }

        /// <summary>
        /// Same migration as SettingsAutoSyncSurveys, using the AutoSyncResults key.
        /// </summary>
        static bool SettingsAutoSyncResults
        {
            get
            {
                bool result = true;
                try
                {
                    result = ConfigMgr.HasGeneralValue("AutoSyncResults") ? Boolean.Parse(ConfigMgr.GetGeneralValue("AutoSyncResults", "True")) : SettingsAutoSyncLegacy;
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoSyncResults", value); }
        }

        /// <summary>
        /// No legacy fallback: a missing key or unparsable text gives true.
        /// </summary>
        static bool SettingsAutoSyncVersion
        {
            get
            {
                bool result = true;
                try
                {
                    result = Boolean.Parse(ConfigMgr.GetGeneralValue("AutoSyncVersion", "True"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("AutoSyncVersion", value); }
        }

        /// <summary>
        /// Profile Sync_BatchSize, with the config pack size as fallback. A 0 from either source,
        /// or an exception, gives 19.
        /// </summary>
        public static int SentResultsPackSize
        {
            // Number of Surveys to sync in a "iteration"
            // Overrwritter by back-office
            get
            {
                int result = 19;
                try
                {
                    result = ExtraTools.ProfileDataMgr.Manager.Profile.GetInt(Logic.ePCProfileProps.Sync_BatchSize,
                        SettingsSentResultsPackSize);
                    if (result == 0)
                    {
                        result = 19;
                    }
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
        }

        /// <summary>
        /// A missing key gives true through the fallback text, but unparsable text gives false.
        /// </summary>
        public static bool UsePDAC
        {
            get
            {
                bool result = false;
                try
                {
                    result = Convert.ToBoolean(ConfigMgr.GetGeneralValue("UsePDAC", "True"));
                }
                catch (Exception ex) { ex.ToString(); }
                return result;
            }
            set { ConfigMgr.SetGeneralValue("UsePDAC", value); }
        }

        public static string AppDir
        {
            get
            {
                return ConfigMgr.AppDir;
            }
        }

        /// <summary>
        /// Returns the Data folder, the same as DataPath. The Files subfolder is FilesFullPath.
        /// </summary>
        public static string FilesPath
        {
            get { return kDataPath; }
        }

        public static string DataPath
        {
            get { return kDataPath; }
        }

        public static string AppVersionFull
        {
            get
            {
                return AppVersion + " PC" + (NoSTGBrand ? " W" : string.Empty);
            }
        }

        public static string AppVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// CreateDirectory also creates any missing parent folders and does nothing when the path
        /// already exists.
        /// </summary>
        public static void CreateDefaults()
        {
            Directory.CreateDirectory(FilesFullPath);
        }

        /// <summary>
        /// Lists the top-level folders at the root of the current drive and keeps those with the
        /// Temporary attribute. A folder whose attributes cannot be read is skipped. If the root
        /// listing fails, the result is an empty array, never null.
        /// </summary>
        public static string[] GetSDCards()
        {
            ArrayList result = new ArrayList();
            try
            {
                string[] directories = Directory.GetDirectories("\\");
                foreach (string access in directories)
                {
                    try
                    {
                        DirectoryInfo dir = new DirectoryInfo(access);
                        if ((dir.Attributes & FileAttributes.Temporary) != 0)
                        {
                            result.Add(access);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// Computed once by GetDeviceID and cached for the life of the process.
        /// </summary>
        public static string DeviceID
        {
            get
            {
                if (sDeviceID == null)
                {
                    sDeviceID = GetDeviceID();
                }
                return (sDeviceID);
            }
        }

        static string GetDeviceID()
        {
            const string wrongString = "00000000";
            string result = new System.Text.StringBuilder(wrongString).ToString();

            return result;
        }
        /// <summary>
        /// "PCClient", or "PCClientWhite" when the kLW build setting is on. Unlike IsStartWhite, it
        /// ignores login state.
        /// </summary>
        public static string VerName
        {
            get { return "PCClient" + (Properties.Settings.Default.kLW ? "White" : ""); }
        }
    }
}
