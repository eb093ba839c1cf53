/*
 * Tracks which single recorder kind currently owns recording and decides whether another may take
 * over. The static instance holds the active kind, its source, a recording flag and one
 * SmartRecorder. SetRecorder marks a kind as active and recording, CanActivate checks a new
 * request against that state, and ClearRecorder resets it. GetMediaRecorderNew stops any held
 * SmartRecorder before creating the next, so only one is referenced at a time.
 */
using System;
using SurveyToGo.UserLogic.Interfaces;

namespace cswavrec
{
    public class RecordingManager
    {
        /// <summary>
        /// Created when the class loads; the constructor is public, so separately built instances
        /// keep their own state.
        /// </summary>
        private static RecordingManager sInstance = new RecordingManager();
        public static RecordingManager Instance { get { return sInstance; } }

        public RecordingManager() { }

        private eRecorders mRecorderType;
        private eRecordingSource mCurrSource;

        private bool mIsRecording;

        private SmartRecorder mRecorder;

        // For Auto Resume
        private string mLastDisplayDeviceIndex;
        private Guid mLastSurveyID; 
        private string mLastFile;

        private int mLastDeviceIndex = -1;
        private int mLastSID = -1;

        public bool EmuBlock { get; set; }


        /// <summary>
        /// Refuses everything while EmuBlock is set; otherwise the answer depends on the currently
        /// active kind, and the reason is filled only on refusal.
        /// </summary>
        public bool CanActivate(eRecorders inRequester, bool inToRecord, out string outCantActivateReason)
        {
            if (EmuBlock)
            {
                outCantActivateReason = "Emulator does not record";
                return false;
            }

            bool result = false;
            outCantActivateReason = string.Empty;

            switch (mRecorderType)
            {
                case eRecorders.None:
                case eRecorders.MultimediaQuestionPlayer:
                case eRecorders.AddAttachmentPlayer:
                case eRecorders.QuestionControl:
                    result = true;
                    break;

                case eRecorders.MultimediaQuestionRecorder:
                case eRecorders.AddAttachmentRecorder:
                case eRecorders.QuestionFormSoundBarAndULSilentRecording:
                    // E.g. while AddAttachmentRecorder records, AddAttachmentRecorder asking to
                    // record gets true, MultimediaQuestionRecorder asking to record gets false,
                    // and any requester not asking to record gets true.
                    result = mRecorderType == inRequester || !inToRecord || !mIsRecording;
                    break;

                case eRecorders.QuestionFormSilentRecording:      // pause the question silent recording
                    // The silent recording gives way only to MultimediaQuestionRecorder and only
                    // while it is recording; when it is not recording, every request is refused.
                    result = mIsRecording && (inRequester == eRecorders.MultimediaQuestionRecorder);
                    break;

                case eRecorders.QuestionFormSilentVideoRecording: // pause the video silent recording
                    result = mIsRecording && (inRequester == eRecorders.MultimediaQuestionRecorder);
                    break;
            }

            if (!result)
            {
                outCantActivateReason = string.Format("SoundRecorder[{0}] requested activation, " +
                                                 "Currently Active Recorder: [{1}], " +
                                                 "Currently Recording[{2}], Request to Record[{3}], " +
                                                 "Result[{4}]",
                                                 inRequester, mRecorderType, mIsRecording, inToRecord, result);
            }
            return result;
        }

        /// <summary>
        /// Any exception is swallowed, so callers never see a failure here.
        /// </summary>
        public void ClearRecorder(bool inStopRecorder)
        {
            try
            {
                if (inStopRecorder)
                    StopRecorder();

                mLastDeviceIndex = -1;
                mLastDisplayDeviceIndex = null;
                mLastFile = null;
                mLastSurveyID = Guid.Empty;

                mRecorder = null;
                mRecorderType = eRecorders.None;
                mCurrSource = eRecordingSource.None;
                mIsRecording = false;
            }
            catch
            { }
        }

        /// <summary>
        /// Only records ownership; it neither creates nor starts a SmartRecorder.
        /// </summary>
        public void SetRecorder(eRecorders inRecorderType, eRecordingSource inSource)
        {
            mRecorderType = inRecorderType;
            mCurrSource   = inSource;
            mIsRecording  = true;
        }

        /// <summary>
        /// Errors from Stop are ignored and the reference is dropped either way.
        /// </summary>
        private void StopRecorder()
        {
            if (mRecorder != null)
            {
                try
                {
                    mRecorder.Stop();
                }
                catch (Exception)
                { }

                mRecorder = null;
            }
        }

        public eRecordingSource RecordingSource
        {
            get { return mCurrSource; }
        }

        public SmartRecorder MediaRecorder
        {
            get { return mRecorder; }
        }

        public SmartRecorder GetMediaRecorderNew(bool inUseLegacy)
        {
            // The previous recorder is stopped first so two are never held at once.
            StopRecorder();

            mRecorder = new SmartRecorder(inUseLegacy);
            return mRecorder;
        }
    }
}
