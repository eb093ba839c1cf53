/*
 * Presents a node's attributes to scripts as a collection reachable by position or by name. Each
 * index or enumeration step wraps the XmlAttribute in a new DimXmlAttribute. Count and length both
 * report the underlying count, and getNamedItem goes through the same indexer as bracket access.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimXmlNodeAttributes : DimBaseObject, IEnumerable<DimXmlAttribute>
    {
        private XmlAttributeCollection mAttributes;

        public DimXmlNodeAttributes(DimScriptRunner inRunner, XmlAttributeCollection inAttributes) : base(inRunner) { mAttributes = inAttributes; }

        /// <summary>
        /// Arguments select "Item" and no arguments select "Value", as in the other collection
        /// wrappers.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            if (inArgs != null && inArgs.Length > 0)
            {
                return "Item";
            }
            return "Value";
        }

        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            // Only the first script argument is used as the key.
            return this[HandleArg(args[0])];
        }


        public DimXmlAttribute this[object inIndex]
        {
            get
            {
                // An Int32 or a numeric string is a zero-based position, and other text is an
                // attribute name. For example, "0" returns the first attribute and "id" returns
                // the attribute named id.
                if (inIndex is Int32)
                {
                    return new DimXmlAttribute(Runner, mAttributes[(Int32)inIndex]);
                }
                else
                {
                    int position = 0;
                    if (int.TryParse(inIndex.ToString(), out position))
                        return new DimXmlAttribute(Runner, mAttributes[position]);
                    // XmlAttributeCollection gives null for an absent name, and the wrapper is
                    // then built around that null.
                    return new DimXmlAttribute(Runner, mAttributes[inIndex.ToString()]);
                }
            }
        }

        #region IEnumerable<DimXmlAttribute> Members

        public IEnumerator<DimXmlAttribute> GetEnumerator()
        {
            foreach (XmlAttribute node in mAttributes)
            {
                yield return new DimXmlAttribute(Runner, node);
            }

        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
                // Non-generic enumeration reuses the generic iterator.
                return GetEnumerator();
        }

        #endregion

        public DimXmlAttribute getNamedItem(string inName)
        {
            // Because this goes through the indexer, a numeric name such as "1" is taken as a
            // position rather than looked up by name.
            return this[inName];
        }
        
        //int length (read-only) 	- The number of nodes in the list. The range of valid child node indices is 0 to length-1 inclusive..
        public Int32 Count
        {
            get { return mAttributes.Count; }
        }

        public int length
        {
            // Same value as Count, under the DOM-style name.
            get { return mAttributes.Count; }
        }

        public override bool SupportsIndexer
        {
            get
            {
                return true;
            }
        }
    }
}
