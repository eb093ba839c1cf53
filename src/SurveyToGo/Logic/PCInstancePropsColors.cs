/*
 * Holds color settings for navigation buttons, bar text, defaults, headers, background and
 * keyboards, each starting as Color.Empty, and turns them into and out of a string through
 * LogicHelper serialization. LoadFromString never returns null: empty input or any exception gives
 * a new instance with every color empty. IsNavButtonColorsAreSet reports whether any of the
 * thirteen navigation colors differs from Color.Empty.
 */
using System.Drawing;
using System.Data.Common;

namespace SurveyToGo.Logic
{
	public class PCInstancePropsColors
	{
		internal string GetXML()
		{
			string xml;
			LogicHelper.SerializeObjectToString<PCInstancePropsColors>(this, out xml);
			return xml;
		}
		internal static PCInstancePropsColors LoadFromString(string inString)
		{
			PCInstancePropsColors retVal = null;
			try
			{
				if (!string.IsNullOrEmpty(inString))
				{
					LogicHelper.DeSerializeObjectFromString<PCInstancePropsColors>(inString, out retVal);
				}
			}
			catch { ; }
			if (retVal == null)
			{
				retVal = new PCInstancePropsColors();
			}
			return retVal;
		}

		public bool IsNavButtonColorsAreSet()
		{
			// Checks NavBarTextColor and the twelve NavBtn fields, each cast to Color; true as
			// soon as one is not empty.
			bool retVal = ((Color)NavBarTextColor != Color.Empty
				|| (Color)NavBtnInner != Color.Empty
				|| (Color)NavBtnInnerBorder != Color.Empty
				|| (Color)NavBtnFill != Color.Empty
				|| (Color)NavBtnBorder != Color.Empty
				|| (Color)NavBtnInnerPressed != Color.Empty
				|| (Color)NavBtnInnerBorderPressed != Color.Empty
				|| (Color)NavBtnFillPressed != Color.Empty
				|| (Color)NavBtnBorderPressed != Color.Empty
				|| (Color)NavBtnInnerDisabled != Color.Empty
				|| (Color)NavBtnInnerBorderDisabled != Color.Empty
				|| (Color)NavBtnFillDisabled != Color.Empty
				|| (Color)NavBtnBorderDisabled != Color.Empty);
			return retVal;

		}
		public XColor NavBtnInner = Color.Empty;
		public XColor NavBtnInnerBorder = Color.Empty;
		public XColor NavBtnFill = Color.Empty;
		public XColor NavBtnBorder = Color.Empty;

		public XColor NavBtnInnerPressed = Color.Empty;
		public XColor NavBtnInnerDisabled = Color.Empty;

		public XColor NavBtnInnerBorderPressed = Color.Empty;
		public XColor NavBtnInnerBorderDisabled = Color.Empty;

		public XColor NavBtnFillPressed = Color.Empty;
		public XColor NavBtnFillDisabled = Color.Empty;

		public XColor NavBtnBorderPressed = Color.Empty;
		public XColor NavBtnBorderDisabled = Color.Empty;

		public XColor NavBarTextColor = Color.Empty;

		/// <summary>
		/// The default, header, background and keyboard colors play no part in
		/// IsNavButtonColorsAreSet.
		/// </summary>
		public XColor DefaultQuestionColor = Color.Empty;
		public XColor DefaultAnswerColor = Color.Empty;
		public XColor DefaultTopicColor = Color.Empty;

		public XColor HeaderColor = Color.Empty;
		public XColor HeaderColorStart = Color.Empty;
		public XColor HeaderColorEnd = Color.Empty;

		public XColor SpaceBGColor = Color.Empty;
		public XColor KeyboardColor = Color.Empty;
		public XColor SpecialKeyboardColor = Color.Empty;
	}
}
