using System;
using SurveyToGo.Logic;
using SurveyToGo.Resources;
using Xunit;

namespace SurveyToGo.Tests {
	public class ResourcesTests {
		// One key of each enum the client passes to ResMgr.GetString (the enums live in 008), and
		// the literal keys it builds.
		[Theory]
		[InlineData("msg_ttl_LoginForm_LoginFailed")]
		[InlineData("msg_err_LoginForm_ServerError")]
		[InlineData("msg_OptionsForm_ConnectionVerified")]
		[InlineData("OptionsForm_v2_5Min")]
		[InlineData("lbl_SelectSurveyForm_LoadingList")]
		[InlineData("msg_QuestionForm_Saved")]
		[InlineData("msg_err_MainForm_QuotaFull")]
		[InlineData("uilogic_archive_empty")]
		[InlineData("lbl_SynStatBar_Surveys")]
		[InlineData("err_ResultsDal_UploadResults")]
		[InlineData("QuestionYesNoYes")]
		[InlineData("ViewResultFormSurveyFmt")]
		[InlineData("TaskForm_StartButtonText")]
		[InlineData("mume_attach_nodata")]
		[InlineData("TaskListShower_All")]
		[InlineData("HeaderAbout")]
		[InlineData("NavigatorPosEnd")]
		[InlineData("colHeadName.Text")]
		[InlineData("taskColHeaderTaskName")]
		public void GetStringFindsTheClientsKeys(string inKey) {
			string text = ResMgr.GetString(inKey);
			Assert.False(string.IsNullOrEmpty(text));
			Assert.NotEqual("NOT FOUND", text);
		}

		[Fact]
		public void GetStringByEnumFillsTheCallersPlaceholders() {
			Assert.Equal("Select between 1 and 3 answers", string.Format(ResMgr.GetString(eUIPartsSubType.QuestionsErrMsgSelectBetween), 1, 3));
		}

		[Fact]
		public void GetStringTurnsEscapedNewLinesIntoNewLines() {
			Assert.EndsWith(":\n", ResMgr.GetString("uilogic_archive_ContentsFmt"));
		}

		[Fact]
		public void ImagesAndTextsOfTheApplicationLoad() {
			Assert.NotNull(ResMgr.HeaderImage);
			Assert.NotNull(ResMgr.QuestionHeaderImage);
			Assert.NotNull(ResMgr.LorbenixLogo);
			Assert.False(ResMgr.IsResourceRTL);
			Assert.Contains("SID:S1 DeviceID:D1", ResMgr.GetAboutText("1.2", "D1", true, "S1"));
		}
	}
}
