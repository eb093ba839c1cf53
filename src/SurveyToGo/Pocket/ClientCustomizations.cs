/*
 * Supplies branding for the app: logo and header images, plus application and install names. A
 * lazily created singleton reads ClientCustomizationInfo once, from the first customization file
 * that exists, and falls back to empty settings. When GenInfo.NoSTGBrand is off, every getter
 * returns the built-in resource image or a null name. When it is on, custom images are loaded on
 * first use and cached, and a missing custom image keeps the resource image but sets
 * outDoNotShowLogo.
 */
using System.Drawing;
using System.IO;
using SurveyToGo.Resources;
using Lorbenix.GenericLib;

namespace SurveyToGo.Pocket
{
    public class ClientCustomizations
    {
        private ClientCustomizationInfo mCustomInfo;
        private Image mMainLogo;
        private Image mPDAHeader;
        /// <summary>
        /// Created on first access to Instance and kept from then on.
        /// </summary>
        static ClientCustomizations sInstance;

        public static ClientCustomizations Instance
        {
            get
            {
                if (sInstance == null)
                    sInstance = new ClientCustomizations();

                return sInstance;
            }
        }

        /// <summary>
        /// Guarantees mCustomInfo is never null, so the name getters can read it without checks.
        /// </summary>
        private ClientCustomizations()
        {
            ClientCustomizationInfo inf = LoadCustomInfo();
            if (inf == null)
                inf = new ClientCustomizationInfo();
            mCustomInfo = inf;
        }

        /// <summary>
        /// CustomizationPath is tried before AltCustomizationPath. A read or deserialization
        /// failure is swallowed and gives null.
        /// </summary>
        private ClientCustomizationInfo LoadCustomInfo()
        {
            ClientCustomizationInfo ret = null;
            try
            {
                if (File.Exists(GenInfo.CustomizationPath))
                {
                    using (StreamReader re = new StreamReader(GenInfo.CustomizationPath))
                    {
                        GenSerializer.DeSerializeObjectFromString<ClientCustomizationInfo>(re.ReadToEnd(), out ret);
                    }
                }
                else if (File.Exists(GenInfo.AltCustomizationPath))
                {
                    using (StreamReader re = new StreamReader(GenInfo.AltCustomizationPath))
                    {
                        GenSerializer.DeSerializeObjectFromString<ClientCustomizationInfo>(re.ReadToEnd(), out ret);
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Rooted paths are used as they are, and relative ones are resolved against
        /// GenInfo.AppDir, so "logo.png" becomes logo.png inside that directory.
        /// </summary>
        private string GetPath(string inPath)
        {
            string ret = inPath;
            if (!Path.IsPathRooted(inPath))
                ret = Path.Combine(GenInfo.AppDir, inPath);

            return ret;
        }

        /// <summary>
        /// Loads the custom main logo once and caches it. If the path is empty, the file is missing
        /// or loading throws, the cache stays null and the next call tries again.
        /// </summary>
        private Image FindCustomMainLogoImage()
        {
            if (mMainLogo == null)
            {
                try
                {
                    if (mCustomInfo != null && !string.IsNullOrEmpty(mCustomInfo.MainLogoImagePath) && File.Exists(GetPath(mCustomInfo.MainLogoImagePath)))
                    {
                        mMainLogo = Image.FromFile(GetPath(mCustomInfo.MainLogoImagePath));
                    }
                }
                catch
                {
                }
            }

            return mMainLogo;
        }

        /// <summary>
        /// For example, with NoSTGBrand set and no custom logo file, the built-in logo is returned
        /// and outDoNotShowLogo is true, so callers must check the flag rather than the image.
        /// </summary>
        public Image GetMainLogoImage(out bool outDoNotShowLogo)
        {
            outDoNotShowLogo = false;

            Image ret = ResMgr.LorbenixLogo;
            try
            {
                if (GenInfo.NoSTGBrand)
                {
                    Image cust = FindCustomMainLogoImage();
                    if (cust != null)
                        ret = cust;
                    else
                        outDoNotShowLogo = true;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Same as GetMainLogoImage but defaults to the full-size built-in logo; both share the one
        /// cached custom image.
        /// </summary>
        public Image GetMainLogoImageFull(out bool outDoNotShowLogo)
        {
            outDoNotShowLogo = false;
            Image ret = ResMgr.LorbenixLogoFull;
            try
            {
                if (GenInfo.NoSTGBrand)
                {
                    Image cust = FindCustomMainLogoImage();
                    if (cust != null)
                        ret = cust;
                    else
                        outDoNotShowLogo = true;
                }
            }
            catch
            {
            }
            return ret;
        }
        

        /// <summary>
        /// Same caching rule as the main logo, shared by both header getters.
        /// </summary>
        private Image FindCustomPDAHeaderImage()
        {
            if (mPDAHeader == null)
            {
                try
                {
                    if (mCustomInfo != null && !string.IsNullOrEmpty(mCustomInfo.PDAHeaderImagePath) && File.Exists(GetPath(mCustomInfo.PDAHeaderImagePath)))
                    {
                        mPDAHeader = Image.FromFile(GetPath(mCustomInfo.PDAHeaderImagePath));
                    }
                }
                catch
                {
                }
            }

            return mPDAHeader;
        }

        public Image GetPDAHeaderImage(out bool outDoNotShowLogo)
        {
            outDoNotShowLogo = false;

            Image ret = ResMgr.HeaderImage;
            try
            {
                if (GenInfo.NoSTGBrand)
                {
                    Image cust = FindCustomPDAHeaderImage();
                    if (cust != null)
                        ret = cust;
                    else
                        outDoNotShowLogo = true;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Like GetPDAHeaderImage but defaults to the white built-in header; a custom header
        /// replaces either variant.
        /// </summary>
        public Image GetPDAHeaderImageWhite(out bool outDoNotShowLogo)
        {
            outDoNotShowLogo = false;

            Image ret = ResMgr.HeaderImageWhite;
            try
            {
                if (GenInfo.NoSTGBrand)
                {
                    Image cust = FindCustomPDAHeaderImage();
                    if (cust != null)
                        ret = cust;
                    else
                        outDoNotShowLogo = true;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Returns null unless branding is disabled, and then the configured AppName, which may
        /// itself be null.
        /// </summary>
        public string GetAppName()
        {
            string ret = null;
            if (GenInfo.NoSTGBrand)
            {
                ret = mCustomInfo.AppName;
            }
            return ret;
        }

        public string GetInstallName()
        {
            string ret = null;
            if (GenInfo.NoSTGBrand)
            {
                ret = mCustomInfo.InstallName;
            }
            return ret;
        }

    }
}
