using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// A widget for selecting a range of discrete values along a bar.
    /// </summary>
    public class RangeBar : Control
    {
        private static string TAG = "RangeBar";

        //***Start...Set class constants variables
        private static float DEFAULT_TICK_START = 0;

        private static float DEFAULT_TICK_END = 5;

        private static float DEFAULT_TICK_INTERVAL = 1;

        private static float DEFAULT_TICK_HEIGHT_DP = 2;

        private static float DEFAULT_PIN_PADDING_DP = 10;

        private static float DEFAULT_BAR_WEIGHT_PX = 1;

        private static Color DEFAULT_BAR_COLOR = Color.LightGray;

        private static Color DEFAULT_TEXT_COLOR = Color.White;

        // Dark
        private static Color DEFAULT_TICK_COLOR = Color.Black;

        // Material blue 500
        private static Color DEFAULT_PIN_COLOR = Color.FromArgb(33, 150, 243);

        private static float DEFAULT_CONNECTING_LINE_WEIGHT_PX = 2;

        // Material blue 500
        private static Color DEFAULT_CONNECTING_LINE_COLOR = Color.FromArgb(33, 150, 243);

        private static float DEFAULT_EXPANDED_PIN_RADIUS_DP = 13;

        private static float DEFAULT_CIRCLE_SIZE_DP = 5;

        private static float DEFAULT_BAR_PADDING_BOTTOM_DP = 11;
        //***End


        //****Start...Set class members variables
        private RangeBar.OnRangeBarChangingListener mChangingListener;

        private RangeBar.OnRangeBarChangeListener mChangedListener;

        private Dictionary<float, string> mTickMap;

        private float mTickHeightDP = DEFAULT_TICK_HEIGHT_DP;

        private float mSelectedTickHeightDP = 3;

        private float mTickStart = DEFAULT_TICK_START;

        private float mTickEnd = DEFAULT_TICK_END;

        private float mTickInterval = DEFAULT_TICK_INTERVAL;

        private float mBarWeight = DEFAULT_BAR_WEIGHT_PX;

        private Color mBarColor = DEFAULT_BAR_COLOR;

        private Color mPinColor = DEFAULT_PIN_COLOR;

        private Color mPinDisabledColor = Color.Gray;

        private Color mTextColor = DEFAULT_TEXT_COLOR;

        private float mConnectingLineWeight = DEFAULT_CONNECTING_LINE_WEIGHT_PX;

        private Color mConnectingLineColor = DEFAULT_CONNECTING_LINE_COLOR;

        private float mThumbRadiusDP = DEFAULT_EXPANDED_PIN_RADIUS_DP;

        private Pin mLeftThumb;

        private Pin mRightThumb;

        private Bar mBar;

        private ConnectingLine mConnectingLine;

        // initialize to dark theme
        private Color mTickColor = DEFAULT_TICK_COLOR;

        private float mExpandedPinRadius = DEFAULT_EXPANDED_PIN_RADIUS_DP;

        private int mLeftIndex;

        private int mRightIndex;

        private Color mActiveConnectingLineColor;

        private Color mActiveBarColor;

        private Color mActiveTickColor;

        private Color mActiveCircleColor;

        private Color mCircleColor = DEFAULT_CONNECTING_LINE_COLOR;

        private float mCircleSize = DEFAULT_CIRCLE_SIZE_DP;

        private BarHighlightMode mSelectionHighlightMode;

        private List<DrawablePin> mDiscretePins;

        private float mLeftMargin;

        private float mRightMargin;

        private bool mCollapseThumbPin;

        private bool mFirstSetTickCount = true;

        private int mDefaultWidth = 200;

        private int mDefaultHeight = 50;

        private int mTickCount = 6;

        private bool mIsRangeBar = true;

        private float mPinPadding = DEFAULT_PIN_PADDING_DP;

        private float mBarPaddingBottom = DEFAULT_BAR_PADDING_BOTTOM_DP;

        private Font mFont;
        //***End


        //***Start...Set class properties
        public BarHighlightMode SelectionHighlightMode
        {
            get
            {
                return mSelectionHighlightMode;
            }
            set
            {
                mSelectionHighlightMode = value;
                // Highlight mode is read only while painting, so a repaint is enough.
                this.Invalidate();
            }
        }
        //***End

        /// <summary>
        /// Interface that clients must implement if they want to be notified of changes in real-time.
        /// Each time the user changes either thumb's position, there is a possibility that the indices
        /// (or TickCount values) for each thumb change - the multiple listeners will be notified
        /// </summary>
        public interface OnRangeBarChangingListener
        {
            void onRangeChanging(RangeBar rangeBar, int leftPinIndex, int rightPinIndex,
                   String leftPinValue, String rightPinValue);
        }

        /// <summary>
        /// Interface that clients must implement if they want to be notified only when the position of 
        /// a thumb changes and it settles to a discrete position on the rangebar.
        /// </summary>
        public interface OnRangeBarChangeListener
        {
            void onRangeChanged(RangeBar rangeBar, int leftPinIndex, int rightPinIndex,
                   String leftPinValue, String rightPinValue);
        }


        /// <summary>
        /// Constructor which setup the RangeBar based on the provided instance
        /// </summary>
        /// <param name="inFont">Font to be used for discrete labels under the bar</param>
        public RangeBar(Font inFont) : base()
        {
            mFont = inFont;

            // Margins are needed before rangeBarInit, which reads them through RecalcMargins.
            mLeftMargin = mExpandedPinRadius + 2;
            mRightMargin = mExpandedPinRadius + 2;
            
            rangeBarInit();

            // calculate necessary layout given default tick count and range
            this.MinimumSize = new Size(50, mDefaultHeight);
            // Double buffering with all painting in WM_PAINT prevents flicker, because OnPaint
            // clears and redraws the whole control.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Set tick positions to given values.  Disables bar editing interaction - rather than representing 
        /// a continuous range that can be interpolated between, the bar is used as a selection tool to 
        /// match ticks with labels.
        /// </summary>
        /// <param name="inTicks">List of content or labels matched to tick positions respectivley</param>
        public void SetDiscreteTicks(List<DiscreteTick> inTicks)
        {
            // Discrete mode is single-thumb, so range mode is turned off before the pins are
            // rebuilt below.
            setRangeBarEnabled(false);

            // The start is set to 0 before the end, so the count becomes the number of entries.
            // Fewer than two entries makes setTickEnd throw.
            setTickStart(0);
            setTickEnd(inTicks.Count - 1);
            // The selection starts on the first entry. Doing this also clears the first-time flag,
            // so later range changes keep it.
            setRangePinsByIndices(0, 0);

            float maxLabelHeight = 0;
            if (this.mDiscretePins != null)
            {
                foreach (DrawablePin oldPin in this.mDiscretePins)
                {
                    Dispose(oldPin);
                }
            }
            this.mDiscretePins = new List<DrawablePin>();
            foreach (DiscreteTick discrete in inTicks)
            {
                // Disabled entries only get the greyed pin colour. They stay selectable.
                var color = discrete.IsDisabled ? mPinDisabledColor : mPinColor;
                var pin = new DrawablePin(this, discrete.Content, color);
                mDiscretePins.Add(pin);
                maxLabelHeight = Math.Max(maxLabelHeight, pin.Measure().Height);
            }

            // Margin size is based on largest label width
            RecalcMargins();

            // Clear out the widget
            createBar();
            createConnectingLine();
            createPins();
            UpdateTextualPinsScale();

            // The height grows so the tallest label fits above the bar's bottom padding. It never
            // shrinks here.
            float newMinimumHeight = mBarPaddingBottom + maxLabelHeight + 2;
            if (newMinimumHeight > this.Height)
            {
                this.Height = (int)newMinimumHeight;
            }
            // Force a refresh
            this.Invalidate();
        }

        /// <summary>
        /// Recalculate the left and right range margins of the bar
        /// </summary>
        private void RecalcMargins()
        {
            // Empty margin
            if (mDiscretePins == null || mDiscretePins.Count == 0)
            {
                mLeftMargin = mExpandedPinRadius + 2;
                mRightMargin = mExpandedPinRadius + 2;
                return;
            }

            // Margin size is based on largest label width
            mLeftMargin = Math.Max(mExpandedPinRadius + 2, mDiscretePins[0].Measure().Width / 2 + 3);
            mRightMargin = Math.Max(mExpandedPinRadius + 2, mDiscretePins[mDiscretePins.Count - 1].Measure().Width / 2 + 3);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Every drawn element caches positions from the current size, so all of them are
            // rebuilt on resize.
            float y = Height - mBarPaddingBottom;

            // create new thumb and connecting line instances
            if (mIsRangeBar)
            {
                Dispose(mLeftThumb);
                mLeftThumb = new Pin(this, y, mExpandedPinRadius, mPinColor, mTextColor, mFont, mCircleSize, mCircleColor);
            }
            Dispose(mRightThumb);
            mRightThumb = new Pin(this, y, mExpandedPinRadius, mPinColor, mTextColor, mFont, mCircleSize, mCircleColor);

            // recreate thumbs
            if (mDiscretePins == null && !mCollapseThumbPin)
            {
                if (mLeftThumb != null)
                {
                    mLeftThumb.setSize(mExpandedPinRadius, mPinPadding);
                }
                mRightThumb.setSize(mExpandedPinRadius, mPinPadding);
            }

            // create new bar
            float x = getMarginLeft();
            float barLength = getBarLength();
            Dispose(mBar);
            mBar = new Bar(x, y, barLength, mTickCount, mTickHeightDP, mSelectedTickHeightDP, mTickColor, mConnectingLineColor, mBarWeight, mBarColor);

            // recalculate thumb positions if thumb indices aren't null & initialized
            if (mIsRangeBar)
            {
                // Thumb x = left margin + index / (count - 1) * bar length. With a margin of 15, a
                // length of 170, 6 ticks and index 2, x = 15 + 0.4 * 170 = 83.
                mLeftThumb.setX(x + ((float)mLeftIndex / (mTickCount - 1)) * barLength);
                mLeftThumb.setXValue(getPinValue(mLeftIndex));
            }

            mRightThumb.setX(x + ((float)mRightIndex / (mTickCount - 1)) * barLength);
            mRightThumb.setXValue(getPinValue(mRightIndex));

            // The new indices are measured from the rebuilt positions. In single mode the left
            // index is fixed at 0.
            int newLeftIndex = mIsRangeBar ? mBar.getNearestTickIndex(mLeftThumb.getX()) : 0;
            int newRightIndex = mBar.getNearestTickIndex(mRightThumb.getX());

            if (newLeftIndex != mLeftIndex || newRightIndex != mRightIndex)
            {
                if (mChangingListener != null)
                {
                    mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                            getPinValue(mLeftIndex), getPinValue(mRightIndex));
                }
            }

            // create new connecting line
            Dispose(mConnectingLine);
            mConnectingLine = new ConnectingLine(y, mConnectingLineWeight, mConnectingLineColor);

            // Labels are repositioned before rescaling because the scale reads the thumb's place
            // between the label ticks.
            UpdateTextualPinPositions();
            UpdateTextualPinsScale();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics canvas = e.Graphics;

            canvas.Clear(Color.White);

            // Mirroring is done by the transform for the bar, connecting line and ticks only.
            // Thumbs and labels are drawn after the state is restored and get the flag instead.
            bool isRtl = RightToLeft == RightToLeft.Yes;
            GraphicsState state = canvas.Save();
            if (isRtl)
            {
                // Scaling by -1 and then shifting by Width maps a logical x to Width - x. With
                // Width 200, a tick at x 50 is painted at x 150. The order matters: translating
                // before scaling would push the drawing off the control.
                canvas.ScaleTransform(-1, 1, MatrixOrder.Append);
                canvas.TranslateTransform(Width, 0, MatrixOrder.Append);
            }

            mBar.draw(canvas);

            // Should we be highlighting segments? Need ticks to know
            bool shouldHighlight = this.mSelectionHighlightMode != BarHighlightMode.None;

            /* draw line and ticks between thumbs if there are two; but if we have one thumb, 
             * draw line and ticks from left margin to that thumb. */
            if (mIsRangeBar)
            {
                mConnectingLine.draw(canvas, mLeftThumb, mRightThumb);
                // The highlight of the ticks is measured against the right thumb position in both
                // modes.
                mBar.drawTicks(canvas, shouldHighlight, mRightThumb.getX());
            }
            else
            {
                // In single mode, the connecting line is drawn from the left margin to the thumb
                // only when highlighting is on.
                if (this.mSelectionHighlightMode != BarHighlightMode.None)
                {
                    mConnectingLine.draw(canvas, getMarginLeft(), mRightThumb);
                }
                mBar.drawTicks(canvas, shouldHighlight, mRightThumb.getX());
            }
            // Bring it back
            canvas.Restore(state);

            if (mIsRangeBar)
            {
                mLeftThumb.draw(canvas, isRtl);
            }
            mRightThumb.draw(canvas, isRtl);

            // Draw discrete labels
            if (mDiscretePins != null)
            {
                foreach (DrawablePin discreteLabel in mDiscretePins)
                {
                    discreteLabel.Draw(canvas, isRtl);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Mouse input is ignored while the control is disabled.
            if (Enabled)
            {
                onActionDown(e.X, e.Y);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (Enabled)
            {
                onActionUp(e.X, e.Y);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (Enabled)
            {
                onActionMove(e.X);
            }
        }
        //***************************Start...Event Listener Methods

        /// <summary>
        /// Set a listener that will be invoked whenever the bar's selected range changes
        /// while the value is still changing.
        /// </summary>
        /// <param name="listener"></param>
        public void setOnRangeBarChangingListener(RangeBar.OnRangeBarChangingListener listener)
        {
            mChangingListener = listener;
        }

        /// <summary>
        /// Set a listener that will be invoked whenever the bar's selected range changes after the
        /// value has settled to a stable value.
        /// </summary>
        /// <param name="listener"></param>
        public void setOnRangeBarChangedListener(RangeBar.OnRangeBarChangeListener listener)
        {
            mChangedListener = listener;
        }
        //***************************End...Event Listener Methods


        //**************************Start...Public Getters and Setters

        /// <summary>
        /// Set the range of the RangeBar to a fixed number of ticks, ranging from 'start' to
        /// 'end', using the current tick interval.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void setTickRange(float start, float end)
        {
            // The count is truncated, not rounded. Range 0–5 with interval 1 gives 6 ticks, while
            // interval 2 gives (int)2.5 + 1 = 3 ticks. A range that equals its start gives 1 tick
            // and throws.
            int tickCount = (int)((end - start) / mTickInterval) + 1;
            // Fewer than two ticks would divide by zero in the thumb and label placement, so the
            // fields stay unchanged and the call throws.
            if (isValidTickCount(tickCount))
            {
                mTickCount = tickCount;
                mTickStart = start;
                mTickEnd = end;
                // Until pins are placed by index or value, or a thumb is pressed, every change to
                // the range resets the selection to the full span.
                if (mFirstSetTickCount)
                {
                    mLeftIndex = 0;
                    mRightIndex = mTickCount - 1;
                    if (mChangingListener != null)
                    {
                        mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                                getPinValue(mLeftIndex), getPinValue(mRightIndex));
                    }
                }
                // If the range shrinks, indices that no longer fit fall back to the full span
                // rather than being clamped.
                if (indexOutOfRange(mLeftIndex, mRightIndex))
                {
                    mLeftIndex = 0;
                    mRightIndex = mTickCount - 1;
                    if (mChangingListener != null)
                    {
                        mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                                getPinValue(mLeftIndex), getPinValue(mRightIndex));
                    }
                }
                // The bar and pins capture tick count and positions when they are built, so both
                // must be rebuilt after the range changes.
                createBar();
                createPins();
            }
            else
            {
                throw new System.ArgumentException("tickCount less than 2; invalid tickCount.");
            }
        }

        /// <summary>
        /// Set the value of the leftmost tick - sets TickCount from previous update of tickEnd and tickInterval
        /// </summary>
        /// <param name="tickStart"></param>
        public void setTickStart(float tickStart)
        {
            this.setTickRange(tickStart, mTickEnd);
        }

        /// <summary>
        /// Set the value of the interval between each tick, sets TickCount from previous update of tickStart and tickEnd
        /// </summary>
        /// <param name="tickInterval"></param>
        public void setTickInterval(float tickInterval)
        {
            // This uses the same truncating count rule as setTickRange, but with the stored start
            // and end.
            int tickCount = (int)((mTickEnd - mTickStart) / tickInterval) + 1;

            if (isValidTickCount(tickCount))
            {
                mTickCount = tickCount;
                mTickInterval = tickInterval;
                if (mFirstSetTickCount)
                {
                    mLeftIndex = 0;
                    mRightIndex = mTickCount - 1;
                    if (mChangingListener != null)
                    {
                        mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                                getPinValue(mLeftIndex), getPinValue(mRightIndex));
                    }
                }
                if (indexOutOfRange(mLeftIndex, mRightIndex))
                {
                    mLeftIndex = 0;
                    mRightIndex = mTickCount - 1;
                    if (mChangingListener != null)
                    {
                        mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                                getPinValue(mLeftIndex), getPinValue(mRightIndex));
                    }
                }
                createBar();
                createPins();
            }
            else
            {
                throw new System.ArgumentException("tickCount less than 2; invalid tickCount.");
            }
        }

        /// <summary>
        /// Set the value of the right most tick - sets TickCount from previous update of tickStart and tickInterval
        /// </summary>
        /// <param name="tickEnd"></param>
        public void setTickEnd(float tickEnd)
        {
            this.setTickRange(mTickStart, tickEnd);
        }

        /// <summary>
        /// Set the height of the ticks on the rangebar.
        /// </summary>
        /// <param name="tickHeight"></param>
        public void setTickHeight(float tickHeight)
        {
            mTickHeightDP = tickHeight;
            createBar();
        }

        /// <summary>
        /// Set the rangebar's weight, measured in pixels.
        /// </summary>
        /// <param name="barWeight"></param>
        public void setBarWeight(float barWeight)
        {
            mBarWeight = barWeight;
            createBar();
        }

        /// <summary>
        /// Set the rangebar's color.
        /// </summary>
        /// <param name="barColor"></param>
        public void setBarColor(Color barColor)
        {
            mBarColor = barColor;
            mActiveBarColor = barColor;
            createBar();
        }

        /// <summary>
        /// Set the thumbs' color for the RangeBar.
        /// </summary>
        /// <param name="pinColor"></param>
        public void setPinColor(Color pinColor)
        {
            mPinColor = pinColor;
            createPins();
        }

        /// <summary>
        /// Set the text color within the pin.
        /// </summary>
        /// <param name="textColor"></param>
        public void setPinTextColor(Color textColor)
        {
            mTextColor = textColor;
            createPins();
        }

        /// <summary>
        /// In order to change the display of the bar have one thumb or two
        /// </summary>
        /// <param name="isRangeBar">True, two thumbs or False, that one thumb</param>
        public void setRangeBarEnabled(bool isRangeBar)
        {
            // Thumbs are not rebuilt here, and the change shows on the next repaint.
            mIsRangeBar = isRangeBar;

            Invalidate();
        }


        /// <summary>
        /// Set the color for the ticks on the rangebar.
        /// </summary>
        /// <param name="tickColor"></param>
        public void setTickColor(Color tickColor)
        {
            mTickColor = tickColor;
            mActiveTickColor = tickColor;
            createBar();
        }

        /// <summary>
        /// Set the color for the selectors, the little circle above the pins
        /// </summary>
        /// <param name="selectorColor"></param>
        public void setSelectorColor(Color selectorColor)
        {
            mCircleColor = selectorColor;
            mActiveCircleColor = selectorColor;
            createPins();
        }


        /// <summary>
        /// Set the weight for the connecting line between two thumbs, measured in pixels.
        /// </summary>
        /// <param name="connectingLineWeight"></param>
        public void setConnectingLineWeight(float connectingLineWeight)
        {
            mConnectingLineWeight = connectingLineWeight;
            createConnectingLine();
        }

        /// <summary>
        /// Set the color for the connecting line between two thumbs.
        /// </summary>
        /// <param name="connectingLineColor"></param>
        public void setConnectingLineColor(Color connectingLineColor)
        {
            mConnectingLineColor = connectingLineColor;
            mActiveConnectingLineColor = connectingLineColor;
            createConnectingLine();
        }

        /// <summary>
        /// Set the Pin's radius
        /// </summary>
        /// <param name="pinRadius"></param>
        public void setPinRadius(float pinRadius)
        {
            mExpandedPinRadius = pinRadius;

            // Margin size is based on largest label width
            RecalcMargins();

            createPins();
        }

        /// <summary>
        /// This returns the value of the leftmost tick.
        /// </summary>
        /// <returns>The value of the leftmost tick of your RangeBar widget</returns>
        public float getTickStart()
        {
            return mTickStart;
        }

        /// <summary>
        /// This returns the value of the rightmost tick.
        /// </summary>
        /// <returns>The value of the rightmost tick of your RangeBar widget</returns>
        public float getTickEnd()
        {
            return mTickEnd;
        }

        /// <summary>
        /// This returns the amount of tickmarks the RangeBar widget has.
        /// </summary>
        /// <returns>An integer amount of tickmarks the RangeBar widget has</returns>
        public int getTickCount()
        {
            return mTickCount;
        }

        /// <summary>
        /// Sets the range of the RangeBar to a fixed number of ticks set the pins position via
        /// left pin index and right pin index
        /// </summary>
        /// <param name="leftPinIndex">Tick number where the left pin should be placed</param>
        /// <param name="rightPinIndex">Tick number where the right pin should be placed</param>
        public void setRangePinsByIndices(int leftPinIndex, int rightPinIndex)
        {
            // Both indices must be within 0 to count - 1. The order of left and right is not
            // checked.
            if (indexOutOfRange(leftPinIndex, rightPinIndex))
            {
                throw new System.ArgumentException("Pin index left " + leftPinIndex +
                        ", or right " + rightPinIndex + " is out of bounds. Check that it is greater than the minimum (" + mTickStart +
                        ") and less than the maximum value (" + mTickEnd + ")");
            }
            // Once pins are placed explicitly, later range changes keep them unless they fall out
            // of range.
            if (mFirstSetTickCount)
            {
                mFirstSetTickCount = false;
            }
            mLeftIndex = leftPinIndex;
            mRightIndex = rightPinIndex;
            createPins();
            if (mChangingListener != null)
            {
                mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                        getPinValue(mLeftIndex), getPinValue(mRightIndex));
            }
            // Force a refresh
            Invalidate();
        }

        /// <summary>
        /// Sets the range of the RangeBarSeekBar to a fixed number of ticks - sets the single seek pin position via pin index
        /// </summary>
        /// <param name="pinIndex">Tick number where the seek pin should be placed</param>
        public void setSeekPinByIndex(int pinIndex)
        {
            if (pinIndex < 0 || pinIndex >= mTickCount)
            {
                throw new System.ArgumentException("Pin index " + pinIndex +
                        " is out of bounds. Check that it is greater than the minimum (" + 0 +
                                ") and less than the maximum value (" + mTickCount + ")");
            }
            if (mFirstSetTickCount)
            {
                mFirstSetTickCount = false;
            }
            mRightIndex = pinIndex;
            createPins();
            if (mChangingListener != null)
            {
                mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                        getPinValue(mLeftIndex), getPinValue(mRightIndex));
            }
            // Force a refresh
            Invalidate();
        }

        /// <summary>
        /// Sets the range of the RangeBar to a fixed number of ticks set the pins position via
        /// left pin value and right pin value
        /// </summary>
        /// <param name="leftPinValue"></param>
        /// <param name="rightPinValue"></param>
        public void setRangePinsByValue(float leftPinValue, float rightPinValue)
        {
            if (valueOutOfRange(leftPinValue, rightPinValue))
            {
                throw new System.ArgumentException("Pin value left " + leftPinValue +
                        ", or right " + rightPinValue + " is out of bounds. Check that it is greater than the minimum (" +
                        mTickStart + ") and less than the maximum value (" + mTickEnd + ")");
            }
            if (mFirstSetTickCount)
            {
                mFirstSetTickCount = false;
            }
            // this represents the index from left of the tick on the thumb, not the number that is displayed under the ticks.
            mLeftIndex = (int)((leftPinValue - mTickStart) / mTickInterval);
            mRightIndex = (int)((rightPinValue - mTickStart) / mTickInterval);
            createPins();
            if (mChangingListener != null)
            {
                mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                        getPinValue(mLeftIndex), getPinValue(mRightIndex));
            }
            // Force a refresh
            Invalidate();
        }

        /// <summary>
        /// Sets the range of the RangeBarSeekBar to a fixed number of ticks - sets the single seek pin position via pin value
        /// </summary>
        /// <param name="pinValue">Tick number where the seek pin should be placed</param>
        public void setSeekPinByValue(float pinValue)
        {
            if (pinValue > mTickEnd || pinValue < mTickStart)
            {
                throw new System.ArgumentException("Pin value " + pinValue +
                        " is out of bounds. Check that it is greater than the minimum (" + mTickStart +
                                ") and less than the maximum value (" + mTickEnd + ")");
            }
            if (mFirstSetTickCount)
            {
                mFirstSetTickCount = false;
            }
            // this represents the index from left of the tick on the thumb, not the number that is displayed under the ticks.
            mRightIndex = (int)((pinValue - mTickStart) / mTickInterval);
            createPins();
            if (mChangingListener != null)
            {
                mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                        getPinValue(mLeftIndex), getPinValue(mRightIndex));
            }
            // Force a refresh
            Invalidate();
        }

        /// <summary>
        /// This returns the status of RangeBar - True for a two thumbed range bar and False for 
        /// a single thumb RangeBar Seek bar
        /// </summary>
        /// <returns>boolean whether its a range bar or not</returns>
        public bool isRangeBar()
        {
            return mIsRangeBar;
        }

        /// <summary>
        /// This returns the left thumb index as an int
        /// </summary>
        /// <returns>An integer of the left thumb index</returns>
        public int getLeftIndex()
        {
            return mLeftIndex;
        }

        /// <summary>
        /// This returns the right thumb index as an int
        /// </summary>
        /// <returns>An integer of the right thumb index</returns>
        public int getRightIndex()
        {
            return mRightIndex;
        }

        /// <summary>
        /// This returns the thumb value on the right pin
        /// </summary>
        /// <returns>The floating point value in the right pin</returns>
        public float getRightValue()
        {
            return mTickStart + (mTickInterval * mRightIndex);
        }

        /// <summary>
        /// This returns the interval between two ticks
        /// </summary>
        /// <returns>Interval which defaults to one if not set by user</returns>
        public double getTickInterval()
        {
            return mTickInterval;
        }
        //**********************End...Public Getters and Setters




        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // Disabled drawing uses the bar grey for every part. Enabled drawing restores the
            // colours recorded in rangeBarInit.
            if (!Enabled)
            {
                mBarColor = DEFAULT_BAR_COLOR;
                mConnectingLineColor = DEFAULT_BAR_COLOR;
                mCircleColor = DEFAULT_BAR_COLOR;
                mTickColor = DEFAULT_BAR_COLOR;
            }
            else
            {
                mBarColor = mActiveBarColor;
                mConnectingLineColor = mActiveConnectingLineColor;
                mCircleColor = mActiveCircleColor;
                mTickColor = mActiveTickColor;
            }

            // Bar, pins and line copy their colours when constructed, so they have to be rebuilt
            // for the new colours to show.
            createBar();
            createPins();
            createConnectingLine();
        }


        /// <summary>
        /// Initializes the family of rangeBar features
        /// </summary>
        private void rangeBarInit()
        {

            if (mTickMap == null)
            {
                mTickMap = new Dictionary<float, string>();
            }

            this.Height = 50;

            // Check that the defaults are valid for any missing attributes
            float tickStart = DEFAULT_TICK_START;
            float tickEnd = DEFAULT_TICK_END;
            float tickInterval = DEFAULT_TICK_INTERVAL;
            // The defaults 0–5 with interval 1 give 6 ticks, matching the initial mTickCount.
            int tickCount = (int)((tickEnd - tickStart) / tickInterval) + 1;

            if (isValidTickCount(tickCount))
            {
                mTickCount = tickCount;
                mTickStart = tickStart;
                mTickEnd = tickEnd;
                mTickInterval = tickInterval;
                mLeftIndex = 0;
                mRightIndex = mTickCount - 1;
                if (mChangingListener != null)
                {
                    mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                            getPinValue(mLeftIndex), getPinValue(mRightIndex));
                }
            }

            mTickHeightDP = DEFAULT_TICK_HEIGHT_DP;
            mBarWeight = DEFAULT_BAR_WEIGHT_PX;
            mBarColor = DEFAULT_BAR_COLOR;
            mTextColor = DEFAULT_TEXT_COLOR;
            mPinColor = DEFAULT_PIN_COLOR;
            // The mActive colours are what OnEnabledChanged restores after a disabled period.
            mActiveBarColor = mBarColor;
            mCircleSize = DEFAULT_CIRCLE_SIZE_DP;
            mCircleColor = DEFAULT_CONNECTING_LINE_COLOR;
            mActiveCircleColor = mCircleColor;
            mTickColor = DEFAULT_TICK_COLOR; // default tick color now for dark theme
            mActiveTickColor = mTickColor;
            mConnectingLineWeight = DEFAULT_CONNECTING_LINE_WEIGHT_PX;
            mConnectingLineColor = DEFAULT_CONNECTING_LINE_COLOR;
            mActiveConnectingLineColor = mConnectingLineColor;
            mExpandedPinRadius = DEFAULT_EXPANDED_PIN_RADIUS_DP;

            // Margin size is based on largest label width
            RecalcMargins();

            mPinPadding = DEFAULT_PIN_PADDING_DP;
            mBarPaddingBottom = DEFAULT_BAR_PADDING_BOTTOM_DP;
            mIsRangeBar = true;
        }

        private void createBar()
        {
            Dispose(mBar);
            mBar = new Bar(getMarginLeft(), getYPos(), getBarLength(), mTickCount, mTickHeightDP,
                    mSelectedTickHeightDP, mTickColor, mConnectingLineColor, mBarWeight, mBarColor);

            // Force a refresh
            Invalidate();
        }

        private void createConnectingLine()
        {
            Dispose(mConnectingLine);
            mConnectingLine = new ConnectingLine(getYPos(), mConnectingLineWeight, mConnectingLineColor);

            // Force a refresh
            Invalidate();
        }

        private void createPins()
        {
            var y = getYPos();
            if (mIsRangeBar)
            {
                Dispose(mLeftThumb);
                mLeftThumb = new Pin(this, y, mExpandedPinRadius, mPinColor, mTextColor, mFont, mCircleSize, mCircleColor);
            }
            Dispose(mRightThumb);
            mRightThumb = new Pin(this, y, mExpandedPinRadius, mPinColor, mTextColor, mFont, mCircleSize, mCircleColor);

            // The same sizing rule as in OnSizeChanged is used, so thumbs look the same after any
            // rebuild.
            if (mDiscretePins == null && !mCollapseThumbPin)
            {
                if (mLeftThumb != null)
                {
                    mLeftThumb.setSize(mExpandedPinRadius, mPinPadding);
                }
                mRightThumb.setSize(mExpandedPinRadius, mPinPadding);
            }

            float x = getMarginLeft();
            float barLength = getBarLength();
            if (mIsRangeBar)
            {
                mLeftThumb.setX(x + ((float)mLeftIndex / (mTickCount - 1)) * barLength);
                mLeftThumb.setXValue(getPinValue(mLeftIndex));
            }

            mRightThumb.setX(x + ((float)mRightIndex / (mTickCount - 1)) * barLength);
            mRightThumb.setXValue(getPinValue(mRightIndex));

            UpdateTextualPinPositions();
            UpdateTextualPinsScale();

            // Force a refresh
            Invalidate();
        }

        private float getMarginLeft()
        {
            return mLeftMargin;
        }

        private float getMarginRight()
        {
            return mRightMargin;
        }

        private float getYPos()
        {
            // The bar baseline sits a fixed padding above the bottom edge, and every element uses
            // this y.
            return Height - mBarPaddingBottom;
        }

        private float getBarLength()
        {
            // Bar length is the width minus both margins. With width 200 and margins of 15, it is
            // 170.
            return Width - getMarginLeft() - getMarginRight();
        }

        /// <summary>
        /// Checks if the given leftThumb and rightThumb are within the range of ticks.
        /// </summary>
        /// <param name="leftThumbIndex"></param>
        /// <param name="rightThumbIndex"></param>
        /// <returns></returns>
        private bool indexOutOfRange(int leftThumbIndex, int rightThumbIndex)
        {
            return leftThumbIndex < 0 || leftThumbIndex >= mTickCount || rightThumbIndex < 0 || rightThumbIndex >= mTickCount;
        }

        /// <summary>
        /// Checks if the given leftThumb and rightThumb are within the defined range.
        /// </summary>
        /// <param name="leftThumbValue"></param>
        /// <param name="rightThumbValue"></param>
        /// <returns></returns>
        private bool valueOutOfRange(float leftThumbValue, float rightThumbValue)
        {
            return leftThumbValue < mTickStart || leftThumbValue > mTickEnd || rightThumbValue < mTickStart || rightThumbValue > mTickEnd;
        }

        private bool isValidTickCount(int tickCount)
        {
            // At least two ticks are required, because positions divide by count - 1.
            return tickCount > 1;
        }

        private void onActionDown(float x, float y)
        {
            // In the case of RTL we need to inverse the position we're drawing pins relative to X axis
            if (RightToLeft == RightToLeft.Yes)
            {
                x = Width - x;
            }
            if (mIsRangeBar)
            {
                // A thumb that is already pressed keeps the gesture. Without this check, a press
                // landing over both thumbs could grab the second one.
                if (!mRightThumb.isPressed() && mLeftThumb.isInTargetZone(x, y))
                {
                    pressPin(mLeftThumb);
                }
                else if (!mLeftThumb.isPressed() && mRightThumb.isInTargetZone(x, y))
                {
                    pressPin(mRightThumb);
                }
            }
            else
            {
                int nearestIndex = mBar.getNearestTickIndex(mRightThumb.getX());
                // For a single thumb, a press on the label of the thumb's current tick drags it. A
                // press anywhere else slides the thumb to the tick nearest the press.
                if (isInTickZone(nearestIndex, x, y))
                {
                    pressPin(mRightThumb);
                }
                else
                {
                    // Animate pin sliding
                    int nearestTickIndex = mBar.getNearestTickIndex(x);
                    // The travel distance in pixels is used as the duration in milliseconds, kept
                    // between 80 and 150. A path of 40 px gives 80 ms, and a path of 300 px gives
                    // 150 ms.
                    float path = Math.Abs(mRightThumb.getX() - x);
                    int duration = Math.Max(80, Math.Min((int)path, 150));
                    AnimatePinToTick(mRightThumb, nearestTickIndex, duration);
                }
            }
        }

        /// <summary>
        /// Checks if "x" and "y" are within the discrete pin / tick at "tickIndex"
        /// </summary>
        /// <param name="tickIndex"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool isInTickZone(int tickIndex, float x, float y)
        {
            bool value = false;

            if (mDiscretePins != null && mDiscretePins.Count > 0)
            {
                // Indices past the last label are not hit-tested and count as a miss.
                if (mDiscretePins.Count > tickIndex)
                {
                    DrawablePin pin = mDiscretePins[tickIndex];
                    RectangleF hitRect = new RectangleF(pin.Position, pin.Measure());
                    // Label Position is the bottom-centre anchor. The rectangle is shifted left by
                    // half its width and up by its full height, so it covers the drawn text.
                    hitRect.Offset(-hitRect.Width / 2, -hitRect.Height);
                    value = hitRect.Contains(x, y);
                }
            }
            else
            {
                value = mRightThumb.isInTargetZone(x, y);
            }

            return value;
        }

        private void onActionUp(float x, float y)
        {
            // In the case of RTL we need to inverse the position we're drawing pins relative to X axis
            if (RightToLeft == RightToLeft.Yes)
            {
                x = Width - x;
            }
            if (mIsRangeBar && mLeftThumb.isPressed())
            {
                releasePin(mLeftThumb);
            }
            else if (mRightThumb.isPressed())
            {
                releasePin(mRightThumb);
            }
            else
            {
                float leftThumbDiff = mIsRangeBar ? Math.Abs(mLeftThumb.getX() - x) : 0;
                float rightThumbDiff = Math.Abs(mRightThumb.getX() - x);

                // A release that did not drag a thumb moves the nearer thumb to the release point.
                // On a tie, the right thumb moves.
                if (leftThumbDiff < rightThumbDiff)
                {
                    if (mIsRangeBar)
                    {
                        mLeftThumb.setX(x);
                        releasePin(mLeftThumb);
                    }
                }
                else
                {
                    mRightThumb.setX(x);
                    releasePin(mRightThumb);
                }

                // The new indices are measured after the thumb moves. When they differ from
                // the stored ones, the stored indices are updated and the changing
                // listener is notified. A single thumb is not moved here: it may still be sliding
                // to the tick the press chose, so its stored index stands.
                int newLeftIndex = mIsRangeBar ? mBar.getNearestTickIndex(mLeftThumb.getX()) : 0;
                int newRightIndex = mIsRangeBar ? mBar.getNearestTickIndex(mRightThumb.getX()) : mRightIndex;
                if (newLeftIndex != mLeftIndex || newRightIndex != mRightIndex)
                {
                    mLeftIndex = newLeftIndex;
                    mRightIndex = newRightIndex;
                    if (mChangingListener != null)
                    {
                        mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                                getPinValue(mLeftIndex), getPinValue(mRightIndex));
                    }
                }

            }
        }

        private void onActionMove(float x)
        {
            if (mIsRangeBar && mLeftThumb.isPressed())
            {
                movePin(mLeftThumb, x);
            }
            else if (mRightThumb.isPressed())
            {
                movePin(mRightThumb, x);
            }

            // Swapping the objects keeps mLeftThumb as the one with the smaller x. The pressed
            // state travels with the object, so the drag continues on the swapped thumb.
            if (mIsRangeBar && mLeftThumb.getX() > mRightThumb.getX())
            {
                // Swap the pins
                Pin temp = mLeftThumb;
                mLeftThumb = mRightThumb;
                mRightThumb = temp;
            }
            int newLeftIndex = mIsRangeBar ? mBar.getNearestTickIndex(mLeftThumb.getX()) : 0;
            int newRightIndex = mBar.getNearestTickIndex(mRightThumb.getX());
            // The changing listener fires only when a thumb crosses into a different nearest tick,
            // not on every pixel of movement.
            if (newLeftIndex != mLeftIndex || newRightIndex != mRightIndex)
            {
                mLeftIndex = newLeftIndex;
                mRightIndex = newRightIndex;
                if (mIsRangeBar)
                {
                    mLeftThumb.setXValue(getPinValue(mLeftIndex));
                }
                mRightThumb.setXValue(getPinValue(mRightIndex));
                if (mChangingListener != null)
                {
                    mChangingListener.onRangeChanging(this, mLeftIndex, mRightIndex,
                            getPinValue(mLeftIndex), getPinValue(mRightIndex));
                }
            }
        }

        private void pressPin(Pin thumb)
        {
            if (mFirstSetTickCount)
            {
                mFirstSetTickCount = false;
            }

            // animate only collapsed pins
            if (mDiscretePins == null && mCollapseThumbPin)
            {
                var animator = new ValueAnimator(0, mExpandedPinRadius, TimeSpan.FromMilliseconds(60), (float value) =>
                {
                    mThumbRadiusDP = value;
                    thumb.setSize(mThumbRadiusDP, mPinPadding * (value / mExpandedPinRadius));

                    Invalidate();
                });
                animator.Start();
            }

            thumb.press();
        }

        private void releasePin(Pin thumb)
        {
            // A released thumb always snaps to its nearest tick, and the changed listener is
            // notified through AnimatePinToTick.
            int nearestTickIndex = mBar.getNearestTickIndex(thumb.getX());
            AnimatePinToTick(thumb, nearestTickIndex, 100);

            // animate only collapsed pins
            if (mDiscretePins == null && mCollapseThumbPin)
            {
                var animator = new ValueAnimator(mExpandedPinRadius, 0, TimeSpan.FromMilliseconds(60), (float value) =>
                {
                    mThumbRadiusDP = value;
                    // percent runs from 0 to 1 as the radius shrinks, so the padding shrinks from
                    // full to 0 in step with it.
                    float percent = 1 - (value / mExpandedPinRadius);

                    thumb.setSize(mThumbRadiusDP, mPinPadding - (mPinPadding * percent));

                    Invalidate();
                });
                animator.Start();
            }

            thumb.release();
        }

        private void AnimatePinToTick(Pin thumb, int tickIndex, int ms)
        {
            // The RTL value needs adjustmetn for the left/right property changes
            float prev = thumb.getX();
            float next = mBar.getTickX(tickIndex);
            bool rtl = RightToLeft == RightToLeft.Yes;
            if (rtl)
            {
                prev = Width - prev;
                next = Width - next;
            }

            ValueAnimator animator = new ValueAnimator(prev, next, TimeSpan.FromMilliseconds(ms), (float x) =>
            {
                movePin(thumb, x);
                // The RTL value needs to be derived from the LEFT edge
                int tick = mBar.getNearestTickIndex(x);
                // In right-to-left the animated x is mirrored, so the nearest index counts from
                // the other end. Subtracting from the last index maps it back. With 6 ticks, index
                // 1 becomes 4.
                if (rtl)
                {
                    tick = mTickCount - 1 - tick;
                }
                thumb.setXValue(getPinValue(tick));
                Invalidate();
            });
            animator.Start();

            // The indices are set to the target tick as soon as the animation starts, not when it
            // ends. Listeners therefore see the final selection while the thumb is still sliding.
            mLeftIndex = thumb == mLeftThumb ? tickIndex : mLeftIndex;
            mRightIndex = thumb == mRightThumb ? tickIndex : mRightIndex;
            // we want to trigger the change listener when the pin has settled
            if (mChangedListener != null)
            {
                mChangedListener.onRangeChanged(this, mLeftIndex, mRightIndex,
                        getPinValue(mLeftIndex), getPinValue(mRightIndex));
            }
        }

        private String getPinValue(int tickIndex)
        {
            // Tick value is start + index * interval. With start 0 and interval 1, index 3 gives
            // 3. The map is looked up by exact float equality, and on a miss the number's ToString
            // text is returned.
            float tickValue = tickIndex * mTickInterval + mTickStart;
            string value;
            mTickMap.TryGetValue(tickValue, out value);
            if (value == null)
            {
                value = tickValue.ToString();
            }
            return value;
        }

        private void movePin(Pin thumb, float x)
        {
            // In the case of RTL we need to inverse the position we're drawing pins relative to X axis
            if (RightToLeft == RightToLeft.Yes)
            {
                x = Width - x;
            }
            // Positions are clamped to the bar ends, so a thumb never leaves the bar, even when
            // the pointer does.
            if (x < mBar.getLeftX())
            {
                x = mBar.getLeftX();
            }
            else if (x > mBar.getRightX())
            {
                x = mBar.getRightX();
            }
            thumb.setX(x);
            UpdateTextualPinsScale();
            Invalidate();
        }

        private void UpdateTextualPinPositions()
        {
            if (mDiscretePins != null)
            {
                // Labels are spaced evenly over the bar length with the same step as the ticks.
                // With a bar of 170 px and 6 ticks, the step is 34 px.
                float length = getBarLength() / (mTickCount - 1);
                for (int i = 0; i < mDiscretePins.Count; i++)
                {
                    DrawablePin pin = mDiscretePins[i];
                    float xPos = getMarginLeft() + length * i;
                    pin.Position = new PointF(xPos, getYPos());
                }
            }
        }

        private void UpdateTextualPinsScale()
        {
            if (mDiscretePins != null)
            {
                // Only the two labels on either side of the right thumb are shown. Each is scaled
                // by how close the thumb is to it.
                NearestTicksInfo info = mBar.GetNearestTicksInfo(mRightThumb.getX());
                float rightScale;
                float leftScale;
                if (info.IsOnTick())
                {
                    rightScale = leftScale = 1.0f;
                }
                else
                {
                    float tickWeight = info.DistanceToLeftTick + info.DistanceToRightTick;
                    // The ratios are crossed on purpose so that the nearer label is larger. If the
                    // thumb is 0.25 of a step past the left tick, the distances are 0.25 and 0.75.
                    // The left label gets scale 0.75 and the right label gets 0.25.
                    rightScale = info.DistanceToRightTick / tickWeight;
                    leftScale = info.DistanceToLeftTick / tickWeight;
                }

                // We seek two labels only: left & right
                for (int i = 0; i < mDiscretePins.Count; i++)
                {
                    DrawablePin label = mDiscretePins[i];
                    // Every label outside the two neighbouring ticks is shrunk to zero, which
                    // hides it.
                    if (i < info.LeftTickIndex)
                    {
                        label.SetScale(0);
                    }
                    else if (i == info.LeftTickIndex)
                    {
                        label.SetScale(rightScale);
                    }
                    else if (i == info.RightTickIndex)
                    {
                        label.SetScale(leftScale);
                    }
                    else
                    {
                        label.SetScale(0);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Thumbs, bar, line and labels are owned by this control and are disposed only when it
            // is disposed explicitly.
            base.Dispose(disposing);
            if (disposing)
            {
                Dispose(mLeftThumb);
                Dispose(mRightThumb);
                Dispose(mBar);
                Dispose(mConnectingLine);

                if (mDiscretePins != null)
                {
                    foreach (DrawablePin discreteLabel in mDiscretePins)
                    {
                        Dispose(discreteLabel);
                    }
                }
            }
        }

        private void Dispose(IDisposable o)
        {
            // A null argument is skipped, so elements that were never built can be passed here.
            if (o != null)
            {
                o.Dispose();
            }
        }
    }
}
