/*
 * Lazily created single instance that wraps this assembly's ResourceManager. It looks up localised
 * strings and objects, and reads two flags that say whether the resources are right-to-left or
 * Hebrew. Every static accessor goes through Mgr, so the first call of any of them builds the
 * instance and loads both flags.
 */
using System;
using System.Text;
using System.Resources;

namespace SurveyToGo.ControlLib.Pocket
{
    public class ControlLibResMgr
    {
        protected ResourceManager mRM;

        private static ControlLibResMgr sThis = null;
        private static bool sIsResourceRTL = false;
        private static bool sIsResourceHebrew = false;

        private ControlLibResMgr()
        {
            mRM = new ResourceManager(typeof(ControlLibResMgr));            
            // A missing or unparsable entry leaves the flag false, because TryParse writes false
            // on failure.
            bool.TryParse(mRM.GetString("IsResourceIsRTL"), out sIsResourceRTL);
            bool.TryParse(mRM.GetString("IsResourceIsHebrew"), out sIsResourceHebrew);
        }
        public static ControlLibResMgr Mgr // Singleton
        {
            get { if (sThis == null) { sThis = new ControlLibResMgr(); } return sThis; }
        }

        static public String GetString(Enum inEnum)
        {
            return GetString(inEnum.ToString());
        }
        public static String GetString(String inStrName)
        {
            // This text is returned only if the lookup throws; a name absent from the resources
            // returns null instead.
            String retStr = "NOT FOUND";
            try
            {
                retStr = Mgr.mRM.GetString(inStrName);
                if (retStr != null)
                {
                    // Stored strings hold a literal backslash-n pair, which is turned here into a
                    // real line break.
                    retStr = retStr.Replace("\\n", "\n");
                }
            }
            catch { }
            return retStr;
        }

        public static Object GetObject(String inStrName)
        {
            return Mgr.mRM.GetObject(inStrName);
        }

        /// <summary>
        /// Touching Mgr forces the constructor to run, so the flag is loaded before it is read.
        /// </summary>
        public static bool IsResourceRTL { get { ControlLibResMgr m = Mgr; return sIsResourceRTL; } }
        public static bool IsResourceHebrew { get { ControlLibResMgr m = Mgr; return sIsResourceHebrew; } }

    }
}
