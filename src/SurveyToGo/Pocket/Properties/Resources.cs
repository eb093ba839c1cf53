using System.Drawing;

namespace SurveyToGo.Pocket.Properties
{
    /// <summary>
    /// The client's images: blank placeholders (the program icon and the header background).
    /// </summary>
    internal static class Resources
    {
        #region Members
        private static Icon sIcoSTG;
        private static Bitmap sBackgroundImage;
        #endregion

        internal static Icon icoSTG
        {
            get
            {
                if (sIcoSTG == null)
                {
                    using (Bitmap blank = new Bitmap(32, 32))
                    {
                        sIcoSTG = Icon.FromHandle(blank.GetHicon());
                    }
                }
                return sIcoSTG;
            }
        }

        internal static Bitmap pBackgroundPanel_BackgroundImage
        {
            get
            {
                if (sBackgroundImage == null)
                {
                    sBackgroundImage = new Bitmap(1, 43);
                }
                return sBackgroundImage;
            }
        }
    }
}
