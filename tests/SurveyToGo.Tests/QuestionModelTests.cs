using System.IO;
using System.Xml;
using SurveyToGo.Logic;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    public class QuestionModelTests
    {
        private static Question NewGridQuestion(Survey inSurvey)
        {
            Question q = AddQuestion(inSurvey, inSurvey.RootChapter, eQuestionType.eqtMultiTopics, "How do you rate", new[] { "Bad", "Fair", "Good" }, new[] { "Food", "Service" });
            q.Instructions = "One per row";
            return q;
        }

        [Fact]
        public void QuestionListWithNestedElementsSurvivesXmlRoundTrip()
        {
            Survey survey = new Survey();
            Question q = NewGridQuestion(survey);

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                survey.Questions.SaveToXmlWriterWithNestedCollections(writer, "Question", null, null);
            }
            Questions loaded = new Questions(survey);
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                Assert.True(loaded.LoadFromNestedXmlReader(reader, true, true));
            }
            Question q2 = loaded[0];
            Assert.Equal(q.ID, q2.ID);
            Assert.Equal("How do you rate", q2.Text);
            Assert.Equal(3, q2.Answers.Count);
            Assert.Equal("Good", q2.Answers[2].Text);
            Assert.Equal("Service", q2.Topics[1].Text);
            Assert.Same(q2, q2.Topics[0].Question);
        }

        [Fact]
        public void AnswerIDIndexTranslationFollowsTheAnswersThroughASort()
        {
            Survey survey = new Survey();
            Question q = NewGridQuestion(survey);
            Answer bad = q.Answers[0];
            Answer good = q.Answers[2];

            q.StartSortAnswers();
            q.Answers[0] = good;
            q.Answers[2] = bad;
            Assert.Same(good, q.Answers[0]);
            Assert.Equal(2, q.TranslateAnswerIDToAnswerIndex(2));
            Assert.Equal(0, q.TranslateAnswerIndexToAnswerID(0));
            Assert.Equal(new[] { 0, 1, 2 }, q.TranslateAnswerIndicesToAnswerIDs(0, 1, 2));
            Assert.Equal(new[] { 2, -1 }, q.TranslateAnswerIDsToAnswerIndices(new System.Collections.Generic.List<int> { 2, 7 }));

            q.ResetSortAnswers();
            Assert.Same(bad, q.Answers[0]);
        }

        [Fact]
        public void CachedAnswerLookupByIDFollowsTheAnswersThroughASort()
        {
            Survey survey = new Survey();
            Question q = NewGridQuestion(survey);
            Answer good = q.Answers[2];
            Answer found;
            q.StartSortAnswers();
            Assert.Equal(2, q.Answers.FindByIDWithCache(good.ID, -1, out found));

            q.Answers[2] = q.Answers[0];
            q.Answers[0] = good;
            Assert.Equal(0, q.Answers.FindByIDWithCache(good.ID, -1, out found));
            Assert.Same(good, found);
        }

        [Fact]
        public void TopicOrderStringFollowsSortedTopics()
        {
            Survey survey = new Survey();
            Question q = NewGridQuestion(survey);
            q.StartSortTopics();
            Topic first = q.Topics[0];
            q.Topics[0] = q.Topics[1];
            q.Topics[1] = first;
            Assert.Equal("1,0", q.GetTopicsOrderString());
            q.ResetSortTopics();
            Assert.Equal("0,1", q.GetTopicsOrderString());
        }

        [Fact]
        public void EffectiveValueFallsBackToSurveySettingUnlessQuestionOverrides()
        {
            Survey survey = new Survey();
            Question q = survey.Questions.AddNew(eQuestionType.eqtAmerican);
            survey.ExtendScreenEnable = true;
            q.ExtendScreenEnable = false;
            Assert.True(q.EffectiveExtendScreenEnable);

            q.OverrideSurveyExtendScreenEnable = true;
            Assert.False(q.EffectiveExtendScreenEnable);
        }

        [Fact]
        public void TranslatedTextComesFromTheSurveyStoreInTheCurrentLanguage()
        {
            Survey survey = new Survey();
            Question q = NewGridQuestion(survey);
            SurveyLanguage spanish = survey.SurveyLanguages.AddNew();
            spanish.LangID = 7;
            survey.SetTranslatedText(q, "Como califica", eSurveyTextSubType.PlainText, 7);

            Assert.Equal("How do you rate", q.TranslatedText);
            Assert.True(survey.SetCurrentLanguageByID(7));
            Assert.Equal("Como califica", q.TranslatedText);
            Assert.Equal("One per row", q.TranslatedInstructionText);
            // an unknown language leaves the current one
            Assert.False(survey.SetCurrentLanguageByID(99));
            Assert.Equal(7, survey.CurrentLanguageID);

            Survey copy = new Survey();
            Question target = copy.Questions.AddNew(eQuestionType.eqtMultiTopics);
            Assert.True(q.CloneAllTranslations(copy, target.ID, false));
            Assert.Equal("Como califica", copy.GetTranslatedText(target, eSurveyTextSubType.PlainText, 7, null));
        }

        [Fact]
        public void RepeatedAnswerIDIsFoundAndGivenANewID()
        {
            Survey survey = new Survey();
            Question q = NewGridQuestion(survey);
            q.Answers[2].ID = 1;
            bool onlyCarrier;
            string error;
            Assert.True(q.GetHasDuplicateAnswerIDOrTopicID(out onlyCarrier, out error));
            Assert.Equal("Question[" + q.ID + "] Duplicates[True]", error);

            System.Text.StringBuilder log = new System.Text.StringBuilder();
            q.REIDANSWERS(log);
            Assert.Equal(new[] { 0, 1, 3 }, new[] { q.Answers[0].ID, q.Answers[1].ID, q.Answers[2].ID });
            Assert.False(q.GetHasDuplicateAnswerIDOrTopicID(out onlyCarrier, out error));
            Assert.Contains("answer ID 1 -> 3", log.ToString());
        }
    }
}
