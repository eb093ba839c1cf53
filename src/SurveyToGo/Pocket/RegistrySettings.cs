/*
 * Implements IWSSettings by reading each value from GenInfo at the moment it is requested, so
 * setting changes show up on the next read without anything being cached here. Each property maps
 * one-to-one onto a GenInfo setting, with URLBase combining three of them.
 */
using SurveyToGo.WebServices;

namespace SurveyToGo.Pocket
{
    public class RegistrySettings : IWSSettings
    {
        public string Proxy
        {
            get
            {
                return GenInfo.Proxy;
            }
        }
        /// <summary>
        /// Joins the prefix, the server address, "/" and the URL. For example, server "srv" and URL
        /// "stg/" give the prefix followed by "srv/stg/". No trailing slash is added here.
        /// </summary>
        public string URLBase
        {
            get
            {
                return GenInfo.GetURLPrefix() + GenInfo.ServerAddress + "/" + GenInfo.URL;
            }
        }
        /// <summary>
        /// Exposed as UseIE but taken from GenInfo.UseDefaultProxy.
        /// </summary>
        public bool UseIE
        {
            get
            {
                return GenInfo.UseDefaultProxy;
            }
        }
        public bool UseUserDefinedCredentials
        {
            get
            {
                return GenInfo.UseUserDefinedCredentials;
            }
        }
        public bool UseUserDefinedProxyCredentials
        {
            get
            {
                return GenInfo.UseUserDefinedProxyCredentials;
            }
        }
        public string CredUser
        {
            get
            {
                return GenInfo.CredentialsUser;
            }
        }
        public string CredPassword
        {
            get
            {
                return GenInfo.CredentialsPassword;
            }
        }
        public string CredDomain
        {
            get
            {
                return GenInfo.CredentialsDomain;
            }
        }
        public string ProxyCredUser
        {
            get
            {
                return GenInfo.ProxyCredentialsUser;
            }
        }
        public string ProxyCredPassword
        {
            get
            {
                return GenInfo.ProxyCredentialsPassword;
            }
        }
        public string ProxyCredDomain
        {
            get
            {
                return GenInfo.ProxyCredentialsDomain;
            }
        }
        public bool UseDefaultTimeouts
        {
            get
            {
                return GenInfo.UseDefaultTimeouts;
            }
        }
        public int Timeout
        {
            get
            {
                return GenInfo.Timeout;
            }
        }
    }
}
