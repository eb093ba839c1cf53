namespace SurveyToGo
{
	namespace WebServices
	{
		/// <summary>
		/// AuthFailedException encapsulates the login failure exception.  
		/// </summary>
		public class AuthFailedException : System.Exception
		{
			/// <summary>
			/// The message text is given by the caller.
			/// </summary>
			public AuthFailedException(string inMsg)
				: base(inMsg)
			{
			}

			/// <summary>
			/// Used when no specific reason is given.
			/// </summary>
			public AuthFailedException()
				: base("Un-Authorized operation")
			{
			}
		}
		/// <summary>
		/// NotLoggedinException provides a way for the caller to make sure
		/// he is logged into the WebService before accessing certain parameters.
		/// </summary>
		public class NotLoggedinException : System.Exception
		{
			public NotLoggedinException(string inMsg)
				: base(inMsg)
			{
			}

			/// <summary>
			/// Default message for calls made before login.
			/// </summary>
			public NotLoggedinException()
				: base("Not logged in")
			{
			}
		}
		public class LoginFailedException : System.Exception
		{
			private Services.Clients.eLoginError mError;
			public Services.Clients.eLoginError LoginError
			{
				get
				{
					return mError;
				}
			}

			/// <summary>
			/// Carries the server's login error code so callers can branch on the cause rather than
			/// on the message.
			/// </summary>
			public LoginFailedException(string inMsg, Services.Clients.eLoginError inError)
				: base(inMsg)
			{
				mError = inError;
			}
		}

	}
}
