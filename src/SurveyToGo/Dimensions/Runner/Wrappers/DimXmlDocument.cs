/*
 * Loads a survey attachment as XML and lets scripts walk it through node list and attribute
 * wrappers. loadXML must be called first, because the other members read mDoc, which is only
 * created there.
 */
using System.Xml;
using SurveyToGo.UserLogic;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    public class DimXmlDocument : DimWrapper
    {
        private XmlDocument mDoc;
        public DimXmlDocument(DimScriptRunner inRunner) : base(inRunner) { }

        public bool loadXML(string inAttachmentName)
        {
            bool retVal = false;
            try
            {
                // A new document is made on every call, so a failed load leaves an empty document
                // rather than the previous one.
                mDoc = new XmlDocument();
                // With no resolver set, external resources that the file refers to, such as DTDs,
                // are not fetched during Load.
                mDoc.XmlResolver = null;
                int pos = Runner.Engine.Survey.Attachments.FindAttachment(inAttachmentName);
                // A position of -1 means no attachment has that name, and the method returns false
                // without loading.
                if (pos != -1)
                {
                    Attachment att = Runner.Engine.Survey.Attachments[pos];
                    // The attachment ID is mapped to a file name, which XmlDocument.Load then
                    // reads.
                    string attFileName = Runner.Engine.InnerGetAttachmentFileName(att.AttachID);
                    mDoc.Load(attFileName);
                    retVal = true;
                }
            }
            catch
            {
            }
            // False when the attachment is missing or when any step above threw, since the catch
            // swallows every exception.
            return retVal;
        }

        //XmlNodeList 	selectNodes(string xpath);
        public DimXmlNodesList selectnodes(string inPath)
        {
            return new DimXmlNodesList(Runner, mDoc.SelectNodes(inPath));
        }

        //XmlNodeAttributes 	Attributes[ get ]
        public DimXmlNodeAttributes Attributes
        {
            get {
                    // A document node has no attribute collection, which is passed on as null.
                    if (mDoc.Attributes == null) return null;
                    return new DimXmlNodeAttributes(Runner,mDoc.Attributes);
                }
        }

        //XmlNodeChildList 	Children[ get ] 
        public DimXmlNodesList Children
        {
            get {
                    // Child nodes go through DimXmlNodesList, which hides a leading XML
                    // declaration from indexing and counting.
                    return new DimXmlNodesList(Runner,mDoc.ChildNodes);
                }
        }

        //int 	hasChildNodes( )
        public bool HasChildren
        {
            get { return mDoc.HasChildNodes; }
        }

    }

}
