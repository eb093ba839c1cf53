using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.QuestionsGUI;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    public class QuestionScreensTests
    {
        static QuestionScreensTests()
        {
            // the client's start: its database, which the interview's engine writes to
            GenInfo.CreateDefaults();
            Startup.Init();
        }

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
            Survey lSurvey = BuildSurvey();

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

        [Fact]
        public void LogoShowsWhenItsBackgroundIsNotOnTheDevice()
        {
            string lLogoFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (Bitmap lImage = new Bitmap(40, 20))
                lImage.Save(lLogoFile, System.Drawing.Imaging.ImageFormat.Png);
            SrvAttachHeader lHeader = Pocket.ExtraTools.AttachmentMgr.Manager.AttachmentHdrs.AddNew();
            lHeader.AttachID = Guid.NewGuid();
            lHeader.TempFileName = lLogoFile;
            Survey lSurvey = BuildSurvey();
            Attachment lLogo = lSurvey.Attachments.AddNew();
            lLogo.Type = eSurveyAttachmentType.PCLogo;
            lLogo.AttachID = lHeader.AttachID;
            Attachment lBackground = lSurvey.Attachments.AddNew();
            lBackground.Type = eSurveyAttachmentType.LogoBG;
            lBackground.AttachID = Guid.NewGuid();

            using (QuestionFormV2 lForm = new QuestionFormV2())
            {
                lForm.InitQForm(StartEngine(lSurvey));

                Assert.NotNull(lForm.Controls.Find("panelLogo", true)[0].Controls[0].BackgroundImage);
            }
        }

        /// <summary>A new interview of a one-question survey, shown in the question form as the client starts it.</summary>
        private static QuestionFormV2 StartInterview(eQuestionType inType, string[] inTopics, out ExecuteQuestion outQuestion)
        {
            return StartInterview(inType, new string[0], inTopics, null, out outQuestion);
        }

        private static QuestionFormV2 StartInterview(eQuestionType inType, string[] inAnswers, string[] inTopics, Action<Question> inSetUp, out ExecuteQuestion outQuestion)
        {
            Survey lSurvey = new Survey();
            lSurvey.ID = Guid.NewGuid();
            Chapter lChapter = lSurvey.RootChapter.Chapters.AddNew();
            lChapter.ID = lSurvey.GetNextChapterID();
            Question lQuestion = AddQuestion(lSurvey, lChapter, inType, "Question", inAnswers, inTopics);
            lQuestion.ID = 1;
            inSetUp?.Invoke(lQuestion);
            PocketSurvey lEngine = StartEngine(lSurvey);

            QuestionFormV2 lForm = new QuestionFormV2();
            lForm.InitQForm(lEngine);
            lForm.Reset(lEngine, true, false, null, null, null);
            lForm.Show();
            // the form goes to the first page on a timer once it has loaded
            DateTime lEnd = DateTime.Now.AddSeconds(10);
            do
            {
                Application.DoEvents();
                outQuestion = lEngine.FirstQuesInCurrPage == null ? null : lEngine.CurrPage.GetAllQuestions().First(q => !q.IsChapterIntro);
            }
            while ((outQuestion == null || !outQuestion.Rendered) && DateTime.Now < lEnd);
            return lForm;
        }

        private static T[] Find<T>(Control inParent) where T : Control
        {
            return inParent.Controls.Cast<Control>().SelectMany(c => (c is T ? new[] { (T)c } : new T[0]).Concat(Find<T>(c))).ToArray();
        }

        [Fact]
        public void FreeTextQuestionShowsItsBoxAndTakesTheTypedText()
        {
            ExecuteQuestion lQuestion;
            using (QuestionFormV2 lForm = StartInterview(eQuestionType.eqtFreeText, new string[0], out lQuestion))
            {
                Find<TextBoxBase>(lForm).Single(b => b.Multiline).Text = "Nice shop";

                Assert.Equal("Nice shop", lQuestion.CurrSubjectAnswer.TextAnswer);
            }
        }

        [Fact]
        public void CounterButtonsCountUpAndDown()
        {
            ExecuteQuestion lQuestion;
            using (QuestionFormV2 lForm = StartInterview(eQuestionType.eqtCounters, new[] { "Red", "Blue" }, out lQuestion))
            {
                Button[] lButtons = Find<Button>(lForm);
                Button lPlus = lButtons.First(b => b.Text == "+");
                for (int i = 0; i < 3; i++)
                {
                    lPlus.PerformClick();
                }
                lButtons.First(b => b.Text == "-").PerformClick();

                Assert.Equal(new[] { 2, 0 }, lQuestion.CurrSubjectAnswer.GetChoicesNums().UnSortedData);
            }
        }

        [Fact]
        public void CalculatorKeepsAProductBeyondIntAndStoresItInMemory()
        {
            ExecuteQuestion lQuestion;
            using (QuestionFormV2 lForm = StartInterview(eQuestionType.eqtNumeric, new string[0], new string[0], q => q.ShowAsCalc = true, out lQuestion))
            {
                NumericTextBox[] lBoxes = Find<NumericTextBox>(lForm);
                lBoxes[0].Text = "100000";
                lBoxes[1].Text = "100000";
                Assert.Equal(10000000000m, lQuestion.CurrSubjectAnswer.DecAnswer);

                // the panel's first F key stores the result in the memory
                NumericInputPanel lPanel = Find<NumericInputPanel>(lForm).Single();
                object lFRow = typeof(NumericInputPanel).GetMethod("FRow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lPanel, null);
                typeof(NumericInputPanel).GetMethod("PressButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lPanel, new object[] { lFRow, 0 });

                Assert.Equal(10000000000m, lQuestion.CurrSubjectAnswer.DecAnswer);
                Assert.Contains(Find<Label>(lForm), l => l.Text == "M = 10000000000");
            }
        }

        [Fact]
        public void AGridRowCommentIsKeptInTheAnswerBeforeAnyChoice()
        {
            ExecuteQuestion lQuestion;
            using (QuestionFormV2 lForm = StartInterview(eQuestionType.eqtMultiTopics, new[] { "Yes", "No" }, new[] { "Red", "Blue" }, q => q.ShowAddComment = true, out lQuestion))
            {
                // the comment link of the second row was clicked, and its small edit closed with OK
                typeof(QuestionMultiTopics).GetField("pcEmuSmallCommentIdx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lQuestion, 1);
                ((QuestionMultiTopics)lQuestion).SetAnswerComment(null, null, null, "Too dark", false, null);

                Assert.Equal("Too dark", lQuestion.CurrSubjectAnswer.GetAdditionalComments().UnSortedData[1]);
            }
        }

        [Fact]
        public void CounterTotalLeavesOutTheCountersNotYetAnswered()
        {
            ExecuteQuestion lQuestion;
            using (QuestionFormV2 lForm = StartInterview(eQuestionType.eqtCounters, new string[0], new[] { "Red", "Blue" }, q => { q.ShowTotalNumeric = true; q.InitialCounterValue = -1; }, out lQuestion))
            {
                Find<Button>(lForm).First(b => b.Text == "+").PerformClick();

                // Red counted once, Blue not yet answered
                Label lTotal = (Label)typeof(QuestionCounters).GetField("mGlobalMax", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lQuestion);
                Assert.EndsWith(" 1", lTotal.Text);
            }
        }

        [Fact]
        public void DateTodayButtonAnswersToday()
        {
            ExecuteQuestion lQuestion;
            using (QuestionFormV2 lForm = StartInterview(eQuestionType.eqtDateTime, new string[0], out lQuestion))
            {
                string lToday = UILogic.GetSurveyTextWithDefault(lQuestion.LogicQuestion.Survey, eUIPartsSubType.QuestionDateTimeToday);
                Find<Button>(lForm).Single(b => b.Text == lToday).PerformClick();

                Assert.Equal(DateTime.Today, lQuestion.CurrSubjectAnswer.DateTimeAnswer);
            }
        }
    }
}
