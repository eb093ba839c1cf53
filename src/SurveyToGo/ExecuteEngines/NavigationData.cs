/*
 * Keeps a stack of navigation events (page index and iteration value) with the newest on top. Its
 * pop and peek return null rather than throwing when the stack is empty. ToXmlElement writes
 * events oldest first and FromXmlElement pushes them in document order, so a save followed by a
 * load keeps the same top. Loading accepts short and long tag names, plus an integer
 * iteration-index form that it turns into the string value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
	public class NavigationData
	{
		private Stack<NavigationEvent> mNavigationEvents = new Stack<NavigationEvent>();

		/// <summary>
		/// Enumerating a Stack runs from top to bottom, so the newest event prints first; an empty
		/// stack prints "&lt;EMPTY&gt;".
		/// </summary>
		public string Print()
		{
			StringBuilder sb = new StringBuilder();
			if (mNavigationEvents != null && mNavigationEvents.Count > 0)
			{
				foreach (NavigationEvent navEvent in mNavigationEvents)
				{
					sb.Append(navEvent.Print());
					sb.Append("\r\n");
				}
			}
			else
				sb.Append("<EMPTY>");
			return sb.ToString();
		}

		public void ClearAll()
		{
			mNavigationEvents.Clear();
		}

		public void PushNavigationEvent(NavigationEvent navEvent)
		{
			mNavigationEvents.Push(navEvent);
		}

		public bool IsEmpty
		{
			get
			{
				return mNavigationEvents == null || mNavigationEvents.Count == 0;
			}
		}

		public NavigationEvent PopNavigationEvent()
		{
			NavigationEvent outEvent = null;
			if (mNavigationEvents.Count > 0)
			{
				outEvent = mNavigationEvents.Pop();
			}
			return outEvent;
		}

		public NavigationEvent PeekNavigationEvent()
		{
			NavigationEvent outEvent = null;
			if (mNavigationEvents.Count > 0)
			{
				outEvent = mNavigationEvents.Peek();
			}
			return outEvent;
		}

		#region ToXmlElement
		public void ToXmlElement(XmlDocument document, XmlElement element)
		{
			if (mNavigationEvents != null)
			{
				NavigationEvent[] navEvents = mNavigationEvents.ToArray();
				// ToArray lists the top first, so walking it backwards writes the oldest first.
				// For example, pushes A, B, C give the array C,B,A and the XML A,B,C.
				for (int i = navEvents.Length - 1; i >= 0; i--)
				{
					NavigationEvent navEvent = navEvents[i];
					XmlElement eventXML = document.CreateElement("NE");

					XmlElement pageIndexXML = document.CreateElement("PI");
					pageIndexXML.InnerText = navEvent.PageIndex.ToString();
					eventXML.AppendChild(pageIndexXML);

					XmlElement iterationValueXML = document.CreateElement("IV");
					iterationValueXML.InnerText = navEvent.IterationValue.ToString();
					eventXML.AppendChild(iterationValueXML);

					element.AppendChild(eventXML);
				}

			}
		}
		#endregion

		#region FromXmlElement
		public void FromXmlElement(XmlElement element)
		{
			// Replaces any current events rather than adding to them.
			mNavigationEvents = new Stack<NavigationEvent>();
			XmlNodeList list = element.ChildNodes;
			for (int gnc = 0; gnc < list.Count; gnc++)
			{
				if (list[gnc].ParentNode != element)
					continue;
				if (list[gnc].NodeType != XmlNodeType.Element)
					continue;
				XmlElement gElem = list[gnc] as XmlElement;
				XmlNodeList gnlist = gElem.ChildNodes;
				NavigationEvent ne = new NavigationEvent();
				for (int i = 0; i < gnlist.Count; i++)
				{
					if (gnlist[i].NodeType != XmlNodeType.Element)
						continue;
					if (gnlist[i].ParentNode != list[gnc])
						continue;
					if (gnlist[i].Name == "PI" || gnlist[i].Name == "PageIndex")
					{
						int pageIndex;
						// Text that does not parse leaves PageIndex at its default of -1.
						if (int.TryParse(gnlist[i].InnerText, out pageIndex))
						{
							ne.PageIndex = pageIndex;
						}
					}
					else if ((gnlist[i].Name == "II" || gnlist[i].Name == "IterationIndex"))
					{
						int iterationIndex;
						// An iteration index of -1, or text that does not parse, maps to an empty
						// value; 3 becomes "3".
						if (int.TryParse(gnlist[i].InnerText, out iterationIndex) && iterationIndex != -1)
						{
							ne.IterationValue = iterationIndex.ToString();
						}
						else
						{
							ne.IterationValue = string.Empty;
						}
					}
					else if ((gnlist[i].Name == "IV" || gnlist[i].Name == "IterationValue"))
					{
						// If both the index form and IV appear, whichever comes later in the
						// element wins.
						ne.IterationValue = gnlist[i].InnerText;
					}
				}
				mNavigationEvents.Push(ne);
			}
		}
		#endregion

		/// <summary>
		/// Matches with NavigationEvent.Equals, meaning equal page index and iteration value, not
		/// the same object.
		/// </summary>
		public bool IsEventInStack(NavigationEvent inEvent)
		{
			bool outBool = false;
			foreach (NavigationEvent ne in mNavigationEvents)
			{
				if (ne.Equals(inEvent))
				{
					outBool = true;
					break;
				}
			}
			return outBool;
		}
	}
}
