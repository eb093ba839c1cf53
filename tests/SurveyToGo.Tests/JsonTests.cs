using SurveyToGo.Json;
using Xunit;

namespace SurveyToGo.Tests
{
    public class JsonTests
    {
        [Fact]
        public void ParsesAndPrintsNumbersStringsAndNesting()
        {
            JObject root = new JsonParser().Parse("{\"a\":1.5,\"b\":\"x\",\"c\":[true,null],\"d\":{\"e\":2}}");
            Assert.Equal(1.5, root.GetNumber("a"));
            Assert.Equal("x", root.GetString("b"));
            Assert.Equal(2, root.GetObject("d").GetNumber("e"));
            JObject again = new JsonParser().Parse(root.ToString());
            Assert.Equal(root.ToString(), again.ToString());
        }

        [Fact]
        public void EscapedNamesAndDecimalPointsReadTheSameInAnyCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                JObject root = new JsonParser().Parse("{\"say \\\"hi\\\"\":1.5}");
                Assert.Equal(1.5, root.GetNumber("say \"hi\""));
                Assert.Equal(1.5, new JsonParser().Parse(root.ToString()).GetNumber("say \"hi\""));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
