using System;
using System.Drawing;
using System.Globalization;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// A font kept as text, in the form the web settings store it:
    /// "Name;Size;Bold;Italic;Underline;Strikeout;Unit", e.g. "Verdana;10;False;False;False;False;3"
    /// (the unit is a GraphicsUnit number, 3 = Point).
    /// </summary>
    [Serializable]
    public class FontSerializer
    {
        #region Members

        private string mName = "Verdana";
        private float mSize = 10;
        private FontStyle mStyle = FontStyle.Regular;
        private GraphicsUnit mUnit = GraphicsUnit.Point;

        #endregion

        #region Properties

        public string Name { get { return mName; } set { mName = value; } }
        public float Size { get { return mSize; } set { mSize = value; } }
        public FontStyle Style { get { return mStyle; } set { mStyle = value; } }
        public GraphicsUnit Unit { get { return mUnit; } set { mUnit = value; } }

        #endregion

        #region Conversion

        /// <summary>
        /// Reads a font string. Parts that are missing keep their current values.
        /// </summary>
        public void SetFromString(string inFont)
        {
            if (string.IsNullOrEmpty(inFont))
            {
                return;
            }

            string[] lParts = inFont.Split(';');
            if (lParts[0].Length > 0)
            {
                mName = lParts[0];
            }
            if (lParts.Length > 1)
            {
                mSize = float.Parse(lParts[1], CultureInfo.InvariantCulture);
            }
            if (lParts.Length > 5)
            {
                mStyle = FontStyle.Regular;
                if (bool.Parse(lParts[2])) mStyle |= FontStyle.Bold;
                if (bool.Parse(lParts[3])) mStyle |= FontStyle.Italic;
                if (bool.Parse(lParts[4])) mStyle |= FontStyle.Underline;
                if (bool.Parse(lParts[5])) mStyle |= FontStyle.Strikeout;
            }
            if (lParts.Length > 6)
            {
                mUnit = (GraphicsUnit)int.Parse(lParts[6], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writes the font string that SetFromString reads.
        /// </summary>
        public string ConvertToString()
        {
            return string.Join(";", new string[] {
                mName,
                mSize.ToString(CultureInfo.InvariantCulture),
                ((mStyle & FontStyle.Bold) != 0).ToString(),
                ((mStyle & FontStyle.Italic) != 0).ToString(),
                ((mStyle & FontStyle.Underline) != 0).ToString(),
                ((mStyle & FontStyle.Strikeout) != 0).ToString(),
                ((int)mUnit).ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// Creates the font described by the current name, size, style and unit.
        /// </summary>
        public Font ConvertToFont()
        {
            return new Font(mName, mSize, mStyle, mUnit);
        }

        #endregion
    }
}
