/*
 * Holds the per-survey GPS and identity settings and converts them to and from a flat XML form.
 * ToXmlElement appends one short-named child element per field under an element the caller
 * supplies, and FromXmlElement reads those children back by name into a new instance. Each field
 * is linked between the two methods only by its element name, so renaming one side without the
 * other loses that field on reload. SetAppSettings fills every field in one call and always sets
 * AllowFake to false.
 */
using System;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
    public class AppSettings
    {
        public string OrgID;
        public Guid   SurveyID;
        public string UserID;
        public bool   UseGPS;
        public bool   UseOnlyGPSHardware;
        public bool   DoNotUseStale;
        public bool   AllowFake;
        public bool   AlwaysAttemptToUpdate;
        public bool   ConstanSampling;
        public int    StaleTimeOut;
        public int    SamplingFrequency;

        /// <summary>
        /// Writes the fields into ioElement as text children in a fixed order. Booleans go through
        /// XmlConvert, which writes lowercase true or false, and Boolean.Parse in FromXmlElement
        /// accepts both. ioDocument must be the document that owns ioElement, because the children
        /// are created by it. Any exception is swallowed, and ioElement keeps whatever children
        /// were appended before the failure.
        /// </summary>
        public static void ToXmlElement(XmlDocument ioDocument, XmlElement ioElement, AppSettings inSettings)
        {
            try
            {
                XmlElement lValue = ioDocument.CreateElement("UG");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.UseGPS);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("AF");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.AllowFake);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("AAU");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.AlwaysAttemptToUpdate);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("CS");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.ConstanSampling);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("DUS");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.DoNotUseStale);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("UGH");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.UseOnlyGPSHardware);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("STO");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.StaleTimeOut);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("SF");
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.SamplingFrequency);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("OID");
                lValue.InnerText = inSettings.OrgID;
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("SID");
                // XmlConvert writes the Guid in its standard hyphenated form, which the Guid
                // string constructor in FromXmlElement parses back.
                lValue.InnerText = System.Xml.XmlConvert.ToString(inSettings.SurveyID);
                ioElement.AppendChild(lValue);

                lValue = ioDocument.CreateElement("UID");
                lValue.InnerText = inSettings.UserID;
                ioElement.AppendChild(lValue);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts from a default instance and fills only the fields whose element names appear, so
        /// an absent element leaves false, zero, null or Guid.Empty. Child order does not matter,
        /// and if a name repeats, the last one wins. The first parse failure, for example UG
        /// holding yes, ends the loop through the empty catch: fields read before the bad element
        /// are kept, and those after it keep their defaults.
        /// </summary>
        public static AppSettings FromXmlElement(XmlElement element)
        {
            AppSettings lResult = new AppSettings();
            try
            {
                XmlNodeList lChildNodes = element.ChildNodes;
                for (int i = 0; i < lChildNodes.Count; ++i)
                {
                    // Only element children are handled; the node type check skips whitespace,
                    // text and comment nodes.
                    if(lChildNodes[i].ParentNode == element && lChildNodes[i].NodeType == XmlNodeType.Element)
                    {
                        if (lChildNodes[i].Name == "UG")
                        {
                            lResult.UseGPS = Boolean.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "AF")
                        {
                            lResult.AllowFake = Boolean.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "AAU")
                        {
                            lResult.AlwaysAttemptToUpdate = Boolean.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "CS")
                        {
                            lResult.ConstanSampling = Boolean.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "DUS")
                        {
                            lResult.DoNotUseStale = Boolean.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "UGH")
                        {
                            lResult.UseOnlyGPSHardware = Boolean.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "STO")
                        {
                            lResult.StaleTimeOut = Int32.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "SF")
                        {
                            lResult.SamplingFrequency = Int32.Parse(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "OID")
                        {
                            lResult.OrgID = lChildNodes[i].InnerText;
                        }
                        else if (lChildNodes[i].Name == "SID")
                        {
                            lResult.SurveyID = new Guid(lChildNodes[i].InnerText);
                        }
                        else if (lChildNodes[i].Name == "UID")
                        {
                            lResult.UserID = lChildNodes[i].InnerText;
                        }
                    }
                }
            }
            catch {}

            return lResult;

        }


        /// <summary>
        /// Copies the arguments straight into the fields, and the parameter names differ from the
        /// field names. inUseStaleTimeout goes to DoNotUseStale, inAlwaysUpdateGPSonNewInterviews
        /// to AlwaysAttemptToUpdate, inConstantGPSDataForPosition to ConstanSampling and
        /// inSampleGPSDataForPositionTimeInterval to SamplingFrequency. inUseOnlyGPSHardware is
        /// true when omitted.
        /// </summary>
        public void SetAppSettings(string inOrgID, Guid inSurveyID, string inUserID, bool inUseGPS, bool inAlwaysUpdateGPSonNewInterviews, bool inConstantGPSDataForPosition, bool inUseStaleTimeout, int inGPSStaleTimeOut, int inSampleGPSDataForPositionTimeInterval, bool inUseOnlyGPSHardware = true)
        {
            this.OrgID = inOrgID;
            this.SurveyID = inSurveyID;
            this.UserID = inUserID;
            this.UseGPS = inUseGPS;
            this.DoNotUseStale = inUseStaleTimeout;
            this.ConstanSampling = inConstantGPSDataForPosition;
            this.SamplingFrequency = inSampleGPSDataForPositionTimeInterval;
            this.AlwaysAttemptToUpdate = inAlwaysUpdateGPSonNewInterviews;
            this.UseOnlyGPSHardware = inUseOnlyGPSHardware;
            this.AllowFake = false;
            this.StaleTimeOut = inGPSStaleTimeOut;
        }

    }

}
