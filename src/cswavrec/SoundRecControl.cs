/*
 * A Windows Forms user control with record, play and stop buttons and an elapsed-time label, all
 * working on one audio file whose path is given through SetPath. Recording goes through the shared
 * RecordingManager instance: StratRecord asks it for permission, releases any earlier media
 * recorder, sets up a new SmartRecorder for the microphone name and path, and starts it through
 * Record. mState tracks Stopped, Playing or Recording, and Stop uses it to choose what to halt
 * before resetting the buttons and the timer. A 900 ms timer redraws the mm:ss label from
 * mStartTime, and SetControls rebuilds the layout and button images for the PC or PPC view.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using WMPLib;
using OpenNETCF.Multimedia.Audio;
using SurveyToGo.ControlLib.Pocket;

namespace cswavrec
{
    public partial class SoundRecControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Stop compares this with Path.GetExtension of mPath, which includes the dot and is
        /// matched case-sensitively; every other extension goes through the legacy Player.
        /// </summary>
        private const string kNewModeExt = ".wma";
        /// <summary>
        /// Stopped is 0, so a newly created control starts in the Stopped state without any
        /// assignment.
        /// </summary>
        public enum eRecorderState
        {
            Stopped = 0,
            Playing,
            Recording
        };

        /// <summary>
        /// Selects the font, label size, gaps and image suffix used by SetControls and
        /// LoadButtonImages.
        /// </summary>
        public enum eView
        {
            PC = 0,
            PPC
        };

        private ImageButton btnTimeText;
        private ImageButton btnPlay;
        private ImageButton btnRec;
        private ImageButton btnStop;

        /// <summary>
        /// Runs only from Record until Stop, where it is disabled again.
        /// </summary>
        private System.Windows.Forms.Timer mTimer = new System.Windows.Forms.Timer();
        private eRecorderState mState;
        private Player mPlayer = new Player();
        private WMPLib.WindowsMediaPlayer mNewPlayer = null;
        private WMPLib.IWMPMedia mMedia = null;
        private string mPath;
        /// <summary>
        /// DateTime.MinValue in the two fields below means "not set" to RecordedDuration.
        /// </summary>
        private DateTime mStartTime;
        private DateTime mStartTimeRecord = DateTime.MinValue;
        private DateTime mLastUpdate = DateTime.MinValue;
        private bool mRecorded;
        private bool mLegacyRecorder = false;
        private string mMicName = string.Empty;
        /// <summary>
        /// Base resource names; LoadButtonImages adds Enabled, Pressed or Disabled and an optional
        /// size suffix.
        /// </summary>
        private string kStop = "StopButton";
        private string kPlay = "PlayButton";
        private string kRec = "RecButton";
        private eView mView;
        private System.ComponentModel.IContainer components;

        public eRecorderState State
        {
            get
            {
                return mState;
            }
        }

        public bool Recorded
        {
            get
            {
                return mRecorded;
            }
            set
            {
                mRecorded = value;
            }
        }

        public eView View
        {
            set
            {
                mView = value;
                this.SetControls();
            }
        }

        /// <summary>
        /// Returns the time in 100-nanosecond ticks from the start of the last recording to the
        /// moment Stop ended it, so 12.5 seconds gives 125,000,000. It returns -1 during a
        /// recording, because Record resets mLastUpdate, and also when Stop found the recorder
        /// already idle.
        /// </summary>
        public long RecordedDuration
        {
            get
            {
                if ((this.mStartTimeRecord != DateTime.MinValue) && 
                    (this.mLastUpdate != DateTime.MinValue))
                {
                    return (this.mLastUpdate - this.mStartTimeRecord).Ticks;
                }

                return -1;
            }
        }

        /// <summary>
        /// Only toggles visibility; Record sets the button visible again when a recording starts.
        /// </summary>
        public bool ShowRecord
        {
            get
            {
                return this.btnRec.Visible;
            }
            set
            {
                this.btnRec.Visible = value;
            }
        }

        public SoundRecControl(bool inUseLegacy)
            : this(eView.PC, string.Empty, inUseLegacy)
        {
        }
        
        /// <summary>
        /// The buttons are created here and must exist before SetControls, which sizes them from
        /// their loaded images. Stop starts disabled because nothing is running yet.
        /// </summary>
        public SoundRecControl(eView inView, string inMic, bool inUseLegacyRecorder)
        {
            InitializeComponent();

            this.mLegacyRecorder = inUseLegacyRecorder;
            this.mMicName = inMic;
            this.BackColor = Color.White;

            mView = inView;            
            this.btnPlay = new SurveyToGo.ControlLib.Pocket.ImageButton();
            this.btnRec = new SurveyToGo.ControlLib.Pocket.ImageButton();
            this.btnStop = new SurveyToGo.ControlLib.Pocket.ImageButton();
            this.btnTimeText = new SurveyToGo.ControlLib.Pocket.ImageButton();
            this.btnTimeText.Text = "00:00";

            this.btnRec.TabIndex = 0;
            this.btnRec.TabStop = true;
            this.btnPlay.TabIndex = 1;
            this.btnPlay.TabStop = true;
            this.btnTimeText.TabIndex = 2;
            this.btnTimeText.TabStop = true;
            this.btnStop.TabIndex = 3;
            this.btnStop.TabStop = true;

            this.Controls.Add(this.btnRec);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.btnTimeText);
            this.Controls.Add(this.btnStop);          

            SetControls();

            this.btnPlay.Click += new EventHandler(btnPlay_Click);
            this.btnStop.Click += new EventHandler(btnStop_Click);
            this.btnRec.Click += new EventHandler(btnRec_Click);
            
            btnStop.Enabled = false;
            mTimer.Interval = 900;
            mTimer.Tick += new EventHandler(mTimer_Tick);
        }
        
       

        /// <summary>
        /// Finish callback assigned to the SmartRecorder in StratRecord; its arguments are ignored
        /// and the stop counts as not user-initiated.
        /// </summary>
        private void recording_Ended(int inIndex, int inQuestionID, string inIterationValue)
        {
            Stop(false);
        }

        /// <summary>
        /// Lays out Rec, Play, the time label and Stop from left to right and sizes the control to
        /// fit them. In the PC view the offset is 5: Play sits 5 px right of Rec, and the label and
        /// Stop each sit 50 px after the previous item. Only Rec's position goes through Scaler.
        /// </summary>
        public void SetControls()
        {
            int offset;
            if (mView == eView.PC)
            {
                offset = 5;
            }
            else
            {
                offset = 2;
            }

            // The PPC view keeps the label's current font.
            btnTimeText.Font = (mView == eView.PC) ?
                new System.Drawing.Font("Tahoma", 14f, FontStyle.Bold) : btnTimeText.Font;

            btnTimeText.Size = (mView == eView.PC) ?
                Scaler.CreateSize(65, 23) : Scaler.CreateSize(34, 13);

            btnTimeText.BackColor = Color.White;
            LoadButtonImages(btnPlay, kPlay);
            LoadButtonImages(btnStop, kStop);
            LoadButtonImages(btnRec, kRec);

            // Each button takes the size of its enabled image, so the images must be loaded first.
            this.btnPlay.Size = this.btnPlay.Image.Size;
            this.btnStop.Size = this.btnStop.Image.Size;
            this.btnRec.Size = this.btnRec.Image.Size;

            this.btnRec.Location = Scaler.CreatePoint(offset, 0);
            this.btnPlay.Location = new Point(this.btnRec.Location.X + 
                this.btnRec.Size.Width + offset, 0);
            // Centres the label vertically on Play; for example, a 40 px button and a 23 px label
            // give a top of (40 - 23) / 2 = 8.
            this.btnTimeText.Location = new Point(this.btnPlay.Location.X +
                this.btnPlay.Size.Width + 10 * offset, 
                (this.btnPlay.Size.Height - this.btnTimeText.Size.Height) / 2);
            this.btnStop.Location = new Point(this.btnTimeText.Location.X +
                this.btnTimeText.Size.Width + 10 * offset, 0);

            // Width ends one offset past Stop's right edge; height is Stop's height plus one
            // offset.
            this.Size = new System.Drawing.Size(
                this.btnStop.Location.X + this.btnStop.Size.Width + offset, 
                this.btnStop.Size.Height + offset);
        }

        /// <summary>
        /// Record deletes an existing file at this path before each recording, so it must be set
        /// before recording starts.
        /// </summary>
        public void SetPath(string inPath)
        {
            mPath = inPath;
        }

        /// <summary>
        /// Stop changes controls, so the call moves to the UI thread through Invoke when it arrives
        /// on another thread.
        /// </summary>
        private void mPlayer_Stopped(object sender, IntPtr wParam, IntPtr lParam)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.DoStopped), new object[] { sender, new EventArgs() });
            }
            else
            {
                this.DoStopped(sender, new EventArgs());
            }
        }

        private void DoStopped(object sender, EventArgs e)
        {
            Stop(false);
        }

        /// <summary>
        /// Counts as user-initiated, so a legacy playback gets an explicit Stop call.
        /// </summary>
        public void StopRecording()
        {
            this.Stop(true);
        }

        private void mTimer_Tick(object sender, System.EventArgs e)
        {
            System.TimeSpan timePassed = this.GetTimePassed();

            // TimeSpan.Minutes runs only from 0 to 59: 75 seconds shows "01:15", while 61 minutes
            // 5 seconds shows "01:05".
            string timeText = timePassed.Minutes.ToString("d2") + ":" + timePassed.Seconds.ToString("d2");
            
            // Do not call Invalidate if the value is the same
            // The value can be the same because the timer might tick some ticks to early
            if (!string.Equals(btnTimeText.Text, timeText))
            {
                btnTimeText.Text = timeText;
                btnTimeText.Invalidate();
            }
        }

        /// <summary>
        /// Resets the buttons and the label, then halts whatever mState names. Exceptions are
        /// swallowed, and mState becomes Stopped only after the switch finishes.
        /// </summary>
        private void Stop(bool inFromUser)
        {
            try
            {
                btnStop.Enabled = false;
                btnPlay.Enabled = true;
                btnRec.Enabled = true;
                mTimer.Enabled = false;
                btnTimeText.Text = "00:00";
                btnTimeText.Invalidate();

                switch (mState)
                {
                    case eRecorderState.Playing:
                      if (Path.GetExtension(mPath) != kNewModeExt)
                       {
                           if (mPlayer != null)
                           {
                               // When playback ended by itself, Stop is not called; the old Player
                               // is simply replaced with a new one.
                               if (inFromUser)
                               {
                                   mPlayer.Stop();
                               }
                               mPlayer = new Player();

                           }
                       }
                       else if (mNewPlayer != null && mNewPlayer.controls != null)
                       {
                           mNewPlayer.controls.stop();
                           mNewPlayer = null;
                           
                       }
                        
                        break;
                    case eRecorderState.Recording:
                        // Only a recorder that is still running is stopped and cleared;
                        // mLastUpdate is set only here and gives RecordedDuration its end point.
                        if ((RecordingManager.Instance.MediaRecorder != null)
                            && (RecordingManager.Instance.MediaRecorder.Recording))
                        {
                            RecordingManager.Instance.MediaRecorder.Stop();
                            RecordingManager.Instance.ClearRecorder(false);
                            this.mLastUpdate = DateTime.Now;
                        }
                        break;
                }

                mState = eRecorderState.Stopped;
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// Does nothing when CanActivate refuses, and the error text is not passed on. A previous
        /// recorder is released with its exceptions ignored. The recorder is registered with
        /// SetRecorder only after Record has started it.
        /// </summary>
        public void StratRecord()
        {
            string outError;
            if (RecordingManager.Instance.CanActivate(
                eRecorders.MultimediaQuestionRecorder, true, out outError))
            {
                if (RecordingManager.Instance.MediaRecorder != null)
                {
                    try
                    {
                        RecordingManager.Instance.MediaRecorder.Release();
                    }
                    catch (Exception)
                    {
                    }
                }

                SmartRecorder recorder = RecordingManager.Instance.
                    GetMediaRecorderNew(this.mLegacyRecorder);
                recorder.SetRecorder(this.mMicName, 300, mPath);
                recorder.WaveFinishHandler = new WaveFinishedHandler(recording_Ended);
                this.Record(recorder);

                RecordingManager.Instance.SetRecorder(eRecorders.MultimediaQuestionRecorder,
                    SurveyToGo.UserLogic.Interfaces.eRecordingSource.MultimediaQuestion);
            }
        }

        /// <summary>
        /// mState is set to Recording before inRecorder.Start, so if Start throws, the Stop(true)
        /// call in the catch sees Recording, resets the UI and tries to stop the recorder before
        /// the exception is rethrown.
        /// </summary>
        private void Record(SmartRecorder inRecorder)
        {
            try
            {
                btnRec.Visible = true;
                btnStop.Visible = true;
                btnPlay.Visible = true;
                mRecorded = true;

                btnStop.Enabled = true;
                btnPlay.Enabled = false;
                btnRec.Enabled = false;

                try
                {
                    if (File.Exists(mPath))
                    {
                        File.Delete(mPath);
                    }

                    // Both start times take the same moment; mLastUpdate is cleared so
                    // RecordedDuration returns -1 until Stop records an end time.
                    this.mStartTime = DateTime.Now;
                    this.mStartTimeRecord = DateTime.Now;
                    this.mLastUpdate = DateTime.MinValue;
                    mTimer.Enabled = true;
                    mState = eRecorderState.Recording;

                    inRecorder.Start();
                }
                catch (Exception)
                {
                    this.Stop(true);
                    throw;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
            }
        }

        private void mNewPlayer_PlayStateChange(int NewState)
        {
            // Checks the player's playState itself, and only the media-ended state stops the
            // control.
            if (mNewPlayer != null && mNewPlayer.playState == WMPPlayState.wmppsMediaEnded)
            {
                Stop(false);
            }
        }

        private TimeSpan GetTimePassed()
        {
            return DateTime.Now - mStartTime;
        }

        private void btnStop_Click(object sender, System.EventArgs e)
        {
            this.Stop(true);
        }

        private void btnPlay_Click(object sender, System.EventArgs e)
        {
            this.Play();
        }

        private void btnRec_Click(object sender, System.EventArgs e)
        {
            this.StratRecord();
        }

        /// <summary>
        /// Views other than PPC add "Big": in the PC view, "PlayButton" loads PlayButtonEnabledBig,
        /// PlayButtonPressedBig and PlayButtonDisabledBig.
        /// </summary>
        private void LoadButtonImages(ImageButton button, string imageName)
        {
            string suffix = string.Empty;
            if (this.mView != eView.PPC)
            {
                suffix = "Big";
            }

            button.Image = LoadButtonImage(imageName + "Enabled", suffix);
            button.PressedImage = LoadButtonImage(imageName + "Pressed", suffix);
            button.DisabledImage = LoadButtonImage(imageName + "Disabled", suffix);

            button.BackColor = Color.White;
        }

        private static Image LoadButtonImage(string imageName, string imageAppendix)
        {
            // Builds a manifest resource name, e.g.
            // "SurveyToGo.ControlLib.Pocket.Graphics.StopButtonPressedBig.png", read from the
            // executing assembly and then scaled by ControlUtil.ResizeBitmapFactor.
            string sourceFullPath = "SurveyToGo.ControlLib.Pocket.Graphics." +
                imageName + imageAppendix + ".png";
            
            Bitmap bitmap = new Bitmap(
                Assembly.GetExecutingAssembly().GetManifestResourceStream(sourceFullPath));
            return ControlUtil.ResizeBitmapFactor(bitmap);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; the players and the timer are not
            // released in this method.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);            
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "SoundRecControl";
            this.Size = new System.Drawing.Size(216, 32);

            this.ResumeLayout(false);
        }
    }
}
