/*
 * Wraps an XmlNodeList for scripts and hides a leading XML declaration node. The constructor sets
 * an offset of 1 when the first node is a declaration and 0 otherwise. The indexer adds that
 * offset to every position, enumeration starts from it and length subtracts it, so all three
 * agree. Positions may be an Int32 or a numeric string; anything else is rejected.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimXmlNodesList : DimBaseObject, IEnumerable<DimXmlNode>
    {

        private XmlNodeList mNodeList;
        private Int32 mIndexFix;//for the auto xml decleration created most likely by reading an Excel created xml file.

        public DimXmlNodesList(DimScriptRunner inRunner, XmlNodeList inNodeList) : base(inRunner) 
        {
            mNodeList = inNodeList;
            // A null or empty list keeps the default offset of 0.
            if(mNodeList != null && mNodeList.Count > 0)
            {
                if(mNodeList[0].NodeType == XmlNodeType.XmlDeclaration)
                {
                    mIndexFix = 1;
                }
                else
                {
                    mIndexFix = 0;
                }
            }
        }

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
            return this[HandleArg(args[0])];
        }


        public DimXmlNode this[object inIndex]
        {
            get
            {
                if (inIndex is Int32)
                {
                    // With a declaration present, index 0 maps to mNodeList[1], the first node
                    // after the declaration.
                    return new DimXmlNode(Runner,mNodeList[(Int32)inIndex + mIndexFix]);
                }
                else
                {
                    Int32 position;
                    if (Int32.TryParse(inIndex.ToString(), out position))
                    {
                        return new DimXmlNode(Runner,mNodeList[position + mIndexFix]);
                    }
                    else
                    {
                    // Nodes have no name lookup here, so a non-numeric key raises
                    // ArgumentException.
                    throw new ArgumentException(String.Format("Cannot use [{0}] as argument",inIndex));
                    }
                }
            }
        }

        #region IEnumerable<DimXmlNode> Members

        public IEnumerator<DimXmlNode> GetEnumerator()
        {
            // Starts at the offset, so the declaration is never yielded.
            for (int i = mIndexFix; i < mNodeList.Count; i++)
            {
                yield return new DimXmlNode(Runner, mNodeList[i]);
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
                return GetEnumerator();
        }

        #endregion

        //int length (read-only) 	- Returns the number of nodes in the list.
        public int length
        {
            get
            {
                // For example, three nodes whose first is a declaration report a length of 2.
                return mNodeList.Count - mIndexFix;
            }
        }

        public Int32 Count
        {
            // Count is an alias for length, so it also excludes the declaration.
            get { return length; }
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
