using System;
using SurveyToGo.Resources;
using Xunit;

namespace SurveyToGo.Tests {
	public class ResourcesTests {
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
