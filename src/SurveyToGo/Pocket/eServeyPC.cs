/*
 * Declares two callback contracts. IOnServerSyncProgress extends the downloader's progress
 * interface with block counts and per-file download steps during a server sync. ISTGForm lets
 * callers bring a form to the foreground, ask about relaunch, idle and go-back states, and get at
 * the Form itself.
 */
using System.Windows.Forms;

using Lorbenix.GenericLib;
using Downloader;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.API.Helper;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using static SurveyToGo.Pocket.ResultsDAL;
using SurveyToGo.WebServices;
using static SurveyToGo.WebServices.Clients;
using SurveyToGo.WebServices.Services.Clients;
using SurveyToGo.Pocket.ExtraTools;
using System.Web.Services.Protocols;

using System.Drawing.Imaging;

namespace SurveyToGo.Pocket
{
    public interface IOnServerSyncProgress : Downloader.IDLProgress
    {
        void SetBlockCount(int inBlockCount, bool inHasURLs);
        void SetBlockDone();
        void SetFileDownloadCount(int inTotalCount);
        void SetFileDownloadStart(int inIndex, long inFileSize);
        void SetFileDownloadEnd(int inIndex);
        /// <summary>
        /// inIndex names the file in the download batch, and inAttachmentIndex names the attachment
        /// within it. inCurr is the current progress count.
        /// </summary>
        void SetFileDownloadProgress(int inIndex, int inAttachmentIndex, long inCurr);
        void SetFileDownloadDone();
    }

    public interface ISTGForm
    {
        void SetForground();
        bool ReadyToReLaunch();
        bool AppReLaunched();
        bool IdleTimeReached();
        bool GoBackReached();
        Form Form { get; }
    }
}
