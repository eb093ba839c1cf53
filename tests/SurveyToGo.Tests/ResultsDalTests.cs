using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ClientCommon;
using Xunit;

namespace SurveyToGo.Tests
{
    // DBConnection keeps the first connection string it is given: one MainDB.sdf, a survey per test.
    public class ResultsDalTests
    {
        static readonly string sDBPath = Path.Combine(Path.GetTempPath(), "ResultsDalTests_" + Guid.NewGuid().ToString("N"), "MainDB.sdf");
        static readonly Guid sSurveyorID = Guid.NewGuid();

        static ResultsDalTests()
        {
            DBConnection.Init("Data Source=" + sDBPath);
        }

        static Subject NewSubject(Guid inSurveyID, bool inCompleted, params string[] inAnswers)
        {
            Subject subject = new Subject(-1, inSurveyID, sSurveyorID);
            subject.mName = "Respondent";
            subject.Completed = inCompleted;
            subject.InitSubjectAnswers();
            subject.InitSubjectScores();
            subject.InitSubjectLocation();
            for (int i = 0; i < inAnswers.Length; i++)
                subject.SubjectAnswers.Add(new SubjectAnswer(inAnswers[i], 100 + i));
            Assert.True(ResultsDAL.DAL.SaveSubject(subject, null, null));
            return subject;
        }

        [Fact]
        public void SavedSubjectComesBackWithItsAnswers()
        {
            Guid survey = Guid.NewGuid();
            Subject saved = NewSubject(survey, false, "1", "hello");
            Assert.True(saved.ID > 0);

            Subject read = ResultsDAL.DAL.GetSubject(survey, Guid.Empty, saved.ID, false);
            Assert.Equal("Respondent", read.mName);
            Assert.Equal(sSurveyorID, read.mSurveyorID);
            Assert.Equal(2, read.SubjectAnswers.Count);
            Assert.Equal(101, ((SubjectAnswer)read.SubjectAnswers[1]).QuestionID);
            Assert.Equal("hello", ((SubjectAnswer)read.SubjectAnswers[1]).DataRaw);

            // saving again replaces the subject under the same ID
            read.SubjectAnswers.Add(new SubjectAnswer("x", 102));
            Assert.True(ResultsDAL.DAL.SaveSubject(read, null, null));
            Assert.Equal(saved.ID, read.ID);
            Assert.Equal(3, ResultsDAL.DAL.GetSubject(survey, Guid.Empty, saved.ID, false).SubjectAnswers.Count);
            Assert.Equal(1, ResultsDAL.DAL.GetSubjectsCount(false, survey, sSurveyorID, false, null, false));
        }

        [Fact]
        public void SurveySubjectsAreListedAndCounted()
        {
            Guid survey = Guid.NewGuid(), other = Guid.NewGuid();
            NewSubject(survey, true, "1");
            NewSubject(survey, false, "2");
            NewSubject(other, false);

            List<SubjectHeader> headers = ResultsDAL.DAL.GetSubjectHeaders(survey, sSurveyorID);
            Assert.Equal(2, headers.Count);
            Assert.True(headers[0].Completed);
            Assert.False(headers[1].Completed);

            Dictionary<Guid, int> counts;
            Assert.True(ResultsDAL.DAL.ReadMainSurveyResultCount(sSurveyorID, out counts));
            Assert.Equal(2, counts[survey]);
            Assert.Equal(1, counts[other]);
            Assert.Equal(1, ResultsDAL.DAL.GetSubjectsCount(false, survey, sSurveyorID, true, null, false));
            Assert.Equal(1, ResultsDAL.DAL.GetResultCountConcurrent(survey, sSurveyorID, -1));
        }

        [Fact]
        public void SubjectIsMarkedCompletedAndDeleted()
        {
            Guid survey = Guid.NewGuid();
            Subject subject = NewSubject(survey, false, "1");

            Assert.True(ResultsDAL.DAL.SetCompleted(SubjectHeader.FromSubject(subject), null, true, true, true));
            SubjectHeader header = ResultsDAL.DAL.GetSubjectHeader(survey, sSurveyorID, subject.ID, false);
            Assert.True(header.Completed);
            Assert.True(header.WasManuallyCompletedOnClient);

            Assert.True(ResultsDAL.DAL.SetSubjectDeleted(subject.ID));
            Assert.Null(ResultsDAL.DAL.GetSubjectHeader(survey, sSurveyorID, subject.ID, false));
            Assert.NotNull(ResultsDAL.DAL.GetSubjectHeader(survey, sSurveyorID, subject.ID, true));
            Assert.True(ResultsDAL.DAL.DeleteDeletedSubject());
            Assert.Null(ResultsDAL.DAL.GetSubject(survey, Guid.Empty, subject.ID, true));
        }

        [Fact]
        public void UploadTakesChangedSubjectsInChunks()
        {
            Guid survey = Guid.NewGuid();
            Subject done = NewSubject(survey, true, "1", "2");
            Subject open = NewSubject(survey, false, "3");
            Subject excluded = NewSubject(survey, true);
            Assert.True(ResultsDAL.DAL.SetSubjectExcluded(excluded.ID, true));
            Surveyor surveyor = new Surveyor("Name", "Org", "user");
            surveyor.ID = sSurveyorID;

            object key = ResultsDAL.DAL.StartGetResults(survey, surveyor);
            int[] ids, completed, notUsed;
            DataSet chunk = ResultsDAL.DAL.ChunkStart(key, true, out ids, out completed, out notUsed);
            Assert.Equal(new[] { done.ID, open.ID }, ids);
            Assert.Equal(new[] { done.ID }, completed);
            Assert.Equal(2, chunk.Tables["Subjects"].Rows.Count);
            Assert.Equal(3, chunk.Tables["SubjectAnswers"].Rows.Count);

            // uploaded: the completed subject leaves the device, the open one waits for its next change
            Assert.True(ResultsDAL.DAL.ChunkEnd(key, true, ids, notUsed));
            Assert.Null(ResultsDAL.DAL.ChunkStart(key, false, out ids, out completed, out notUsed));
            Assert.Null(ResultsDAL.DAL.GetSubject(survey, Guid.Empty, done.ID, false));
            Assert.NotNull(ResultsDAL.DAL.GetSubject(survey, Guid.Empty, open.ID, false));
            Assert.Null(ResultsDAL.DAL.ChunkStart(ResultsDAL.DAL.StartGetResults(survey, surveyor), true, out ids, out completed, out notUsed));
        }

        [Fact]
        public void FailedUploadKeepsTheChunkForTheNextPass()
        {
            Guid survey = Guid.NewGuid();
            Subject done = NewSubject(survey, true, "1");
            Surveyor surveyor = new Surveyor("Name", "Org", "user");
            surveyor.ID = sSurveyorID;

            object key = ResultsDAL.DAL.StartGetResults(survey, surveyor);
            int[] ids, completed, notUsed;
            ResultsDAL.DAL.ChunkStart(key, true, out ids, out completed, out notUsed);
            Assert.False(ResultsDAL.DAL.ChunkEnd(key, false, ids, notUsed));

            DataSet again = ResultsDAL.DAL.ChunkStart(ResultsDAL.DAL.StartGetResults(survey, surveyor), true, out ids, out completed, out notUsed);
            Assert.NotNull(again);
            Assert.Equal(new[] { done.ID }, ids);
        }

        [Fact]
        public void OlderDatabaseGetsTheTablesItLacks()
        {
            string connStr = "Data Source=" + Path.Combine(Path.GetTempPath(), "ResultsDalOld_" + Guid.NewGuid().ToString("N") + ".sdf");
            using (SqlCeEngine engine = new SqlCeEngine(connStr))
                engine.CreateDatabase();
            using (SqlCeConnection connection = new SqlCeConnection(connStr))
            {
                connection.Open();
                new SqlCeCommand("CREATE TABLE Globals ([SurveyID] uniqueidentifier, [UserID] nvarchar(256), [VarName] nvarchar(256), [Value] ntext)", connection).ExecuteNonQuery();
            }

            Assert.True(ResultsDAL.CreateDatabaseIfMissing(connStr));
            Assert.False(ResultsDAL.CreateDatabaseIfMissing(connStr));
            using (SqlCeConnection connection = new SqlCeConnection(connStr))
            {
                connection.Open();
                Assert.Equal(0, Convert.ToInt32(new SqlCeCommand("SELECT COUNT(*) FROM Subjects", connection).ExecuteScalar()));
            }
        }
    }
}
