/*
 * Applies the proxy, credential and timeout choices from an IWSSettings object to SOAP clients,
 * HttpWebRequest objects and the timeout-aware VALLEVEXWebClient. Each applier follows the same
 * steps: pick a proxy, attach proxy credentials if a proxy is in place, attach server credentials,
 * then convert the timeout. GetCreds is the shared rule that turns a flag and a user name into
 * credentials. The remaining helpers change process-wide networking switches and read the OS name
 * and version through WMI.
 */
using System;
using System.Net;
using System.Net.Configuration;
using System.Reflection;
using System.Web.Services.Protocols;

namespace SurveyToGo.WebServices
{
	/// <summary>
	/// Static helpers that apply proxy, credential and timeout settings
	/// to web service clients and web requests.
	/// </summary>
	public class SettingsHelper
	{
		/// <summary>
		/// Uses reflection to set a private header-parsing flag on the framework's internal
		/// settings singleton, which changes it for the whole process. Returns false as soon as the
		/// assembly, internal type, static Section instance or field cannot be found, and true only
		/// after the value is written.
		/// </summary>
		public static bool SetAllowUnsafeHeaderParsing20(bool inValue)
		{
			Assembly oAssembly = Assembly.GetAssembly(
				typeof(SettingsSection));
			if (oAssembly == null)
			{
				return false;
			}

			Type oType = oAssembly.GetType(
				"System.Net.Configuration.SettingsSectionInternal");
			if (oType == null)
			{
				return false;
			}

			object oSection = oType.InvokeMember("Section",
				 BindingFlags.Static | BindingFlags.NonPublic |
				  BindingFlags.GetProperty, null, null, new object[] { });
			if (oSection == null)
			{
				return false;
			}

			FieldInfo oFieldInfo = oType.GetField("useUnsafeHeaderParsing",
									BindingFlags.NonPublic | BindingFlags.Instance);
			if (oFieldInfo == null)
			{
				return false;
			}

			oFieldInfo.SetValue(oSection, inValue);

			return true;
		}

		/// <summary>
		/// Turns off the Expect: 100-continue handshake for all later requests in the process; any
		/// exception is ignored, and the debugger does not step into this method.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public static void KillExpect100()
		{
			try
			{
				ServicePointManager.Expect100Continue = false;
			}
			catch
			{
			}
		}

		public static void SetProxyDefaults(IWSSettings inSettings, SoapHttpClientProtocol ioService)
		{

			string proxy = inSettings.Proxy;
			bool useIE = inSettings.UseIE;
			ICredentials oCreds;

			// UseIE takes precedence over an explicit proxy string; with neither, the client's
			// existing Proxy is left as it is.
			if (useIE)
			{
				ioService.Proxy = WebRequest.DefaultWebProxy;
			}
			else if (proxy != String.Empty)
			{
				ioService.Proxy = new WebProxy(proxy);
			}

			if (!inSettings.UseDefaultTimeouts)
			{
				// Timeout is in seconds, with a floor of 30 seconds: 10 gives 30000 ms, and 120
				// gives 120000 ms.
				ioService.Timeout = Math.Max(inSettings.Timeout * 1000, 30000);
			}

			// Proxy credentials are attached only when some proxy is in place, including one set
			// before this call.
			if (ioService.Proxy != null)
			{
				ICredentials oProxyCreds = GetCreds(inSettings.UseUserDefinedProxyCredentials, inSettings.ProxyCredUser, inSettings.ProxyCredPassword, inSettings.ProxyCredDomain);
				if (oProxyCreds != null)
				{
					ioService.Proxy.Credentials = oProxyCreds;
				}
			}

			oCreds = GetCreds(inSettings.UseUserDefinedCredentials, inSettings.CredUser, inSettings.CredPassword, inSettings.CredDomain);
			if (oCreds != null)
			{
				ioService.Credentials = oCreds;
			}


			// Connection sharing is switched on only when user-defined credentials are off;
			// nothing here ever switches it off.
			if (!inSettings.UseUserDefinedCredentials)
			{
				ioService.UnsafeAuthenticatedConnectionSharing = true;
			}
		}

		/// <summary>
		/// Applies the same rules as SetProxyDefaults to a single HttpWebRequest; here the timeout
		/// step comes after the credentials, which does not change the outcome.
		/// </summary>
		public static void SetWebRequestDefaults(IWSSettings inSettings, HttpWebRequest ioRequest)
		{

			string proxy = inSettings.Proxy;
			bool useIE = inSettings.UseIE;
			ICredentials oCreds;

			if (useIE)
			{
				ioRequest.Proxy = WebRequest.DefaultWebProxy;
			}
			else if (proxy != String.Empty)
			{
				ioRequest.Proxy = new WebProxy(proxy);
			}

			if (ioRequest.Proxy != null)
			{
				ICredentials oProxyCreds = GetCreds(inSettings.UseUserDefinedProxyCredentials, inSettings.ProxyCredUser, inSettings.ProxyCredPassword, inSettings.ProxyCredDomain);
				if (oProxyCreds != null)
				{
					ioRequest.Proxy.Credentials = oProxyCreds;
				}
			}

			oCreds = GetCreds(inSettings.UseUserDefinedCredentials, inSettings.CredUser, inSettings.CredPassword, inSettings.CredDomain);
			if (oCreds != null)
			{
				ioRequest.Credentials = oCreds;
			}

			if (!inSettings.UseDefaultTimeouts)
			{
				ioRequest.Timeout = Math.Max(inSettings.Timeout * 1000, 30000);
			}

			if (!inSettings.UseUserDefinedCredentials)
			{
				ioRequest.UnsafeAuthenticatedConnectionSharing = true;
			}
		}

		/// <summary>
		/// Applies the same proxy, credential and timeout rules to VALLEVEXWebClient, without the
		/// connection-sharing step; the timeout goes into TimeOut, which GetWebRequest applies
		/// later.
		/// </summary>
		public static void SetWebClientDefaults(IWSSettings inSettings, VALLEVEXWebClient ioRequest)
		{

			string proxy = inSettings.Proxy;
			bool useIE = inSettings.UseIE;
			ICredentials oCreds;

			if (useIE)
			{
				ioRequest.Proxy = WebRequest.DefaultWebProxy;
			}
			else if (proxy != String.Empty)
			{
				ioRequest.Proxy = new WebProxy(proxy);
			}

			if (ioRequest.Proxy != null)
			{
				ICredentials oProxyCreds = GetCreds(inSettings.UseUserDefinedProxyCredentials, inSettings.ProxyCredUser, inSettings.ProxyCredPassword, inSettings.ProxyCredDomain);
				if (oProxyCreds != null)
				{
					ioRequest.Proxy.Credentials = oProxyCreds;
				}
			}

			oCreds = GetCreds(inSettings.UseUserDefinedCredentials, inSettings.CredUser, inSettings.CredPassword, inSettings.CredDomain);
			if (oCreds != null)
			{
				ioRequest.Credentials = oCreds;
			}

			if (!inSettings.UseDefaultTimeouts)
			{
				ioRequest.TimeOut = Math.Max(inSettings.Timeout * 1000, 30000);
			}

		}

		/// <summary>
		/// With user settings off, returns the default network credentials. With them on, returns
		/// null for an empty user name, so callers keep whatever credentials were already set. A
		/// null, empty or whitespace-only domain gives a user-and-password credential.
		/// </summary>
		private static ICredentials GetCreds(bool inUseUserSettings, string inUser, string inPass, string inDomain)
		{
			ICredentials oCreds = null;

			if (!inUseUserSettings)
			{
				oCreds = CredentialCache.DefaultNetworkCredentials;
			}
			else if (!String.IsNullOrEmpty(inUser))
			{
				if (String.IsNullOrEmpty(inDomain) || inDomain.Trim() == String.Empty)
				{
					oCreds = new NetworkCredential(inUser, inPass);
				}
				else
				{
					oCreds = new NetworkCredential(inUser, inPass, inDomain);
				}
			}

			return oCreds;
		}

		/// <summary>
		/// Reads the first Win32_OperatingSystem instance through WMI, asking for the US English
		/// locale.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public static void GetOSInfo(ref string oName, ref string oVersion)
		{

			try
			{

				System.Management.ConnectionOptions zConnOpts = new System.Management.ConnectionOptions();
				zConnOpts.Locale = "MS_409";

				System.Management.ManagementScope zScope = new System.Management.ManagementScope(@"root\cimv2",
					zConnOpts);
				zScope.Connect();
				System.Management.ObjectQuery oQuery = new System.Management.ObjectQuery("SELECT * FROM Win32_OperatingSystem");
				using (System.Management.ManagementObjectSearcher zObjSearch = new System.Management.ManagementObjectSearcher(zScope, oQuery))
				{
					System.Management.ManagementObjectCollection zCollection;
					System.Management.ManagementObject zMgtObj;

					zCollection = zObjSearch.Get();
					using (zCollection)
					if (zCollection != null && zCollection.Count > 0)
					{
						using (System.Management.ManagementObjectCollection.ManagementObjectEnumerator enumerator = zCollection.GetEnumerator())
						{
						enumerator.MoveNext();
						zMgtObj = enumerator.Current as System.Management.ManagementObject;

						string zArch = null;
						// If reading OSArchitecture raises ManagementException, the name is the
						// caption alone; otherwise the architecture is appended after " - ".
						try { zArch = Convert.ToString(zMgtObj["OSArchitecture"]); } catch (System.Management.ManagementException) { }
						oName = zMgtObj["Caption"].ToString() + (String.IsNullOrEmpty(zArch) ? String.Empty : " - " + zArch);
						oVersion = zMgtObj["Version"].ToString();
						}
					}

					// Runs even when no instance was found, so the caller's incoming name is
					// rewritten too. Any failure, including a null name, lands in the outer catch
					// and leaves the values as far as they got.
					oName = oName.Replace("NT 5.1.2600", "XP");
					oName = oName.Replace("NT 5.2.3790", "Server 2003");
				}


			}
			catch
			{
			}
		}
		public static void SetFallbackProxy()
		{
		}

		/// <summary>
		/// Extended web client class which exposes timeout properties
		/// </summary>
		public class VALLEVEXWebClient : WebClient
		{
			/// <summary>
			/// In milliseconds. It is 100000 unless set, and when SetWebClientDefaults sets it, the
			/// value is at least 30000.
			/// </summary>
			private int mTimeOut = 100000;

			#region Publics
			public int TimeOut
			{
				get { return mTimeOut; }
				set { mTimeOut = value; }
			}

			/// <summary>
			/// Applies TimeOut to both the timeout and the read/write timeout of each request. The
			/// cast expects an HTTP or HTTPS address; other schemes make it throw
			/// InvalidCastException.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest result = base.GetWebRequest(uri);
				result.Timeout = TimeOut;
				((HttpWebRequest)result).ReadWriteTimeout = TimeOut;
				return result;
			}
			#endregion
		}
	}
}
