using System;
using System.IO;
using System.Linq;
using SurveyToGo.Logic;
using SurveyToGo.Storing;
using SurveyToGo.Storing.FileSystem;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests {
	public class StoreTests : IDisposable {
		private readonly string mRoot = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid());

		public void Dispose() {
			if (Directory.Exists(mRoot)) {
				Directory.Delete(mRoot, true);
			}
		}

		/// <summary>Stores a survey as the package download does: a new .srv file, then the index.</summary>
		private Survey StoreSurvey(FSStoreFolder inFolder) {
			Survey survey = new Survey();
			survey.ID = Guid.NewGuid();
			survey.mName = "Shop visit";
			survey.mDescription = "Visits to the shops";
			AddQuestion(survey, survey.RootChapter, eQuestionType.eqtAmerican, "Which shop", new[] { "North", "South" }, new string[0]);
			new FSStoreSurvey(survey, inFolder);
			inFolder.UpdateIndex();
			return survey;
		}

		private FSStoreFolder NewFolder() {
			return new FSStoreFolder("Files", mRoot, true);
		}

		[Fact]
		public void SavedSurveyIsListedLoadedByIdAndDeleted() {
			FSStoreFolder folder = NewFolder();
			folder.Create();
			Survey saved = StoreSurvey(folder);

			FSStoreFolder reopened = NewFolder();
			ISurveyStoreSurvey listed = Assert.Single(reopened.Surveys);
			Assert.Equal(saved.ID, listed.ID);
			Assert.Equal("Shop visit", listed.Name);

			Survey loaded = ((FSStoreSurvey)reopened.GetSurveyByID(saved.ID)).Survey;
			Assert.Equal(saved.ID, loaded.ID);
			Assert.Equal(saved.mName, loaded.mName);
			Assert.Equal(saved.mDescription, loaded.mDescription);
			Question question = Assert.Single(loaded.Questions.Cast<Question>());
			Assert.Equal("Which shop", question.Text);
			Assert.Equal(eQuestionType.eqtAmerican, question.QuestionType);
			Assert.Equal(2, ((FSStoreSurvey)reopened.GetSurveyByID(saved.ID)).Data.Tables["Answers"].Rows.Count);

			reopened.GetSurveyByID(saved.ID).Delete(true);
			Assert.False(NewFolder().ExistSurvey(saved.ID));
			Assert.Empty(Directory.GetFiles(reopened.FullPath, "*.srv"));
		}

		[Fact]
		public void MissingIndexIsRebuiltFromTheSurveyFiles() {
			FSStoreFolder folder = NewFolder();
			folder.Create();
			Survey saved = StoreSurvey(folder);
			File.Delete(Path.Combine(folder.FullPath, FSStoreFolder.IndexFileName));

			Assert.Equal(saved.ID, Assert.Single(NewFolder().Surveys).ID);
		}

		[Fact]
		public void SurveyMarkedDeletedIsFoundOnlyWithDeleted() {
			FSStoreFolder folder = NewFolder();
			folder.Create();
			Survey saved = StoreSurvey(folder);
			folder.GetSurveyByID(saved.ID).Delete(false);

			FSStoreFolder reopened = NewFolder();
			Assert.Null(reopened.GetSurveyByID(saved.ID));
			Assert.True(reopened.GetSurveyByID(saved.ID, true, false).Deleted);
		}

		[Fact]
		public void NewFolderWithAnExistingNameKeepsItsIndex() {
			FSStoreFolder folder = NewFolder();
			folder.Create();
			Survey saved = StoreSurvey(folder);

			Assert.Null(new FSStore(mRoot).CreateNewFolder("Files"));
			Assert.Equal(saved.ID, Assert.Single(NewFolder().Surveys).ID);
		}

		[Fact]
		public void MovedSurveyTakesItsUserLogicAlong() {
			FSStoreFolder folder = NewFolder();
			folder.Create();
			Survey saved = StoreSurvey(folder);
			string logic = FSStoreSurvey.GetUserLogicFileName(saved.ID);
			File.WriteAllText(Path.Combine(folder.FullPath, logic), "logic");
			FSStoreFolder dest = new FSStoreFolder("Moved", mRoot, true);
			dest.Create();

			((FSStoreSurvey)folder.GetSurveyByID(saved.ID)).Move(dest);
			Assert.True(File.Exists(Path.Combine(dest.FullPath, logic)));
		}
	}
}
