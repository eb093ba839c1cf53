/*
 * Contract for sound recording: start and stop, duration, visibility and a PII flag.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ISoundRec
    {
        bool Recording { get; }

        bool StartRecording();
        bool StopRecording();
        string StopRecordingAndGetName();

        int Duration { get; }

        bool Visible { get; set; }
        bool IsPII { get; set; }

        /// <summary>
        /// HideMe marks StopAll, RecordingSource and the overloads that carry an index, question
        /// ID, iteration value, reason and source.
        /// </summary>
        [HideMe]
        void StopAll();
        [HideMe]
        bool StartRecording(int inIndex, int inQuestionID, string inIterationValue, string inReason, eRecordingSource inSource);
        [HideMe]
        bool StopRecording(int inIndex, int inQuestionID, string inIterationValue, string inReason, bool inIsFromBack);
        [HideMe]
        eRecordingSource RecordingSource { get; }
    }
}
