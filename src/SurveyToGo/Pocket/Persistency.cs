using System;
using System.Data;
using System.IO;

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
        private const string kStateTable = "PersistencyState";
        private const string kPageIdxColumn = "PageIdx";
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
        /// Keeps the subject (with its answers, scores and locations) and its page as the snapshot of
        /// the survey, replacing an older one.
        /// </summary>
        public static void Save(Guid inSurveyID, Subject inSubject, int inPageIdx)
        {
            string path = GetFilePath(inSurveyID);
            string tempPath = path + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                Subjects subjects = new Subjects();
                subjects.Add(inSubject);
                DataSet ds = new DataSet(kRootElement);
                subjects.SaveToDataSet(ref ds);
                DataTable state = ds.Tables.Add(kStateTable);
                state.Columns.Add(kPageIdxColumn, typeof(int));
                state.Rows.Add(inPageIdx);
                ds.WriteXml(tempPath, XmlWriteMode.WriteSchema);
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
        /// Reads the snapshot of the survey into ioSubject and returns the page index it was on.
        /// When the snapshot can't be read, ioSubject stays as it was and the page is 0.
        /// </summary>
        public static int Load(Guid inSurveyID, ref Subject ioSubject)
        {
            int retVal = 0;
            try
            {
                DataSet ds = new DataSet();
                ds.ReadXml(GetFilePath(inSurveyID), XmlReadMode.ReadSchema);
                Subjects subjects = new Subjects();
                subjects.LoadFromDataSet(ds, true);
                if (subjects.Count > 0)
                {
                    ioSubject = subjects[0];
                    if (ds.Tables.Contains(kStateTable) && ds.Tables[kStateTable].Rows.Count > 0)
                    {
                        retVal = (int)ds.Tables[kStateTable].Rows[0][kPageIdxColumn];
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
