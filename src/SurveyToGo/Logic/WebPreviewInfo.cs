using System;
using System.Text;
using System.Xml;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// What a web preview page is built from: the web settings and theme, the survey and question
    /// shown (either may be null, as for a theme preview), the interview and data set, the log
    /// file, and the theme's files (logo, CSS, JS, background images).
    /// </summary>
    public class WebPreviewInfo
    {
        #region Members

        private Survey mSurvey;
        private Question mQuestion;
        private WebInstanceProp mProps;
        private Theme mTheme;
        private Guid mInterviewID;
        private Guid mDatasetID;
        private string mLogFile;
        private byte[] mLogoData;
        private byte[] mCSSData;
        private byte[] mJSData;
        private byte[] mBackgroundImage;
        private byte[] mInnerBackgroundImage;

        #endregion

        #region Construction

        public WebPreviewInfo(Survey inSurvey, Question inQuestion, WebInstanceProp inProps, Theme inTheme, Guid inInterviewID, Guid inDatasetID, string inLogFile, byte[] inLogoData, byte[] inCSSData, byte[] inJSData, byte[] inBackgroundImage, byte[] inInnerBackgroundImage)
        {
            mSurvey = inSurvey;
            mQuestion = inQuestion;
            mProps = inProps;
            mTheme = inTheme;
            mInterviewID = inInterviewID;
            mDatasetID = inDatasetID;
            mLogFile = inLogFile;
            mLogoData = inLogoData;
            mCSSData = inCSSData;
            mJSData = inJSData;
            mBackgroundImage = inBackgroundImage;
            mInnerBackgroundImage = inInnerBackgroundImage;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The preview as an XML element "WebPreviewInfo": the web settings as their columns, the
        /// theme as its properties text, the files in base64. Null parts are left out.
        /// </summary>
        public string SerialzeToXML()
        {
            StringBuilder lSb = new StringBuilder();
            XmlWriterSettings lSettings = new XmlWriterSettings();
            lSettings.OmitXmlDeclaration = true;

            using (XmlWriter lWriter = XmlWriter.Create(lSb, lSettings))
            {
                lWriter.WriteStartElement("WebPreviewInfo");
                if (mSurvey != null)
                {
                    lWriter.WriteElementString("SurveyID", mSurvey.ID.ToString());
                }
                if (mQuestion != null)
                {
                    lWriter.WriteElementString("QuestionID", mQuestion.ID.ToString());
                }
                lWriter.WriteElementString("InterviewID", mInterviewID.ToString());
                lWriter.WriteElementString("DatasetID", mDatasetID.ToString());
                lWriter.WriteElementString("LogFile", mLogFile ?? string.Empty);
                if (mProps != null)
                {
                    lWriter.WriteStartElement("WebInstanceProp");
                    mProps.SaveToXmlWriter(lWriter);
                    lWriter.WriteEndElement();
                }
                if (mTheme != null)
                {
                    lWriter.WriteElementString("Theme", mTheme.ToString());
                }
                WriteData(lWriter, "Logo", mLogoData);
                WriteData(lWriter, "CSS", mCSSData);
                WriteData(lWriter, "JS", mJSData);
                WriteData(lWriter, "BackgroundImage", mBackgroundImage);
                WriteData(lWriter, "InnerBackgroundImage", mInnerBackgroundImage);
                lWriter.WriteEndElement();
            }

            return lSb.ToString();
        }

        private static void WriteData(XmlWriter inWriter, string inElementName, byte[] inData)
        {
            if (inData != null)
            {
                inWriter.WriteElementString(inElementName, Convert.ToBase64String(inData));
            }
        }

        #endregion
    }
}
