using System;
using System.Windows.Forms;

namespace SurveyToGo.Pocket.Controls
{
    /// <summary>
    /// The base of the controls that show one attachment (video, sound, ...): loads a file,
    /// stops and unloads it, and tells when a must-watch-full attachment has played through.
    /// </summary>
    public class BaseAttachmentViewer : UserControl
    {
        #region Members
        protected bool mAutoStart = true;
        protected bool mDontShowUI;
        protected bool mWatchFull;
        protected AttachViewData mData;
        #endregion

        #region Events
        public event EventHandler Finished;
        #endregion

        #region Constructors
        public BaseAttachmentViewer()
        {
        }

        public BaseAttachmentViewer(bool inAutoStart)
        {
            mAutoStart = inAutoStart;
        }

        public BaseAttachmentViewer(AttachViewData inData)
        {
            mData = inData;
            if (inData != null)
            {
                mAutoStart = inData.AutoStart;
                mDontShowUI = inData.PlaySoundNoUI;
                mWatchFull = inData.MustWatchFull;
            }
        }
        #endregion

        #region Properties
        public bool AutoStart
        {
            get { return mAutoStart; }
            set { mAutoStart = value; }
        }

        /// <summary>
        /// Play without the player's buttons.
        /// </summary>
        public bool DontShowUI
        {
            get { return mDontShowUI; }
            set { mDontShowUI = value; }
        }

        /// <summary>
        /// The attachment must be played to its end (Finished is raised then).
        /// </summary>
        public bool WatchFull
        {
            get { return mWatchFull; }
            set { mWatchFull = value; }
        }

        public AttachViewData Data
        {
            get { return mData; }
        }

        public virtual bool SupportFitToScreen
        {
            get { return false; }
        }
        #endregion

        #region Virtuals
        public virtual void Load(string inFileName)
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Releases the loaded file; returns whether it was playing.
        /// </summary>
        public virtual bool Unload()
        {
            return false;
        }

        public virtual void FitToScreen(bool inFitToScreen)
        {
        }

        protected virtual void OnFinished()
        {
            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
