/*
 * Interpolates linearly from one float to another over a duration. It calls the handler with each
 * value on Windows Forms timer ticks about every 16 milliseconds. Start may be called only once
 * per instance and throws on a second call.
 */
using System;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    public class ValueAnimator
    {
        private float mFrom = 0;
        private float mTo = 0;
        private TimeSpan mDuration;
        private OnValueChanged mHandler = null;

        private Nullable<DateTime> mStartTime;

        public ValueAnimator(float from, float to, TimeSpan duration, OnValueChanged handler)
        {
            mFrom = from;
            mTo = to;
            mDuration = duration;
            mHandler = handler;
        }
        public void Start()
        {
            if (mStartTime.HasValue)
            {
                throw new InvalidOperationException("Animation has already started.");
            }
            Timer timer = new Timer();
            timer.Interval = 16; // 60 fps
            timer.Tick += new EventHandler(timer_Tick);
            mStartTime = DateTime.Now;
            timer.Start();
        }
        private void timer_Tick(Object sender, EventArgs e)
        {
            TimeSpan elapsed = DateTime.Now - mStartTime.Value;
            // Example: from 0 to 100 over 200 ms, a tick at 50 ms gives progress 0.25 and value
            // 25. Past the end, progress is clamped to 1, so the last call delivers the target
            // value and the timer stops.
            double progress = elapsed.TotalMilliseconds / mDuration.TotalMilliseconds;
            if (progress > 1.0)
            {
                progress = 1.0;
                (sender as Timer).Stop();
            }

            float val = mFrom + (float)(progress * (mTo - mFrom));
            mHandler(val);
        }
    }
}
