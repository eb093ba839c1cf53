// Stand-in for the CSCore audio library (WASAPI loopback capture, WASAPI output and the Media
// Foundation WMA encoder), which is not served and runs only on Windows. It offers only the members
// SystemAudioRecorder calls.
// - The audio device: MMDeviceEnumerator lists a fixed, made-up set of two active render endpoints
//   (the IDs below, in the form Windows gives endpoint IDs); there is no other source of devices.
//   Each works in 44.1 kHz, 16-bit stereo PCM.
// - WasapiLoopbackCapture delivers, at real-time pace from its own thread, what is being played on
//   its device through WasapiOut (each output's samples scaled by its Volume and mixed), and
//   silence where nothing plays.
// - MediaFoundationEncoder.CreateWMAEncoder writes no WMA: it writes a plain RIFF/WAVE file (a PCM
//   "fmt " chunk and a "data" chunk holding the samples as given); the sizes in the header are
//   set when the encoder is disposed. The bit rate is ignored.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using CSCore.CoreAudioAPI;
using CSCore.SoundOut;

namespace CSCore
{
    public class WaveFormat
    {
        public WaveFormat(int inSampleRate, int inBits, int inChannels)
        {
            SampleRate = inSampleRate;
            BitsPerSample = inBits;
            Channels = inChannels;
        }

        public int SampleRate { get; private set; }
        public int BitsPerSample { get; private set; }
        public int Channels { get; private set; }
        public int BlockAlign { get { return Channels * BitsPerSample / 8; } }
        public int BytesPerSecond { get { return SampleRate * BlockAlign; } }
    }

    public interface IWaveSource : IDisposable
    {
        int Read(byte[] buffer, int offset, int count);
        WaveFormat WaveFormat { get; }
        long Position { get; set; }
        long Length { get; }
        bool CanSeek { get; }
    }
}

namespace CSCore.CoreAudioAPI
{
    public enum DataFlow { Render = 0, Capture = 1, All = 2 }

    [Flags]
    public enum DeviceState { Active = 1, Disabled = 2, NotPresent = 4, UnPlugged = 8, All = 15 }

    public class MMDevice
    {
        internal readonly List<WasapiOut> mPlaying = new List<WasapiOut>();

        internal MMDevice(string inID)
        {
            DeviceID = inID;
            MixFormat = new WaveFormat(44100, 16, 2);
        }

        public string DeviceID { get; private set; }
        internal WaveFormat MixFormat { get; private set; }
    }

    public class MMDeviceEnumerator : IDisposable
    {
        static readonly MMDevice[] sRenderDevices =
        {
            new MMDevice("{0.0.0.00000000}.{3f1c2a7e-5b40-4d8e-9a61-0c7d2e4b9f10}"),
            new MMDevice("{0.0.0.00000000}.{b82e9d05-1c6a-4f37-8e2d-7a5f3c1e6d42}"),
        };

        public IEnumerable<MMDevice> EnumAudioEndpoints(DataFlow inFlow, DeviceState inState)
        {
            bool wantsRender = inFlow == DataFlow.Render || inFlow == DataFlow.All;
            return wantsRender && (inState & DeviceState.Active) != 0 ? sRenderDevices : new MMDevice[0];
        }

        public void Dispose() { }
    }
}

namespace CSCore.SoundIn
{
    public class DataAvailableEventArgs : EventArgs
    {
        public DataAvailableEventArgs(byte[] inData, int inOffset, int inByteCount, WaveFormat inFormat)
        {
            Data = inData; Offset = inOffset; ByteCount = inByteCount; Format = inFormat;
        }

        public byte[] Data { get; private set; }
        public int Offset { get; private set; }
        public int ByteCount { get; private set; }
        public WaveFormat Format { get; private set; }
    }

    public interface ISoundIn : IDisposable
    {
        WaveFormat WaveFormat { get; }
        event EventHandler<DataAvailableEventArgs> DataAvailable;
        void Initialize();
        void Start();
        void Stop();
    }

    public class WasapiLoopbackCapture : ISoundIn
    {
        const int kPeriodMs = 10;
        Thread mThread;
        volatile bool mStopping;

        public MMDevice Device { get; set; }
        public WaveFormat WaveFormat { get; private set; }
        public event EventHandler<DataAvailableEventArgs> DataAvailable;

        public void Initialize()
        {
            WaveFormat = Device.MixFormat;
        }

        public void Start()
        {
            if (WaveFormat == null)
                throw new InvalidOperationException("Not initialized.");
            mStopping = false;
            mThread = new Thread(CaptureLoop) { IsBackground = true, Name = "Loopback capture" };
            mThread.Start();
        }

        public void Stop()
        {
            mStopping = true;
            if (mThread != null && mThread != Thread.CurrentThread)
                mThread.Join();
            mThread = null;
        }

        void CaptureLoop()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long delivered = 0;
            while (!mStopping)
            {
                Thread.Sleep(kPeriodMs);
                long due = clock.ElapsedMilliseconds * WaveFormat.BytesPerSecond / 1000;
                int count = (int)(due - delivered) / WaveFormat.BlockAlign * WaveFormat.BlockAlign;
                if (count <= 0)
                    continue;
                byte[] buffer = new byte[count];
                WasapiOut[] outputs;
                lock (Device.mPlaying)
                    outputs = Device.mPlaying.ToArray();
                foreach (WasapiOut output in outputs)
                    output.MixInto(buffer);
                delivered += count;
                DataAvailable?.Invoke(this, new DataAvailableEventArgs(buffer, 0, count, WaveFormat));
            }
        }

        public void Dispose() { Stop(); }
    }
}

namespace CSCore.Streams
{
    using CSCore.SoundIn;

    public class SoundInSource : IDisposable
    {
        readonly ISoundIn mSoundIn;

        public SoundInSource(ISoundIn inSoundIn)
        {
            mSoundIn = inSoundIn;
            mSoundIn.DataAvailable += (sender, e) => DataAvailable?.Invoke(this, e);
        }

        public WaveFormat WaveFormat { get { return mSoundIn.WaveFormat; } }
        public event EventHandler<DataAvailableEventArgs> DataAvailable;

        public void Dispose() { }
    }
}

namespace CSCore.SoundOut
{
    public class WasapiOut : IDisposable
    {
        IWaveSource mSource;

        public MMDevice Device { get; set; }
        public float Volume { get; set; } = 1.0f;

        public void Initialize(IWaveSource inSource)
        {
            WaveFormat format = inSource.WaveFormat, mix = Device.MixFormat;
            if (format.SampleRate != mix.SampleRate || format.BitsPerSample != 16 || format.Channels != mix.Channels)
                throw new NotSupportedException("The device plays only its mix format.");
            mSource = inSource;
        }

        public void Play()
        {
            lock (Device.mPlaying)
                if (!Device.mPlaying.Contains(this))
                    Device.mPlaying.Add(this);
        }

        public void Stop()
        {
            if (Device != null)
                lock (Device.mPlaying)
                    Device.mPlaying.Remove(this);
        }

        // Reads the next stretch of the source and adds it, scaled by Volume, to the 16-bit buffer.
        internal void MixInto(byte[] ioBuffer)
        {
            byte[] samples = new byte[ioBuffer.Length];
            int read = mSource.Read(samples, 0, samples.Length);
            for (int i = 0; i + 1 < read; i += 2)
            {
                int mixed = (short)(ioBuffer[i] | ioBuffer[i + 1] << 8) + (int)((short)(samples[i] | samples[i + 1] << 8) * Volume);
                mixed = Math.Max(short.MinValue, Math.Min(short.MaxValue, mixed));
                ioBuffer[i] = (byte)mixed;
                ioBuffer[i + 1] = (byte)(mixed >> 8);
            }
        }

        public void Dispose() { Stop(); }
    }
}

namespace CSCore.MediaFoundation
{
    public class MediaFoundationEncoder : IDisposable
    {
        readonly Stream mStream;
        readonly long mStart;
        long mDataBytes;

        MediaFoundationEncoder(WaveFormat inFormat, Stream inStream)
        {
            mStream = inStream;
            mStart = inStream.CanSeek ? inStream.Position : 0;
            BinaryWriter header = new BinaryWriter(inStream, Encoding.ASCII, true);
            header.Write(Encoding.ASCII.GetBytes("RIFF")); header.Write(uint.MaxValue);
            header.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); header.Write(16);
            header.Write((short)1); header.Write((short)inFormat.Channels);
            header.Write(inFormat.SampleRate); header.Write(inFormat.BytesPerSecond);
            header.Write((short)inFormat.BlockAlign); header.Write((short)inFormat.BitsPerSample);
            header.Write(Encoding.ASCII.GetBytes("data")); header.Write(uint.MaxValue);
            header.Flush();
        }

        public static MediaFoundationEncoder CreateWMAEncoder(WaveFormat inFormat, Stream inStream, int inBitRate)
        {
            return new MediaFoundationEncoder(inFormat, inStream);
        }

        public void Write(byte[] inBuffer, int inOffset, int inCount)
        {
            lock (mStream)
            {
                mStream.Write(inBuffer, inOffset, inCount);
                mDataBytes += inCount;
            }
        }

        public void Dispose()
        {
            lock (mStream)
            {
                if (!mStream.CanSeek)
                    return;
                long end = mStream.Position;
                mStream.Position = mStart + 4;
                mStream.Write(BitConverter.GetBytes((uint)(36 + mDataBytes)), 0, 4);
                mStream.Position = mStart + 40;
                mStream.Write(BitConverter.GetBytes((uint)mDataBytes), 0, 4);
                mStream.Position = end;
                mStream.Flush();
            }
        }
    }
}
