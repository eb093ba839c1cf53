/*
 * Keeps the device's local store of survey attachment files in step with the attachment headers
 * kept through ResultsDAL. Files live in one directory, named "<version>_<guid>.atc". Init clears
 * temp copies, moves any old XML header cache into the DAL, then deletes files that are unknown or
 * superseded by a newer version. After a download, Update replaces the headers from the package
 * DataSet, and HandleFiles moves each downloaded temp file into place, compacting SQL CE stores,
 * and raises Added or Changed. GetAttachment gives callers a working copy, and headers are cached
 * in mAttachmentHdrs and reloaded lazily whenever that field is cleared.
 */
#define LOG
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using System.Xml;

using SurveyToGo.Logic;
using static SurveyToGo.Pocket.MuMeHolder;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.WebServices.Services.Clients;
using SurveyToGo.Storing.FileSystem;
namespace SurveyToGo.Pocket.ExtraTools 
{
   public class AttachmentMgr
   {
      /// <summary>
      /// Describes one attachment file found on disk, with the ID and version parsed from its name;
      /// sorting an array of these puts all versions of one ID together, newest first.
      /// </summary>
      private class AttachInfo : IComparable
      {
         public string FileName;
         public Guid AttachID;
         public int Version;
         
         public AttachInfo( string inFileName, Guid inAttachID, int inVersion )
         {
            FileName = inFileName;
            AttachID = inAttachID;
            Version = inVersion;
         }

         public ItemVerInfo ToVerInfo()
         {
            return new ItemVerInfo()
                      {
                         ItemID = AttachID, 
                         Type = eItemType.Attachment,
                         Version = Version
                      };
         }

         /// <summary>
         /// Orders by AttachID ascending, then by Version descending because the sign is flipped,
         /// so for versions 3 and 5 of one ID, 5 sorts first. Any object that is not an AttachInfo
         /// gives -1.
         /// </summary>
         public int CompareTo(object inObject)
         {
            int res = -1;
            AttachInfo other = inObject as AttachInfo;
            if (inObject is AttachInfo)
            {
               res = AttachID.CompareTo(other.AttachID);
               if (res == 0)                  
                  res = Version.CompareTo(other.Version) * -1;
            }
            return res;
         }
      }

      /// <summary>
      /// Root of all stored and temporary attachment files; SetAttachDir can change it at run time.
      /// </summary>
      private static string sAttachmentDir = GenInfo.SurveyAttachmentPath;
      /// <summary>
      /// Name of the XML header cache under GenInfo.FilesFullPath; it is read only to migrate it
      /// into the DAL and is then deleted.
      /// </summary>
      private const string kAttachmentCacheFileName = "Attachments.dat";

      private const string kAttachmentSuffix = "atc";
      /// <summary>
      /// Working copies are named with ".atc.t" followed by an extension; files matching either
      /// temp suffix are deleted at Init.
      /// </summary>
      private const string kAttachmentSuffixTemp = kAttachmentSuffix + ".t";
      private const string kAttachmentSuffixTempOld = kAttachmentSuffix + "_t";

      /// <summary>
      /// Password used in both SQL CE connection strings when compacting database attachments.
      /// </summary>
      private const string kDBPassword = "<db-password>";
      
      private static AttachmentMgr sThis;


      /// <summary>
      /// Cached header collection; null means not loaded, and the AttachmentHdrs getter then
      /// reloads it from the DAL on next access.
      /// </summary>
      protected SrvAttachHeaders mAttachmentHdrs;      

      /// <summary>
      /// Each event receives the ID of the attachment that was added, removed or replaced.
      /// </summary>
      public event AttachmentChangedHandler Added;
      public event AttachmentChangedHandler Removed;
      public event AttachmentChangedHandler Changed;

      /// <summary>
      /// Private so that the single instance comes only from Manager.
      /// </summary>
      private AttachmentMgr() 
      { 
      }

      #region Static funcs() and props()

      /// <summary>
      /// Moves the whole directory, with its files, and then points all later paths there;
      /// Directory.Move throws if the target already exists, and in that case the stored path stays
      /// unchanged.
      /// </summary>
      public static void SetAttachDir(string inNewDir)
      {
         // Do only when new.
         if (sAttachmentDir != inNewDir)
         {
            // Simply move!
            Directory.Move(sAttachmentDir, inNewDir);
            sAttachmentDir = inNewDir;				
         }
      }

      //
      // Represents the serialized file name on the memory card
      //
      private static string GetAttachmentFileName(int inVersion, Guid inItemID)
      {
         // Example: version 5 and ID g give "5_g.atc"; GetAttachInfo splits this name back on '_'
         // to recover both values.
         return string.Format("{0}_{1}.{2}", inVersion, inItemID, kAttachmentSuffix);
      }

      private static string GetAttachmentFileFullPath(int inVersion, Guid inItemID)
      {
         return Path.Combine(sAttachmentDir, GetAttachmentFileName(inVersion, inItemID));
      }

      /// <summary>
      /// Maps each LocationStore header's ExtRefKey to the path GetAttachment returns when called
      /// without a survey; headers whose path comes back empty are left out.
      /// </summary>
      public Dictionary<int, string> GetAllLocationStoreSDFPaths()
      {
         Dictionary<int, string> locationStoreSDFPaths = new Dictionary<int, string>();
         SrvAttachHeader[] srvAttHdrByType = this.AttachmentHdrs.GetAllByType(eSurveyAttachmentType.LocationStore);

         if (srvAttHdrByType != null)
         {
            foreach (SrvAttachHeader srvAttHdr in srvAttHdrByType)
            {
               string locationStorePath = GetAttachment(srvAttHdr.AttachID, null);
               if (!string.IsNullOrEmpty(locationStorePath))
               {
                  locationStoreSDFPaths.Add(srvAttHdr.ExtRefKey, locationStorePath);
               }
            }
         }

         return locationStoreSDFPaths;
      }

      /// <summary>
      /// The cache file is deleted and the cached headers cleared only after the DAL write
      /// succeeds, so a failed write leaves the file in place for the next Init. Exceptions are
      /// logged and give false.
      /// </summary>
      private bool MoveToDAL()
      {
         bool bMoveSuccess = false;
         try
         {
            String attachmentDALCachePath = Path.Combine(GenInfo.FilesFullPath, kAttachmentCacheFileName);
         	if(File.Exists(attachmentDALCachePath) == true)
            {
               SrvAttachHeaders srvAttachHeaders = OldLoadAttachments();
               if(srvAttachHeaders != null && ResultsDAL.DAL.WriteAllSrvAttachHeaders(srvAttachHeaders))
               {
                  bMoveSuccess = true;
                  File.Delete(attachmentDALCachePath);
                  // Forces AttachmentHdrs to reload from the DAL, which now holds the migrated
                  // headers.
                  mAttachmentHdrs = null;
               }
            }
         }
         catch(Exception ex)
         {
            Logger.AddExceptionTraceHard("MoveToDAL", ex);
         }
         return bMoveSuccess;
      }

      /// <summary>
      /// Migration runs before the scan so that headers from the old cache count as known and their
      /// files are kept.
      /// </summary>
      public void Init()
      {
         if( !Directory.Exists( sAttachmentDir ))
            Directory.CreateDirectory( sAttachmentDir );
         
         // Delete all temporary attachment files.
         DeleteAllTempFiles();

         MoveToDAL();
 
         // Hopefully the directory has no subdirectories...

         AttachInfo[] infos = GetAttachInfo();
         
         // Sorting groups each ID with its newest version first, so the first file seen for an ID
         // is the one kept.
         Array.Sort(infos);

         Hashtable table = new Hashtable();
         
         // Example: with "3_g.atc" and "5_g.atc" and a header for g, version 5 is added to the
         // table, then version 3 is found in the table and deleted. A file whose ID has no header
         // is deleted whatever its version.
         foreach( AttachInfo info in infos )
         {
            SrvAttachHeader hdr = null;
            if (table.ContainsKey(info.AttachID))
            {
               // Delete duplicated old attachment files.
               TryDeleteFile( info.FileName );
            }
            else if ((hdr = AttachmentHdrs[info.AttachID]) == null)
            {
               // Delete unknown attachment files.
               TryDeleteFile( info.FileName );
            }
            else
            {
               table.Add(info.AttachID, info);
               
               // -1 marks an unknown version, and the kept file's name supplies it; this changes
               // only the cached header and is not written to the DAL here.
               if (hdr.Version == -1) // Unknown version
               {
                  hdr.Version = info.Version;
               }
            }
         }
      }

      private void DeleteAllTempFiles()
      {
         // Both temp suffixes are cleared only when the directory exists.
         if(Directory.Exists(sAttachmentDir) == true)
         {
            DeleteAllTempFiles(kAttachmentSuffixTemp);
            DeleteAllTempFiles(kAttachmentSuffixTempOld);
         }
      }

      /// <summary>
      /// A failure while listing the directory is ignored; single files that cannot be deleted are
      /// skipped by TryDeleteFile.
      /// </summary>
      private void DeleteAllTempFiles(string inSuffix)
      {
         try
         {
            foreach( string file in Directory.GetFiles( sAttachmentDir, "*." + inSuffix ))
               TryDeleteFile( file );
         }
         catch
         {
         }
      }

      //
      // Singleton
      //
      public static AttachmentMgr Manager
      {
         // Created on first access; Init is not called here, so callers run it separately.
         get
         {
            if( sThis == null ) 
               sThis = new AttachmentMgr();

            return sThis;
         }
      }

      public SrvAttachHeaders AttachmentHdrs //Replaced the Attachments Info Object
      {
         get
         {
            if( mAttachmentHdrs == null ) 
               LoadAttachments(); 

            return mAttachmentHdrs;
         }
      }

      /// <summary>
      /// Lists "*.atc" files and parses the version and ID from each name; a name that does not
      /// split into an integer and a GUID is skipped, so Init neither keeps nor deletes it.
      /// </summary>
      private static AttachInfo[] GetAttachInfo()
      {
         string[ ] files = Directory.GetFiles( sAttachmentDir, "*." + kAttachmentSuffix );
         ArrayList infoArray = new ArrayList();
         foreach( string file in files )
         {
            string[] parts = Path.GetFileNameWithoutExtension( file ).Split( '_' );
            
            try
            {
               int ver = int.Parse( parts[ 0 ] );
               Guid itemID = new Guid( parts[ 1 ] );
               
               infoArray.Add( new AttachInfo( file, itemID, ver ));
            }
            catch
            {
               continue;
            }
         }
      
         return (AttachInfo[]) infoArray.ToArray( typeof( AttachInfo ));
      }

      /// <summary>
      /// Reports only headers whose stored file exists and matches the expected length, so a
      /// missing or truncated file is left out.
      /// </summary>
      public ItemVerInfo[] GetCurrentAttachmentInfo()
      {
         List<ItemVerInfo> infos = new List<ItemVerInfo>();
         foreach (SrvAttachHeader hdr in AttachmentHdrs)
         {
            if (DoValidateAttachment(GetAttachmentFileFullPath(hdr.Version, hdr.AttachID), hdr.Length))
            {
               ItemVerInfo inf = new ItemVerInfo();
               inf.ItemID = hdr.AttachID;
               inf.Type = eItemType.Attachment;
               inf.Version = hdr.Version;
               infos.Add(inf);
            }
         }
         return infos.ToArray();
      }

      /// <summary>
      /// A length of -1 means unknown, and then only existence is checked; otherwise the size on
      /// disk must match exactly.
      /// </summary>
      private bool DoValidateAttachment(string inPath, long inExpectedLength)
      {
         bool isOK = false;
         FileInfo fInfo = new FileInfo(inPath);
         if (fInfo.Exists)
         {
            isOK = inExpectedLength == -1L || inExpectedLength == fInfo.Length;
         }
         return isOK;
      }

      /// <summary>
      /// Removed fires only when the header was in the cached collection, but the DAL delete runs
      /// in every case; files on disk are not touched here.
      /// </summary>
      private void DoDeleteAttach(Guid inAttachID)
      {
         if (AttachmentHdrs.Remove(inAttachID))
         {
            if (Removed != null)
            {
               Removed(inAttachID);
            }
         }
         ResultsDAL.DAL.DeleteSrvAttachHeaders(inAttachID);
      }
      
      //
      // Deleting on power outage risk - but no alternative known
      //
      private void DeleteAttach(Guid inAttachID)
      {
         // Removes the stored file and any working copy before the header; nothing is deleted for
         // an ID that has no header.
         SrvAttachHeader attHeader = AttachmentHdrs[inAttachID];
         if (attHeader != null)
         {
            TryDeleteFile(GetAttachmentFileFullPath(attHeader.Version, attHeader.AttachID));
            TryDeleteFile(attHeader.TempFileName);

            DoDeleteAttach(inAttachID);
         }
      }

      //
      // Deleting on power outage risk - but no alternative known
      //
      private static bool TryDeleteFile( string inFilePath )
      {
         // Returns true only when a file existed and was deleted; a null or empty path, a missing
         // file and any exception give false.
         bool success = false;
         try
         {
            if( inFilePath != null && inFilePath != string.Empty && File.Exists( inFilePath ))
            {
               File.Delete( inFilePath );
               success = true;
            }
         }
         catch
         {
            // Not a problem.
         }
         return success;
      }

      private static bool TryMoveFile( string inFilePath, string inDestination )
      {
         // Same rules as TryDeleteFile: false for a null, empty or missing source and for any
         // exception from File.Move, such as an existing target.
         bool success = false;
         try
         {
            if( inFilePath != null && inFilePath != string.Empty && File.Exists( inFilePath ))
            {
               File.Move( inFilePath, inDestination );
               success = true;
            }
         }
         catch
         {
            // Not a problem.
         }
         return success;
      }

      public string GetAttachment(eSurveyAttachmentType inType, int inID, Survey inSurvey)
      {
         // Finds the header by attachment type and external ID; an empty string means no header
         // matched.
         string retPath = string.Empty;
         Guid attachId = this.AttachmentHdrs.FindIDByTypeExtID(inType, inID);
         if (attachId != Guid.Empty)
         {
            retPath = this.GetAttachment(attachId, inSurvey);
         }
         return retPath;
      }
      public int GetAttachmentVersion(int inAttachExtRefKey, Survey inSurvey, out string outError)
      {
         // Scans every header and keeps the last one whose ExtRefKey matches, or -1 if none does;
         // outError is always null, and an exception ends the scan with the value found so far.
         int version = -1;
         outError = null;
         try
         {
            foreach (SrvAttachHeader attPointer in this.AttachmentHdrs)
            {
               if(attPointer.ExtRefKey == inAttachExtRefKey)
               {
                  version = attPointer.Version;
               }
            }
         }
         catch
         {
         }
         return version;
      }

      public string GetAttachment(Guid inAttachID, Survey inSurvey)
      {
         // An existing working copy is reused. A DoNotCopy header gets the stored file itself, and
         // otherwise the stored file is copied to a new working copy. The chosen path is saved in
         // TempFileName so later calls return it while that file exists. An ID with no header
         // gives an empty string.
         string retPath = string.Empty;
         SrvAttachHeader attPointer = this.AttachmentHdrs[inAttachID];
         if( attPointer != null )
         {
            if( attPointer.TempFileName == null ||
               attPointer.TempFileName == string.Empty ||
               !File.Exists( attPointer.TempFileName ))
            {
               SrvAttachHeader hdr = this.AttachmentHdrs[inAttachID];
               if (hdr != null)
               {
                  string filePath = GetAttachmentFileFullPath(hdr.Version, hdr.AttachID);
                  string tmpPath = string.Empty;
               
                  if (hdr.DoNotCopy)
                  {
                     // No copy is made: the returned path is the stored file itself.
                     tmpPath = filePath;
                  }
                  else
                  {
                     // TmpFile does not exist, create it, it will be cleaned later.
                     string ext = SrvAttachHeader.GuessBestExtension(hdr, inSurvey);
                     // The Exported atc file SurveyAttachment needs the extension from the original file that was imported
                     tmpPath = Path.Combine(sAttachmentDir, Path.GetFileNameWithoutExtension(filePath) + "." + kAttachmentSuffixTemp + ext);
                     
                     // Pause multimedia collecting
                     try
                     {
                        // Collecting is paused only around the copy, and failures to pause or
                        // resume are ignored.
                        MultiMedia.PauseCollecting();
                     }
                     catch
                     {
                     }
                     
                     try
                     {
                        // Overwrites any earlier copy of the same name. For version 3 of ID g the
                        // name is "3_g.atc.t" followed directly by the guessed extension. A copy
                        // failure reaches the caller after collecting resumes, and TempFileName is
                        // then not set.
                        File.Copy( filePath, tmpPath, true );
                     }
                     finally
                     {
                        // Resume multimedia collecting
                        try
                        {
                           MultiMedia.ResumeCollecting();
                        }
                        catch
                        {
                        }
                     }

                  }
                  // Saved on the header so that the next call reuses this file instead of copying
                  // again; DeleteAttach removes it.
                  retPath = attPointer.TempFileName = tmpPath;
               }
            } 
            else 
            {
               retPath = attPointer.TempFileName;
            }
         }
         return retPath;
      }


		
		/// <summary>
		/// LocationStore and SubjectStore headers are SQL CE databases, so their temp file is
		/// compacted into the final path and then deleted. Any failure there, and every other type,
		/// falls back to a plain move. Returns true when either step succeeded.
		/// </summary>
		private bool CompactAndMoveIfDB(Guid inAttachID, string inTempFilePath, string newFileName)
		{
         bool somethingReallyHappened = false;
         // If this was a database, it can be compressed.
         try
         {
            bool isDatabase = false;

            // With no header for the ID, the file is treated as not a database and just moved.
            SrvAttachHeader hdr = AttachmentHdrs[inAttachID];
            if (hdr != null)
            {
               isDatabase = (hdr.Type == eSurveyAttachmentType.LocationStore ||
                  hdr.Type == eSurveyAttachmentType.SubjectStore);
            }

            if (isDatabase)
            {
               string tempConnStr = string.Format("data source={0}; password={1}", inTempFilePath, kDBPassword);
               string normalConnStr = string.Format("data source={0}; password={1}", newFileName, kDBPassword);

               using (SqlCeEngine engine = new SqlCeEngine(tempConnStr))
               {
                  // Compact writes the compacted database to the destination named in the second
                  // connection string, and the source stays until it is deleted below.
                  engine.Compact(normalConnStr);
               }
               somethingReallyHappened = true;
               File.Delete(inTempFilePath);
            }
         }
         catch
         {
         }
			         
			// After a failed compaction the temp file is still there and is moved instead.
			if (!somethingReallyHappened)
				somethingReallyHappened = TryMoveFile(inTempFilePath, newFileName);
         
			return somethingReallyHappened;
		}

		#endregion

		/// <summary>
		/// (Callback) RemovePackages Response Handler
		/// </summary>
      internal void RemoveFiles(ItemRemovingInfo[] inRemoveInfos)
      {
         // Only items of type Attachment are handled; the first exception is logged and ends the
         // loop, so later items stay.
         try
         {
            foreach (ItemRemovingInfo info in inRemoveInfos)
            {
               if (info.Type == eItemType.Attachment)
                  DeleteAttach(info.ItemID);
            }
         }
         catch (Exception ex)
         {
            Logger.AddExceptionTraceHard("AttachmentMgr::RemoveFiles", ex);
         }
      }

      internal bool HandleFiles(Dictionary<Guid, TransferItemInfo> inAttachmentTable)
      {
         // Processes downloaded files in table order. A failed move removes that header, is logged
         // and stops the loop, so later files stay where they are and the result is false.
         bool finalRes = true;
         foreach (TransferItemInfo info in inAttachmentTable.Values)
         {
            string tempFilePath = info.FileName;
            string newFileName = GetAttachmentFileFullPath(info.Version, info.ItemID);

            // The target path is cleared first because File.Move does not overwrite an existing
            // file.
            TryDeleteFile(newFileName);

            bool success = CompactAndMoveIfDB(info.ItemID, tempFilePath, newFileName);

            if (success)
            {
               // A missing file or a size mismatch against FinalDownloadedSize drops the header;
               // the file stays, and Init deletes it at the next start because its ID is then
               // unknown.
               if (!DoValidateAttachment(newFileName, info.FinalDownloadedSize))
               {
                  DoDeleteAttach(info.ItemID);
               }
               else if (this.AttachmentHdrs[info.ItemID] != null)
               {
                  // No Updated info like MIME-Type
                  if (Changed != null)
                  {
                     Changed(info.ItemID);
                  }
               }
               else
               {
                  if (Added != null)
                  {
                     Added(info.ItemID);
                  }
               }
            }
            else
            {
               DoDeleteAttach(info.ItemID);
               Logger.AddTrace(String.Format("failure in HandleFiles, ItemID[{0}], Version[{1}], Type[{2}], FileName[{3}]", info.ItemID, info.Version, info.Type, info.FileName));
               finalRes = false;
               break; //finalRes will never be changed to true
            }
         }
         return finalRes;
      }

       private DataTable PrepTable(DataSet inPackageDS)
       {
           // Returns the package's attachment table after adding MimeType, Version and Length
           // columns when the package lacks them; null when there is no such table.
           DataTable attachTable = inPackageDS.Tables[SrvAttachHeaders.sTableName];
           if (attachTable != null)
           {
               if (!attachTable.Columns.Contains("MimeType"))
                   attachTable.Columns.Add(new DataColumn("MimeType", typeof(string)));
               if (!attachTable.Columns.Contains("Version"))
                   attachTable.Columns.Add(new DataColumn("Version", typeof(int)));
               if (!attachTable.Columns.Contains("Length"))
                   attachTable.Columns.Add(new DataColumn("Length", typeof(long)));
           }
           return attachTable;
       }

       public bool Update(DataSet inPackageDS, Dictionary<Guid, TransferItemInfo>[] inFilesTable)
      {
          // Replaces all headers with those in the package, taking versions and lengths from the
          // downloaded file lists when the attachment was downloaded and otherwise from the
          // previous header with the same ID. Returns the DAL write result, or true when there is
          // nothing to load.
          bool result = true;

          if (inPackageDS != null)
          {
              // Snapshot of the current headers taken before the cache is cleared below, so their
              // versions and lengths can be carried over.
              Dictionary<Guid, SrvAttachHeader> prevTable = new Dictionary<Guid, SrvAttachHeader>();
              foreach (SrvAttachHeader hdr in AttachmentHdrs)
                 prevTable[hdr.AttachID] = hdr;

              DataTable table = PrepTable(inPackageDS);
              // check table not null
              mAttachmentHdrs = null;
              if (table != null)
              {
                  // A DataTable can belong to only one DataSet, so it is detached from the package
                  // before being added to attachDS.
                  inPackageDS.Tables.Remove(table);

                  DataSet attachDS = new DataSet();
                  attachDS.Tables.Add(table);

                  mAttachmentHdrs = new SrvAttachHeaders();
                  mAttachmentHdrs.LoadFromDataSet(attachDS);


                  // Slots 1 and 6 of the file tables hold the attachment files; an ID is looked up
                  // in slot 1 first, then in slot 6.
                  Dictionary<Guid, TransferItemInfo> attach = inFilesTable[1];
                  Dictionary<Guid, TransferItemInfo> attachSrvDb = inFilesTable[6];  // attachments in db
                  foreach (SrvAttachHeader hdr in AttachmentHdrs)
                  {
                       TransferItemInfo info = attach.ContainsKey(hdr.AttachID) ? attach[hdr.AttachID] : attachSrvDb.ContainsKey(hdr.AttachID) ? attachSrvDb[hdr.AttachID] : null;
                        if (info != null)
                        {
                            // Example: a download with version 4 and size 1200 sets Version 4 and
                            // Length 1200; a size of -1 leaves the package's Length as it was.
                            if(info.FinalDownloadedSize != -1L)
                                hdr.Length = info.FinalDownloadedSize;
                            hdr.Version = info.Version;
                        }                        
                        else
                        {
                            SrvAttachHeader prevHdr;
                            if (prevTable.TryGetValue(hdr.AttachID, out prevHdr))
                            {
                                // An attachment not downloaded now keeps its earlier state: a
                                // previous Length 500 and Version 2 are copied over, again
                                // skipping a -1 length.
                                if(prevHdr.Length != -1L)
                                    hdr.Length = prevHdr.Length;
                                hdr.Version = prevHdr.Version;
                            }
                            else
                            {
                                // With neither a download nor a previous header, the package
                                // values stay and the case is only logged.
                                Logger.AddTrace("Attachment without data. AttachID[{0}]", hdr.AttachID);
                            }
                        }

                  }
                  result = ResultsDAL.DAL.WriteAllSrvAttachHeaders(AttachmentHdrs);
              }
          }
          return result;
      }

      public bool ValidateSurvey(FSStoreSurvey inSurvey)
      {
         // True unless a checked file is missing or has the wrong length, and the loop stops at
         // the first failure. Only the LocationStore whose ExtRefKey equals the survey's
         // LocationStoreID is checked. Other headers are checked only when the survey's own
         // attachment list names their ID, and all the rest pass.
         bool res = true;

         Attachments attachments = inSurvey.LoadAttachments();

         SrvAttachHeaders hdrs = AttachmentHdrs;
         for (int i = 0; res && (i < hdrs.Count); i++)
         {
            SrvAttachHeader hdr = hdrs[i];
            
            if (hdr.Type == eSurveyAttachmentType.LocationStore)
            {               
               if (hdr.ExtRefKey == inSurvey.QuickInfo.LocationStoreID)
               {
                  // We need to check the specific Location Store Attachment
                  if (!DoValidateAttachment(GetAttachmentFileFullPath(hdr.Version, hdr.AttachID), hdr.Length))
                  {
                     res = false;
                  }
               }
               else
               {
                  // This Attachment is not referenced and it happens when there is more than 1 Location Store for a Survey.
                  // Iteration will break the first time that is missing
                  continue;
               }
            }
            else 
            {
               // loop for when the Attachment is not a LocationStoreSDF
               foreach (object o in attachments)
               {
                  if (((Attachment)o).AttachID == hdr.AttachID)
                  {
                     // This surely doesn't mean that the Bytes expected are in the file
                     if (!DoValidateAttachment(GetAttachmentFileFullPath(hdr.Version, hdr.AttachID), hdr.Length))
                     {
                        res = false;
                     }
                     break;
                  }
               }
            }
         }
         return res;
      }

      protected void LoadAttachments() 
      {
          // Replaces the cache with whatever the DAL returns.
          mAttachmentHdrs = ResultsDAL.DAL.GetSrvAttachHeaders();
      }
      
      private SrvAttachHeaders OldLoadAttachments()
      {
         // A missing file gives an empty collection. Malformed XML is logged, copied aside with a
         // ".bad" suffix and deleted, and the empty collection is returned. Any other error gives
         // null, which MoveToDAL treats as failure.
         string attachCacheFile = Path.Combine( GenInfo.FilesFullPath, kAttachmentCacheFileName ); 
         SrvAttachHeaders headers = new SrvAttachHeaders();
         if( File.Exists( attachCacheFile ))
         {
            DataSet ds = new DataSet();
            XmlTextReader read = null;
            
            try
            {
               read = new XmlTextReader( attachCacheFile );
               // No external resources are resolved while reading the cache file.
               read.XmlResolver = null;
               ds.ReadXml( read, XmlReadMode.Auto );
               headers.LoadFromDataSet( ds, true );
            }
            catch( XmlException ex )
            {
               try
               {
                  if( read != null )
                  {
                     read.Close();
                     read = null;
                  }
               }
               catch{}
               
               Logger.AddEntry( eLogEntry.PPCTRACE, "Corrupt Attachments file: "+ ex.ToString() );
               try
               {
                  // File.Copy fails if a ".bad" copy already exists; that failure is ignored.
                  File.Copy( attachCacheFile, attachCacheFile + ".bad" );
               }
               catch{}
               
               // Cache file is corrupt.  The cache will be rebuilt 
               // automatically if the cache file does not exist, so get rid
               // of it.
               File.Delete( attachCacheFile );
            }
            catch( Exception ex )
            {
               headers = null;
               ex.ToString();
            }
            finally
            {
               if( read != null )
                  read.Close();
            }
         }

         return headers;
      }
   }

}
