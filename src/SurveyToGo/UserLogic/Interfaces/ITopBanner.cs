/*
 * Top banner settings: text or text formatted from DVar arguments, font, visibility, and colors
 * given either as ARGB ints or as System.Drawing.Color.
 */
using System.Drawing;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ITopBanner
    {
        int ARGBColor { get; set; }
        int ARGBBackColor { get; set; }

        Color Color { get; set; }
        Color BackColor { get; set; }

        string Text { get; set; }
        void SetTextFormat(string inFormat, params DVar[] inParams);

        string FontName { get; set; }
        int FontSize { get; set; }
        FontStyle FontStyle { get; set; }

        bool Visible { get; set; }
    }
}
