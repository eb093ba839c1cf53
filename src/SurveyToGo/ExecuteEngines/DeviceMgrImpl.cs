/*
 * Reports desktop device details to the survey logic through IDeviceMgr, such as a hardware
 * identifier taken from a network adapter's MAC address, battery level, screen geometry, time zone
 * offset and device type. Details a desktop can't supply come back as "NA" or -1. Screen queries
 * read Screen.AllScreens on every call, and TakeScreenshot passes the request on to the survey's
 * question form when one exists.
 */
using SurveyToGo.Pocket;
using SurveyToGo.UserLogic.Interfaces;
using System;
using System.Windows.Forms;
using static SurveyToGo.WebServices.Clients;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace SurveyToGo.ExecuteEngines
{
    public class DeviceMgrImpl : IDeviceMgr
    {
        private PocketSurvey mSurvey;

        public DeviceMgrImpl(PocketSurvey inSurvey)
        {
            this.mSurvey = inSurvey;
        }

        /// <summary>
        /// Picks one adapter and formats its address with dashes. The first adapter in the list is
        /// the starting candidate. Any later adapter that isn't loopback or tunnel and has a
        /// non-empty physical address replaces the candidate when IsBetterNetwork prefers it. Any
        /// exception leaves the result empty.
        /// </summary>
        public static string MACAddress
        {
            get
            {
                string MAC = string.Empty;
                if (NetworkInterface.GetAllNetworkInterfaces().Length > 0)
                {
                    NetworkInterface networkInterface = NetworkInterface.GetAllNetworkInterfaces()[0];
                    try
                    {
                        foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                        {
                            if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                                ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                                !string.IsNullOrEmpty(ni.GetPhysicalAddress().ToString()))
                            {
                                try
                                {
                                    if (IsBetterNetwork(ni, networkInterface))
                                    {
                                        networkInterface = ni;
                                    }
                                }
                                catch { }
                            }
                        }

                        // The pattern matches each pair of characters that is not at the end of
                        // the string and appends a dash, so "001A2B3C4D5E" becomes
                        // "00-1A-2B-3C-4D-5E".
                        MAC = Regex.Replace(networkInterface.GetPhysicalAddress().ToString(), ".{2}(?!$)", "$0-");
                    }
                    catch { }
                }
               
                return MAC;
            }
        }
		
        public string DeviceIMEI 
        {
            get
            {
				// An empty address becomes "NA". Otherwise the text is prefixed, so an address of
				// "00-1A-2B-3C-4D-5E" gives "MAC: 00-1A-2B-3C-4D-5E".
				string MAC = MACAddress;
                if(string.IsNullOrEmpty(MAC))
				{
				    MAC = "NA";
				}
			    else
                {
                    MAC = "MAC: " + MAC;
                }
				
				return MAC;
            }
        }

		/// <summary>
		/// Checks three rules in order, and the first that fits makes first win. An up Ethernet
		/// adapter beats a non-Ethernet one. An up adapter beats one that is not up. An adapter
		/// with an address beats one without. If no rule fits, the current candidate is kept.
		/// </summary>
		private static bool IsBetterNetwork(NetworkInterface first,NetworkInterface second)
        {
            bool fresult = false;
            if(IsEthernet(first.NetworkInterfaceType) &&
               first.OperationalStatus == OperationalStatus.Up &&
              !IsEthernet(second.NetworkInterfaceType))
            {
                fresult = true;
            }
            else if(first.OperationalStatus == OperationalStatus.Up &&
                    second.OperationalStatus != OperationalStatus.Up)
            {
                fresult = true;
            }
            else if(!string.IsNullOrEmpty(first.GetPhysicalAddress().ToString()) &&
                     string.IsNullOrEmpty(second.GetPhysicalAddress().ToString()))
            {
                fresult = true;
            }
            return fresult;
        }

        private static bool IsEthernet(NetworkInterfaceType inType)
        {
           switch (inType)
           {
               case NetworkInterfaceType.Ethernet:
               case NetworkInterfaceType.Ethernet3Megabit:
               case NetworkInterfaceType.FastEthernetT:
               case NetworkInterfaceType.FastEthernetFx:
               case NetworkInterfaceType.GigabitEthernet:
                   return true;
               default:
                   return false;               
           }
        }

        public string SimID
        {
            get
            {
                return "NA";
            }
        }

        public string DeviceModel
        {
            get
            {
                return "NA";                
            }
        }

        public string UserAgent
        {
            get
            {
                return "NA";
            }
        }

        public int BatteryLevel
        {
            get
            {
                int retVal = 0;
                try
                {
                    // BatteryLifePercent is a fraction, so it is scaled and truncated: 0.875 gives
                    // 87. If the read throws, the result is 0.
                    retVal = (int)(System.Windows.Forms.SystemInformation.PowerStatus.BatteryLifePercent * 100);
                }
                catch { }
                return retVal;
            }
        }

        public bool IsExtendedScreenActive
        {
            get
            {
                return ScreenCount > 1;
            }
        }

        public int ScreenCount { get { return System.Windows.Forms.Screen.AllScreens.Length; } }
        public  int ScreenWidth { get { return this.GetScreenWidth(0); } }
        public double ScreenSizeInInches { get { return -1; } }
        public int ScreenHeight { get { return this.GetScreenHeight(0); } }
        public int ScreenRotation { get { return this.GetScreenRotation(0); } }


        public double GetScreenSizeInInches(int inScreen)
        {
            // not supported
            return -1; 
        }

        /// <summary>
        /// The index goes straight into Screen.AllScreens, so an index at or past the screen count
        /// throws IndexOutOfRangeException. The same holds for GetScreenHeight and
        /// GetScreenPrimary.
        /// </summary>
        public int GetScreenWidth(int inScreen)
        {
            return Screen.AllScreens[inScreen].Bounds.Width;
        }
        public int GetScreenHeight(int inScreen)
        {
            return Screen.AllScreens[inScreen].Bounds.Height;

        }
        
        public bool GetScreenPrimary(int inScreen)
        {
            return Screen.AllScreens[inScreen].Primary;
        }

        public int GetScreenRotation(int inScreen)
        {
            return 0;
        }

        public void TakeScreenshot()
        {
            if (this.mSurvey != null)
            {
                if (this.mSurvey.QuestionForm != null)
                {
                    this.mSurvey.QuestionForm.TakeScreenshot();
                }
            }
        }

        public int ClientTimeZoneOffset
        {
            get
            {
                // Gives the local offset from UTC in whole minutes for the current moment, so
                // UTC+2 gives 120 and UTC-5:30 gives -330.
                return (int)System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;
            }
        }

        public eDeviceType DeviceType
        {
            get
            {
                return UserLogic.Interfaces.eDeviceType.Desktop;
            }
        }
    }
}
