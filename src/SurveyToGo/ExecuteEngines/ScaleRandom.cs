using System;
using System.Collections.Generic;
using System.Xml;
using SurveyToGo.Logic;

namespace SurveyToGo.ExecuteEngines
{
	using Utils = SurveyToGo.Logic.Utils;

	/// <summary>
	/// Stores the shuffled order of one scale, keyed by the scale id, so every question that
	/// shares the scale shows its answers in the same order.
	/// </summary>
	public class ScaleRandom
	{
		public int ScaleID;
		public int[] RandomArray;
		public bool GroupRandom;

		#region ToXmlElement
		public static void ToXmlElement(XmlDocument inDocument, XmlElement ioElement, Dictionary<int, ScaleRandom> inRandom)
		{
			if (inRandom != null)
			{
				foreach (KeyValuePair<int, ScaleRandom> kvp in inRandom)
				{
					ScaleRandom random = kvp.Value;
					XmlElement randomXML = inDocument.CreateElement("SR");

					XmlElement scaleIDXML = inDocument.CreateElement("SI");
					scaleIDXML.InnerText = random.ScaleID.ToString();
					randomXML.AppendChild(scaleIDXML);

					XmlElement randomArrayXML = inDocument.CreateElement("RA");
					randomArrayXML.InnerText = Utils.IntArrayToString(random.RandomArray);
					randomXML.AppendChild(randomArrayXML);

					XmlElement groupRandomXML = inDocument.CreateElement("GR");
					groupRandomXML.InnerText = XmlConvert.ToString(random.GroupRandom);
					randomXML.AppendChild(groupRandomXML);

					ioElement.AppendChild(randomXML);
				}
			}
		}
		#endregion

		#region FromXmlElement
		public static Dictionary<int, ScaleRandom> FromXmlElement(XmlElement inElement)
		{
			Dictionary<int, ScaleRandom> outRandom = new Dictionary<int, ScaleRandom>();
			XmlNodeList list = inElement.ChildNodes;
			for (int gnc = 0; gnc < list.Count; gnc++)
			{
				if (list[gnc].NodeType != XmlNodeType.Element)
					continue;
				XmlElement gElem = list[gnc] as XmlElement;
				XmlNodeList gnlist = gElem.ChildNodes;
				ScaleRandom random = new ScaleRandom();
				for (int i = 0; i < gnlist.Count; i++)
				{
					if (gnlist[i].NodeType != XmlNodeType.Element)
						continue;
					if (gnlist[i].Name == "SI")
					{
						random.ScaleID = Convert.ToInt32(gnlist[i].InnerText);
					}
					else if (gnlist[i].Name == "RA")
					{
						random.RandomArray = Utils.StringToIntArray(gnlist[i].InnerText);
					}
					else if (gnlist[i].Name == "GR")
					{
						random.GroupRandom = XmlConvert.ToBoolean(gnlist[i].InnerText);
					}
				}
				outRandom[random.ScaleID] = random;
			}
			return outRandom;
		}
		#endregion
	}
}
