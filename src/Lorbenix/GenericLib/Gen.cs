/*
 * Splits delimited text into int or string arrays and reads guids without throwing. Parsing
 * failures are skipped or reported through a bool, and duplicate values are dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Lorbenix.GenericLib
{
	public static class Gen
	{
		public static readonly char[] kDeparatetor = new char[] { ';', ',', ' ', '\r', '\n' };

		//--

		[DebuggerHidden]
		public static bool TryParseGuid(string inString, out Guid outGuid)
		{
			bool bOK = false;

			outGuid = Guid.Empty;
			try
			{
				if (!string.IsNullOrEmpty(inString) &&
					inString.Length >= 32 && inString.Length < 40 && inString.Contains("-"))
				{
					outGuid = new Guid(inString);
					bOK = true;
				}
			}
			catch
			{
			}
			return bOK;
		}

		//--

		public static int[] ConvertToIntArray(string inString, char[] inSeparator)
		{
			List<int> outVals = new List<int>();
			if ((inSeparator == null) || (inSeparator.Length == 0))
			{
				inSeparator = kDeparatetor;
			}
			foreach (string s1 in inString.Split(inSeparator))
			{
				int i1;
				// Pieces that are not integers are skipped; duplicates are dropped, keeping
				// first-seen order.
				if (int.TryParse(s1.Trim(), out i1) && !outVals.Contains(i1))
				{
					outVals.Add(i1);
				}
			}
			return outVals.ToArray();
		}

		//--

		public static string[] ConvertToStringArray(string inString, char[] inSeparator)
		{
			List<string> outVals = new List<string>();
			if ((inSeparator == null) || (inSeparator.Length == 0))
			{
				// The default omits the space, so text with spaces stays in one piece; empty
				// pieces such as the middle of "a,,b" are kept once as "".
				inSeparator = new char[] { ';', ',', '\r', '\n' };
			}
			foreach (string s1 in inString.Trim().Split(inSeparator))
			{
				if (!outVals.Contains(s1.Trim()))
				{
					outVals.Add(s1.Trim());
				}
			}
			return outVals.ToArray();
		}

		//--

		public static int[] ConverRangeToIntArray(string inString)
		{
			System.Collections.Generic.Net20.HashSet20<int> outHS = new System.Collections.Generic.Net20.HashSet20<int>();
			foreach (string s0 in inString.Split(new char[]{','}))
			{
				// A piece holding a hyphen is taken as a range: "5-3" gives 3, 4 and 5. A lone
				// "-3" also lands here, and its empty left part fails to parse, so it is skipped.
				if (s0.IndexOf("-") != -1)
				{
					string[] rArr = s0.Split(new char[] { '-' });
					int i0, i1;
					if (int.TryParse(rArr[0].Trim(), out i0) && int.TryParse(rArr[1].Trim(), out i1))
					{
						//A-B can be B-A
						if (i1 < i0)
						{
							int tmp = i0;
							i0 = i1;
							i1 = tmp;
						}
						for (int i2 = i0; i2 <= i1; i2++)
						{
							outHS.Add(i2);
						}
					}
				}
				else
				{
					int i1;
					if (int.TryParse(s0.Trim(), out i1) && !outHS.Contains(i1))
					{
						outHS.Add(i1);
					}
				}
			}
			return outHS.ToArray();		
		}

	}
}
