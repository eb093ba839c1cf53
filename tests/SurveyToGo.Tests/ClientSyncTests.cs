using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Server;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.WebServices;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    public class ClientSyncTests
    {
        [Fact]
        public void SyncedSurveyLandsInTheStoreAndTheCachedUsersAllowAnOfflineLogin()
        {
            string folder = Path.Combine(Path.GetTempPath(), "stg-sync-" + Guid.NewGuid().ToString("N"));
            Guid surveyID = Guid.NewGuid();
            Survey survey = new Survey();
            survey.ID = surveyID;
            survey.Name = "Shoppers";
            survey.mVersion = 2;
            survey.Questions.AddNew(eQuestionType.eqtNumeric).SetVariableName("Age", false, false);
            survey.Questions.AddNew(eQuestionType.eqtNumeric).SetVariableName("Visits", false, false);
            survey.ULSource = ScriptSource("function JSDBLInitAllScript() { }");
            MetaBucket bucket = survey.RootMetaBucket.MetaBuckets.AddNew();
            bucket.ID = 1;
            bucket.Name = "Women";
            bucket.DefaultQuota = 50;

            string oldServer = GenInfo.ServerAddress;
            bool clientLoad = Survey.ClientLoad;
            try
            {
                int port;
                using (SoapHost host = StartServer(folder, new[] { new[] { "ann", "secret", surveyID.ToString() }, new[] { "bob", "pass", "*" } }, out port, survey))
                {
                    GenInfo.ServerAddress = "127.0.0.1:" + port;
                    ConfigMgr.SetGeneralValue("URL", "ws/");
                    ConfigMgr.SetGeneralValue("UseHTTPS2", "False");
                    ConfigMgr.SetGeneralValue("UseIEProxy", "False");
                    Startup.Init();

                    Assert.Equal(eLoginResults.LoggedIn, LoginForm.Login("ann", "secret", "Acme", true));
                    Assert.Equal("ann", GenInfo.LastLoggedInUser);
                    // the first login keeps the SID the server generated for the device (its first)
                    string sid;
                    ResultsDAL.DAL.GetDeviceSetting((int)ResultsDAL.DevSettingsLocationType.DevSettingInternet, LoginMgr.UserID, out sid);
                    Assert.Equal("1", sid);
                    Assert.Equal(1, GenInfo.SID);
                    UILogic.IsLoggedin = true;
                    UILogic.Instance.Init(new Surveyor(LoginMgr.Username, LoginMgr.OrgID, LoginMgr.UserID));
                    UILogic.Instance.CreateIndex();
                    try
                    {
                        Assert.True(UILogic.Instance.SyncSurveys(true));
                        // a second sync merges the users into the cached ones
                        Assert.True(UILogic.Instance.SyncSurveys(true));

                        UILogic.Instance.ReloadSurveys();
                        AssigningMgr.Manager.Reload(false);
                        Assert.Single(UILogic.Instance.StoreSurveys.Where(s => s.ID == surveyID));
                        Assert.True(AssigningMgr.Manager.IsSurveyAssigned(surveyID));
                        Assert.True(UILogic.Instance.SetCurrentSurvey(surveyID));
                        Survey loaded = UILogic.Instance.PocketSurvey.Survey;
                        Assert.Equal(new[] { "Age", "Visits" }, loaded.Questions.Cast<Question>().Select(q => q.VariableName).ToArray());

                        SurveyQuotaInfo quota = Assert.Single(UILogic.GetServerSurveyQutoaInfo(surveyID, false));
                        Assert.Equal("Women", quota.QuotaName);
                        Assert.Equal(50, quota.CountTarget);
                    }
                    finally
                    {
                        UILogic.Instance.Kill();
                        UILogic.IsLoggedin = false;
                        SetClientLoad(clientLoad);
                    }
                }

                // the server is gone: the users cached by the sync let the client in offline
                Assert.Equal(eLoginResults.NoOffLineUser, LoginForm.Login("ann", "wrong", "Acme", false));
                Assert.Contains(LoginForm.Login("ann", "secret", "Acme", false), new[] { eLoginResults.LoggedIn, eLoginResults.LoggedInFromCache });
                Assert.Contains(LoginForm.Login("bob", "pass", "Acme", false), new[] { eLoginResults.LoggedIn, eLoginResults.LoggedInFromCache });
            }
            finally
            {
                GenInfo.ServerAddress = oldServer;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OnlyFailedOfflineLoginsCountTowardsTheLockOut()
        {
            // the cached users of an organisation that locks a user after one failed login
            DataTable users = new DataSet().Tables.Add("Users");
            foreach (eExtraColNames column in new[] { eExtraColNames.Users_UserID, eExtraColNames.Users_UserName, eExtraColNames.Users_OrgName, eExtraColNames.Users_OrgID, eExtraColNames.Users_OrgPropsFlags, eExtraColNames.Users_OrgPropsLoginAttemptsCount })
                users.Columns.Add(column.ToString());
            users.Columns.Add(eExtraColNames.Users_HashedPassword.ToString(), typeof(byte[]));
            users.Rows.Add("u-cara", "cara", "Acme", "o-acme", Convert.ToBase64String(BitConverter.GetBytes((int)eOrgFlags.LockUserOnTooManyLoginAttempts)), Convert.ToBase64String(BitConverter.GetBytes(1)), SHA1.Create().ComputeHash(Encoding.Unicode.GetBytes("secret")));

            Startup.Init();
            FieldInfo usersField = typeof(LoginMgr).GetField("mUsersDataSet", BindingFlags.NonPublic | BindingFlags.Instance);
            object oldUsers = usersField.GetValue(LoginMgr.Manager);
            usersField.SetValue(LoginMgr.Manager, users.DataSet);
            try
            {
                GenInfo.CacheLoginAttempts = 0;
                Clients.UserID = null; // a fresh start: nobody logged in yet
                Assert.Equal(eLoginResults.LoggedIn, LoginMgr.Manager.Login("cara", "secret", "Acme", false));
                Assert.Equal(eLoginResults.LoggedIn, LoginMgr.Manager.Login("cara", "secret", "Acme", false));

                Clients.UserID = null;
                Assert.Equal(eLoginResults.NoOffLineUser, LoginMgr.Manager.Login("cara", "wrong", "Acme", false));
                Assert.Equal(eLoginResults.TooManyCacheLogins, LoginMgr.Manager.Login("cara", "secret", "Acme", false));
            }
            finally
            {
                usersField.SetValue(LoginMgr.Manager, oldUsers);
                GenInfo.CacheLoginAttempts = 0;
            }
        }

        class BlockProgress : OnServerSyncProgressBase
        {
            public int Count, Total;
            public override void ReportPrimary(int inCount, int inTotal) { Count = inCount; Total = inTotal; }
            public override void ReportSecondary(int inPrimaryCount, int inIndex, int inSecondaryCount, string inText) { }
        }

        [Fact]
        public void TheSyncsProgressReachesItsBlocksShareWithTheLastBlock()
        {
            BlockProgress progress = new BlockProgress();
            // with attachments as URLs the blocks take half the bar, the files the other half
            progress.SetBlockCount(10, true);
            for (int i = 0; i < 10; i++)
                progress.SetBlockDone();
            Assert.Equal(50, progress.Count);

            progress.SetBlockCount(4, false);
            for (int i = 0; i < 4; i++)
                progress.SetBlockDone();
            Assert.Equal(4, progress.Count);
            Assert.Equal(4, progress.Total);
        }
    }
}
