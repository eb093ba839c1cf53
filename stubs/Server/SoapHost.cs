// Stand-in for the survey server's HTTP front: the SOAP 1.1 web service WSClients.asmx
// (document/literal wrapped, namespace http://lorbenix.net/STG_WebServices) and the plain GET
// TestConnection.ashx. Bodies and headers are (de)serialized with the client proxy's own wire
// classes: the XML mappings are built from the proxy's [SoapDocumentMethod] methods, so they match
// what the proxy writes and expects. The calls themselves are done by WSClientsServer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using Lorbenix.GenLib.WebServices.Extensions;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Server
{
	public class SoapHost : IDisposable
	{
		#region Constants
		public const string kNs = "http://lorbenix.net/STG_WebServices";
		private const string kSoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		#endregion

		#region Method mappings
		/// <summary>
		/// One web method: the proxy's declaration, the serializers of its request and response
		/// wrapper elements, and whether its messages travel gzipped.
		/// </summary>
		private class WebMethod
		{
			public MethodInfo Proxy;
			public XmlSerializer Request;
			public XmlSerializer Response;
			public bool Compress;
			public bool HasHeaders;
		}

		private static Dictionary<string, WebMethod> sMethods;
		private static readonly XmlSerializer sLoginHeader = new XmlSerializer(typeof(UserLoginInfoHeader));
		private static readonly XmlSerializer sAuthHeader = new XmlSerializer(typeof(AuthInfoHeader));

		private static XmlReflectionMember NewMember(string inName, Type inType, ICustomAttributeProvider inAttributes)
		{
			XmlReflectionMember lMember = new XmlReflectionMember();
			lMember.MemberName = inName;
			lMember.MemberType = inType;
			lMember.XmlAttributes = new XmlAttributes(inAttributes);
			return lMember;
		}

		private static Dictionary<string, WebMethod> BuildMethods()
		{
			Dictionary<string, WebMethod> lMethods = new Dictionary<string, WebMethod>();
			List<WebMethod> lOrder = new List<WebMethod>();
			List<XmlMapping> lMappings = new List<XmlMapping>();
			XmlReflectionImporter lImporter = new XmlReflectionImporter();
			foreach (MethodInfo lProxy in typeof(WSClients).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (lProxy.GetCustomAttribute<SoapDocumentMethodAttribute>() == null)
					continue;
				List<XmlReflectionMember> lIn = new List<XmlReflectionMember>();
				List<XmlReflectionMember> lOut = new List<XmlReflectionMember>();
				if (lProxy.ReturnType != typeof(void))
					lOut.Add(NewMember(lProxy.Name + "Result", lProxy.ReturnType, lProxy.ReturnTypeCustomAttributes));
				foreach (ParameterInfo lParam in lProxy.GetParameters())
				{
					Type lType = lParam.ParameterType.IsByRef ? lParam.ParameterType.GetElementType() : lParam.ParameterType;
					if (!lParam.IsOut)
						lIn.Add(NewMember(lParam.Name, lType, lParam));
					if (lParam.ParameterType.IsByRef)
						lOut.Add(NewMember(lParam.Name, lType, lParam));
				}
				lMappings.Add(lImporter.ImportMembersMapping(lProxy.Name, kNs, lIn.ToArray(), true));
				lMappings.Add(lImporter.ImportMembersMapping(lProxy.Name + "Response", kNs, lOut.ToArray(), true));
				CompressExtensionAttribute lCompress = lProxy.GetCustomAttribute<CompressExtensionAttribute>();
				WebMethod lMethod = new WebMethod
				{
					Proxy = lProxy,
					Compress = lCompress != null && lCompress.Compress,
					HasHeaders = lProxy.GetCustomAttributes<SoapHeaderAttribute>().GetEnumerator().MoveNext()
				};
				lMethods[lProxy.Name] = lMethod;
				lOrder.Add(lMethod);
			}
			// One mapping a call: the mappings carry no keys, which a shared call would need.
			int i = 0;
			foreach (WebMethod lMethod in lOrder)
			{
				lMethod.Request = XmlSerializer.FromMappings(new XmlMapping[] { lMappings[i++] })[0];
				lMethod.Response = XmlSerializer.FromMappings(new XmlMapping[] { lMappings[i++] })[0];
			}
			return lMethods;
		}
		#endregion

		#region Privates
		private readonly HttpListener mListener = new HttpListener();
		private readonly DataStore mStore;
		private Thread mThread;
		#endregion

		#region Constructor
		/// <summary>
		/// A host answering on http://127.0.0.1:inPort/ with its data in inDataFolder.
		/// </summary>
		public SoapHost(int inPort, string inDataFolder)
		{
			mStore = new DataStore(inDataFolder);
			mListener.Prefixes.Add("http://127.0.0.1:" + inPort.ToString(CultureInfo.InvariantCulture) + "/");
		}
		#endregion

		#region Public
		public void Start()
		{
			lock (typeof(SoapHost))
			{
				if (sMethods == null)
					sMethods = BuildMethods();
			}
			mListener.Start();
			mThread = new Thread(Listen);
			mThread.IsBackground = true;
			mThread.Start();
		}

		public void Dispose()
		{
			if (mListener.IsListening)
				mListener.Stop();
			mListener.Close();
		}
		#endregion

		#region Serving
		private void Listen()
		{
			while (mListener.IsListening)
			{
				HttpListenerContext lContext;
				try
				{
					lContext = mListener.GetContext();
				}
				catch (Exception)
				{
					break;
				}
				ThreadPool.QueueUserWorkItem(delegate { Serve(lContext); });
			}
		}

		private void Serve(HttpListenerContext inContext)
		{
			try
			{
				string lPath = inContext.Request.Url.AbsolutePath;
				if (lPath.EndsWith("TestConnection.ashx", StringComparison.OrdinalIgnoreCase))
					// ConnectionMgr reads the body with DateTime.Parse as the server's UTC time.
					Reply(inContext, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture)));
				else if (lPath.EndsWith("WSClients.asmx", StringComparison.OrdinalIgnoreCase) && inContext.Request.HttpMethod == "POST")
					ServeSoap(inContext);
				else
					Reply(inContext, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not found"));
			}
			catch (Exception lEx)
			{
				Console.Error.WriteLine(lEx);
				try { inContext.Response.Abort(); } catch { }
			}
		}

		private static void Reply(HttpListenerContext inContext, int inStatus, string inContentType, byte[] inBody)
		{
			inContext.Response.StatusCode = inStatus;
			inContext.Response.ContentType = inContentType;
			inContext.Response.ContentLength64 = inBody.Length;
			inContext.Response.OutputStream.Write(inBody, 0, inBody.Length);
			inContext.Response.Close();
		}

		/// <summary>
		/// Reads the envelope (gunzipped when it comes gzipped), runs the call named by the body's
		/// wrapper element and answers with its response envelope, or a SOAP fault; a method marked
		/// with CompressExtension(true) gets its whole reply gzipped.
		/// </summary>
		private void ServeSoap(HttpListenerContext inContext)
		{
			MemoryStream lBody = new MemoryStream();
			inContext.Request.InputStream.CopyTo(lBody);
			byte[] lBytes = lBody.ToArray();
			if (lBytes.Length > 1 && lBytes[0] == 0x1f && lBytes[1] == 0x8b)
				lBytes = Gzip(lBytes, CompressionMode.Decompress);

			WebMethod lMethod = null;
			byte[] lReply;
			int lStatus = 200;
			try
			{
				UserLoginInfoHeader lHeader = null;
				XmlReader lReader = XmlReader.Create(new MemoryStream(lBytes), new XmlReaderSettings { IgnoreWhitespace = true });
				lReader.MoveToContent();
				lReader.ReadStartElement("Envelope", kSoapNs);
				lReader.MoveToContent();
				if (lReader.IsStartElement("Header", kSoapNs))
				{
					if (lReader.IsEmptyElement)
						lReader.Skip();
					else
					{
						lReader.ReadStartElement();
						while (lReader.MoveToContent() == XmlNodeType.Element)
						{
							if (lReader.LocalName == "UserLoginInfoHeader" && lReader.NamespaceURI == kNs)
								lHeader = (UserLoginInfoHeader)sLoginHeader.Deserialize(lReader);
							else
								lReader.Skip();
						}
						lReader.ReadEndElement();
					}
					lReader.MoveToContent();
				}
				lReader.ReadStartElement("Body", kSoapNs);
				lReader.MoveToContent();
				if (lReader.NamespaceURI != kNs || !sMethods.TryGetValue(lReader.LocalName, out lMethod))
					throw new InvalidOperationException("Unknown web method " + lReader.LocalName);
				object[] lArgs = (object[])lMethod.Request.Deserialize(lReader);

				AuthInfoHeader lAuth;
				object[] lResults = Call(lMethod, lHeader, lArgs, out lAuth);
				lReply = WriteEnvelope(lMethod.HasHeaders ? delegate(XmlWriter inWriter) { sAuthHeader.Serialize(inWriter, lAuth); } : (Action<XmlWriter>)null, delegate(XmlWriter inWriter) { lMethod.Response.Serialize(inWriter, lResults); });
			}
			catch (Exception lEx)
			{
				Exception lInner = lEx is TargetInvocationException && lEx.InnerException != null ? lEx.InnerException : lEx;
				Console.Error.WriteLine(lInner);
				lStatus = 500;
				lReply = WriteEnvelope(null, delegate(XmlWriter inWriter)
				{
					inWriter.WriteStartElement("soap", "Fault", kSoapNs);
					inWriter.WriteElementString("faultcode", "soap:Server");
					inWriter.WriteElementString("faultstring", lInner.Message);
					inWriter.WriteEndElement();
				});
			}
			if (lMethod != null && lMethod.Compress)
				lReply = Gzip(lReply, CompressionMode.Compress);
			Reply(inContext, lStatus, "text/xml; charset=utf-8", lReply);
		}

		/// <summary>
		/// Runs the call on a WSClientsServer for this request; returns the response members (the
		/// result, then the ref and out parameters in their order).
		/// </summary>
		private object[] Call(WebMethod inMethod, UserLoginInfoHeader inHeader, object[] inArgs, out AuthInfoHeader outAuth)
		{
			ParameterInfo[] lParams = inMethod.Proxy.GetParameters();
			object[] lCallArgs = new object[lParams.Length];
			for (int i = 0, k = 0; i < lParams.Length; i++)
			{
				if (!lParams[i].IsOut)
					lCallArgs[i] = inArgs[k++];
				Type lType = lParams[i].ParameterType.IsByRef ? lParams[i].ParameterType.GetElementType() : lParams[i].ParameterType;
				if (lCallArgs[i] == null && lType.IsValueType && Nullable.GetUnderlyingType(lType) == null)
					lCallArgs[i] = Activator.CreateInstance(lType);
			}

			WSClientsServer lServer = new WSClientsServer(mStore, inHeader);
			object lResult = null;
			MethodInfo lImpl = typeof(WSClientsServer).GetMethod(inMethod.Proxy.Name);
			lock (mStore)
			{
				bool lAuthorized = !inMethod.HasHeaders || lServer.Authenticate();
				if (lImpl != null && (lAuthorized || Array.IndexOf(WSClientsServer.kOpenMethods, inMethod.Proxy.Name) >= 0))
					lResult = lImpl.Invoke(lServer, lCallArgs);
			}
			outAuth = lServer.Auth;

			List<object> lResults = new List<object>();
			if (inMethod.Proxy.ReturnType != typeof(void))
				lResults.Add(lResult ?? (inMethod.Proxy.ReturnType.IsValueType ? Activator.CreateInstance(inMethod.Proxy.ReturnType) : null));
			for (int i = 0; i < lParams.Length; i++)
				if (lParams[i].ParameterType.IsByRef)
					lResults.Add(lCallArgs[i]);
			return lResults.ToArray();
		}

		private static byte[] WriteEnvelope(Action<XmlWriter> inHeader, Action<XmlWriter> inBody)
		{
			MemoryStream lOut = new MemoryStream();
			using (XmlWriter lWriter = XmlWriter.Create(lOut, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
			{
				lWriter.WriteStartDocument();
				lWriter.WriteStartElement("soap", "Envelope", kSoapNs);
				lWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
				lWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
				if (inHeader != null)
				{
					lWriter.WriteStartElement("soap", "Header", kSoapNs);
					inHeader(lWriter);
					lWriter.WriteEndElement();
				}
				lWriter.WriteStartElement("soap", "Body", kSoapNs);
				inBody(lWriter);
				lWriter.WriteEndElement();
				lWriter.WriteEndElement();
				lWriter.WriteEndDocument();
			}
			return lOut.ToArray();
		}

		private static byte[] Gzip(byte[] inData, CompressionMode inMode)
		{
			MemoryStream lOut = new MemoryStream();
			if (inMode == CompressionMode.Compress)
				using (GZipStream lZip = new GZipStream(lOut, inMode, true))
					lZip.Write(inData, 0, inData.Length);
			else
				using (GZipStream lZip = new GZipStream(new MemoryStream(inData), inMode))
					lZip.CopyTo(lOut);
			return lOut.ToArray();
		}
		#endregion
	}
}
