/*
 * Records pairs of old and new survey version numbers and converts an array of them to and from
 * XML. Each pair is written as an LC element with OSV and NSV children. Reading treats any child
 * element as a pair, whatever its name, and keeps the document order.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
	public class LocalChangeLog
	{
		public int OldSurveyVersion;
		public int NewSurveyVersion;

		#region ToXmlElement
		public static void ToXmlElement(XmlDocument ioDocument, XmlElement ioElement, LocalChangeLog[] inLog)
		{
			// A null array writes nothing.
			if (inLog != null)
			{
				foreach(LocalChangeLog log in inLog)
				{
					XmlElement lcXML = ioDocument.CreateElement("LC");

					XmlElement oldSVXML = ioDocument.CreateElement("OSV");
					oldSVXML.InnerText = log.OldSurveyVersion.ToString();
					lcXML.AppendChild(oldSVXML);

					// Reuses the same variable for the NSV element.
					oldSVXML = ioDocument.CreateElement("NSV");
					oldSVXML.InnerText = log.NewSurveyVersion.ToString();
					lcXML.AppendChild(oldSVXML);
					
					ioElement.AppendChild(lcXML);
				}
				
			}
		}
		#endregion

		#region FromXmlElement
		public static LocalChangeLog[] FromXmlElement(XmlElement element)
		{
			List<LocalChangeLog> outLog = new List<LocalChangeLog>();
			XmlNodeList list = element.ChildNodes;
			for (int gnc = 0; gnc < list.Count; gnc++)
			{
				if (list[gnc].ParentNode != element)
					continue;
				if (list[gnc].NodeType != XmlNodeType.Element)
					continue;
				XmlElement gElem = list[gnc] as XmlElement;
				XmlNodeList gnlist = gElem.ChildNodes;
				LocalChangeLog changeLog = new LocalChangeLog();
				// Unknown children are skipped, a missing OSV or NSV leaves 0, and non-numeric
				// text makes Convert.ToInt32 throw.
				for (int i = 0; i < gnlist.Count; i++)
				{
					if (gnlist[i].NodeType != XmlNodeType.Element)
						continue;
					if (gnlist[i].ParentNode != list[gnc])
						continue;
					if (gnlist[i].Name == "OSV")
					{
						changeLog.OldSurveyVersion = Convert.ToInt32(gnlist[i].InnerText);
					}
					else if (gnlist[i].Name == "NSV")
					{
						changeLog.NewSurveyVersion = Convert.ToInt32(gnlist[i].InnerText);
					}
				}
				outLog.Add(changeLog);
			}
			return outLog.ToArray();
		}
		#endregion

	}
}
