using System.Data;
using System.IO;
using System.Xml;
using SurveyToGo.Logic;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    public class SurveyModelTests
    {
        private static void AssertSameSurvey(Survey inExpected, Survey inLoaded)
        {
            Assert.Equal(inExpected.ID, inLoaded.ID);
            Assert.Equal("Shop visit", inLoaded.Name);
            Assert.Equal(2, inLoaded.SurveyLanguages.Count);
            SurveyLanguage french = inLoaded.SurveyLanguages.GetByNetCode("fr-FR");
            Assert.NotNull(french);

            Assert.Equal(1, inLoaded.RootChapter.Chapters.Count);
            Chapter chapter = inLoaded.RootChapter.Chapters[0];
            Assert.Equal("Visit", chapter.Name);
            Assert.Equal(3, chapter.Questions.Count);
            Assert.Equal(3, inLoaded.Questions.Count);
            Question single = inLoaded.Questions[0];
            Question grid = inLoaded.Questions[1];
            Assert.Equal(eQuestionType.eqtAmerican, single.QuestionType);
            Assert.Equal(eQuestionType.eqtMultiTopics, grid.QuestionType);
            Assert.Equal(eQuestionType.eqtFreeText, inLoaded.Questions[2].QuestionType);
            Assert.Equal("Did you buy?", single.Text);
            Assert.Equal(new[] { "Yes", "No" }, new[] { single.Answers[0].Text, single.Answers[1].Text });
            Assert.Equal(new[] { "Food", "Service" }, new[] { grid.Topics[0].Text, grid.Topics[1].Text });
            Assert.Equal(0, inLoaded.Questions[2].Answers.Count);

            Assert.True(inLoaded.HideBack);
            Assert.False(inLoaded.HideEnd);
            Assert.True(inLoaded.IsSurveyRTL);
            Assert.True(inLoaded.AcceptNFC);
            Assert.True(inLoaded.UseLastVisitedQuesID);
            Assert.True(inLoaded.DontCaptureIP);
            Assert.Equal(eCAWIFlipyFlip.FlipyFlip, inLoaded.CAWIFlipyFlip);
            Assert.Equal(120, inLoaded.FlagIfDuredLessThan);
            Assert.Equal(21.5, inLoaded.FlagIfConductedAfter);
            Assert.Equal(-1, inLoaded.FlagIfDuredMoreThan);
            Assert.Equal(inExpected.NextQuestionID, inLoaded.NextQuestionID);

            Assert.True(inLoaded.SetCurrentLanguageByID(french.LangID));
            Assert.Equal("Oui", single.Answers[0].TranslatedText);
            Assert.Equal("Sur la visite", chapter.TranslatedText);
        }

        [Fact]
        public void SurveySurvivesDataSetRoundTrip()
        {
            Survey survey = BuildSurvey();
            Surveys surveys = new Surveys();
            surveys.Add(survey);
            DataSet set = new DataSet("Survey");
            surveys.SaveToDataSet(ref set);

            Surveys loaded = new Surveys();
            Assert.True(loaded.LoadFromDataSet(set));
            AssertSameSurvey(survey, loaded[0]);
        }

        [Fact]
        public void SurveySurvivesXmlRoundTrip()
        {
            Survey survey = BuildSurvey();
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                survey.SaveToXml(writer);
            }
            Assert.Contains("<SANs>", text.ToString());
            Assert.Contains("<STo>", text.ToString());

            Survey loaded;
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                loaded = Survey.LoadFromXml(reader);
            }
            AssertSameSurvey(survey, loaded);
        }

        [Fact]
        public void ChangedSourceTextMarksTranslationsOutDated()
        {
            Survey survey = BuildSurvey();
            Answer yes = survey.Questions[0].Answers[0];
            int french = survey.SurveyLanguages.GetByNetCode("fr-FR").LangID;
            yes.SetTextNoTrans("Yes, I did", null);

            SurveyText text = survey.SurveyTexts.GetText(french, yes.ID, yes.Question.ID, eSurveyTextItemType.Answers, (int)eSurveyTextSubType.PlainText);
            Assert.Equal(eSurveyTextFlags.OutDated, text.Flags);
        }

        [Fact]
        public void NamingHelpersGiveUniqueVariableNamesAndDefaultCodings()
        {
            // the designer's codings, whatever client ran before
            SetClientLoad(false);
            Survey survey = new Survey();
            Question q = AddQuestion(survey, survey.RootChapter, eQuestionType.eqtAmerican, "Q", new[] { "One", "Two" }, new string[0]);
            Answer first = q.Answers[0];

            Assert.Equal(1m, first.Coding);
            Assert.Equal(2m, q.Answers[1].Coding);
            Assert.Equal("A_1_1", first.VariableName);
            Assert.Equal("A_1_2", q.Answers[1].VariableName);

            Assert.False(survey.IsUniqueVarName(null, "a_1_1", -1));
            Assert.True(survey.IsUniqueVarName(first, "A_1_1", -1));
            Assert.True(survey.IsUniqueVarName(null, "A_1_1", q.ID));

            // A new answer at a taken position gets a free coding and a suffixed name.
            Answer extra = new Answer(q, false);
            Assert.Equal(3m, Survey.CreateDefaultCodingVerified(extra, q, null, 0));
            Assert.Equal("A_1_1_2", Survey.CreateDefaultVariableNameVerified(extra, survey.AnswerVarPrefix, q, 0, 0, 99, 3m, survey.AnswerVarSuffix));

            survey.VariableNameUseCoding = true;
            Assert.Equal("A_1_7", Survey.CreateDefaultVariableName("A_", "", q, 0, 0, null, null, null, 5, 7m));
            Assert.Equal("an7", Survey.CreateDefaultShortID(true, "an", q.ID, 5, 7m));
            Assert.Equal("an5", Survey.CreateDefaultShortID(false, "an", q.ID, 5, 7m));
        }

        [Fact]
        public void QuotaFilterDropsRowsOfDeletedQuestions()
        {
            Survey survey = new Survey();
            Question q = AddQuestion(survey, survey.RootChapter, eQuestionType.eqtAmerican, "Q", new[] { "One", "Two" }, new string[0]);
            q.ID = 1;
            MetaBucket pivot = survey.RootMetaBucket.MetaBuckets.AddNew();
            pivot.ID = 1;
            pivot.Type = MetaBucket.eMetaBucketType.Pivot;
            string kept = "Q1:A" + q.Answers[0].ID;
            // a row of question 7, since deleted from the survey
            Lorbenix.GenericLib.HashTreeNode<string> rows = new Lorbenix.GenericLib.HashTreeNode<string>(string.Empty);
            rows.AddPath(new[] { kept });
            rows.AddPath(new[] { "Q7:A1" });

            pivot.SetFilteredBucketsString(new MetaBucketsHelper(survey), rows.Serialize());

            Assert.True(pivot.HasFilteredBucket(new[] { kept }));
            Assert.False(pivot.HasFilteredBucket(new[] { "Q7:A1" }));
        }

        [Fact]
        public void InstanceHeaderFlagsSurviveDataSetRoundTrip()
        {
            InstanceHeaders headers = new InstanceHeaders();
            headers.AddNew().Flags = 5;
            DataSet set = new DataSet();
            headers.SaveToDataSet(ref set);

            InstanceHeaders loaded = new InstanceHeaders();
            Assert.True(loaded.LoadFromDataSet(set));
            Assert.Equal(5u, loaded.Item(0).Flags);
        }

        [Fact]
        public void NotifyInfoCloneKeepsSubjectFieldCount()
        {
            NotifyInfo info = new NotifyInfo();
            info.AddSubjectField("Name");
            info.AddSubjectField("Email");
            Assert.Equal(2, info.Clone().NumOfFields);
        }

        [Fact]
        public void NotifyInfoDoesNotFindFieldThatEndsAnotherField()
        {
            NotifyInfo info = new NotifyInfo();
            info.AddSubjectField("LastName");
            Assert.False(info.ExistSubjectField("Name"));
            Assert.True(info.ExistSubjectField("LastName"));
        }

        [Fact]
        public void NotifyInfoRemovesOnlyTheNamedField()
        {
            NotifyInfo info = new NotifyInfo();
            info.AddSubjectField("LastName");
            info.AddSubjectField("Name");
            info.RemoveSubjectField("Name");
            Assert.Equal("LastName,", info.SubjectFields);
        }

        [Fact]
        public void AFreshCopyOfALanguageKeepsItsIdentity()
        {
            Survey survey = BuildSurvey();
            SurveyLanguage french = survey.SurveyLanguages.GetByNetCode("fr-FR");
            french.IsRTL = true;

            SurveyLanguage copy = french.Clone();
            Assert.Equal(french.LangID, copy.LangID);
            Assert.Equal(survey.ID, copy.SurveyID);
            Assert.True(copy.IsRTL);
        }

        [Fact]
        public void SettingTheQuestionFontLeavesTheDefaultFontAlone()
        {
            WebInstanceProp props = new WebInstanceProp();
            Assert.Equal("Verdana", props.FontSerializer.Name);

            props.QuestionFont = "Arial;12;False;False;False;False;3";
            Assert.Equal("Verdana", props.FontSerializer.Name);
            Assert.Equal("Arial;12;False;False;False;False;3", props.QuestionFont);
        }
    }
}
