using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.QuestionsGUI;
using Xunit;

namespace SurveyToGo.Tests
{
    public class QuestionScreensTests
    {
        [Fact]
        public void InterviewWindowOpensWithQuestionAreaFillingIt()
        {
            using (QuestionFormV2 lForm = new QuestionFormV2())
            {
                Control[] lFound = lForm.Controls.Find("panelQuestions", true);
                Assert.Single(lFound);
                Assert.Equal(DockStyle.Fill, lFound[0].Dock);
                Assert.Equal(DockStyle.Fill, lFound[0].Parent.Dock);
            }
        }

        [Fact]
        public void OptionsWindowTakesItsTextsAndLayoutFromItsResources()
        {
            using (OptionsFormV2 lForm = new OptionsFormV2())
            {
                Control lUpdate = lForm.Controls.Find("buttonUpdate", true)[0];
                Control lAutoSync = lForm.Controls.Find("chkAutoSync", true)[0];
                Control lSyncResults = lForm.Controls.Find("chkSyncResults", true)[0];
                Assert.False(string.IsNullOrEmpty(lUpdate.Text));
                Assert.NotEqual(lAutoSync.Top, lSyncResults.Top);
            }
        }

        [Fact]
        public void SurveyPrintsAsHtmlWithChaptersQuestionsAndAnswers()
        {
            Survey lSurvey = new Survey();
            lSurvey.Name = "Shop visit";
            lSurvey.SurveyLanguages.CreateDefaultLanguage();
            Chapter lChapter = lSurvey.RootChapter.Chapters.AddNew();
            lChapter.ID = lSurvey.GetNextChapterID();
            lChapter.Name = "Visit";
            Question lQuestion = lSurvey.Questions.AddNew(eQuestionType.eqtAmerican);
            lQuestion.Chapter = lChapter;
            lQuestion.ChapterID = lChapter.ID;
            lQuestion.Text = "Did you buy?";
            foreach (string lText in new[] { "Yes", "No" })
            {
                Answer lAnswer = lQuestion.Answers.AddNew();
                lAnswer.ID = lQuestion.Answers.GetNextAnswerID();
                lAnswer.Index = lQuestion.Answers.Count - 1;
                lAnswer.Text = lText;
            }

            string lTitle;
            string lHtml = UILogic.GetSurveyHTML(lSurvey, out lTitle);

            Assert.StartsWith("<html>", lHtml);
            Assert.Contains("<title>" + lTitle + "</title>", lHtml);
            Assert.Contains("Visit", lHtml);
            Assert.Contains("Did you buy?", lHtml);
            Assert.Contains("Yes<br/>No", lHtml);
        }

        [Fact]
        public void HtmlDrawableLoadsItsImageAndStacksItAboveTheText()
        {
            string lAskedFor = null;
            using (Bitmap lImage = new Bitmap(40, 30))
            using (Font lFont = new Font(FontFamily.GenericSansSerif, 10))
            using (TextImageDrawable lDrawable = new TextImageDrawable("<b>Tea</b><img src='tea.png'/>", true, src => { lAskedFor = src; return lImage; }, false, lFont, Brushes.Black, null))
            {
                SizeF lSize = lDrawable.Measure();

                Assert.Equal("tea.png", lAskedFor);
                Assert.True(lSize.Width >= 40);
                Assert.True(lSize.Height > 30 + lFont.Height / 2);
            }
        }
    }
}
