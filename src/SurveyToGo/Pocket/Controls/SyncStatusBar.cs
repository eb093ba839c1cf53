using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using SurveyToGo.Resources;

namespace SurveyToGo.Pocket.Controls
{
    /// <summary>
    /// A generic,simple status bar for displayng busy status
    /// </summary>
    public class SyncStatusBar : System.Windows.Forms.Control
    {
        protected const int kNumOfAniFrames = 16;
        protected const int kTop = 8;

        protected readonly Label mSyncLabel = new Label();

        protected readonly PictureBox[] mIcons = new PictureBox[3];
        protected readonly PictureBox mAniIcon = new PictureBox();
        protected readonly PictureBox mIconConnectionState = new PictureBox();

            

        protected int mCurrFrameIdx;
        protected System.Threading.Timer mTimerAnimation;

        // Alternative images PictureBox objects
        protected SurveyToGo.ControlLib.Pocket.PictureBoxUsurper mAniIconS;
        protected SurveyToGo.ControlLib.Pocket.PictureBoxUsurper[] mIconsS = new SurveyToGo.ControlLib.Pocket.PictureBoxUsurper[3];
        protected SurveyToGo.ControlLib.Pocket.PictureBoxUsurper mIconConnectionStateS;
        //The Control object are here to be able to use alpha image blending

        // Store other images as image lists
        protected readonly ImageList mSyncImages = new ImageList();
        protected readonly ImageList mOkImages = new ImageList();
        protected readonly ImageList mErrorImages = new ImageList();
        protected readonly ImageList mConnectedImages = new ImageList();

        

        //sync data
        protected eConnectionState mConnectionState;
        protected eSyncOperations mCurrSyncOp;
        protected bool mAnimating;
        protected bool mSuccessfully = true;

        protected readonly System.Windows.Forms.Timer mWinTimerAnimation = new System.Windows.Forms.Timer();
        

        public SyncStatusBar()
            : base()
        {
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mWinTimerAnimation.Enabled = false;
                mWinTimerAnimation.Tick -= new EventHandler(mWinTimerAnimation_Tick);
                mWinTimerAnimation.Dispose();
            }
            base.Dispose(disposing);
        }

        ///<summary>Initialize variables.</summary>
        protected void Init()
        {
            mWinTimerAnimation.Interval = 124;
            mWinTimerAnimation.Enabled = true;
            mWinTimerAnimation.Tick += new EventHandler(mWinTimerAnimation_Tick);            
            
            base.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            base.BackColor = Color.Transparent;
            InitGui();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int x = ClientSize.Width - (24 + 24 + 24) - kNumOfAniFrames;
            mIconsS[0].Bounds = new Rectangle(x, kTop, kNumOfAniFrames, kNumOfAniFrames);
            x += 24;
            mIconsS[1].Bounds = new Rectangle(x, kTop, kNumOfAniFrames, kNumOfAniFrames);
            x += 24;
            mIconsS[2].Bounds = new Rectangle(x, kTop, kNumOfAniFrames, kNumOfAniFrames);
        }

        protected void InitGui()
        {
            // Initiate static image list
            Assembly assembly = Assembly.GetExecutingAssembly();

            // connection status
            string res = "SurveyToGo.Pocket.Controls.SyncImages.{0}.gif";
            mConnectedImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eConnectionState.Unknown))));
            mConnectedImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eConnectionState.Disconnected))));
            mConnectedImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eConnectionState.Connected))));

            // ok and error
            res = "SurveyToGo.Pocket.Controls.SyncImages.{0}Ok.gif";
            mOkImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eSyncOperations.Results))));
            mOkImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eSyncOperations.Surveys))));
            mOkImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eSyncOperations.SoftwareVersion))));
            res = "SurveyToGo.Pocket.Controls.SyncImages.{0}Error.gif";
            mErrorImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eSyncOperations.Results))));
            mErrorImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eSyncOperations.Surveys))));
            mErrorImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(string.Format(res, eSyncOperations.SoftwareVersion))));

            //Init ani images            
            for (int i = 1; i <= kNumOfAniFrames; i++)
            {
                string resourceName = string.Format("SurveyToGo.Pocket.Controls.SyncImages.Ani{0:D2}.gif", i);
                mSyncImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(resourceName)));
            }

            int lFactorX = DlgUtil.GetFactorX(kNumOfAniFrames);
            int lFactorY = DlgUtil.GetFactorY(kNumOfAniFrames);

            for (int i = 0; i < 3; i++)
            {
                mIcons[i] = new PictureBox();
                mIcons[i].Size = new Size(lFactorX, lFactorY);
                mIcons[i].SizeMode = PictureBoxSizeMode.StretchImage;
                mIcons[i].Parent = this;
                mIconsS[i] = new SurveyToGo.ControlLib.Pocket.PictureBoxUsurper(mIcons[i], Color.White, Color.White);
            }

            // Init Connecteion State
            mIconConnectionState.Parent = this;
            mIconConnectionState.SizeMode = PictureBoxSizeMode.StretchImage;
            mIconConnectionState.Bounds = new Rectangle(kNumOfAniFrames, kTop, kNumOfAniFrames, kNumOfAniFrames);
            mIconConnectionStateS = new SurveyToGo.ControlLib.Pocket.PictureBoxUsurper(mIconConnectionState, Color.White, Color.White);


            //Location of all info icons
            mAniIcon.Bounds = mIconConnectionStateS.Bounds;
            mAniIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            mAniIcon.Visible = false;
            mAniIcon.Parent = this;
            mAniIcon.Image = new Bitmap(assembly.GetManifestResourceStream("SurveyToGo.Pocket.Controls.SyncImages.StaticSync.gif"));

            mAniIconS = new SurveyToGo.ControlLib.Pocket.PictureBoxUsurper(mAniIcon, Color.White, Color.White);

            mSyncLabel.Parent = this;
            mSyncLabel.Visible = false;

            ResetIcons();
        }

        public void InitSyncLabel()
        {
            int width = this.ClientSize.Width - 8 - mAniIcon.Right - ((mIcons != null) ? (mIcons.Length * 24) : 8);
            mSyncLabel.Bounds = new Rectangle(mAniIcon.Right + 8, mAniIcon.Top, width, kNumOfAniFrames);
            mSyncLabel.Text = ResMgr.GetString(eResStrings.lbl_SynStatBar_Results);
            mSyncLabel.TextAlign = ContentAlignment.MiddleLeft;
        }

        //This function is to support the circle animation while sending or receiving data - part 1
        public void StartSync(eSyncOperations inSyncOp)
        {
            mCurrSyncOp = inSyncOp;
            mCurrFrameIdx = 0;
            if (InvokeRequired)
            {
                Invoke(new EventHandler(StartSync));
            }
            else
            {
                StartSync(this, EventArgs.Empty);
            }
            mAnimating = true;
        }

        //This function stops the animation, and left an Ok or Error image - part 1
        public void StopSync(bool inSuccessfully)
        {
            mAnimating = false;
            mSuccessfully = inSuccessfully;

            //This function stops the animation, and left an Ok or Error image - part 2
            if (InvokeRequired)
            {
                Invoke(new EventHandler(StopSync));
                return;
            }
            StopSync(this, EventArgs.Empty);
        }

        //Private parameters used by both functions in order to use the Invoke method - parameters
        eSyncOperations mTempOP;
        bool mTempOK;

        // Set the result image to OK or Error type for the type of synced item in the UI - part 1
        //This function is to support the OK (ok.gif) and Error (error.gif) images after communication.
        public void SetStatus(eSyncOperations inSyncOp, bool inOK)
        {
            mTempOK = inOK;
            mTempOP = inSyncOp;
            if (InvokeRequired)
            {
                Invoke(new EventHandler(this.SetStatusInternal));
                return;
            }
            SetStatusInternal(this, EventArgs.Empty);
        }

        // Set the result image to OK or Error type for the type of synced item in the UI -part 2
        private void SetStatusInternal(object sender, EventArgs e)
        {
            mIconsS[(int)mTempOP].Image = mTempOK ? mOkImages.Images[(int)mTempOP] : mErrorImages.Images[(int)mTempOP];
            mIconsS[(int)mTempOP].Refresh();
        }

        /// <summary>
        /// This function is to support an initial static mode - part 1
        /// </summary>
        protected void ResetIcons()
        {
            mIconsS[0].Image = mOkImages.Images[0];
            mIconsS[1].Image = mOkImages.Images[1];
            mIconsS[2].Image = mOkImages.Images[2];
            mIconConnectionStateS.Image = mConnectedImages.Images[(int)mConnectionState];
            ToggleIconsVisible(true);
        }

        /// <summary>
        /// If animation mode is started all icons become visible except the operation actuallly performed
        /// That icon (Last success or error operation: results, surveys or software version) is covered by the animation loop toggling among 16 images
        /// If animation mode is stopped all icons are visible
        /// This function is to support an initial static mode - part 2
        /// </summary>
        /// <param name="inVisible"></param>
        protected void ToggleIconsVisible(bool inVisible)
        {
            for (int i = 0; i < 3; i++)
            {
                mIconsS[i].Visible = (i == (int)mCurrSyncOp) || inVisible;
                mIconsS[i].Refresh();
            }
            mIconConnectionStateS.Visible = inVisible;
        }

        /// <summary>
        /// This function is used to Refresh icons in idle - part 1
        /// </summary>
        protected void RefreshIcons()
        {
            for (int i = 0; i < 3; i++)
            {
                mIconsS[i].Refresh();
            }

            mIconConnectionStateS.Refresh();
        }

        //This function is to support the circle animation while sending or receiving data - part 2
        private void mTimerAnimation_Tick(object inState)
        {
            if (mAnimating)
            {
                RenderNextFrame(null, null);
            }
        }

        //This function is to support the circle animation while sending or receiving data - part 3
        private void RenderNextFrame(object sender, EventArgs e)
        {
            mAniIconS.Image = mSyncImages.Images[mCurrFrameIdx];
            mAniIconS.Refresh();

            mCurrFrameIdx = (mCurrFrameIdx + 1) % kNumOfAniFrames;
        }

        //This function is to support the circle animation while sending or receiving data - part 4
        private void mWinTimerAnimation_Tick(object sender, EventArgs e)
        {
            if (mAnimating)
            {
                RenderNextFrame(sender, e);
            }
        }

        //This function is to support the circle animation while sending or receiving data - part 5
        /// <summary>
        /// This function is to support an animation mode - when start - part 2
        /// </summary>
        private void StartSync(object sender, EventArgs e)
        {    
            ToggleIconsVisible(false);
                     
            eResStrings resID = (eResStrings) mCurrSyncOp;
            mSyncLabel.Text = ResMgr.GetString(resID);
            mSyncLabel.Visible = true;
            mAniIconS.Visible = true;
        }

        //This function is to support the circle animation while sending or receiving data - part 6
        /// <summary>
        /// This function is to support an animation mode - when stop - part 2
        /// </summary>
        private void StopSync(object sender, EventArgs e)
        {
            mSyncLabel.Visible = false;
            mAniIconS.Visible = false;
            ResetIcons();
            mIconsS[(int)mCurrSyncOp].Image = (mSuccessfully) ? mOkImages.Images[(int)mCurrSyncOp] : mErrorImages.Images[(int)mCurrSyncOp];
            mIconsS[(int)mCurrSyncOp].Refresh();
        }

        //This function is to set the connection state - part 1
        public void SetConnectionState(eConnectionState inConnectionState)
        {
            mConnectionState = inConnectionState;
            if (Created)
            {
                Invoke(new EventHandler(ToggleConnectionState));
            }
        }

        //This function is to set the connection state - part 2
        protected void ToggleConnectionState(object sender, EventArgs e)
        {
            mIconConnectionStateS.Image = mConnectedImages.Images[(int)mConnectionState];
            mIconConnectionStateS.Refresh();
        }
    }
}
