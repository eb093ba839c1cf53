/// @file GPSUtils.cs

using System;
using System.Globalization;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Summary description for GPSUtils.
    /// </summary>
    public class GPSUtils
    {
        /// <summary>
        /// Each member's numeric value is the index of that reading in the decimal array passed to
        /// every method here. The formatting methods hard-code the same indices 0 to 5.
        /// </summary>
        public enum eValues
        {
            Latitude = 0,
            Longitude = 1,
            DateTime = 2,
            Altitude = 3,
            Bearing = 4,
            /// <summary>
            /// GetSpeed multiplies this by 3.6 for display, e.g. 10 m/s shows as 36.00 km/h.
            /// </summary>
            Speed = 5, // in metres per second.
            /// <summary>
            /// Read by CheckFakeGPS, which rounds the stored decimal and treats any result above
            /// zero as true.
            /// </summary>
            IsFake = 6
        }

        /// <summary>
        /// Writes into the slot given by the enum's index, storing null as the sentinel -99999 that
        /// every reader in this class treats as not available. A null or too-short array is left
        /// alone silently; the array is never grown.
        /// </summary>
        public static void SetValue(eValues inVal, decimal[] ioDecArray, decimal? inValue)
        {
            if ((ioDecArray != null) && (ioDecArray.Length > (int)inVal))
            {
                if (inValue != null)
                    ioDecArray[(int)inVal] = inValue.Value;
                else
                    ioDecArray[(int)inVal] = -99999;
            }
        }

        /// <summary>
        /// Returns null when the array is null, too short, or holds the -99999 sentinel. A stored
        /// real value of -99999 therefore also reads back as null.
        /// </summary>
        public static decimal? GetValue(eValues inVal, decimal[] inDecArray)
        {
            decimal? retVal = null;

            if (((inDecArray != null) && (inDecArray.Length > (int)inVal))
                &&
                (inDecArray[(int)inVal] != -99999))
            {
                retVal = inDecArray[(int)inVal];
            }

            return retVal;
        }

        /// <summary>
        /// Supplies localized text for a UI part. Header texts are used as String.Format templates,
        /// with the value substituted at {0}.
        /// </summary>
        public delegate String GetTextDelegate(eUIPartsSubType inSubPart);

        // Retrieve a formatted string of the GPS information only.
        // Parameter proper is a decimal array with the following values:
        // 0 Latitude
        // 1 Longitude
        // 2 DateTime
        // 3 Altitude
        // 4 Bearing
        public static String GetLatitude(decimal[] inDecArray, GetTextDelegate inGetText = null, bool inWithHeader = true, bool inAsDecimal = false)
        {
            // Stays null when the array is null or empty and no delegate is given, so callers can
            // receive null instead of text.
            string retValue = null;

            if ((inDecArray != null) && (inDecArray.Length > 0))
            {
                // With a delegate, every piece of text is localized. Without one, a fixed English
                // "Latitude: " header and "N.A." are used, and ToDegrees falls back to "Unknown".
                if (inGetText != null)
                {
                    // Picks one of three outputs: the localized N.A. for the sentinel, the raw
                    // decimal text in the current culture when inAsDecimal is set, or degrees,
                    // minutes and seconds from ToDegrees.
                    var latString = inDecArray[0] == -99999 ? inGetText(eUIPartsSubType.QuestionGPSNA)
                        : inAsDecimal ? inDecArray[0].ToString() : ToDegrees(inDecArray[0], inGetText);
                    retValue = inWithHeader ? String.Format(inGetText(eUIPartsSubType.QuestionGPSLatitude), latString) : latString;
                }    
                else
                    retValue = string.Format("{0}{1}", inWithHeader ? "Latitude: " : string.Empty, inDecArray[0] == -99999 ? "N.A." : inAsDecimal ? inDecArray[0].ToString() : ToDegrees(inDecArray[0]));
            }
            else if (inGetText != null)
            {
                // With a delegate, a missing array still produces a full "not available" line
                // rather than null.
                retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSLatitude), inGetText(eUIPartsSubType.QuestionGPSNA));
            }

            return retValue;
        }

        /// <summary>
        /// Works like GetLatitude, but reads index 1 and needs an array length above 1.
        /// </summary>
        public static String GetLongitude(decimal[] inDecArray, GetTextDelegate inGetText = null, bool inWithHeader = true, bool inAsDecimal = false)
        {
            string retValue = null;

            if ((inDecArray != null) && (inDecArray.Length > 1))
            {
                if (inGetText != null)
                {
                    var longString = inDecArray[1] == -99999 ? inGetText(eUIPartsSubType.QuestionGPSNA)
                        : inAsDecimal ? inDecArray[1].ToString() : ToDegrees(inDecArray[1], inGetText);
                    retValue = inWithHeader ? String.Format(inGetText(eUIPartsSubType.QuestionGPSLongitude), longString) : longString;
                }
                else
                    retValue = string.Format("{0}{1}", inWithHeader ? "Longitude: " : string.Empty, inDecArray[1] == -99999 ? "N.A." : inAsDecimal ? inDecArray[1].ToString() : ToDegrees(inDecArray[1]));
            }
            else if (inGetText != null)
            {
                retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSLongitude), inGetText(eUIPartsSubType.QuestionGPSNA));
            }

            return retValue;
        }

        public static String GetDateTime(decimal[] inDecArray, GetTextDelegate inGetText = null)
        {
            string retValue = null;
            if ((inDecArray != null) && (inDecArray.Length > 2))
            {
                DateTime? dtValue = null;
                try
                {                    
                    // The value is a Windows file time (100-ns ticks since 1601 UTC), shown in
                    // local time. A value that overflows Int64 or falls outside the DateTime range
                    // throws, is caught, and leaves dtValue null, so it displays as N.A.
                    if (inDecArray[2] != -99999)
                        dtValue = DateTime.FromFileTimeUtc(Convert.ToInt64(inDecArray[2])).ToLocalTime();
                }
                catch { }

                if (inGetText != null)
                    retValue = string.Format(inGetText(eUIPartsSubType.QuestionGPSTime), dtValue.HasValue ? dtValue.Value.ToString() : inGetText(eUIPartsSubType.QuestionGPSNA));
                else if (dtValue != null)
                    retValue = string.Format("Captured at: {0}", dtValue.Value.ToString());
                else
                    retValue = string.Format("Captured at: {0}", "N.A.");
            }
            else if (inGetText != null)
                retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSTime), inGetText(eUIPartsSubType.QuestionGPSNA));
            return retValue;
        }

        public static String GetAltitude(decimal[] inDecArray, GetTextDelegate inGetText = null)
        {
            string retValue = null;
            if ((inDecArray != null) && (inDecArray.Length > 3))
            {
                if (inGetText != null)
                {
                    // N2 gives two decimals with current-culture group separators, e.g. 1234.5
                    // becomes "1,234.50" under en-US.
                    var altitudeVal = inDecArray[3] == -99999 ? inGetText(eUIPartsSubType.QuestionGPSNA) : inDecArray[3].ToString("N2");
                    retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSAltitude), altitudeVal);
                }
                else
                    retValue = string.Format("Altitude: {0}", inDecArray[3] == -99999 ? "N.A." : inDecArray[3].ToString("N2"));
              
            }
            else if (inGetText != null)
            {
                retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSAltitude), inGetText(eUIPartsSubType.QuestionGPSNA));
            }

            return retValue;
        }

        public static String GetBearing(decimal[] inDecArray, GetTextDelegate inGetText = null)
        {
            string retValue = null;

            if ((inDecArray != null) && (inDecArray.Length > 4))
            {
                if (inGetText != null)
                {
                    // ToDegrees is called without the delegate here, so a conversion failure shows
                    // the English "Unknown" even in localized output.
                    var bearingValue = inDecArray[4] == -99999 ? inGetText(eUIPartsSubType.QuestionGPSNA) : ToDegrees(inDecArray[4]);
                    // The "east of true north" suffix is appended only when a bearing is present,
                    // so an N.A. bearing gets no unit text.
                    retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSBearing), bearingValue) + (inDecArray[4] != -99999 ? " " + inGetText(eUIPartsSubType.QuestionGPSEastOfTrueNorth): string.Empty);
                }
                else
                    retValue = string.Format("Bearing: {0} {1}", inDecArray[4] == -99999 ? "N.A." : ToDegrees(inDecArray[4]), inDecArray[4] == -99999 ? "" : " East of true North");
            }
            else if (inGetText != null)
            {
                retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSBearing), inGetText(eUIPartsSubType.QuestionGPSNA));
            }

            return retValue;
        }

        public static String GetSpeed(decimal[] inDecArray, GetTextDelegate inGetText = null)
        {
            string retValue = null;
            if ((inDecArray != null) && (inDecArray.Length > 5))
            {
                // Computed before the sentinel check; for the sentinel the product is -359996.4,
                // but it is never displayed because both branches test for -99999 first.
                decimal speedkmph = inDecArray[5] * (decimal)3.6;
                if (inGetText != null)
                {
                    var speedVal = inDecArray[5] == -99999 ? inGetText(eUIPartsSubType.QuestionGPSNA) : speedkmph.ToString("N2");
                    retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSSpeed), speedVal) + (inDecArray[5] != -99999 ? " " + inGetText(eUIPartsSubType.QuestionGPSKPH) : string.Empty);
                }
                else
                    retValue = string.Format("Speed: {0} {1}", inDecArray[5] == -99999 ? "N.A." : speedkmph.ToString("N2"), inDecArray[5] == -99999 ? "" : "km/h");
            }
            else if (inGetText != null)
                retValue = String.Format(inGetText(eUIPartsSubType.QuestionGPSSpeed), inGetText(eUIPartsSubType.QuestionGPSNA));
            return retValue;
        }

        /// <summary>
        /// Splits decimal degrees into whole degrees, minutes and seconds, e.g. 32.5125 gives 32,
        /// then 0.5125 × 60 = 30.75 gives 30 minutes, then 0.75 × 60 gives 45.00 seconds, so the
        /// result is 32° 30' 45.00". The seconds use ToString("N2") in the current culture, while
        /// the outer format is invariant.
        /// </summary>
        public static string ToDegrees(decimal inDegrees, GetTextDelegate inGetText = null)
        {
            var result = inGetText != null ? inGetText(eUIPartsSubType.QuestionGPSUnknown) : "Unknown";

            try
            {
                // The int cast truncates toward zero, so -0.5 gives 0 and loses its sign; the "-"
                // prefix in the format restores it, giving "-0° 30' 0.00"". A value beyond the int
                // range throws, which the catch turns into the "Unknown" text.
                int degrees = (int)inDegrees;
                decimal degreesdbl = (Math.Abs(inDegrees) - Math.Abs((decimal)degrees)) * 60;
                int minutes = (int)degreesdbl;
                decimal secondsdbl = (degreesdbl - minutes) * 60;
                result = string.Format(CultureInfo.InvariantCulture, "{0}° {1}\' {2}\"", (inDegrees < 0 && degrees == 0 ? "-" : "") + degrees, minutes, secondsdbl.ToString("N2"));
            }
            catch (Exception)
            {}

            return result;
        }
        //Checks if GPS question has fake GPS enabled on device
        public static bool CheckFakeGPS(decimal[] inDecArray)
        {
            // A missing or N.A. flag counts as 0 and gives false. Decimal Math.Round uses banker's
            // rounding, so 0.5 gives false and 0.6 gives true.
            return Math.Round(GetValue(eValues.IsFake, inDecArray) ?? 0) > 0;
        }

        /// <summary>
        /// Works like the decimal overload, but NaN skips conversion and returns the "Unknown" text
        /// obtained from MsgFormatter.
        /// </summary>
        public static string ToDegrees(double inDegrees)
        {
            var result = System.MsgFormatter.GetLocalizedMessage(null, "Unknown");

            try
            {
                if (!double.IsNaN(inDegrees))
                {
                    int degrees = (int)inDegrees;
                    double degreesdbl = (Math.Abs(inDegrees) - Math.Abs(degrees)) * 60;
                    int minutes = (int)degreesdbl;
                    double secondsdbl = (degreesdbl - minutes) * 60;
                    result = string.Format(CultureInfo.InvariantCulture, "{0}° {1}\' {2}\"", (inDegrees < 0 && degrees == 0 ? "-" : "") + degrees, minutes, secondsdbl.ToString("N2"));
                }
            }
            catch (Exception)
            { }

            return result;
        }
    }
}
