using SurveyToGo.Logic;
using Xunit;

namespace SurveyToGo.Tests
{
    public class LogicSupportTests
    {
        [Fact]
        public void HtmlDecodeResolvesNamedEntitiesAndKeepsUnknownOnes()
        {
            Assert.Equal("a & b \u00e9 &bogus; A", CompactHttpUtility.HtmlDecode("a &amp; b &eacute; &bogus; &#65;"));
        }
    }
}
