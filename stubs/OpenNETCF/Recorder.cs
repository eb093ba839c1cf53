// Stand-in for the OpenNETCF audio Recorder (OpenNETCF.Multimedia.Audio.Recorder, in the form the client
// uses: its done event carries the Index, QuestionID and IterationValue set on the recorder), which
// records from the microphone through winmm waveIn*. It is compiled into the client beside the rest of
// that namespace (src/OpenNETCF). No sound device is used: RecordFor writes a silent
// 16-bit mono 11 kHz PCM WAV file (RIFF/WAVE) into the stream as the seconds pass; Stop ends it early.
// Either way the file is completed, the stream closed and DoneRecording raised.
using System;
using System.IO;
using System.Threading;

namespace OpenNETCF.Multimedia.Audio
{
    public class Recorder
    {
        #region Members
        private const int kSampleRate = 11025;
        private const short kChannels = 1;
        private const short kBitsPerSample = 16;
        private const int kBlockAlign = kChannels * kBitsPerSample / 8;
        private const int kHeaderSize = 44;

        private readonly object mLock = new object();
        private Stream mStream;
        private long mStartPosition;
        private int mDataBytes;
        private int mMaxDataBytes;
        private DateTime mStartTime;
        private Timer mTimer;
        private SynchronizationContext mContext;
        #endregion

        #region Events
        /// <summary>Raised when a recording ends (its time is up or Stop was called).</summary>
        public event WaveFinishedHandler DoneRecording;
        #endregion

        #region Properties
        public int Index { get; set; }
        public int QuestionID { get; set; }
        public string IterationValue { get; set; }

        public bool Recording
        {
            get { lock (mLock) { return mStream != null; } }
        }
        #endregion

        #region Public Methods
        /// <summary>Records into inStream (a WAV file) for inSeconds seconds.</summary>
        public void RecordFor(Stream inStream, short inSeconds)
        {
            lock (mLock)
            {
                if (mStream != null)
                {
                    throw new InvalidOperationException("Already recording");
                }
                mStream = inStream;
                mStartPosition = inStream.CanSeek ? inStream.Position : 0;
                mDataBytes = 0;
                mMaxDataBytes = Math.Max(0, (int)inSeconds) * kSampleRate * kBlockAlign;
                mStartTime = DateTime.Now;
                mContext = SynchronizationContext.Current;
                WriteHeader(inStream, mMaxDataBytes);
                mTimer = new Timer(OnTick, null, 0, 250);
            }
        }

        /// <summary>Ends the recording; the file keeps what was recorded so far.</summary>
        public void Stop()
        {
            Finish();
        }
        #endregion

        #region Private Methods
        private void OnTick(object inState)
        {
            lock (mLock)
            {
                if (mStream == null)
                {
                    return;
                }
                WriteSilenceUntilNow();
                if (mDataBytes < mMaxDataBytes)
                {
                    return;
                }
            }
            Finish();
        }

        /// <summary>Appends the silent samples of the time passed since the start (up to the length asked for).</summary>
        private void WriteSilenceUntilNow()
        {
            long lDue = (long)((DateTime.Now - mStartTime).TotalSeconds * kSampleRate) * kBlockAlign;
            int lTarget = (int)Math.Min(lDue, mMaxDataBytes);
            byte[] lSilence = new byte[4096];
            while (mDataBytes < lTarget)
            {
                int lCount = Math.Min(lSilence.Length, lTarget - mDataBytes);
                mStream.Write(lSilence, 0, lCount);
                mDataBytes += lCount;
            }
        }

        private void Finish()
        {
            lock (mLock)
            {
                if (mStream == null)
                {
                    return;
                }
                mTimer.Dispose();
                mTimer = null;
                try
                {
                    WriteSilenceUntilNow();
                    if (mStream.CanSeek)
                    {
                        long lEnd = mStream.Position;
                        mStream.Position = mStartPosition;
                        WriteHeader(mStream, mDataBytes);
                        mStream.Position = lEnd;
                        mStream.SetLength(lEnd);
                    }
                }
                finally
                {
                    mStream.Close();
                    mStream = null;
                }
            }
            WaveFinishedHandler lHandler = DoneRecording;
            if (lHandler != null)
            {
                int lIndex = Index, lQuestionID = QuestionID;
                string lIteration = IterationValue;
                if (mContext != null)
                {
                    mContext.Post(inState => lHandler(lIndex, lQuestionID, lIteration), null);
                }
                else
                {
                    lHandler(lIndex, lQuestionID, lIteration);
                }
            }
        }

        /// <summary>Writes the RIFF/WAVE header of a PCM file holding inDataBytes bytes of samples.</summary>
        private static void WriteHeader(Stream inStream, int inDataBytes)
        {
            BinaryWriter lWriter = new BinaryWriter(inStream);
            lWriter.Write(new[] { 'R', 'I', 'F', 'F' });
            lWriter.Write(kHeaderSize - 8 + inDataBytes);
            lWriter.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            lWriter.Write(16);
            lWriter.Write((short)1); // PCM
            lWriter.Write(kChannels);
            lWriter.Write(kSampleRate);
            lWriter.Write(kSampleRate * kBlockAlign);
            lWriter.Write((short)kBlockAlign);
            lWriter.Write(kBitsPerSample);
            lWriter.Write(new[] { 'd', 'a', 't', 'a' });
            lWriter.Write(inDataBytes);
            lWriter.Flush();
        }
        #endregion
    }
}
