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
        private readonly Guid mCompiledID = Guid.NewGuid();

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
            lTable.Rows.Add(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "Acme", "ann", "secret", "Ann", "Smith", mSurveyID + ";" + mCompiledID);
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

        private DataSet GetPackage(WSClients inService, ItemVerInfo[] inClientItems, out ItemRemovingInfo[] outRemove)
        {
            string lCookie;
            int lBlocks, lItems;
            DataSet lPackage = GetPackage(inService, inClientItems, out outRemove, out lCookie, out lBlocks, out lItems);
            Assert.Equal(0, lBlocks);
            return lPackage;
        }

        private DataSet GetPackage(WSClients inService, ItemVerInfo[] inClientItems, out ItemRemovingInfo[] outRemove, out string outCookie, out int outBlocks, out int outItems)
        {
            string lLogicVer = "1.0";
            bool lUrls = false, lAnswersUrl = false, lAsync = false;
            DateTime? lProfileVer;
            return inService.GetSurveyorPackageByVerBlocks(inClientItems, ref lLogicVer, 0, 0, true, null, ref lUrls, true, false, ref lAnswersUrl, ref lAsync, out outRemove, out outCookie, out outBlocks, out outItems, out lProfileVer);
        }

        [Fact]
        public void LoginWithTheRightPasswordReturnsTheUserAndVersionAnswers()
        {
            WSClients lService = Connect("secret");
            User lUser;

            Assert.True(lService.Login(out lUser));
            Assert.Equal("Ann", lUser.FirstName);
            Assert.Equal(7, lUser.DeviceID);
            Assert.Equal(eLoginError.None, lService.AuthInfoHeaderValue.LoginError);
            Assert.Equal(typeof(WSClients).Assembly.GetName().Version.ToString(), lService.GetVersion());
            Assert.Equal(lService.GenerateSID() + 1, lService.GenerateSID());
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
        public void PackageCarriesTheAssignedSurveyTheClientLacks()
        {
            ItemRemovingInfo[] lRemove;
            DataSet lPackage = GetPackage(Connect("secret"), new ItemVerInfo[0], out lRemove);

            Surveys lSurveys = new Surveys();
            lSurveys.LoadFromDataSet(lPackage, true);
            Survey lSurvey = (Survey)Assert.Single(lSurveys);
            Assert.Equal(mSurveyID, lSurvey.ID);
            Assert.Equal("Shoppers", lSurvey.Name);
            Assert.Equal("ann", lPackage.Tables["Users"].Rows[0]["Users_UserName"]);
            Assert.Equal(2, lPackage.Tables["InstanceBuckets"].Rows.Count);
            Assert.Empty(lRemove);
        }

        [Fact]
        public void PackageLeavesOutSurveysTheClientHoldsAndRemovesUnknownOnes()
        {
            Guid lGone = Guid.NewGuid();
            ItemRemovingInfo[] lRemove;
            DataSet lPackage = GetPackage(Connect("secret"), new[]
            {
                new ItemVerInfo { ItemID = mSurveyID, Version = 3, Type = eItemType.SurveyItem },
                new ItemVerInfo { ItemID = lGone, Version = 1, Type = eItemType.SurveyItem }
            }, out lRemove);

            Assert.False(lPackage.Tables.Contains("Surveys"));
            Assert.Equal(lGone, Assert.Single(lRemove).ItemID);
        }

        [Fact]
        public void CompiledSurveyComesInBlocksUntilTheSyncIsCompleted()
        {
            byte[] lDll = new byte[100000];
            new Random(1).NextBytes(lDll);
            lDll[0] = (byte)'M';
            lDll[1] = (byte)'Z';
            File.WriteAllBytes(Path.Combine(mFolder, "surveys", mCompiledID + ".srv"), lDll);
            WSClients lService = Connect("secret");
            ItemRemovingInfo[] lRemove;
            string lCookie, lError;
            int lBlocks, lItems;
            bool lNoUnit;

            GetPackage(lService, new ItemVerInfo[0], out lRemove, out lCookie, out lBlocks, out lItems);
            Assert.Equal(1, lBlocks);
            TransferBlock lBlock = lService.GetBlock(lCookie, 0, false, false, false, out lNoUnit);

            Assert.False(lNoUnit);
            Assert.Equal(lItems, lBlock.Parts.Length);
            MemoryStream lData = new MemoryStream();
            foreach (TransferItemPart lPart in lBlock.Parts)
            {
                Assert.Equal(eTransferItemType.SurveyItem, lPart.Type);
                lData.Write(lPart.PartData, 0, lPart.PartData.Length);
            }
            Assert.Equal(lDll, lData.ToArray());
            Assert.True(lService.UpdateSurveyorsSyncCompleted(lCookie, out lError));
            Assert.Null(lService.GetBlock(lCookie, 0, false, false, false, out lNoUnit));
            Assert.True(lNoUnit);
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

        [Fact]
        public void AttachmentChunksResumeAtTheStoredPositionAndDeletedOnesAnswerMinus999()
        {
            WSClients lService = Connect("secret");
            int lID = lService.AddResultsAttachments(new[] { new ResultAttachmentWire { SurveyID = mSurveyID, Name = "a.jpg" } })[0];
            int lPos;

            Assert.True(lService.AppendResultAttachment(lID, mSurveyID, 0, false, new byte[] { 1, 2, 3 }, out lPos));
            Assert.False(lService.AppendResultAttachment(lID, mSurveyID, 0, true, new byte[] { 4 }, out lPos));
            Assert.Equal(3, lPos);
            Assert.True(lService.AppendResultAttachment(lID, mSurveyID, 3, true, new byte[] { 4 }, out lPos));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Path.Combine(mFolder, "attachments", lID + ".dat")));

            Assert.True(lService.DeleteResultAttachment(lID, mSurveyID, 1, "test"));
            Assert.False(lService.AppendResultAttachment(lID, mSurveyID, 4, true, new byte[] { 5 }, out lPos));
            Assert.Equal(-999, lPos);
        }

        [Fact]
        public void ChunkedLogUploadIsKeptUnderItsTicketAndTestConnectionAnswersUtcTime()
        {
            WSClients lService = Connect("secret");
            Guid lTicket;

            Assert.True(lService.UploadDataInitiateChunks(5, eDataType.Log, "line 1\n", false, out lTicket));
            Assert.True(lService.UploadDataChunks(eDataType.Log, lTicket, "line 2\n", true));
            Assert.False(lService.UploadDataChunks(eDataType.Log, lTicket, "late\n", true));
            Assert.Equal("line 1\nline 2\n", File.ReadAllText(Path.Combine(mFolder, "uploads", lTicket.ToString(), "Log.txt")));

            DateTime lServerTime = DateTime.Parse(new WebClient().DownloadString(mUrlBase + "TestConnection.ashx"));
            Assert.True(Math.Abs((lServerTime - DateTime.UtcNow).TotalMinutes) < 5);
        }
    }
}
