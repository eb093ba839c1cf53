/*
 * Static input-panel settings: flags for landscape and portrait, plus a lock that records the last
 * requested visibility. The show and hide methods are empty, so this code never shows or hides a
 * panel.
 */
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    public class InputPanelDI
    {
        static bool sShowInLand = false;
        public static bool ShowInLand
        {
            get { return sShowInLand; }
            set { sShowInLand = value; }
        }
        static bool sShowInPort = true;
        public static bool ShowInPort
        {
            get { return sShowInPort; }
            set { sShowInPort = value; }
        }

        public static void ShowSipButton(Form inForm, bool inShow)
        {
            // do nothing
        }

        /// <summary>
        /// Last value assigned to Visible while locked.
        /// </summary>
        static bool sCurrVal;
        static bool sLock = false;
        public static void Lock(bool inLock)
        {
            if (inLock)
            {
                // Locking resets the recorded value to false, so false is replayed if nothing sets
                // Visible during the lock.
                sCurrVal = false;
                sLock = true;
            }
            else
            {
                // The lock flag is cleared before the recorded value is assigned back through
                // Visible.
                sLock = false;
                Visible = sCurrVal;
            }
        }

        public static bool Visible
        {
            // Write-only; assignments are stored only while locked and ignored otherwise.
            set
            {
                if (sLock)
                {
                    sCurrVal = value;
                }
            }
        }

        public static void HideIfNotNeeded()
        {
            // do nothing
        }
    }
}
