/*
 * Geometry and painting for a horizontal slider track with evenly spaced ticks, draggable thumbs
 * and bubble content. Bar turns x coordinates into tick indices and back; setTickCount changes the
 * spacing that every later tick lookup and drawTicks uses. Pin stores its x unmirrored, and Pin
 * and DrawablePin mirror it against the owning RangeBar's Width only while drawing when rtl is
 * set. ConnectingLine draws between a Pin's x and another x. NearestTicksInfo reports the ticks on
 * either side of an x coordinate.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;



namespace SurveyToGo.ControlLib.Pocket
{
    public class Bar : IDisposable
    {
        private Pen mBarPaint;
        private Brush mTickPaint;
        private Brush mSelectedTickPaint;


        private float mLeftX;
        private float mRightX;
        private float mY;
        private int mNumSegments;
        private float mTickDistance;


        private float mTickHeight;
        private float mSelectedTickHeight;

        public Bar(float x, float y, float length, int tickCount, float tickHeightDP,
                float selectedTickHeightDP, Color tickColor, Color selectedTickColor, float barWeight, Color barColor)
        {
            mLeftX = x;
            mRightX = x + length;
            mY = y;

            // tickCount counts tick marks, so segments are one fewer: 5 ticks on a 200 px bar give
            // 4 segments 50 px apart. tickCount must be at least 2; at 1 the float division gives
            // infinity instead of throwing.
            mNumSegments = tickCount - 1;
            mTickDistance = length / mNumSegments;
            mTickHeight = tickHeightDP;
            mSelectedTickHeight = selectedTickHeightDP;

            mBarPaint = PenLib.ColorPen(barColor,(int)barWeight );           

            mTickPaint = BrushLib.ColorBrush(tickColor) ;
            mSelectedTickPaint = BrushLib.ColorBrush(selectedTickColor);
        }

        public void draw(Graphics canvas)
        {
            // Default smoothing is set for the straight bar line and then AntiAlias is set
            // afterwards, not the caller's earlier mode.
            canvas.SmoothingMode = SmoothingMode.Default;
            canvas.DrawLine(mBarPaint, mLeftX, mY, mRightX, mY);
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
        }



        public float getLeftX()
        {
            return mLeftX;
        }


        public float getRightX()
        {
            return mRightX;
        }


        public float getTickX(int tickIndex)
        {
            // No clamping is done, so an index past mNumSegments gives an x beyond mRightX.
            return mLeftX + tickIndex * mTickDistance;
        }
 
        /// <summary>
        /// The result is the thumb's x snapped to the nearest tick, but the thumb itself is not
        /// moved.
        /// </summary>
        internal float getNearestTickCoordinate(Pin thumb)
        {
            int nearestTickIndex = getNearestTickIndex(thumb.getX());
            return mLeftX + nearestTickIndex * mTickDistance;
        }


        internal int getNearestTickIndex(float x)
        {
            // Adding half a spacing before the truncating cast rounds to the nearest tick. With
            // mLeftX 10 and spacing 50, x 84 gives 99/50 = 1.98, which is tick 1, and x 86 gives
            // 101/50 = 2.02, which is tick 2. The result is not clamped above mNumSegments.
            return (int)((x - mLeftX + mTickDistance / 2) / mTickDistance);
        }
   

        public NearestTicksInfo GetNearestTicksInfo(float x)
        {
            NearestTicksInfo nearestTicks = new NearestTicksInfo();
            // x values outside the bar clamp to the end tick, with both indices equal and zero
            // distances, so IsOnTick reports true.
            if (x <= mLeftX)
            {
                nearestTicks.LeftTickIndex = nearestTicks.RightTickIndex = 0;
                nearestTicks.DistanceToLeftTick = nearestTicks.DistanceToRightTick = 0;
            }
            else if (x >= mRightX)
            {
                nearestTicks.LeftTickIndex = nearestTicks.RightTickIndex = mNumSegments;
                nearestTicks.DistanceToLeftTick = nearestTicks.DistanceToRightTick = 0;
            }
            else
            {
                // With mLeftX 10 and spacing 50, x 85 gives left tick 1 at 60, 25 px to each side,
                // and right tick 2. x 60 gives 0 distance, so both indices are 1.
                int leftTickIndex = (int)((x - mLeftX) / mTickDistance);
                float leftTickX = mLeftX + leftTickIndex * mTickDistance;
                float distanceToLeft = x - leftTickX;
                nearestTicks.DistanceToLeftTick = x - leftTickX;
                nearestTicks.DistanceToRightTick = distanceToLeft == 0 ? 0 : mTickDistance - nearestTicks.DistanceToLeftTick;
                nearestTicks.LeftTickIndex = leftTickIndex;
                nearestTicks.RightTickIndex = distanceToLeft == 0 ? leftTickIndex : leftTickIndex + 1;
            }
            return nearestTicks;
        }


        public void setTickCount(int tickCount)
        {
            float barLength = mRightX - mLeftX;
            mNumSegments = tickCount - 1;
            // Only the spacing changes, and the bar's ends stay where they were.
            mTickDistance = barLength / mNumSegments;
        }

        public void drawTicks(Graphics canvas, bool highlightSelectedTicks, float rightThumbX)
        {

            // Ticks are skipped entirely once they would be 5 px or closer, so a dense scale shows
            // only the bar line.
            if (mTickDistance > 5)
            {
                Brush paint;
                float tickHeight;
               
                // The first tick is painted here with the plain brush and then overdrawn by i = 0
                // in the loop. That overdraw lets it take the selected look.
                canvas.FillEllipse(mTickPaint, mLeftX - mTickHeight / 2, mY - mTickHeight / 2, mTickHeight, mTickHeight);

                // The loop covers indices 0 to mNumSegments - 1. The last tick, at mRightX, is
                // painted after the loop with the plain brush, so it is never highlighted.
                for (int i = 0; i < mNumSegments; i++)
                {
                    float x = i * mTickDistance + mLeftX;
                    // Ticks at or left of rightThumbX are highlighted, and highlighted ticks use
                    // the selected height as their circle diameter.
                    if (highlightSelectedTicks && x <= rightThumbX)
                    {
                        paint = mSelectedTickPaint;
                        tickHeight = mSelectedTickHeight;
                    }
                    else
                    {
                        paint = mTickPaint;
                        tickHeight = mTickHeight;
                    }
                    canvas.FillEllipse(paint, x - tickHeight / 2, mY - tickHeight / 2, tickHeight, tickHeight);
                }
                canvas.FillEllipse(mTickPaint, mRightX - mTickHeight / 2, mY - mTickHeight / 2, mTickHeight, mTickHeight);
            }

        }

       #region IDisposable Members

        public void Dispose()
        {
          
        }

        #endregion
    }


    public class ConnectingLine : IDisposable
    {

        private Pen mPaint;
        private float mY;

        public ConnectingLine(float y, float connectingLineWeight, Color connectingLineColor)
        {

            // Round caps extend each end of the line by half its width, so it reaches past the
            // thumb centres.
            mPaint = new System.Drawing.Pen(connectingLineColor);
            mPaint.Width = connectingLineWeight;            
            mPaint.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            mPaint.EndCap = System.Drawing.Drawing2D.LineCap.Round;


            mY = y;
        }




        internal void draw(Graphics canvas, Pin leftThumb, Pin rightThumb)
        {
            // HighQuality is used only for this line, and AntiAlias is set afterwards.
            canvas.SmoothingMode = SmoothingMode.HighQuality;
            canvas.DrawLine(mPaint, leftThumb.getX(), mY, rightThumb.getX(), mY);
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>
        /// This overload starts the line at a fixed x instead of a second thumb.
        /// </summary>
        internal void draw(Graphics canvas, float leftMargin, Pin rightThumb)
        {
            canvas.SmoothingMode = SmoothingMode.HighQuality;
            canvas.DrawLine(mPaint, leftMargin, mY, rightThumb.getX(), mY);
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
        }

        #region IDisposable Members

        public void Dispose()
        {
            mPaint.Dispose();
        }

        #endregion
    }

    public class DrawablePin : IDisposable
    {

        private Color mBackColor;
        private float mScale;
        private IDrawable mDrawable;
        private BubbleDrawer mBubbleDrawer;
        private PointF mPosition;
        private RangeBar mRangeBar;

        public PointF Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public DrawablePin(RangeBar inRangeBar, IDrawable inDrawable, Color inBackColor)
        {
            mRangeBar = inRangeBar;
            mDrawable = inDrawable;
            mBackColor = inBackColor;
            // The bubble is created with its shadow turned off, and Measure reports the bubble's
            // size.
            mBubbleDrawer = new BubbleDrawer(inDrawable, inBackColor, 0);
            mBubbleDrawer.DrawShadow = false;
          
        }

        public SizeF Measure()
        {
            return mBubbleDrawer.Measure() ;
        }

        public float GetScale()
        {
            return mScale;
        }

        public void SetScale(float inScale)
        {
            mScale = inScale;          
        }

        public void Draw(Graphics canvas, bool rtl)
        {
            // mScale starts at 0, so nothing is drawn until SetScale gives it more than 0.05. Very
            // small scales are also skipped.
            if (mScale > 0.05)
            {
                float x = mPosition.X;
                float y = mPosition.Y;
                if (rtl)
                {
                    x = mRangeBar.Width  - x;
                }
                System.Drawing.Drawing2D.GraphicsState gs = canvas.Save();
                // Appending a move to the origin, a scale and a move back scales around (x, y).
                // The bubble grows from its anchor point and not from the canvas corner. The saved
                // state is restored afterwards.
                canvas.TranslateTransform(-x, -y, MatrixOrder.Append);
                canvas.ScaleTransform(mScale, mScale, MatrixOrder.Append);
                canvas.TranslateTransform(x, y, MatrixOrder.Append);
                mBubbleDrawer.Draw(canvas, x, y);
                canvas.Restore(gs);
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            mBubbleDrawer.Dispose();
        }

        #endregion
    }

    public class NearestTicksInfo
    {
        public float DistanceToLeftTick;
        public float DistanceToRightTick;
        public int LeftTickIndex;
        public int RightTickIndex;
        public bool IsOnTick()
        {
            return LeftTickIndex == RightTickIndex;
        }
    }


    class Pin :IDisposable
    {
        /// <summary>
        /// This is the lower bound that Math.Max applies when the target radius is computed in the
        /// constructor.
        /// </summary>
        private static float MINIMUM_TARGET_RADIUS_DP = 12;
        private float mPinPadding = 15;
        private float mPinOffset = 6;
        private float mTargetRadiusPx;

        private bool mIsPressed;
        private float mY;
        private float mX;

        private Brush mTextPaint;
        private System.Drawing.Font mTextFont;
        private string mValue;
        private float mExpandedPinRadius;
        private int mPinRadiusPx;
        private Brush mCirclePaint;
        private Brush mPinBrush;
        private float mCircleRadiusPx;
        private System.Drawing.Drawing2D.GraphicsPath mPinPath;
        private System.Drawing.StringFormat mTextFormat;
        private RangeBar mRangeBar;

        public Pin(RangeBar inRangeBar, float y, float expandedPinRadius, Color pinColor, Color textColor, System.Drawing.Font font, float circleRadius, Color circleColor)
        {
            mRangeBar = inRangeBar;
            mCircleRadiusPx = circleRadius;
            mExpandedPinRadius = expandedPinRadius;

            mTextPaint = BrushLib.ColorBrush(textColor);
            mTextFont = font;

            mCirclePaint = BrushLib.ColorBrush(circleColor);

            mPinBrush = BrushLib.ColorBrush(pinColor);

            // mPinRadiusPx has not been set by setSize yet at this point, so the bound of 12 is
            // what is stored.
            int size = (int)Math.Max(MINIMUM_TARGET_RADIUS_DP,mPinRadiusPx);
            mTargetRadiusPx = size;


            mY = y;

            // The path is built once around the origin. draw moves it into place for each paint
            // and then moves it back.
            mPinPath = CreatePinPath();

            mTextFormat = new System.Drawing.StringFormat();
            mTextFormat.Alignment = System.Drawing.StringAlignment.Center;
            mTextFormat.LineAlignment = System.Drawing.StringAlignment.Center;

        
        }


        public void setX(float x)
        {
            mX = x;
        }

        public float getX()
        {
            return mX;
        }

        public void setXValue(string value)
        {

            mValue = value;
        }



        public bool isPressed()
        {
            return mIsPressed;
        }

        public void press()
        {
            mIsPressed = true;
        }

        public void setSize(float size, float padding)
        {
            // Both values are truncated to whole pixels. A size below 1 leaves mPinRadiusPx at 0,
            // and draw then shows only the circle with no pin or label.
            mPinPadding = (int)padding;
            mPinRadiusPx = (int)size ;
        }

        public void release()
        {
            mIsPressed = false;
        }

        public bool isInTargetZone(float x, float y)
        {
            // The hit box reaches one expanded radius to each side. Vertically it reaches twice
            // that radius plus the pin offset, enough to cover the teardrop above the track. With
            // radius 20 and offset 6, taps within 20 px across and 46 px up or down count.
            return Math.Abs(x - mX) <= mExpandedPinRadius && Math.Abs(y - mY) <= mExpandedPinRadius * 2 + mPinOffset;
        }



        public void draw(Graphics canvas, bool rtl)
        {
            SmoothingMode lastSmoothing = canvas.SmoothingMode;
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
            float x = mX;
            if (rtl)
            {
                x = mRangeBar.Width -x;
            }
           
            // The circle's diameter is mCircleRadiusPx, since half of it is taken on each side of
            // the centre.
            canvas.FillEllipse(mCirclePaint, x - mCircleRadiusPx / 2, mY - mCircleRadiusPx / 2, mCircleRadiusPx, mCircleRadiusPx);
            if (mPinRadiusPx > 0)
            {
                // Moving the tip to (x, mY - offset), filling, and moving back by the exact
                // opposite amount keeps mPinPath centred on the origin for the next draw.
                TranslatePath(mPinPath, x, mY - mPinOffset);
                canvas.FillPath(mPinBrush, mPinPath);
                TranslatePath(mPinPath, -x, -mY + mPinOffset);

                // mValue must have been set by setXValue before draw while the pin radius is
                // positive. Otherwise the Length check throws. Labels longer than four characters
                // are cut to their first four.
                string measureString = mValue;
                if (mValue.Length > 4)
                {
                    measureString = mValue.Substring(0, 4);
                }
                Size strSize = TextRenderer.MeasureText(measureString, mTextFont);
           
                // The label is shrunk to fit the pin's diameter but never enlarged. With radius 20
                // and text 60 px wide, scale is 40/60, about 0.67, applied around the text centre.
                float scale = mExpandedPinRadius * 2 / strSize.Width;

                // The label centre sits 1.3 pin radii above the pin tip, inside the bulb of the
                // teardrop.
                PointF textPos = new PointF(x, mY - mPinRadiusPx * 1.3f - mPinOffset);
                System.Drawing.Drawing2D.GraphicsState gs = null;
                if (scale < 1)
                {
                    gs = canvas.Save();
                    canvas.TranslateTransform(-textPos.X, -textPos.Y, MatrixOrder.Append);
                    canvas.ScaleTransform(scale, scale, MatrixOrder.Append);
                    canvas.TranslateTransform(textPos.X, textPos.Y, MatrixOrder.Append);
                }
                canvas.DrawString(measureString, mTextFont, mTextPaint, textPos,mTextFormat);
                if (gs != null)
                {
                    canvas.Restore(gs);
                }    
            }


            // The caller's smoothing mode is restored here, unlike in Bar and ConnectingLine.
            canvas.SmoothingMode = lastSmoothing;
        }




        /**
         * Builds the teardrop shape of the pin, with its tip at the origin.
         */
        private System.Drawing.Drawing2D.GraphicsPath CreatePinPath()
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            // The circle's centre is placed √2·r above the tip. The arc runs 270° clockwise from
            // the 135° point to the 45° point. The closing lines to the origin are then tangent to
            // the circle, which gives a smooth teardrop.
            float diff = (float)(Math.Sqrt(2) * mExpandedPinRadius );
            path.AddArc(-mExpandedPinRadius, -mExpandedPinRadius - diff, mExpandedPinRadius * 2, mExpandedPinRadius * 2, 135, 270);
            path.AddLine(path.GetLastPoint(), new PointF(0,0));

            return path;
        }


        private void TranslatePath(System.Drawing.Drawing2D.GraphicsPath path, float dx, float dy)
        {
            // A zero move skips building a matrix.
            if (dx != 0 || dy != 0)
            {
                using (Matrix matrix = new Matrix())
                {
                    matrix.Translate(dx, dy);
                    path.Transform(matrix);
                }
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            mPinPath.Dispose();
            mTextFormat.Dispose();
        }

        #endregion
    }


    public class DiscreteTick
    {
        /// <summary>
        /// Content is an IDrawable and IsDisabled is a flag, and this file reads neither of them.
        /// </summary>
        public IDrawable Content;
        public bool IsDisabled ;
    }
}
