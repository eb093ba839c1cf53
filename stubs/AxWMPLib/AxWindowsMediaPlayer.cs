// Stand-in for AxWMPLib, the Windows Forms host of the Windows Media Player control (not to be had
// here). The control hosts the WMPLib stand-in's player, a player with no sound device, and passes
// on its media, play-state and position changes as the control's events. Only the called members.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;
        public _WMPOCXEvents_PlayStateChangeEvent(int inNewState) { newState = inNewState; }
    }

    public class _WMPOCXEvents_MediaChangeEvent
    {
        public object item;
        public _WMPOCXEvents_MediaChangeEvent(object inItem) { item = inItem; }
    }

    public class _WMPOCXEvents_PositionChangeEvent
    {
        public double oldPosition, newPosition;
        public _WMPOCXEvents_PositionChangeEvent(double inOld, double inNew) { oldPosition = inOld; newPosition = inNew; }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_MediaChangeEventHandler(object sender, _WMPOCXEvents_MediaChangeEvent e);
    public delegate void _WMPOCXEvents_PositionChangeEventHandler(object sender, _WMPOCXEvents_PositionChangeEvent e);

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_MediaChangeEventHandler MediaChange;
        public event _WMPOCXEvents_PositionChangeEventHandler PositionChange;
        private readonly WindowsMediaPlayer mPlayer = new WindowsMediaPlayer();
        public bool stretchToFit, enableContextMenu, fullScreen;
        public AxHost.State OcxState;

        public AxWindowsMediaPlayer()
        {
            mPlayer.PlayStateChange += delegate (int inNewState)
            {
                if (inNewState == (int)WMPPlayState.wmppsMediaEnded && PositionChange != null)
                    PositionChange(this, new _WMPOCXEvents_PositionChangeEvent(0, mPlayer.currentMedia.duration));
                if (PlayStateChange != null)
                    PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent(inNewState));
            };
        }

        public IWMPSettings settings { get { return mPlayer.settings; } }
        public IWMPControls Ctlcontrols { get { return mPlayer.controls; } }
        public WMPPlayState playState { get { return mPlayer.playState; } }
        public string uiMode { get { return mPlayer.uiMode; } set { mPlayer.uiMode = value; } }
        public IWMPMedia newMedia(string bstrURL) { return mPlayer.newMedia(bstrURL); }

        public IWMPMedia currentMedia
        {
            get { return mPlayer.currentMedia; }
            set
            {
                if (MediaChange != null)
                    MediaChange(this, new _WMPOCXEvents_MediaChangeEvent(value));
                mPlayer.currentMedia = value;
            }
        }

        public void close() { mPlayer.close(); }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
