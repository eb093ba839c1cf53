using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using Xunit;

namespace SurveyToGo.Tests
{
    public class EngineTests
    {
        #region Randomizers
        [Fact]
        public void ListRandomizer_KeepsEveryItemOnceAndRepeatsWithTheSameSeed()
        {
            List<int> first = Enumerable.Range(1, 20).ToList();
            List<int> second = Enumerable.Range(1, 20).ToList();

            ListRandomizer<int>.Randomize(first, new Random(7));
            ListRandomizer<int>.Randomize(second, new Random(7));

            Assert.Equal(Enumerable.Range(1, 20), first.OrderBy(i => i));
            Assert.Equal(first, second);
            Assert.NotEqual(Enumerable.Range(1, 20), first);
        }

        [Fact]
        public void CyclicRandomize_RotatesToTheDrawnStartAndRepeatsWithTheSameSeed()
        {
            List<string> list = new List<string> { "a", "b", "c", "d", "e" };
            string[] array = { "a", "b", "c", "d", "e" };
            int listStart, arrayStart;

            ListRandomizer<string>.CyclicRandomize(list, new Random(3), out listStart);
            ListRandomizer<string>.CyclicRandomize(array, new Random(3), out arrayStart);

            Assert.Equal(listStart, arrayStart);
            string[] expected = Enumerable.Range(0, 5).Select(i => "abcde"[(listStart + i) % 5].ToString()).ToArray();
            Assert.Equal(expected, list);
            Assert.Equal(expected, array);
        }

        [Fact]
        public void CyclicRandomize_OfAnEmptyListGivesNoStart()
        {
            int start;
            ListRandomizer<int>.CyclicRandomize(new List<int>(), new Random(1), out start);
            Assert.Equal(-1, start);
        }
        #endregion

        #region ExecuteData
        [Fact]
        public void ExecuteData_SavesNavigationRandomsSkippedQuotasAndTimersToXmlAndReadsThemBack()
        {
            ExecuteData data = new ExecuteData(null);
            data.RandomSeed = 1234;
            data.NavigationData.PushNavigationEvent(new NavigationEvent(2, "1"));
            data.NavigationData.PushNavigationEvent(new NavigationEvent(5, "1;3"));
            data.SetIterationRandom(9, new[] { 2, 0, 1 });
            data.SetScaleRandom(4, new[] { 3, 1, 2, 0 }, true);
            Assert.True(data.SetSkippedQuota(17));
            data.TimerInfo.SetTimer("Reminder", new TimersInfo.TimerInfo { Key = "Reminder", TimeoutMS = 1500, Reactivate = true, Enabled = true });

            string xml = data.Serialize();
            ExecuteData loaded = ExecuteData.Deserialize(xml, null);

            Assert.Equal(1234, loaded.RandomSeed);
            NavigationEvent last = loaded.NavigationData.PopNavigationEvent();
            Assert.Equal(5, last.PageIndex);
            Assert.Equal("1;3", last.IterationValue);
            Assert.Equal(2, loaded.NavigationData.PopNavigationEvent().PageIndex);
            Assert.True(loaded.NavigationData.IsEmpty);
            Assert.Equal(new[] { 2, 0, 1 }, loaded.GetIterationRandom(9));
            bool groupRandom;
            Assert.Equal(new[] { 3, 1, 2, 0 }, loaded.GetScaleRandom(4, out groupRandom));
            Assert.True(groupRandom);
            Assert.True(loaded.IsSkippedQuota(17));
            Assert.False(loaded.IsSkippedQuota(18));
            TimersInfo.TimerInfo timer = loaded.TimerInfo.GetTimer("reminder");
            Assert.Equal(1500, timer.TimeoutMS);
            Assert.True(timer.Reactivate);
            Assert.True(timer.Enabled);
        }

        [Fact]
        public void ExecuteData_SkipsAQuotaOnlyOnce()
        {
            ExecuteData data = new ExecuteData(null);
            Assert.True(data.SetSkippedQuota(3));
            Assert.False(data.SetSkippedQuota(3));
        }

        [Fact]
        public void ExecuteData_RemovesAScaleOrderSetToNull()
        {
            ExecuteData data = new ExecuteData(null);
            data.SetScaleRandom(4, new[] { 1, 0 }, true);
            data.SetScaleRandom(4, null, false);

            bool groupRandom;
            Assert.Null(ExecuteData.Deserialize(data.Serialize(), null).GetScaleRandom(4, out groupRandom));
            Assert.False(groupRandom);
        }

        [Fact]
        public void ExecuteData_SavesTheStartTheNewestSetAndTheNewestNotSetLocationLines()
        {
            ExecuteData data = new ExecuteData(null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectStartedWithoutLocation, "start", null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectLocationWasSet, "set 1", null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectLocationWasSet, "set 2", null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectLocationWasNotSet, "not set 1", null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectLocationWasNotSet, "not set 2", null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectLocationWasNotSet, "not set 3", null);
            data.AddLocationLogLine(LocationLogEntry.eLocationLogAction.SubjectLocationWasSet, "set 3", null);

            ExecuteData loaded = ExecuteData.Deserialize(data.Serialize(), null);

            Assert.Equal(new[] { "start", "not set 1", "not set 2", "not set 3", "set 3" }, loaded.LocationLogLines.Select(l => l.Comment));
        }

        [Fact]
        public void GPSSetAnswer_SkipsALeadingEmptyLocationAndStoresTheNextOne()
        {
            Survey survey = new Survey();
            survey.Questions.AddNew(eQuestionType.eqtGPSQuestion).SetVariableName("Where", false, false);
            ExecuteEngine engine = TestSettings.StartEngine(survey);
            engine.ResetWithoutSurveyInitScript(true, null, null, false);

            engine.GPSSetAnswer(0, null, null, new SimpleCoordinatesImpl(new DegreesMinutesSeconds(34.78), new DegreesMinutesSeconds(32.08), "Main St", false));

            SubjectAnswer answer = engine.GetQuestionByIdx(0).CurrSubjectAnswer;
            Assert.False(answer.IsNullAnswer);
            Assert.Equal("Main St", answer.AdditionalTextRaw);
        }

        [Fact]
        public void ULValues_MatchesAStringFilterInLowerCaseWithSpaces()
        {
            Survey survey = new Survey();
            survey.Questions.AddNew(eQuestionType.eqtNumeric).ULValue = "Red";
            survey.Questions.AddNew(eQuestionType.eqtNumeric).ULValue = "Blue";
            ExecuteEngine engine = TestSettings.StartEngine(survey);

            int[] found = new ULValuesImpl(engine).GetQuesByULValueAny(false, new DVar[] { " red " }, new DVar[0], new DVar[0]);

            Assert.Equal(new[] { 1 }, found);
        }
        #endregion

        #region QCUtils
        private static bool IsFlagged(Subject inSubject, eQualityControlFlagNew inFlag)
        {
            return (inSubject.QualityControlFlagNew & (long)inFlag) != 0;
        }

        [Fact]
        public void QCUtils_FlagsByAnswerCodeOnlyAboveThePercentage()
        {
            QCUtils.QCCounters counters = new QCUtils.QCCounters { AnswerCodeRelevantQuestions = 5, CodedQuestions = 3 };
            Survey survey = new Survey();
            Subject atThreshold = new Subject();
            Subject aboveThreshold = new Subject();

            survey.FlagByAnswerCodePrecentage = 60;
            QCUtils.FlagSurveyWithCounters(new TestEngine(survey, atThreshold), QCUtils.eSurveyQualityControlQuestionFlags.AnswerCode, counters);
            survey.FlagByAnswerCodePrecentage = 50;
            QCUtils.FlagSurveyWithCounters(new TestEngine(survey, aboveThreshold), QCUtils.eSurveyQualityControlQuestionFlags.AnswerCode, counters);

            Assert.False(QCUtils.IsSubjectFlagedWithAnyFlag(atThreshold));
            Assert.True(IsFlagged(aboveThreshold, eQualityControlFlagNew.ByAnswerCode));
            Assert.Equal(3, aboveThreshold.CustomColumns.GetInt(SubjectCustomColumns.eInterviewExtraField.TrackedAnswerCodeNum, 0));
        }

        [Fact]
        public void QCUtils_FlagsByPartialRacingAsATruncatedPercentOrAsACount()
        {
            QCUtils.QCCounters counters = new QCUtils.QCCounters { PartialRacingCount = 2, PartialRacingTotal = 3 };
            Survey survey = new Survey();
            Subject byPercent = new Subject();
            Subject byCount = new Subject();

            survey.FlagByPartialRacingType = eFlagByPartialRacingType.Percent;
            survey.FlagByPartialRacingCount = 67;
            QCUtils.FlagSurveyWithCounters(new TestEngine(survey, byPercent), QCUtils.eSurveyQualityControlQuestionFlags.QuestionAnsweredTooFast, counters);
            survey.FlagByPartialRacingType = eFlagByPartialRacingType.Total;
            survey.FlagByPartialRacingCount = 2;
            QCUtils.FlagSurveyWithCounters(new TestEngine(survey, byCount), QCUtils.eSurveyQualityControlQuestionFlags.QuestionAnsweredTooFast, counters);

            Assert.Equal(66, counters.PercentageOfQuestionsAnsweredInLessThanXSecond);
            Assert.False(QCUtils.IsSubjectFlagedWithAnyFlag(byPercent));
            Assert.True(IsFlagged(byCount, eQualityControlFlagNew.FlaggedByPartialRacing));
        }

        [Fact]
        public void QCUtils_ScriptFlagSetsTheScriptBitAndComment()
        {
            Subject subject = new Subject();
            QCUtils.FlagInterview("checked by script", new TestEngine(new Survey(), subject));

            Assert.True(IsFlagged(subject, eQualityControlFlagNew.ByScript));
            Assert.Equal(eQualityControlFlag.ByScript, subject.QualityControlFlag);
            Assert.Equal("checked by script", subject.FlaggedByScriptComment);
        }

        [Fact]
        public void QCUtils_SurveyFlagsSnapshotCarriesTheReviewFlag()
        {
            QCUtils.QCSurveyFlags flags = new QCUtils.QCSurveyFlags((long)eQualityControlFlagNew.ByReview, null);

            Assert.True(flags.ByReview);
            Assert.False(flags.ByScript);
        }
        #endregion
    }
}
