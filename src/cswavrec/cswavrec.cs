/*
 * Records answers as audio files, choosing between a DirectX.Capture graph that writes .wma and an
 * OpenNETCF Recorder that writes .wav. A SmartRecorder is built with a legacy flag and configured
 * through SetRecorder and SetFilters. Start then begins audio-only recording, or StartCapture
 * begins a full video-and-audio capture; both read the stored device names, path and limit. When
 * the capture timer elapses, a handler stops the recording and calls the action given to
 * SetElpasedAction. Stop stores the end tick that Duration reports, and Capturer carries three
 * caller-set values that SmartRecorder forwards to whichever backend is active.
 */
namespace cswavrec {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using OpenNETCF.Multimedia.Audio;
    using DirectX.Capture;
    using System.IO;

    /// <summary>
    /// Capture subclass that also holds three caller-set values; SmartRecorder reads and writes
    /// them through its own properties while this object is its active capturer.
    /// </summary>
    public class Capturer : Capture {

        private int mQuestionID;
        private string mIterationValue;
        private int mIndex;

        /// <summary>
        /// Devices go straight to the base; Start passes a null video device to get an audio-only
        /// recording.
        /// </summary>
        public Capturer(Filter videoDevice, Filter audioDevice, bool audioViaPci) : base(videoDevice, audioDevice, audioViaPci) {
        }

        public int QuestionID {
            get { return mQuestionID; }
            set { mQuestionID = value; }
        }
        public string IterationValue {
            get { return mIterationValue; }
            set { mIterationValue = value; }
        }
        public int Index {
            get { return mIndex; }
            set { mIndex = value; }
        }
    }

    public class SmartRecorder {

        /// <summary>
        /// Current DirectX capturer; set by SetCapture or Start and cleared by Stop, StopCapture,
        /// Release, the timer handlers or failed setup.
        /// </summary>
        private Capturer mCapturer;
        private string mVideoFilter;
        private string mAudioFilter;
        private Recorder mRecorder;
        private Filters mFilters;
        /// <summary>
        /// Set in the constructor, but Start sets it to true when no audio input device can be
        /// enumerated, so it can change later.
        /// </summary>
        private bool mLegacyMode;
        private string mPath;
        private string mMicName;
        private short mMaxRec;
        /// <summary>
        /// When true, StartCapture tries video devices in the order PreviewCapture.FlipFiltersOrder
        /// returns instead of enumeration order.
        /// </summary>
        private bool mFlipOrder;
        long mTickStart;
        /// <summary>
        /// -1 means no Stop since the last Start; Duration reports 0 in that state.
        /// </summary>
        long mTickEnd = -1;
        WaveFinishedHandler mWaveFinishHandler;
        /// <summary>
        /// Called after either timer handler has stopped recording, with this SmartRecorder as
        /// sender.
        /// </summary>
        EventHandler mCaptureElapsedAction;

        /// <summary>
        /// Stores settings only; call before Start or StartCapture, which read these fields, and
        /// the mic name must equal a device MonikerString to be selected.
        /// </summary>
        public void SetRecorder(string inMicName, short inMaxRec, string inPath) {

            mMicName = inMicName;
            mMaxRec = inMaxRec;
            mPath = inPath;
        }

        /// <summary>
        /// Both names are compared against MonikerString; an empty or unmatched name falls back to
        /// another device.
        /// </summary>
        public void SetFilters(string inVideoFilter, string inAudioFilter, bool inFlipOrder) {

            mVideoFilter = inVideoFilter;
            mAudioFilter = inAudioFilter;
            mFlipOrder = inFlipOrder;

        }

        public SmartRecorder(bool inUseLegacy) {

            mLegacyMode = inUseLegacy;
            mFilters = new Filters();
        }

        public WaveFinishedHandler WaveFinishHandler {
            // Attached to Recorder.DoneRecording only in the legacy branch of Start, so it must be
            // set before Start to affect that recording.
            set { mWaveFinishHandler = new WaveFinishedHandler(value.Invoke); }
        }

        /// <summary>
        /// ChangeExtension replaces the last extension, so "q1.tmp" becomes "q1.wav" in legacy mode
        /// and "q1.wma" otherwise.
        /// </summary>
        public string FixFilePath(string inFilePath) {

            return System.IO.Path.ChangeExtension(inFilePath, FileType);
        }

        public string FileType {
            get {

                if (mLegacyMode)
                    return ".wav";

                return ".wma";
            }
        }

        public string Path {
            get { return mPath; }
            set { mPath = value; }
        }

        public bool IsLegacyMode {
            get { return mLegacyMode; }
        }

        /// <summary>
        /// Measured in DateTime ticks of 100 ns; for example, a start of 1,000 and an end of
        /// 30,001,000 give 30,000,000 ticks, which is three seconds.
        /// </summary>
        public long Duration {
            get {

                if (mTickEnd == -1)
                    return 0;

                return mTickEnd - mTickStart;
            }    
        }

        /// <summary>
        /// Tears down only the backend matching the current mode and drops the reference, so a
        /// later Start or StartCapture builds a new one.
        /// </summary>
        public void Release() {

            if (!mLegacyMode) {
                if (mCapturer != null) {
                    mCapturer.Stop();
                    mCapturer.Dispose();

                    // Both handlers are removed because the capturer may come from StartCapture or
                    // Start, which each subscribe a different one.
                    if (mCapturer.CaptureTimerElpased != null) {
                        try {
                            mCapturer.CaptureTimerElpased -= new EventHandler(OnCaptureTimerElapsed);
                            mCapturer.CaptureTimerElpased -= new EventHandler(OnRecordingTimerElapsed);
                        }
                        catch {
                        }
                    }

                    mCapturer = null;
                }
            }
            else {
                if (mRecorder != null) {
                    mRecorder.Stop();
                    mRecorder = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when a capturer was created and started; outError receives the
        /// diagnostic log in every case, and nothing happens if a capturer already exists.
        /// </summary>
        public bool StartCapture(out string outError) {

            bool retVal = false;
            StringBuilder sb = new StringBuilder();

            try {

                if (mCapturer == null) {
                    Filter audioFilter = null;
                    Filter videoFilter = null;

                    // Log lines accumulate in sb and are returned through outError even on
                    // success.
                    sb.AppendLine("VideoInputDevices.Count = " + mFilters.VideoInputDevices.Count.ToString());

                    if (mFilters.VideoInputDevices.Count > 0) {

                        //find the filters we want
                        if (!string.IsNullOrEmpty(mVideoFilter)) {
                            try {
                                foreach (Filter cFilter in mFilters.VideoInputDevices) {
                                    if (cFilter.MonikerString == mVideoFilter)
                                        videoFilter = cFilter;
                                }
                            }
                            catch {
                            }
                        }

                        try {
                            if (mFilters.AudioInputDevices.Count > 0) {
                                if (!string.IsNullOrEmpty(mAudioFilter)) {
                                    try {
                                        foreach (Filter cFilter in mFilters.AudioInputDevices) {
                                            if (cFilter.MonikerString == mAudioFilter)
                                                audioFilter = cFilter;

                                        }
                                    }
                                    catch {

                                    }
                                }

                                // Falls back to the first audio device when no name is set or none
                                // matches; with no audio devices audioFilter stays null and
                                // capture proceeds without audio.
                                if (audioFilter == null)
                                    audioFilter = mFilters.AudioInputDevices[0];
                            }
                        }
                        catch {
                        }

                        //iterate until we find a working capture

                        if (videoFilter == null) {

                            // With no named video match, each device is tried in turn and only the
                            // first one SetCapture accepts is started; for three devices where the
                            // first throws, the second is used and the third is never tried.
                            List<Filter> filtersOrder = null;

                            if (mFlipOrder)
                                filtersOrder = DirectX.Capture.PreviewCapture.FlipFiltersOrder(mFilters.VideoInputDevices);
                            else {
                                filtersOrder = new List<Filter>();
                                foreach (Filter cFilter in mFilters.VideoInputDevices) {
                                    filtersOrder.Add(cFilter);
                                }
                            }

                            // If every device fails, retVal stays false and mCapturer stays null
                            // because SetCapture clears it on failure.
                            foreach (Filter cFilter in filtersOrder) {
                                if (SetCapture(cFilter, audioFilter, sb)) {
                                    mCapturer.RecFileMode = Capturer.RecFileModeType.Full;
                                    mCapturer.Filename = mPath;
                                    mCapturer.Start(mMaxRec);
                                    retVal = true;
                                    break;
                                }
                            }
                        }
                        else {

                            if (SetCapture(videoFilter, audioFilter, sb)) {
                                mCapturer.RecFileMode = Capturer.RecFileModeType.Full;
                                mCapturer.Filename = mPath;
                                mCapturer.Start(mMaxRec);
                                retVal = true;

                            }
                        }
                    }
                    else {
                        sb.AppendLine("VideoInputDevices.Count <= 0");
                    }
                }
                else {
                    sb.AppendLine("mCaptureObject is null");
                }
            }
            catch (Exception ex) {
                sb.AppendLine(ex.ToString());
                // An exception after a capturer was built but before it started disposes it, so a
                // later call can retry from a clean state.
                if (!retVal && mCapturer != null) {
                    try {
                        mCapturer.Dispose();
                    }
                    catch {
                    }
                    mCapturer = null;
                }
            }

            outError = sb.ToString();
            return retVal;

        }

        /// <summary>
        /// Builds a capturer for one device pair and subscribes OnCaptureTimerElapsed without
        /// starting it; on failure it logs, disposes the partial object and leaves mCapturer null,
        /// and the return value tells the caller whether mCapturer is usable.
        /// </summary>
        bool SetCapture(Filter videoFilter, Filter audioFilter, StringBuilder sb) {

            bool retVal = false;

            try {
                mCapturer = new Capturer(videoFilter, audioFilter, false);
                mCapturer.AllowSampleGrabber = true;
                mCapturer.CaptureTimerElpased += new EventHandler(OnCaptureTimerElapsed);
                sb.AppendLine("Capture created for:" + videoFilter.Name);
                retVal = true;
            }
            catch (Exception ex) {
                sb.AppendLine("Capture FAILED for:" + videoFilter.Name + " " + ex.ToString());
                if (mCapturer != null) {
                    try {
                        mCapturer.Dispose();
                    }
                    catch {
                    }
                    mCapturer = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unlike Stop, this records no end tick, so Duration is unaffected.
        /// </summary>
        public void StopCapture() {

            if (mCapturer != null) {
                mCapturer.Stop();
                mCapturer.Dispose();
                mCapturer = null;
            }
        }

        /// <summary>
        /// Audio-only recording; the DirectX path is used only when not legacy and at least one
        /// audio input device is enumerated, otherwise the recorder path runs.
        /// </summary>
        public void Start() {

            FilterCollection filters = null;

            try {
                if (!mLegacyMode) {
                    // An enumeration exception leaves filters null, which sends control to the
                    // legacy branch below.
                    filters = (new Filters()).AudioInputDevices;
                }
            }
            catch {
            }

            if (!mLegacyMode &&
                    filters != null &&
                    filters.Count > 0) {

                Filter micFilter = null;

                if (!string.IsNullOrEmpty(mMicName)) {

                    try {
                        foreach (Filter cFilter in filters) {
                            if (cFilter.MonikerString == mMicName)
                                micFilter = cFilter;
                        }
                    }
                    catch {

                        micFilter = null;
                    }
                }

                // No configured or matching mic name, so the first audio device is used.
                if (micFilter == null) {
                    micFilter = filters[0];
                }

                if (micFilter != null) {

                    mCapturer = new Capturer(null, micFilter, false);

                    mCapturer.RecFileMode = Capturer.RecFileModeType.AudioOnly;

                    // A fixed Windows Media profile for mono audio sets the output format.
                    mCapturer.AsfFormat.SetProfile(WMData.WMProfile_V80_288MonoAudio);

                    mCapturer.CaptureTimerElpased += new EventHandler(OnRecordingTimerElapsed);

                    mCapturer.Filename = mPath;
                    mCapturer.Start(mMaxRec);

                    // The start tick is taken after Start, and mTickEnd is reset so Duration reads
                    // 0 until Stop.
                    mTickStart = DateTime.Now.Ticks;
                    mTickEnd = -1;

                }
            }
            else {

                // This switch is permanent; FileType, Stop, Recording and the forwarded properties
                // then use the recorder.
                mLegacyMode = true;
                // The path is rewritten to end in .wav so the file matches its format; the Path
                // property returns the new value.
                mPath = System.IO.Path.ChangeExtension(mPath, ".wav");

                mRecorder = new Recorder();

                // File.Create replaces any existing file at mPath.
                mRecorder.RecordFor(System.IO.File.Create(mPath), mMaxRec);
                mRecorder.DoneRecording += mWaveFinishHandler;

                mTickStart = DateTime.Now.Ticks;
                mTickEnd = -1;
            }
        }

        /// <summary>
        /// Handler for full captures: stops without touching the ticks, then notifies the caller.
        /// </summary>
        private void OnCaptureTimerElapsed(object sender, EventArgs e) {

            StopCapture();

            if (mCaptureElapsedAction != null)
                mCaptureElapsedAction.Invoke(this, e);
        }

        /// <summary>
        /// Handler for audio-only recording: Stop sets the end tick, so Duration is valid inside
        /// the callback.
        /// </summary>
        private void OnRecordingTimerElapsed(object sender, EventArgs e) {

            Stop();

            if (mCaptureElapsedAction != null)
                mCaptureElapsedAction.Invoke(this, e);
        }

        public void SetElpasedAction(EventHandler inAction) {
            mCaptureElapsedAction = inAction;
        }

        /// <summary>
        /// Exceptions from either backend are swallowed, so the end tick is always recorded and the
        /// elapsed ticks returned.
        /// </summary>
        public long Stop() {

            try {
                if (mLegacyMode) {

                    // The recorder reference is kept after stopping, so Recording and the
                    // forwarded properties still reach it.
                    if (mRecorder != null)
                        mRecorder.Stop();
                }
                else {

                    if (mCapturer != null) {
                        mCapturer.Stop();
                        mCapturer.Dispose();
                        mCapturer = null;
                    }
                }
            }
            catch (Exception) {
            }

            mTickEnd = DateTime.Now.Ticks;

            return mTickEnd - mTickStart;
        }

        /// <summary>
        /// Audio-only recordings count here but not in Capturing, which requires Full mode.
        /// </summary>
        public bool Recording {
            get {
                if (!mLegacyMode)
                    return mCapturer != null && mCapturer.Capturing;

                return mRecorder != null && mRecorder.Recording;
            }
        }

        public bool Capturing {
            get { return mCapturer != null && mCapturer.Capturing && mCapturer.RecFileMode == Capturer.RecFileModeType.Full; }
        }

        /// <summary>
        /// Returns -1 when no backend object exists, such as before Start or after Stop in
        /// non-legacy mode; the setter then drops the value, so set it after Start.
        /// </summary>
        public int QuestionID {
            get {

                int qid = -1;

                if (!mLegacyMode && mCapturer != null)
                    qid = mCapturer.QuestionID;

                else if (mRecorder != null)
                    qid = mRecorder.QuestionID;


                return qid;
            }
            set {

                if (!mLegacyMode && mCapturer != null)
                    mCapturer.QuestionID = value;

                else if (mRecorder != null)
                    mRecorder.QuestionID = value;
            }
        }

        /// <summary>
        /// Same forwarding as QuestionID, returning null when there is no backend object.
        /// </summary>
        public string IterationValue {
            get {

                string iv = null;

                if (!mLegacyMode && mCapturer != null)
                    iv = mCapturer.IterationValue;

                else if (mRecorder != null)
                    iv = mRecorder.IterationValue;


                return iv;
            }
            set {

                if (!mLegacyMode && mCapturer != null)
                    mCapturer.IterationValue = value;

                else if (mRecorder != null)
                    mRecorder.IterationValue = value;
            }
        }

        /// <summary>
        /// Same forwarding as QuestionID, returning -1 when there is no backend object.
        /// </summary>
        public int Index {
            get {

                int retVal = -1;

                if (!mLegacyMode && mCapturer != null)
                    retVal = mCapturer.Index;

                else if (mRecorder != null)
                    retVal = mRecorder.Index;


                return retVal;
            }
            set {

                if (!mLegacyMode && mCapturer != null)
                    mCapturer.Index = value;

                else if (mRecorder != null)
                    mRecorder.Index = value;
            }
        }

    }
}
