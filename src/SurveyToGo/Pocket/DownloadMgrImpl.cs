/*
 * Tracks file downloads requested by survey logic, each identified by a GUID cookie string.
 * DownloadFiles records an operation in mOperations and hands the cookie, plus the DoDownload and
 * DoEnd callbacks, to the survey's question form, which drives the work. DoDownload fetches each
 * URL over HTTP into its local file, and DoEnd publishes the outcome through
 * SendOnDownloadComplete and may advance to the next question. Callers poll with the cookie
 * through IsDownloadInProgress, IsDownloadComplete and GetDownloadError, or call JoinDownload to
 * bring up the progress UI. ClearAll forgets every operation, after which those cookies report
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    public class DownloadMgrImpl:IDownloadMgr
    {
        /// <summary>
        /// Chunk size in bytes used when copying the response stream to disk.
        /// </summary>
        private const int kBufferSize = 4096;

        private PocketSurvey mPocketSurvey = null;
        /// <summary>
        /// Keyed by the cookie returned from DownloadFiles; entries stay here until ClearAll.
        /// </summary>
        private Dictionary<string, DownloadFileOperation> mOperations = new Dictionary<string, DownloadFileOperation>();

        public DownloadMgrImpl(PocketSurvey inSurvey)
        {
            mPocketSurvey = inSurvey;            
        }

        /// <summary>
        /// Single-file form: it wraps both arguments in one-element arrays so it follows the same
        /// path as DownloadFiles.
        /// </summary>
        public string DownloadFile(string inURL, string inLocalPath, bool inOverride, string inPrompt, bool inAutoAdvance, bool inNoUI)
        {
            return DownloadFiles(new string[] { inURL }, new string[] { inLocalPath }, inOverride, inPrompt, inAutoAdvance, inNoUI);
        }

        /// <summary>
        /// inURL and inLocalPath are paired by index. inNoUI is inverted into the operation's
        /// ShowUI flag, which later gates auto-advance in DoEnd.
        /// </summary>
        public string DownloadFiles(string[] inURL, string[] inLocalPath, bool inOverride, string inPrompt, bool inAutoAdvance, bool inNoUI)
        {
            string cookie = Guid.NewGuid().ToString();
            DownloadFileOperation op = new DownloadFileOperation(inURL, inLocalPath, inOverride, inAutoAdvance, (!inNoUI));
            // The operation is registered before the form is given the cookie, so the callbacks
            // find it when they look it up.
            mOperations.Add(cookie, op);

            mPocketSurvey.QuestionForm.DownloadFiles(cookie, inPrompt, inNoUI, DoDownload, DoEnd);

            return cookie;
        }

        /// <summary>
        /// For an unknown cookie, both this and IsDownloadComplete return false instead of
        /// throwing.
        /// </summary>
        public bool IsDownloadInProgress(string inCookie)
        {
            DownloadFileOperation op = GetOp(inCookie);
            return (op != null && op.InProgress);
        }
        public bool IsDownloadComplete(string inCookie)
        {
            DownloadFileOperation op = GetOp(inCookie);
            return (op != null && op.Complete);
        }
        public string GetDownloadError(string inCookie)
        {
            string error = null;
            try
            {
                // For an unknown cookie GetOp returns null and the property access throws, which
                // the catch turns into a null result.
                error = GetOp(inCookie).Error;
            }
            catch { }
            return error;
        }

        public void JoinDownload(string inCookie)
        {
            DownloadFileOperation op = GetOp(inCookie);
            if (op != null)
            {
                // Complete is only set from Success in DoEnd, so a failed download takes the else
                // branch and shows the download UI again.
                if (op.Complete)
                {
                    if (op.AutoAdvance)
                    {
                        mPocketSurvey.GotoNext();
                    }
                }
                else
                {
                    // Setting ShowUI lets DoEnd auto-advance an operation that was started with no
                    // UI once the user has joined it.
                    op.ShowUI = true;
                    mPocketSurvey.QuestionForm.ShowDownload(inCookie);
                }
            }
        }


        /// <summary>
        /// Operations are dropped whether or not they are still InProgress.
        /// </summary>
        internal void ClearAll()
        {
            mOperations.Clear();
        }

        private DownloadFileOperation GetOp(string inCookie)
        {
            DownloadFileOperation op = null;
            mOperations.TryGetValue(inCookie, out op);
            return op;
        }

        private class DownloadFileOperation
        {
            public string Message = null;
            public string[] LocalFiles= null;
            public string[] URLs = null;
            public string Error = null;
            public bool AutoAdvance = false;
            public bool Override = false;
            public bool ShowUI = true;
            public bool Complete = false;
            public bool InProgress = false;
            public bool Success = false;

            public DownloadFileOperation(string[] inURL, string[] inLocalPath, bool inOverride, bool inAutoAdvance, bool inShowUI)
            {
                Success = false;
                InProgress = false;
                Complete = false;

                ShowUI = inShowUI;
                Override = inOverride;
                AutoAdvance = inAutoAdvance;
                LocalFiles = inLocalPath;
                URLs = inURL;
            }

        }

        /// <summary>
        /// Per-file carrier for DownloadFromUrl, which writes Error back into it when it fails.
        /// </summary>
        private class DLDetails
        {
            public string Url = null;
            public FileStream File = null;
            public string Error = null;

            public DLDetails(string inUrl, FileStream inFile, string inError)
            {
                Url = inUrl;
                File = inFile;
                Error = inError;
            }
        }

        public delegate void ThreadFunc(string inKey);

        /// <summary>
        /// Sets Success up front and clears it at the first failing file, leaving the later files
        /// untouched. InProgress is cleared here only when an exception escapes; on a normal finish
        /// it stays true until DoEnd.
        /// </summary>
        public void DoDownload(string inOpKey)
        {
            try
            {
                // For an unknown key GetOp returns null and the next property write throws, which
                // the outer catch absorbs.
                DownloadFileOperation op = GetOp(inOpKey);
                op.InProgress = true;
                op.Success = true;

                try
                {
                    int i = 0;
                    foreach (string file in op.LocalFiles)
                    {
                        string localPath = UILogic.FixLocalPath(file);

                        FileStream f = null;
                        // Override chooses FileMode.Create, which truncates an existing file.
                        // Otherwise CreateNew throws IOException if the file exists, and the catch
                        // below records that as the operation's error.
                        if (op.Override)
                        {
                            f = new FileStream(localPath, FileMode.Create);
                        }
                        else
                        {
                            f = new FileStream(localPath, FileMode.CreateNew);
                        }

                        // i walks op.URLs in step with LocalFiles. A URL array shorter than the
                        // path array throws IndexOutOfRangeException, which the catch below
                        // records.
                        DLDetails details = new DLDetails(op.URLs[i++], f, op.Error);
                        if (!DownloadFromUrl(details))
                        {
                            op.Success = false;
                            op.Error = details.Error;
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    op.Success = false;
                    op.InProgress = false;
                    op.Error = ex.ToString();
                }
            }
            catch { }
        }

        /// <summary>
        /// Complete mirrors Success, so IsDownloadComplete stays false for failed operations.
        /// Auto-advance happens only when the operation asked for it, succeeded and has UI shown.
        /// An unknown key throws on the first property write and is swallowed.
        /// </summary>
        public void DoEnd(string inKey)
        {
            try
            {
                DownloadFileOperation myOp = GetOp(inKey);
                myOp.InProgress = false;
                myOp.Complete = myOp.Success;

                mPocketSurvey.SendOnDownloadComplete(inKey, myOp.LocalFiles, myOp.URLs, myOp.Success, myOp.Error);

                if (myOp.AutoAdvance && myOp.Success && myOp.ShowUI)
                {
                    mPocketSurvey.GotoNext();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Streams the response body into ioDLDetails.File in kBufferSize chunks, closes the file
        /// and returns true only after the whole body is written. On any exception it puts the
        /// message into ioDLDetails.Error and closes the file, so the caller can report the
        /// failure.
        /// </summary>
        private static bool DownloadFromUrl(DLDetails ioDLDetails)
        {
            bool result = false;

            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ioDLDetails.Url);

                SurveyToGo.WebServices.Clients.SetWebRequestDefaults(req);

                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();

                using (Stream stream = resp.GetResponseStream())
                {
                    int byteCount;
                    byte[] buffer = new byte[kBufferSize];

                    // loop to read & write to file
                    byteCount = stream.Read(buffer, 0, kBufferSize);
                    // Read returns 0 at the end of the stream, which ends the loop; a body of 0
                    // bytes still leaves an empty file.
                    while (byteCount > 0)
                    {
                        ioDLDetails.File.Write(buffer, 0, byteCount);
                        try { byteCount = stream.Read(buffer, 0, kBufferSize); }
                        catch
                        {
                            throw;
                        }
                    }
                    ioDLDetails.File.Close();
                    stream.Close();
                }

                resp.Close();

                result = true;
            }
            catch (System.Exception ex)
            {
                ioDLDetails.Error = ex.Message;
                try { ioDLDetails.File.Close(); }
                catch { }
            }

            return result;
        }
    }
}
