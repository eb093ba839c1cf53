using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// Draws a text with an optional image above it (an answer on a slider tick, a topic placed on an image).
    /// An HTML text is drawn as its plain text; its first &lt;img&gt; is loaded through the given loader
    /// when no image was given.
    /// </summary>
    public class TextImageDrawable : IDrawable
    {
        #region Members
        private const int kSpacing = 2;
        private static readonly Regex sImgSrc = new Regex(@"<img\b[^>]*\bsrc\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        private static readonly Regex sBreak = new Regex(@"<br\s*/?>|</(p|div|li|tr|h\d)>", RegexOptions.IgnoreCase);
        private static readonly Regex sTag = new Regex(@"<[^>]*>");

        private string mText;
        private Image mImage;
        private bool mRightToLeft;
        private Font mFont;
        private Brush mBrush;
        #endregion

        #region Constructor
        public TextImageDrawable(string inText, bool inIsHtml, Func<string, Image> inImageLoader, bool inRightToLeft, Font inFont, Brush inBrush, Image inImage)
        {
            mText = inText ?? string.Empty;
            mImage = inImage;
            if (inIsHtml)
            {
                if (mImage == null && inImageLoader != null)
                {
                    Match m = sImgSrc.Match(mText);
                    if (m.Success)
                    {
                        string src = m.Groups[1].Success ? m.Groups[1].Value : (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
                        mImage = inImageLoader(src);
                    }
                }
                mText = System.Net.WebUtility.HtmlDecode(sTag.Replace(sBreak.Replace(mText, "\n"), string.Empty)).Trim();
            }
            mRightToLeft = inRightToLeft;
            mFont = inFont;
            mBrush = inBrush;
        }
        #endregion

        #region IDrawable
        public SizeF Measure()
        {
            SizeF textSize = SizeF.Empty;
            if (mText.Length > 0)
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    textSize = g.MeasureString(mText, mFont);
                }
            }
            if (mImage == null)
            {
                return textSize;
            }
            float width = Math.Max(textSize.Width, mImage.Width);
            float height = mImage.Height + (textSize.Height > 0 ? kSpacing + textSize.Height : 0);
            return new SizeF(width, height);
        }

        public void Draw(Graphics inCanvas, SizeF inContentSize)
        {
            float top = 0;
            if (mImage != null)
            {
                inCanvas.DrawImage(mImage, (inContentSize.Width - mImage.Width) / 2f, 0, mImage.Width, mImage.Height);
                top = mImage.Height + kSpacing;
            }
            if (mText.Length > 0)
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Center;
                    if (mRightToLeft)
                        format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    inCanvas.DrawString(mText, mFont, mBrush, new RectangleF(0, top, inContentSize.Width, Math.Max(0, inContentSize.Height - top)), format);
                }
            }
        }

        public void Dispose()
        {
            // the image belongs to the caller or to the question's image cache
            mImage = null;
        }
        #endregion
    }
}
