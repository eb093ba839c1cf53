using SurveyToGo.Logic;
using Xunit;

namespace SurveyToGo.Tests
{
    public class LogicSupportTests
    {
        [Fact]
        public void SurveyPropertiesNumericAndEnumSettingsSurviveXml()
        {
            SurveyProperties props = new SurveyProperties();
            props.SetProperty(eNumericProperties.ExtendScreenAnswerColumnCount, SurveyProperties.eNumericPropertyState.NotDefault, 3m);
            props.SetProperty(eEnumProperties.CAWIFlipyFlip, SurveyProperties.eNumericPropertyState.NotDefault, eCAWIFlipyFlip.FlipyFlip);

            string xml;
            Assert.True(LogicHelper.SerializeObjectToString(props, out xml));
            SurveyProperties loaded = SurveyProperties.Deserialized(xml);

            Assert.True(loaded.HasValues);
            Assert.Equal(3m, loaded.NumericProperties[(int)eNumericProperties.ExtendScreenAnswerColumnCount].Value);
            Assert.Equal((int)SurveyProperties.eNumericPropertyState.NotDefault, loaded.EnumProperties[(int)eEnumProperties.CAWIFlipyFlip].Key);
            Assert.Equal(eCAWIFlipyFlip.FlipyFlip, loaded.EnumProperties[(int)eEnumProperties.CAWIFlipyFlip].Value);
        }

        [Fact]
        public void HtmlDecodeResolvesNamedEntitiesAndKeepsUnknownOnes()
        {
            Assert.Equal("a & b \u00e9 &bogus; A", CompactHttpUtility.HtmlDecode("a &amp; b &eacute; &bogus; &#65;"));
        }
    }
}
