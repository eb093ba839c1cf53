/*
 * Keeps one lazily loaded, process-wide collection of location props, cached as an XML DataSet
 * file, and uses it to add per-prop columns to a caller's table with values taken from each
 * store's location database. The first read of LocationProps runs LoadAssigningFromFile. A missing
 * file gives an empty collection. A corrupt XML file is copied to a ".bad" file and then deleted.
 * Any other error clears the cache and is rethrown. AddLocationPropColumns adds the columns, then
 * calls GetAllLocationProps, which merges rows from every store database through FillFromLocation
 * and keys them by store and location so each caller row can be looked up. Update writes package
 * data or the current collection back to the cache file.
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
using SurveyToGo.Pocket;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class LocationPropsMgr
    {
        /// <summary>
        /// The single instance, created by the Manager getter on first use.
        /// </summary>
        static private LocationPropsMgr sThis = null;
        /// <summary>
        /// The cache file name, joined with GenInfo.FilesFullPath by both the loader and Update.
        /// </summary>
        public const string kAssigningCacheFileName = "LocationProps.dat";

        /// <summary>
        /// Null means "not loaded". Reload(true) and a failed non-XML load set it back to null, so
        /// the next LocationProps read loads the file again.
        /// </summary>
        protected LocationProps mLocationProps = null;
        /// <summary>
        /// Private, so Manager is the only way to get an instance.
        /// </summary>
        private LocationPropsMgr()
        {
        }
        static public LocationPropsMgr Manager
        {
            get
            {
                if (sThis == null)
                {
                    sThis = new LocationPropsMgr();
                }
                return sThis;
            }
        }

        /// <summary>
        /// Loads on first access. If the load rethrows, the field stays null and the exception
        /// reaches the caller.
        /// </summary>
        public LocationProps LocationProps
        {
            get
            {
                if (mLocationProps == null)
                {
                    LoadSurveyorInstances();
                }
    
                return (mLocationProps);
            }
        }
       
        protected void LoadSurveyorInstances()
        {            
            LoadAssigningFromFile();
        }

        /// <summary>
        /// Reads the cache file into mLocationProps. It never leaves a stale collection behind: the
        /// field is replaced before any check.
        /// </summary>
        protected void LoadAssigningFromFile()
        {
            string lFileName = Path.Combine(GenInfo.FilesFullPath, kAssigningCacheFileName);
            // The empty collection is set before the existence check, so a missing or corrupt file
            // still yields a non-null, empty collection.
            mLocationProps = new LocationProps();
            if(File.Exists(lFileName) == false)
                return;

            DataSet lDS = new DataSet();
            XmlTextReader lXTR = null;
            try
            {
                lXTR = new XmlTextReader(lFileName);
                // XmlReadMode.Auto picks up the inline schema that Update writes with WriteSchema,
                // so column types come back as they were saved.
                lDS.ReadXml (lXTR, XmlReadMode.Auto);
                mLocationProps.LoadFromDataSet(lDS, true);
            }
            catch (XmlException ex)
            {
                // The reader is closed first so that the file is no longer held open when it is
                // copied and deleted below.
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
                Logger.AddEntry(eLogEntry.PPCTRACE, new object[] { "Corrupt locationprops file: " + ex.ToString() });
                try
                {
                    // File.Copy does not overwrite, so it throws if a ".bad" file already exists.
                    // The empty catch lets the deletion still run.
                    File.Copy(lFileName, lFileName + ".bad");
                }
                catch
                { }
                // After the corrupt file is removed, the method falls through with mLocationProps
                // normally left empty. A later Update recreates the file.
                File.Delete(lFileName);
            }
            catch(Exception ex) 
            { 
                if (lXTR != null)
                    lXTR.Close();
                // Clearing the field before rethrowing makes the next access retry the load
                // instead of using a half-loaded collection.
                mLocationProps = null; 
                Logger.AddEntry(eLogEntry.PPCTRACE, new object[]{ex.ToString()}); 
                throw; 
            }
            // Closes the reader on the success path. After XML recovery it is already null.
            if (lXTR != null)
                lXTR.Close();
        }

        /// <summary>
        /// Adds a column for each active location prop shown to the surveyor and fills it with the location values.
        /// </summary>
        public void AddLocationPropColumns(DataTable ioTable, string inStoreIDCol, string inLocationIDCol, out Dictionary<ePropKnownType, int> outKnownPropsToColumns)
        {
            // Created before the try, so the out parameter is always assigned even when a later
            // error is logged and swallowed. It then holds only entries added before the failure.
            outKnownPropsToColumns = new Dictionary<ePropKnownType, int>();

            try
            {
                // Maps each prop ID to the ordinal of the column added to ioTable. The fill step
                // uses it to pair those columns with the location table's columns.
                Dictionary<int, int> lLocPropIDToGeneratedCol = new Dictionary<int, int>();

                if (LocationProps.Count > 0)
                {
                    bool lAddedAny = false;

                    #region Add columns and remain with column ordinal for each location prop
                    // Reading LocationProps here may trigger the cache-file load.
                    foreach (LocationProp lLocProp in LocationProps)
                    {
                        if (lLocProp.IsActive && !lLocProp.HideFromSurveyor)
                        {
                            lAddedAny = true;
                            // The column is first added under "_LP_<ID>", the same name the
                            // location databases use, and renamed by the loop below.
                            DataColumn lCol = new DataColumn("_LP_" + lLocProp.ID, lLocProp.GetColumnType());
                            ioTable.Columns.Add(lCol);
                            lLocPropIDToGeneratedCol.Add(lLocProp.ID, lCol.Ordinal);
                            bool lDone = false;
                            // Tries CodeName, then CodeName_1, CodeName_2 and so on until the
                            // rename succeeds. A duplicate name throws and the empty catch moves
                            // on. For example, if the table already has "Region", the column
                            // becomes "Region_1" and its caption gets the same suffix.
                            for (int i = -1; lDone == false; )
                            {
                                i++;
                                try
                                {
                                    ioTable.Columns[lCol.Ordinal].ColumnName = lLocProp.CodeName + ((i == 0) ? string.Empty : "_" + i.ToString());
                                    ioTable.Columns[lCol.Ordinal].Caption = lLocProp.PropName + ((i == 0) ? string.Empty : "_" + i.ToString());
                                    lDone = true;
                                }
                                catch
                                { }
                            }

                            // Only the first column of each known type is recorded. Later props of
                            // the same KnownType still get columns but are not in the map.
                            if (lLocProp.KnownType != ePropKnownType.Unknown)
                            {
                                if (!outKnownPropsToColumns.ContainsKey(lLocProp.KnownType))
                                    outKnownPropsToColumns.Add(lLocProp.KnownType, lCol.Ordinal);
                            }
                            // These extended properties let later code recover the prop ID and
                            // known type of a column whose name was changed by the rename loop.
                            lCol.ExtendedProperties.Add(eLocationPropsExt.LocPropID, lLocProp.ID);
                            lCol.ExtendedProperties.Add(eLocationPropsExt.LocPropKnown, lLocProp.KnownType);
                        }
                    }
                    #endregion

                    if (lAddedAny)
                    {
                        #region Fill columns with values
                        List<int> lStoresIDsList = new List<int>();
                        // IndexOf returns -1 for a missing column. Indexing rows with -1 then
                        // throws into the outer catch, leaving the added columns empty.
                        int lStoreIDCol = ioTable.Columns.IndexOf(inStoreIDCol);
                        int lLocIDCol = ioTable.Columns.IndexOf(inLocationIDCol);
                        // Collects each distinct store ID once, so only those stores' databases
                        // are queried.
                        foreach(DataRow lRowLooper in ioTable.Rows)
                        {
                            // Store and location IDs are cast straight to int. A DBNull or non-int
                            // value throws into the outer catch.
                            int lStoreID = (int) lRowLooper[lStoreIDCol];
                            if (lStoresIDsList.Contains(lStoreID) == false)
                                lStoresIDsList.Add(lStoreID);
                        }
                        DataTable lLocTable;
                        {
                            lLocTable = GetAllLocationProps(lStoresIDsList.ToArray());
                            if (lLocTable != null)
                            {
                                // Build mapping for LoactionProps that need to be added from the location DB.
                                Dictionary<int, int> lLocTablePositionToMainTableMap = new Dictionary<int, int>();

                                // Pairs each generated column with the location table's "_LP_<ID>"
                                // column. A prop whose column exists in no store database is
                                // skipped, and its generated column stays DBNull.
                                foreach (LocationProp lLocProp in LocationProps)
                                {
                                    if (lLocPropIDToGeneratedCol.ContainsKey(lLocProp.ID))
                                    {
                                        int lMainTableOrdinal = lLocPropIDToGeneratedCol[lLocProp.ID];
                                        int lLocTableOrdinal = lLocTable.Columns.IndexOf("_LP_" + lLocProp.ID);
                                        if( lLocTableOrdinal >= 0 )
                                            lLocTablePositionToMainTableMap.Add(lLocTableOrdinal, lMainTableOrdinal);
                                    }
                                }

                                // A reused key buffer in the order (store ID, location ID). This
                                // matches the primary key (__ID, __STG_ID) that
                                // GetAllLocationProps sets, where __ID holds the store key.
                                object[] lQueryObjects = new object[2];
                                if (lLocTablePositionToMainTableMap.Count > 0)
                                {
                                    foreach (DataRow lRowLooper in ioTable.Rows)
                                    {
                                        int lStoreID = (int)lRowLooper[lStoreIDCol];
                                        int lLocID = (int)lRowLooper[lLocIDCol];
                                        DataRow lLocProps = null ;
                                        if (lLocTable != null)
                                        {
                                            lQueryObjects[0] = lStoreID;
                                            lQueryObjects[1] = lLocID;
                                            lLocProps = lLocTable.Rows.Find(lQueryObjects);

                                            // Rows with no matching location row keep DBNull in
                                            // every generated column.
                                            if (lLocProps != null)
                                            {
                                                foreach (KeyValuePair<int, int> lLocTableValueLooper in lLocTablePositionToMainTableMap)
                                                {
                                                    // Set from Location table
                                                    lRowLooper[lLocTableValueLooper.Value] = lLocProps[lLocTableValueLooper.Key];
                                                    
                                                }
                                            }
                                        }
                                    }

                                }
                                
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, so the caller keeps whatever columns and values
                // were added before the failure.
                Logger.AddExceptionTrace(ex);
            }
        }

        /// <summary>
        /// Returns all location prop columns as they were added to the catalog.
        /// </summary>
        /// <returns></returns>
        public string[] GetLocationPropsColumnNames()
        {
            // Unlike AddLocationPropColumns, this includes active props hidden from the surveyor.
            // Names stay in the raw "_LP_<ID>" form used in location databases.
            List<string> lResult = new List<string>();
            foreach (LocationProp lLocProp in LocationProps)
            {
                if (lLocProp.IsActive)
                {
                    lResult.Add("_LP_" + lLocProp.ID);
                }
            }

            return lResult.ToArray();
        }

        /// <summary>
        /// Keys for the DataColumn.ExtendedProperties entries that AddLocationPropColumns sets.
        /// </summary>
        public enum eLocationPropsExt
        {
            LocPropID,
            LocPropKnown
        }

        /// <summary>
        /// Merges the locations table of every store database, or only those listed in inStoreIDs,
        /// into one keyed table. A null inStoreIDs means all stores.
        /// </summary>
        public DataTable GetAllLocationProps(int[] inStoreIDs)
        {
            DataTable lDT = new DataTable();
            string[] lColumns = GetLocationPropsColumnNames();
            // Formatted twice. Here {0} takes the store key and {{0}} becomes {0}, which
            // FillFromLocation fills with the column list. For store 7 this gives "select 7 as
            // __ID, __STG_ID, __STG_NUM, __STG_NAME {0} from locations".
            string lSelectFmt = "select {0} as __ID, __STG_ID, __STG_NUM, __STG_NAME {{0}} from locations";
            // Suspends notifications and constraint checks while several fills append rows.
            // EndLoadData restores them.
            lDT.BeginLoadData();
            foreach (KeyValuePair<int, string> lLocStoreLooper in AttachmentMgr.Manager.GetAllLocationStoreSDFPaths())
            {
                if ((inStoreIDs != null) && (Array.IndexOf<int>(inStoreIDs, lLocStoreLooper.Key) == -1))
                    continue;
                FillFromLocation(lLocStoreLooper.Value, string.Format(lSelectFmt, lLocStoreLooper.Key ),
                    lDT, lColumns);
            }
            lDT.EndLoadData();
            // The key is set only if some fill created these columns. If every store is skipped or
            // fails, the table is returned empty and unkeyed.
            if (lDT.Columns.Contains("__ID") && lDT.Columns.Contains("__STG_ID"))
                lDT.PrimaryKey = new DataColumn[] { lDT.Columns["__ID"], 
                lDT.Columns["__STG_ID"] };

            return lDT;
        }

        /// <summary>
        /// Queries one store database and appends its rows to ioTable, selecting only the requested
        /// prop columns that this database actually has.
        /// </summary>
        private void FillFromLocation(string inPath, string inSelectFmt, DataTable ioTable, string[] inLocationProps)
        {

            SqlCeConnection lCon = null;
            try
            {
                lCon = new SqlCeConnection(string.Format("data source={0}; password={1}", inPath, "<DB_PASSWORD>"));
                lCon.Open();
                string lSelect;
                {
                    SqlCeCommand lCmd = lCon.CreateCommand();
                    // "where 1 = 0" returns no rows. It is run only to read the table schema so
                    // that missing prop columns can be left out of the real query.
                    lCmd.CommandText = "select * from locations where 1 = 0 ";
                    List<string> lLocationProps = new List<string>();
                    using (SqlCeDataReader lReader = lCmd.ExecuteReader())
                    {
                        foreach (string lPropLooper in inLocationProps)
                        {
                            try
                            {
                                // GetOrdinal throws for a column the database lacks. The catch
                                // just skips that name.
                                if (lReader.GetOrdinal(lPropLooper) >= 0)
                                    lLocationProps.Add(lPropLooper);
                            }
                            catch
                            { }
                        }
                        lReader.Close();
                    }
                    // With _LP_3 and _LP_5 present this inserts ", _LP_3, _LP_5". With none
                    // present, only the four fixed columns are selected.
                    if (lLocationProps.Count > 0)
                        lSelect = string.Format(inSelectFmt, ", " + string.Join(", ", lLocationProps.ToArray()));
                    else
                        lSelect = string.Format(inSelectFmt, string.Empty);
                }
                SqlCeDataAdapter lSDA = new SqlCeDataAdapter(
                        lSelect, lCon);
                // Fill adds any columns not yet in ioTable, so databases with different prop
                // columns merge into one schema. Rows from databases lacking a column get DBNull
                // there.
                lSDA.Fill(ioTable);
            }
            catch
            { }
            finally
            {
                // Runs even when the empty catch above swallowed an error. A store whose database
                // fails to open or query simply contributes no rows.
                if (lCon != null)
                    lCon.Close();
            }
        }
    
        /// <summary>
        /// Only true has an effect: it drops the collection so the next access rereads the file.
        /// False does nothing.
        /// </summary>
        public void Reload(bool inFromFile)
        {
            if (inFromFile)
            {
                mLocationProps = null;
            }
        }

        /// <summary>
        /// With a package holding a "LocationProps" table, that table is saved to the cache file
        /// and loaded into the collection. With a null package, the current collection is saved. A
        /// package without that table changes nothing.
        /// </summary>
        public void Update(System.Data.DataSet inPackageDS)
        {
            try
            {
                bool lUpdatedCollection = false;
                DataSet lProcessed = new DataSet();
                if ((inPackageDS != null) && inPackageDS.Tables.Contains("LocationProps"))
                {
                    DataTable lCount = inPackageDS.Tables["LocationProps"];
                    // The table is removed from the package first because a DataTable can belong
                    // to only one DataSet at a time.
                    inPackageDS.Tables.Remove(lCount);
                    lProcessed = new DataSet();
                    lProcessed.Tables.Add(lCount);
                    lUpdatedCollection = true;
                }
                else
                    LocationProps.SaveToDataSet(ref lProcessed);

                if (lUpdatedCollection || (inPackageDS == null))
                {
                    // Save to local file and reload
                    lProcessed.Locale = CultureInfo.CreateSpecificCulture("en-US");
                    // Creates an empty file if none exists before the writer opens it.
                    string lAttachmentsCacheFile = Path.Combine(GenInfo.FilesFullPath, kAssigningCacheFileName);
                    if (File.Exists(lAttachmentsCacheFile) == false)
                        File.Create(lAttachmentsCacheFile).Close();

                    XmlTextWriter lXTW = new XmlTextWriter(lAttachmentsCacheFile, System.Text.Encoding.Unicode);
                    using (lXTW.BaseStream)
                    {
                        lXTW.Formatting = Formatting.Indented;
                        // WriteSchema stores column types inline, so the loader's ReadXml restores
                        // them.
                        lProcessed.WriteXml(lXTW, System.Data.XmlWriteMode.WriteSchema);
                        lXTW.Close();
                    }
                    // If nothing was loaded yet, the LocationProps getter first reads the file
                    // just written before this load runs.
                    if (lUpdatedCollection)
                        LocationProps.LoadFromDataSet(lProcessed, true);
                    Reload(false);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a failed update leaves the previous
                // cache in use.
                Logger.AddExceptionTrace(ex);
            }
        }

    }
}
