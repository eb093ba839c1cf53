/*
 * Keeps up to five rotating backups of the results database and the attachment folders under
 * GenInfo.BackupPath, with folder 1 the newest. CreateBackup first builds a full copy in a "new"
 * staging folder. It then deletes slot 5, shifts each existing numbered folder up by one and
 * renames the staging folder to 1, so a failed copy leaves the existing backups as they were.
 * SDCardExists gates each run and also creates the backup place when it is missing. The two Delete
 * methods remove single files from folder 1 only.
 */
using System;
using System.IO;

using SurveyToGo.UserLogic;
using static SurveyToGo.Pocket.ResultsDAL;

namespace SurveyToGo.Pocket {
    #region SDBackupMgr
    public class SDBackupMgr
    {
        /// <summary>
        /// Number of numbered backup folders kept; the folder with this number is deleted before
        /// the others shift up.
        /// </summary>
        protected const int kNumOfBackups = 5;

        // Constructor
        public SDBackupMgr()
        {
        }

        // Functions
        public static bool SDCardExists 
        {
            get
            {
                // Tries to create a missing backup place and swallows any failure, so the result
                // reflects whether the folder exists afterwards; an empty path yields false.
                string path = GenInfo.BackupPlace;
                if ((path != string.Empty) && (!Directory.Exists(path))) {
                    try {
                        Directory.CreateDirectory(path);
                    } catch {
                    }
                }

                return ((path != string.Empty) && (Directory.Exists(path)));
            }
        }

        public static bool ShouldBackup
        {
            get
            {
                GenInfo.BackupPlace.Trim();
                return GenInfo.ShouldBackup;
            }
        }

        public static void CreateBackup()
        {
            if (ShouldBackup)
            {
                if (!SDCardExists)
                {
                    throw new Exception(SurveyToGo.Resources.ResMgr.GetString(UILogic.eResStringsMainForm.msg_err_MainForm_BackupFailed_SD));
                }

                string rootDirName = GenInfo.BackupPath; 
                string tempDirName = Path.Combine(rootDirName, "new");
                string dbDirName   = Path.Combine(tempDirName, "DataBase");
                string filesDirName = Path.Combine(tempDirName, GenInfo.FilesDirName);
                string surveyAttachDirName = Path.Combine(tempDirName, GenInfo.SurveyAttachDirName);
                string subjectAttachDirName = Path.Combine(tempDirName, GenInfo.SubjectAttachDirName);
                string failedSubAttachDir = Path.Combine(tempDirName, GenInfo.FailedSubjectDirName);

                try
                {
                    // Create the directory hirerarchy
                    if (!RecursiveDeleteDir(tempDirName))
                    {
                        // A staging folder left by an earlier failed run must be removed first; if
                        // that fails the backup stops rather than mixing old and new files.
                        throw new IOException("Unable to delete directory: " + tempDirName);
                    }
                    Directory.CreateDirectory(tempDirName);
                    Directory.CreateDirectory(dbDirName);
                    Directory.CreateDirectory(filesDirName);
                    Directory.CreateDirectory(surveyAttachDirName);
                    Directory.CreateDirectory(subjectAttachDirName);
                    Directory.CreateDirectory(failedSubAttachDir);
                    ResultsDAL.DAL.CreateBackup(Path.Combine(dbDirName, "MainDB.sdf"));
                    // Files with the .tmp extension are left out of the files copy; the three
                    // attachment folders are copied whole.
                    CopyDir(GenInfo.FilesFullPath,       filesDirName, ".tmp");
                    CopyDir(GenInfo.SurveyAttachmentPath, surveyAttachDirName, null);
                    CopyDir(GenInfo.SubjectAttachmentPath, subjectAttachDirName, null);
                    CopyDir(GenInfo.FailedSubjectsPath, failedSubAttachDir, null);
                }
                catch
                {
                    // A failure while staging removes the partial copy and rethrows, leaving the
                    // numbered backups untouched.
                    RecursiveDeleteDir(tempDirName);
                    throw;
                }

                string oldestDirName = Path.Combine(rootDirName, kNumOfBackups.ToString());
                // Slot 5 must go before the shift because Directory.Move fails when its target
                // exists; a missing slot counts as deleted.
                if (!RecursiveDeleteDir(oldestDirName))
                {
                    RecursiveDeleteDir(tempDirName);
                    throw new IOException("Unable to delete directory: " + oldestDirName);
                }

                // Shifts from the top down so each target is already free: with folders 1, 2 and 3
                // present, i = 4 is skipped, then 3 moves to 4, 2 to 3 and 1 to 2, leaving 1 free
                // for the new backup.
                for (int i = kNumOfBackups - 1; i > 0; i--)
                {
                    string src = Path.Combine(rootDirName, i.ToString());
                    string dst = Path.Combine(rootDirName, (i + 1).ToString());
                    if (Directory.Exists(src))
                    {
                        Directory.Move(src, dst);
                    }
                }

                Directory.Move(tempDirName, Path.Combine(rootDirName, "1"));
            }
        }

        /// <summary>
        /// Copies only the top-level files of inSource, not its subfolders, and does nothing when
        /// the source is missing. A file whose extension exactly matches inIgnoreExt (dot included,
        /// case-sensitive) is skipped, and null copies all of them. A failed copy of one file is
        /// swallowed so the rest still go.
        /// </summary>
        private static void CopyDir(string inSource, string inDest, string inIgnoreExt)
        {
            if (Directory.Exists(inSource))
            {
                foreach (string file in Directory.GetFiles(inSource))
                {
                    if ((inIgnoreExt == null) || (Path.GetExtension(file) != inIgnoreExt))
                    {
                        string fileName = Path.GetFileName(file);
                        try
                        {
                            File.Copy(file, Path.Combine(inDest, fileName));
                        }
                        catch (Exception e) { e.ToString(); }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the folder is gone afterwards, including when it never existed.
        /// Results of the nested calls are ignored: if anything inside cannot be removed, the final
        /// Directory.Delete throws on the non-empty folder, which is caught and yields false.
        /// </summary>
        public static bool RecursiveDeleteDir(string inDirName)
        {
            bool bRes = false;

            if (Directory.Exists(inDirName))
            {
                try
                {
                    string[] dirs = Directory.GetDirectories(inDirName);
                    foreach (string dir in dirs)
                    {
                        RecursiveDeleteDir(dir);
                    }
                    string[] files = Directory.GetFiles(inDirName);
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }

                    Directory.Delete(inDirName);
                    bRes = true;
                }
                catch
                {
                }
            }
            else
            {
                bRes = true;
            }

            return bRes;
        }

        /// <summary>
        /// Touches only slot 1; older slots keep their database copies.
        /// </summary>
        public static void DeleteDBBackup()
        {
            string fileName = Path.Combine(Path.Combine(Path.Combine(GenInfo.BackupPath, "1"), "DataBase"), 
                                          "MainDB.sdf");
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public static void DeleteIndexBackup()
        {
            string fileName = Path.Combine(Path.Combine(Path.Combine(GenInfo.BackupPath, "1"), GenInfo.FilesDirName),
                                          SurveyToGo.Storing.FileSystem.FSStoreFolder.IndexFileName);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

    }
    #endregion
}
