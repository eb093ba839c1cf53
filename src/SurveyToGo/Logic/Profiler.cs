using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Simple static class for logging of SurveyToGo events.
    /// 
    /// If the PROFILE compile variable is defined, logs the timed entries to a file. Otherwise
    /// all the calls are ignored.
    /// </summary>
    public class Profiler
    {
        // the name of the file that is used as the log
        private string m_log;

        private Mutex m_mutex;

        private DateTime mLastEntry = DateTime.MinValue;

        private static Profiler sProfile;
        private static readonly object sProfileLock = new object();
        private static Profiler Profile
        {
            get
            {
                lock (sProfileLock)
                {
                if (sProfile == null)
                {
                    // Relative device path. The instance is created lazily on first use, under
                    // sProfileLock, so only one instance and mutex exist.
                    sProfile = new Profiler(@"Program Files\SurveyToGo\profile.txt");
                }
                }

                return sProfile;
            }
        }

        private Profiler(string inLogFile)
        {
            m_log = inLogFile;

            m_mutex = new Mutex();
        }

        /// <summary>
        /// This overload ignores the entry, so single-argument AddEntry calls write nothing.
        /// </summary>
        private void Add(string inEntry)
        {
        }

        /// <summary>
        /// Appends one entry per call. The file is reopened and closed each time so no handle stays
        /// open between entries.
        /// </summary>
        private void Add(bool fShowTime, string inEntry)
        {
            StreamWriter logger = null;
            try
            {
                m_mutex.WaitOne();
                // Seeds the first call so that it never writes the gap marker.
                if (mLastEntry == DateTime.MinValue)
                {
                    mLastEntry = DateTime.Now;
                }

                // FileShare.None keeps other writers out while the line is written.
                logger = new StreamWriter(new FileStream(m_log, FileMode.Append,
                    FileAccess.Write, FileShare.None));

                DateTime n = DateTime.Now;
                int tc = Environment.TickCount;
                // For example, a gap of 1.5 s since the previous entry is over 1, so a *****
                // separator line comes first.
                TimeSpan sp = n.Subtract(mLastEntry);
                // if more than 1 second, write ****
                if (sp.TotalSeconds > 1)
                    logger.WriteLine("*****");
                mLastEntry = DateTime.Now;

                // Timed format is date|time|tick count|text.
                if (fShowTime)
                    logger.WriteLine("{0:yyyy-MM-dd|HH:mm:ss}|{1}|{2}",
                        n, tc, inEntry);
                else
                    logger.WriteLine(inEntry);

                // make sure it's all flushed and close up the stream
                logger.Flush();
                logger.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                // The catch swallows the exception; the writer is closed and the mutex released
                // on every path.
                if (logger != null)
                    logger.Close();
                m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Without the PROFILE symbol, calls to this method are removed at compile time.
        /// </summary>
        [Conditional("PROFILE")]
        public static void AddEntry(string inEntry)
        {
            Profiler.Profile.Add(inEntry);
        }

        [Conditional("PROFILE")]
        public static void AddEntry(bool fShowTime, string inEntry)
        {
            Profiler.Profile.Add(fShowTime, inEntry);
        }
    }
}
