// Stand-in for the WebCam_Capture library (a Video-for-Windows webcam control that can't be had here).
// It is a camera that delivers blank frames of the control's size: Start begins the preview,
// DoCapture hands one frame to OnCaptured. Only the members the client calls are here.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WebCam_Capture
{
    public class WebCamCapture : UserControl
    {
        public class CaptureEventArgs : EventArgs
        {
            public Image Image;
            public CaptureEventArgs(Image inImage) { Image = inImage; }
        }

        public event EventHandler<CaptureEventArgs> OnCaptured;
        private bool mStarted;

        /// <summary>Starts the preview from frame number inFrameNumber.</summary>
        public void Start(int inFrameNumber)
        {
            mStarted = true;
            Invalidate();
        }

        public void Stop()
        {
            mStarted = false;
            Invalidate();
        }

        /// <summary>Takes one frame: a blank image of the control's size.</summary>
        public void DoCapture()
        {
            if (mStarted && OnCaptured != null)
                OnCaptured(this, new CaptureEventArgs(new Bitmap(Math.Max(1, Width), Math.Max(1, Height))));
        }

        public void ShowSettings()
        {
            MessageBox.Show(this, "The camera has no settings.");
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mStarted)
                e.Graphics.Clear(Color.White);
        }
    }
}
