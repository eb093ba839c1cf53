/*
 * Decodes HTML character references: numeric ones such as &#65; or &#x41; are parsed here, named
 * ones go through System.Net.WebUtility one by one, and anything else is copied through. The
 * string overload collects its output in a StringBuilder by way of the TextWriter overload.
 */
using System;
using System.IO;
using System.Text;
using Lorbenix.GenericLib;
using System.Globalization;
namespace SurveyToGo.Logic
{
	public sealed class CompactHttpUtility
	{
		static char[] s_entityEndingChars = new char[] { ';', '&' };

		public static string HtmlDecode(string s)
		{
			if (s == null)
				return null;
			// Without an '&' the same instance is returned and nothing is allocated.
			if (s.IndexOf('&') < 0)
				return s;

			StringBuilder sb = new StringBuilder();
			StringWriter output = new StringWriter(sb);
			HtmlDecode(s, output);
			return sb.ToString();
		}

		public static void HtmlDecode(string s, TextWriter output)
		{
			if (s == null)
				return;

			if (s.IndexOf('&') < 0)
			{
				output.Write(s);
				return;
			}

			int l = s.Length;
			for (int i = 0; i < l; i++)
			{
				char ch = s[i];

				if (ch == '&')
				{
					// The reference ends at the next ';' only if no other '&' comes first;
					// otherwise the '&' is written as is.
					int index = s.IndexOfAny(s_entityEndingChars, i + 1);

					if ((index > 0) && (s[index] == ';'))
					{
						string entity = s.Substring(i + 1, index - i - 1);

						if ((entity.Length > 1) && (entity[0] == '#'))
						{
							try
							{
								// "#x41" parses hex 41 and "#65" parses decimal 65, both giving
								// 'A'; i then moves to the ';' so scanning resumes after it.
								if ((entity[1] == 'x') || (entity[1] == 'X'))
									ch = (char)int.Parse(entity.Substring(2), NumberStyles.AllowHexSpecifier);
								else
									ch = (char)int.Parse(entity.Substring(1));
								i = index;
							}
							catch (FormatException)
							{
								i++;
							}
							catch (ArgumentException)
							{
								i++;
							}
							catch (OverflowException)
							{
								i++;
							}
						}
						else
						{
							i = index;

							char entityChar = CompactHtmlEntities.Lookup(entity);

							if (entityChar != (char)0)
							{
								ch = entityChar;
							}
							else
							{
								// Unknown names are echoed back as "&name;", and continue skips
								// writing ch.
								output.Write('&');
								output.Write(entity);
								output.Write(';');
								continue;
							}
						}

					}
				}

				output.Write(ch);
			}
		}
	}

	/// <summary>
	/// The named HTML character entities HtmlDecode resolves.
	/// </summary>
	internal static class CompactHtmlEntities
	{
		/// <summary>
		/// The character a named entity (given without '&' and ';') stands for, or (char)0 when
		/// the name is not an entity of a single character.
		/// </summary>
		public static char Lookup(string inEntity)
		{
			// WebUtility returns an unknown name unchanged, which is longer than one character, so
			// such a name gives 0.
			string lDecoded = System.Net.WebUtility.HtmlDecode("&" + inEntity + ";");
			return (lDecoded.Length == 1) ? lDecoded[0] : (char)0;
		}
	}
}
