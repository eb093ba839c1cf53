using System;
using System.Collections.Generic;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// Holds the script timers of an interview (see ITimers) keyed by upper-cased name, so lookups
	/// ignore case, and marks its owner dirty on every change, so the timers resume with the
	/// interview.
	/// </summary>
	public class TimersInfo
	{
		public class TimerInfo
		{
			public string Key;
			public int TimeoutMS;
			public bool Reactivate;
			public bool Enabled;
		}

		public TimersInfo(IDirty inDirty)
		{
			mDirty = inDirty;
		}

		private IDirty mDirty;
		private Dictionary<string, TimerInfo> mTimers = new Dictionary<string, TimerInfo>();

		public TimerInfo[] GetAllTimers()
		{
			TimerInfo[] outTimers = new TimerInfo[mTimers.Count];
			mTimers.Values.CopyTo(outTimers, 0);
			return outTimers;
		}

		public TimerInfo GetTimer(string inName)
		{
			TimerInfo outTimer;
			mTimers.TryGetValue(inName.ToUpper(), out outTimer);
			return outTimer;
		}

		/// <summary>
		/// A null inValue removes the entry.
		/// </summary>
		public void SetTimer(string inName, TimerInfo inValue)
		{
			inName = inName.ToUpper();
			if (inValue == null)
			{
				mTimers.Remove(inName);
			}
			else
			{
				mTimers[inName] = inValue;
			}
			mDirty.SetDirty();
		}

		#region HasData
		public bool HasData
		{
			get
			{
				return mTimers != null && mTimers.Count > 0;
			}
		}
		#endregion

		#region FromXmlElement
		/// <summary>
		/// Reads the "T" entries ToXMLElement writes; entries without a key are dropped.
		/// </summary>
		public void FromXmlElement(XmlElement inMainElement)
		{
			XmlNodeList childNodes = inMainElement.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i].Name != "T")
					continue;
				XmlNodeList timerChildNodes = childNodes[i].ChildNodes;
				TimerInfo theInfo = new TimerInfo();
				for (int j = 0; j < timerChildNodes.Count; j++)
				{
					string theValue = timerChildNodes[j].InnerText;
					switch (timerChildNodes[j].Name)
					{
						case "K": theInfo.Key = theValue; break;
						case "TO": theInfo.TimeoutMS = XmlConvert.ToInt32(theValue); break;
						case "R": theInfo.Reactivate = XmlConvert.ToBoolean(theValue); break;
						case "E": theInfo.Enabled = XmlConvert.ToBoolean(theValue); break;
					}
				}
				if (!string.IsNullOrEmpty(theInfo.Key))
				{
					mTimers[theInfo.Key.ToUpper()] = theInfo;
				}
			}
		}
		#endregion

		#region ToXMLElement
		public void ToXMLElement(XmlDocument inDocument, XmlElement ioMainElem)
		{
			foreach (TimerInfo theTimer in mTimers.Values)
			{
				XmlElement timerElem = inDocument.CreateElement("T");
				AppendValue(inDocument, timerElem, "K", theTimer.Key);
				AppendValue(inDocument, timerElem, "TO", XmlConvert.ToString(theTimer.TimeoutMS));
				AppendValue(inDocument, timerElem, "R", XmlConvert.ToString(theTimer.Reactivate));
				AppendValue(inDocument, timerElem, "E", XmlConvert.ToString(theTimer.Enabled));
				ioMainElem.AppendChild(timerElem);
			}
		}

		private static void AppendValue(XmlDocument inDocument, XmlElement inParent, string inName, string inValue)
		{
			XmlElement valueElem = inDocument.CreateElement(inName);
			valueElem.InnerText = inValue;
			inParent.AppendChild(valueElem);
		}
		#endregion
	}
}
