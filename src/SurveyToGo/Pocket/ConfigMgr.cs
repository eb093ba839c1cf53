using System;
using System.Configuration;
using System.IO;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// The client's general settings: the appSettings of the program's config file
    /// (SurveyToGo.exe.config beside the program), read and written by key.
    /// </summary>
    public static class ConfigMgr
    {
        #region Members
        private static readonly object sLock = new object();
        private static Configuration sConfig;
        #endregion

        #region Properties
        /// <summary>
        /// The full path of the config file the settings are kept in.
        /// </summary>
        public static string ConfigFilePath
        {
            get { return Config.FilePath; }
        }

        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string AppDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        private static Configuration Config
        {
            get
            {
                lock (sLock)
                {
                    if (sConfig == null)
                    {
                        sConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    }
                    return sConfig;
                }
            }
        }
        #endregion

        #region Methods
        public static bool HasGeneralValue(string inKey)
        {
            lock (sLock)
            {
                return Config.AppSettings.Settings[inKey] != null;
            }
        }

        public static string GetGeneralValue(string inKey)
        {
            return GetGeneralValue(inKey, string.Empty);
        }

        /// <summary>
        /// The value kept under inKey, or inDefault when the config file has none.
        /// </summary>
        public static string GetGeneralValue(string inKey, string inDefault)
        {
            lock (sLock)
            {
                KeyValueConfigurationElement element = Config.AppSettings.Settings[inKey];
                return (element != null && element.Value != null) ? element.Value : inDefault;
            }
        }

        /// <summary>
        /// Keeps inValue (as its text) under inKey and writes the config file.
        /// </summary>
        public static void SetGeneralValue(string inKey, object inValue)
        {
            string value = (inValue == null) ? string.Empty : inValue.ToString();
            lock (sLock)
            {
                KeyValueConfigurationCollection settings = Config.AppSettings.Settings;
                if (settings[inKey] == null)
                {
                    settings.Add(inKey, value);
                }
                else if (settings[inKey].Value == value)
                {
                    return;
                }
                else
                {
                    settings[inKey].Value = value;
                }
                Config.Save(ConfigurationSaveMode.Modified);
            }
        }
        #endregion
    }
}
