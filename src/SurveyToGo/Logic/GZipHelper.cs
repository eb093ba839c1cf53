/*
 * Moves XML fragments in and out of GZip-compressed, Base64-encoded "ElemStr" elements inside a
 * larger XML document, plus byte and string compression helpers. On the read side, elemToReader
 * picks one of three strategies. Legacy decompresses the whole payload into memory. HalfStream
 * decodes the Base64 in memory but decompresses lazily. FullStream streams both steps straight off
 * the outer reader through Base64XmlElementStreamReader. On the write side, SaveToXmlStart and
 * SaveToXmlFinish are called as a pair around writing the inner XML. FullStream compresses
 * straight into the outer writer through Base64XmlElementStreamWriter, while other modes buffer in
 * a MemoryStream and emit everything at finish through AddElemStrToWriter.
 */
using System;
using System.Text;
using System.IO.Compression;
using System.IO;
using System.Xml;

namespace SurveyToGo.Logic
{
    public static class GZipHelper
    {
        /// <summary>
        /// The reader must be positioned on the element that holds the payload. Legacy and
        /// HalfStream consume that element with ReadElementContentAsString, while FullStream leaves
        /// it to be consumed as the returned reader pulls data. A load type outside the three cases
        /// returns null, and the catch rethrows the exception unchanged.
        /// </summary>
        public static XmlReader elemToReader(XmlReader inXmlReader, eSurveyLoadType inLoadType)
        {
            XmlReader retReader = null;

            try
            {
                switch (inLoadType)
                {
                    case eSurveyLoadType.Legacy:
                        retReader = elemStrToReaderLegacy(inXmlReader.ReadElementContentAsString());
                        break;
                    case eSurveyLoadType.HalfStream:
                        retReader = elemStrToReaderHalfStream(inXmlReader.ReadElementContentAsString());
                        break;
                    case eSurveyLoadType.FullStream:
                        retReader = elemToReaderFullStream(inXmlReader);
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return retReader;
        }

        /// <summary>
        /// The whole payload is decoded and decompressed into a byte array before XmlReader.Create
        /// sees it, so memory use is roughly the size of the uncompressed XML.
        /// </summary>
        private static XmlReader elemStrToReaderLegacy(string elemStr)
        {
            return XmlReader.Create(new MemoryStream(GZipHelper.Decompress(Convert.FromBase64String(elemStr))));
        }
        private static XmlReader elemStrToReaderHalfStream(string elemStr)
        {
            // Only the Base64 decoding happens here; decompression runs as the returned reader
            // pulls bytes from the GZipStream.
            return XmlReader.Create(new GZipStream(new MemoryStream(Convert.FromBase64String(elemStr)), CompressionMode.Decompress));
        }

        private static XmlReader elemToReaderFullStream(XmlReader inReader)
        {
            // Nothing is buffered: each read by the returned reader pulls Base64 text from the
            // outer reader's current element, so the outer reader advances as the inner one is
            // consumed.
            return XmlReader.Create(new GZipStream(new Base64XmlElementStreamReader(inReader), CompressionMode.Decompress));
        }

        /// <summary>
        /// Returns the writer to use for the inner XML and, through outInnerStream, the stream that
        /// SaveToXmlFinish needs; both must be passed back to SaveToXmlFinish with the same save
        /// type and element name. In FullStream mode the "&lt;name&gt;s" and "ElemStr" elements are
        /// opened here, and closed by SaveToXmlFinish.
        /// </summary>
        internal static XmlWriter SaveToXmlStart(XmlWriter inMainWriter, eSurveySaveType inSurveySaveType, string inElementName, out Stream outInnerStream)
        {
            XmlWriter retWriter = null;

            outInnerStream = null;
 
            if (inSurveySaveType == eSurveySaveType.FullStream)
            {
                inMainWriter.WriteStartElement(inElementName + "s");
                inMainWriter.WriteStartElement("ElemStr");
                outInnerStream = new GZipStream(new Base64XmlElementStreamWriter(inMainWriter), CompressionMode.Compress, true);
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                // With CloseOutput set, closing the inner XmlWriter also closes the GZipStream,
                // which writes the final compressed block into ElemStr.
                settings.CloseOutput = true;
                retWriter = System.Xml.XmlWriter.Create(outInnerStream, settings);
            }
            else
            {
                // Non-FullStream modes collect the inner XML in memory. Uncompressed output omits
                // the XML declaration because AddElemStrToWriter later writes these bytes raw
                // inside ElemStr, and a declaration there would not be well-formed.
                outInnerStream = new MemoryStream();
                if (inSurveySaveType == eSurveySaveType.Uncompressed)
                {
                    var settings = new System.Xml.XmlWriterSettings();
                    settings.Indent = true;
                    settings.OmitXmlDeclaration = true;
                    retWriter = XmlWriter.Create(outInnerStream, settings);
                }
                else
                    retWriter = XmlWriter.Create(outInnerStream);
            }

            return retWriter;
        }
        internal static void SaveToXmlFinish(XmlWriter inMainWriter, XmlWriter inInnerWriter, Stream inInnerStream, eSurveySaveType inSurveySaveType, string inElementName)
        {
            if (inSurveySaveType == eSurveySaveType.FullStream)
            {
                inInnerWriter.Flush();
                // In FullStream the close must come before the two WriteEndElement calls, or the
                // GZip trailer would be written after ElemStr is already closed.
                inInnerWriter.Close();
                inMainWriter.WriteEndElement();   // ElemStr
                inMainWriter.WriteEndElement();
            }
            else
            {
                inInnerWriter.Flush();
                inInnerWriter.Close();
                // The cast holds because SaveToXmlStart always creates a MemoryStream for every
                // mode except FullStream. The element name gets the same "s" suffix that the
                // FullStream path adds.
                GZipHelper.AddElemStrToWriter(inMainWriter, ((MemoryStream)inInnerStream).ToArray(), inElementName + "s", inSurveySaveType);
            }
        }

        /// <summary>
        /// Defaults to FullStream, which here only means the non-Uncompressed branch: the content
        /// is gzipped and Base64-encoded.
        /// </summary>
        public static void AddElemStrToWriter(XmlWriter inWriter, byte[] content, string outerElemName)
        {
            AddElemStrToWriter(inWriter, content, outerElemName, eSurveySaveType.FullStream);
        }

        /// <summary>
        /// In Uncompressed mode the bytes are decoded as UTF-8 and written raw, so they must
        /// already be well-formed XML. Every other save type is gzipped and written as Base64 text.
        /// </summary>
        public static void AddElemStrToWriter(XmlWriter inWriter, byte[] content, string outerElemName, eSurveySaveType inSurveySaveType)
        {
            inWriter.WriteStartElement(outerElemName);
            if (inSurveySaveType == eSurveySaveType.Uncompressed)
            {
                inWriter.WriteStartElement("ElemStr");
                inWriter.WriteRaw(Encoding.UTF8.GetString(content));
                inWriter.WriteEndElement();
            }
            else
                inWriter.WriteElementString("ElemStr", Convert.ToBase64String(Compress(content)));
            inWriter.WriteEndElement();            
        }

        public static string CompressToBase64(byte[] inString)
        {
            return Convert.ToBase64String(GZipHelper.Compress(inString));
        }

        /// <summary>
        /// Converts the string to UTF-8 bytes, gzips them and Base64-encodes the result;
        /// DecompressFromBase64 reverses these steps in the opposite order.
        /// </summary>
        public static string CompressToBase64(string inString)
        {
            return Convert.ToBase64String(GZipHelper.Compress(Encoding.UTF8.GetBytes(inString)));
        }

        public static string DecompressFromBase64(string inBase64CompressedString)
        {
            return Encoding.UTF8.GetString(GZipHelper.Decompress(Convert.FromBase64String(inBase64CompressedString)));
        }

        public static byte[] DecompressFromBase64ToBytes(string inBase64CompressedString)
        {
            return GZipHelper.Decompress(Convert.FromBase64String(inBase64CompressedString));
        }

        public static byte[] Compress(byte[] uncompressedBuffer)
        {
            using (MemoryStream msCompressed = new MemoryStream())
            {
                // leaveOpen is true so that disposing the GZipStream, which flushes its trailer,
                // leaves msCompressed readable for ToArray. Calling ToArray inside this using
                // block would return truncated data.
                using (GZipStream gzsCompress = new GZipStream(msCompressed, CompressionMode.Compress, true))
                {
                    gzsCompress.Write(uncompressedBuffer, 0, uncompressedBuffer.Length);
                }

                return msCompressed.ToArray();
            }
        }

        public static byte[] Decompress(byte[] compressedBuffer)
        {
                using (GZipStream gzsDecompress = new GZipStream(new MemoryStream(compressedBuffer), CompressionMode.Decompress))
                {
                    // The inner MemoryStream is not disposed separately; it holds only managed
                    // memory.
                    return ReadAllBytes(gzsDecompress);
                }
        }

        /// <summary>
        /// Copies the stream in 4096-byte chunks until Read returns 0. An empty stream yields an
        /// empty array.
        /// </summary>
        private static byte[] ReadAllBytes(Stream stream)
        {
            byte[] buffer = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                int read = 0;
                do
                {
                    read = stream.Read(buffer, 0, buffer.Length);
                    if (read > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                } while (read > 0);
                return ms.ToArray();
            }
        }



        /// <summary>
        /// A write-only adapter: each Write turns the bytes into Base64 text in the wrapped
        /// writer's currently open element. It owns nothing, and only CanWrite and Write work;
        /// every other member throws.
        /// </summary>
        private class Base64XmlElementStreamWriter : Stream
        {
            private XmlWriter mWriter;

            public Base64XmlElementStreamWriter(XmlWriter inWriter)
            {
                mWriter = inWriter;
            }

            public override bool CanRead
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            public override bool CanSeek
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            public override bool CanWrite
            {
                get { return true; }
            }

            public override void Flush()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override long Length
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            public override long Position
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void SetLength(long value)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                mWriter.WriteBase64(buffer, offset, count);
            }
        }

        /// <summary>
        /// A read-only, forward-only adapter that lets GZipStream read the Base64 content of the
        /// element the wrapped reader is positioned on, as raw bytes.
        /// </summary>
        public class Base64XmlElementStreamReader : Stream
        {
            private XmlReader mReader;

            public Base64XmlElementStreamReader(XmlReader inReader)
            {
                mReader = inReader;
            }

            public override bool CanRead
            {
                get
                {
                    return true;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return false;
                }
            }

            public override void Flush()
            {
                throw new NotSupportedException();
            }

            public override long Length
            {
                get
                {
                    throw new NotSupportedException();
                }
            }

            public override long Position
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // ReadElementContentAsBase64 returns the number of decoded bytes, and 0 once the
                // element content is exhausted, which GZipStream takes as end of stream.
                return mReader.ReadElementContentAsBase64(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
        }
    }
}
