using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Server;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    /// <summary>The client's interviews end to end: run, saved, uploaded to the stand-in server.</summary>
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
            Question single = AddQuestion(mSurvey, chapter, eQuestionType.eqtAmerican, "Did you buy?", new[] { "Yes", "No" }, new string[0]);
            Question free = AddQuestion(mSurvey, chapter, eQuestionType.eqtFreeText, "What?", new string[0], new string[0]);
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

            int port;
            mHost = StartServer(mServerDir, new[] { new[] { "ann", "secret", mSurvey.ID.ToString() } }, out port, mSurvey);
            ConnectClients(port);
        }

        public void Dispose()
        {
            mHost.Dispose();
            Directory.Delete(mServerDir, true);
            SetClientLoad(mClientLoad);
        }

        /// <summary>The survey's results the server keeps.</summary>
        string[] Results()
        {
            return Directory.GetFiles(Path.Combine(mServerDir, "results", mSurvey.ID.ToString()), "*.xml");
        }

        static IQuestionRO[] OnPage(PocketSurvey inEngine)
        {
            return inEngine.CurrPage.GetAllQuestions().Where(q => !q.IsChapterIntro).Select(q => (IQuestionRO)q.LogicQuestion).ToArray();
        }

        [Fact]
        public void AnInterviewRunsPageByPageIsSavedAndUploadedToTheServer()
        {
            // the survey's quotas as a sync brings them to the device
            Assert.True(UILogic.ReloadSurveyQuotasFromServer(mSurvey.ID, false));
            PocketSurvey engine = StartEngine(mSurvey);

            // a new subject, as the question form starts it
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            engine.RunSurveyInitScript(true);
            engine.RunSurveyStartScript();
            Navigate(engine, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
            Assert.Equal(new[] { mSurvey.Questions[0] }, OnPage(engine));
            engine.SetSubjectAnswerData(0, "1", null, null);
            IdxChangeEventArgs args;
            Navigate(engine, eNavDir.Next, out args);
            Assert.Equal(new[] { mSurvey.Questions[1] }, OnPage(engine));
            engine.SetSubjectAnswerData(1, "fresh bread", null, null);
            Assert.Equal(-2, Navigate(engine, eNavDir.Next, out args));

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

            Upload(mSurvey.ID, engine.Surveyor);

            Assert.Single(Results());
            // the server counts the subject in its quota, and live quotas bring the count back
            Assert.True(engine.ReloadQuotas());
            Assert.Equal(1, Assert.Single(engine.Buckets).CountCurr);
            Assert.Null(ResultsDAL.DAL.GetSubject(mSurvey.ID, Guid.Empty, id, false));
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
                Upload(mSurvey.ID, engine.Surveyor);
                string uploaded = File.ReadAllText(Assert.Single(Results()));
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
            mSurvey.ULSource = ScriptSource("var heard = ''; function JSDBLInitAllScript() { } function OnSendEmailResult(t, r, e) { heard = t + ':' + r; }");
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


        /// <summary>An interview of the logged-in surveyor, saved as the question form saves it.</summary>
        int SaveInterview(bool inCompleted)
        {
            PocketSurvey engine = StartEngine(mSurvey, UILogic.Instance.Surveyor);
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
                Upload(mSurvey.ID, UILogic.Instance.Surveyor);
                Assert.Single(Results());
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
                Assert.Single(Results());
                Assert.Null(ResultsDAL.DAL.GetSubject(mSurvey.ID, Guid.Empty, id, false));
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }

        [Fact]
        public void ASavedResultsViewShowsAYesNoAnswerAsItsWordAndADateAnswerAsADate()
        {
            Question fresh = AddQuestion(mSurvey, mSurvey.RootChapter.Chapters[0], eQuestionType.eqtYesNo, "Fresh today?", new string[0], new string[0]);
            fresh.YesCoding = "1";
            fresh.NoCoding = "0";
            AddQuestion(mSurvey, mSurvey.RootChapter.Chapters[0], eQuestionType.eqtDateTime, "Best before?", new string[0], new string[0]);
            // the view's score table heads its columns with the scores' names
            mSurvey.RootScore.Name = "Total";
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            try
            {
                PocketSurvey engine = StartEngine(mSurvey, UILogic.Instance.Surveyor);
                engine.ResetWithoutSurveyInitScript(true, null, null, false);
                Navigate(engine, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
                engine.SetSubjectAnswerData(2, "1", null, null);
                engine.SetSubjectAnswerData(3, new DateTime(2026, 12, 18).ToFileTimeUtc().ToString(), null, null);
                engine.RecordCurrentSubjectAnswers(true, true, true, false, false, "Submit", null, null);

                // the result view's HTML, as the saved results' list opens it
                string title;
                string html = UILogic.GetResultHTML(mSurvey, null, Assert.Single(ResultsDAL.DAL.GetSubjectHeaders(mSurvey.ID, UILogic.Instance.Surveyor.ID)), null, out title);
                Assert.Contains("<td>(3) Fresh today?</td><td>Yes</td>", html);
                Assert.Contains("<td>(4) Best before?</td><td>" + new DateTime(2026, 12, 18).ToShortDateString() + "</td>", html);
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
                PocketSurvey engine = StartEngine(mSurvey, UILogic.Instance.Surveyor);
                engine.ResetWithoutSurveyInitScript(true, null, null, false);
                Navigate(engine, IdxChangeEventArgs.CreateStartOfSurveyEventArg());
                string error;
                MuMeHolder.MultiMedia.StartCollecting(-1, engine, "1");

                // a recording as the record button makes it (file, save as its form opens, sound), an attached file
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

                Upload(mSurvey.ID, UILogic.Instance.Surveyor);
                Assert.Equal(2, Directory.GetFiles(Path.Combine(mServerDir, "attachments"), "*.dat").Length);
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }

        [Fact]
        public void TheMainFormBuildsItsListsForASurveyWithoutAssignings()
        {
            UILogic.Instance.Init(new Surveyor("Ann", "Acme", "ann"));
            try
            {
                // no sync brought this survey's assignings: the assigned list stays empty
                SelectSurveyFormV2.Form(false);
                MainFormV2 form = MainFormV2.Form(StartEngine(mSurvey, UILogic.Instance.Surveyor), false);
                typeof(MainFormV2).GetMethod("BuildAssigningsTab", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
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
                PocketSurvey engine = StartEngine(mSurvey, surveyor);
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

        [Fact]
        public void AProgressReportReachesTheServerBesideAStoredReportCutShortWhichIsKept()
        {
            Surveyor surveyor = new Surveyor("Ann", "Acme", "ann");
            UILogic.Instance.Init(surveyor);
            try
            {
                PocketSurvey engine = StartEngine(mSurvey, surveyor);
                engine.ResetWithoutSurveyInitScript(true, null, null, false);

                // a queued report whose text was cut short, then the report of a cancelled interview
                MiscDataMgr.BaseMiscData cut = new MiscDataMgr.BaseMiscData();
                cut.Type = (int)MiscDataMgr.eMiscDataType.SubjectProgressReport;
                cut.DateInserted = DateTime.Now;
                cut.UserID = "ann";
                cut.DataXML = "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<CAPISubjectProgressReportWire xmlns:xsi=";
                Assert.True(ResultsDAL.DAL.WriteMiscData(cut, surveyor.ID));
                Assert.True(UploadMgr.AddSubjectProgressReport(engine.CurrentSubject, true));
                MiscDataMgr.Manager.UploadData();

                string reports = Path.Combine(mServerDir, "logs", "SubjectProgressReports");
                string expected = "STG_WebServices\">" + engine.CurrentSubject.UniqueNum + "</UniqueNum>";
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!(Directory.Exists(reports) && Directory.GetFiles(reports).Any(f => File.ReadAllText(f).Contains(expected))
                    && ResultsDAL.DAL.GetMiscDataCount(null, surveyor.ID) == 1) && DateTime.Now < end)
                    System.Threading.Thread.Sleep(50);
                Assert.True(Directory.Exists(reports));
                Assert.Contains(expected, string.Concat(Directory.GetFiles(reports).Select(File.ReadAllText)));
                // the one cut short is not taken as sent: it stays queued
                Assert.Equal(1, ResultsDAL.DAL.GetMiscDataCount(null, surveyor.ID));
                ResultsDAL.DAL.DeleteMiscData(ResultsDAL.DAL.GetMiscDataRange(null, surveyor.ID).ToArray(), surveyor.ID);
            }
            finally
            {
                UILogic.Instance.Kill();
            }
        }
    }
}
