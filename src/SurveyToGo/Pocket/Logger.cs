using System;
using System.IO;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Diagnostics;

namespace SurveyToGo.Pocket {
	public class Logger {
		#region static members

		private static string kLogFile = Path.Combine(GenInfo.LorbenixDirPath,"STGLog.txt");

		// per ppc for the rest of the app
		private static Logger sLog = null;

		// guards the save/restore of the disabled flag in forced logging
		private static readonly object sHardLock = new object();

		// Set Logger's path once during PDA's App Configuration
		public static void SetLoggerPath(string inPath,bool inVerbose) {
			kLogFile = inPath;
			sVerbose = inVerbose;
		}

		private static Logger Log {
			get {
				lock(typeof(Logger)) {
					if (sLog == null) {
        		sLog = new Logger(kLogFile);
					}
				}
				return sLog;
			}
		}

		#endregion static members

		private string			    mLog;

    // mutex used to prevent more than one instance of PPC to write to the file simultaneously
		private Mutex							mMutex;

		private ResourceManager   mResMgr;

		// used to disable logging in case of large errors
		private bool		          mDisabled;

    private const int       kMaxLogSize = 1 * 1024 * 1024; // 1 Mb
		
    private static bool      sVerbose;							

    // per PPC instance
		private Logger(string inLogFile) {
			mLog = inLogFile;
			mMutex = new Mutex(false, "SurveyToGo.Pocket.Logger");

			try {
        mResMgr = new ResourceManager("SurveyToGo.Pocket.Logger", Assembly.GetExecutingAssembly());
			} catch ( Exception /*e*/ ) {
				// silently ignore
			}

      // truncate the file when it grows too large
      FileInfo    infoFile = new FileInfo(kLogFile);
      if ((infoFile.Exists) && (infoFile.Length > kMaxLogSize)) {
        infoFile.Delete();
      }
    }

    private void Add(bool fShowTime, eLogEntry inEntry, string inFormat, params object[] inParams) {
			if (mDisabled) {
				return;
			}

			StreamWriter wr = null;

			try {
				string text;
				try {
					if (inFormat == null) {
						text = mResMgr.GetString(inEntry.ToString());
					} else {
						text = inFormat;
					}
					
	        if (inParams.Length > 0) {
						text = string.Format(text,inParams);
					}
				} catch {
					text = "**** " + inFormat;
				}

				mMutex.WaitOne();

				wr = new StreamWriter(new FileStream(mLog,FileMode.Append,FileAccess.Write,FileShare.None));

				DateTime dtNow = DateTime.Now;
				if (fShowTime) {
          wr.WriteLine("{0:yyyy-MM-dd|HH:mm:ss}\t{1}\t{2}",dtNow,inEntry,text);
				} else {
					wr.WriteLine(text);
				}

			} catch (Exception ex) {
				// what can I do, Should never happen anyway
				ex.ToString();
			} finally {
				try {
					if (wr != null) {
						wr.Close();
					}
				} catch {;}

				mMutex.ReleaseMutex();
			}
		}

		public static string GetAllLogs() {
			return Log.DoGetAllLogs();
		}

		private string DoGetAllLogs() {
			
      string ret = string.Empty;

			try {
				mMutex.WaitOne();

				using (FileStream fs = new FileStream(Log.mLog,FileMode.Open,FileAccess.Read)) {												
					using (StreamReader reader = new StreamReader(fs)) {
            ret = PocketSurvey.InnerCreateInfoString() + Environment.NewLine + reader.ReadToEnd();
					}
				}
			} finally {
				mMutex.ReleaseMutex();
			}	
		
			return ret;
		}

		public static void DisableLog() {
			Log.mDisabled = true;
		}

		// ****** entry logger methods
		[Conditional("LOG")]
		public static void AddEntry(eLogEntry inEntry,params object[] inParams) {
			Log.Add(true,inEntry,null,inParams);
		}

		// forced
		[Conditional("LOG")]
		public static void AddEntryHard(eLogEntry inEntry,params object[] inParams) {
			lock(sHardLock) {
				bool enabled = Log.mDisabled;

				Log.mDisabled = false;
				Log.Add(true,inEntry,null,inParams);
				Log.mDisabled = enabled;
			}
		}

		// ****** trace logger methods

    // *** Important note: a 'trace' is a general activity, and Add(Verbose)Trace should be used without exceptions!
    // *** AddTraceHard should only be used in exceptions and atypical cases, which must die early in filed usage!

		[Conditional("LOG")]
		public static void AddReleaseTrace(string inFormat,params object[] inParams) {
			Log.Add(true,eLogEntry.PPCTRACE,inFormat,inParams);
		}

		// will show up only in the debug build
		[Conditional("DEBUG")]
    public static void AddTraceDEBUG(string inFormat, params object[] inParams) {
      AddTrace(inFormat, inParams);
    }

		// will show up only in the debug build
		[Conditional("DEBUG")]
		public static void AddTraceDB(string inFormat,params object[] inParams) {
			Log.Add(true,eLogEntry.PPCDB,inFormat,inParams);
		}

		// really only for debug and verbose releases
		public static void AddVerboseTrace(string inFormat,params object[] inParams) {
			if (sVerbose) {
				Log.Add(true,eLogEntry.PPCTRACE,inFormat,inParams);
			}
		}

		// will show up in the release build - normal operation
		[Conditional("LOG")]
    [Conditional("TRACE")]
		public static void AddTrace(string inFormat,params object[] inParams) {
			Log.Add(true,eLogEntry.PPCTRACE,inFormat,inParams);
		}

		// forced
		// will always show up - unless initial state causes logging to be off
		public static void AddTraceHard(string inFormat,params object[] inParams) {
			lock(sHardLock) {
				bool enabled = Log.mDisabled;

				Log.mDisabled = false;
				Log.Add(true,eLogEntry.PPCTRACE,inFormat,inParams);
				Log.mDisabled = enabled;
			}
		}

		public static void AddExceptionTraceHard(Exception e) {
			AddTraceHard("*************Exception :{0}",e);
		}

		public static void AddExceptionTrace(Exception e) {
			AddTrace("*************Exception :{0}",e);
		}


		public static void AddExceptionTraceHard(string inPrefix, Exception e) {
			AddTraceHard("*************{1} Exception :{0}", e, inPrefix);
		}

		public static void AddExceptionTrace(string inPrefix, Exception e) {
			AddTrace("*************{1} Exception :{0}", e, inPrefix);
		}
	}
}
