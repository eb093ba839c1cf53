using System.Configuration;

namespace SurveyToGo.Pocket.Properties
{
    /// <summary>
    /// The client's built-in defaults (GenInfo.ReadDefaultValues falls back on them).
    /// The server default is the stand-in survey server on this machine.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        #region Members
        private static Settings sDefaultInstance = (Settings)Synchronized(new Settings());
        #endregion

        public static Settings Default
        {
            get { return sDefaultInstance; }
        }

        #region Settings
        [ApplicationScopedSetting]
        [DefaultSettingValue("ws/")]
        public string kDefaultURL
        {
            get { return (string)this["kDefaultURL"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("127.0.0.1:8080")]
        public string kDefaultServer
        {
            get { return (string)this["kDefaultServer"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string kDefaultOrg
        {
            get { return (string)this["kDefaultOrg"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string kDefaultLanguage
        {
            get { return (string)this["kDefaultLanguage"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool kSupportMinimize
        {
            get { return (bool)this["kSupportMinimize"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool kSupportMaximize
        {
            get { return (bool)this["kSupportMaximize"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool kDefaultHasArchive
        {
            get { return (bool)this["kDefaultHasArchive"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("7")]
        public int kDefaultDaysToDeleteArchive
        {
            get { return (int)this["kDefaultDaysToDeleteArchive"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool kDefaultCheckInetAfterSurvey
        {
            get { return (bool)this["kDefaultCheckInetAfterSurvey"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool kIsTESTONLY
        {
            get { return (bool)this["kIsTESTONLY"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool kLW
        {
            get { return (bool)this["kLW"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool kORS
        {
            get { return (bool)this["kORS"]; }
        }
        #endregion
    }
}
