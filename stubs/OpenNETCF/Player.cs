// Stand-in for the OpenNETCF audio Player (OpenNETCF.Multimedia.Audio.Player), which plays WAV sound
// through winmm waveOut*. It is compiled into the client beside the rest of that namespace
// (src/OpenNETCF). No sound device is used: Play reads the WAV header of the stream,
// takes the length of the sound from it (data size / bytes per second) and raises DonePlaying when that
// much time has passed, or at once on Stop. The stream stays the caller's.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace OpenNETCF.Multimedia.Audio
{
    public class Player
    {
        #region Members
        private readonly object mLock = new object();
        private Timer mTimer;
        private SynchronizationContext mContext;
        #endregion

        #region Events
        /// <summary>Raised when a sound has played to its end or was stopped.</summary>
        public event WaveDoneHandler DonePlaying;
        #endregion

        #region Properties
        public bool Playing
        {
            get { lock (mLock) { return mTimer != null; } }
        }
        #endregion

        #region Public Methods
        /// <summary>Plays the WAV sound of inStream (read from its current position).</summary>
        public void Play(Stream inStream)
        {
            TimeSpan lLength = GetLength(inStream);
            lock (mLock)
            {
                if (mTimer != null)
                {
                    throw new InvalidOperationException("Already playing");
                }
                mContext = SynchronizationContext.Current;
                mTimer = new Timer(inState => Finish(), null, (long)lLength.TotalMilliseconds, Timeout.Infinite);
            }
        }

        /// <summary>Stops the sound being played.</summary>
        public void Stop()
        {
            Finish();
        }
        #endregion

        #region Private Methods
        private void Finish()
        {
            lock (mLock)
            {
                if (mTimer == null)
                {
                    return;
                }
                mTimer.Dispose();
                mTimer = null;
            }
            WaveDoneHandler lHandler = DonePlaying;
            if (lHandler != null)
            {
                if (mContext != null)
                {
                    mContext.Post(inState => lHandler(this, IntPtr.Zero, IntPtr.Zero), null);
                }
                else
                {
                    lHandler(this, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        /// <summary>The playing time of a RIFF/WAVE stream: the size of its "data" chunk over the byte rate of its "fmt " chunk.</summary>
        private static TimeSpan GetLength(Stream inStream)
        {
            BinaryReader lReader = new BinaryReader(inStream);
            if (Encoding.ASCII.GetString(lReader.ReadBytes(4)) != "RIFF")
            {
                throw new InvalidDataException("Not a RIFF file");
            }
            lReader.ReadInt32();
            if (Encoding.ASCII.GetString(lReader.ReadBytes(4)) != "WAVE")
            {
                throw new InvalidDataException("Not a WAVE file");
            }
            int lByteRate = 0;
            while (true)
            {
                string lChunk = Encoding.ASCII.GetString(lReader.ReadBytes(4));
                int lSize = lReader.ReadInt32();
                if (lChunk == "fmt ")
                {
                    byte[] lFormat = lReader.ReadBytes(lSize);
                    lByteRate = BitConverter.ToInt32(lFormat, 8);
                }
                else if (lChunk == "data")
                {
                    return lByteRate > 0 ? TimeSpan.FromSeconds((double)lSize / lByteRate) : TimeSpan.Zero;
                }
                else
                {
                    lReader.ReadBytes(lSize + (lSize & 1));
                }
                if (lChunk == "fmt " && (lSize & 1) != 0)
                {
                    lReader.ReadByte();
                }
            }
        }
        #endregion
    }
}
