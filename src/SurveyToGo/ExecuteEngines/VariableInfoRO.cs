/*
 * Stores named DVar variables in a dictionary whose key matching is fixed at construction, either
 * exact or case-insensitive under the invariant culture. The constructors fill it from another
 * IVariablesRO, a NameValueCollection or a string dictionary. FromXmlElement merges more entries
 * in, and ToXMLElement writes them out in the short tag form that FromXmlElement also reads. A
 * lookup by indexer or GetValue never fails on a missing name; it yields a fresh DVar.Create()
 * value, so IsDefined is how to tell an absent name from a stored one.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.CodeDom.Compiler;

using SurveyToGo.UserLogic.Interfaces;


namespace SurveyToGo.ExecuteEngines
{
    /// <summary>
    /// Read only implementation of of IVariablesRO
    /// </summary>
    /// 
    public class VariableInfoRO : IVariablesRO, IEnumerable<KeyValuePair<string, DVar>>
    {

        //******************************************************
        // Protected
        //******************************************************		
        protected Dictionary<string, DVar> mCustomVariables;

        //******************************************************
        // Ctor
        //******************************************************
        /// <summary>
        /// Initializes an instance of the VariableInfoRO class.
        /// </summary>
        public VariableInfoRO(bool inIsCaseSensitive)
            : this(inIsCaseSensitive, (IVariablesRO)null)
        {

        }

        /// <summary>
        /// Initializes an instance of the VariableInfoRO class.
        /// </summary>
        public VariableInfoRO(bool inIsCaseSensitive, IVariablesRO inValues)
        {
            // With the case-insensitive comparer, names such as Age and AGE share one slot, and a
            // later copy overwrites an earlier one.
            if (inIsCaseSensitive)
                mCustomVariables = new Dictionary<string, DVar>();
            else
                mCustomVariables = new Dictionary<string, DVar>(StringComparer.InvariantCultureIgnoreCase);

            if (inValues != null && inValues.Count > 0)
            {
                // Each value is read back through the source's indexer under its listed name, so a
                // null or empty source leaves the dictionary empty.
                foreach (string varName in inValues.Names)
                {
                    mCustomVariables[varName] = inValues[varName];
                }
            }
        }

        /// <summary>
        /// Always case-insensitive, because it chains to the single-argument constructor with
        /// false.
        /// </summary>
        public VariableInfoRO(NameValueCollection nameValueCollection)
            : this(false)
        {
            if (nameValueCollection != null)
            {
                // Each string becomes a DVar through the implicit conversion that the assignment
                // relies on; a key holding several values arrives as NameValueCollection's
                // comma-joined string, for example a,b.
                foreach (string currKey in nameValueCollection.AllKeys)
                    mCustomVariables[currKey] = nameValueCollection[currKey];
            }
        }

        /// <summary>
        /// Chooses the comparer the same way as the IVariablesRO constructor but does not chain to
        /// it.
        /// </summary>
        public VariableInfoRO(bool inIsCaseSensitive, Dictionary<string, string> nameValueCollection)
        {
            if (inIsCaseSensitive)
                mCustomVariables = new Dictionary<string, DVar>();
            else
                mCustomVariables = new Dictionary<string, DVar>(StringComparer.InvariantCultureIgnoreCase);

            if (nameValueCollection != null)
            {
                foreach (KeyValuePair<string, string> currVar in nameValueCollection)
                {
                    mCustomVariables[currVar.Key] = currVar.Value;
                }
            }
        }

        //******************************************************
        // Methods
        //******************************************************
        public string GetValue(string inName)
        {
            // Goes through the indexer, so a missing name returns the text of a fresh
            // DVar.Create() rather than throwing.
            return this[inName].ToString();
        }

        public bool HasCustomVariable(string name)
        {
            return mCustomVariables.ContainsKey(name);
        }

        /// <summary>
        /// Virtual and reached by the indexer, so an override changes what this[] and GetValue
        /// return; an unknown name yields a new default DVar and adds nothing to the dictionary.
        /// </summary>
        public virtual DVar GetCustomVariable(string name)
        {
            if (mCustomVariables.ContainsKey(name))
                return mCustomVariables[name];
            else
                return DVar.Create();
        }

        public int Count
        {
            get
            {
                if( mCustomVariables == null )
                    return 0;

                return mCustomVariables.Count;
            }
        }

        public string[] Names
        {
            get
            {
                string[] currNames = null;
                if (mCustomVariables != null)
                {
                    // Copies the keys into a new array in the dictionary's enumeration order, so
                    // callers can change the array without touching the entries; with no entries
                    // the result is empty, never null.
                    currNames = new string[mCustomVariables.Count];
                    mCustomVariables.Keys.CopyTo(currNames, 0);
                }
                else
                    currNames = new string[0];
                return currNames;
            }
        }

        public DVar this[string inPropName]
        {
            get
            {
                return GetCustomVariable(inPropName);
            }
        }

        public bool IsDefined(string inPropName)
        {
            return HasCustomVariable(inPropName);
        }

        public bool HasData
        {
            get
            {
                return mCustomVariables != null && mCustomVariables.Count > 0;
            }
        }

        /// <summary>
        /// Merges CDV or CustomDVar children into the existing entries without clearing them first,
        /// and replaces any entry that has the same name under the dictionary's comparer.
        /// </summary>
        public void FromXmlElement(XmlElement mainElement)
        {
            XmlNodeList nodes = mainElement.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                // Find immediate children of our element
                if (nodes[i].ParentNode != mainElement)
                    continue;

                if (nodes[i].Name != "CDV" && nodes[i].Name != "CustomDVar")
                    continue;

                XmlElement rEl = nodes[i] as XmlElement;
                XmlNodeList rNodes = rEl.ChildNodes;

                // Starts from a default DVar so that an entry with a key but no DV or DVar child
                // still gets a value.
                DVar dVar = DVar.Create();
                string name = string.Empty;

                for (int j = 0; j < rNodes.Count; j++)
                {
                    if (rNodes[j].ParentNode != rEl)
                        continue;

                    // If several key or value children appear, the last one read wins.
                    if (rNodes[j].Name == "K" || rNodes[j].Name == "Key")
                        name = rNodes[j].InnerText;
                    else if (rNodes[j].Name == "DV" || rNodes[j].Name == "DVar")
                        dVar = DVar.FromXmlElement(rNodes[j] as XmlElement);
                }

                // Entries with no key child, or with empty key text, are skipped.
                if (name != string.Empty)
                    mCustomVariables[name] = dVar;
            }
        }

        /// <summary>
        /// Writes only the short tags CDV, K and DV, which FromXmlElement accepts, so reading the
        /// output back restores the same names; new elements are appended after any children
        /// mainElem already has.
        /// </summary>
        public void ToXMLElement(XmlDocument document, XmlElement mainElem)
        {
            foreach (string currKey in mCustomVariables.Keys)
            {
                XmlElement groupKVElem = document.CreateElement("CDV");

                XmlElement nameElem = document.CreateElement("K");
                nameElem.InnerText = currKey;
                groupKVElem.AppendChild(nameElem);

                groupKVElem.AppendChild(DVar.ToXmlElement("DV", document, mCustomVariables[currKey]));

                mainElem.AppendChild(groupKVElem);
            }
        }

        /// <summary>
        /// Writes one [name] = [value] line per variable, each ending in CRLF and using the DVar's
        /// string formatting; a variable Age whose value formats as 30 gives [Age] = [30]. With no
        /// variables the result is just &lt;EMPTY&gt;.
        /// </summary>
        public string Print()
        {
            StringBuilder sb = new StringBuilder();
            if (mCustomVariables != null && mCustomVariables.Count > 0)
            {
                foreach (KeyValuePair<string, DVar> pair in mCustomVariables)
                {
                    sb.Append(string.Format("[{0}] = [{1}]", pair.Key, pair.Value));
                    sb.Append("\r\n");
                }
            }
            else
                sb.Append("<EMPTY>");
            return sb.ToString();
        }

        /// <summary>
        /// Returns null, not an empty array, when there are no variables, so callers must check
        /// before looping; otherwise it builds one line per entry in enumeration order, taking the
        /// value text from the DVar's toString member.
        /// </summary>
        public VariableInfoLine[] ToLines()
        {
            VariableInfoLine[] rResult = null;
            if (mCustomVariables != null && mCustomVariables.Count > 0)
            {
                rResult = new VariableInfoLine[mCustomVariables.Count];
                int nCounter = 0;
                foreach (KeyValuePair<string, DVar> pair in mCustomVariables)
                {
                    rResult[nCounter++] = new VariableInfoLine(pair.Key, pair.Value.toString());
                }
            }

            return rResult;
        }

        /// <summary>
        /// Hands out the dictionary's own enumerator, so changing the entries during enumeration,
        /// for example through FromXmlElement, makes the next MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<KeyValuePair<string, DVar>> GetEnumerator()
        {
            return this.mCustomVariables.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.mCustomVariables.GetEnumerator();
        }
    }
}
