/*
 * Plays a video attachment in a hosted Windows Media Player control, as one kind of attachment
 * viewer. Load hands the file to the player, records the player's current size and hides the
 * player UI when buttons are suppressed or the video must be watched in full. In the watch-in-full
 * case, reaching the stopped state raises the finished notification. FitToScreen switches between
 * filling this control and the recorded size, and the stored choice is reapplied on media change
 * and resize. Unload detaches the handlers, closes the player and reports whether it was playing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SurveyToGo.Pocket.Controls
{
    public class VideoAttachmentViewer : BaseAttachmentViewer
	{
        WMPLib.IWMPMedia mMedia;
        /// <summary>
        /// Player size recorded in Load and restored when fit is turned off; it stays (0,0) if
        /// FitToScreen(false) runs before Load.
        /// </summary>
        Size mWinSize;
        /// <summary>
        /// Last fit choice, reused by the media-change and resize handlers.
        /// </summary>
        bool mFitToScreen;

		#region Constructors
		
        public VideoAttachmentViewer()
		{
			InitializeComponent();
        }

        public VideoAttachmentViewer(bool inAutoStart, bool inHideMediaButtons)
            : base(inAutoStart)
        {
            InitializeComponent();

            // The |= can only turn hiding on, so an already true mDontShowUI is kept.
            mDontShowUI |= inHideMediaButtons;
        }

        public VideoAttachmentViewer(AttachViewData inData, bool inHideMediaButtons)
            : base(inData)
        {
            InitializeComponent();

            mDontShowUI |= inHideMediaButtons;
        }
		#endregion

        public override void Load(string inFileName)
        {
            // Register event.
            axWindowsMediaPlayer1.MediaChange += AxWindowsMediaPlayer1_MediaChange;

            // Now we can play the file.
            axWindowsMediaPlayer1.settings.autoStart = AutoStart;

            mMedia = axWindowsMediaPlayer1.newMedia(inFileName);

            // Looping is off, so playback can reach the stopped state instead of restarting.
            axWindowsMediaPlayer1.settings.setMode("loop", false);
            axWindowsMediaPlayer1.currentMedia = mMedia;

            // Read before any fit changes the size, so it keeps the pre-fit size for the unfitted
            // mode.
            mWinSize = axWindowsMediaPlayer1.Size;

            axWindowsMediaPlayer1.stretchToFit = true;

            if (DontShowUI || WatchFull)
            {
                axWindowsMediaPlayer1.uiMode = "none";
                axWindowsMediaPlayer1.enableContextMenu = false;

                if (WatchFull)
                {
                    // With WatchFull, any move to the stopped state, including one caused by Stop,
                    // raises OnFinished.
                    axWindowsMediaPlayer1.PlayStateChange += axWindowsMediaPlayer1_PlayStateChange_Finish;
                }
            }
        }

        private void AxWindowsMediaPlayer1_MediaChange(object sender, AxWMPLib._WMPOCXEvents_MediaChangeEvent e)
        {
            // Reapplies the stored fit choice each time the player's media changes.
            FitToScreen(mFitToScreen);
        }

        void axWindowsMediaPlayer1_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            if (e.newState == (int)WMPLib.WMPPlayState.wmppsPlaying)
            {
                axWindowsMediaPlayer1.fullScreen = true;
            }
        }
        void axWindowsMediaPlayer1_PlayStateChange_Finish(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            if (e.newState == (int)WMPLib.WMPPlayState.wmppsStopped)
            {
                OnFinished();
            }
        }

        void axWindowsMediaPlayer1_PositionChange(object sender, AxWMPLib._WMPOCXEvents_PositionChangeEvent e)
        {
        }

        public override void Stop()
        {
            if (axWindowsMediaPlayer1 != null && axWindowsMediaPlayer1.Ctlcontrols != null)
            {
                axWindowsMediaPlayer1.Ctlcontrols.stop();
            }
        }

        public override bool SupportFitToScreen
        {
            get { return true; }
        }

        public override bool Unload()
        {
            // Read before close, which ends playback and would lose this state.
            bool wasPlaying = axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsPlaying;

            // Unregister event.
            axWindowsMediaPlayer1.PositionChange -= axWindowsMediaPlayer1_PositionChange;
            axWindowsMediaPlayer1.PlayStateChange -= axWindowsMediaPlayer1_PlayStateChange;

            axWindowsMediaPlayer1.PlayStateChange -= axWindowsMediaPlayer1_PlayStateChange_Finish;
            axWindowsMediaPlayer1.MediaChange -= AxWindowsMediaPlayer1_MediaChange;



            axWindowsMediaPlayer1.close();

            return wasPlaying;
        }

        public override void FitToScreen(bool inFitToScreen)
        {
            mFitToScreen = inFitToScreen;

            axWindowsMediaPlayer1.Location = new Point(0, 0);
            if (inFitToScreen)
            {
                axWindowsMediaPlayer1.Size = new Size(Width, Height);
            }
            else
            {
                axWindowsMediaPlayer1.Size = mWinSize;
            }

            axWindowsMediaPlayer1.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Right-to-left layouts push the unfitted player to the right edge, e.g. width 480 and
            // player 315 give Left 165, and anchor it right to stay there.
            if (!inFitToScreen && RightToLeft == RightToLeft.Yes)
            {
				axWindowsMediaPlayer1.Left = Width - axWindowsMediaPlayer1.Width;
                axWindowsMediaPlayer1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Zero sizes are skipped so a collapsed control does not shrink the fitted player to
            // nothing.
            if (mFitToScreen && Width > 0 && Height > 0)
            {
                FitToScreen(mFitToScreen);
            }
        }

		#region Window Designer stuff

		private System.ComponentModel.IContainer components;
		private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

		// Overrode to clean up the components resources.
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Creates the player at the origin at 315 by 300, restoring its control state from
		/// resources.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoAttachmentViewer));
			this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
			this.SuspendLayout();
			// 
			// axWindowsMediaPlayer1
			// 
			this.axWindowsMediaPlayer1.Enabled = true;
			this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
			this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
			this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
			this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(315, 300);
			this.axWindowsMediaPlayer1.TabIndex = 0;
			// 
			// VideoAttachmentViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.axWindowsMediaPlayer1);
			this.Name = "VideoAttachmentViewer";
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
