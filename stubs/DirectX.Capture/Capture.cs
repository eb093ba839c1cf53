// Stand-in for the DirectX.Capture library (a DirectShow wrapper that can't be had here).
// It describes a machine with one video capture device (a camera whose frames are a plain grey
// picture of the asked size) and one audio capture device (a microphone that hears silence):
// - PreviewCapture shows the camera's frames, DoCaptureImage hands one frame of the control's size
//   to OnCaptured, DoCaptureVideo records until Stop.
// - Capture records in real time from Start until Stop (or until its maximum seconds, when it
//   raises CaptureTimerElpased). A Full recording is written as an AVI file of Motion-JPEG frames
//   (5 a second, the video stream only), an AudioOnly one as a silent PCM WAV file (8 kHz, 16-bit,
//   mono): neither is the ASF/WMV/WMA the real library writes, whatever the file's extension.
// Only the members the client calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DirectX.Capture
{
    /// <summary>A DirectShow filter (device), named by its moniker.</summary>
    public class Filter
    {
        public string Name;
        public string MonikerString;
        public Guid Identifier;

        public Filter(string inName, string inMonikerString)
        {
            Name = inName;
            MonikerString = inMonikerString;
            Identifier = Guid.NewGuid();
        }

        public override string ToString() { return Name; }
    }

    public class FilterCollection : IEnumerable
    {
        private readonly List<Filter> mFilters = new List<Filter>();

        internal FilterCollection(params Filter[] inFilters) { mFilters.AddRange(inFilters); }

        public int Count { get { return mFilters.Count; } }
        public Filter this[int inIndex] { get { return mFilters[inIndex]; } }
        public IEnumerator GetEnumerator() { return mFilters.GetEnumerator(); }
    }

    /// <summary>The devices of the machine: one camera and one microphone, no audio output filter.</summary>
    public class Filters
    {
        public FilterCollection VideoInputDevices = new FilterCollection(new Filter("Stand-in Camera", @"@device:pnp:\\?\stand-in#camera#0"));
        public FilterCollection AudioInputDevices = new FilterCollection(new Filter("Stand-in Microphone", @"@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\Stand-in Microphone"));
        public FilterCollection AudioOutputDevices = new FilterCollection();
    }

    public enum WMData
    {
        WMProfile_V80_288MonoAudio
    }

    public class AsfFormat
    {
        public WMData Profile;
        public void SetProfile(WMData inProfile) { Profile = inProfile; }
    }

    /// <summary>A capture graph over a video and an audio device, recording to Filename.</summary>
    public class Capture : IDisposable
    {
        public enum RecFileModeType { Full, AudioOnly }

        private const int kFramesPerSecond = 5;
        private const int kSampleRate = 8000;

        public EventHandler CaptureTimerElpased;
        public RecFileModeType RecFileMode;
        public string Filename;
        public bool AllowSampleGrabber;
        public AsfFormat AsfFormat = new AsfFormat();
        /// <summary>The size of the video frames (the preview's size when it records).</summary>
        internal Size FrameSize = new Size(320, 240);
        private readonly Filter mVideoDevice;
        private readonly Filter mAudioDevice;
        private bool mCapturing;
        private DateTime mStarted;
        private Timer mTimer;

        public Capture(Filter inVideoDevice, Filter inAudioDevice, bool inAudioViaPci)
        {
            if (inVideoDevice == null && inAudioDevice == null)
                throw new ArgumentException("No video or audio device given.");
            mVideoDevice = inVideoDevice;
            mAudioDevice = inAudioDevice;
        }

        public bool Capturing { get { return mCapturing; } }

        /// <summary>Starts recording to Filename; after inMaxSeconds (when above 0) it stops and raises CaptureTimerElpased.</summary>
        public void Start(short inMaxSeconds)
        {
            if (RecFileMode == RecFileModeType.Full && mVideoDevice == null)
                throw new InvalidOperationException("A full recording needs a video device.");
            if (RecFileMode == RecFileModeType.AudioOnly && mAudioDevice == null)
                throw new InvalidOperationException("An audio recording needs an audio device.");
            File.WriteAllBytes(Filename, new byte[0]);
            mStarted = DateTime.Now;
            mCapturing = true;
            if (inMaxSeconds > 0)
            {
                mTimer = new Timer();
                mTimer.Interval = inMaxSeconds * 1000;
                mTimer.Tick += delegate
                {
                    Stop();
                    if (CaptureTimerElpased != null)
                        CaptureTimerElpased(this, EventArgs.Empty);
                };
                mTimer.Start();
            }
        }

        /// <summary>Ends the recording and writes the file, as long as it lasted.</summary>
        public void Stop()
        {
            if (mTimer != null)
            {
                mTimer.Dispose();
                mTimer = null;
            }
            if (!mCapturing)
                return;
            mCapturing = false;
            double seconds = (DateTime.Now - mStarted).TotalSeconds;
            if (RecFileMode == RecFileModeType.AudioOnly)
                WriteSilentWav(Filename, (int)(seconds * kSampleRate));
            else
                WriteAvi(Filename, FrameSize, Math.Max(1, (int)(seconds * kFramesPerSecond)));
        }

        public void Dispose() { Stop(); }

        /// <summary>A frame of the camera: the plain picture, of the given size.</summary>
        internal static Bitmap Frame(Size inSize)
        {
            Bitmap frame = new Bitmap(Math.Max(1, inSize.Width), Math.Max(1, inSize.Height));
            using (Graphics g = Graphics.FromImage(frame))
                g.Clear(Color.Gray);
            return frame;
        }

        private static void WriteSilentWav(string inPath, int inSamples)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(inPath)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + inSamples * 2);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(kSampleRate);
                w.Write(kSampleRate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(inSamples * 2);
                w.Write(new byte[inSamples * 2]);
            }
        }

        /// <summary>An AVI file of inFrames Motion-JPEG frames of the plain picture.</summary>
        private static void WriteAvi(string inPath, Size inSize, int inFrames)
        {
            byte[] jpeg;
            using (Bitmap frame = Frame(inSize))
            using (MemoryStream data = new MemoryStream())
            {
                frame.Save(data, ImageFormat.Jpeg);
                jpeg = data.ToArray();
            }
            int chunk = 8 + jpeg.Length + (jpeg.Length & 1);
            int movi = 4 + inFrames * chunk;
            int hdrl = 4 + (8 + 56) + (8 + 4 + (8 + 56) + (8 + 40));
            int idx1 = inFrames * 16;
            using (BinaryWriter w = new BinaryWriter(File.Create(inPath)))
            {
                Action<string> fourCC = delegate(string inCode) { w.Write(Encoding.ASCII.GetBytes(inCode)); };
                fourCC("RIFF"); w.Write(4 + (8 + hdrl) + (8 + movi) + (8 + idx1)); fourCC("AVI ");
                fourCC("LIST"); w.Write(hdrl); fourCC("hdrl");
                fourCC("avih"); w.Write(56);
                w.Write(1000000 / kFramesPerSecond); w.Write(chunk * kFramesPerSecond); w.Write(0); w.Write(0x10); // AVIF_HASINDEX
                w.Write(inFrames); w.Write(0); w.Write(1); w.Write(jpeg.Length); w.Write(inSize.Width); w.Write(inSize.Height);
                w.Write(new byte[16]);
                fourCC("LIST"); w.Write(4 + (8 + 56) + (8 + 40)); fourCC("strl");
                fourCC("strh"); w.Write(56);
                fourCC("vids"); fourCC("MJPG"); w.Write(0); w.Write(0); w.Write(0);
                w.Write(1); w.Write(kFramesPerSecond); w.Write(0); w.Write(inFrames); w.Write(jpeg.Length); w.Write(-1); w.Write(0);
                w.Write((short)0); w.Write((short)0); w.Write((short)inSize.Width); w.Write((short)inSize.Height);
                fourCC("strf"); w.Write(40);
                w.Write(40); w.Write(inSize.Width); w.Write(inSize.Height); w.Write((short)1); w.Write((short)24);
                fourCC("MJPG"); w.Write(inSize.Width * inSize.Height * 3); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                fourCC("LIST"); w.Write(movi); fourCC("movi");
                for (int i = 0; i < inFrames; i++)
                {
                    fourCC("00dc"); w.Write(jpeg.Length); w.Write(jpeg);
                    if ((jpeg.Length & 1) != 0)
                        w.Write((byte)0);
                }
                fourCC("idx1"); w.Write(idx1);
                for (int i = 0; i < inFrames; i++)
                {
                    fourCC("00dc"); w.Write(0x10); w.Write(4 + i * chunk); w.Write(jpeg.Length); // AVIIF_KEYFRAME, offset from "movi"
                }
            }
        }
    }

    /// <summary>The webcam preview control: it shows the camera's frames, takes a picture or records a video.</summary>
    public class PreviewCapture : UserControl
    {
        public class CaptureEventArgs : EventArgs
        {
            public Image Image;
            public CaptureEventArgs(Image inImage) { Image = inImage; }
        }

        public event EventHandler<CaptureEventArgs> OnCaptured;
        private readonly Filters mFilters = new Filters();
        private string mVideoFilter, mAudioFilter;
        private bool mFlipOrder, mStarted;
        private string mError = string.Empty;
        private Filter mVideoDevice, mAudioDevice;
        private Capture mRecording;

        public bool Started { get { return mStarted; } }
        public string Error { get { return mError; } }

        public static List<Filter> FlipFiltersOrder(FilterCollection inFilters)
        {
            List<Filter> result = new List<Filter>();
            foreach (Filter filter in inFilters)
                result.Insert(0, filter);
            return result;
        }

        public void SetFilters(string inVideoFilter, string inAudioFilter, bool inFlipOrder)
        {
            mVideoFilter = inVideoFilter;
            mAudioFilter = inAudioFilter;
            mFlipOrder = inFlipOrder;
        }

        /// <summary>The device of the given moniker, else the first one (the last when the order is flipped).</summary>
        private Filter Pick(FilterCollection inFilters, string inMoniker)
        {
            List<Filter> order = FlipFiltersOrder(inFilters);
            if (!mFlipOrder)
                order.Reverse();
            foreach (Filter filter in order)
                if (filter.MonikerString == inMoniker)
                    return filter;
            return order.Count > 0 ? order[0] : null;
        }

        /// <summary>Starts the preview.</summary>
        public void Start()
        {
            mVideoDevice = Pick(mFilters.VideoInputDevices, mVideoFilter);
            mAudioDevice = Pick(mFilters.AudioInputDevices, mAudioFilter);
            mStarted = mVideoDevice != null;
            mError = mStarted ? string.Empty : "No video capture device found.";
            Invalidate();
        }

        /// <summary>Stops the preview and ends a recording.</summary>
        public void Stop()
        {
            if (mRecording != null)
            {
                mRecording.Dispose();
                mRecording = null;
            }
            mStarted = false;
            Invalidate();
        }

        /// <summary>Takes one frame of the control's size.</summary>
        public void DoCaptureImage()
        {
            if (mStarted && OnCaptured != null)
                OnCaptured(this, new CaptureEventArgs(global::DirectX.Capture.Capture.Frame(ClientSize)));
        }

        /// <summary>Records a video of the control's size to inPath until Stop.</summary>
        public void DoCaptureVideo(string inPath)
        {
            if (!mStarted || mRecording != null)
                return;
            mRecording = new Capture(mVideoDevice, mAudioDevice, false);
            mRecording.RecFileMode = global::DirectX.Capture.Capture.RecFileModeType.Full;
            mRecording.Filename = inPath;
            mRecording.FrameSize = ClientSize;
            mRecording.Start(0);
        }

        public void ShowSettings()
        {
            MessageBox.Show(this, mStarted ? mVideoDevice.Name + (mAudioDevice != null ? ", " + mAudioDevice.Name : string.Empty) + ": no settings." : mError);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mStarted)
                e.Graphics.Clear(Color.Gray);
        }
    }
}
