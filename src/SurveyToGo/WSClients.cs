/*
 * Holds the process-wide client configuration for the surveyor web service in static state and
 * builds SOAP clients from it. BaseInit must run first. It stores the keeper that owns the
 * ServiceWrapper and user info, and the settings that UpdateUrl and the proxy helpers read. Init
 * then installs a service wrapper, points its SOAP client at the settings' base URL, applies proxy
 * defaults, and fills the login header with client, app and OS details. CreateService returns
 * either a plain client or one wrapped in AutoRetryProxy, which retries a failed call once through
 * the fallback proxy set by SetFallbackProxy.
 */
using System;
using SurveyToGo.WebServices;
using System.Net;
using System.IO.Compression;
using System.Web;
using System.Threading;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo
{
	namespace WebServices
	{
		/// <summary>
		/// The Client class encapsulates functionality specific to the surveyor client.
		/// It provides settings like location of the webservice, client authentication
		/// credentials and such.
		/// </summary>
		/// 
		public class Clients
		{
			protected static string sOrgID = new Guid().ToString();
			protected static string sUserID = String.Empty;
			/// <summary>
			/// Keeper and settings stay null until BaseInit runs; UserInfo, Service, AuthInfoHeader
			/// and Init all dereference them, so calling those earlier throws
			/// NullReferenceException.
			/// </summary>
			private static IWSKeeper sKeeper = null;
			private static IWSSettings sSettings = null;
			/// <summary>
			/// When this is null or empty, CreateService returns an unwrapped client; only
			/// SetFallbackProxy changes it.
			/// </summary>
			private static string sFallbackProxy = null;

			#region Statics
			public static string OrgID
			{
				set
				{
					sOrgID = value;
				}
				get
				{
					return sOrgID;
				}
			}
			#endregion

			#region Properties
			public static string UserID
			{
				set
				{
					sUserID = value;
				}
				get
				{
					return sUserID;
				}
			}
			public static IWSSettings Settings
			{
				get
				{
					return sSettings;
				}
			}
			public static IAuthInfoHeader AuthInfoHeader
			{
				get
				{
					return Service.AuthInfoHeaderValue;
				}
			}
			/// <summary>
			/// Lazily stores an empty UserInfo in the keeper when none is there, so the result is
			/// never null, then casts the keeper's object-typed value back; a keeper holding any
			/// other type makes the cast throw InvalidCastException.
			/// </summary>
			public static UserInfo UserInfo
			{
				get
				{
					if(sKeeper.UserInfo == null)
					{
						sKeeper.UserInfo = new UserInfo();
					}
					return (UserInfo)sKeeper.UserInfo;
				}
			}
			public static ServiceWrapper Service
			{
				get
				{
					return sKeeper.Service;
				}
			}
			#endregion

			/// <summary>
			/// Must be called before any other member; the keeper and settings are kept by
			/// reference and shared by every later call.
			/// </summary>
			public static void BaseInit(IWSKeeper inKeeper, IWSSettings inSettings)
			{
				sKeeper = inKeeper;
				sSettings = inSettings;
			}

			/// <summary>
			/// Passes along the settings stored by BaseInit.
			/// </summary>
			public static void Init(UserInfo inUserInfo, eAuthClientType inType, string inUnique, string inAppName, ServiceWrapper inServiceWrapper, string inClientVersion, string inHardwareID)
			{
				Init(inUserInfo, inType, inUnique, inAppName, sSettings, inServiceWrapper, inClientVersion, inHardwareID);
			}

			public static void Init(UserInfo inUserInfo, eAuthClientType inType, string inUnique, string inAppName, IWSSettings inSettings, ServiceWrapper inServiceWrapper, string inClientVersion, string inHardwareID)
			{
				// The keeper decides whether the wrapper is replaced; STDLocalWSKeeper always
				// answers true. UpdateUrl and SetProxyDefaults run right after the swap, so the
				// new SOAP client gets its URL and proxy from the stored settings before any call
				// is made.
				if (sKeeper.ShouldInit())
				{
					sKeeper.Service = inServiceWrapper;
					UpdateUrl();
					SetProxyDefaults(sKeeper.Service.Service);
				}

				// Reading UserInfo here may first create an empty one in the keeper. The
				// comparison is by reference, so a distinct object with equal values still
				// replaces the stored info and resets the service's login header to that object's
				// header.
				if (sKeeper.ShouldInit() || UserInfo != inUserInfo)
				{
					sKeeper.UserInfo = inUserInfo;
					sKeeper.Service.UserLoginInfoHeaderValue = UserInfo.UserInfoHeader;
				}

				// These fields are written on every call, even when neither block above ran, so
				// they overwrite values on whatever header the service currently holds.
				sKeeper.Service.UserLoginInfoHeaderValue.Key = inUnique;
				sKeeper.Service.UserLoginInfoHeaderValue.ClientType = inType;
				sKeeper.Service.UserLoginInfoHeaderValue.AppName = inAppName;
				sKeeper.Service.UserLoginInfoHeaderValue.ClientVersion = inClientVersion;
				sKeeper.Service.UserLoginInfoHeaderValue.HardwareID = inHardwareID;

				// GetOSInfo swallows its failures, so when WMI cannot be queried the OS name and
				// version stay empty strings.
				string oName = string.Empty;
				string oVersion = string.Empty;
				SettingsHelper.GetOSInfo(ref oName, ref oVersion);
				sKeeper.Service.UserLoginInfoHeaderValue.OSVersion = oVersion;
				sKeeper.Service.UserLoginInfoHeaderValue.OSName = oName;

			}

			public static void SetProxyDefaults(System.Web.Services.Protocols.SoapHttpClientProtocol ioService)
			{
				SettingsHelper.SetProxyDefaults(sSettings, ioService);
			}

			public static void SetWebRequestDefaults(HttpWebRequest ioRequest)
			{
				SettingsHelper.SetWebRequestDefaults(sSettings, ioRequest);
			}

			public static void UpdateUrl()
			{
				if (sKeeper.Service != null)
				{
					UpdateUrl(sKeeper.Service.Service);
				}
			}

			public static void UpdateUrl(System.Web.Services.Protocols.SoapHttpClientProtocol ioService)
			{
				UpdateUrl(ioService, sSettings.URLBase);
			}

			/// <summary>
			/// Appends the endpoint name directly, so the base must end with a slash: a base of X/
			/// gives X/WSClients.asmx, while X gives XWSClients.asmx. A null service is ignored.
			/// </summary>
			public static void UpdateUrl(System.Web.Services.Protocols.SoapHttpClientProtocol ioService, string inBaseURL)
			{
				if (ioService != null)
				{
					ioService.Url = inBaseURL + "WSClients.asmx";
				}
			}


			#region MagicProxy

			/// <summary>
			/// Auto retry the web service call using a proxy URL
			/// If we had derived a class from HttpWebClientProtocol then we can do the stuff in GetWebRequest below
			/// as the GetWebRequest in the HttpWebClientProtocol is a virtual function and so can be over-ridden.
			/// Since our web service, i.e. SurveyToGo.WebServices.Services.Clients.WSClients, derives from SoapHttpClientProtocol
			/// we need to have this little bit of code to get things sorted out. Otherwise we need to regenerate 
			/// our wsdl file and change in the web service c# file.
			/// </summary>
			/// 
			public class AutoRetryProxy<T> : System.Runtime.Remoting.Proxies.RealProxy
				where T : System.Web.Services.Protocols.SoapHttpClientProtocol
			{
				/// <summary>
				/// The real SOAP client that every call is executed on; the retry changes its Proxy
				/// in place.
				/// </summary>
				private T mTarget;
				/// <summary>
				/// Set on the first retry and never cleared, so the fallback proxy is applied, and
				/// a call retried, at most once for the lifetime of this proxy; later WebExceptions
				/// are returned as they are.
				/// </summary>
				private bool mProxySet;
				private string mFallbackProxy;

				/// <summary>
				/// Create the proxy object which derives from SoapHttpClientProtocol
				/// </summary>
				/// <param name="targetObj">the target web service object</param>
				/// <param name="inProxy">proxy url to be used</param>
				public AutoRetryProxy(T targetObj, string inProxy)
					: base(targetObj.GetType())
				{
					mTarget = targetObj;
					//we need to retain this value for web exceptions
					mFallbackProxy = inProxy;
				}

				/// <summary>
				/// Our invoke method which is called each time we issue a web service call
				/// </summary>
				/// <param name="message">the method information container</param>
				/// <returns>the return message from the invoked method</returns>
				public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
				{
					System.Runtime.Remoting.Messaging.IMethodReturnMessage result;
					// Runs the call on the real client; a failure comes back inside the return
					// message instead of being thrown here.
					result = System.Runtime.Remoting.RemotingServices.ExecuteMessage(mTarget, (System.Runtime.Remoting.Messaging.IMethodCallMessage)message);

					//if we have a web exception
					if (result.Exception != null)
					{
						// Only WebExceptions trigger the retry; SOAP faults and other exceptions
						// are returned unchanged. For example, when the first call fails with a
						// WebException, the proxy is switched and the same message is re-executed,
						// and the caller sees that second result, whether it succeeds or fails.
						if (result.Exception is WebException)
						{
							if (!mProxySet)
							{
								//set the proxy params
								mTarget.Proxy = new WebProxy(mFallbackProxy);
								mProxySet = true;
								result = System.Runtime.Remoting.RemotingServices.ExecuteMessage(mTarget, (System.Runtime.Remoting.Messaging.IMethodCallMessage)message);
							}
						}
					}
					return result;
				}

				/// <summary>
				/// The exposed static method that wraps all the proxy setup into the target object.
				/// Returns the proxied transparent object
				/// </summary>
				/// <param name="inProxy">the proxy to be used for retries</param>
				/// <returns>the target proxy object</returns>
				public static T CreateProxy(string inProxy)
				{
					// Creates T through its parameterless constructor and returns the transparent
					// proxy cast to T, so callers use it like a normal client while every call is
					// routed through Invoke.
					return new AutoRetryProxy<T>((T)System.Activator.CreateInstance(typeof(T)), inProxy).GetTransparentProxy() as T;
				}
			};
			#endregion

			public static WSClients CreateService()
			{
				WSClients result = null;
				// The fallback proxy is read at creation time, so clients created before
				// SetFallbackProxy have no retry.
				if (string.IsNullOrEmpty(sFallbackProxy)) 
				{ 
					result = new WSClients(); 
				}
				else
				{
					result = AutoRetryProxy<WSClients>.CreateProxy(sFallbackProxy);
				}
				return result;
			}

			public static void SetFallbackProxy(string inProxy)
			{
				sFallbackProxy = inProxy;
			}
		}

		public class STDLocalWSKeeper : IWSKeeper
		{
			object mUserInfo = null;
			ServiceWrapper mService = null;

			#region Publics

			public ServiceWrapper Service
			{
				get
				{
					return mService;
				}
				set
				{
					mService = value;
				}
			}

			public object UserInfo
			{
				get
				{
					return mUserInfo;
				}
				set
				{
					mUserInfo = value;
				}
			}

			#endregion

			#region IWSKeeper Members


			/// <summary>
			/// Always true, so with this keeper Clients.Init replaces the service and the user info
			/// on every call.
			/// </summary>
			public bool ShouldInit()
			{
				return true;
			}

			#endregion
		}

		/// <summary>
		/// Settings snapshot whose values are fixed at construction; it has no setters.
		/// </summary>
		public class STDLocalSettings : IWSSettings
		{
			#region Privates
			private string mURL;
			private string mProxy;
			private string mProxyUser;
			private string mProxyPassword;
			private string mProxyDomain;
			private string mCredUser;
			private string mCredPassword;
			private string mCredDomain;
			private bool mUseIE = false;
			private bool mUseUserDefinedCredentials = false;
			private bool mUseUserDefinedProxyCredentials = false;
			#endregion

			#region Constructor
			/// <summary>
			/// Copies every value from another settings object at construction time, so later
			/// changes to the source are not seen.
			/// </summary>
			public STDLocalSettings(IWSSettings inSettings)
				: this(inSettings.UseIE, inSettings.UseUserDefinedCredentials, inSettings.URLBase, inSettings.Proxy, inSettings.ProxyCredUser, inSettings.ProxyCredPassword, inSettings.ProxyCredDomain, inSettings.UseDefaultTimeouts, inSettings.Timeout, inSettings.UseUserDefinedProxyCredentials, inSettings.CredUser, inSettings.CredPassword, inSettings.CredDomain)
			{
			}
			public STDLocalSettings(bool inUseIE, bool inUseUserDefinedCredentials, string inURL, string inProxy, string inProxyUser, string inProxyPassword, string inProxyDomain, bool inUseDefaultTimeouts, int inTimeout, bool inUseUserDefinedProxyCredentials, string inCredUser, string inCredPass, string inCredDomain)
			{
				mProxy = inProxy;
				mURL = inURL;
				mProxyUser = inProxyUser;
				mProxyPassword = inProxyPassword;
				mProxyDomain = inProxyDomain;
				mUseIE = inUseIE;
				mUseUserDefinedCredentials = inUseUserDefinedCredentials;
				mUseUserDefinedProxyCredentials = inUseUserDefinedProxyCredentials;
				mCredUser = inCredUser;
				mCredPassword = inCredPass;
				mCredDomain = inCredDomain;
				mUseDefaultTimeouts = inUseDefaultTimeouts;
				mTimeout = inTimeout;
			}
			#endregion

			#region IWSSettings Members
			/// <summary>
			/// Explicit implementation: Proxy can only be read through an IWSSettings reference,
			/// not through a STDLocalSettings variable.
			/// </summary>
			string IWSSettings.Proxy
			{
				get { return mProxy; }
			}
			public string URLBase { get { return mURL; } }
			public bool UseIE { get { return mUseIE; } }
			public bool UseUserDefinedCredentials { get { return mUseUserDefinedCredentials; } }
			/// <summary>
			/// These initializers run before either constructor body, so the constructor arguments
			/// always replace them. Timeout is in seconds; SettingsHelper multiplies it by 1000.
			/// </summary>
			private bool mUseDefaultTimeouts = true;
			private int mTimeout = 100;
			public bool UseDefaultTimeouts { get { return mUseDefaultTimeouts; } }
			public int Timeout { get { return mTimeout; } }
			public string ProxyCredUser { get { return mProxyUser; } }
			public string ProxyCredPassword { get { return mProxyPassword; } }
			public string ProxyCredDomain { get { return mProxyDomain; } }
			public bool UseUserDefinedProxyCredentials { get { return mUseUserDefinedProxyCredentials; } }
			public string CredUser { get { return mCredUser; } }
			public string CredPassword { get { return mCredPassword; } }
			public string CredDomain { get { return mCredDomain; } }

			#endregion
		}


		namespace Services
		{

			namespace Clients
			{
				/// <summary>
				/// Facade over one UserLoginInfoHeader. Every property reads and writes a field of
				/// that header, so setting UserInfoHeader swaps the object that all of them use.
				/// </summary>
				public class UserInfo
				{
					protected UserLoginInfoHeader mUserInfo = new UserLoginInfoHeader();

					public UserLoginInfoHeader UserInfoHeader
					{
						get { return mUserInfo; }
						set { mUserInfo = value; }
					}

					public string Organization
					{
						get { return mUserInfo.Organization; }
						set { mUserInfo.Organization = value; }
					}

					public string UserName
					{
						get { return mUserInfo.UserName; }
						set { mUserInfo.UserName = value; }
					}

					public string Password
					{
						get { return mUserInfo.Password; }
						set { mUserInfo.Password = value; }
					}

					public string ExtRefNum
					{
						get { return mUserInfo.ExtRefNum; }
						set { mUserInfo.ExtRefNum = value; }
					}

					public int DeviceID
					{
						get { return mUserInfo.DeviceID; }
						set { mUserInfo.DeviceID = value; }
					}

					public string ClientVersion
					{
						get { return mUserInfo.ClientVersion; }
						set { mUserInfo.ClientVersion = value; }
					}

					public int SID
					{
						get { return mUserInfo.SID; }
						set { mUserInfo.SID = value; }
					}

					/// <summary>
					/// Each argument is written straight into the header through the properties.
					/// </summary>
					public UserInfo(string inOrganization, string inUserName, string inPassword, string inExtRefNum, int inDeviceID, string inClientVersion, int inSID)
					{
						Organization = inOrganization;
						UserName = inUserName;
						Password = inPassword;
						ExtRefNum = inExtRefNum;
						DeviceID = inDeviceID;
						ClientVersion = inClientVersion;
						SID = inSID;
					}

					public UserInfo()
					{
					}
				}
			}
		}
	}
}
