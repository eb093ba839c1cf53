// Stand-in for the maker's Downloader library (not to be had here). It does the real work over
// HTTP: DownloadFile fetches an address into a file (resuming a partial file where asked) and
// reports its progress; CheckAndDLUpgrade asks the server the client points at for its newest
// version and downloads the upgrade when that version is newer. Only the members the client calls.
//
// Upgrade check: GET <check URL>?org=<org>&user=<user>&ver=<current version>. The answer is plain
// text: the newest version on the first line and the address of its installer on the second.
using System;
using System.IO;
using System.Net;

namespace Downloader
{
    public interface IDLProgress
    {
        void Start(string inName, int inThreadIndex, long inMax);
        void Message(string inText);
        void Log(string inMessage);
        void SetProgress(int inThreadIndex, int inItemIndex, long inCurr);
        void Initialize(int inThreadIndex, int inItemIndex);
        void FinishSuccess(double inSizeMB, int inThreadIndex, int inItemIndex);
        void FinishError(string inError, int inThreadIndex, int inItemIndex);
        bool Cancel { get; }
        bool Success { get; set; }
        string Error { get; set; }
        void UpgradStarted();
        void UpgradReady();
        void UpgradeFailed(string inReason);
    }

    public static class DownloadUtils
    {
        public delegate void SetProxyValuesHandler(HttpWebRequest ioRequest);

        internal static HttpWebRequest CreateRequest(string inURL, bool inUseProxyHandler)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(inURL);
            if (inUseProxyHandler && UpgradeUtils.SetProxyHandler != null)
                UpgradeUtils.SetProxyHandler(request);
            return request;
        }

        /// <summary>
        /// Downloads inURL into inTargetPath. With inResume an existing file is continued from its
        /// length (a Range request); otherwise it is replaced unless inOverwrite is false and it exists.
        /// </summary>
        public static bool DownloadFile(int inThreadIndex, int inItemIndex, string inURL, string inTargetPath, bool inOverwrite, bool inResume,
            bool inUseProxyHandler, IDLProgress inProgress, out string outError)
        {
            outError = null;
            try
            {
                if (inProgress != null)
                    inProgress.Initialize(inThreadIndex, inItemIndex);
                FileInfo target = new FileInfo(inTargetPath);
                if (target.Exists && !inOverwrite && !inResume)
                    throw new IOException("The file " + inTargetPath + " exists.");
                long start = inResume && target.Exists ? target.Length : 0;
                HttpWebRequest request = CreateRequest(inURL, inUseProxyHandler);
                if (start > 0)
                    request.AddRange(start);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                        start = 0;
                    long total = response.ContentLength < 0 ? -1 : start + response.ContentLength;
                    if (inProgress != null)
                        inProgress.Start(Path.GetFileName(inTargetPath), inThreadIndex, total);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(inTargetPath)));
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = new FileStream(inTargetPath, start > 0 ? FileMode.Append : FileMode.Create))
                    {
                        byte[] buffer = new byte[64 * 1024];
                        long done = start;
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (inProgress != null && inProgress.Cancel)
                                throw new OperationCanceledException("The download was cancelled.");
                            output.Write(buffer, 0, read);
                            done += read;
                            if (inProgress != null)
                                inProgress.SetProgress(inThreadIndex, inItemIndex, done);
                        }
                        if (inProgress != null)
                            inProgress.FinishSuccess(done / (1024.0 * 1024.0), inThreadIndex, inItemIndex);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                outError = ex.Message;
                if (inProgress != null)
                {
                    inProgress.Log("Download of " + inURL + " failed: " + ex.Message);
                    inProgress.FinishError(ex.Message, inThreadIndex, inItemIndex);
                }
                return false;
            }
        }
    }

    public static class UpgradeUtils
    {
        public static DownloadUtils.SetProxyValuesHandler SetProxyHandler;

        /// <summary>
        /// Asks inCheckURL for the newest version; when it is newer than inCurrentVersion, downloads its
        /// installer into the folder Upgrade under inAppDir. True when an upgrade was downloaded.
        /// </summary>
        public static bool CheckAndDLUpgrade(string inAppName, string inCheckURL, string inCurrentVersion, string inVerName, string inOrgID,
            string inAppDir, object inOwner, IDLProgress inProgress, string inUserID)
        {
            string[] answer;
            try
            {
                string url = inCheckURL + (inCheckURL.Contains("?") ? "&" : "?") + "org=" + Uri.EscapeDataString(inOrgID ?? string.Empty)
                    + "&user=" + Uri.EscapeDataString(inUserID ?? string.Empty) + "&ver=" + Uri.EscapeDataString(inCurrentVersion ?? string.Empty);
                using (WebResponse response = DownloadUtils.CreateRequest(url, true).GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    answer = reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception ex)
            {
                if (inProgress != null)
                    inProgress.Log("Upgrade check failed: " + ex.Message);
                return false;
            }
            Version newest, current;
            if (answer.Length < 2 || !Version.TryParse(answer[0].Trim(), out newest) || !Version.TryParse(inCurrentVersion, out current) || newest <= current)
                return false;
            if (inProgress != null)
            {
                inProgress.Message("Downloading version " + newest + (string.IsNullOrEmpty(inVerName) ? string.Empty : " (" + inVerName + ")"));
                inProgress.UpgradStarted();
            }
            string installerURL = answer[1].Trim();
            string target = Path.Combine(Path.Combine(inAppDir, "Upgrade"), Path.GetFileName(new Uri(installerURL).LocalPath));
            string error;
            if (DownloadUtils.DownloadFile(0, 0, installerURL, target, true, false, true, inProgress, out error))
            {
                if (inProgress != null)
                    inProgress.UpgradReady();
                return true;
            }
            if (inProgress != null)
                inProgress.UpgradeFailed(error);
            return false;
        }
    }
}
