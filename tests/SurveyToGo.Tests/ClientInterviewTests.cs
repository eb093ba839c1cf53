using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lorbenix.GenericLib;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Impl;
using SurveyToGo.Server;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using Xunit;

namespace SurveyToGo.Tests
{
    /// <summary>
    /// The client's interview job end to end: a survey without a script runs page by page in the
    /// client's engine, the subject is saved in the local database and uploaded by UploadMgr to
    /// the stand-in server on a free loopback port.
    /// </summary>
    public class ClientInterviewTests : IDisposable
    {
        static readonly string sDir = Path.Combine(Path.GetTempPath(), "ClientInterviewTests_" + Guid.NewGuid().ToString("N"));
        private readonly string mServerDir = Path.Combine(sDir, "server-" + Guid.NewGuid().ToString("N"));
        private readonly SoapHost mHost;
        private readonly Survey mSurvey = new Survey();
        private readonly bool mClientLoad = Survey.ClientLoad;

        static ClientInterviewTests()
        {
            GenInfo.CreateDefaults();
            // the client's start: its database and the attachments' table
            Startup.Init();
            GenInfo.PersistencyPath = Path.Combine(sDir, "Persistency");
        }

        public ClientInterviewTests()
        {
            mSurvey.ID = Guid.NewGuid();
            mSurvey.Name = "Bakery";
            Chapter chapter = mSurvey.RootChapter.Chapters.AddNew();
            chapter.ID = mSurvey.GetNextChapterID();
            chapter.Name = "Visit";
            Question single = mSurvey.Questions.AddNew(eQuestionType.eqtAmerican);
            single.Chapter = chapter;
            single.ChapterID = chapter.ID;
            single.Text = "Did you buy?";
            foreach (string text in new[] { "Yes", "No" })
            {
                Answer answer = single.Answers.AddNew();
                answer.ID = single.Answers.GetNextAnswerID();
                answer.Index = single.Answers.Count - 1;
                answer.Text = text;
            }
            Question free = mSurvey.Questions.AddNew(eQuestionType.eqtFreeText);
            free.Chapter = chapter;
            free.ChapterID = chapter.ID;
            free.Text = "What?";
            single.ID = 1;
            free.ID = 2;
            // one quota: those who did not buy
            mSurvey.UseAdvancedQuotasHandling = true;
            MetaBucket bucket = mSurvey.RootMetaBucket.MetaBuckets.AddNew();
            bucket.ID = 1;
            bucket.Name = "Not bought";
            bucket.DefaultQuota = 10;
            BucketName name = mSurvey.BucketNames.AddNew();
            name.BucketID = 1;
            name.Name = "Not bought";
            name.Hash = "1;Q" + single.ID + ":A" + single.Answers[1].ID;

            // the server: the user and the survey (with its quota) in its data folder
            DataSet users = new DataSet();
            DataTable table = users.Tables.Add("Users");
            foreach (string column in new[] { "UserID", "OrgID", "Organization", "UserName", "Password", "FirstName", "LastName", "Surveys" })
                table.Columns.Add(column);
            table.Rows.Add("ann", Guid.NewGuid().ToString(), "Acme", "ann", "secret", "Ann", "Smith", mSurvey.ID.ToString());
            Directory.CreateDirectory(Path.Combine(mServerDir, "surveys"));
            users.WriteXml(Path.Combine(mServerDir, "users.xml"));
            Surveys surveys = new Surveys();
            surveys.Add(mSurvey);
            DataSet data = new DataSet("Survey");
            surveys.SaveToDataSet(ref data);
            data.WriteXml(Path.Combine(mServerDir, "surveys", mSurvey.ID + ".srv"), XmlWriteMode.WriteSchema);

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            mHost = new SoapHost(port, mServerDir);
            mHost.Start();

            // what the login sets up: the service at the server's address, with the user's header
            Clients.BaseInit(new StaticKeeper(), new STDLocalSettings(false, false, "http://127.0.0.1:" + port + "/ws/", "", "", "", "", true, 0, false, "", "", ""));
            Clients.Init(new UserInfo("Acme", "ann", "secret", string.Empty, 7, "test", -1), eAuthClientType.DataMerge3_Store,
                "7", string.Empty, new ServiceWrapperImpl(Clients.CreateService()), "test", string.Empty);
        }

        public void Dispose()
        {
            mHost.Dispose();
            Directory.Delete(mServerDir, true);
            // the client (UILogic) switches the model to client loading for the whole process: the
            // model tests that follow may expect the designer's behaviour
            typeof(Survey).GetField("sClientLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, mClientLoad);
        }

        static int Navigate(PocketSurvey inEngine, IdxChangeEventArgs inArgs)
        {
            int result = inEngine.BeforeUpdatePageIndex(inArgs);
            return result != -6 ? inEngine.UpdatePageIndex(inArgs) : result;
        }

        static IQuestionRO[] OnPage(PocketSurvey inEngine)
        {
            return inEngine.CurrPage.GetAllQuestions().Where(q => !q.IsChapterIntro).Select(q => (IQuestionRO)q.LogicQuestion).ToArray();
        }

        static IdxChangeEventArgs Next()
        {
            IdxChangeEventArgs args = IdxChangeEventArgs.CreateEmptyArgs();
            args.NavDir = eNavDir.Next;
            return args;
        }

        [Fact]
        public void AnInterviewRunsPageByPageIsSavedAndUploadedToTheServer()
        {
            Surveyor surveyor = new Surveyor("Ann", "Acme", "ann");
            surveyor.ID = Guid.NewGuid();
            // the survey's quotas as a sync brings them to the device
            Assert.True(UILogic.ReloadSurveyQuotasFromServer(mSurvey.ID, false));
            PocketSurvey engine = new PocketSurvey();
            string error;
            Assert.True(engine.Init(mSurvey, surveyor, null, null, null, 0, "test", out error), error);

            // a new subject, as the question form starts it
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            engine.RunSurveyInitScript(true);
            engine.RunSurveyStartScript();
            Navigate(engine, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
            Assert.Equal(new[] { mSurvey.Questions[0] }, OnPage(engine));
            engine.SetSubjectAnswerData(0, "1", null, null);
            Navigate(engine, Next());
            Assert.Equal(new[] { mSurvey.Questions[1] }, OnPage(engine));
            engine.SetSubjectAnswerData(1, "fresh bread", null, null);
            Assert.Equal(-2, Navigate(engine, Next()));

            // finished as the question form finishes it
            engine.SubjectEnded(eEndReason.Submit);
            string bucketXml;
            BucketSubject[] buckets = engine.UpdateBucketsForSubject(false, false, false, engine.CurrentSubject.GetDisplayDeviceIndex(), true, out bucketXml);
            Assert.Equal(1, Assert.Single(buckets).BucketID);
            int id = engine.RecordCurrentSubjectAnswers(true, true, true, false, false, "Submit", buckets, bucketXml);

            Subject saved = ResultsDAL.DAL.GetSubject(mSurvey.ID, Guid.Empty, id, false);
            Assert.True(saved.Completed);
            Assert.Equal(2, saved.SubjectAnswers.Count);
            Assert.Equal(mSurvey.Questions[0].Answers[1].ID, ((SubjectAnswer)saved.SubjectAnswers[0]).IDAnswer);
            Assert.Equal("fresh bread", ((SubjectAnswer)saved.SubjectAnswers[1]).TextAnswer);

            bool noCredits;
            Assert.True(UploadMgr.UploadDataToServer(mSurvey.ID, surveyor, out noCredits, out error), error);

            Assert.Single(Directory.GetFiles(Path.Combine(mServerDir, "results", mSurvey.ID.ToString()), "*.xml"));
            // the server counts the subject in its quota, and live quotas bring the count back
            Assert.True(engine.ReloadQuotas());
            Assert.Equal(1, Assert.Single(engine.Buckets).CountCurr);
            Assert.Null(ResultsDAL.DAL.GetSubject(mSurvey.ID, Guid.Empty, id, false));
        }

        static PocketSurvey StartEngine(Survey inSurvey)
        {
            Surveyor surveyor = new Surveyor("Ann", "Acme", "ann");
            surveyor.ID = Guid.NewGuid();
            PocketSurvey engine = new PocketSurvey();
            string error;
            Assert.True(engine.Init(inSurvey, surveyor, null, null, null, 0, "test", out error), error);
            return engine;
        }

        /// <summary>The position the Location API reports (its settings; empty: none).</summary>
        static void SetDevicePosition(string inLatitude, string inLongitude)
        {
            Environment.SetEnvironmentVariable("LOCATIONAPILIB_LATITUDE", inLatitude);
            Environment.SetEnvironmentVariable("LOCATIONAPILIB_LONGITUDE", inLongitude);
        }

        [Fact]
        public void ANewInterviewTakesTheDevicePositionAndUploadsIt()
        {
            Assert.True(UILogic.ReloadSurveyQuotasFromServer(mSurvey.ID, false));
            PocketSurvey engine = StartEngine(mSurvey);

            // a device without a position: the new subject has none
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            Thread.Sleep(500);
            Assert.True(double.IsNaN(engine.CurrentSubject.Latitude));

            SetDevicePosition("32.0853", "34.7818");
            try
            {
                engine.ResetWithoutSurveyInitScript(true, null, null, false);
                for (int i = 0; i < 50 && double.IsNaN(engine.CurrentSubject.Latitude); i++)
                    Thread.Sleep(100);
                engine.SubjectEnded(eEndReason.Submit);
                string bucketXml;
                BucketSubject[] buckets = engine.UpdateBucketsForSubject(false, false, false, engine.CurrentSubject.GetDisplayDeviceIndex(), true, out bucketXml);
                int id = engine.RecordCurrentSubjectAnswers(true, true, true, false, false, "Submit", buckets, bucketXml);

                Subject saved = ResultsDAL.DAL.GetSubject(mSurvey.ID, Guid.Empty, id, false);
                Assert.Equal(32.0853, saved.Latitude, 4);
                Assert.Equal(34.7818, saved.Longitude, 4);
                bool noCredits;
                string error;
                Assert.True(UploadMgr.UploadDataToServer(mSurvey.ID, engine.Surveyor, out noCredits, out error), error);
                string uploaded = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(mServerDir, "results", mSurvey.ID.ToString()), "*.xml")));
                Assert.Contains("<Latitude>32.0853</Latitude>", uploaded);
            }
            finally
            {
                SetDevicePosition(string.Empty, string.Empty);
            }
        }

        [Fact]
        public void ANewSubjectKeepsTheDevicesUTCOffset()
        {
            PocketSurvey engine = StartEngine(mSurvey);
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            Assert.Equal((short)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes, engine.CurrentSubject.OrigUTCMins);
        }

        [Fact]
        public void TheWebcamFormTakesAPhotoIntoTheAttachmentFile()
        {
            PocketSurvey engine = StartEngine(mSurvey);
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            string path = UILogic.GetSubjectAttachFileName("jpg");
            // the user presses Capture
            System.Windows.Forms.Timer press = new System.Windows.Forms.Timer { Interval = 200 };
            press.Tick += delegate
            {
                Form form = Application.OpenForms.OfType<DS_WebCamForm2>().FirstOrDefault();
                if (form != null)
                {
                    press.Stop();
                    ((Button)typeof(DS_WebCamForm2).GetField("btnCapture", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                }
            };
            press.Start();
            bool attachedFile;
            string fileName;

            Assert.True(DS_WebCamForm2.ShowWebCamForm(null, engine, null, null, path, eCollectType.Picture, out attachedFile, out fileName));
            Assert.False(attachedFile);
            using (Image photo = Image.FromStream(new MemoryStream(File.ReadAllBytes(path))))
                Assert.True(photo.Width > 1 && photo.Height > 1);
        }

        [Fact]
        public void AScriptEmailGoesThroughTheServerAndTheScriptHearsItsTicket()
        {
            UserLogicContents contents = new UserLogicContents();
            contents.Items = new HData[0];
            contents.Source = "var heard = ''; function JSDBLInitAllScript() { } function OnSendEmailResult(t, r, e) { heard = t + ':' + r; }";
            string source;
            GenSerializer.SerializeObjectToString(contents, out source);
            mSurvey.ULSource = source;
            PocketSurvey engine = StartEngine(mSurvey);
            JSUserLogic logic = (JSUserLogic)engine.UserLogic;

            string ticket = engine.SendEmail("smtp", "Visit", "ann@acme.test", "boss@acme.test", "", "", "The shop was open.", false);
            for (int i = 0; i < 50 && (string)logic.Scope.Get("heard", logic.Scope) == ""; i++)
                Thread.Sleep(100);

            Assert.Equal(ticket + ":true", logic.Scope.Get("heard", logic.Scope));
            string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(mServerDir, "mail"))));
            Assert.Contains("To: boss@acme.test", mail);
            Assert.Contains("Subject: Visit", mail);
        }


        /// <summary>An interview of the logged-in surveyor, answered and saved (finished or not) as the question form saves it.</summary>
        int SaveInterview(bool inCompleted)
        {
            PocketSurvey engine = new PocketSurvey();
            string error;
            Assert.True(engine.Init(mSurvey, UILogic.Instance.Surveyor, null, null, null, 0, "test", out error), error);
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            Navigate(engine, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
            engine.SetSubjectAnswerData(0, "1", null, null);
            return engine.RecordCurrentSubjectAnswers(true, inCompleted, true, true, false, "test", null, null);
        }

        [Fact]
        public void AnUnfinishedInterviewOfAnEarlierLoginIsListedAndUploadedAfterTheNextLogin()
        {
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            int id = SaveInterview(false);
            UILogic.Instance.Kill();

            // logged out and in again: a new surveyor ID for the same user
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            try
            {
                Assert.Equal(id, Assert.Single(ResultsDAL.DAL.GetSubjectHeaders(mSurvey.ID, UILogic.Instance.Surveyor.ID)).ID);
                bool noCredits;
                string error;
                Assert.True(UploadMgr.UploadDataToServer(mSurvey.ID, UILogic.Instance.Surveyor, out noCredits, out error), error);
                Assert.Single(Directory.GetFiles(Path.Combine(mServerDir, "results", mSurvey.ID.ToString()), "*.xml"));
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }

        [Fact]
        public void AResultSavedAfterTheSurveyListCountedItsResultsCountsThere()
        {
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            try
            {
                Assert.Equal(0, UILogic.Instance.GetSurveyResultCount(mSurvey.ID));
                SaveInterview(true);
                Assert.Equal(1, UILogic.Instance.GetSurveyResultCount(mSurvey.ID));
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }

        [Fact]
        public void SyncResultsUploadsTheSubjectsOfEverySurvey()
        {
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            try
            {
                int id = SaveInterview(true);
                Assert.True(UILogic.Instance.SyncResults(true));
                Assert.Single(Directory.GetFiles(Path.Combine(mServerDir, "results", mSurvey.ID.ToString()), "*.xml"));
                Assert.Null(ResultsDAL.DAL.GetSubject(mSurvey.ID, Guid.Empty, id, false));
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }

        [Fact]
        public void ARecordedAnswerAndAnAttachedFileAreStoredAndUploaded()
        {
            mSurvey.AcceptMultimedia = true;
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            try
            {
                PocketSurvey engine = new PocketSurvey();
                string error;
                Assert.True(engine.Init(mSurvey, UILogic.Instance.Surveyor, null, null, null, 0, "test", out error), error);
                engine.ResetWithoutSurveyInitScript(true, null, null, false);
                Navigate(engine, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
                MuMeHolder.MultiMedia.StartCollecting(-1, engine, "1");

                // the answer's recording as the record button makes it: its file, the save as the
                // record form opens, then the sound; and a file the surveyor attaches
                string recording;
                Assert.True(engine.CreateAttachFile("wav", true, ServerClientEnums.eAttachmentType.Sound, "test", out recording, out error), error);
                UILogic.SaveSurveyAndKeepOnRunning(engine, false, false, "Showing Record Form");
                File.WriteAllBytes(recording, new byte[64]);
                string file = Path.Combine(mServerDir, "receipt.txt");
                File.WriteAllText(file, "bread 2.50");
                Assert.True(engine.AttachFileToSubject(file, true, "receipt", "receipt.txt", false, "test", out error), error);

                engine.SetSubjectAnswerData(0, "1", null, null);
                engine.SubjectEnded(eEndReason.Submit);
                int id = engine.RecordCurrentSubjectAnswers(true, true, true, false, false, "Submit", null, null);
                MuMeHolder.MultiMedia.SaveCollection(id, mSurvey.ID, false);
                Assert.Equal(2, ResultsDAL.DAL.GetSubjectAttachments(id).Rows.Count);

                bool noCredits;
                Assert.True(UploadMgr.UploadDataToServer(mSurvey.ID, UILogic.Instance.Surveyor, out noCredits, out error), error);
                Assert.Equal(2, Directory.GetFiles(Path.Combine(mServerDir, "attachments"), "*.dat").Length);
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }

        [Fact]
        public void ACancelledInterviewsProgressReportReachesTheServer()
        {
            Surveyor surveyor = new Surveyor("Ann", "Acme", "ann");
            UILogic.Instance.Init(surveyor);
            try
            {
                PocketSurvey engine = new PocketSurvey();
                string error;
                Assert.True(engine.Init(mSurvey, surveyor, null, null, null, 0, "test", out error), error);
                engine.ResetWithoutSurveyInitScript(true, null, null, false);

                // reported as the client reports a cancelled interview it deletes
                Assert.True(UploadMgr.AddSubjectProgressReport(engine.CurrentSubject, true));
                MiscDataMgr.Manager.UploadData();

                // the server keeps what it got in its logs (the client's own timer may have sent it)
                string reports = Path.Combine(mServerDir, "logs", "SubjectProgressReports");
                string expected = "STG_WebServices\">" + engine.CurrentSubject.UniqueNum + "</UniqueNum>";
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!(Directory.Exists(reports) && Directory.GetFiles(reports).Any(f => File.ReadAllText(f).Contains(expected))) && DateTime.Now < end)
                    System.Threading.Thread.Sleep(50);
                Assert.Contains(expected, string.Concat(Directory.GetFiles(reports).Select(File.ReadAllText)));
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }
    }
}
