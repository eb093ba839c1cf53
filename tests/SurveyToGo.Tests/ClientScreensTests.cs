using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using Xunit;

namespace SurveyToGo.Tests
{
    public class ClientScreensTests
    {
        [Fact]
        public void NumericOutOfRangeMessageNamesTheRange()
        {
            // A survey with no text of its own: the question screen takes the client's default.
            Survey lSurvey = new Survey();
            string lBetween = string.Format(UILogic.GetSurveyTextWithDefault(lSurvey, eUIPartsSubType.QuestionsErrMsgValueBetween), 0m, 100m);
            string lAbove = string.Format(UILogic.GetSurveyTextWithDefault(lSurvey, eUIPartsSubType.QuestionsErrMsgValueAbove), 100m);

            Assert.Contains("0 and 100", lBetween);
            Assert.Contains("100", lAbove);
        }
    }
}
