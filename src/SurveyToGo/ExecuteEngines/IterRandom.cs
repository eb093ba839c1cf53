/*
 * Stores a saved random order as an int array for each iteration chapter, and writes and reads a
 * dictionary of them as XML. Entries are keyed by CreateChapterKey, which turns chapter ID 7 into
 * "C_7". FromXmlElement rebuilds the keys that way, while ToXmlElement ignores the dictionary keys
 * and writes only the chapter ID and the array text produced by Utils.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SurveyToGo.Logic;

namespace SurveyToGo.ExecuteEngines
{
	using Utils = SurveyToGo.Logic.Utils;

	public class IterRandom
	{
		public int IterationChapterID;
		public int[] RandomArray;

		#region ToXmlElement
		/// <summary>
		/// A null dictionary writes nothing; each entry becomes an IR element with ICI and RA
		/// children.
		/// </summary>
		public static void ToXmlElement(XmlDocument document, XmlElement element, Dictionary<string, IterRandom> inRandom)
		{
			if (inRandom != null)
			{
				foreach (KeyValuePair<string, IterRandom> kvp in inRandom)
				{
					IterRandom random = kvp.Value;
					XmlElement randomXML = document.CreateElement("IR");

					XmlElement iterationChapterIDXML = document.CreateElement("ICI");
					iterationChapterIDXML.InnerText = random.IterationChapterID.ToString();
					randomXML.AppendChild(iterationChapterIDXML);

					XmlElement randomArrayXML = document.CreateElement("RA");
					randomArrayXML.InnerText = Utils.IntArrayToString(random.RandomArray);
					randomXML.AppendChild(randomArrayXML);

					element.AppendChild(randomXML);
				}

			}
		}
		#endregion

		private string GetKey()
		{
			return CreateChapterKey(this.IterationChapterID);
		}

		#region FromXmlElement
		public static Dictionary<string, IterRandom> FromXmlElement(XmlElement element)
		{
			Dictionary<string, IterRandom> outRandom =
				new Dictionary<string, IterRandom>();
			XmlNodeList list = element.ChildNodes;
			for (int gnc = 0; gnc < list.Count; gnc++)
			{
				if (list[gnc].ParentNode != element)
					continue;
				// Every child element is read as an entry, whatever its name. Unrecognized
				// grandchildren are ignored, and a missing ICI leaves chapter ID 0, which gives
				// key "C_0".
				if (list[gnc].NodeType != XmlNodeType.Element)
					continue;
				XmlElement gElem = list[gnc] as XmlElement;
				XmlNodeList gnlist = gElem.ChildNodes;
				IterRandom random = new IterRandom();
				for (int i = 0; i < gnlist.Count; i++)
				{
					if (gnlist[i].NodeType != XmlNodeType.Element)
						continue;
					if (gnlist[i].ParentNode != list[gnc])
						continue;
					if (gnlist[i].Name == "ICI")
					{
						// Convert.ToInt32 throws on non-numeric text.
						random.IterationChapterID =
							Convert.ToInt32(gnlist[i].InnerText);
					}
					else if (gnlist[i].Name == "RA")
					{
						random.RandomArray = Utils.StringToIntArray(gnlist[i].InnerText);
					}
				}
				// Two entries with the same chapter ID make Add throw ArgumentException.
				outRandom.Add(random.GetKey(), random);
			}
			return outRandom;
		}
		#endregion


		internal static string CreateChapterKey(int inChapterID)
		{
			return "C_" + inChapterID.ToString();
		}
	}
}
