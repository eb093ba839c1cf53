/*
 * Contract for driving an interview: subject lifecycle calls, navigation by question or chapter
 * index or by next and previous, and duration readings.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IExecutionMgr
    {
        void ResetSubject();
        void SaveSubject();
        void StopSubject();
        void FilterSubject();
        void SubmitSubject();
        void CancelSubject();
        void StopSubjectWithMessage();
        void GotoQuestion(int inQuestionIndex);
        void GotoChapter(int inChapterIndex);
        /// <summary>
        /// These overloads add a flag that skips validation on the jump.
        /// </summary>
        void GotoQuestion(int inQuestionIndex, bool inNoValidation);
        void GotoChapter(int inChapterIndex, bool inNoValidation);
        void GotoNext();
        void GotoPrev();
        int CurrDispQues { get; }
        int Duration { get; }
        int NetDuration { get; }
        /// <summary>
        /// Net duration measures are named by a string key, with separate calls to clear, start,
        /// stop and read each one.
        /// </summary>
        void NetDurationMeasureClear(string inKey);
        void NetDurationMeasureStart(string inKey);
        int NetDurationMeasureStop(string inKey);
        int NetDurationMeasureValue(string inKey);
    }
}
