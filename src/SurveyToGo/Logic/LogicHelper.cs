/*
 * Serializes an object of any reference type to an XML string and back through XmlSerializer, and
 * reports failure through a bool result instead of letting exceptions escape. It also converts
 * DateTime values between local time and UTC, but leaves DateTime.MinValue and MaxValue untouched
 * so those boundary values keep their meaning. The methods share no state, and each serialization
 * call builds its own XmlSerializer for typeof(T).
 */
using System;
using System.IO;

using System.Xml.Serialization;
using System.Text;

namespace SurveyToGo.Logic
{
    #region Static Class

    public static class LogicHelper
    {
        #region Serialization and Deserialization String

        /// <summary>
        /// Returns true with outXML holding the serialized text. On any exception it returns false,
        /// and outXML stays String.Empty because that value is assigned before the try. The writer
        /// is closed on the success path and again in finally, so a failure part way through still
        /// closes it.
        /// </summary>
        public static bool SerializeObjectToString<T>(T inObject, out string outXML) where T:class
        {
            bool lSuccess = false;

            StringWriter lStream = null;
            StringBuilder lSb = null;
            outXML = String.Empty;

            try
            {
                lSb = new StringBuilder();
                lStream = new StringWriter(lSb);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(lStream, inObject);
                lStream.Flush();
                lStream.Close();

                outXML = lSb.ToString();

                lSuccess = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                if (lStream != null)
                {
                    lStream.Close();
                }
            }

            return lSuccess;
        }

        /// <summary>
        /// On failure it returns false and leaves outObject null, for example with malformed XML or
        /// a root element that does not match T. A null inString fails in the StringReader
        /// constructor and is caught like any other error.
        /// </summary>
        public static bool  DeSerializeObjectFromString<T>(string inString, out T outObject) where T : class
        {
            bool lSuccess = false;

            StringReader lReader = null;
            XmlSerializer serializer = null;
            outObject = null;
            try
            {
                lReader = new StringReader(inString);
                serializer = new XmlSerializer(typeof(T));
                outObject = (T)serializer.Deserialize(lReader);

                lSuccess = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return lSuccess;
        }

        #endregion

        #region Date and Time Helpers

        /// <summary>
        /// Converts a UTC value to local time. MinValue and MaxValue come back unchanged instead of
        /// being shifted by the zone offset, so they can still be compared against afterwards.
        /// </summary>
        public static DateTime DoFromUTC(DateTime inDateTime)
        {
            if (inDateTime != DateTime.MaxValue &&
                inDateTime != DateTime.MinValue)
            {
                inDateTime = inDateTime.ToLocalTime();
            }

            return inDateTime;
        }

        /// <summary>
        /// Mirror of DoFromUTC: the same two boundary values pass through unchanged.
        /// </summary>
        public static DateTime DoToUTC(DateTime inDateTime)
        {
            if (inDateTime != DateTime.MaxValue &&
                inDateTime != DateTime.MinValue)
            {
                inDateTime = inDateTime.ToUniversalTime();
            }

            return inDateTime;
        }

        #endregion
    }
	#endregion
}
