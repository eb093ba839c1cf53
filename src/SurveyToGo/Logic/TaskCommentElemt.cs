/*
 * Holds one comment entry (text, UTC time, user name and an integer origin) and converts it to and
 * from an XML element named "C". ToXmlElement writes the text as inner text and the other fields
 * as attributes "D", "U" and "O". FromXmlElement reads those same attribute names back, so the two
 * methods must stay in step.
 */
using System;

namespace SurveyToGo.Logic
{
    public class TaskCommentElemt
    {
        private DateTime mDateUTC;
        private string mUserName;
        private int mOrigin;
        private string mCommentText;

        public string CommentText { get { return mCommentText; } set { mCommentText = value; } }
        public DateTime DateUTC { get { return mDateUTC; } set { mDateUTC = value; } }
        public string UserName { get { return mUserName; } set { mUserName = value; } }
        public int Origin { get { return mOrigin; } set { mOrigin = value; } }


        public void ToXmlElement(System.Xml.XmlDocument inDocument, System.Xml.XmlElement ioElemnt)
        {
            System.Xml.XmlElement commentElemt = inDocument.CreateElement("C");
            commentElemt.SetAttribute("D", System.Xml.XmlConvert.ToString(this.DateUTC, System.Xml.XmlDateTimeSerializationMode.Utc));
            commentElemt.SetAttribute("U", this.UserName);
            commentElemt.SetAttribute("O", System.Xml.XmlConvert.ToString(this.Origin));
            commentElemt.InnerText = this.CommentText;

            ioElemnt.AppendChild(commentElemt);
        }

        public void FromXmlElement(System.Xml.XmlElement inElement)
        {
            this.CommentText = inElement.InnerText;
            this.UserName = inElement.GetAttribute("U");
            // Text and user name are already set by this point. A missing or bad "O" skips the
            // date parse, so DateUTC keeps its prior value.
            try
            {
                string originVal = inElement.GetAttribute("O");
                mOrigin = System.Xml.XmlConvert.ToInt32(originVal);
                string itemStringVal = inElement.GetAttribute("D");
                try
                {
                    mDateUTC = System.Xml.XmlConvert.ToDateTime(itemStringVal, System.Xml.XmlDateTimeSerializationMode.Utc);
                }
                catch
                {
                }

            }
            catch
            {
            }
        }
    }
}
