/*
 * Draws a speech-bubble shape around an IDrawable's content, with the tail tip at a given point.
 * The constructor measures the content once and builds the outline around the origin, sized to the
 * content plus padding. Draw shifts that path to the target point, fills and outlines it, shifts
 * it back, then draws the content inside the body. The shape fields feed the path only at
 * construction, while Draw and Measure read their current values. Brushes and pens come from the
 * shared BrushLib and PenLib caches, and Dispose frees only the two paths.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SurveyToGo.ControlLib.Pocket
{
    public class BubbleDrawer : IDisposable
    {
        public float BaseHeight = 15;
        public float BaseArcWidth = 14;
        public float CornerWidth = 6;
        public float ContentPadding = 2;
        public int FocalPointWidth = 5;
        public int FocalPointPadding = 1;
        public bool DrawFocalPoint = false;
        public bool DrawShadow = true;

        private Brush mBgBrush = null;
        private Pen mBorderPen = null;
        /// <summary>
        /// A shared cached pen, like the fill brush and border pen, so this class never disposes
        /// it.
        /// </summary>
        Pen mShadowPen = PenLib.ColorPen(Color.Black, 2);
        GraphicsPath mFocalPath = null;
        GraphicsPath mBubblePath = null;

        IDrawable mContent = null;
        SizeF mContentSize;

        /// <summary>
        /// A border width of 0 or less means no border pen. The content is measured only here, so
        /// content that later changes size keeps the old bubble.
        /// </summary>
        public BubbleDrawer(IDrawable inContent, Color inBgColor, int inBorderWidth)
        {
            mBgBrush = BrushLib.ColorBrush(inBgColor);
            mBorderPen = inBorderWidth > 0 ? PenLib.ColorPen(Color.White, inBorderWidth) : null;
            mFocalPath = CreateFocalPointPath();

            mContent = inContent;
            mContentSize = mContent.Measure();

            mBubblePath = CreateBubblePath(
                mContentSize.Width + ContentPadding * 2,
                mContentSize.Height + ContentPadding * 2);

            mContent = inContent;
        }

        /// <summary>
        /// The bubble path is moved to the point, drawn and moved back, so its stored coordinates
        /// stay relative to the origin. With DrawFocalPoint on, the bubble is lifted by
        /// FocalPointWidth + FocalPointPadding (6 by default), and the 10-pixel circle is drawn
        /// with its top-left corner at the point.
        /// </summary>
        public void Draw(Graphics inCanvas, float inCenterX, float inCenterY)
        {            
            inCanvas.SmoothingMode = SmoothingMode.AntiAlias;

            float Xpos = inCenterX;
            float Ypos = inCenterY;

            int offset = 0;
            if (DrawFocalPoint)
            {
                offset = FocalPointWidth + FocalPointPadding;
                Ypos -= offset;
            }

            TranslatePath(mBubblePath, Xpos, Ypos);
            DrawPath(inCanvas, mBubblePath, mBgBrush);
            TranslatePath(mBubblePath, -(Xpos), -(Ypos));
            if (DrawFocalPoint)
            {
                TranslatePath(mFocalPath, inCenterX, inCenterY);
                DrawPath(inCanvas, mFocalPath, mBgBrush);
                TranslatePath(mFocalPath, -(inCenterX), -(inCenterY));
            }

            // The content's top-left corner is centred horizontally and sits above the point by
            // the lift, the tail height, one padding and the content height. For example, 40x20
            // content at (100,100) with the defaults starts at (80,63).
            PointF Origin = new PointF(
                inCenterX - mContentSize.Width / 2,
                inCenterY - offset - BaseHeight - ContentPadding - mContentSize.Height);
            // The canvas state is saved and restored so the content draws from its own origin
            // without leaving the canvas translated.
            GraphicsState gfxState = inCanvas.Save();
            inCanvas.TranslateTransform(Origin.X, Origin.Y);
            mContent.Draw(inCanvas, mContentSize);
            inCanvas.Restore(gfxState);
        }

        /// <summary>
        /// Content plus padding on both sides, with the tail height added. For example, 40x20
        /// content gives 44x39, or 44x45 with the focal point.
        /// </summary>
        public SizeF Measure()
        {
            float height = mContentSize.Height + ContentPadding * 2 + BaseHeight;
            if (DrawFocalPoint)
            {
                height += FocalPointWidth + FocalPointPadding;
            }

            return new SizeF(
                mContentSize.Width + ContentPadding * 2,
                height);
        }

        private void TranslatePath(GraphicsPath path, float dx, float dy)
        {
            if (dx != 0f || dy != 0f)
            {
                using (Matrix matrix = new Matrix())
                {
                    matrix.Translate(dx, dy);
                    path.Transform(matrix);
                }
            }
        }

        /// <summary>
        /// The shadow is the outline stroked 2 pixels down and right before the fill, so the fill
        /// covers most of it and mainly the offset edge shows.
        /// </summary>
        private void DrawPath(Graphics inCanvas, GraphicsPath inPath, Brush inBgBrush)
        {
            if (DrawShadow)
            {
                TranslatePath(inPath, 2, 2);
                inCanvas.DrawPath(mShadowPen, inPath);
                TranslatePath(inPath, -2, -2);
            }
            inCanvas.FillPath(mBgBrush, inPath);
            if (mBorderPen != null)
                inCanvas.DrawPath(mBorderPen, inPath);
        }

        /// <summary>
        /// Traced with the tail tip at (0,0). An arc rises to (-BaseArcWidth/2, -BaseHeight). The
        /// body, inWidth by inHeight with rounded corners, sits centred above y = -BaseHeight and
        /// is traced clockwise from its bottom-left. A mirrored arc then runs from (BaseArcWidth/2,
        /// -BaseHeight) back to the tip. With the defaults the tail is 14 wide and 15 tall.
        /// </summary>
        private GraphicsPath CreateBubblePath(float inWidth, float inHeight)
        {
            RectangleF arcRect = new RectangleF(
                -BaseArcWidth, -BaseHeight,
                BaseArcWidth, BaseHeight * 2);
            RectangleF cornerRect = new RectangleF(
                0, 0,
                CornerWidth * 2, CornerWidth * 2);

            GraphicsPath bubblePath = new GraphicsPath();
            float X = 0, Y = 0;
            bubblePath.AddArc(arcRect, 0, -90);
            X = -inWidth / 2 + CornerWidth;
            Y = arcRect.Top;
            LineTo(bubblePath, X, Y);
            cornerRect.Location = new PointF(X - CornerWidth, Y - CornerWidth * 2);
            bubblePath.AddArc(cornerRect, 90, 90);
            X -= CornerWidth;
            Y -= (inHeight - CornerWidth);
            LineTo(bubblePath, X, Y);
            cornerRect.Offset(0, -(inHeight - CornerWidth * 2));
            bubblePath.AddArc(cornerRect, 180, 90);
            Y -= CornerWidth;
            X += inWidth - CornerWidth;
            LineTo(bubblePath, X, Y);
            cornerRect.Offset(inWidth - CornerWidth * 2, 0);
            bubblePath.AddArc(cornerRect, 270, 90);
            X += CornerWidth;
            Y += inHeight - CornerWidth;
            LineTo(bubblePath, X, Y);
            cornerRect.Offset(0, inHeight - CornerWidth * 2);
            bubblePath.AddArc(cornerRect, 0, 90);
            X -= inWidth / 2 - arcRect.Width / 2;
            Y += CornerWidth;
            LineTo(bubblePath, X, Y);
            arcRect.Offset(arcRect.Width, 0);
            bubblePath.AddArc(arcRect, 270, -90);
            return bubblePath;
        }

        /// <summary>
        /// Each straight edge starts from the path's current last point, which is where the
        /// previous arc ended.
        /// </summary>
        private void LineTo(GraphicsPath path, float x, float y)
        {
            path.AddLine(path.GetLastPoint(), new PointF(x, y));
        }

        private GraphicsPath CreateFocalPointPath()
        {
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(0, 0, 10, 10);
            return path;
        }

        /// <summary>
        /// Only the two paths belong to this object; brushes and pens stay in the shared caches.
        /// </summary>
        public void Dispose()
        {
            mFocalPath.Dispose();
            mBubblePath.Dispose();
        }
    }
}
