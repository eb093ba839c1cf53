/*
 * Stores a System.Drawing.Color as the text "Name;ARGB" and turns such text back into a Color. A
 * known name is restored by name; any other name is rebuilt from its ARGB field.
 */
using System;
using System.Drawing;

namespace SurveyToGo.API.Helper
{
    public struct SColor
    {
        public string ColorString
        {
            get { return mColorString; }
            set { mColorString = value; }
        }
        private string mColorString;
        
        public SColor(Color color)
        {
            mColorString = GetColorString(color);
        }

        public static SColor FromColor(Color color)
        {
            return new SColor(color);
        }

        public static string GetColorString(Color inColor)
        {
            // Example: Color.Red gives "Red;-65536", its ARGB being 0xFFFF0000 as a signed int.
            return inColor.Name + ";" + inColor.ToArgb().ToString();
        }
        
        public Color ToColor()
        {
            return ToColor(mColorString);
        }

        public static Color ToColor(string inColorString)
        {
            Color lColor = System.Drawing.Color.Empty;

            if (!string.IsNullOrEmpty(inColorString))
            {
                string[] lFields = inColorString.Split(';');

                Color lNamedColor = Color.FromName(lFields[0]);
                // FromName on a name it does not know returns a named color that is not a known
                // color. Example: "ffff0000;-65536" takes this branch and is rebuilt from -65536;
                // "Red;-65536" keeps the known color Red.
                if (!lNamedColor.IsEmpty && lNamedColor.IsNamedColor && !lNamedColor.IsKnownColor)
                {
                    try
                    {
                        lNamedColor = Color.FromArgb(int.Parse(lFields[1]));
                    }
                    catch
                    {
                        // A missing or unparsable ARGB field gives Color.Empty instead of an
                        // exception.
                        lNamedColor = Color.Empty;
                    }
                }

                lColor = lNamedColor;
            }
            else
            {
                lColor = System.Drawing.Color.Empty;
            }
            return lColor;
        }

    }
}
