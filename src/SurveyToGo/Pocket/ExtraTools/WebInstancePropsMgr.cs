/*
 * Keeps the web instance properties in memory and in the XML cache file "WebInstanceProp.dat" in
 * the app's files folder, behind one shared manager created on first access. Props loads the cache
 * the first time it is read after startup or after Reload(true). Update either replaces the cache
 * with the "WebInstanceProps" table from a package DataSet or, when given null, writes the current
 * properties back to the cache. GetWebInstanceProp looks up one property set by instance ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;
using SurveyToGo.Logic;
using static SurveyToGo.Pocket.ResultsDAL;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class WebInstancePropsMgr
    {
        private static WebInstancePropsMgr sThis = null;

        private const string kCacheFileName = "WebInstanceProp.dat";
        protected WebInstanceProps mProps;

        WebInstancePropsMgr()
        { }

        public static WebInstancePropsMgr Manager
        {
            get
            {
                return (sThis == null) ? sThis = new WebInstancePropsMgr() : sThis;
            }
        }

        public WebInstanceProps Props
        {
            get
            {
                // Lazy load; a failed load that rethrows leaves mProps null, so the next access
                // tries again.
                if (mProps == null) Load();
                return mProps;
            }
        }

        protected void Load()
        {
            LoadFromFile();
        }

        protected void LoadFromFile()
        {
            string fname = Path.Combine(GenInfo.FilesFullPath, kCacheFileName);
            // Created before reading, so a missing cache file yields an empty property set rather
            // than null.
            mProps = new WebInstanceProps();
            if (System.IO.File.Exists(fname))
            {
                DataSet ds = new DataSet();

                XmlTextReader sr = null;
                try
                {
                    sr = new XmlTextReader(fname);
                    // With no resolver, the reader does not fetch external resources named in the
                    // file.
                    sr.XmlResolver = null;
                    ds.ReadXml(sr, System.Data.XmlReadMode.Auto);

                    mProps.LoadFromDataSet(ds, true);
                }
                catch (XmlException ex)
                {
                    try
                    {
                        if (sr != null)
                        {
                            sr.Close();
                            sr = null;
                        }
                    }
                    catch { }

                    Logger.AddEntry(eLogEntry.PPCTRACE, "Corrupt WebInstanceProps file: " + ex.ToString());

                    try
                    {
                        // Copy throws if a ".bad" file is already there; that is ignored and the
                        // delete still runs.
                        File.Copy(fname, fname + ".bad");
                    }
                    catch { }

                    File.Delete(fname);
                }
                catch (Exception ex)
                {
                    mProps = null;
                    Logger.AddEntry(eLogEntry.PPCTRACE, ex.ToString());
                    try
                    {
                        if (sr != null)
                        {
                            sr.Close();
                            sr = null;
                        }
                    }
                    catch { }
                    // Errors other than malformed XML leave mProps null and are passed to the
                    // caller.
                    throw;
                }
                // Closes the reader on the success path; both catch blocks already close it and
                // set it to null.
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        public void Reload(bool inFromFile)
        {
            // Clearing mProps makes the next Props access re-read the file; passing false does
            // nothing.
            if (inFromFile)
                mProps = null;
        }

        public bool GetWebInstanceProp(decimal inInstanceID, out WebInstanceProp outWebInstanceProp)
        {
            bool retVal = false;
            outWebInstanceProp = null;
            // An ID of -1 is never looked up and always returns false.
            if (inInstanceID != -1)
            {
                foreach (WebInstanceProp prop in Props)
                {
                    if (prop.InstanceID == inInstanceID)
                    {
                        outWebInstanceProp = prop;
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        public void Update(DataSet inPackageDS)
        {
            bool needToUpdate = false;
            DataSet writableDS = new DataSet();
            if (inPackageDS != null)
            {
                DataTable webInstancesTable = inPackageDS.Tables["WebInstanceProps"];
                if (webInstancesTable != null)
                {
                    // A DataTable can belong to only one DataSet, so it is removed from the
                    // package before being added to the new one.
                    inPackageDS.Tables.Remove(webInstancesTable);
                    writableDS = new DataSet();
                    writableDS.Tables.Add(webInstancesTable);
                    needToUpdate = true;
                }
            }
            else
            {
                // With no package, the current in-memory properties are written back to the cache
                // file.
                Props.SaveToDataSet(ref writableDS);
            }

            // A package with no "WebInstanceProps" table changes neither the file nor the memory
            // copy.
            if (needToUpdate || inPackageDS == null)
            {
                // A fixed culture keeps culture-dependent values in the file the same on every
                // device.
                writableDS.Locale = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

                string fn = Path.Combine(GenInfo.FilesFullPath, kCacheFileName);
                if (!File.Exists(fn))
                    File.Create(fn).Close();

                XmlTextWriter writer = new XmlTextWriter(fn, Encoding.Unicode);
                using (writer.BaseStream)
                {
                    writer.Formatting = Formatting.Indented;
                    // The schema is written with the data, so reading with XmlReadMode.Auto
                    // rebuilds the same table layout.
                    writableDS.WriteXml(writer, XmlWriteMode.WriteSchema);
                    writer.Close();
                }

                if (needToUpdate)
                {
                    // Refreshes the memory copy from the table that was just saved, so it matches
                    // the file without a re-read.
                    Props.LoadFromDataSet(writableDS, true);
                }

                Reload(false);
            }
        }
    }
}
