using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.WebServices
{
	/// <summary>
	/// Where the web service lives and how to reach it: the base URL, proxy, credentials and
	/// timeouts that Clients and SettingsHelper apply to every client and request.
	/// </summary>
	public interface IWSSettings
	{
		/// <summary>
		/// Base address ending in "/"; Clients.UpdateUrl appends "WSClients.asmx".
		/// </summary>
		string URLBase { get; }
		/// <summary>
		/// Explicit proxy address, used when UseIE is off and the value is not empty.
		/// </summary>
		string Proxy { get; }
		bool UseIE { get; }
		bool UseUserDefinedCredentials { get; }
		bool UseUserDefinedProxyCredentials { get; }
		string CredUser { get; }
		string CredPassword { get; }
		string CredDomain { get; }
		string ProxyCredUser { get; }
		string ProxyCredPassword { get; }
		string ProxyCredDomain { get; }
		bool UseDefaultTimeouts { get; }
		/// <summary>
		/// Timeout in seconds, used when UseDefaultTimeouts is off.
		/// </summary>
		int Timeout { get; }
	}

	/// <summary>
	/// Keeps the service wrapper and the user info that Clients hands out.
	/// </summary>
	public interface IWSKeeper
	{
		ServiceWrapper Service { get; set; }
		object UserInfo { get; set; }
		/// <summary>
		/// True when Clients.Init should replace the wrapper and the user header.
		/// </summary>
		bool ShouldInit();
	}

	/// <summary>
	/// The authentication state the server returned in the AuthInfoHeader of the last call.
	/// </summary>
	public interface IAuthInfoHeader
	{
		eLoginError LoginError { get; }
		bool HasPendingMessages { get; }
		string ErrorMessage { get; }
		bool DeletedSurvey { get; }
		bool ShowErrorMessage { get; }
		/// <summary>
		/// True when inValue is not the wire header this object reads.
		/// </summary>
		bool IsDifferent(AuthInfoHeader inValue);
	}
}
