/*
 * Keeps the device's sign-in state and an offline copy of user and organization records, and
 * answers a login either against the server or against that copy. One shared instance (Manager)
 * lazily loads the Users table from an XML file in the app's files folder. Update replaces or
 * merges that table from a downloaded package and writes it back with its schema. Login first sets
 * up the shared Clients session with the typed credentials, then calls LoginToServer or
 * LoginFromCache, and finally drops the per-user values. Properties such as FirstName, OrgFlags or
 * MaxFileSize are read lazily from the current user's row, or from the first row before a login,
 * decoded once, and kept until ClearCachedUserValues resets them.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using SurveyToGo.ServerClientEnums;
using System.Security.Cryptography;
using SurveyToGo.ExecuteEngines;
using System.Globalization;
using BCrypt.Net;

namespace SurveyToGo.Pocket.ExtraTools
{
    /// <summary>
    /// A single instance is used, reached through Manager, since the constructor is private; its
    /// cached fields describe whichever user Clients currently holds.
    /// </summary>
    public class LoginMgr
    {
        /// <summary>
        /// Backing field for Manager, created on first access and then kept for the life of the
        /// process.
        /// </summary>
        private static LoginMgr sThis;

        /// <summary>
        /// File name of the offline users cache, combined with GenInfo.FilesFullPath both when
        /// loading and when saving.
        /// </summary>
        public const string kUsersCacheFileName = "Users.dat";

        /// <summary>
        /// Set by LoginToServer only when the last server login ended in LoggedIn; it lets a later
        /// call with inOnLine false skip the server. Login resets it before each attempt.
        /// </summary>
        protected bool mWasConnected = false;
        /// <summary>
        /// Null until the first read of UsersTable; LoadUsersTable always replaces it with a new
        /// DataSet.
        /// </summary>
        protected DataSet mUsersDataSet;

        /// <summary>
        /// Loads the cache file on first use. It can still return null if the file parsed but held
        /// no table named Users, since a DataSet name lookup yields null for an unknown name;
        /// LoginFromCache checks for that.
        /// </summary>
        protected DataTable UsersTable
        {
            get
            {
                if (mUsersDataSet == null)
                {
                    LoadUsersTable();
                }
                return mUsersDataSet.Tables["Users"];
            }
        }

        /// <summary>
        /// Index of the row whose user ID equals Clients.UserID, or -1 when no row matches.
        /// </summary>
        protected int UserRow
        {
            get
            {
                try
                {
                    // The cached index is reused only while that row still carries the current
                    // UserID. A new login or a replaced table forces a fresh scan, and a -1 index
                    // is rescanned on every read.
                    if (mUserRow == -1 || !string.Equals(UserID, UsersTable.Rows[mUserRow][eExtraColNames.Users_UserID.ToString()].ToString()))
                    {
                        mUserRow = -1;
                        int row = -1;
                        // Linear scan in table order; the first matching row wins. For rows with
                        // user IDs A, B and C and UserID "B", the result is 1.
                        foreach (DataRow drow in UsersTable.Rows)
                        {
                            row++;
                            if (string.Equals(UserID, drow[eExtraColNames.Users_UserID.ToString()].ToString()))
                            {
                                mUserRow = row;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure, such as a null table or a cached index past the end of a
                    // shorter table, is reported as "no row" rather than thrown.
                    mUserRow = -1;
                }
                return mUserRow;
            }
        }
        /// <summary>
        /// -1 means "not found or not yet looked up"; ClearCachedUserValues resets it to that.
        /// </summary>
        protected int mUserRow = -1;

        // Org-wide values (flags, rights, org password...) are read before a login too: the first row's serve then.
        protected int OrgRow
        {
            get { return UserRow == -1 ? 0 : UserRow; }
        }

        /// <summary>
        /// The nullable fields below mean "not read yet"; each property fills its field once and
        /// ClearCachedUserValues sets it back to null.
        /// </summary>
        protected eOrgFlags? mOrgFlags;
        protected eOrgFlags2? mOrgFlags2;
        protected eStdOrgRights? mOrgRights;
        protected int? mServerFeatureVersion;
        protected int? mMaxFileSize;
        protected int? mLoginAttemptsCount;
        protected string mExtRefID;
        protected string mFirstName;
        protected string mLastName;
        protected byte[] mOrgPassword;

        /// <summary>
        /// True only after a cache login that matched a row flagged IsPasswordSetByUser; Update
        /// clears it and LoginFromCache sets it on each successful match.
        /// </summary>
        static bool sIsLoggedInAsCachedUser = false;

        private LoginMgr()
        {
        }

        public string ExtRefID
        {
            get
            {
                // Null is the "not loaded" marker, so a missing row or column is stored as an
                // empty string. That prevents the table from being searched again on every read.
                if (mExtRefID == null)
                {
                    try
                    {
                        // Reads from the user's own row, not OrgRow, so before a login, or for an
                        // unknown user, GetString gets -1 and returns null.
                        mExtRefID = GetString(UsersTable, UserRow, eExtraColNames.Users_ExtRefID.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::ExtRefID", _e1);
                    }
                    if (mExtRefID == null)
                    {
                        mExtRefID = string.Empty;
                    }
                }
                return mExtRefID;
            }
        }


        public string FirstName
        {
            get
            {
                if (mFirstName == null)
                {
                    try
                    {
                        mFirstName = GetString(UsersTable, UserRow, eExtraColNames.Users_FirstName.ToString());

                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::FirstName", _e1);
                    }
                    if (mFirstName == null)
                    {
                        mFirstName = String.Empty;
                    }
                }
                return mFirstName;
            }
        }

        public string LastName
        {
            get
            {
                if (mLastName == null)
                {
                    try
                    {
                        mLastName = GetString(UsersTable, UserRow, eExtraColNames.Users_LastName.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::LastName", _e1);
                    }
                    if (mLastName == null)
                    {
                        mLastName = String.Empty;
                    }
                }
                return mLastName;
            }
        }

        public int MaxFileSize
        {
            get
            {
                // The value is decoded from a Base64 cell on the organization row; when it is
                // missing, empty or cannot be decoded, -1 is cached and returned.
                if (!mMaxFileSize.HasValue || !mMaxFileSize.HasValue)
                {
                    int? v = null;
                    try
                    {
                        v = GetBase64Int(UsersTable, OrgRow, eExtraColNames.Users_OrgMaxFileSize.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::OrgMaxFileSize", _e1);
                    }
                    if (v.HasValue && v.HasValue)
                    {
                        mMaxFileSize = v.Value;
                    }
                    else
                    {
                        mMaxFileSize = -1;
                    }
                }
                return mMaxFileSize.Value;
            }
        }

        public int ServerFeatureVersion
        {
            get
            {
                // Same scheme as MaxFileSize: the Base64-encoded integer from the organization
                // row, or -1 when the value is absent or unreadable.
                if (!mServerFeatureVersion.HasValue || !mServerFeatureVersion.HasValue)
                {
                    int? v = null;
                    try
                    {
                        v = GetBase64Int(UsersTable, OrgRow, eExtraColNames.Users_ServerFeatureVersion.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::ServerFeatureVersion", _e1);
                    }
                    if (v.HasValue && v.HasValue)
                    {
                        mServerFeatureVersion = v.Value;
                    }
                    else
                    {
                        mServerFeatureVersion = -1;
                    }
                }
                return mServerFeatureVersion.Value;
            }
        }


        public byte[] OrgPassword
        {
            get
            {
                // Loaded once per cache of values; the result is never null.
                if (mOrgPassword == null)
                {
                    try
                    {
                        // The cell holds a password hash, not the password itself, and the cast in
                        // GetByteArray expects the column to be typed as a byte array.
                        mOrgPassword = GetByteArray(UsersTable, OrgRow, eExtraColNames.Users_OrgPropsPassword.ToString());

                        // A stored hash that matches the empty password is normalized to an empty
                        // array, so "no organization password" always appears as length 0,
                        // whichever hashing scheme is active.
                        if (GenInfo.EffectiveUseAlternativeEncryption ? ComparePasswordsAlt("", mOrgPassword) : ComparePasswords("", mOrgPassword))
                        {
                            mOrgPassword = new byte[0];
                        }
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::OrgPassword", _e1);
                    }
                    if (mOrgPassword == null)
                    {
                        mOrgPassword = new byte[0];
                    }
                }
                return mOrgPassword;
            }
        }

        public int LoginAttemptsMaxCount
        {
            get
            {
                // Maximum number of failed cache logins for the organization; -1 when the value is
                // absent, which LoginFromCache treats as "no limit".
                if (!mLoginAttemptsCount.HasValue || !mLoginAttemptsCount.HasValue)
                {
                    int? v = null;
                    try
                    {
                        v = GetBase64Int(UsersTable, OrgRow, eExtraColNames.Users_OrgPropsLoginAttemptsCount.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::LoginAttemptsCount", _e1);
                    }
                    if (v.HasValue && v.HasValue)
                    {
                        mLoginAttemptsCount = v.Value;
                    }
                    else
                    {
                        mLoginAttemptsCount = -1;
                    }
                }
                return mLoginAttemptsCount.Value;
            }
        }

        public eStdOrgRights OrgRights
        {
            get
            {
                // Decoded as a 32-bit integer and cast to the rights enum; a missing or
                // undecodable value becomes eStdOrgRights.None.
                if (!mOrgRights.HasValue || !mOrgRights.HasValue)
                {
                    int? v = null;
                    try
                    {
                        v = GetBase64Int(UsersTable, OrgRow, eExtraColNames.Users_OrgPropsRights.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::OrgRights", _e1);
                    }
                    if (v.HasValue && v.HasValue)
                    {
                        mOrgRights = (eStdOrgRights)v.Value;
                    }
                    else
                    {
                        mOrgRights = eStdOrgRights.None;
                    }
                }
                return mOrgRights.Value;
            }
        }

        public eOrgFlags OrgFlags
        {
            get
            {
                // Same decoding as OrgRights, cast to eOrgFlags, with None as the fallback.
                if (!mOrgFlags.HasValue || !mOrgFlags.HasValue)
                {
                    int? v = null;
                    try
                    {
                        v = GetBase64Int(UsersTable, OrgRow, eExtraColNames.Users_OrgPropsFlags.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::OrgRights", _e1);
                    }
                    if (v.HasValue && v.HasValue)
                    {
                        mOrgFlags = (eOrgFlags)v.Value;
                    }
                    else
                    {
                        mOrgFlags = eOrgFlags.None;
                    }
                }
                return mOrgFlags.Value;
            }
        }

        public eOrgFlags2 OrgFlags2
        {
            get
            {
                if (!mOrgFlags2.HasValue || !mOrgFlags2.HasValue)
                {
                    // This flag set is stored as a 64-bit value, so it is decoded with
                    // GetBase64Long rather than the int reader.
                    long? v = null;
                    try
                    {
                        v = GetBase64Long(UsersTable, OrgRow, eExtraColNames.Users_OrgPropsFlags2.ToString());
                    }
                    catch (Exception _e1)
                    {
                        Logger.AddExceptionTraceHard("LoginMgr::Users_OrgPropsFlags2", _e1);
                    }
                    if (v.HasValue && v.HasValue)
                    {
                        mOrgFlags2 = (eOrgFlags2)v.Value;
                    }
                    else
                    {
                        mOrgFlags2 = eOrgFlags2.None;
                    }
                }
                return mOrgFlags2.Value;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the table is null, the row index is out of range,
        /// including -1, or the column is absent. A DBNull cell comes back as an empty string
        /// through ToString.
        /// </summary>
        private static string GetString(DataTable inTable, int inRow, string inColumn)
        {
            string ret = null;
            if (inTable != null && inRow >= 0 && inTable.Rows.Count > inRow && inTable.Columns.Contains(inColumn))
            {
                ret = inTable.Rows[inRow][inColumn].ToString();
            }
            return ret;
        }

        /// <summary>
        /// Same guards as GetString, but the cell is cast to byte[]. That cast only works when the
        /// column was loaded with its schema, as Update writes it.
        /// </summary>
        private static byte[] GetByteArray(DataTable inTable, int inRow, string inColumn)
        {
            byte[] ret = null;
            if (inTable != null && inRow >= 0 && inTable.Rows.Count > inRow && inTable.Columns.Contains(inColumn))
            {
                ret = (byte[])inTable.Rows[inRow][inColumn];
            }
            return ret;
        }

        /// <summary>
        /// The cell holds Base64 text of the integer's raw bytes, read in the device's byte order.
        /// For example, "AQAAAA==" decodes to 01 00 00 00, which is 1 on a little-endian device.
        /// Null or empty text gives null; text that decodes to fewer than four bytes throws, and
        /// the calling property logs it and uses its default.
        /// </summary>
        private static int? GetBase64Int(DataTable inTable, int inRow, string inColumn)
        {
            int? ret = null;
            string value = LoginMgr.GetString(inTable, inRow, inColumn);
            if (!string.IsNullOrEmpty(value))
            {
                byte[] bytes = Convert.FromBase64String(value);
                ret = BitConverter.ToInt32(bytes, 0);
            }
            return ret;
        }

        /// <summary>
        /// Same as GetBase64Int but reads eight bytes into a long.
        /// </summary>
        private static long? GetBase64Long(DataTable inTable, int inRow, string inColumn)
        {
            long? ret = null;
            string value = LoginMgr.GetString(inTable, inRow, inColumn);
            if (!string.IsNullOrEmpty(value))
            {
                byte[] bytes = Convert.FromBase64String(value);
                ret = BitConverter.ToInt64(bytes, 0);
            }
            return ret;
        }

        /// <summary>
        /// Lazily creates the one instance on first access.
        /// </summary>
        public static LoginMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new LoginMgr();
                }
                return sThis;
            }
        }

        /// <summary>
        /// Identity values are not stored here; they are read from the shared Clients session that
        /// Login initializes.
        /// </summary>
        public static String OrgID
        {
            get
            {
                return Clients.OrgID;
            }
        }

        public static String UserID
        {
            get
            {
                return Clients.UserID;
            }
        }

        public static string Username
        {
            get
            {
                return Clients.UserInfo.UserName;
            }
        }

        public static string Password
        {
            get
            {
                return Clients.UserInfo.Password;
            }
        }

        /// <summary>
        /// Lets other code tell whether the current session came from a cache row flagged as having
        /// a password set by the user.
        /// </summary>
        public static bool IsLoggedInAsCachedUser
        {
            get
            {
                return sIsLoggedInAsCachedUser;
            }
        }

        /// <summary>
        /// Returns the eLoginResults value from the chosen path; the per-user caches are cleared
        /// afterwards, so the next property reads use the newly identified user row.
        /// </summary>
        public eLoginResults Login(string inUserName, string inPassword, string inOrgName, bool inOnLine)
        {
            eLoginResults ret = eLoginResults.UnKnown;

            // Clients must be set up first, because both LoginToServer and LoginFromCache read the
            // typed credentials from Clients.UserInfo. The user ID starts as -1 and is filled in
            // by whichever path succeeds.
            Clients.Init(new UserInfo(inOrgName, inUserName, inPassword, string.Empty, GenInfo.DeviceIDNew, GenInfo.AppVersion, -1),
                        eAuthClientType.DataMerge3_Store,
                        GenInfo.DeviceID,
                        string.Empty,
                        new ServiceWrapperImpl(Clients.CreateService()),
                        GenInfo.AppVersion,
                        DeviceMgrImpl.MACAddress);

            // Resetting this makes LoginToServer contact the server instead of reusing an earlier
            // successful connection.
            mWasConnected = false;
            AssigningMgr.Manager.ClearAssignments();
            if (inOnLine)
            {
                // Passing true both as inOnLine and as inCheckVer forces a real server call and
                // runs the SID, device and version checks.
                ret = LoginToServer(inOnLine, true);
            }
            else
            {
                ret = LoginFromCache();
            }
            ClearCachedUserValues();
            return ret;
        }

        /// <summary>
        /// Also false when reading the table throws, for example when UsersTable is null; only a
        /// loaded table with zero rows gives true.
        /// </summary>
        public bool CacheIsEmpty
        {
            get
            {
                bool ret = false;
                try
                {
                    ret = UsersTable.Rows.Count == 0;
                }
                catch
                {
                }
                return ret;
            }
        }
        /// <summary>
        /// Checks the typed user name, organization and password against rows of the offline cache.
        /// The result is EmptyCache when the table has no rows, NoOffLineUser when rows exist but
        /// none match, LoggedIn or LoggedInFromCache on a match, and TooManyCacheLogins when the
        /// lockout applies.
        /// </summary>
        public eLoginResults LoginFromCache()
        {
            String usernameColumn = eExtraColNames.Users_UserName.ToString();
            String orgNameColumn = eExtraColNames.Users_OrgName.ToString();
            String passwordColumn = eExtraColNames.Users_HashedPassword.ToString();
            String passwordColumnAlt = eExtraColNames.Users_HashedPasswordAlt.ToString();
            String userIDColumn = eExtraColNames.Users_UserID.ToString();
            String orgIDColumn = eExtraColNames.Users_OrgID.ToString();
            String passwordSetByUserColumn = eExtraColNames.IsPasswordSetByUser.ToString();
            eLoginResults ret = eLoginResults.EmptyCache;

            bool loginCheck = true;
            bool sameUser = false;

            // Lockout is counted per user: sameUser compares, ignoring case, the typed name with
            // the last name that logged in successfully. loginCheck is false once the stored
            // failure count reaches the organization limit.
            if (GenInfo.LockUserOnTooManyLoginAttempts)
            {
                sameUser = string.Compare(GenInfo.CacheLoginUser, Clients.UserInfo.UserName, true) == 0;
                loginCheck = LoginAttemptsMaxCount == -1 || GenInfo.CacheLoginAttempts < LoginAttemptsMaxCount;
            }
            // A different user name bypasses the limit. For example, with limit 3, CacheLoginUser
            // "bob" and 3 failures, typing "BOB" yields TooManyCacheLogins, while "alice" still
            // goes through the table.
            if (loginCheck || !sameUser)
            {
                if (UsersTable != null)
                {
                    foreach (DataRow drow in UsersTable.Rows)
                    {
                        // Set on every row visited, so a non-empty table without a match ends as
                        // NoOffLineUser rather than EmptyCache.
                        ret = eLoginResults.NoOffLineUser;
                        // Need to use string.Compare because it's done case insensitive, % fails this.
                        if (string.Compare(Clients.UserInfo.UserName, drow[usernameColumn].ToString(), true) == 0 &&
                            string.Compare(Clients.UserInfo.Organization, drow[orgNameColumn].ToString(), true) == 0)
                        {
                            //Compare hash password vs hashed Login after we hashed the login password id one of them is defined
                            if (GenInfo.EffectiveUseAlternativeEncryption && UsersTable.Columns.Contains(passwordColumnAlt) ?
                                        ComparePasswordsAlt(Clients.UserInfo.Password, (byte[])drow[passwordColumnAlt])
                                        : ComparePasswords(Clients.UserInfo.Password, (byte[])drow[passwordColumn]))
                            {
                                ret = eLoginResults.LoggedIn;
                                // A success resets the failure counter and records this user as
                                // the one later failures are charged to.
                                if (GenInfo.LockUserOnTooManyLoginAttempts)
                                {
                                    GenInfo.CacheLoginAttempts = 0;
                                    GenInfo.CacheLoginUser = Clients.UserInfo.UserName;
                                }
                                // The cached row supplies the IDs that a server login would
                                // otherwise provide, which UserRow then uses to locate this user's
                                // values.
                                Clients.UserID = (string)drow[userIDColumn];
                                Clients.OrgID = (string)drow[orgIDColumn];
                                // The flag column may be absent from older caches or hold DBNull,
                                // and both cases count as false.
                                if (UsersTable.Columns.Contains(passwordSetByUserColumn) && drow[passwordSetByUserColumn] != DBNull.Value && (bool)drow[passwordSetByUserColumn])
                                {
                                    ret = eLoginResults.LoggedInFromCache;
                                    sIsLoggedInAsCachedUser = true;
                                    break;
                                }
                                sIsLoggedInAsCachedUser = false;
                                break;
                            }
                        }
                    }
                }
                // Only failures by the same user that last logged in successfully are counted. An
                // empty cache also counts, because EmptyCache is neither UnKnown nor a success.
                if (GenInfo.LockUserOnTooManyLoginAttempts && ret != eLoginResults.UnKnown && ret != eLoginResults.LoggedIn && ret != eLoginResults.LoggedInFromCache && sameUser)
                {
                    GenInfo.CacheLoginAttempts++;
                }
            }
            else
            {
                ret = eLoginResults.TooManyCacheLogins;
            }
            return ret;
        }

        /// <summary>
        /// When inOnLine is false and the previous call already connected, the server is not
        /// contacted and LoggedIn is returned. Every other case performs a service login and maps
        /// its outcome, or the exception it throws, to an eLoginResults value.
        /// </summary>
        public eLoginResults LoginToServer(bool inOnLine, bool inCheckVer)
        {
            eLoginResults ret = eLoginResults.UnKnown;
            User user;
            if (mWasConnected && !inOnLine)
            {
                ret = eLoginResults.LoggedIn;
            }
            else
            {
                try
                {
                    eLoginError theError = eLoginError.NoLogin;
                    if (Clients.Service.Login(out user, out theError))
                    {
                        if (GenInfo.LockUserOnTooManyLoginAttempts)
                        {
                            GenInfo.CacheLoginAttempts = 0;
                            GenInfo.CacheLoginUser = Clients.UserInfo.UserName;
                        }
                        ret = eLoginResults.LoggedIn;

                        // The server's device ID replaces the local one only when it is positive
                        // and different.
                        if (GenInfo.DeviceIDNew != user.DeviceID && user.DeviceID > 0)
                        {
                            GenInfo.DeviceIDNew = user.DeviceID;
                        }

                        // IDs from the server are copied into Clients only on this path, before
                        // the SID and device checks, which presumably read them.
                        if (inCheckVer)
                        {
                            Clients.OrgID = user.OrgID;
                            Clients.UserID = user.UserID;

                            bool sidExists;

                            UILogic.DoCheckSID(out sidExists);
                            // An existing SID ends the login as BadSID; the device and version
                            // checks are skipped.
                            if (sidExists)
                            {
                                ret = eLoginResults.BadSID;
                            }
                            else
                            {//No need to continue if the SID is bad
                                UILogic.DoCheckDeviceID(); // Do this every time.
                                string serverVersion = Clients.Service.GetVersion();
                                if (!CheckServerVersion(serverVersion))
                                {
                                    // VersionError, like BadSID, is not LoggedIn, so mWasConnected
                                    // ends false and the next call contacts the server again.
                                    ret = eLoginResults.VersionError;
                                }
                            }

                        }
                    }
                    else
                    {
                        switch (theError)
                        {
                            case eLoginError.FEAccountLocked: ret = eLoginResults.AccountLocked; break;
                            case eLoginError.DeviceRestricted: ret = eLoginResults.RestrictedDevice; break;
                            default: ret = eLoginResults.NoOnLineUser; break;
                        }
                    }
                }
                catch (WebException _webE)
                {
                    Logger.AddExceptionTrace("Login to server", _webE);
                    // The text match is case-sensitive; any other WebException is reported as a
                    // settings problem.
                    if (_webE.Message.IndexOf("proxy") != -1)
                    {
                        ret = eLoginResults.ProxyError;
                    }
                    else
                    {
                        ret = eLoginResults.BadOnLineSettings;
                    }
                }
                catch (InvalidOperationException _invE)
                {
                    Logger.AddExceptionTrace("Login to server", _invE);
                    ret = eLoginResults.ServerError;
                }
                catch (Exception _e1)
                {
                    Logger.AddExceptionTrace("Login to server", _e1);
                    ret = eLoginResults.UnKnown;
                }
            }
            // Only a full LoggedIn keeps the connection flag; every error result, including BadSID
            // and VersionError, clears it.
            mWasConnected = ret == eLoginResults.LoggedIn;
            return ret;
        }

        /// <summary>
        /// Compares only the second dot-separated part of each version string. For example, server
        /// "3.12.0" against local "3.11.5" compares 11 with 12 and returns false. A string with
        /// fewer than two parts, or a non-numeric part, throws; inside LoginToServer that ends as
        /// UnKnown.
        /// </summary>
        public bool CheckServerVersion(string inServerVersion)
        {
            bool ret = false;
            string localVersion = GenInfo.AppVersion;
            int serverMinor = int.Parse(inServerVersion.Split(new char[] { '.' })[1]);//Only check the minor version
            int localMinor = int.Parse(localVersion.Split(new char[] { '.' })[1]);//Only check the minor version
            ret = localMinor >= serverMinor;
            return ret;
        }

        /// <summary>
        /// Encodes the password as UTF-16 little-endian, two bytes per char, and hashes it with
        /// SHA-1, producing 20 bytes.
        /// </summary>
        protected internal static byte[] GetHashedPass(string inPass)
        {
            byte[] passBuffer = new byte[inPass.Length * 2];
            try
            {
                SHA1 sha = SHA1.Create();
                Encoding.Unicode.GetEncoder().GetBytes(inPass.ToCharArray(), 0, inPass.Length, passBuffer, 0, true);
                passBuffer = sha.ComputeHash(passBuffer);
            }
            catch
            {
            }
            return passBuffer;
        }

        /// <summary>
        /// The stored bytes are read as ASCII text of a BCrypt hash string. A malformed hash, or
        /// any other exception from Verify, counts as a mismatch.
        /// </summary>
        protected internal bool ComparePasswordsAlt(string inPass, byte[] inHashedPass)
        {
            bool ret = false;
            try
            {
                ret = BCrypt.Net.BCrypt.Verify(inPass, Encoding.ASCII.GetString(inHashedPass));
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Accepts the password if it matches the stored hash either as typed or in upper case.
        /// ToUpper uses the current culture.
        /// </summary>
        public bool ComparePasswords(string inPassword, byte[] inHashedPassword)
        {
            bool ret = true;
            // Compare the two pass hashes.  Changed to ignore case
            byte[] passBufferOldCI = GetHashedPass(inPassword.ToUpper());
            byte[] passBuffer = GetHashedPass(inPassword);

            // Compares byte by byte over the stored hash's length and stops at the first
            // difference.
            for (int i = 0; ret && i < inHashedPassword.Length; i++)
            {
                if (inHashedPassword[i] != passBuffer[i])
                {
                    ret = false;
                }
            }

            // Only when the exact-case hash fails is the upper-cased hash tried, with the flag
            // reset to true for the second pass.
            if (!ret)
            {
                ret = true;
                for (int i = 0; ret && i < inHashedPassword.Length; i++)
                {
                    if (inHashedPassword[i] != passBufferOldCI[i])
                    {
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Always starts from a new DataSet, so a reload discards any unsaved rows.
        /// </summary>
        protected void LoadUsersTable()
        {
            string cacheFile = Path.Combine(GenInfo.FilesFullPath, kUsersCacheFileName);
            mUsersDataSet = new DataSet();
            if (File.Exists(cacheFile))
            {
                XmlTextReader textReader = null;
                try
                {
                    textReader = new XmlTextReader(cacheFile);
                    // DTD processing is prohibited and no resolver is set, so reading the cache
                    // file cannot pull in external entities.
                    textReader.DtdProcessing = DtdProcessing.Prohibit;
                    textReader.XmlResolver = null;
                    mUsersDataSet.ReadXml(textReader);
                }
                catch (Exception _e1)
                {
                    // A file that cannot be parsed still leaves an empty Users table, so callers
                    // see "no cached users" instead of a null table.
                    mUsersDataSet.Tables.Add("Users");
                    Logger.AddExceptionTrace("LoadUsersTable", _e1);
                }
                // Closed after both the success and the failure path, because the reader is not in
                // a using block.
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
            else
            {
                mUsersDataSet.Tables.Add("Users");
            }
        }

        /// <summary>
        /// Takes the Users table of a downloaded package, adds the local IsPasswordSetByUser column
        /// to it, and saves the result to the cache file with its schema.
        /// </summary>
        public void Update(DataSet inPackageDS)
        {
            string passwordModCol = eExtraColNames.Users_HashedPassword.ToString();
            string passwordSetByUserCol = eExtraColNames.IsPasswordSetByUser.ToString();
            bool changed = false;
            DataTable newTable = inPackageDS.Tables["Users"];
            // Adding the flag column first makes the incoming column count comparable with the
            // cached table, which already has that column.
            newTable.Columns.Add(eExtraColNames.IsPasswordSetByUser.ToString(), typeof(bool));

            // An empty cache or a different column layout replaces the table wholesale. The table
            // must be removed from the package DataSet first, because a DataTable can belong to
            // only one DataSet.
            if (UsersTable.Rows.Count == 0 || UsersTable.Columns.Count != newTable.Columns.Count)
            {
                mUsersDataSet.Tables.Remove("Users");
                inPackageDS.Tables.Remove(newTable);
                mUsersDataSet.Tables.Add(newTable);
                changed = true;
            }
            else
            {
                // The key is every column except the password hash and the flag, so the array size
                // is the column count minus 2. This relies on both columns being present in the
                // cached table.
                DataColumn[] primKeys = new DataColumn[UsersTable.Columns.Count - 2];
                int keyIdx = 0;
                foreach (DataColumn dcol in UsersTable.Columns)
                {
                    if (dcol.ColumnName != passwordModCol)
                        if (dcol.ColumnName != eExtraColNames.IsPasswordSetByUser.ToString())
                        {
                            primKeys[keyIdx] = dcol;
                            keyIdx++;
                        }
                }
                UsersTable.PrimaryKey = primKeys;
                // Existing rows are dropped; the loop below rebuilds the table from the package.
                UsersTable.Rows.Clear();
                changed = true;
                foreach (DataRow newRow in newTable.Rows)
                {
                    keyIdx = 0;
                    object[] keyValues = new object[primKeys.Length];
                    foreach (DataColumn dcol in UsersTable.Columns)
                    {
                        if (dcol.ColumnName != passwordModCol)
                            if (dcol.ColumnName != eExtraColNames.IsPasswordSetByUser.ToString())
                            {
                                keyValues[keyIdx] = newRow[dcol.ColumnName];
                                keyIdx++;
                            }
                    }
                    DataRow currentRow = UsersTable.Rows.Find(keyValues);
                    // True when the incoming row belongs to the user currently in Clients,
                    // compared ignoring case.
                    bool passwordSetByUser = UserID.Equals(newRow[eExtraColNames.Users_UserID.ToString()].ToString(), StringComparison.InvariantCultureIgnoreCase);
                    if (currentRow == null)
                    {
                        DataRow _newRow = UsersTable.NewRow();
                        // Copies values by position, so it relies on the package table and the
                        // cached table listing their columns in the same order.
                        _newRow.ItemArray = newRow.ItemArray;
                        // The flag is stored inverted: rows for the current user get false and all
                        // other rows get true. LoginFromCache later reads a true flag as
                        // LoggedInFromCache.
                        _newRow[passwordSetByUserCol] = !passwordSetByUser;
                        UsersTable.Rows.Add(_newRow);
                        changed = true;
                    }
                    else if (newRow[passwordModCol] != currentRow[passwordModCol])
                    {
                        // A row whose key was already added from this package keeps its other
                        // values; only its password hash and flag are replaced.
                        currentRow[passwordModCol] = newRow[passwordModCol];
                        currentRow[passwordSetByUserCol] = !passwordSetByUser;
                        changed = true;
                    }
                }
            }
            if (changed)
            {
                // The table's contents may have changed under the cached row index and decoded org
                // values, so they are dropped.
                ClearCachedUserValues();
                try
                {
                    // Failures refreshing the service URL are ignored so the cache is still
                    // written.
                    Clients.UpdateUrl();
                }
                catch
                {
                }
                // A fixed locale makes the saved values read back the same way regardless of the
                // device's culture settings.
                mUsersDataSet.Locale = CultureInfo.CreateSpecificCulture("en-US");
                string cacheFile = Path.Combine(GenInfo.FilesFullPath, kUsersCacheFileName);
                if (!File.Exists(cacheFile))
                {
                    File.Create(cacheFile).Close();
                }
                using (XmlTextWriter textWriter = new XmlTextWriter(cacheFile, Encoding.Unicode))
                {
                    textWriter.Formatting = Formatting.Indented;
                    // The schema is written with the data so that ReadXml restores the column
                    // types, including the byte-array hash columns that GetByteArray casts.
                    mUsersDataSet.WriteXml(textWriter, XmlWriteMode.WriteSchema);
                    textWriter.Close();
                }
            }
            // Any later cache login has to establish the cached-user state again.
            sIsLoggedInAsCachedUser = false;
        }

        /// <summary>
        /// Returns every lazily read value to its "not loaded" state so the next property read goes
        /// back to the Users table; GenInfo's cached settings are cleared as well.
        /// </summary>
        private void ClearCachedUserValues()
        {
            mUserRow = -1;
            mOrgRights = null;
            mOrgFlags = null;
            mOrgFlags2 = null;
            mMaxFileSize = null;
            mServerFeatureVersion = null;
            mLoginAttemptsCount = null;
            mExtRefID = null;
            mOrgPassword = null;
            mFirstName = null;
            mLastName = null;
            GenInfo.ClearCachedSettings();
        }
    }
}
