using System;
using System.IO;
using Lorbenix.GenericLib;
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
            UserLogicContents contents = new UserLogicContents();
            contents.Items = new HData[0];
            contents.Source = inScript;
            string source;
            GenSerializer.SerializeObjectToString(contents, out source);

            Survey survey = new Survey();
            survey.ID = Guid.NewGuid();
            survey.ULSource = source;
            Surveyor surveyor = new Surveyor("Surveyor", "Org", "user1");
            surveyor.ID = Guid.NewGuid();

            PocketSurvey engine = new PocketSurvey();
            engine.Init(survey, surveyor, null, null, null, 0, "test", out outError);
            return engine;
        }

        [Fact]
        public void AJavaScriptSurveyRunsItsScriptWithTheScriptApiAsGlobals()
        {
            string error;
            PocketSurvey engine = NewEngine("var seenIdx = -5; function JSDBLInitAllScript() { seenIdx = GetQuesIdx(); }", out error);

            Assert.True(string.IsNullOrEmpty(error), error);
            JSUserLogic logic = (JSUserLogic)engine.UserLogic;
            Assert.Equal((double)((JSUserLogicImpl)logic.GetUA()).GetQuesIdx(), logic.Scope.Get("seenIdx", logic.Scope));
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
    }
}
