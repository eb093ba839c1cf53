// Stand-in for HTML Renderer (the WinForms HTML label library), in the modified form the client was
// written against: namespaces HtmlRenderer, HtmlRenderer.Entities and HtmlRenderer.Renderers, the
// IControl family of interfaces and the HtmlLabel/HtmlCheckBox/HtmlRadioButton controls.
// It is no HTML engine: the controls draw their text with the markup taken out (line breaks for <br>
// and block tags, bold/italic/underline, links), size themselves to it, ask for each <img> through
// ImageLoad and raise LinkClicked when a link is clicked. Only the members the client uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlRenderer.Entities;
using HtmlRenderer.Renderers.FormsDrawboard;

namespace HtmlRenderer.Entities
{
    /// <summary>Hands a loaded image (or the path of one) back to the control that asked for it.</summary>
    public delegate void HtmlImageLoadCallback(string path, Image image, Rectangle imageRectangle);

    /// <summary>Raised for each image of the HTML; a handler answers through one of the Callback methods.</summary>
    public sealed class HtmlImageLoadEventArgs : EventArgs
    {
        private readonly HtmlImageLoadCallback mCallback;

        public HtmlImageLoadEventArgs(string src, Dictionary<string, string> attributes, HtmlImageLoadCallback callback)
        {
            Src = src;
            Attributes = attributes;
            mCallback = callback;
        }

        public string Src { get; }
        public Dictionary<string, string> Attributes { get; }
        public bool Handled { get; set; }

        public void Callback() { Callback(null, null, Rectangle.Empty); }
        public void Callback(string path) { Callback(path, null, Rectangle.Empty); }
        public void Callback(string path, Rectangle imageRectangle) { Callback(path, null, imageRectangle); }
        public void Callback(Image image) { Callback(null, image, Rectangle.Empty); }
        public void Callback(Image image, Rectangle imageRectangle) { Callback(null, image, imageRectangle); }

        private void Callback(string path, Image image, Rectangle imageRectangle)
        {
            Handled = true;
            mCallback?.Invoke(path, image, imageRectangle);
        }
    }

    /// <summary>Raised when a link of the HTML is clicked.</summary>
    public sealed class HtmlLinkClickedEventArgs : EventArgs
    {
        public HtmlLinkClickedEventArgs(string link, Dictionary<string, string> attributes)
        {
            Link = link;
            Attributes = attributes;
        }

        public string Link { get; }
        public Dictionary<string, string> Attributes { get; }
        public bool Handled { get; set; }
    }
}

namespace HtmlRenderer.Renderers.FormsDrawboard
{
    /// <summary>Draws the parts of the HTML controls on a WinForms Graphics.</summary>
    internal static class FormsDrawboard
    {
        public static void DrawText(Graphics inGraphics, string inText, Font inFont, Point inLocation, Color inColor)
        {
            TextRenderer.DrawText(inGraphics, inText, inFont, inLocation, inColor, TextFormatFlags.NoPadding);
        }

        public static void DrawBorder(Graphics inGraphics, Rectangle inBounds, Color inColor, int inWidth)
        {
            using (Pen lPen = new Pen(inColor, inWidth) { Alignment = PenAlignment.Inset })
            {
                inGraphics.DrawRectangle(lPen, inBounds.X, inBounds.Y, inBounds.Width - 1, inBounds.Height - 1);
            }
        }
    }
}

namespace HtmlRenderer
{
    /// <summary>How text and image stand to each other. The first five values are those of
    /// System.Windows.Forms.TextImageRelation (the client casts between the two); NR = no wrapping.</summary>
    public enum eTextImageRelation
    {
        Overlay = 0,
        ImageAboveText = 1,
        TextAboveImage = 2,
        ImageBeneathText = 3,
        ImageBeforeText = 4,
        Underlay = 5,
        ImageAboveTextNR = 6,
        ImageBeforeTextNR = 7,
        TextBeforeImage = 8,
        TextBeforeImageNR = 9,
        ImageBeneathTextNR = 10,
    }

    public interface IImageControl
    {
        event EventHandler<HtmlImageLoadEventArgs> ImageLoad;
        bool SupportsHtml { get; }
        bool DescentFix { get; set; }
        string ImagePath { get; set; }
    }

    /// <summary>A control showing a text (HTML where SupportsHtml) and an image.</summary>
    public interface IControl : IImageControl
    {
        Control Control { get; }
        string Text { get; set; }
        eTextImageRelation TextImageRelation { get; set; }
        Control Parent { get; set; }
        event EventHandler Click;
        object Tag { get; set; }
        bool Visible { get; set; }
        int Left { get; set; }
        int Top { get; set; }
        int Right { get; }
        int Bottom { get; }
        Size Size { get; set; }
        Padding Padding { get; set; }
        Padding Margin { get; set; }
        int Height { get; set; }
        int Width { get; set; }
        bool TabStop { get; set; }
        Point Location { get; set; }
        void SuspendLayout();
        void ResumeLayout(bool performLayout);
        void Invalidate();
        Image Image { get; set; }
        ContentAlignment ImageAlign { get; set; }
        Rectangle Bounds { set; }
        Font Font { get; set; }
        ContentAlignment TextAlign { get; set; }
        bool AutoSize { get; set; }
        AnchorStyles Anchor { get; set; }
        Size MaximumSize { get; set; }
        Size MinimumSize { get; set; }
        Color BackColor { get; set; }
        DockStyle Dock { get; set; }
        RightToLeft RightToLeft { get; set; }
    }

    public interface ILabel : IControl
    {
        new Image Image { get; set; }
        new ContentAlignment ImageAlign { get; set; }
        bool Multiline { get; set; }
    }

    public interface IButtonBase : IControl
    {
        bool Checked { get; set; }
        ContentAlignment CheckAlign { get; set; }
        bool AutoCheck { get; set; }
        new bool TabStop { get; set; }
    }

    public interface ICheckBox : IButtonBase
    {
        bool ThreeState { get; set; }
        CheckState CheckState { get; set; }
    }

    public interface IRadioButton : IButtonBase
    {
    }

    /// <summary>Library-wide settings.</summary>
    public static class HtmlRender
    {
        private static readonly Dictionary<string, FontFamily> sFontFamilies = new Dictionary<string, FontFamily>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Makes a font family (e.g. from a private font file) known by its name to the HTML of the controls.</summary>
        public static void AddFontFamily(FontFamily fontFamily)
        {
            sFontFamilies[fontFamily.Name] = fontFamily;
        }

        internal static FontFamily GetFontFamily(string inName)
        {
            FontFamily lFamily;
            return inName != null && sFontFamilies.TryGetValue(inName.Trim().Trim('\'', '"'), out lFamily) ? lFamily : null;
        }
    }

    /// <summary>The common part of the HTML controls: parses, lays out and paints the HTML text.</summary>
    public class HtmlLabelBase : Control, IControl
    {
        #region Inner types
        private class Run
        {
            public string Text;
            public Image Image;
            public string Src;
            public Dictionary<string, string> Attributes;
            public bool Requested;
            public Size ImageSize;
            public Dictionary<string, string> Link;
            public FontStyle Style;
            public string FontFace;
            public bool Space;
            public bool Break;
            public Rectangle Bounds;
        }
        #endregion

        #region Members
        private static readonly Regex sTag = new Regex(@"<!--.*?-->|<(script|style)\b.*?</\1\s*>|<(/?)([a-zA-Z][\w:]*)([^>]*)>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex sAttribute = new Regex(@"([\w:-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))");
        private static readonly HashSet<string> sBlockTags = new HashSet<string> { "p", "div", "li", "tr", "table", "ul", "ol", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "center", "hr" };

        private List<Run> mRuns = new List<Run>();
        private List<Run> mLaidOut = new List<Run>();
        private Point mOrigin;
        private bool mInLayout;
        private bool mHover;
        private readonly Dictionary<string, Font> mFonts = new Dictionary<string, Font>();
        private Image mImage;
        private ContentAlignment mImageAlign = ContentAlignment.MiddleCenter;
        private ContentAlignment mTextAlign = ContentAlignment.TopLeft;
        private eTextImageRelation mTextImageRelation = eTextImageRelation.ImageBeforeText;
        private bool mDescentFix;
        private bool mMultiline = true;
        private bool mMouseHoverColors;
        #endregion

        public HtmlLabelBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
        }

        #region Events
        public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;
        public event EventHandler<HtmlLinkClickedEventArgs> LinkClicked;
        #endregion

        #region Properties
        public Control Control { get { return this; } }
        public bool SupportsHtml { get { return true; } }
        /// <summary>Any object the owner keeps with the control (the image loaders keep their answer here).</summary>
        public object ExtraTag { get; set; }
        public string ImagePath { get; set; }
        /// <summary>Whether the text can be selected with the mouse (this stand-in selects no text).</summary>
        public bool IsSelectionEnabled { get; set; } = true;
        public int BorderWidth { get; set; }
        public Color BorderColor { get; set; } = Color.Black;
        public bool DrawBorder { get { return mDrawBorder; } set { mDrawBorder = value; Invalidate(); } }
        private bool mDrawBorder;

        /// <summary>Leaves room for the descent of the font below the last line.</summary>
        public bool DescentFix { get { return mDescentFix; } set { mDescentFix = value; DoAutoSize(); } }
        public bool Multiline { get { return mMultiline; } set { mMultiline = value; DoAutoSize(); } }
        /// <summary>Highlights the background while the mouse is over the control.</summary>
        public bool MouseHoverColors { get { return mMouseHoverColors; } set { mMouseHoverColors = value; Invalidate(); } }

        public Image Image { get { return mImage; } set { mImage = value; DoAutoSize(); Invalidate(); } }
        public ContentAlignment ImageAlign { get { return mImageAlign; } set { mImageAlign = value; Invalidate(); } }
        public virtual ContentAlignment TextAlign { get { return mTextAlign; } set { mTextAlign = value; Invalidate(); } }
        public eTextImageRelation TextImageRelation { get { return mTextImageRelation; } set { mTextImageRelation = value; DoAutoSize(); Invalidate(); } }

        public override bool AutoSize { get { return base.AutoSize; } set { base.AutoSize = value; DoAutoSize(); } }
        public override Size MaximumSize { get { return base.MaximumSize; } set { base.MaximumSize = value; DoAutoSize(); } }
        public override Size MinimumSize { get { return base.MinimumSize; } set { base.MinimumSize = value; DoAutoSize(); } }

        /// <summary>Room kept beside the text (the check glyph of the buttons).</summary>
        protected virtual int GlyphWidth { get { return 0; } }
        #endregion

        #region Parsing
        private void Parse(string inHtml)
        {
            List<Run> lRuns = new List<Run>();
            Stack<Dictionary<string, string>> lLinks = new Stack<Dictionary<string, string>>();
            Stack<string> lFaces = new Stack<string>();
            int lBold = 0, lItalic = 0, lUnderline = 0, lPos = 0;
            bool lSpace = false;
            Action<string> lAddText = inText =>
            {
                string lText = WebUtility.HtmlDecode(inText);
                for (int i = 0; i < lText.Length;)
                {
                    if (" \t\r\n".IndexOf(lText[i]) >= 0) { lSpace = true; i++; continue; }
                    int j = i;
                    while (j < lText.Length && " \t\r\n".IndexOf(lText[j]) < 0) j++;
                    FontStyle lStyle = (lBold > 0 ? FontStyle.Bold : 0) | (lItalic > 0 ? FontStyle.Italic : 0) | (lUnderline > 0 || lLinks.Count > 0 ? FontStyle.Underline : 0);
                    lRuns.Add(new Run { Text = lText.Substring(i, j - i), Space = lSpace, Style = lStyle, Link = lLinks.Count > 0 ? lLinks.Peek() : null, FontFace = lFaces.Count > 0 ? lFaces.Peek() : null });
                    lSpace = false;
                    i = j;
                }
            };
            foreach (Match lMatch in sTag.Matches(inHtml ?? string.Empty))
            {
                lAddText(inHtml.Substring(lPos, lMatch.Index - lPos));
                lPos = lMatch.Index + lMatch.Length;
                if (!lMatch.Groups[3].Success)
                {
                    continue; // comment, script or style
                }
                string lName = lMatch.Groups[3].Value.ToLowerInvariant();
                bool lClose = lMatch.Groups[2].Value == "/";
                int lDelta = lClose ? -1 : 1;
                if (lName == "br" || (sBlockTags.Contains(lName) && lRuns.Count > 0 && !lRuns[lRuns.Count - 1].Break))
                {
                    lRuns.Add(new Run { Break = true });
                    lSpace = false;
                }
                switch (lName)
                {
                    case "b": case "strong": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "th":
                        lBold = Math.Max(0, lBold + lDelta); break;
                    case "i": case "em":
                        lItalic = Math.Max(0, lItalic + lDelta); break;
                    case "u":
                        lUnderline = Math.Max(0, lUnderline + lDelta); break;
                    case "a":
                        if (lClose) { if (lLinks.Count > 0) lLinks.Pop(); }
                        else lLinks.Push(ParseAttributes(lMatch.Groups[4].Value));
                        break;
                    case "font":
                        if (lClose) { if (lFaces.Count > 0) lFaces.Pop(); }
                        else { string lFace; ParseAttributes(lMatch.Groups[4].Value).TryGetValue("face", out lFace); lFaces.Push(lFace ?? (lFaces.Count > 0 ? lFaces.Peek() : null)); }
                        break;
                    case "img":
                        if (!lClose)
                        {
                            Dictionary<string, string> lAttributes = ParseAttributes(lMatch.Groups[4].Value);
                            string lValue;
                            int lW = lAttributes.TryGetValue("width", out lValue) && int.TryParse(lValue.Replace("px", ""), out lW) ? lW : 0;
                            int lH = lAttributes.TryGetValue("height", out lValue) && int.TryParse(lValue.Replace("px", ""), out lH) ? lH : 0;
                            lAttributes.TryGetValue("src", out lValue);
                            lRuns.Add(new Run { Src = lValue ?? string.Empty, Attributes = lAttributes, ImageSize = new Size(lW, lH), Space = lSpace, Link = lLinks.Count > 0 ? lLinks.Peek() : null });
                            lSpace = false;
                        }
                        break;
                }
            }
            lAddText(inHtml == null ? string.Empty : inHtml.Substring(lPos));
            mRuns = lRuns;
        }

        private static Dictionary<string, string> ParseAttributes(string inText)
        {
            Dictionary<string, string> lRet = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match lMatch in sAttribute.Matches(inText))
            {
                lRet[lMatch.Groups[1].Value] = WebUtility.HtmlDecode(lMatch.Groups[2].Success ? lMatch.Groups[2].Value : lMatch.Groups[3].Success ? lMatch.Groups[3].Value : lMatch.Groups[4].Value);
            }
            return lRet;
        }
        #endregion

        #region Images
        private void RequestImage(Run inRun)
        {
            inRun.Requested = true;
            HtmlImageLoadEventArgs lArgs = new HtmlImageLoadEventArgs(inRun.Src, inRun.Attributes, (inPath, inImage, inRect) => OnImageLoaded(inRun, inPath, inImage, inRect));
            ImageLoad?.Invoke(this, lArgs);
            if (!lArgs.Handled)
            {
                OnImageLoaded(inRun, inRun.Src, null, Rectangle.Empty);
            }
        }

        private void OnImageLoaded(Run inRun, string inPath, Image inImage, Rectangle inRect)
        {
            try
            {
                if (inImage == null && !string.IsNullOrEmpty(inPath) && File.Exists(inPath))
                {
                    inImage = Image.FromFile(inPath);
                }
                if (inImage != null && inRect != Rectangle.Empty)
                {
                    Bitmap lPart = new Bitmap(inRect.Width, inRect.Height);
                    using (Graphics lGraphics = Graphics.FromImage(lPart))
                    {
                        lGraphics.DrawImage(inImage, new Rectangle(Point.Empty, inRect.Size), inRect, GraphicsUnit.Pixel);
                    }
                    inImage = lPart;
                }
            }
            catch (Exception)
            {
                inImage = null; // an image that can't be read stays empty, as a broken image does
            }
            inRun.Image = inImage;
            if (!mInLayout)
            {
                DoAutoSize();
                Invalidate();
            }
        }
        #endregion

        #region Layout
        private Font GetFont(Run inRun)
        {
            FontFamily lFamily = HtmlRender.GetFontFamily(inRun.FontFace);
            FontStyle lStyle = Font.Style | inRun.Style;
            if (lFamily == null && lStyle == Font.Style)
            {
                return Font;
            }
            string lKey = (lFamily == null ? string.Empty : lFamily.Name) + "|" + lStyle;
            Font lFont;
            if (!mFonts.TryGetValue(lKey, out lFont))
            {
                mFonts[lKey] = lFont = new Font(lFamily ?? Font.FontFamily, Font.Size, lStyle, Font.Unit);
            }
            return lFont;
        }

        /// <summary>Lays the text out in lines of at most inWidth pixels (0 = one line per paragraph),
        /// aligned within inWidth (or within the widest line); returns the size of the content.</summary>
        private Size DoLayout(int inWidth)
        {
            mInLayout = true;
            try
            {
                List<Run> lRuns = new List<Run>(mRuns);
                if (mImage != null)
                {
                    Run lImage = new Run { Image = mImage, Requested = true };
                    switch (mTextImageRelation)
                    {
                        case eTextImageRelation.TextAboveImage:
                        case eTextImageRelation.ImageBeneathText:
                        case eTextImageRelation.ImageBeneathTextNR:
                            lRuns.Add(new Run { Break = true });
                            lRuns.Add(lImage);
                            break;
                        case eTextImageRelation.TextBeforeImage:
                        case eTextImageRelation.TextBeforeImageNR:
                            lImage.Space = true;
                            lRuns.Add(lImage);
                            break;
                        case eTextImageRelation.ImageAboveText:
                        case eTextImageRelation.ImageAboveTextNR:
                            lRuns.Insert(0, new Run { Break = true });
                            lRuns.Insert(0, lImage);
                            break;
                        default:
                            lRuns.Insert(0, lImage);
                            break;
                    }
                }
                int lAvail = inWidth > 0 && mMultiline ? inWidth : int.MaxValue;
                int lSpace = Math.Max(1, TextRenderer.MeasureText("x x", Font, Size.Empty, TextFormatFlags.NoPadding).Width - TextRenderer.MeasureText("xx", Font, Size.Empty, TextFormatFlags.NoPadding).Width);
                List<int[]> lLines = new List<int[]>(); // start, end, width
                int x = 0, y = 0, lLineH = 0, lStart = 0, lMaxW = 0;
                Action<int> lEndLine = inEnd =>
                {
                    for (int i = lStart; i < inEnd; i++)
                    {
                        lRuns[i].Bounds.Y = y + lLineH - lRuns[i].Bounds.Height;
                    }
                    lLines.Add(new[] { lStart, inEnd, x });
                    lMaxW = Math.Max(lMaxW, x);
                    y += lLineH;
                    x = lLineH = 0;
                };
                for (int i = 0; i < lRuns.Count; i++)
                {
                    Run lRun = lRuns[i];
                    if (lRun.Break)
                    {
                        if (lLineH == 0) lLineH = Font.Height;
                        lEndLine(i);
                        lStart = i + 1;
                        continue;
                    }
                    Size lSize;
                    if (lRun.Text != null)
                    {
                        lSize = TextRenderer.MeasureText(lRun.Text, GetFont(lRun), Size.Empty, TextFormatFlags.NoPadding);
                    }
                    else
                    {
                        if (!lRun.Requested) RequestImage(lRun);
                        lSize = lRun.Image == null ? lRun.ImageSize
                            : new Size(lRun.ImageSize.Width > 0 ? lRun.ImageSize.Width : lRun.Image.Width, lRun.ImageSize.Height > 0 ? lRun.ImageSize.Height : lRun.Image.Height);
                    }
                    int lGap = x > 0 && lRun.Space ? lSpace : 0;
                    if (x > 0 && x + lGap + lSize.Width > lAvail)
                    {
                        lEndLine(i);
                        lStart = i;
                        lGap = 0;
                    }
                    lRun.Bounds = new Rectangle(x + lGap, 0, lSize.Width, lSize.Height);
                    x = lRun.Bounds.Right;
                    lLineH = Math.Max(lLineH, lSize.Height);
                }
                if (lStart < lRuns.Count)
                {
                    lEndLine(lRuns.Count);
                }
                if (mDescentFix && y > 0)
                {
                    y += (int)Math.Ceiling(Font.Size * Font.FontFamily.GetCellDescent(Font.Style) / Font.FontFamily.GetEmHeight(Font.Style));
                }

                // horizontal alignment of each line; right to left, the runs of a line run from the right
                int lAlignW = inWidth > 0 ? inWidth : lMaxW;
                bool lRtl = RightToLeft == RightToLeft.Yes;
                float lFactor = (mTextAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0 ? 0.5f
                    : ((mTextAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) != lRtl ? 1f : 0f;
                foreach (int[] lLine in lLines)
                {
                    int lShift = (int)(Math.Max(0, lAlignW - lLine[2]) * lFactor);
                    for (int i = lLine[0]; i < lLine[1]; i++)
                    {
                        lRuns[i].Bounds.X = (lRtl ? lLine[2] - lRuns[i].Bounds.Right : lRuns[i].Bounds.X) + lShift;
                    }
                }
                mLaidOut = lRuns;
                return new Size(lMaxW, y);
            }
            finally
            {
                mInLayout = false;
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int lFrameW = Padding.Horizontal + GlyphWidth;
            int lMaxW = MaximumSize.Width > 0 ? MaximumSize.Width : proposedSize.Width > 1 && proposedSize.Width < int.MaxValue / 2 ? proposedSize.Width : 0;
            Size lContent = DoLayout(lMaxW > 0 ? Math.Max(1, lMaxW - lFrameW) : 0);
            Size lRet = new Size(lContent.Width + lFrameW, Math.Max(lContent.Height, GlyphWidth > 0 ? Font.Height : 0) + Padding.Vertical);
            lRet.Width = Math.Max(MinimumSize.Width, MaximumSize.Width > 0 ? Math.Min(MaximumSize.Width, lRet.Width) : lRet.Width);
            lRet.Height = Math.Max(MinimumSize.Height, MaximumSize.Height > 0 ? Math.Min(MaximumSize.Height, lRet.Height) : lRet.Height);
            return lRet;
        }

        private void DoAutoSize()
        {
            if (AutoSize)
            {
                Size = GetPreferredSize(Size.Empty);
            }
        }

        /// <summary>The area the text is laid out in: the client area less the padding and the glyph.</summary>
        protected Rectangle ContentRectangle
        {
            get
            {
                Rectangle lRect = new Rectangle(Padding.Left, Padding.Top, ClientSize.Width - Padding.Horizontal - GlyphWidth, ClientSize.Height - Padding.Vertical);
                if (RightToLeft != RightToLeft.Yes) lRect.X += GlyphWidth;
                return lRect;
            }
        }
        #endregion

        #region Overrides
        protected override void OnTextChanged(EventArgs e)
        {
            Parse(Text);
            DoAutoSize();
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            foreach (Font lFont in mFonts.Values) lFont.Dispose();
            mFonts.Clear();
            DoAutoSize();
            base.OnFontChanged(e);
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            DoAutoSize();
            base.OnPaddingChanged(e);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            Invalidate();
            base.OnRightToLeftChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics lGraphics = e.Graphics;
            if (mMouseHoverColors && mHover)
            {
                lGraphics.FillRectangle(Brushes.WhiteSmoke, ClientRectangle);
            }
            PaintGlyph(lGraphics);
            Rectangle lContent = ContentRectangle;
            Size lSize = DoLayout(lContent.Width);
            int lFree = Math.Max(0, lContent.Height - lSize.Height);
            mOrigin = new Point(lContent.X, lContent.Y
                + ((mTextAlign & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0 ? lFree / 2
                : (mTextAlign & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0 ? lFree : 0));
            foreach (Run lRun in mLaidOut)
            {
                Rectangle lBounds = lRun.Bounds;
                lBounds.Offset(mOrigin);
                if (lRun.Text != null)
                {
                    Color lColor = !Enabled ? SystemColors.GrayText : lRun.Link != null ? Color.Blue : ForeColor;
                    FormsDrawboard.DrawText(lGraphics, lRun.Text, GetFont(lRun), lBounds.Location, lColor);
                }
                else if (lRun.Image != null)
                {
                    lGraphics.DrawImage(lRun.Image, lBounds);
                }
            }
            if (mDrawBorder && BorderWidth > 0)
            {
                FormsDrawboard.DrawBorder(lGraphics, ClientRectangle, BorderColor, BorderWidth);
            }
        }

        /// <summary>Paints the check glyph of the buttons; labels have none.</summary>
        protected virtual void PaintGlyph(Graphics inGraphics)
        {
        }

        private Run LinkAt(Point inPoint)
        {
            foreach (Run lRun in mLaidOut)
            {
                Rectangle lBounds = lRun.Bounds;
                lBounds.Offset(mOrigin);
                if (lRun.Link != null && lBounds.Contains(inPoint))
                {
                    return lRun;
                }
            }
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Cursor = LinkAt(e.Location) != null ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mHover = true;
            if (mMouseHoverColors) Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mHover = false;
            if (mMouseHoverColors) Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            Run lLink = e.Button == MouseButtons.Left ? LinkAt(e.Location) : null;
            if (lLink != null)
            {
                string lHref;
                lLink.Link.TryGetValue("href", out lHref);
                LinkClicked?.Invoke(this, new HtmlLinkClickedEventArgs(lHref, lLink.Link));
            }
            base.OnMouseClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Font lFont in mFonts.Values) lFont.Dispose();
                mFonts.Clear();
            }
            base.Dispose(disposing);
        }
        #endregion
    }

    /// <summary>A label showing HTML.</summary>
    public class HtmlLabel : HtmlLabelBase, ILabel
    {
    }

    /// <summary>The common part of the HTML check box and radio button: the glyph and the checked state.</summary>
    public abstract class HtmlButtonBase : HtmlLabelBase, IButtonBase
    {
        private const int kGlyph = 13;
        private bool mChecked;
        private ContentAlignment mCheckAlign = ContentAlignment.MiddleLeft;

        public event EventHandler CheckedChanged;

        public bool AutoCheck { get; set; } = true;
        public ContentAlignment CheckAlign { get { return mCheckAlign; } set { mCheckAlign = value; Invalidate(); } }

        public virtual bool Checked
        {
            get { return mChecked; }
            set
            {
                if (mChecked != value)
                {
                    mChecked = value;
                    Invalidate();
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        protected override int GlyphWidth { get { return kGlyph + 3; } }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        /// <summary>What a click does to the state when AutoCheck is on.</summary>
        protected abstract void Toggle();

        /// <summary>Paints the glyph itself in the given square.</summary>
        protected abstract void PaintGlyph(Graphics inGraphics, Rectangle inBounds);

        protected override void PaintGlyph(Graphics inGraphics)
        {
            int lTop = (mCheckAlign & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0 ? Padding.Top
                : (mCheckAlign & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0 ? ClientSize.Height - Padding.Bottom - kGlyph
                : (ClientSize.Height - kGlyph) / 2;
            int lLeft = RightToLeft == RightToLeft.Yes ? ClientSize.Width - Padding.Right - kGlyph : Padding.Left;
            PaintGlyph(inGraphics, new Rectangle(lLeft, Math.Max(0, lTop), kGlyph, kGlyph));
        }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheck)
            {
                Toggle();
            }
            base.OnClick(e);
        }
    }

    /// <summary>A check box whose text is HTML.</summary>
    public class HtmlCheckBox : HtmlButtonBase, ICheckBox
    {
        private CheckState mCheckState;

        public bool ThreeState { get; set; }

        public CheckState CheckState
        {
            get { return mCheckState; }
            set
            {
                mCheckState = value;
                base.Checked = value != CheckState.Unchecked;
                Invalidate();
            }
        }

        public override bool Checked
        {
            get { return base.Checked; }
            set
            {
                mCheckState = value ? CheckState.Checked : CheckState.Unchecked;
                base.Checked = value;
            }
        }

        protected override void Toggle()
        {
            if (ThreeState)
            {
                CheckState = mCheckState == CheckState.Unchecked ? CheckState.Checked : mCheckState == CheckState.Checked ? CheckState.Indeterminate : CheckState.Unchecked;
            }
            else
            {
                Checked = !Checked;
            }
        }

        protected override void PaintGlyph(Graphics inGraphics, Rectangle inBounds)
        {
            ButtonState lState = (mCheckState == CheckState.Checked ? ButtonState.Checked : mCheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal) | (Enabled ? 0 : ButtonState.Inactive);
            ControlPaint.DrawCheckBox(inGraphics, inBounds, lState);
        }
    }

    /// <summary>A radio button whose text is HTML; checking it unchecks the other radio buttons of its parent.</summary>
    public class HtmlRadioButton : HtmlButtonBase, IRadioButton
    {
        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Parent != null)
            {
                foreach (Control lSibling in Parent.Controls)
                {
                    if (lSibling != this && lSibling is HtmlRadioButton)
                    {
                        ((HtmlRadioButton)lSibling).Checked = false;
                    }
                }
            }
            base.OnCheckedChanged(e);
        }

        protected override void Toggle()
        {
            Checked = true;
        }

        protected override void PaintGlyph(Graphics inGraphics, Rectangle inBounds)
        {
            ControlPaint.DrawRadioButton(inGraphics, inBounds, (Checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? 0 : ButtonState.Inactive));
        }
    }
}
