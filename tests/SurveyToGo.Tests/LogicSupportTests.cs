using System;
using System.Collections.Generic;
using SurveyToGo.ExecuteEngines;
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

        [Fact]
        public void RemovingTheInnermostIterationKeepsTheParentPathUsable()
        {
            string parent = ChapterIterationValueBase.RemoveIterationFromIterationValue("12:0;15:2;");
            Assert.Equal("12:0;", parent);
            Assert.Equal(0, ChapterIterationValueBase.GetLastIterationIDFromIterationValue(parent));
            Assert.Equal("12:0;15:3;", ChapterIterationValueBase.AddIterationToIterationValue(parent, 15, 3));
        }

        [Fact]
        public void DegreesKeepTheSignBetweenZeroAndMinusOne()
        {
            Assert.Equal("-0\u00b0 30' 0.00\"", GPSUtils.ToDegrees(-0.5m));
            Assert.Equal("-0\u00b0 30' 0.00\"", GPSUtils.ToDegrees(-0.5));
            Assert.Equal("-12\u00b0 30' 0.00\"", GPSUtils.ToDegrees(-12.5m));
            Assert.Equal("-0\u00b0 30' 0.00\"", new DegreesMinutesSeconds(-0.5).ToString());
        }

        [Fact]
        public void LegacyTableWithACommaInAValueStillLoads()
        {
            System.Data.DataTable table = JsonUtils.DeSerializeTableLEGACY("[{\"Text\":\"Hello, world\",\"StartIndex\":\"3\"}]",
                new Dictionary<string, Type> { { "StartIndex", typeof(uint) } });
            Assert.Equal(1, table.Rows.Count);
            Assert.Equal(3u, table.Rows[0]["StartIndex"]);
        }

        [Fact]
        public void SplittingKeepsTheLastFieldButAddsNoEmptyOneAfterATrailingSeparator()
        {
            Assert.Equal(new[] { "a", "b", "c" }, Logic.Utils.SplitString("a_*%*_b_*%*_c", "_*%*_"));
            Assert.Equal(new[] { "a" }, Logic.Utils.SplitString("a", "_*%*_"));
            Assert.Equal(new[] { "a", "b" }, Logic.Utils.SplitString("a_*%*_b_*%*_", "_*%*_"));
        }
    }
}
