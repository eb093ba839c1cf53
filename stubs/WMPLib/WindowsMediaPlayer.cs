// Stand-in for WMPLib, the COM interop of Windows Media Player (not to be had here).
// A player with no sound device: it reads a media file's length (from the WAV header where there is
// one), and on play moves through its play states (transitioning, playing, media ended, stopped) in
// the time the media lasts, raising PlayStateChange. Only the members the client calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0, wmppsStopped = 1, wmppsPaused = 2, wmppsPlaying = 3, wmppsScanForward = 4, wmppsScanReverse = 5,
        wmppsBuffering = 6, wmppsWaiting = 7, wmppsMediaEnded = 8, wmppsTransitioning = 9, wmppsReady = 10, wmppsReconnecting = 11
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(int NewState);

    public interface IWMPMedia
    {
        string sourceURL { get; }
        double duration { get; }
    }

    public interface IWMPPlaylist
    {
        void appendItem(IWMPMedia pIWMPMedia);
    }

    public interface IWMPPlaylistCollection
    {
        IWMPPlaylist newPlaylist(string bstrName);
    }

    public interface IWMPControls
    {
        void play();
        void stop();
    }

    public interface IWMPSettings
    {
        bool autoStart { get; set; }
        int volume { get; set; }
        void setMode(string bstrMode, bool varfMode);
    }

    class Media : IWMPMedia
    {
        public Media(string inPath) { sourceURL = inPath; }
        public string sourceURL { get; private set; }

        /// <summary>Seconds: the data size over the byte rate of a RIFF/WAVE file; 0 for another file.</summary>
        public double duration
        {
            get
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(sourceURL)))
                {
                    if (new string(reader.ReadChars(4)) != "RIFF" || reader.ReadInt32() < 0 || new string(reader.ReadChars(4)) != "WAVE")
                        return 0;
                    int byteRate = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string id = new string(reader.ReadChars(4));
                        int size = reader.ReadInt32();
                        if (id == "data")
                            return byteRate > 0 ? (double)size / byteRate : 0;
                        long next = reader.BaseStream.Position + size;
                        if (id == "fmt ")
                        {
                            reader.ReadInt32();
                            reader.ReadInt32();
                            byteRate = reader.ReadInt32();
                        }
                        reader.BaseStream.Position = next;
                    }
                    return 0;
                }
            }
        }
    }

    class Playlist : IWMPPlaylist
    {
        public readonly List<IWMPMedia> Items = new List<IWMPMedia>();
        public void appendItem(IWMPMedia pIWMPMedia) { Items.Add(pIWMPMedia); }
    }

    class PlaylistCollection : IWMPPlaylistCollection
    {
        public IWMPPlaylist newPlaylist(string bstrName) { return new Playlist(); }
    }

    class Settings : IWMPSettings
    {
        public readonly WindowsMediaPlayer Player;
        public Settings(WindowsMediaPlayer inPlayer) { Player = inPlayer; volume = 50; autoStart = true; }
        public bool autoStart { get; set; }
        public int volume { get; set; }
        public bool Loop;
        public void setMode(string bstrMode, bool varfMode)
        {
            if (string.Equals(bstrMode, "loop", StringComparison.OrdinalIgnoreCase))
                Loop = varfMode;
        }
    }

    class Controls : IWMPControls
    {
        private readonly WindowsMediaPlayer mPlayer;
        public Controls(WindowsMediaPlayer inPlayer) { mPlayer = inPlayer; }
        public void play() { mPlayer.Play(); }
        public void stop() { mPlayer.Stop(); }
    }

    public class WindowsMediaPlayer
    {
        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        private readonly Settings mSettings;
        private readonly Controls mControls;
        private readonly IWMPPlaylistCollection mPlaylists = new PlaylistCollection();
        private IWMPMedia mCurrentMedia;
        private IWMPPlaylist mCurrentPlaylist;
        private WMPPlayState mPlayState = WMPPlayState.wmppsUndefined;
        private Timer mTimer;
        private int mPlayIndex;
        public string uiMode = "full";

        public WindowsMediaPlayer()
        {
            mSettings = new Settings(this);
            mControls = new Controls(this);
        }

        public IWMPControls controls { get { return mControls; } }
        public IWMPSettings settings { get { return mSettings; } }
        public IWMPPlaylistCollection playlistCollection { get { return mPlaylists; } }
        public WMPPlayState playState { get { return mPlayState; } }

        public IWMPMedia newMedia(string bstrURL) { return new Media(bstrURL); }

        public string URL
        {
            get { return mCurrentMedia == null ? string.Empty : mCurrentMedia.sourceURL; }
            set { currentMedia = new Media(value); }
        }

        public IWMPMedia currentMedia
        {
            get { return mCurrentMedia; }
            set
            {
                Stop();
                mCurrentMedia = value;
                mCurrentPlaylist = null;
                if (mSettings.autoStart)
                    Play();
            }
        }

        public IWMPPlaylist currentPlaylist
        {
            get { return mCurrentPlaylist; }
            set
            {
                Stop();
                mCurrentPlaylist = value;
                mPlayIndex = 0;
                List<IWMPMedia> items = ((Playlist)value).Items;
                mCurrentMedia = items.Count > 0 ? items[0] : null;
                if (mSettings.autoStart)
                    Play();
            }
        }

        private void SetState(WMPPlayState inState)
        {
            mPlayState = inState;
            if (PlayStateChange != null)
                PlayStateChange((int)inState);
        }

        internal void Play()
        {
            if (mCurrentMedia == null)
                return;
            SetState(WMPPlayState.wmppsTransitioning);
            SetState(WMPPlayState.wmppsPlaying);
            double seconds = 0;
            try { seconds = mCurrentMedia.duration; }
            catch (IOException) { }
            mTimer = new Timer(delegate { MediaEnded(); }, null, (int)(seconds * 1000), Timeout.Infinite);
        }

        private void MediaEnded()
        {
            lock (this)
            {
                if (mPlayState != WMPPlayState.wmppsPlaying)
                    return;
                SetState(WMPPlayState.wmppsMediaEnded);
                List<IWMPMedia> items = mCurrentPlaylist == null ? null : ((Playlist)mCurrentPlaylist).Items;
                if (items != null && (mPlayIndex + 1 < items.Count || mSettings.Loop))
                {
                    mPlayIndex = (mPlayIndex + 1) % items.Count;
                    mCurrentMedia = items[mPlayIndex];
                    Play();
                }
                else if (items == null && mSettings.Loop)
                    Play();
                else
                    SetState(WMPPlayState.wmppsStopped);
            }
        }

        internal void Stop()
        {
            lock (this)
            {
                if (mTimer != null)
                    mTimer.Dispose();
                mTimer = null;
                if (mPlayState == WMPPlayState.wmppsPlaying)
                    SetState(WMPPlayState.wmppsStopped);
            }
        }

        public void close()
        {
            Stop();
            mCurrentMedia = null;
            mCurrentPlaylist = null;
            mPlayState = WMPPlayState.wmppsUndefined;
        }
    }

    public class WindowsMediaPlayerClass : WindowsMediaPlayer
    {
    }
}
