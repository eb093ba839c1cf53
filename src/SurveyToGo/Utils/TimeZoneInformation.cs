/*
 * Managed layout for native time-zone data, marshalled in field order with Unicode strings so it
 * can be passed to platform calls.
 */
using System.Runtime.InteropServices;

namespace SurveyToGo.Utils
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TimeZoneInformation
    {
        public int bias;
        /// <summary>
        /// Each name marshals as a fixed inline 32-character buffer, which keeps the struct a
        /// constant size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string standardName;
        public SystemTime standardDate;
        public int standardBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string daylightName;
        public SystemTime daylightDate;
        public int daylightBias;
    }
}
