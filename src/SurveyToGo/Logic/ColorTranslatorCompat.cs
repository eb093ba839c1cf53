/*
 * Static pass-through that converts colors to and from HTML strings with
 * System.Drawing.ColorTranslator.
 */
using System.Drawing;

namespace SurveyToGo.Logic
{
	public sealed class ColorTranslatorCompat
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated.
		/// </summary>
		private ColorTranslatorCompat() {  }

		public static System.Drawing.Color FromHtml(string htmlColor)
		{
			return System.Drawing.ColorTranslator.FromHtml(htmlColor);
		}

		public static string ToHtml(Color c)
		{
			return System.Drawing.ColorTranslator.ToHtml(c);
		}
	}
}
