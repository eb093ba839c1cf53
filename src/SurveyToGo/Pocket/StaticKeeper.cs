/*
 * Implements IWSKeeper by holding a service wrapper and an opaque user-info object in plain
 * instance fields, with no validation.
 */
using System.Windows.Forms;

using SurveyToGo.WebServices;

namespace SurveyToGo.Pocket
{
    public class StaticKeeper : IWSKeeper
    {
        object mUserInfo;
        public StaticKeeper()
        {
        }

        private ServiceWrapper mService = null;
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
        /// <summary>
        /// Always returns true, whatever the current state of Service or UserInfo.
        /// </summary>
        public bool ShouldInit()
        {
            return true;
        }
    }
}
