using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.QuestionsGUI;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    /// <summary>The client's interview engine (PocketSurvey) over JavaScript and Dimensions surveys.</summary>
    public class PocketSurveyTests
    {
        static readonly string sDir = Path.Combine(Path.GetTempPath(), "PocketSurveyTests_" + Guid.NewGuid().ToString("N"));

        static PocketSurveyTests()
        {
            DBConnection.Init("Data Source=" + Path.Combine(sDir, "MainDB.sdf"));
            GenInfo.PersistencyPath = Path.Combine(sDir, "Persistency");
        }

        static PocketSurvey NewEngine(string inScript, out string outError)
        {
            return InitEngine(new PocketSurvey(), new Survey(), inScript, out outError);
        }

        static PocketSurvey InitEngine(PocketSurvey ioEngine, Survey inSurvey, string inScript, out string outError)
        {
            Survey survey = inSurvey;
            survey.ID = Guid.NewGuid();
            survey.ULSource = ScriptSource(inScript);
            Surveyor surveyor = new Surveyor("Surveyor", "Org", "user1");
            surveyor.ID = Guid.NewGuid();

            ioEngine.Init(survey, surveyor, null, null, null, 0, "test", out outError);
            return ioEngine;
        }

        [Fact]
        public void AJavaScriptSurveysPromptAndQuestionsShowInTheQuestionFormAndTheirAnswersSetQuestions()
        {
            Survey survey = new Survey();
            foreach (string name in new[] { "Q1", "Q2" })
            {
                survey.Questions.AddNew(eQuestionType.eqtNumeric).SetVariableName(name, false, false);
            }
            string error;
            PocketSurvey engine = InitEngine(new PocketSurvey(), survey, "function JSDBLInitAllScript() { }" +
                " function StartSurvey() { Prompt('Welcome'); if (Ask('Visited today?', 2) == 2) SetAnswer(Q1, 5); AsyncAsk('t1', 'Coffee?', 2); }" +
                " function OnAskResult(ticket, result) { if (ticket == 't1' && result == 2) SetAnswer(Q2, 3); }", out error);
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            int shown = 0;
            using (QuestionFormV2 form = new QuestionFormV2())
            using (Timer press = new Timer { Interval = 50 })
            {
                typeof(QuestionFormV2).GetField("mPocketSurvey", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, engine);
                engine.QuestionForm = form;
                // the surveyor presses Yes (OK) in each message box
                press.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        shown++;
                        box.DialogResult = DialogResult.Yes;
                    }
                };
                press.Start();
                engine.RunSurveyInitScript();
            }

            Assert.Equal(3, shown);
            Assert.Equal(5, engine.GetQuestionByIdx(0).CurrSubjectAnswer.DecAnswer);
            Assert.Equal(3, engine.GetQuestionByIdx(1).CurrSubjectAnswer.DecAnswer);
        }

        [Fact]
        public void AScriptWithoutItsInitFunctionIsNotLoaded()
        {
            string error;
            NewEngine("function StartSurvey() { }", out error);

            Assert.Contains("JSDBLInitAllScript", error);
        }

        [Fact]
        public void ACallbackInItsNewFormIsPreferredAndTheOldFormStillServes()
        {
            string error;
            PocketSurvey newForm = NewEngine("function JSDBLInitAllScript() { } function OnGetImageWatermark(path, name) { return 'new ' + name; }", out error);
            PocketSurvey oldForm = NewEngine("function JSDBLInitAllScript() { } function OnGetImageWatermark(q, path, name) { return 'old ' + q + ' ' + name; }", out error);

            Assert.Equal("new a.jpg", ((JSUserLogic)newForm.UserLogic).OnGetImageWatermark(0, "c:\\a.jpg", "a.jpg"));
            Assert.Equal("old 1 a.jpg", ((JSUserLogic)oldForm.UserLogic).OnGetImageWatermark(0, "c:\\a.jpg", "a.jpg"));
        }

        [Fact]
        public void OnlyTheScriptsOwnCancelIsTakenForAUserLogicCancel()
        {
            string error;
            PocketSurvey engine = NewEngine("function JSDBLInitAllScript() { } function OnPageRendered() { CancelSubject(); }", out error);

            // the user's Stop, then No, asks ULCancel: it must not delete a modified result
            Assert.False(engine.ULCancel);
            engine.SendRenderCurrPage();
            Assert.True(engine.ULCancel);
        }

        [Fact]
        public void ALanguageChosenOutsideAnInterviewIsTheNextInterviewsLanguage()
        {
            Survey survey = BuildSurvey();
            SurveyLanguage french = survey.SurveyLanguages.GetByNetCode("fr-FR");
            string error;
            PocketSurvey engine = InitEngine(new PocketSurvey(), survey, "function JSDBLInitAllScript() { }", out error);

            // as the survey's main form sets it, before any subject
            Assert.True(engine.SetCurrentLanguage(french.LangID));
            engine.ResetWithoutSurveyInitScript(true, null, null, false);

            Assert.Equal("French[fr-FR]", engine.CurrentSubject.CustomColumns.GetString(SubjectCustomColumns.eColumns.LastUsedLanguage));
        }

        [Fact]
        public void AnInterviewInProgressIsKeptAsASnapshotUntilItIsSaved()
        {
            string error;
            PocketSurvey engine = NewEngine("function JSDBLInitAllScript() { }", out error);
            Subject subject = new Subject(-1, engine.Survey.ID, engine.Surveyor.ID);
            subject.mName = "Respondent";
            subject.InitSubjectAnswers();
            subject.InitSubjectScores();
            subject.InitSubjectLocation();
            engine.CurrentSubject = subject;

            engine.RecordCurrentSubjectAnswers(false, false, true, false, false, "Persistency");

            Assert.True(Persistency.Exists(engine.Survey.ID));
            Subject restored = null;
            Persistency.Load(engine.Survey.ID, ref restored);
            Assert.Equal("Respondent", restored.mName);
            Assert.Equal(engine.Survey.ID, restored.SurveyID);
            Assert.Equal(0, engine.SubjectHeadersCount);

            int subjectID = engine.RecordCurrentSubjectAnswers(true, true, true, true, false, "Submit");

            Assert.True(subjectID > 0);
            Assert.False(Persistency.Exists(engine.Survey.ID));
            Assert.Equal(1, engine.SubjectHeadersCount);
            Assert.True(engine.SubjectHeaders[0].Completed);
        }

        static void AnswerOnPage(PocketSurvey inEngine, decimal inValue)
        {
            ExecuteQuestion question = inEngine.CurrPage.Questions[0];
            SubjectAnswer answer = question.GetSubjectAnswer(null, true);
            answer.DecAnswer = inValue;
            question.SetAnswerNull(false, answer);
        }

        /// <summary>The engine, reset, of inSurvey run as a Dimensions survey by the script inMain, which asks inSurvey's questions.</summary>
        static ScriptablePocketSurvey DimensionsEngine(Survey inSurvey, DimScript inMain)
        {
            inSurvey.RunAsDimensions = true;
            DimScriptDocument doc = new DimScriptDocument { MainScript = inMain };
            foreach (Question q in inSurvey.Questions)
                doc.Questions.Add(q.ShortID);
            int length;
            byte[] ops = doc.SerializeB(false, out length);
            inSurvey.MDDScriptOps = Convert.ToBase64String(ops, 0, length);
            string error;
            ScriptablePocketSurvey engine = (ScriptablePocketSurvey)InitEngine(new ScriptablePocketSurvey(null), inSurvey, "function JSDBLInitAllScript() { }", out error);
            engine.ResetWithoutSurveyInitScript(true, null, null, false);
            return engine;
        }

        [Fact]
        public void ADimensionsSurveyShowsTheScriptsPagesAndEndsWithTheScript()
        {
            // Q1.Ask() : If Q1 < 18 Then Q2.Ask() : Q3.Ask() : Q4.Response.Value = Q3 * 7
            Survey survey = new Survey();
            foreach (string name in new[] { "Q1", "Q2", "Q3", "Q4" })
            {
                Question q = survey.Questions.AddNew(name == "Q2" ? eQuestionType.eqtFreeText : eQuestionType.eqtNumeric);
                q.ID = survey.Questions.Count;
                q.ShortID = name;
                q.SetVariableName(name, false, false);
                q.RangeMax = 100;
                q.NumericPrecision = 3;
            }
            DimScript main = new DimScript();
            Ask(main, "Q1");
            Op(main, eDimOpCode.scPushVariable, "Q1");
            Op(main, eDimOpCode.scPushNumeric, 18);
            Op(main, eDimOpCode.scCmpLess);
            DimScriptOp skip = Op(main, eDimOpCode.scBranchOnFalse, 0);
            Ask(main, "Q2");
            skip.Operands[0] = new DimOperand(main.Operations.Count);
            Ask(main, "Q3");
            Op(main, eDimOpCode.scPushVariable, "Q4");
            Op(main, eDimOpCode.scGetMember, "Response", 0);
            Op(main, eDimOpCode.scPushVariable, "Q3");
            Op(main, eDimOpCode.scPushNumeric, 7);
            Op(main, eDimOpCode.scOpMul);
            Op(main, eDimOpCode.scSetMember, "Value", 0);
            ScriptablePocketSurvey engine = DimensionsEngine(survey, main);
            IdxChangeEventArgs args;

            Assert.Equal(-6, Navigate(engine, eNavDir.Next, out args));
            Assert.Equal("Q1", engine.CurrPage.Questions[0].VarName);
            Assert.Equal(0, engine.CurrentPageIndex);
            Assert.Equal(-6, Navigate(engine, eNavDir.Next, out args));
            Assert.True(args.Cancel && args.CantExitPage);
            Assert.NotEqual(string.Empty, typeof(ExecuteQuestion).GetProperty("ErrorMsg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine.CurrPage.Questions[0]));
            Assert.Equal("Q1", engine.CurrPage.Questions[0].VarName);
            AnswerOnPage(engine, 16);
            Navigate(engine, eNavDir.Next, out args);
            Assert.Equal("Q2", engine.CurrPage.Questions[0].VarName);
            Navigate(engine, eNavDir.Back, out args);
            Assert.Equal("Q1", engine.CurrPage.Questions[0].VarName);
            AnswerOnPage(engine, 30);
            Navigate(engine, eNavDir.Next, out args);
            Assert.Equal("Q3", engine.CurrPage.Questions[0].VarName);
            Assert.Equal(1, engine.CurrentPageIndex);
            AnswerOnPage(engine, 2);
            Assert.Equal(-2, Navigate(engine, eNavDir.Next, out args));

            engine.SubjectEnded(eEndReason.Submit);
            int id = engine.RecordCurrentSubjectAnswers(true, true, true, false, false, "Submit");
            Subject saved = ResultsDAL.DAL.GetSubject(survey.ID, Guid.Empty, id, false);
            Assert.Equal(30, saved.SubjectAnswers.GetAnswerByQuestionIDAndIteration(1, string.Empty).DecAnswer);
            Assert.Equal(14, saved.SubjectAnswers.GetAnswerByQuestionIDAndIteration(4, string.Empty).DecAnswer);
        }

        [Fact]
        public void ADimensionsScriptThatEndsWithAnAskShowsThatPageAndEndsOnTheNextAfterIt()
        {
            // Q1.Ask()
            Survey survey = new Survey();
            Question q = survey.Questions.AddNew(eQuestionType.eqtNumeric);
            q.ShortID = "Q1";
            q.SetVariableName("Q1", false, false);
            q.RangeMax = 100;
            q.NumericPrecision = 3;
            DimScript main = new DimScript();
            Ask(main, "Q1");
            ScriptablePocketSurvey engine = DimensionsEngine(survey, main);
            IdxChangeEventArgs args;

            Assert.Equal(-6, Navigate(engine, eNavDir.Next, out args));
            Assert.Equal("Q1", engine.CurrPage.Questions[0].VarName);
            AnswerOnPage(engine, 5);
            Assert.Equal(-2, Navigate(engine, eNavDir.Next, out args));
        }

        [Fact]
        public void ANewAttachmentFileJoinsTheSubjectsCollectionUntilRemoved()
        {
            string error;
            PocketSurvey engine = NewEngine("function JSDBLInitAllScript() { }", out error);
            engine.CurrentSubject = new Subject(-1, engine.Survey.ID, engine.Surveyor.ID);
            MuMeHolder.MultiMedia.StartCollecting(-1, engine, "1");
            try
            {
                string path;
                Assert.True(engine.CreateAttachFile("jpg", false, ServerClientEnums.eAttachmentType.Picture, "test", out path, out error), error);

                Assert.Equal(1, engine.GetAttachedFilesCount());
                Assert.Equal(path, engine.GetAttachmentByName(Path.GetFileName(path)));
                Assert.True(engine.RemoveAttachment(path, "test"));
                Assert.Equal(0, engine.GetAttachedFilesCount());
            }
            finally
            {
                MuMeHolder.MultiMedia.StopCollecting();
            }
        }

        [Fact]
        public void ARecordingsLengthShowsItsWholeHours()
        {
            Assert.Equal("00:40:00", MuMeHolder.GetDuration(TimeSpan.FromMinutes(40).Ticks));
            Assert.Equal("01:45:30", MuMeHolder.GetDuration(new TimeSpan(1, 45, 30).Ticks));
        }

        [Fact]
        public void AnAttachedCopyIsTheSubjectsOwnFileAndTheUsersFileStays()
        {
            string error;
            PocketSurvey engine = NewEngine("function JSDBLInitAllScript() { }", out error);
            engine.CurrentSubject = new Subject(-1, engine.Survey.ID, engine.Surveyor.ID);
            MuMeHolder.MultiMedia.StartCollecting(-1, engine, "1");
            try
            {
                string file = Path.Combine(Directory.CreateDirectory(sDir).FullName, "receipt.png");
                File.WriteAllText(file, "bread 2.50");
                Assert.True(engine.AttachFileToSubject(file, true, "receipt", null, false, "test", out error), error);

                string copy = Path.Combine(GenInfo.SubjectAttachmentPath, Path.GetFileName(engine.GetAttachmentByName("receipt.png")));
                Assert.Equal("bread 2.50", File.ReadAllText(copy));
                Assert.True(File.Exists(file));
            }
            finally
            {
                MuMeHolder.MultiMedia.StopCollecting();
            }
        }
    }
}
