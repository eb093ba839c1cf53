/*
 * Contract for downloads: both download calls return a string, and the progress, completion, error
 * and join calls take a string cookie.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IDownloadMgr
    {
        string DownloadFile(string inURL, string inLocalPath, bool inOverride, string inPrompt, bool inAutoAdvance, bool inNoUI);
        /// <summary>
        /// Takes parallel arrays of URLs and local paths with the same flags as DownloadFile.
        /// </summary>
        string DownloadFiles(string[] inURL, string[] inLocalPath, bool inOverride, string inPrompt, bool inAutoAdvance, bool inNoUI);
        bool IsDownloadInProgress(string inCookie);
        bool IsDownloadComplete(string inCookie);
        string GetDownloadError(string inCookie);
        void JoinDownload(string inCookie);
    }
}
