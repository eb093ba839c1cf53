/*
 * Adapts a web-service auth header to IAuthInfoHeader, passing most fields straight through and
 * folding several boolean flags into one login error.
 */
using Lorbenix.GenericLib;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Pocket
{
    public class AuthInfoHeaderImpl : IAuthInfoHeader
    {
        private AuthInfoHeader mWire;

        public AuthInfoHeaderImpl(AuthInfoHeader authInfoHeaderValue)
        {
            mWire = authInfoHeaderValue;
        }

        public bool HasPendingMessages
        {
            get { return mWire.HasPendingMessages; }
        }

        public string ErrorMessage
        {
            get { return mWire.ErrorMessage; }
        }

        public bool DeletedSurvey
        {
            get { return mWire.DeletedSurvey; }
        }

        public bool ShowErrorMessage
        {
            get { return mWire.ShowErrorMessage; }
        }

        public eLoginError LoginError
        {
            get
            {
                // An explicit LoginError wins; otherwise the flags are checked in order. For
                // example, LoginError None with both NoCredits and AccountLocked set gives
                // NoCredits.
                if (mWire.LoginError != eLoginError.None)
                    return mWire.LoginError;
                if (mWire.NoCredits)
                    return eLoginError.NoCredits;
                if (mWire.NotAuthorized)
                    return eLoginError.NotAuthorized;
                if (mWire.NotLoggedin)
                    return eLoginError.NotLoggedin;
                if (mWire.AccountLocked)
                    return eLoginError.AccountLocked;
                return eLoginError.None;
            }
        }

        /// <summary>
        /// True when inValue differs from the wrapped header as judged by the != operator on
        /// AuthInfoHeader.
        /// </summary>
        public bool IsDifferent(AuthInfoHeader inValue)
        {
            return (mWire != inValue);
        }
    }
}
