// Stand-in for the DirectX.Capture library (a DirectShow wrapper that can't be had here).
// It describes a machine with no capture device: the filter lists are empty, so the client takes
// its own no-device paths (SmartRecorder falls back to its WAV recorder, the webcam form reports
// the error). Only the members the client calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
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

        public int Count { get { return mFilters.Count; } }
        public Filter this[int inIndex] { get { return mFilters[inIndex]; } }
        public IEnumerator GetEnumerator() { return mFilters.GetEnumerator(); }
    }

    /// <summary>The devices of the machine: none here.</summary>
    public class Filters
    {
        public FilterCollection VideoInputDevices = new FilterCollection();
        public FilterCollection AudioInputDevices = new FilterCollection();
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

        public EventHandler CaptureTimerElpased;
        public RecFileModeType RecFileMode;
        public string Filename;
        public bool AllowSampleGrabber;
        public AsfFormat AsfFormat = new AsfFormat();
        private readonly Filter mVideoDevice;
        private readonly Filter mAudioDevice;
        private bool mCapturing;

        public Capture(Filter inVideoDevice, Filter inAudioDevice, bool inAudioViaPci)
        {
            if (inVideoDevice == null && inAudioDevice == null)
                throw new ArgumentException("No video or audio device given.");
            mVideoDevice = inVideoDevice;
            mAudioDevice = inAudioDevice;
        }

        public bool Capturing { get { return mCapturing; } }

        /// <summary>Starts recording; the graph needs a device, which this machine lacks.</summary>
        public void Start(short inMaxSeconds)
        {
            throw new InvalidOperationException("The capture device " + (mVideoDevice ?? mAudioDevice).Name + " is not present.");
        }

        public void Stop() { mCapturing = false; }

        public void Dispose() { Stop(); }
    }

    /// <summary>The webcam preview control: it shows an empty frame and reports that no camera is present.</summary>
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

        public void Start()
        {
            mStarted = mFilters.VideoInputDevices.Count > 0;
            if (!mStarted)
                mError = "No video capture device found.";
        }

        public void Stop() { mStarted = false; }

        public void DoCaptureImage()
        {
            if (mStarted && OnCaptured != null)
                OnCaptured(this, new CaptureEventArgs(new Bitmap(Math.Max(1, Width), Math.Max(1, Height))));
        }

        public void DoCaptureVideo(string inPath)
        {
            if (!mStarted)
                mError = "No video capture device found: nothing recorded to " + inPath + ".";
        }

        public void ShowSettings()
        {
            MessageBox.Show(this, mStarted ? "No settings." : mError);
        }
    }
}
