using System;
using System.IO;
using Lorbenix.GenericLib;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Impl;
using Xunit;

namespace SurveyToGo.Tests
{
    /// <summary>
    /// The client's interview engine (PocketSurvey) over a survey whose script is JavaScript, the
    /// snapshot of the interview in progress (Persistency) and the results store.
    /// </summary>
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
            UserLogicContents contents = new UserLogicContents();
            contents.Items = new HData[0];
            contents.Source = inScript;
            string source;
            GenSerializer.SerializeObjectToString(contents, out source);

            Survey survey = inSurvey;
            survey.ID = Guid.NewGuid();
            survey.ULSource = source;
            Surveyor surveyor = new Surveyor("Surveyor", "Org", "user1");
            surveyor.ID = Guid.NewGuid();

            ioEngine.Init(survey, surveyor, null, null, null, 0, "test", out outError);
            return ioEngine;
        }

        [Fact]
        public void AJavaScriptSurveyRunsItsScriptWithTheScriptApiAndQuestionsAsGlobals()
        {
            Survey survey = new Survey();
            foreach (string name in new[] { "Q1", "Q2" })
            {
                survey.Questions.AddNew(eQuestionType.eqtNumeric).SetVariableName(name, false, false);
            }
            string error;
            PocketSurvey engine = InitEngine(new PocketSurvey(), survey,
                "var seenIdx = -5; function JSDBLInitAllScript() { SetQuesIdx(Q2); seenIdx = GetQuesIdx(); }", out error);

            Assert.True(string.IsNullOrEmpty(error), error);
            JSUserLogic logic = (JSUserLogic)engine.UserLogic;
            Assert.Equal(2.0, logic.Scope.Get("seenIdx", logic.Scope));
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

        [Fact]
        public void ADimensionsSurveyGoesForwardAndBackThroughItsScript()
        {
            Survey survey = new Survey();
            survey.RunAsDimensions = true;
            DimScript main = new DimScript();
            int pos = 0;
            foreach (string name in new[] { "Q1", "Q2" })
            {
                Question q = survey.Questions.AddNew(eQuestionType.eqtNumeric);
                q.ShortID = name;
                q.SetVariableName(name, false, false);
                main.Operations.Add(new DimScriptOp { Pos = pos, OpCode = eDimOpCode.scPushVariable, Line = pos + 1, Operands = new[] { new DimOperand(name) } });
                main.Operations.Add(new DimScriptOp { Pos = pos + 1, OpCode = eDimOpCode.scCallMethod, Line = pos + 1,
                    Operands = new[] { new DimOperand("Ask"), new DimOperand(0), new DimOperand(0), new DimOperand(false) } });
                pos += 2;
            }
            DimScriptDocument doc = new DimScriptDocument { MainScript = main };
            doc.Questions.Add("Q1");
            doc.Questions.Add("Q2");
            int length;
            byte[] ops = doc.SerializeB(false, out length);
            survey.MDDScriptOps = Convert.ToBase64String(ops, 0, length);
            string error;
            ScriptablePocketSurvey engine = (ScriptablePocketSurvey)InitEngine(new ScriptablePocketSurvey(null), survey, "function JSDBLInitAllScript() { }", out error);
            engine.CurrentSubject = new Subject(-1, survey.ID, engine.Surveyor.ID);

            Assert.Equal(-6, engine.BeforeUpdatePageIndex(IdxChangeEventArgs.CreateStartOfSurveyEventArg()));
            Assert.Equal("Q1", engine.Runner.CurrQuestions[0].FullName);
            engine.BeforeUpdatePageIndex(IdxChangeEventArgs.CreateStartOfSurveyEventArg());
            Assert.Equal("Q2", engine.Runner.CurrQuestions[0].FullName);
            IdxChangeEventArgs back = IdxChangeEventArgs.CreateEmptyArgs();
            back.NavDir = eNavDir.Back;
            Assert.Equal(-6, engine.BeforeUpdatePageIndex(back));
            Assert.Equal("Q1", engine.Runner.CurrQuestions[0].FullName);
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
    }
}
