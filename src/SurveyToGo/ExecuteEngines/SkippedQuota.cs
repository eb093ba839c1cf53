using System;
using System.Collections.Generic;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// A quota (bucket) whose exceed action the interviewer skipped in this interview, so it is
	/// not raised again when the interview goes on or resumes.
	/// </summary>
	public class SkippedQuota
	{
		public int BucketID;

		#region ToXmlElement
		public static void ToXmlElement(XmlDocument inDocument, XmlElement ioElement, Dictionary<int, SkippedQuota> inQuotas)
		{
			if (inQuotas != null)
			{
				foreach (KeyValuePair<int, SkippedQuota> kvp in inQuotas)
				{
					XmlElement quotaXML = inDocument.CreateElement("SQ");

					XmlElement bucketIDXML = inDocument.CreateElement("BI");
					bucketIDXML.InnerText = kvp.Value.BucketID.ToString();
					quotaXML.AppendChild(bucketIDXML);

					ioElement.AppendChild(quotaXML);
				}
			}
		}
		#endregion

		#region FromXmlElement
		public static Dictionary<int, SkippedQuota> FromXmlElement(XmlElement inElement)
		{
			Dictionary<int, SkippedQuota> outQuotas = new Dictionary<int, SkippedQuota>();
			XmlNodeList list = inElement.ChildNodes;
			for (int gnc = 0; gnc < list.Count; gnc++)
			{
				if (list[gnc].NodeType != XmlNodeType.Element)
					continue;
				XmlNodeList gnlist = list[gnc].ChildNodes;
				SkippedQuota quota = new SkippedQuota();
				for (int i = 0; i < gnlist.Count; i++)
				{
					if (gnlist[i].NodeType != XmlNodeType.Element)
						continue;
					if (gnlist[i].Name == "BI")
					{
						quota.BucketID = Convert.ToInt32(gnlist[i].InnerText);
					}
				}
				outQuotas[quota.BucketID] = quota;
			}
			return outQuotas;
		}
		#endregion
	}
}
