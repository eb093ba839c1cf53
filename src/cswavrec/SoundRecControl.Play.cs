using System;
using System.IO;
using WMPLib;

namespace cswavrec
{
    /// <summary>
    /// Playing back the recorded file: a .wma recording plays through Windows Media Player, a WAV
    /// one through the wave player. Either tells the control when it is done, which stops it.
    /// </summary>
    public partial class SoundRecControl
    {
        #region Play
        public void Play()
        {
            if (mState != eRecorderState.Stopped)
                Stop(true);
            if (string.IsNullOrEmpty(mPath) || !File.Exists(mPath))
                return;

            btnStop.Enabled = true;
            btnPlay.Enabled = false;
            btnRec.Enabled = false;
            mStartTime = DateTime.Now;
            mTimer.Enabled = true;
            mState = eRecorderState.Playing;
            try
            {
                if (Path.GetExtension(mPath) != kNewModeExt)
                {
                    // The player reads while it plays: give it its own copy of the file.
                    MemoryStream lStream = new MemoryStream(File.ReadAllBytes(mPath));
                    mPlayer.DonePlaying -= mPlayer_Stopped;
                    mPlayer.DonePlaying += mPlayer_Stopped;
                    mPlayer.Play(lStream);
                }
                else
                {
                    mNewPlayer = new WindowsMediaPlayer();
                    mNewPlayer.PlayStateChange += mNewPlayer_PlayStateChange;
                    mNewPlayer.settings.autoStart = true;
                    mNewPlayer.URL = mPath;
                }
            }
            catch (Exception)
            {
                Stop(false);
            }
        }
        #endregion
    }
}
