using System;

using SurveyToGo.Storing;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// One survey as the survey store's index describes it.
    /// </summary>
    public class XmlSurveyDesc
    {
        #region Members
        public Guid ID;
        public string Name;
        public string Description;
        public int Version;
        #endregion

        public XmlSurveyDesc(ISurveyStoreSurvey inSurvey)
        {
            ID = inSurvey.ID;
            Name = inSurvey.Name;
            Description = inSurvey.Description;
            Version = inSurvey.Version;
        }

        /// <summary>
        /// The descriptions of the surveys in inFolder's index.
        /// </summary>
        public static XmlSurveyDesc[] FromFolder(ISurveyStoreFolder inFolder)
        {
            ISurveyStoreSurvey[] surveys = inFolder.Surveys;
            XmlSurveyDesc[] result = new XmlSurveyDesc[surveys.Length];
            for (int i = 0; i < surveys.Length; i++)
            {
                result[i] = new XmlSurveyDesc(surveys[i]);
            }
            return result;
        }
    }
}
