/*
 * Defines a disposable collector of per-subject answer data: batches of SubjectAnswerDataLink come
 * in through AddRange, and GetSubjectFile returns a string for each subject ID.
 */
using System;

namespace SurveyToGo.Storing
{
    public interface ISubjectAnswerDataRetriever : IDisposable
    {
        int TotalCount { get; }
        bool ShouldUse { get; }
        void WaitForComplete ();
        void AddRange(int inTotalCount, SubjectAnswerDataLink[] inLinks);
        void DoneAdding();

        string GetSubjectFile(int inSubjectID);

        void Dispose(bool inSuccess);
    }
}
