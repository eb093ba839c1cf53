using System;
using System.Globalization;
using System.IO;
using System.Xml;

using SurveyToGo.Logic;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// The snapshot of the interview in progress, one file per survey in the Persistency folder:
    /// the subject (with its answers) and the page it was on. It lets an interview that was cut
    /// off (crash, power loss) continue when its survey is loaded again.
    /// </summary>
    public static class Persistency
    {
        #region Constants
        private const string kRootElement = "Persistency";
        private const string kSubjectElement = "Subject";
        private const string kPageIdxAttribute = "PageIdx";
        #endregion

        private static string GetFilePath(Guid inSurveyID)
        {
            return Path.Combine(GenInfo.PersistencyPath, inSurveyID.ToString() + ".xml");
        }

        public static bool Exists(Guid inSurveyID)
        {
            return File.Exists(GetFilePath(inSurveyID));
        }

        /// <summary>
        /// Keeps the subject and its page as the snapshot of the survey (replacing an older one).
        /// </summary>
        public static void Save(Guid inSurveyID, Subject inSubject, int inPageIdx)
        {
            string path = GetFilePath(inSurveyID);
            string tempPath = path + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = false;
                using (XmlWriter writer = XmlWriter.Create(tempPath, settings))
                {
                    writer.WriteStartElement(kRootElement);
                    writer.WriteAttributeString(kPageIdxAttribute, inPageIdx.ToString(CultureInfo.InvariantCulture));
                    writer.WriteStartElement(kSubjectElement);
                    inSubject.SaveToXmlWriter(writer, null, null, true);
                    inSubject.SaveNestedCollectionsToXml(writer);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Move(tempPath, path);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("Persistency::Save", ex);
            }
        }

        /// <summary>
        /// Reads the snapshot of the survey into ioSubject (a new subject when null) and returns
        /// the page index it was on (0 when the snapshot can't be read).
        /// </summary>
        public static int Load(Guid inSurveyID, ref Subject ioSubject)
        {
            int retVal = 0;
            if (ioSubject == null)
            {
                ioSubject = new Subject(-1, inSurveyID);
            }
            try
            {
                using (XmlReader reader = XmlReader.Create(GetFilePath(inSurveyID)))
                {
                    if (reader.ReadToFollowing(kRootElement))
                    {
                        int.TryParse(reader.GetAttribute(kPageIdxAttribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out retVal);
                        if (reader.ReadToFollowing(kSubjectElement))
                        {
                            ioSubject.LoadFromNestedXmlReader(reader.ReadSubtree(), ioSubject.GetNestedElements(), true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("Persistency::Load", ex);
            }
            return retVal;
        }

        public static void Remove(Guid inSurveyID)
        {
            try
            {
                string path = GetFilePath(inSurveyID);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("Persistency::Remove", ex);
            }
        }
    }
}
