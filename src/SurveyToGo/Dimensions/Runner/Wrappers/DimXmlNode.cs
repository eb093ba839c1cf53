using System;
using System.Xml;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    /// <summary>
    /// Script view of a single XML node. Its default member is the node name.
    /// </summary>
    public class DimXmlNode : DimBaseObject
    {
        private XmlNode mNode;

        public DimXmlNode(DimScriptRunner inRunner, XmlNode inNode) : base(inRunner) { mNode = inNode; }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Name";
        }

        //string 	nodeName (read-only) - If the XMLDOMNode represents an element, returns the element's tag name. Otherwise, it returns a string indicating the type of non-element node.
        public string Name
        {
            get
            {
                return mNode.Name;
            }
        }

        //string 	nodeType (read-only) - Returns the type of the XMLDOMNode object.
        public string Type
        {
            get
            {
                return mNode.NodeType.ToString();
            }
        }

        /// <summary>
        /// InnerText joins the text of all descendants, not just direct text children.
        /// </summary>
        public string Text
        {
            get
            {
                return mNode.InnerText;
            }
        }

        //XmlNodeAttributes 	Attributes[ get ] - Contains a map for all the attributes for this node in name/value pairs.
        public DimXmlNodeAttributes Attributes
        {
            get {
                    // Element nodes give a collection, while document and text nodes give null,
                    // which is passed on as null.
                    if (mNode.Attributes == null) return null;
                    return new DimXmlNodeAttributes(Runner, mNode.Attributes);
                }
        }

        //XmlNodeChildList 	Children[ get ] 
        public DimXmlNodesList Children
        {
            get {
                    return new DimXmlNodesList(Runner, mNode.ChildNodes);
                }
        }
        
        //XmlNode 	parentNode (read-only) - Read-only. If the XMLDOMNode represents an attribute node, returns the element that the XMLDOMAttribute belongs to.
        public DimXmlNode Parent
        {
            get {
                    // The document root has a null parent, which is passed on as null.
                    if (mNode.ParentNode == null) return null;
                    return new DimXmlNode(Runner, mNode.ParentNode);
                }
        }

        //int 	hasChildNodes( ) - Determine if the node has any child nodes.
        public bool HasChildren
        {
            get { return mNode.HasChildNodes; }
        }

    }
}
