/*
 * Wraps XmlSerializer in static helpers that turn objects into XML strings or GZip-compressed XML
 * bytes, and turn them back into objects. Every method reports success through its bool return and
 * hands results out through out parameters, so callers must check the return before using the
 * output; some overloads also pass out the exception text. Bytes from
 * SerializeObjectToCompressedBytes are meant to be read back by
 * DeSerializeObjectFromCompressedBytes, and only the first outLength bytes are valid. The
 * Type-based overloads serve types known only at run time. The shorter string overloads call the
 * fuller ones with whitespace ignored by default.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Configuration;

namespace Lorbenix.GenericLib
{
    /// <summary>
    /// Simple XML Serialization Encapsulation Class
    /// </summary>
    public class GenSerializer
    {
        /// <summary>
        /// Serializes Any Object into its Equivalent XML representation
        /// </summary>
        /// <typeparam name="T">The object type</typeparam>
        /// <param name="inObject">The actual instance contents to serialize</param>
        /// <param name="outData">When this returns, it contains the serialized object as a stream of a byte[] array</param>
        /// <param name="outLength">When this returns, it contains the stream length</param>
        /// <returns>true upon success, otherwise false</returns>
        public static bool SerializeObjectToCompressedBytes<T>(T inObject, out byte[] outData, out int outLength) where T : class
        {
            // The outputs start as null and -1, so a failed call leaves them clearly unset.
            bool res = false;
            outData = null;
            outLength = -1;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // leaveOpen is true, so disposing the GZipStream at the end of this block
                    // writes the last compressed bytes into ms without closing it; that is why the
                    // buffer is read only after this block ends.
                    using (GZipStream gzs = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(T));
                        xs.Serialize(gzs, inObject);
                    }
                    // GetBuffer returns the stream's internal array, which can be longer than the
                    // data written; only the first outLength bytes are gzip output.
                    outData = ms.GetBuffer();
                    outLength = (int)ms.Length;
                }
                
                // Reached only when serialization and compression both finished; an exception
                // anywhere in the block skips this and the method returns false.
                res = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return res;
        }
        /// <summary>
        /// Serializes Any Object into its Equivalent XML representation
        /// </summary>
        /// <typeparam name="T">The object type</typeparam>
        /// <param name="inObject">The actual instance contents to serialize</param>
        /// <param name="outXML">When this returns, it contains the serialized contents as string</param>
        /// <returns>true upon success, otherwise false</returns>
        public static bool SerializeObjectToString<T>(T inObject, out string outXML) where T : class
        {
            bool bRes = false;
            StringWriter sw = null;
            StringBuilder sb = null;
            outXML = string.Empty;
            try
            {
                sb = new StringBuilder();
                sw = new StringWriter(sb);
                // The serializer is built for the static type T, so an instance of a derived type
                // that this serializer does not know throws and the method returns false.
                XmlSerializer xs = new XmlSerializer(typeof(T));
                xs.Serialize(sw, inObject);
                // The StringBuilder is read after the writer is flushed and closed; a closed
                // StringWriter leaves its builder readable.
                sw.Flush();
                sw.Close();
                outXML = sb.ToString();
                bRes = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                // Also closes the writer when an exception was thrown before the Close in the try
                // block.
                if (sw != null)
                {
                    sw.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Serializes using Type provided (usefull with dynamicly loaded assemblies)
        /// </summary>
        public static bool SerializeObjectToString(Type inType, object inObject, out string outXML)
        {
            bool bRes = false;
            StringWriter sw = null;
            StringBuilder sb = null;
            outXML = string.Empty;
            try
            {
                sb = new StringBuilder();
                sw = new StringWriter(sb);
                // inType alone picks the serializer, so inObject must be of a type that this
                // serializer can write, or the call returns false.
                XmlSerializer xs = new XmlSerializer(inType);
                xs.Serialize(sw, inObject);
                sw.Flush();
                sw.Close();
                outXML = sb.ToString();
                bRes = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return bRes;
        }

        /// <summary>
        /// Same as the fuller overload below, but the error text is dropped.
        /// </summary>
        public static bool DeSerializeObjectFromCompressedBytes<T>(byte[] inData, bool inUseUTF8, bool? inIgnoreWhiteSpace, out T outObject) where T : class
        {
            string outError;
            return DeSerializeObjectFromCompressedBytes(inData, inUseUTF8, inIgnoreWhiteSpace, out outObject, out outError);
        }


        public static bool DeSerializeObjectFromCompressedBytes<T>(byte[] inData, bool inUseUTF8, bool? inIgnoreWhiteSpace, out T outObject, out string outError) where T : class
        {
            outError = string.Empty;
            bool bRes = false;
            XmlSerializer xs = null;
            outObject = null;
            try
            {

              
                // The GZipStream is not opened with leaveOpen, so disposing it also closes the
                // MemoryStream over inData.
                using (GZipStream gzs = new GZipStream(new MemoryStream(inData), CompressionMode.Decompress))
                {
                     xs = new XmlSerializer(typeof(T));
                    // With inUseUTF8 the decompressed bytes are decoded as UTF-8 by a StreamReader
                    // that does not look for a byte order mark; otherwise the serializer reads the
                    // raw bytes and the XML reader works out the encoding from the data.
                    if (inUseUTF8)
                    {
                        using (StreamReader sr = new StreamReader(gzs, Encoding.UTF8, false))
                        {
                            
                            // inIgnoreWhiteSpace is used only on the UTF-8 path: a value builds an
                            // XmlReader with that whitespace setting, while null keeps the
                            // serializer's own reader.
                            if (inIgnoreWhiteSpace.HasValue)
                            {
                                XmlReaderSettings xrs = new XmlReaderSettings();
                                xrs.IgnoreWhitespace = inIgnoreWhiteSpace.Value;
                                outObject = (T)xs.Deserialize(XmlReader.Create(sr, xrs));
                            }
                            else
                            {
                                outObject = (T)xs.Deserialize(sr);
                            }
                        }
                    }
                    else
                    {
                        outObject = (T)xs.Deserialize(gzs);
                    }
                }
                
                

                bRes = true;
            }
            catch (Exception ex)
            {
                // outError gets the full exception text, including the stack trace; outObject
                // stays null.
                outError = ex.ToString();
            }

            return bRes;
        }

        /// <summary>
        /// Serializes to a string without namespace declarations on the root, using the caller's
        /// encoding, and drops any preamble bytes that the writer put in front of the XML.
        /// </summary>
        public static bool SerializeObjectToStringNoNS<T>(T inObject , Encoding inEncoding , out string outXML, out string outErrors ) where T : class
        {
            bool bRes = false;
            outErrors = string.Empty;
            MemoryStream ms = null;
            XmlTextWriter xtr = null;
            outXML = string.Empty;
            
            try
            {
                ms = new MemoryStream();

                 // The empty default namespace and a namespace table that holds only the empty
                 // prefix/namespace pair keep the serializer from adding its usual xmlns:xsi and
                 // xmlns:xsd attributes.
                 XmlSerializer xsSubmit = new XmlSerializer(typeof(T), string.Empty);

                XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();

                 xsn.Add("" , "");

                // The writer encodes text with inEncoding; for encodings that have a preamble,
                // that preamble can appear at the start of the stream.
                xtr = new XmlTextWriter(ms, inEncoding); 

                xsSubmit.Serialize(xtr, inObject , xsn);

                ms = (MemoryStream)xtr.BaseStream;

                byte[] xmlBytes = ms.ToArray();
                // The preamble is skipped only when the output is at least that long and begins
                // with exactly those bytes. For example, an encoding with a 3-byte preamble and
                // 120 output bytes decodes bytes 3 to 119, while a mismatch in any of the first 3
                // bytes resets the length to 0 and decodes all 120.
                int preambleLength = inEncoding.GetPreamble().Length;
                if (preambleLength > xmlBytes.Length)
                {
                    preambleLength = 0;
                }
                for (int i = 0; i < preambleLength; i++)
                {
                    if (xmlBytes[i] != inEncoding.GetPreamble()[i])
                    {
                        preambleLength = 0;
                        break;
                    }
                }
                outXML = inEncoding.GetString(xmlBytes, preambleLength, xmlBytes.Length - preambleLength);
                ms.Flush();
                
                bRes = true;
            
            }
            catch (Exception ex)
            {
                outErrors = ex.ToString();
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }

                if (xtr != null)
                {
                    xtr.Close();
                }
            }

            return bRes;
        }

        public static bool DeserializeObjectFromString<T>(string inString, Encoding inEncoding, out T outObject, out string outErrors) where T : class
        {
            bool bRes = false;
            outErrors = string.Empty;
            MemoryStream ms = null;
            XmlTextReader xtr = null;
            XmlSerializer xs = null;
            outObject = null;

            try
            {
                ms = new MemoryStream();

                xs = new XmlSerializer(typeof(T));

                // The string is turned into bytes with inEncoding and parsed from memory.
                ms = new MemoryStream(inEncoding.GetBytes(inString));
                
                xtr = new XmlTextReader(ms);
                // A null XmlResolver keeps the reader from fetching external DTDs or entities that
                // the XML refers to.
                xtr.XmlResolver = null;

                outObject = (T)xs.Deserialize(xtr); 

                bRes = true;

            }
            catch (Exception ex)
            {
                outErrors = ex.ToString();
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }

                if (xtr != null)
                {
                    xtr.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Whitespace is ignored (true), and the error text is dropped.
        /// </summary>
        public static bool DeSerializeObjectFromString<T>(string inString, out T outObject) where T : class
        {
            string outError;
            return DeSerializeObjectFromString(inString, true, out outObject, out outError);
        }

        /// <summary>
        /// Deserializes XMLData into a T object instance
        /// </summary>
        /// <typeparam name="T">The object type to deserialize</typeparam>
        /// <param name="inString">The XML formatted string</param>
        /// <param name="outObject">When this returns, it represents a deserialized instance of ObjectType</param>
        /// <returns>true upon success, otherwise false</returns>
        public static bool DeSerializeObjectFromString<T>(string inString, out T outObject, out string outError) where T : class
        {
            // The default is also to ignore whitespace, but this overload passes the error text
            // out.
            return DeSerializeObjectFromString(inString, true, out outObject, out outError);
        }

        public static bool DeSerializeObjectFromString<T>(string inString , bool inIgnoreWhitespace, out T outObject, out string outError) where T : class
        {
            bool bRes = false;
            StringReader sr = null;
            XmlSerializer xs = null;
            outError = string.Empty;
            outObject = null;
            try
            {
                sr = new StringReader(inString);
                xs = new XmlSerializer(typeof(T));
                // Only a false flag builds an explicit XmlReader with IgnoreWhitespace turned off;
                // true lets the serializer read the StringReader with its own default reader.
                if (inIgnoreWhitespace == false)
                {
                    XmlReaderSettings xrs = new XmlReaderSettings();
                    xrs.IgnoreWhitespace = inIgnoreWhitespace;
                    outObject = (T)xs.Deserialize(XmlReader.Create(sr, xrs));
                }
                else
                {
                    sr = new StringReader(inString);
                    outObject = (T)xs.Deserialize(sr);
                }

                bRes = true;
            }
            catch (ConfigurationException)
            {
               throw;
            }
            catch (Exception ex)
            {
                outError = ex.ToString();
            }
            
            return bRes;
        }

        /// <summary>
        /// Deserializes using Type (usefull with dynamicaly-loaded assemblies)
        /// </summary>
        public static bool DeSerializeObjectFromString(Type inType, string inString , out object outObject)
        {
            bool bRes = false;
            StringReader sr = null;
            XmlSerializer xs = null;
            outObject = null;
            try
            {
                sr = new StringReader(inString);
                xs = new XmlSerializer(inType);
                outObject = xs.Deserialize(sr);
                bRes = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return bRes;
        }
    }
}
