/*
 * Holds the branding settings that ClientCustomizations deserializes from the customization file:
 * logo and header image paths, which may be relative to the application directory, plus the
 * application and install names.
 */
namespace SurveyToGo.Pocket
{
    public class ClientCustomizationInfo
    {
        string mMainLogoImagePath;
        string mPDAHeaderImagePath;
        string mAppName;
        string mInstallName;

        public string MainLogoImagePath
        {
            get { return mMainLogoImagePath; }
            set { mMainLogoImagePath = value; }
        }

        public string PDAHeaderImagePath
        {
            get { return mPDAHeaderImagePath; }
            set { mPDAHeaderImagePath = value; }
        }

        public string AppName
        {
            get { return mAppName; }
            set { mAppName = value; }
        }

        public string InstallName
        {
            get { return mInstallName; }
            set { mInstallName = value; }
        }
    }
}
