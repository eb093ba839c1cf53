/*
 * Pen-drawn signature box. A press starts a stroke, and each move appends a point and draws the
 * segment onto an off-screen bitmap and onto the screen. A release stores the stroke as a point
 * array in Lines and raises SignatureUpdate. The bitmap is built on paint from a background image
 * resized to the control: either one given to SetBGImage or an embedded culture-specific PNG. It
 * is rebuilt, with stored strokes replayed, when the size changes or Lines is replaced. Strokes
 * convert to and from a text form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using SurveyToGo.ControlLib.Pocket.Properties;

namespace SurveyToGo.ControlLib.Pocket
{
    public sealed class SignatureControl : Control
    {
        /// <summary>
        /// Mirrors the GDI bitmap header, with a 256-entry colour table marshalled inline after it.
        /// </summary>
        public struct BITMAPINFO
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public uint[] cols;
        }
        private static uint BI_RGB = 0;
        private static uint DIB_RGB_COLORS = 0;
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO bmi, uint Usage,
                                                      out IntPtr bits, IntPtr hSection, uint dwOffset);
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The width is scaled when the field initialises, so the DPI must be set before
        /// construction to affect it.
        /// </summary>
        private Pen mPen = new Pen(Color.Black, Scaler.GetFactorX(2.5f));

        /// <summary>
        /// Finished strokes, one array per press and release, in control pixel coordinates.
        /// </summary>
        private List<Point[]> mLines = new List<Point[]>();
        private List<Point> mPoints = new List<Point>();
        private Point mLastPoint = new Point(0, 0);


        private Bitmap mBmp = null;
        private Bitmap mBaseBmp = null;
        private Graphics mGraphics = null;

        /// <summary>
        /// Backs a background decoded by SetBGImageStream, and stays open as long as mBaseBmp
        /// because a Bitmap loaded from a stream needs that stream for its lifetime.
        /// </summary>
        private MemoryStream mMem = null;

        public int Stam = 0;

        public SignatureControl()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (mPen != null) { mPen.Dispose(); }
                if (mGraphics != null) { mGraphics.Dispose(); }
                if (mBmp != null) { mBmp.Dispose(); }
                if (mBaseBmp != null) { mBaseBmp.Dispose(); }
                if (mMem != null) { mMem.Close(); }
            }
        }
        public event EventHandler SignatureUpdate = null;

        /// <summary>
        /// Each point is written as "x,y;" and each stroke ends in "|", so strokes of one point and
        /// of two points give "1,2;|3,4;5,6;|".
        /// </summary>
        public static string GetLinesAsString(List<Point[]> inList)
        {
            StringBuilder bld = new StringBuilder();
            foreach (Point[] pts in inList)
            {
                foreach (Point pt in pts)
                {
                    bld.AppendFormat("{0},{1};", pt.X, pt.Y);
                }
                bld.Append('|');
            }
            return bld.ToString();
        }
        public static List<Point[]> GetStringAsPointList(String inString)
        {
            List<Point[]> retList = new List<Point[]>();
            try
            {
                Point[] newP;
                int newCnt;
                foreach (String subStr in inString.Split('|'))
                {
                    String[] parts = subStr.Split(';');
                    // The array size of parts minus one assumes every point ends in ';', which
                    // leaves one empty trailing part: "3,4;5,6;" splits into three parts and makes
                    // two points. The empty text after the final '|' yields no points and is
                    // skipped. Any malformed point makes the whole result empty.
                    newP = new Point[parts.Length - 1];
                    newCnt = 0;
                    foreach (String ptStr in parts)
                    {
                        if (ptStr != String.Empty)
                        {
                            String[] xy = ptStr.Split(',');
                            newP[newCnt].X = Int32.Parse(xy[0]);
                            newP[newCnt].Y = Int32.Parse(xy[1]);
                            newCnt++;
                        }
                    }
                    if (newCnt > 0) { retList.Add(newP); }
                }
            }
            catch { retList.Clear(); }
            return retList;
        }

        public void SetColor(Color inColor) 
        {
            if (mPen != null) { mPen.Dispose(); }
            mPen = new Pen(inColor, Scaler.GetFactorX(2.5f));
        }
        public List<Point[]> Lines
        {
            get { return mLines; }
            // Replacing the strokes rebuilds the bitmap from the background and redraws every
            // stroke.
            set { mLines = value; DrawPoints(); }
        }
        bool mShowBorder = false;
        public bool ShowBorder
        {
            get { return mShowBorder; }
            set { mShowBorder = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // The bitmap is made here on first paint or after a resize. Errors are swallowed,
                // so a failed paint leaves only the white background.
                CreateGdiObjects();
                DrawLines(e.Graphics);
            }
            catch { }
        }
        private void DrawLines(Graphics inGr)
        {
            inGr.DrawImage(mBmp, 0, 0);

            if (mShowBorder)
            {
                Rectangle theRect = ClientRectangle;
                // Shrinking by one pixel keeps the right and bottom border lines inside the client
                // area.
                theRect.Inflate(-1, -1);
                using (Pen pen = new Pen(Color.Black))
                {
                    inGr.DrawRectangle(pen, theRect);
                }
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            try
            {
                // A second press while a stroke is open is ignored.
                if (!mCollectPoints)
                {
                    mCollectPoints = true;
                    mLastPoint.X = e.X;
                    mLastPoint.Y = e.Y;

                    mPoints.Clear();
                    mPoints.Add(mLastPoint);
                }
            }
            catch { }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            try
            {
                if (mCollectPoints)
                {
                    mCollectPoints = false;

                    // The points are copied into a fixed array before mPoints is cleared. A tap
                    // without movement still gives a one-point stroke, which counts for
                    // HasSigniture but draws nothing.
                    Point[] srcList = new Point[mPoints.Count];
                    for (int i = 0; i < mPoints.Count; i++)
                    {
                        Point tmpPt = mPoints[i];
                        srcList[i].X = tmpPt.X;
                        srcList[i].Y = tmpPt.Y;
                    }
                    mLines.Add(srcList);

                    mPoints.Clear();
                    RaiseSignatureUpdateEvent();
                }
            }
            catch { }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            try
            {
                if (mCollectPoints)
                {
                    mPoints.Add(new Point(e.X, e.Y));

                    // The bitmap copy keeps the segment for later repaints, and the direct screen
                    // draw shows it at once without invalidating.
                    mGraphics.DrawLine(mPen, mLastPoint.X, mLastPoint.Y, e.X, e.Y);
                    using (Graphics gr = this.CreateGraphics())
                    {
                        gr.DrawLine(mPen, mLastPoint.X, mLastPoint.Y, e.X, e.Y);
                    }
                    mLastPoint.X = e.X;
                    mLastPoint.Y = e.Y;
                }
            }
            catch { }
        }
        public void Clear()
        {
            // A new list is assigned rather than cleared, so a list handed out earlier through
            // Lines keeps its strokes.
            mLines = new List<Point[]>();
            InitMemoryBitmap();
            Invalidate();
            RaiseSignatureUpdateEvent();
        }

        private void CreateGdiObjects()
        {
            if (mBmp == null || mBmp.Width != Width || mBmp.Height != Height)
            {
                // Only a resize needs the strokes replayed. They are not rescaled, so they keep
                // their pixel positions.
                bool changing = (mBmp != null);

                InitMemoryBitmap();

                if (changing && mGraphics != null) { DrawPoints(mGraphics); }
            }
        }

        private void InitMemoryBitmap()
        {
            if (mGraphics != null) { mGraphics.Dispose(); }
            if (mBmp != null) { mBmp.Dispose(); }

            Bitmap tmpBmp = GetBGImage();
            mBmp = ControlUtil.ResizeBitmap(tmpBmp, Width, Height);
            // The temporary image is disposed unless it is the stored base image, which is reused,
            // or the very bitmap the resize returned.
            if (tmpBmp != mBaseBmp && tmpBmp != mBmp) { tmpBmp.Dispose(); }
            mGraphics = Graphics.FromImage(mBmp);
        }

        private Bitmap GetBGImage()
        {
            Bitmap retBmp;

            if (mBaseBmp == null)
            {
                String bmpName;
                String str = System.Globalization.CultureInfo.CurrentUICulture.Name.ToLower();
                // Culture names "he" and "he-il" pick the Hebrew background; every other culture
                // gets the English one.
                if (str == "he" || str == "he-il")
                {
                    bmpName = "sign_BG_HE.png";
                }
                else
                {
                    bmpName = "sign_BG_EN.png";
                }

                using (Stream resStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ControlLib.Pocket.Graphics." + bmpName))
                using (Bitmap resBmp = new Bitmap(resStream))
                {
                    // Copying into a new Bitmap lets the resource stream be closed safely
                    // afterwards.
                    retBmp = new Bitmap(resBmp);
                }
            }
            else
            {
                retBmp = mBaseBmp;
            }
            return retBmp;
        }
        private void DrawPoints()
        {
            InitMemoryBitmap();
            DrawPoints(mGraphics);
            Invalidate();
        }
        private void DrawPoints(Graphics inGraphics)
        {
            bool first = true;
            Point lastPoint = new Point(0, 0);
            // The first point of each stroke only sets the start, so separate strokes are never
            // joined.
            foreach (Point[] pts in mLines)
            {
                first = true;
                foreach (Point pt in pts)
                {
                    if (!first)
                    {
                        inGraphics.DrawLine(mPen, lastPoint.X, lastPoint.Y, pt.X, pt.Y);
                    }
                    else
                    {
                        first = false;
                    }
                    lastPoint = pt;
                }
            }
        }

        public bool HasSigniture { get { return mLines.Count > 0; } }

        public Bitmap CreateFullImage()
        {
            // Returns the live bitmap rather than a copy; the control keeps drawing on it and
            // disposes it when it rebuilds or is disposed.
            return mBmp;
        }
        public Bitmap CreateSigniture(bool inMono)
        {
            Bitmap retBmp = null;
            // Draws only the strokes, on white and without the background, in a 16-bit format.
            retBmp = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format16bppRgb555);
            Graphics gr = Graphics.FromImage(retBmp);
            gr.Clear(Color.White);
            DrawPoints(gr);
            gr.Dispose();
            return retBmp;
        }

        bool mCollectPoints = false;

        private void RaiseSignatureUpdateEvent()
        {
            if (SignatureUpdate != null)
            {
                SignatureUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns true only when a copy of a non-null image was stored; a null image loads the
        /// embedded error background and returns false. If the copy fails, it falls back to
        /// re-encoding through SetBGImageStream. The new background is used at the next rebuild,
        /// such as on Clear, on a Lines change or on a resize.
        /// </summary>
        public bool SetBGImage(Bitmap inImage)
        {
            bool retVal = false;

            if (mBaseBmp != null) { try { mBaseBmp.Dispose(); } catch { } }
            try
            {
                if (inImage != null)
                {
                    mBaseBmp = new Bitmap(inImage);
                    retVal = true;
                }
                else
                {
                    mBaseBmp = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ControlLib.Pocket.Graphics.Error_Image_BG.png"));
                }
            }
            catch (Exception)
            {
                retVal = SetBGImageStream(inImage, true);
            }
            return retVal;        
        }
        private bool SetBGImageStream(Bitmap inImage, bool inPNG)
        {
            bool retVal = false;
            if (mBaseBmp != null) { try { mBaseBmp.Dispose(); } catch { } }
            if (mMem != null) { try { mMem.Close(); } catch { } }
            try
            {
                mMem = new MemoryStream();
                if (inImage != null)
                {
                    using (Bitmap tmpBmp = new Bitmap(inImage))
                    {
                        tmpBmp.Save(mMem, inPNG ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    mMem.Position = 0;
                    mBaseBmp = new Bitmap(mMem);
                    retVal = true;
                }
                else
                {
                    mBaseBmp = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ControlLib.Pocket.Graphics.Error_Image_BG.png"));
                }
            }
            catch (Exception)
            {
                // PNG is tried first, then JPEG once; if both fail, the error background is loaded
                // and false is returned.
                if (inPNG) { retVal = SetBGImageStream(inImage, false); }
                else { mBaseBmp = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ControlLib.Pocket.Graphics.Error_Image_BG.png")); }
            }
            return retVal;
        }
    }

}
