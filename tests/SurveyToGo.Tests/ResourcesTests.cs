using System;
using SurveyToGo.Logic;
using SurveyToGo.Resources;
using Xunit;

namespace SurveyToGo.Tests {
	public class ResourcesTests {
		[Fact]
		public void GetStringByEnumFillsTheCallersPlaceholders() {
			Assert.Equal("Select between 1 and 3 answers", string.Format(ResMgr.GetString(eUIPartsSubType.QuestionsErrMsgSelectBetween), 1, 3));
		}

		[Fact]
		public void GetStringTurnsEscapedNewLinesIntoNewLines() {
			Assert.EndsWith(":\n", ResMgr.GetString("uilogic_archive_ContentsFmt"));
		}

		[Fact]
		public void AboutTextNamesTheSIDAndTheDevice() {
			Assert.Contains("SID:S1 DeviceID:D1", ResMgr.GetAboutText("1.2", "D1", true, "S1"));
		}
	}
}
