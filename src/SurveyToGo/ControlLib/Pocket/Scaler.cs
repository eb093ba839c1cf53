/*
 * Static DPI scaling helper. The setters store a design DPI and a current DPI, Calc derives the
 * per-axis ratios, and the Create* and GetFactor* methods multiply design-time values by those
 * ratios, truncating to whole pixels. A ratio of one on both axes is stored as SizeF.Empty, which
 * every method treats as no scaling, and that is also the initial state.
 */
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public static class Scaler
    {
        private static SizeF sBaseFactor = SizeF.Empty;

        private static SizeF sDesignDPI = new SizeF(96, 96);
        private static SizeF sCurrentDPI = new SizeF(96, 96);

        public static void SetDesignDPI(SizeF inSizeF)
        {
            sDesignDPI = inSizeF;
            Calc();
        }
        public static void SetCurrentDPI(SizeF inSizeF)
        {
            sCurrentDPI = inSizeF;
            Calc();
        }

        private static void Calc()
        {
            sBaseFactor = new SizeF(sCurrentDPI.Width / sDesignDPI.Width,
                                    sCurrentDPI.Height / sDesignDPI.Height);
            // Empty marks identity, so the 96-to-96 case skips the multiplication and returns
            // values unchanged.
            if (sBaseFactor.Width == 1f && sBaseFactor.Height == 1f)
            {
                sBaseFactor = SizeF.Empty;
            }
            // Example: design 96 and current 144 give a factor of 1.5, so the small icon becomes
            // 24 by 24. Until a setter runs, this size stays 0 by 0.
            sSmallIconSize = CreateSize(16, 16);
        }

        private static Size sSmallIconSize;
        public static Size SmallIconSize { get { return sSmallIconSize; } }

        public static int GetFactorY(int inY)
        {
            if (!sBaseFactor.IsEmpty)
                return (int)(inY * sBaseFactor.Height);
            return inY;
        }
        public static int GetFactorX(int inX)
        {
            if (!sBaseFactor.IsEmpty)
                return (int)(inX * sBaseFactor.Width);
            return inX;
        }
        public static float GetFactorX(float inX)
        {
            if (!sBaseFactor.IsEmpty)
                return (inX * sBaseFactor.Width);
            return inX;
        }

        public static Size CreateSize(int inX, int inY)
        {
            if (sBaseFactor.IsEmpty)
                return new Size(inX, inY);
            return new Size((int)(inX * sBaseFactor.Width),
                            (int)(inY * sBaseFactor.Height));
        }
        public static Point CreatePoint(int inX, int inY)
        {
            if (sBaseFactor.IsEmpty)
                return new Point(inX, inY);
            return new Point((int)(inX * sBaseFactor.Width),
                             (int)(inY * sBaseFactor.Height));
        }
        public static Rectangle CreateRectangle(int inL, int inT, int inW, int inH)
        {
            if (sBaseFactor.IsEmpty)
                return new Rectangle(inL, inT, inW, inH);
            return new Rectangle((int)(inL * sBaseFactor.Width),
                                 (int)(inT * sBaseFactor.Height),
                                 (int)(inW * sBaseFactor.Width),
                                 (int)(inH * sBaseFactor.Height));
        }
    }
}
