/*
 * Static helpers that turn objects into XML and back with XmlSerializer: plain XML strings,
 * gzip-compressed byte arrays, and XML with no namespace declarations. Each GenSerializer method
 * reports success through its bool result and hands data back in out parameters. Some methods also
 * return exception text; the others just return false. SerializeObjectToCompressedBytes produces
 * data for DeSerializeObjectFromCompressedBytes, where the bytes to decompress are the first
 * outLength bytes of outData. CustomSerializer wraps a value and records its run-time type in a
 * "type" attribute, so a value of a derived type can be read back as that type.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Configuration;
using System.IO.Compression;

namespace Lorbenix.GenericLib
{
	public class GenSerializer
	{
		/// <summary>
		/// The XML is written through the gzip stream into memory, so outData holds compressed
		/// bytes. On an exception the method returns false with outData null and outLength -1.
		/// </summary>
		public static bool SerializeObjectToCompressedBytes<T>(T inObject, out byte[] outData, out int outLength) where T : class
		{
			bool retValue = false;
			outData = null;
			outLength = -1;
			try
			{
				using (MemoryStream mem = new MemoryStream())
				{
					// leaveOpen is true so the MemoryStream stays readable after the gzip footer
					// is written when the writer is disposed.
					using (GZipStream writer = new GZipStream(mem, CompressionMode.Compress, true))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(T));
						serializer.Serialize(writer, inObject);
					}
					// GetBuffer returns the whole internal buffer, which may be longer than the
					// data; only the first outLength bytes are valid.
					outData = mem.GetBuffer();
					// The length is the compressed size. For example, if the internal buffer has
					// grown to 256 bytes and 180 were written, outData.Length is 256 and outLength
					// is 180.
					outLength = (int)mem.Length;
				}
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				generalException.ToString();
			}
			return retValue;
		}

		/// <summary>
		/// The root element comes from the static type T, not from the run-time type of inObject.
		/// Because a StringWriter reports UTF-16, the XML declaration names utf-16.
		/// </summary>
		public static bool SerializeObjectToString<T>(T inObject, out string outXML) where T : class
		{
			bool retValue = false;
			StringWriter writer = null;
			StringBuilder sb = null;
			outXML = string.Empty;
			try
			{
				sb = new StringBuilder();
				writer = new StringWriter(sb);
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(writer, inObject);
				writer.Flush();
				writer.Close();
				outXML = sb.ToString();
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				generalException.ToString();
			}
			finally
			{
				if (writer != null)
				{
					// This second Close is for the exception path; after a successful run the
					// writer is already closed.
					writer.Close();
				}
			}
			return retValue;
		}

		/// <summary>
		/// Does the same as the generic overload, but the caller picks the serialized type at run
		/// time.
		/// </summary>
		public static bool SerializeObjectToString(Type inType, Object inObject, out string outXML)
		{
			bool retValue = false;
			StringWriter writer = null;
			StringBuilder sb = null;
			outXML = string.Empty;
			try
			{
				sb = new StringBuilder();
				writer = new StringWriter(sb);
				XmlSerializer serializer = new XmlSerializer(inType);
				serializer.Serialize(writer, inObject);
				writer.Flush();
				writer.Close();
				outXML = sb.ToString();
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				generalException.ToString();
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}
			return retValue;
		}

		/// <summary>
		/// Gives up the error text and otherwise behaves as the overload below.
		/// </summary>
		public static bool DeSerializeObjectFromCompressedBytes<T>(byte[] inData, bool inUseUTF8, bool? inIgnoreWhiteSpace, out T outObject) where T : class
		{
			string err;
			return DeSerializeObjectFromCompressedBytes(inData, inUseUTF8, inIgnoreWhiteSpace, out outObject, out err);
		}

		/// <summary>
		/// Returns false with outObject null and the exception text in outError when decompression
		/// or deserialization fails.
		/// </summary>
		public static bool DeSerializeObjectFromCompressedBytes<T>(byte[] inData, bool inUseUTF8, bool? inIgnoreWhiteSpace, out T outObject, out string outError) where T : class
		{
			outError = string.Empty;
			bool retValue = false;
			XmlSerializer serializer = null;
			outObject = null;
			try
			{
                // The gzip stream also disposes the MemoryStream it wraps.
                using (GZipStream reader = new GZipStream(new MemoryStream(inData), CompressionMode.Decompress))
				{
					serializer = new XmlSerializer(typeof(T));
					// inIgnoreWhiteSpace only has an effect on this UTF-8 path.
					if (inUseUTF8)
					{
						using (StreamReader streamReader = new StreamReader(reader, Encoding.UTF8, false))
						{
							// With a null inIgnoreWhiteSpace the serializer's default whitespace
							// handling is used.
							if (inIgnoreWhiteSpace.HasValue)
							{
								XmlReaderSettings xrs = new XmlReaderSettings();
								xrs.IgnoreWhitespace = inIgnoreWhiteSpace.Value;
								outObject = (T)serializer.Deserialize(XmlReader.Create(streamReader, xrs));
							}
							else
							{
								outObject = (T)serializer.Deserialize(streamReader);
							}
						}
					}
					else
					{
						// Here the serializer reads the raw decompressed bytes, so the encoding
						// comes from the XML itself rather than being forced to UTF-8.
						outObject = (T)serializer.Deserialize(reader);
					}
				}
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				outError = generalException.ToString();
			}
			return retValue;
		}

		/// <summary>
		/// The serializer is built with an empty default namespace, so the output carries no xmlns
		/// attributes. The text is encoded with inEncoding and then decoded again.
		/// </summary>
		public static bool SerializeObjectToStringNoNS<T>(T inObject, Encoding inEncoding, out string outXML, out string outErrors) where T : class
		{
			bool retValue = false;
			outErrors = string.Empty;
			MemoryStream sb = null;
			XmlTextWriter writer = null;
			outXML = string.Empty;
			try
			{
				sb = new MemoryStream();
				// An empty default namespace together with the empty prefix mapping leaves out the
				// xmlns attributes from the output.
				XmlSerializer serializer = new XmlSerializer(typeof(T), string.Empty);
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", "");
				writer = new XmlTextWriter(sb, inEncoding);

				serializer.Serialize(writer, inObject, ns);

				// Reads back the same stream before the writer is closed; XmlSerializer flushes
				// the writer at the end of Serialize, so the bytes are there.
				sb = (MemoryStream)writer.BaseStream;
				// A StreamReader constructed this way detects byte order marks, so any preamble
				// written for inEncoding does not end up in outXML.
				using (StreamReader preambleReader = new StreamReader(new MemoryStream(sb.ToArray()), inEncoding))
				{
					outXML = preambleReader.ReadToEnd();
				}
				sb.Flush();
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				outErrors = generalException.ToString();
			}
			finally
			{
				if (sb != null)
				{
					sb.Close();
				}
				if (writer != null)
				{
					writer.Close();
				}
			}
			return retValue;
		}

		/// <summary>
		/// The string is encoded with inEncoding, and XmlTextReader then reads those bytes as XML.
		/// </summary>
		public static bool DeserializeObjectFromString<T>(string inString, Encoding inEncoding, out T outObject, out string outErrors) where T : class
		{
			bool retValue = false;
			outErrors = string.Empty;
			MemoryStream sb = null;
			XmlTextReader reader = null;
			XmlSerializer serializer = null;
			outObject = null;
			try
			{
				sb = new MemoryStream();
				serializer = new XmlSerializer(typeof(T));
				sb = new MemoryStream(inEncoding.GetBytes(inString));
				reader = new XmlTextReader(sb);
				// No XmlResolver means external entities and DTD references are not fetched.
				reader.XmlResolver = null;
				outObject = (T)serializer.Deserialize(reader);
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				outErrors = generalException.ToString();
			}
			finally
			{
				if (sb != null)
				{
					sb.Close();
				}
				if (reader != null)
				{
					reader.Close();
				}
			}
			return retValue;
		}

		/// <summary>
		/// Whitespace is ignored by default, and the error text is discarded.
		/// </summary>
		public static bool DeSerializeObjectFromString<T>(string inString, out T outObject) where T : class
		{
			string err;
			return DeSerializeObjectFromString(inString, true, out outObject, out err);
		}

		/// <summary>
		/// Whitespace is ignored by default, as in the overload above.
		/// </summary>
		public static bool DeSerializeObjectFromString<T>(string inString, out T outObject, out string outError) where T : class
		{
			return DeSerializeObjectFromString(inString, true, out outObject, out outError);
		}

		public static bool DeSerializeObjectFromString<T>(string inString, bool inIgnoreWhitespace, out T outObject, out string outError) where T : class
		{
			bool retValue = false;
			StringReader string_reader = null;
			XmlSerializer serializer = null;
			outError = string.Empty;
			outObject = null;
			try
			{
				string_reader = new StringReader(inString);
				serializer = new XmlSerializer(typeof(T));
				// When whitespace is ignored, the serializer is given the text reader directly
				// instead of an XmlReader with settings.
				if (inIgnoreWhitespace == false)
				{
					XmlReaderSettings xrs = new System.Xml.XmlReaderSettings();
					xrs.IgnoreWhitespace = inIgnoreWhitespace;
					outObject = (T)serializer.Deserialize(XmlReader.Create(string_reader, xrs));
				}
				else
				{
					string_reader = new StringReader(inString);
					outObject = (T)serializer.Deserialize(string_reader);
				}
				retValue = true;
			}
			catch (System.Configuration.ConfigurationException)
			{
				// Configuration errors reach the caller instead of being turned into a false
				// result.
				throw;
			}
			catch (System.Exception generalException)
			{
				outError = generalException.ToString();
			}
			return retValue;
		}

		/// <summary>
		/// On failure, outObject is null and the result is false, with no error text.
		/// </summary>
		public static bool DeSerializeObjectFromString(Type inType, string inString, out object outObject)
		{
			bool retValue = false;
			StringReader string_reader = null;
			XmlSerializer serializer = null;
			outObject = null;
			try
			{
				string_reader = new StringReader(inString);
				serializer = new XmlSerializer(inType);
				outObject = serializer.Deserialize(string_reader);
				retValue = true;
			}
			catch (System.Exception generalException)
			{
				generalException.ToString();
			}
			return retValue;
		}
	}

	/// <summary>
	/// Wraps an ItemType value so that the run-time type's assembly-qualified name is stored next
	/// to its XML. The value can then be rebuilt as that concrete type rather than as ItemType.
	/// </summary>
	public class CustomSerializer<ItemType> : IXmlSerializable
    {
        private ItemType _parameters;

        public static implicit operator CustomSerializer<ItemType>(ItemType p)
        {
            // A null converts to a null wrapper rather than a wrapper around null.
            if (p != null) return new CustomSerializer<ItemType>(p);
            return null;
        }

        /// <summary>
        /// A null wrapper converts to default(ItemType).
        /// </summary>
        public static implicit operator ItemType(CustomSerializer<ItemType> p)
        {
            if (p != null)
                return p.Parameters;
            else
                return default(ItemType);
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the wrapper before it
        /// calls ReadXml.
        /// </summary>
        public CustomSerializer()
            : base() { }

        public CustomSerializer(ItemType parameters)
            : base()
        {
            _parameters = parameters;
        }

        public ItemType Parameters
        {
            get { return _parameters; }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// No schema is supplied for the wrapper element.
        /// </summary>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // The attribute has to be read while the reader is still on the wrapper's start
            // element. A missing attribute gives a null name, and Type.GetType throws on null.
            string typeName = reader.GetAttribute("type");
            // The element names its concrete type in the "type" attribute; it has to resolve and
            // be assignable to ItemType before any deserialization happens.
            Type paramType = Type.GetType(typeName);
            if (paramType == null || !typeof(ItemType).IsAssignableFrom(paramType))
            {
                throw new XmlException("Type not allowed: " + typeName);
            }
            // Steps past the wrapper's start tag so the inner serializer begins at the value's own
            // element. ReadEndElement then consumes the wrapper's closing tag.
            reader.ReadStartElement();
            _parameters = (ItemType)(new XmlSerializer(paramType)).Deserialize(reader);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Throws NullReferenceException if _parameters is null.
            writer.WriteAttributeString("type", _parameters.GetType().AssemblyQualifiedName);
            // Writes the value's element inside the wrapper that the outer serializer opened. This
            // comes after the attribute, because attributes must be written before child content.
            new XmlSerializer(_parameters.GetType()).Serialize(writer, _parameters);
        }

        #endregion
    }
}
