/*
 * Wraps a System.Drawing.Color as text for XML serialization. The colour is kept as "Name;ARGB" in
 * ColorString, which XmlSerializer writes as the element text, while the Color property is skipped
 * by the serializer. The parsed Color is cached in a nullable field. Setting ColorString clears
 * that cache so the next Color read parses again, and setting Color updates both fields. Implicit
 * conversions in both directions let it stand in for Color.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;

namespace SurveyToGo.Logic
{
    [Serializable]
	public struct XColor
	{
        #region Members

        private string mColorString;
        private Color? mColor;

        #endregion
    
        #region Construction and Misc

        [DefaultValue("")]
        [XmlText]
        public string ColorString
        {
            get { return this.mColorString; }
            set { this.mColorString = value; this.mColor = null; }
        }

        public XColor(Color inColor)
        {
            mColorString = GetColorString(inColor);
            mColor = inColor;
        }

        public static XColor FromColor(Color color)
        {
            return new XColor(color);
        }

        /// <summary>
        /// Color.Empty maps to an empty string. Color.Red, for example, gives "Red;-65536", its
        /// name followed by its ARGB integer.
        /// </summary>
        private static string GetColorString(Color inColor)
        {
            string lColorAsString = string.Empty;

            if (inColor != Color.Empty)
            {
                lColorAsString = inColor.Name + ";" + inColor.ToArgb().ToString();
            }

            return lColorAsString;
        }

        #endregion
    
        #region Operators

        public static implicit operator Color(XColor inColor)
        {
            return inColor.Color;
        }

        public static implicit operator XColor(Color inColor)
        {
            return new XColor(inColor);
        }

        #endregion

        #region Properties and Assigned Properties

        [XmlIgnore]
        public Color Color
        {
            get
            {
                // A default XColor has a null string and no cached value, so it reads as
                // Color.Empty.
                if (mColor == null || !mColor.HasValue)
                {
                    mColor = ToColor();
                }

                return mColor.Value;
            }
            set
            {
                mColor = value;
                mColorString = GetColorString(value);
            }
        }

        #endregion

        #region Helper Functions

        private Color ToColor()
        {
            return ToColor(mColorString);
        }

        /// <summary>
        /// The name part is tried first. Known colour names resolve directly and ignore the number.
        /// An unknown name, which FromName returns as a named but not known colour, is replaced by
        /// the ARGB number after the semicolon, so "x;-65536" gives opaque red. If that number is
        /// missing or not an integer, the result is Color.Empty.
        /// </summary>
        private static Color ToColor(string inColorString)
        {
            Color lReturnColor = Color.Empty;

            if (!String.IsNullOrEmpty(inColorString))
            {
                string[] lStrings = inColorString.Split(';');
                Color lColor = Color.FromName(lStrings[0]);
                if (!lColor.IsEmpty && lColor.IsNamedColor && !lColor.IsKnownColor)
                {
                    try
                    {
                        lColor = Color.FromArgb(int.Parse(lStrings[1]));
                    }
                    catch
                    {
                        lColor = Color.Empty;
                    }
                }

                lReturnColor = lColor;
            }
            else
            {
                lReturnColor = Color.Empty;
            }

            return lReturnColor;
        }

        #endregion
    }
}
