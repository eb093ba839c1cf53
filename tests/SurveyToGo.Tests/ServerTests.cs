using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SurveyToGo.Logic;
using SurveyToGo.Server;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using Xunit;

namespace SurveyToGo.Tests
{
    /// <summary>
    /// The stand-in server (stubs/Server) on a free loopback port with a fresh data folder, driven
    /// through the client's proxy.
    /// </summary>
    public class ServerTests : IDisposable
    {
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "stg-server-" + Guid.NewGuid().ToString("N"));
        private readonly SoapHost mHost;
        private readonly string mUrlBase;
        private readonly Guid mSurveyID = Guid.NewGuid();

        public ServerTests()
        {
            TcpListener lFree = new TcpListener(IPAddress.Loopback, 0);
            lFree.Start();
            int lPort = ((IPEndPoint)lFree.LocalEndpoint).Port;
            lFree.Stop();
            mUrlBase = "http://127.0.0.1:" + lPort + "/ws/";

            DataSet lUsers = new DataSet();
            DataTable lTable = lUsers.Tables.Add("Users");
            foreach (string lColumn in new[] { "UserID", "OrgID", "Organization", "UserName", "Password", "FirstName", "LastName", "Surveys" })
                lTable.Columns.Add(lColumn);
            lTable.Rows.Add(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "Acme", "ann", "secret", "Ann", "Smith", mSurveyID.ToString());
            Directory.CreateDirectory(mFolder);
            lUsers.WriteXml(Path.Combine(mFolder, "users.xml"));
            SaveSurvey(3);

            mHost = new SoapHost(lPort, mFolder);
            mHost.Start();
        }

        public void Dispose()
        {
            mHost.Dispose();
            Directory.Delete(mFolder, true);
        }

        /// <summary>
        /// A survey made with the project's Survey class, with two quotas, in the file the client's
        /// survey store writes: the DataSet of its Surveys collection, with schema.
        /// </summary>
        private void SaveSurvey(int inVersion)
        {
            Survey lSurvey = new Survey();
            lSurvey.ID = mSurveyID;
            lSurvey.Name = "Shoppers";
            lSurvey.mVersion = inVersion;
            for (int i = 1; i <= 2; i++)
            {
                MetaBucket lBucket = lSurvey.RootMetaBucket.MetaBuckets.AddNew();
                lBucket.ID = i;
                lBucket.Name = i == 1 ? "Women" : "Men";
                lBucket.DefaultQuota = 50;
            }
            Surveys lSurveys = new Surveys();
            lSurveys.Add(lSurvey);
            DataSet lData = new DataSet("Survey");
            lSurveys.SaveToDataSet(ref lData);
            lData.WriteXml(Path.Combine(Directory.CreateDirectory(Path.Combine(mFolder, "surveys")).FullName, mSurveyID + ".srv"), XmlWriteMode.WriteSchema);
        }

        private WSClients Connect(string inPassword)
        {
            WSClients lService = new WSClients();
            Clients.UpdateUrl(lService, mUrlBase);
            lService.UserLoginInfoHeaderValue = new UserLoginInfoHeader { Organization = "acme", UserName = "Ann", Password = inPassword, DeviceID = 7 };
            return lService;
        }

        [Fact]
        public void LoginWithAWrongPasswordFailsWithInvalidPassword()
        {
            WSClients lService = Connect("guess");
            User lUser;

            Assert.False(lService.Login(out lUser));
            Assert.Null(lUser);
            Assert.Equal(eLoginError.ERROR_INVALID_PASSWORD, lService.AuthInfoHeaderValue.LoginError);
        }

        [Fact]
        public void UploadedResultsAreStoredAndCountInTheQuotas()
        {
            DataSet lResults = new DataSet();
            DataTable lSubjects = lResults.Tables.Add("Subjects");
            lSubjects.Columns.Add("SubjectID", typeof(int));
            lSubjects.Columns.Add("SurveyID", typeof(Guid));
            DataTable lBuckets = lResults.Tables.Add("BucketSubject");
            lBuckets.Columns.Add("SurveyID", typeof(Guid));
            lBuckets.Columns.Add("BucketID", typeof(int));
            lBuckets.Columns.Add("SubjectID", typeof(int));
            for (int i = 1; i <= 3; i++)
            {
                lSubjects.Rows.Add(-i, mSurveyID);
                lBuckets.Rows.Add(mSurveyID, i == 3 ? 2 : 1, -i);
            }
            WSClients lService = Connect("secret");
            string lServerVer;
            SubjectReturnWire[] lReturns;

            int[] lIDs = lService.AddResultsDataPDA(lResults, "", out lServerVer, out lReturns);

            Assert.Equal(3, lIDs.Length);
            Assert.Equal(lIDs[2], lReturns[2].SubjectID);
            Assert.True(File.Exists(Path.Combine(mFolder, "results", mSurveyID.ToString(), lIDs[0] + ".xml")));
            DataTable lQuotas = lService.GetBucketData(mSurveyID, true, true, true).Tables[0];
            Assert.Equal(2, (int)lQuotas.Select("BucketID = 1")[0]["CountCurr"]);
            Assert.Equal(50, (int)lQuotas.Select("BucketID = 1")[0]["CountTarget"]);
            Assert.Equal(1, (int)lQuotas.Select("BucketID = 2")[0]["CountCurr"]);
        }
    }
}
