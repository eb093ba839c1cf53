/*
 * Gives process-wide access to one ResourceManager for localized strings and objects, to bitmaps
 * embedded as manifest resources of the executing assembly, and to a built about-box text. Every
 * string, object and flag lookup goes through the Mgr property. Its first use builds the single
 * instance, which creates the ResourceManager and reads two flags from it into static fields.
 * Three header images are cached in static fields after their first load. The two logo properties
 * decode a new bitmap on every read.
 */
using System;
using System.Reflection;
using System.Resources;
using SurveyToGo.Logic;
using System.Drawing;

namespace SurveyToGo.Resources
{
	///<summary>
	/// Singleton Resource manager, and other string utilities
	///</summary>
	public class ResMgr
	{
		/// <summary>
		/// Built from the ResMgr type, so the base name is this type's full name in its own
		/// assembly, and lookups follow the current UI culture's fallback chain.
		/// </summary>
		protected ResourceManager mRM;		
		private static ResMgr sThis = null;

        /// <summary>
        /// Set once by the constructor and read only through IsResourceRTL and IsResourceHebrew
        /// after Mgr has forced that constructor to run.
        /// </summary>
        private static bool sIsResourceRTL;
        private static bool sIsResourceHebrew;

        /// <summary>
        /// Cached bitmaps, created on the first read of their property and then shared by every
        /// caller, so callers must not dispose them.
        /// </summary>
        private static Bitmap sHeaderBmp;
        private static Bitmap sHeaderWhiteBmp;
        private static Bitmap sQuestionHeaderBmp;

		#region Constructor, instanciation

		/// <summary>
		/// Private, so the only instance is the one Mgr creates.
		/// </summary>
		private ResMgr()
		{

			mRM = new ResourceManager( typeof( ResMgr ) );
            
            // bool.TryParse accepts "true" or "false" in any casing. A missing key, which gives
            // null, or a value such as "yes" leaves the flag false.
            bool.TryParse(mRM.GetString("IsResourceIsRTL"), out sIsResourceRTL);
            bool.TryParse(mRM.GetString("IsResourceIsHebrew"), out sIsResourceHebrew);
        }
        public static ResMgr Mgr
		{
			get 
			{
				// Lazy creation: the first access builds the instance and later accesses return
				// the same one.
				if ( sThis == null )
				{
					sThis = new ResMgr();
				}
				return sThis;
			}
		}
		#endregion // Constructor, instanciation

		#region public methods
		/// <summary>
		/// Uses the enum member's name as the key, so a member named Cancel looks up "Cancel". A
		/// flag combination looks up its ToString text, such as "A, B", and an undefined value
		/// looks up its number.
		/// </summary>
		public static string GetString(Enum inEnum)
		{
			return GetString(inEnum.ToString());
		}
		///<summary>
		/// Public method to retrieve the string by name
		///</summary>
		public static String GetString(string inStrName)
		{
			// Returned only when the lookup throws, for example when no resource file can be
			// found. A key that is simply absent makes GetString return null, and null is what the
			// caller gets.
			string strRes = "NOT FOUND";
			try
			{
				strRes = Mgr.mRM.GetString(inStrName);

				if (strRes != null)
				{
					// Resource text stores line breaks as the two characters backslash and n. For
					// example, "Line1\nLine2" written that way becomes two real lines.
					strRes = strRes.Replace("\\n", "\n");
				}
			}
            catch
            {
            }
            
			return strRes;
		}
		
		/// <summary>
		/// Unlike GetString, nothing is caught here, so lookup exceptions reach the caller. An
		/// absent key gives null.
		/// </summary>
		public static object GetObject(string inStrName)
		{
			return Mgr.mRM.GetObject(inStrName);
        }

        public static System.Drawing.Bitmap QuestionHeaderImage
        {
            get
            {
                if (sQuestionHeaderBmp == null)
                {
                    // If the manifest name does not match an embedded resource, the stream is null
                    // and the Bitmap constructor throws. The stream is left open, which a
                    // stream-backed Bitmap needs for as long as it lives.
                    sQuestionHeaderBmp = new System.Drawing.Bitmap(
                        Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ResourceManager.Graphics.teched.bmp"));
                }
                return sQuestionHeaderBmp;
            }
        }
        public static System.Drawing.Bitmap HeaderImage
        {
            get
            {
                if (sHeaderBmp == null)
                {
                    sHeaderBmp = new System.Drawing.Bitmap(
                        Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ResourceManager.Graphics.Lorbenix_logo_hollow_bkg.png"));
                }
                return sHeaderBmp;
            }
        }

        public static System.Drawing.Bitmap HeaderImageWhite
        {
            get
            {
                if (sHeaderWhiteBmp == null)
                {
                    sHeaderWhiteBmp = new System.Drawing.Bitmap(
                        Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ResourceManager.Graphics.Lorbenix_logo_white.png"));
                }
                return sHeaderWhiteBmp;
            }
        }


        /// <summary>
        /// Not cached: each read decodes a new Bitmap that the caller owns and should dispose.
        /// </summary>
        public static System.Drawing.Bitmap LorbenixLogo
        {
            get
            {
                return new System.Drawing.Bitmap(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ResourceManager.Graphics.surveytogo_logo2.png"));

            }
        }

        /// <summary>
        /// Same per-read behaviour as LorbenixLogo, using a different embedded image.
        /// </summary>
        public static System.Drawing.Bitmap LorbenixLogoFull
        {
            get
            {
                return new System.Drawing.Bitmap(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ResourceManager.Graphics.surveytogo_logo.png"));

            }
        }


        /// <summary>
        /// The format arguments are {0} inVersion, {1} the logic version, {2} a product prefix, {3}
        /// a single space and {4}/{5} SID and device ID. When inWhiteLabel is true, {2} is empty,
        /// so the text begins "PC Surveyor".
        /// </summary>
        public static String GetAboutText(string inVersion, string inDeviceID, bool inWhiteLabel, string inSID)
        {
            String aboutStr = String.Format("{2}PC Surveyor\nCopyright (c){3}2001-2017.\nAll rights reserved\n\nVersion: {0}.UltraUrial\n[Logic Version: {1}]\nSID:{4} DeviceID:{5}\n",  
                new object[] { inVersion, Logic.Utils.Version,
                    
                inWhiteLabel ? "" : "Lorbenix SurveyToGo - ", 
                " ", 
                    inSID, inDeviceID});

            // The runtime version string is matched exactly against a fixed table of known
            // strings. Any string not in the table, including a different revision of a listed
            // one, gives "Unknown".
            string netver = Environment.Version.ToString();
            string netDesc;
            switch (netver)
            {
                case "1.0.2204.21":
                    netDesc = "Version  1.0 Public Beta 1 Nov 2000";
                    break;
                case "1.0.2914.16":
                    netDesc = "Version  1.0 Public Beta 2 Jun 2001";
                    break;
                case "1.0.3512.0":
                    netDesc = "Version  1.0 Pre-release RC3 (Visual Studio.NET 2002 RC3)";
                    break;
                case "1.0.3705.0":
                    netDesc = "Version  1.0 RTM (Visual Studio.NET 2002) Feb 2002";
                    break;
                case "1.0.3705.209":
                    netDesc = "Version  1.0 SP1 Mar 2002";
                    break;
                case "1.0.3705.288":
                    netDesc = "Version  1.0 SP2 Aug 2002";
                    break;
                case "1.1.4322.510":
                    netDesc = "Version  1.1 Final Beta Oct 2002";
                    break;
                case "1.1.4322.573":
                    netDesc = "Version  1.1 RTM (Visual Studio.NET 2003 / Windows Server 2003) Feb 2003";
                    break;
                case "1.2.21213.-1":
                    netDesc = "Version  1.2 (Whidbey pre-Alpha build)";
                    break;
                case "1.2.30703.27":
                    netDesc = "Version  1.2 (Whidbey Alpha, PDC 2004) Nov 2003";
                    break;
                case "2.0.40301.9":
                    netDesc = "Version  2.0 (Whidbey CTP, WinHEC 2004) March 2004";
                    break;
                case "2.0.40426.16":
                    netDesc = "Version  2.0 (Whidbey CTP, TechEd US 2004) May 2004";
                    break;
                case "2.0.40607.16":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 Beta 1, TechEd Europe 2004) June 2004";
                    break;
                case "2.0.40607.42":
                    netDesc = "Version  2.0 (SQL Server Yukon Beta 2) July 2004";
                    break;
                case "1.0.3705.6018":
                    netDesc = "Version  1.0 SP3 Aug 2004";
                    break;
                case "1.1.4322.2032":
                    netDesc = "Version  1.1 SP1 Aug 2004";
                    break;
                case "1.1.4322.2300":
                    netDesc = "Version  1.1 Post-SP1 (Windows Server 2003 SP1) March 2005";
                    break;
                case "2.0.40607.85":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 Beta 1, Team System Refresh) Aug 2004";
                    break;
                case "2.0.40903.0":
                    netDesc = "Version  2.0 (Whidbey CTP, Visual Studio Express) Oct 2004";
                    break;
                case "2.0.41115.19":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 Beta 1, Team System Refresh) Dec 2004";
                    break;
                case "2.0.50110.28":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 CTP, Professional Edition) Feb 2005";
                    break;
                case "2.0.50215.44":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 Beta 2, Visual Studio Express Beta 2) Apr 2005";
                    break;
                case "2.0.50601.0":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 CTP) June 2005";
                    break;
                case "2.0.50215.322":
                    netDesc = "Version  2.0 (Beta 2, WinFX) Sept 2005";
                    break;
                case "2.0.50727.07":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 CTP) Aug 2005";
                    break;
                case "2.0.50727.26":
                    netDesc = "Version  2.0 (Visual Studio.NET 2005 RC / SQL Server 2005 CTP) Sept 2005";
                    break;
                case "2.0.50727.42":
                    netDesc = "Version  2.0 RTM (Visual Studio.NET 2005 RTM / SQL Server 2005 RTM) Nov 2005";
                    break;
                case "3.0.4131.06":
                    netDesc = "Version  3.0 (CTP 4131.06) Jun 2006";
                    break;
                case "3.0.4306.-1":
                    netDesc = "Version  3.0 (CTP 4306 with Vista OS) July 2006";
                    break;
                case "3.0.4307.-1":
                    netDesc = "Version  3.0 (CTP 4307 for XP/2003) July 2006";
                    break;
                case "3.0.4324.17":
                    netDesc = "Version  3.0 (RC1 4324.17) Aug 2006";
                    break;
                case "3.0.4506.03":
                    netDesc = "Version  3.0 (CTP 4506.03) Sept 2006";
                    break;
                case "3.0.4506.30":
                    netDesc = "Version  3.0 RTM (RTM 4506.30) Nov 2006";
                    break;
                default:
                    netDesc = "Unknown";
                    break;
            }


            // Adds a final line that holds the raw version and its description in parentheses,
            // such as ".NET: <version>(Unknown)".
            aboutStr += String.Format(".NET: {0}({1})\n", netver, netDesc);


            return aboutStr;
        }

        /// <summary>
        /// Fixed text that does not come from the resource table, so it is the same in every
        /// culture.
        /// </summary>
        public static string InstallName { get { return "Lorbenix SurveyToGo"; } }
        public static string AppTitle { get { return "SurveyToGo"; } }

        public static bool IsResourceRTL
        {
            // Reading Mgr runs the constructor if needed, so the static flag is loaded before it
            // is returned. Mgr never returns null, so the check is there only for that side
            // effect.
            get { return Mgr != null && sIsResourceRTL; }
        }
        public static bool IsResourceHebrew
        {
            get { return Mgr != null && sIsResourceHebrew; }
        }

        #endregion // public methods
    }
}
