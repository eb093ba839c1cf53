/*
 * List entry for an autocomplete list, holding display text, an integer and a string identifier,
 * and an optional tag. Items compare against plain strings by their text, and ToString returns
 * that text.
 */
using System;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.Pocket
{
	public class AutoCompleListItem : Control, IComparable
	{
		/// <summary>
		/// These public fields hide Control's Text and Tag, so code treating the item as a Control
		/// sees different values.
		/// </summary>
		public string Text;
		public int IntID;
		private string mTextID;
		public object Tag;

		public AutoCompleListItem(string inText, int inID) : this(inText, inID, null)
		{
		}

		public AutoCompleListItem(string inText, string inID) : this(inText, inID, null)
		{
		}

		public AutoCompleListItem(string inText, string inID,object inTag)
		{
			Text = inText;
			mTextID = inID;
			Tag = inTag;
			// Items given a string ID have IntID -1.
			IntID = -1;
		}

		public AutoCompleListItem(string inText, int inID, object inTag)
		{
			Text = inText;
			IntID = inID;
			// An integer ID is also stored as text, so 42 gives TextID "42".
			mTextID = inID.ToString();
			Tag = inTag;
		}


		public AutoCompleListItem(string inText)
		{
			// This constructor leaves TextID null and IntID 0.
			Text = inText;
		}

		public string TextID
		{
			get { return mTextID; }
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// Anything other than a string, including another item, compares as -1.
			int RetVal = -1;
			if (obj is string)
			{
				RetVal = Text.CompareTo(obj.ToString());
			}

			return RetVal;
		}

		#endregion

		public override string ToString()
		{
			return Text;
		}

	}
}
