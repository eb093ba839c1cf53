/*
 * Records, per chapter ID, the iteration values that have been entered, each kept in a
 * LinkedHashSet. A chapter's set is created the first time it is requested, and callers then add
 * to that same stored instance. The whole map can be written to XML as EI elements (a CI chapter
 * ID followed by IT values) and read back with FromXmlElement, which replaces the current
 * contents. Print gives a plain-text dump of the same data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Linq;
using System.Text;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
  public class EnteredIterations
  {
    Dictionary<int, LinkedHashSet<string>> mEnteredIterations;

    public EnteredIterations()
    {
      mEnteredIterations = new Dictionary<int, LinkedHashSet<string>>();
    }

    public void ClearEnteredIterations()
    {
      // Each set is emptied before the map is dropped, so sets that callers got earlier from
      // GetEnteredIterations are cleared too, not just detached.
      foreach (LinkedHashSet<string> lIterations in mEnteredIterations.Values)
      {
        lIterations.Clear();
      }
      mEnteredIterations.Clear();
    }


    /// <summary>
    /// A missing chapter gets a new empty set stored under its ID, so the returned set is the live
    /// one and additions to it persist.
    /// </summary>
    public LinkedHashSet<string> GetEnteredIterations(int inChapterID)
    {
      LinkedHashSet<string> lResult = null;
      if (!mEnteredIterations.TryGetValue(inChapterID, out lResult))
      {
        lResult = new LinkedHashSet<string>();
        mEnteredIterations[inChapterID] = lResult;
      }
      return lResult;
    }

    /// <summary>
    /// Counts chapters, including those whose sets are empty, for example ones only ever requested.
    /// </summary>
    public int Count
    {
      get
      {
        return mEnteredIterations.Count;
      }
    }

    public void ToXmlElement(XmlDocument document, XmlElement element)
    {
      foreach (var lPair in mEnteredIterations)
      {
        LinkedHashSet<string> lIterations = lPair.Value;
        // Empty sets are not written, so after a round trip through XML those chapters disappear
        // and Count can drop.
        if (lIterations != null && lIterations.Count > 0)
        {
          // Output shape for chapter 5 with one value "a": <EI><CI>5</CI><IT>a</IT></EI>, appended
          // under the given element.
          XmlElement lEnteredIterations = document.CreateElement("EI");
          {
            XmlElement lChapterID = document.CreateElement("CI");
            lChapterID.InnerText = lPair.Key.ToString();
            lEnteredIterations.AppendChild(lChapterID);

            foreach (string str in lIterations)
            {
              XmlElement lIterationTag = document.CreateElement("IT");
              lIterationTag.InnerText = str;
              lEnteredIterations.AppendChild(lIterationTag);
            }
          }
          element.AppendChild(lEnteredIterations);
        }
      }
    }

    public void FromXmlElement(XmlElement element)
    {
      // Any existing data is discarded before loading.
      mEnteredIterations.Clear();
      XmlNodeList lOuter = element.ChildNodes;
      for (int i = 0; i < lOuter.Count; i++)
      {
        if (lOuter[i].ParentNode == element)
        {
          // Every element child is read as an entry, whatever its name.
          if (lOuter[i].NodeType == XmlNodeType.Element)
          {
            XmlNodeList lInner = (lOuter[i] as XmlElement).ChildNodes;
            // An entry with no CI element is stored under chapter -1. If there are several CI
            // elements, the last one wins.
            int lChapterID = -1;
            LinkedHashSet<string> lIterations = new LinkedHashSet<string>();
            for (int j = 0; j < lInner.Count; j++)
            {
              if (lInner[j].NodeType == XmlNodeType.Element && lInner[j].ParentNode == lOuter[i])
              {
                if (lInner[j].Name == "CI")
                {
                  // Convert.ToInt32 throws a FormatException on non-numeric text, which aborts the
                  // load after the map has already been cleared.
                  lChapterID = Convert.ToInt32(lInner[j].InnerText);
                }
                else if (lInner[j].Name == "IT")
                {
                  lIterations.Add(lInner[j].InnerText);
                }
              }
            }
            // A later entry with the same chapter ID replaces the earlier one instead of merging
            // with it.
            mEnteredIterations[lChapterID] = lIterations;
          }
        }
      }
    }

    public string Print()
    {
      StringBuilder lSb = new StringBuilder();
      foreach (var pair in mEnteredIterations)
      {
        // Each chapter appears on one line with its ID, followed by its values, each bracketed and
        // tab-prefixed, and ends with CRLF.
        lSb.AppendFormat("ChapterID[{0}]:\r\n ", pair.Key);
        foreach (var iterationValue in pair.Value)
        {
          lSb.AppendFormat("\t[{0}] ", iterationValue);
        }
        lSb.Append("\r\n");
      }
      return lSb.ToString();
    }

  }
}
