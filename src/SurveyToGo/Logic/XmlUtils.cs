/*
 * Turns values into strings for XML text. GetObjectStringValue picks a format from a declared
 * type, after reducing nullable and enum types to a plain type. ToXmlString picks a format from
 * the runtime type code of the value itself. The two methods are independent, and neither keeps
 * any state between calls.
 */
using System;
using System.Xml;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for XmlUtils.
	/// </summary>
	public class XmlUtils
	{
		private XmlUtils() {}

        /// <summary>
        /// Null gives an empty string, and so does any type not listed below.
        /// </summary>
        public static string GetObjectStringValue(Object inObject, Type inType)
        {
            string retVal = string.Empty;

            if (inObject == null)
            {
                return retVal;
            }

            // Nullable<int> becomes int here, and an enum becomes its underlying integral type at
            // the next step, so both are written as plain numbers.
            if(inType.IsGenericType 
            && inType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                inType = inType.GetGenericArguments()[0];
            }
            if (inType.IsEnum)
            {
                inType = Enum.GetUnderlyingType(inType);
            }
            
            // Matching uses only the short type Name, so the namespace is never checked.
            if (inType.Name == "Int32")
            {
                retVal = XmlConvert.ToString(Convert.ToInt32(inObject));
            }
            else if (inType.Name == "UInt32")
            {
                retVal = XmlConvert.ToString(Convert.ToUInt32(inObject));
            }
            else if (inType.Name == "UInt16")
            {
                retVal = XmlConvert.ToString(Convert.ToUInt16(inObject));
            }
            else if (inType.Name == "Int64")
            {
                retVal = XmlConvert.ToString(Convert.ToInt64(inObject));
            }
            else if (inType.Name == "UInt64")
            {
                retVal = XmlConvert.ToString(Convert.ToUInt64(inObject));
            }
            else if (inType.Name == "Int16")
            {
                retVal = XmlConvert.ToString(Convert.ToInt16(inObject));
            }
            else if (inType.Name == "Boolean")
            {
                // Boolean.ToString gives "True" or "False" with a capital letter, not the
                // lowercase form that XmlConvert writes.
                retVal = Convert.ToBoolean(inObject).ToString();
            }
            else if (inType.Name == "DateTime")
            {
                // Written as the tick count of the UTC time, e.g. 0001-01-02 UTC gives
                // "864000000000"; local values are converted first.
                DateTime curTime = (DateTime)inObject;
                // A value whose Kind is Unspecified is treated as local time and shifted too; a
                // Utc value stays as it is.
                curTime = curTime.ToUniversalTime();
                retVal = XmlConvert.ToString(curTime.Ticks);
            }
            else if (inType.Name == "Guid")
            {
                // Guid.ToString gives the default hyphenated form of 32 hex digits.
                retVal = inObject.ToString();
            }
            else if (inType.Name == "Decimal")
            {
                retVal = XmlConvert.ToString(((Decimal)inObject));
            }
            else if (inType.Name == "Double")
            {
                retVal = XmlConvert.ToString(((Double)inObject));
            }
            else if (inType.Name == "String")
            {
                retVal = Convert.ToString(inObject);
            }
            else if (inType.Name == "Byte")
            {
                retVal = XmlConvert.ToString(Convert.ToByte(inObject));
            }
            else if (inType.Name == "Byte[]")
            {
                // The array type's Name is "Byte[]", and the bytes are written as Base64, e.g. {1,
                // 2, 3} gives "AQID".
                retVal = Convert.ToBase64String((Byte[])inObject);
            }

            return retVal;
        }

		/// <summary>
		/// Uses culture-invariant XML forms; types not listed fall back to ToString.
		/// </summary>
		public static string ToXmlString(object value)
		{
			// Standard datatypes
			if (value == null)
			{
				return string.Empty;
			}
			// TimeSpan has no TypeCode of its own and falls under Object, so it is caught before
			// the switch and written as an XML duration, e.g. 90 minutes gives "PT1H30M".
			if (value is TimeSpan)
			{
				return XmlConvert.ToString((TimeSpan) value);
			}
			// An enum value gets the type code of its underlying type, so it reaches that numeric
			// case and is written as a number.
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean:
					return XmlConvert.ToString((bool) value);
				case TypeCode.Byte:
					return XmlConvert.ToString((byte) value);
				case TypeCode.Char:
					return XmlConvert.ToString((char) value);
				case TypeCode.DateTime:
					// Unspecified mode writes the value with no time zone and no conversion.
					return XmlConvert.ToString((DateTime) value, XmlDateTimeSerializationMode.Unspecified);
				case TypeCode.Decimal:
					return XmlConvert.ToString((decimal) value);
				case TypeCode.Double:
					return XmlConvert.ToString((double) value);
				case TypeCode.Empty:
					return XmlConvert.ToString((int) value);
				case TypeCode.Int16:
					return XmlConvert.ToString((short) value);
				case TypeCode.Int32:
					return XmlConvert.ToString((int) value);
				case TypeCode.Int64:
					return XmlConvert.ToString((long) value);
				case TypeCode.SByte:
					return XmlConvert.ToString((sbyte) value);
				case TypeCode.Single:
					return XmlConvert.ToString((float) value);
				case TypeCode.UInt16:
					return XmlConvert.ToString((ushort) value);
				case TypeCode.UInt32:
					return XmlConvert.ToString((uint) value);
				case TypeCode.UInt64:
					return XmlConvert.ToString((ulong) value);
				// Strings land here and come back unchanged; every other unlisted type uses its
				// own ToString.
				default:
					return value.ToString(); 
			}
		}
	}
}
