/*
 * Holds answer text and the settings parsed from inline tags. CompoundText only pairs a plain and
 * an HTML version of a text. AnswerPart either takes its fields directly or splits a raw string on
 * bracketed tags like [C] or [OS], keeps the text before the first tag as Text and stores each
 * tag's value in its field.
 */
using System;
using System.Text.RegularExpressions;

namespace SurveyToGo.Logic
{
	public class CompoundText
	{
		public CompoundText(string inText, string inTextHtml)
		{
			mText = inText;
			mTextHtml = inTextHtml;
		}
		private string mTextHtml;
		public string Text { get { return mText; } }
		private string mText;
		public string TextHtml { get { return mTextHtml; } }
		 
		public override string ToString()
		{
			return string.Format("Text[{0}], TextHtml[{1}]", Text, TextHtml);
		}
	}
	

	public class AnswerPart
	{
		public readonly string Text;
		public readonly string TextHtml;
		public readonly string VariableName;
		public readonly string OtherSpecVariableName;
		public readonly Decimal? Coding;
		public readonly Decimal? Score;
		public readonly Boolean IsValid;
		public readonly Boolean? Bold;
		public readonly Boolean? Header;
		public readonly Boolean? CheckAll;
		public readonly Boolean? Exclusive;
		public readonly Boolean? OtherSpec;
		public readonly Boolean? DoNotRandom;

		public AnswerPart(string inText)
		{
			// The "@@_@@" markers are removed for parsing, yet when no tag is found Text keeps the
			// untouched input.
			var strippedText = inText.Replace(@"@@_@@", string.Empty);
			var splittedItems = Splitter.Matches(strippedText);
			if (splittedItems.Count == 0) // no compoundText
			{
				Text = inText;
			}
			else
			{
				inText = strippedText;
				// Example: "Yes [C] 1 [V] q1 [B] on" gives Text "Yes " (untrimmed), Coding 1,
				// VariableName "q1" and Bold true; each value runs up to the next tag and is
				// trimmed.
				Text = inText.Substring(0, splittedItems[0].Index);
				for (int i = 0; i < splittedItems.Count; i++)
				{
					string value;
					if (i == splittedItems.Count - 1) // last one
						value = inText.Substring(splittedItems[i].Index + splittedItems[i].Length).Trim();
					else
						value = inText.Substring(splittedItems[i].Index + splittedItems[i].Length, splittedItems[i + 1].Index - splittedItems[i].Index - splittedItems[i].Length).Trim();

					var splittedItem = splittedItems[i];
					// Only the first letter picks the field, so [CX] acts as [C]; [OS] is the one
					// tag whose second letter counts, and letters without a case are ignored.
					char variableId = char.ToUpper(splittedItem.Groups[0].Value[1]);
					switch (variableId)
					{
						case 'P': break;		// Probing
						case 'Q': break;		// Opening

						case 'U': // Unique
						case 'W':	// Warning
							break;

						case 'C': // Coding
							long coding;
							// Parsed as a whole number, so "1.5" leaves Coding null.
							if (long.TryParse(value, out coding))
								Coding = coding;
							break;

						// Variable
						case 'V':
							VariableName = value;
							break;

						// HTML text
						case 'H':
							TextHtml = value;
							break;
						
							// Score
						case 'S':
							decimal score;
							if (decimal.TryParse(value, out score))
								Score = score;
							break;

							// Check All
						case 'A':
							// Flags become true only for "on" in any case; any other value sets
							// them false rather than leaving them null.
							CheckAll = value.ToUpper() == "ON";
							break;

						// O - other specify, OS - other specity variable name
						case 'O':
							if (splittedItem.Groups[0].Value.Length == 4) // OS
							{
								if (char.ToUpper(splittedItem.Groups[0].Value[2]) == 'S')
									OtherSpecVariableName = value;
							}
							else
								OtherSpec = value.ToUpper() == "ON";
							break;

						// Exclude from othres
						case 'X':
							this.Exclusive = value.ToUpper() == "ON";
							break;

						// Header
						case 'T':
							this.Header = value.ToUpper() == "ON";
							break;

						// Bold
						case 'B':
							this.Bold = value.ToUpper() == "ON";
							break;

						// DoNo Random
						case 'R':
							DoNotRandom = value.ToUpper() == "ON";
							break;

					}
				}
			}
			// Input that starts with a tag leaves Text empty, which makes IsValid false.
			IsValid = !String.IsNullOrEmpty(Text);
		}

		public AnswerPart(string inText, string inVariableName, string inTextHtml, decimal? inCoding, decimal? inScore)
		{
			Text = inText;
			TextHtml = inTextHtml;
			VariableName = inVariableName;
			Coding = inCoding;
			Score = inScore;
			IsValid = !String.IsNullOrEmpty(Text);
		}

		/// <summary>
		/// Matches one or two word characters in square brackets, unless the '[' follows a
		/// backslash.
		/// </summary>
		private static readonly Regex Splitter = new Regex(@"(?<!\\)(\[\w\w?\])", RegexOptions.Compiled);
	}
}
