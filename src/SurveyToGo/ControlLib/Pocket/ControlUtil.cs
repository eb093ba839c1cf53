using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// Where a box of a given size sits inside a larger one (the pocket framework had no
    /// ContentAlignment).
    /// </summary>
    public enum MyContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>
    /// Layout, focus and bitmap helpers shared by the controls.
    /// </summary>
    public static class ControlUtil
    {
        #region Members
        /// <summary>
        /// The decimal separator the numeric pads show and accept.
        /// </summary>
        public static readonly string sDecimalPointSign = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        #endregion

        #region Layout
        /// <summary>
        /// Places a box of inWidth x inHeight inside inBounds at inAlign.
        /// </summary>
        public static Rectangle GetAlignedRectangle(Rectangle inBounds, int inWidth, int inHeight, MyContentAlignment inAlign)
        {
            int lX = inBounds.X;
            int lY = inBounds.Y;
            switch (inAlign)
            {
                case MyContentAlignment.TopCenter:
                case MyContentAlignment.MiddleCenter:
                case MyContentAlignment.BottomCenter:
                    lX += (inBounds.Width - inWidth) / 2;
                    break;
                case MyContentAlignment.TopRight:
                case MyContentAlignment.MiddleRight:
                case MyContentAlignment.BottomRight:
                    lX += inBounds.Width - inWidth;
                    break;
            }
            switch (inAlign)
            {
                case MyContentAlignment.MiddleLeft:
                case MyContentAlignment.MiddleCenter:
                case MyContentAlignment.MiddleRight:
                    lY += (inBounds.Height - inHeight) / 2;
                    break;
                case MyContentAlignment.BottomLeft:
                case MyContentAlignment.BottomCenter:
                case MyContentAlignment.BottomRight:
                    lY += inBounds.Height - inHeight;
                    break;
            }
            return new Rectangle(lX, lY, inWidth, inHeight);
        }

        /// <summary>
        /// The lowest Bottom of the given controls (nulls are skipped).
        /// </summary>
        public static int GetMaxBottom(params Control[] inControls)
        {
            int lMax = 0;
            foreach (Control lCtrl in inControls)
            {
                if (lCtrl != null)
                    lMax = Math.Max(lMax, lCtrl.Bottom);
            }
            return lMax;
        }
        #endregion

        #region Focus and painting
        /// <summary>
        /// The innermost control under inParent that has the focus, or null.
        /// </summary>
        public static Control FindFocusedControl(Control inParent)
        {
            if (inParent == null)
                return null;
            if (inParent.Focused)
                return inParent;
            foreach (Control lChild in inParent.Controls)
            {
                if (lChild.Focused || lChild.ContainsFocus)
                {
                    Control lFound = FindFocusedControl(lChild);
                    return lFound ?? lChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Invalidates inControl and every control inside it.
        /// </summary>
        public static void InvalidateRecursive(Control inControl)
        {
            inControl.Invalidate();
            foreach (Control lChild in inControl.Controls)
                InvalidateRecursive(lChild);
        }
        #endregion

        #region Bitmaps
        /// <summary>
        /// A copy of inBitmap stretched to inWidth x inHeight.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap inBitmap, int inWidth, int inHeight)
        {
            Bitmap lResult = new Bitmap(Math.Max(1, inWidth), Math.Max(1, inHeight));
            using (Graphics lGr = Graphics.FromImage(lResult))
            {
                lGr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                lGr.DrawImage(inBitmap, 0, 0, lResult.Width, lResult.Height);
            }
            return lResult;
        }

        /// <summary>
        /// inBitmap scaled by the screen factor of Scaler; unchanged when there is none.
        /// </summary>
        public static Bitmap ResizeBitmapFactor(Bitmap inBitmap)
        {
            int lWidth = Scaler.GetFactorX(inBitmap.Width);
            int lHeight = Scaler.GetFactorY(inBitmap.Height);
            if (lWidth == inBitmap.Width && lHeight == inBitmap.Height)
                return inBitmap;
            Bitmap lResult = ResizeBitmap(inBitmap, lWidth, lHeight);
            inBitmap.Dispose();
            return lResult;
        }
        #endregion
    }
}
