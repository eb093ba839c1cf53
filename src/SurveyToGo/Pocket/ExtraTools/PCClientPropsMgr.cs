/*
 * Lazily loads per-instance PC client props from a cached XML DataSet file, answers lookups by
 * instance or survey, and replaces the cache from a downloaded package. Loading follows a fixed
 * pattern: a missing file gives an empty collection, a corrupt XML file is copied to ".bad" and
 * deleted, and other errors clear the cache and are rethrown. Lookups that find nothing return a
 * new prop marked as default, never null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Data.SqlServerCe;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class PCClientPropsMgr
    {
        /// <summary>
        /// The single instance, created by the Manager getter.
        /// </summary>
        static private PCClientPropsMgr sThis = null;
        private const string kCacheFileName = "PCClientProps.dat";

        /// <summary>
        /// Null means "not loaded". Reload(true) or a failed load resets it, so the next Props read
        /// loads the file again.
        /// </summary>
        protected PCInstanceProps mProps = null;
        private PCClientPropsMgr()
        {
        }
        static public PCClientPropsMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new PCClientPropsMgr();
                }
                return sThis;
            }
        }

        public PCInstanceProps Props
        {
            get
            {
                if (mProps == null)
                {
                    Load();
                }
                return (mProps);
            }
        }

        protected void Load()
        {
            LoadFromFile();
        }

        protected void LoadFromFile()
        {
            string lFileName = Path.Combine(GenInfo.FilesFullPath, kCacheFileName);
            // Set before the existence check, so a missing or corrupt file yields an empty
            // collection.
            mProps = new PCInstanceProps();
            if (File.Exists(lFileName) == false)
                return;

            DataSet lDS = new DataSet();
            XmlTextReader lXTR = null;
            try
            {
                lXTR = new XmlTextReader(lFileName);
                lDS.ReadXml (lXTR, XmlReadMode.Auto);
                mProps.LoadFromDataSet(lDS, true);
            }
            catch (XmlException ex)
            {
                // The reader is closed first so the file is not held open during the copy and
                // delete.
                try
                {
                    if (lXTR != null)
                    {
                        lXTR.Close();
                        lXTR = null;
                    }
                }
                catch
                { }
                Logger.AddEntry(eLogEntry.PPCTRACE, new object[] { "Corrupt pcclientprops file: " + ex.ToString() });
                try
                {
                    // Does not overwrite an existing ".bad" file. The empty catch keeps the delete
                    // running.
                    File.Copy(lFileName, lFileName + ".bad");
                }
                catch
                { }
                File.Delete(lFileName);
            }
            catch(Exception ex) 
            { 
                // Cleared before rethrowing so the next access retries the load.
                mProps = null; 
                Logger.AddEntry(eLogEntry.PPCTRACE, new object[]{ex.ToString()}); 
                if (lXTR != null)
                    lXTR.Close();
                throw; 
            }
            if (lXTR != null)
                lXTR.Close();
        }

        public void Reload(bool inFromFile)
        {
            if (inFromFile)
            {
                mProps = null;
            }
        }

        public SurveyToGo.Logic.PCInstanceProp GetInstanceProps(Guid inSurveyID)
        {
            // Maps the survey to an instance ID through AssigningMgr, then uses the decimal
            // overload.
            return GetInstanceProps( AssigningMgr.Manager.GetInstanceIdBySurveyId(inSurveyID ));
        }

        public SurveyToGo.Logic.PCInstanceProp GetInstanceProps(decimal inInstanceID)
        {
            PCInstanceProp lProps = null;
            // decimal.MinValue is treated as "no instance" and skips the lookup.
            if (inInstanceID != decimal.MinValue)
            {
                lProps = Props.FindByInstanceID(inInstanceID);
            }
            if (lProps == null)
            {
                // Callers always get an object. When nothing matches, it is a new prop flagged by
                // SetIsDefault.
                lProps = new PCInstanceProp();
                lProps.SetIsDefault();
            }

            return lProps;
        }

        public void Update(System.Data.DataSet inPackageDS)
        {
            bool lUpdatedCollection = false;
            DataSet lProcessed = new DataSet();
            // A null package means the current collection is saved back to the file.
            if (inPackageDS != null)
            {
                // Tables["PCInstanceProps"] returns null when the table is absent, so such a
                // package changes nothing.
                DataTable lCount = inPackageDS.Tables["PCInstanceProps"];
                if (lCount != null)
                {
                    // Removed from the package first because a DataTable can belong to only one
                    // DataSet.
                    inPackageDS.Tables.Remove(lCount);
                    lProcessed = new DataSet();
                    lProcessed.Tables.Add(lCount);
                    lUpdatedCollection = true;
                }
            }
            else
                Props.SaveToDataSet(ref lProcessed);

            if (lUpdatedCollection || (inPackageDS == null))
            {
                // Save to local file and reload
                lProcessed.Locale = CultureInfo.CreateSpecificCulture("en-US");
                string lAttachmentsCacheFile = Path.Combine(GenInfo.FilesFullPath, kCacheFileName);
                if (File.Exists(lAttachmentsCacheFile) == false)
                    File.Create(lAttachmentsCacheFile).Close();

                XmlTextWriter lXTW = new XmlTextWriter(lAttachmentsCacheFile, System.Text.Encoding.Unicode);
                using (lXTW.BaseStream)
                {
                    lXTW.Formatting = Formatting.Indented;
                    // WriteSchema keeps column types, so the loader's ReadXml restores them.
                    lProcessed.WriteXml(lXTW, System.Data.XmlWriteMode.WriteSchema);
                    lXTW.Close();
                }
                if (lUpdatedCollection)
                    Props.LoadFromDataSet(lProcessed, true);
                // Reload(false) has no effect. The collection was already reloaded above.
                Reload(false);
            }
        }
    }
}
