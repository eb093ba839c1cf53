/*
 * Holds named file-monitor settings (path, filter, enabled flag, key) keyed by the upper-cased
 * name, and reads and writes them as XML. Lookups, updates and removals all upper-case the name
 * first, so names match regardless of case. Each SetMonitor call marks the shared IDirty owner as
 * changed; loading from XML does not. FromXmlElement accepts both short and long element names,
 * while ToXMLElement writes only the short ones.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
	public class FileMonitorsInfo
	{
		public class FileMonitorInfo
		{
			public string Path;
			public string Filter;
			public bool Enabled;
			public string Key;
		}

		/// <summary>
		/// inDirty must not be null once SetMonitor is used, because every call reaches SetDirty.
		/// </summary>
		public FileMonitorsInfo(IDirty inDirty)
		{
			mDirty = inDirty;
		}

		private IDirty mDirty;
		private Dictionary<string, FileMonitorInfo> mMonitors = new Dictionary<string, FileMonitorInfo>();

		/// <summary>
		/// Returns a new array, so resizing or replacing its slots does not change the collection,
		/// though the FileMonitorInfo objects themselves are shared.
		/// </summary>
		public FileMonitorInfo[] GetAllMonitors()
		{
			FileMonitorInfo[] outMonitors = new FileMonitorInfo[mMonitors.Count];
			mMonitors.Values.CopyTo(outMonitors, 0);
			return outMonitors;
		}

		public bool HasMonitor(string name)
		{
			name = name.ToUpper();
			return mMonitors.ContainsKey(name);
		}

		public FileMonitorInfo GetMonitor(string name)
		{
			name = name.ToUpper();
			if (mMonitors.ContainsKey(name))
			{
				return mMonitors[name];
			}
			
			return null;
		}

		/// <summary>
		/// A null value removes the entry if it exists; otherwise the entry is added or replaced.
		/// SetDirty runs in every case, even when there was nothing to remove.
		/// </summary>
		public void SetMonitor(string name, FileMonitorInfo value)
		{
			name = name.ToUpper();
			if (value == null)
			{
				if (mMonitors.ContainsKey(name))
				{
					mMonitors.Remove(name);
				}
			}
			else
			{
				mMonitors[name] = value;
			}
			mDirty.SetDirty();
		}



		#region HasData
		public bool HasData
		{
			get
			{
				return mMonitors != null && mMonitors.Count > 0;
			}
		}
		#endregion

		#region FromXmlElement
		public void FromXmlElement(XmlElement mainElement)
		{
			XmlNodeList childNodes = mainElement.ChildNodes;
			int siz = childNodes.Count;

			for (int i = 0; i < siz; i++)
			{
				if (childNodes[i].ParentNode != mainElement)
					continue;
				// Only child elements named FM or FileMonitor are read; other nodes are ignored.
				if (childNodes[i].Name != "FM"
					&& childNodes[i].Name != "FileMonitor")
					continue;
				XmlElement fileMonitorElem = childNodes[i] as XmlElement;
				XmlNodeList fileMonitorChildNodes = fileMonitorElem.ChildNodes;
				int fmSize = fileMonitorChildNodes.Count;
				FileMonitorInfo theInfo = new FileMonitorsInfo.FileMonitorInfo();
				string theKey = string.Empty;
				// Unknown child elements are skipped, and a field missing from the XML keeps its
				// default: null strings and Enabled false.
				for (int j = 0; j < fmSize; j++)
				{
					if (fileMonitorChildNodes[j].ParentNode != fileMonitorElem)
						continue;
					if (fileMonitorChildNodes[j].Name == "K"
						|| fileMonitorChildNodes[j].Name == "Key")
					{
						theKey = theInfo.Key = fileMonitorChildNodes[j].InnerText;
					}
					else if (fileMonitorChildNodes[j].Name == "P"
						|| fileMonitorChildNodes[j].Name == "Path")
					{
						theInfo.Path = fileMonitorChildNodes[j].InnerText;
					}
					else if (fileMonitorChildNodes[j].Name == "F"
						|| fileMonitorChildNodes[j].Name == "Filter")
					{
						theInfo.Filter = fileMonitorChildNodes[j].InnerText;
					}
					else if (fileMonitorChildNodes[j].Name == "E"
						|| fileMonitorChildNodes[j].Name == "Enabled")
					{
						// XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws
						// FormatException on other text, which stops the load.
						theInfo.Enabled =
							XmlConvert.ToBoolean(fileMonitorChildNodes[j].InnerText);
					}
				}
				// A monitor with no key, or an empty key, is dropped. Existing entries are not
				// cleared first, so a key that matches one already present, ignoring case, makes
				// Add throw ArgumentException.
				if (theKey != string.Empty)
				{
					mMonitors.Add(theKey.ToUpper(), theInfo);
				}
			}

		}
		#endregion

		#region ToXMLElement
		public void ToXMLElement(XmlDocument document, XmlElement mainElem)
		{
			// Writes each monitor's Key field, not the dictionary name. A monitor stored under a
			// name different from its Key is reloaded under its Key.
			foreach (KeyValuePair<string, FileMonitorInfo> theMonitor in mMonitors)
			{
				XmlElement FMElem = document.CreateElement("FM");

				XmlElement keyElem = null;
				keyElem = document.CreateElement("K");
				keyElem.InnerText = theMonitor.Value.Key;
				FMElem.AppendChild(keyElem);

				keyElem = document.CreateElement("P");
				keyElem.InnerText = theMonitor.Value.Path;
				FMElem.AppendChild(keyElem);

				keyElem = document.CreateElement("F");
				keyElem.InnerText = theMonitor.Value.Filter;
				FMElem.AppendChild(keyElem);

				keyElem = document.CreateElement("E");
				// XmlConvert writes "true" or "false", which FromXmlElement reads back.
				keyElem.InnerText = XmlConvert.ToString(theMonitor.Value.Enabled);
				FMElem.AppendChild(keyElem);

				mainElem.AppendChild(FMElem);

			}
		}
		#endregion


	}

}
