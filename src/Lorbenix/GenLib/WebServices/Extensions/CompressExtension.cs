using System;
using System.IO;
using System.IO.Compression;
using System.Web.Services.Protocols;

namespace Lorbenix.GenLib.WebServices.Extensions
{
	/// <summary>
	/// Marks a web method whose messages travel gzip-compressed (see CompressExtension).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CompressExtensionAttribute : SoapExtensionAttribute
	{
		#region Privates
		private bool mCompress;
		private int mPriority;
		#endregion

		#region Constructor
		/// <summary>
		/// inCompress false leaves the method's messages as plain SOAP.
		/// </summary>
		public CompressExtensionAttribute(bool inCompress)
		{
			mCompress = inCompress;
		}
		#endregion

		#region Properties
		public bool Compress
		{
			get { return mCompress; }
		}

		public override Type ExtensionType
		{
			get { return typeof(CompressExtension); }
		}

		public override int Priority
		{
			get { return mPriority; }
			set { mPriority = value; }
		}
		#endregion
	}

	/// <summary>
	/// Wire form of a compressed method: the whole HTTP body, of the request and of every reply
	/// (faults too), is the gzip (RFC 1952) of the UTF-8 SOAP envelope. The HTTP headers stay
	/// those of plain SOAP 1.1 (Content-Type text/xml, the method's SOAPAction) and carry no
	/// Content-Encoding. A server reads such a request by gunzipping the body and answers by
	/// gzipping its whole reply.
	/// </summary>
	public class CompressExtension : SoapExtension
	{
		#region Privates
		private bool mCompress;
		/// <summary>
		/// The transport stream the framework handed to ChainStream.
		/// </summary>
		private Stream mWireStream;
		/// <summary>
		/// The plain envelope the serializer writes to or reads from.
		/// </summary>
		private MemoryStream mPlainStream;
		#endregion

		#region SoapExtension Members
		public override object GetInitializer(LogicalMethodInfo inMethodInfo, SoapExtensionAttribute inAttribute)
		{
			return ((CompressExtensionAttribute)inAttribute).Compress;
		}

		/// <summary>
		/// Registered for a whole service through the config file, the extension compresses.
		/// </summary>
		public override object GetInitializer(Type inServiceType)
		{
			return true;
		}

		public override void Initialize(object inInitializer)
		{
			mCompress = (bool)inInitializer;
		}

		/// <summary>
		/// Called once for the outgoing and once for the incoming message.
		/// </summary>
		public override Stream ChainStream(Stream inStream)
		{
			if (!mCompress)
			{
				return inStream;
			}
			mWireStream = inStream;
			mPlainStream = new MemoryStream();
			return mPlainStream;
		}

		public override void ProcessMessage(SoapMessage inMessage)
		{
			if (!mCompress)
			{
				return;
			}
			switch (inMessage.Stage)
			{
				case SoapMessageStage.AfterSerialize:
					mPlainStream.Position = 0;
					using (GZipStream lZip = new GZipStream(mWireStream, CompressionMode.Compress, true))
					{
						mPlainStream.CopyTo(lZip);
					}
					break;
				case SoapMessageStage.BeforeDeserialize:
					using (GZipStream lUnzip = new GZipStream(mWireStream, CompressionMode.Decompress, true))
					{
						lUnzip.CopyTo(mPlainStream);
					}
					mPlainStream.Position = 0;
					break;
			}
		}
		#endregion
	}
}
