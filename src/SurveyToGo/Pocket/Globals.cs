/*
 * Exposes global variables scoped to a survey ID and a user ID by passing every read and write
 * straight to ResultsDAL.DAL, with values stored in serialized DVar form. Nothing is cached, so
 * each access reflects the current stored state.
 */
using System;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using SurveyToGo.WebServices;
using SurveyToGo.Pocket.ExtraTools;
using System.Windows.Forms;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    internal class Globals : IVariables, IVariablesRO
    {
        /// <summary>
        /// Nullable; it is passed to the data layer as-is, including when it is null.
        /// </summary>
        private Guid? mSurveyID = null;
        private string mUserID = null;

        public Globals(Guid? inSurveyID, string inUserID)
        {
            mSurveyID = inSurveyID;
            mUserID = inUserID;
        }

        #region IVariablesRO Members

        public int Count
        {
            get
            {
                return ResultsDAL.DAL.GetGlobalsCount(mSurveyID, mUserID);
            }
        }

        public string[] Names
        {
            get
            {
                return ResultsDAL.DAL.GetGlobalKeys(mSurveyID, mUserID).ToArray();
            }
        }

        /// <summary>
        /// Goes through the indexer, so an undefined name yields the string form of a new empty
        /// DVar rather than null.
        /// </summary>
        public string GetValue(string inName)
        {
            return this[inName].ToString();
        }

        /// <summary>
        /// Wraps the string in a DVar, then stores it through the indexer setter, which serializes
        /// it.
        /// </summary>
        public void SetValue(string inName, string inValue)
        {
            this[inName] = DVar.Create(inValue);
        }

        #endregion

        #region IVariables Members

        public DVar this[string inVariableName]
        {
            get
            {
                return DVar.Deserialize(ResultsDAL.DAL.GetGlobal(mSurveyID, mUserID, inVariableName)) 
                    ?? DVar.Create(); // return new variable if it doesn't exist
            }
            set
            {
                string v = DVar.Serialize(value);
                ResultsDAL.DAL.SetGlobal(mSurveyID, mUserID, inVariableName, v);
            }
        }

        public void Clear(string inVariableName)
        {
            ResultsDAL.DAL.RemoveGlobal(mSurveyID, mUserID, inVariableName);
        }

        /// <summary>
        /// This is the way to tell whether a name is undefined, since the indexer getter
        /// substitutes a new DVar instead of returning null.
        /// </summary>
        public bool IsDefined(string inVariableName)
        {
            return ResultsDAL.DAL.IsGlobalDefined(mSurveyID, mUserID, inVariableName);
        }

        public void FromXmlElement(XmlElement mainElement)
        {
        }

        public void ToXMLElement(XmlDocument document, XmlElement mainElem)
        {

        }

        #endregion
    }
}
