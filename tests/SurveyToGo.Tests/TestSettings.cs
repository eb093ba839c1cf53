using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Lorbenix.GenericLib;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Server;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Impl;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using Xunit;

// The model's load state (Survey.Loading, Survey.ClientLoad), the web-service settings, the config
// file and GenInfo are process-wide, as in the program: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SurveyToGo.Tests
{
    /// <summary>Setup that several test classes share.</summary>
    internal static class TestSettings
    {
        /// <summary>The stand-in server on a free port over inFolder: Acme's users (name = ID, password, surveys), inSurveys.</summary>
        public static SoapHost StartServer(string inFolder, string[][] inUsers, out int outPort, params Survey[] inSurveys)
        {
            DataSet users = new DataSet();
            DataTable table = users.Tables.Add("Users");
            foreach (string column in new[] { "UserID", "OrgID", "Organization", "UserName", "Password", "FirstName", "LastName", "Surveys" })
                table.Columns.Add(column);
            foreach (string[] user in inUsers)
                table.Rows.Add(user[0], Guid.NewGuid().ToString(), "Acme", user[0], user[1], user[0], "Smith", user[2]);
            Directory.CreateDirectory(Path.Combine(inFolder, "surveys"));
            users.WriteXml(Path.Combine(inFolder, "users.xml"));
            foreach (Survey survey in inSurveys)
            {
                Surveys surveys = new Surveys();
                surveys.Add(survey);
                DataSet data = new DataSet("Survey");
                surveys.SaveToDataSet(ref data);
                data.WriteXml(Path.Combine(inFolder, "surveys", survey.ID + ".srv"), XmlWriteMode.WriteSchema);
            }

            outPort = FreePort();
            SoapHost host = new SoapHost(outPort, inFolder);
            host.Start();
            return host;
        }

        /// <summary>A loopback port free now.</summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>What the login sets up: the web service at the server's address, with ann's header.</summary>
        public static void ConnectClients(int inPort)
        {
            Clients.BaseInit(new StaticKeeper(), new STDLocalSettings(false, false, "http://127.0.0.1:" + inPort + "/ws/", "", "", "", "", true, 0, false, "", "", ""));
            Clients.Init(new UserInfo("Acme", "ann", "secret", string.Empty, 7, "test", -1), eAuthClientType.DataMerge3_Store,
                "7", string.Empty, new ServiceWrapperImpl(Clients.CreateService()), "test", string.Empty);
        }

        /// <summary>The survey's results uploaded by UploadMgr, as the client's sync sends them.</summary>
        public static void Upload(Guid inSurveyID, Surveyor inSurveyor)
        {
            bool noCredits;
            string error;
            Assert.True(UploadMgr.UploadDataToServer(inSurveyID, inSurveyor, out noCredits, out error), error);
        }

        /// <summary>A JavaScript user logic as a survey keeps it in its ULSource.</summary>
        public static string ScriptSource(string inScript)
        {
            UserLogicContents contents = new UserLogicContents();
            contents.Items = new HData[0];
            contents.Source = inScript;
            string source;
            GenSerializer.SerializeObjectToString(contents, out source);
            return source;
        }

        /// <summary>The model's client load state, which the client (UILogic) switches for the whole process.</summary>
        public static void SetClientLoad(bool inClientLoad)
        {
            typeof(Survey).GetField("sClientLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, inClientLoad);
        }

        /// <summary>The client's engine over inSurvey for inSurveyor (or a new surveyor of ann's).</summary>
        public static PocketSurvey StartEngine(Survey inSurvey, Surveyor inSurveyor = null)
        {
            Surveyor surveyor = inSurveyor ?? new Surveyor("Ann", "Acme", "ann") { ID = Guid.NewGuid() };
            PocketSurvey engine = new PocketSurvey();
            string error;
            Assert.True(engine.Init(inSurvey, surveyor, null, null, null, 0, "test", out error), error);
            return engine;
        }

        /// <summary>The form's move: the engine's hook first, then the engine's own move unless the hook made it (-6).</summary>
        public static int Navigate(PocketSurvey inEngine, IdxChangeEventArgs inArgs)
        {
            int result = inEngine.BeforeUpdatePageIndex(inArgs);
            return result != -6 ? inEngine.UpdatePageIndex(inArgs) : result;
        }

        public static int Navigate(PocketSurvey inEngine, eNavDir inDir, out IdxChangeEventArgs outArgs)
        {
            outArgs = IdxChangeEventArgs.CreateEmptyArgs();
            outArgs.NavDir = inDir;
            return Navigate(inEngine, outArgs);
        }

        public static Question AddQuestion(Survey inSurvey, Chapter inChapter, eQuestionType inType, string inText, string[] inAnswers, string[] inTopics)
        {
            Question q = inSurvey.Questions.AddNew(inType);
            q.Chapter = inChapter;
            q.ChapterID = inChapter.ID;
            q.Text = inText;
            for (int i = 0; i < inAnswers.Length; i++)
            {
                Answer a = q.Answers.AddNew();
                a.ID = q.Answers.GetNextAnswerID();
                a.Index = i;
                a.Text = inAnswers[i];
            }
            for (int i = 0; i < inTopics.Length; i++)
            {
                Topic t = q.Topics.AddNew();
                t.ID = q.Topics.GetNextTopicID();
                t.Index = i;
                t.Text = inTopics[i];
            }
            return q;
        }

        /// <summary>A survey in two languages: a chapter, a single choice, a grid, a free text, flags, French texts.</summary>
        public static Survey BuildSurvey()
        {
            Survey survey = new Survey();
            survey.Name = "Shop visit";
            survey.SurveyLanguages.CreateDefaultLanguage();
            SurveyLanguage french = survey.SurveyLanguages.AddNew();
            french.LangID = survey.GetNexLangID();
            french.Name = "French";
            french.LangNetCode = "fr-FR";

            Chapter chapter = survey.RootChapter.Chapters.AddNew();
            chapter.ID = survey.GetNextChapterID();
            chapter.Name = "Visit";
            chapter.Text = "About the visit";

            Question single = AddQuestion(survey, chapter, eQuestionType.eqtAmerican, "Did you buy?", new[] { "Yes", "No" }, new string[0]);
            AddQuestion(survey, chapter, eQuestionType.eqtMultiTopics, "Rate", new[] { "Bad", "Good" }, new[] { "Food", "Service" });
            AddQuestion(survey, chapter, eQuestionType.eqtFreeText, "Comments", new string[0], new string[0]);

            survey.HideBack = true;
            survey.IsSurveyRTL = true;
            survey.AcceptNFC = true;
            survey.UseLastVisitedQuesID = true;
            survey.DontCaptureIP = true;
            survey.CAWIFlipyFlip = eCAWIFlipyFlip.FlipyFlip;
            survey.FlagIfDuredLessThan = 120;
            survey.FlagIfConductedAfter = 21.5;

            Assert.True(survey.SetCurrentLanguageByID(french.LangID));
            single.Answers[0].TranslatedText = "Oui";
            chapter.TranslatedText = "Sur la visite";
            survey.SetTranslatedText(single, "Avez-vous acheté ?", eSurveyTextSubType.PlainText, french.LangID);
            survey.SetCurrentLanguageByID(-1);
            return survey;
        }

        #region Dimensions script
        public static DimScriptOp Op(DimScript ioScript, eDimOpCode inCode, params object[] inOperands)
        {
            DimOperand[] operands = Array.ConvertAll(inOperands, o => o is DimOperand ? (DimOperand)o : new DimOperand(o));
            DimScriptOp op = new DimScriptOp { Pos = ioScript.Operations.Count, OpCode = inCode, Line = ioScript.Operations.Count + 1, Operands = operands };
            ioScript.Operations.Add(op);
            return op;
        }

        public static void Ask(DimScript ioScript, string inName)
        {
            Op(ioScript, eDimOpCode.scPushVariable, inName);
            Op(ioScript, eDimOpCode.scCallMethod, "Ask", 0, 0, false);
        }
        #endregion
    }
}
