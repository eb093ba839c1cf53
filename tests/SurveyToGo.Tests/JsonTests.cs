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
    }
}
