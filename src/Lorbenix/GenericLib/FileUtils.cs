/*
 * Helpers for temporary paths, file-name cleanup, and replacing a destination file with a source
 * file, with recovery steps if the replace fails. The export-name pair is symmetric: the first
 * puts a GUID and an underscore before a name, and the second removes everything up to the first
 * underscore.
 */
using System;
using System.IO;


namespace Lorbenix.GenericLib
{
	public class FileUtils
	{
		public static string GetTempFolderLorbenix(bool inCreateIfNeeded)
		{
			

			// The folder path is returned even if creating it failed, since any error from
			// creation is ignored.
			string outFolder = Path.Combine(Path.GetTempPath(), "DBL");
			if (inCreateIfNeeded)
			{
				try
				{
					if (!Directory.Exists(outFolder))
					{
						Directory.CreateDirectory(outFolder);
					}
				}
				catch
				{
				}
			}
			return outFolder;
		}

		//--

		public static string GetTempFilePathLorbenix(bool inCreateIfNeeded)
		{
			// Only a unique path is built from a new GUID; no file is created.
			return Path.Combine(GetTempFolderLorbenix(inCreateIfNeeded), Guid.NewGuid().ToString());
		}

		//--

		public static string GetTempFilePath()
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		}

		// remove invalid chars
		public static string FixFileName(string inFileName)
		{
			// Null comes back as null. On Windows, "a:b?.txt" becomes "ab.txt" because ':' and '?'
			// are invalid file-name characters.
			string outName = inFileName;
			if (outName != null)
			{
				foreach (char cc in Path.GetInvalidFileNameChars())
				{
					outName = outName.Replace(cc.ToString(), string.Empty);
				}
				foreach (char cc in Path.GetInvalidPathChars())
				{
					outName = outName.Replace(cc.ToString(), string.Empty);
				}
			}
			return outName;
		}

		public static bool Replace(string inSourceFileName, string inDestinationFileName)
		{
			bool outOK = false;

			// The backup sits next to the source and only exists while File.Replace is used.
			string backupFileName = inSourceFileName + "_bak";
			try
			{
				// If either name is null or empty, nothing happens and false is returned.
				if (!string.IsNullOrEmpty(inSourceFileName) && !string.IsNullOrEmpty(inDestinationFileName))
				{
					if (File.Exists(inDestinationFileName))
					{
						File.Replace(inSourceFileName, inDestinationFileName, backupFileName, false);
					}
					else
					{
						File.Move(inSourceFileName, inDestinationFileName);
					}
					outOK = true;
				}
			}
			catch (Exception)
			{
				// Recovery: if a backup was made, it takes the destination's place. Otherwise the
				// source is copied over the destination, and the source is deleted only if that
				// worked.
				if (File.Exists(inDestinationFileName) && File.Exists(backupFileName))
				{
					File.Delete(inDestinationFileName);
				}
				if (File.Exists(backupFileName))
				{
					try
					{
						File.Move(backupFileName, inDestinationFileName);
						outOK = true;
					}
					catch
					{
					}
				}
				else
				{
					
					try
					{
						File.Copy(inSourceFileName,inDestinationFileName, true);
						outOK = true;
					}
					catch
					{
					}

				}


				if (outOK && File.Exists(inSourceFileName))
				{
					File.Delete(inSourceFileName);
				}
			}
			finally
			{
				// The backup is removed only once a destination file exists, so it is kept when
				// recovery left no destination.
				if (backupFileName != null && File.Exists(backupFileName))
				{
					if (File.Exists(inDestinationFileName))
					{

						File.Delete(backupFileName);
					}
				}
			}
			return outOK;
		}
		public static string GetScheduleExportFileName(string inFileName)
		{
			return string.Format("{0}_{1}", Guid.NewGuid(), inFileName);
		}
		public static string GetScheduleExportRealFileName(string inPath)
		{
			string fileName = Path.GetFileName(inPath);
			// IndexOf gives -1 when there is no underscore, so index 0 returns the whole name;
			// "<guid>_report_v2.csv" gives "report_v2.csv" because a GUID's text has no
			// underscores.
			int index = fileName.IndexOf("_") + 1;
			return fileName.Substring(index, fileName.Length - index);
		}

		
	}
}
