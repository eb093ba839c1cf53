/*
 * Runs one HTTP request asynchronously through a chain of begin/end callbacks and copies the
 * response body into a stream the caller supplies. StartAsync either opens the request stream to
 * upload raw bytes or a multipart form built from IVariables, or goes straight to
 * BeginGetResponse. Each stage hands off to the next callback, and any exception or timeout ends
 * in OnDone, which closes streams and raises Done at most once per run. SetWebServiceOptions must
 * run before StartAsync because it writes to WebRequest, which is set to null once the response
 * arrives. After Done fires without an error, WebServiceResponse rewinds the target stream and
 * decodes it with the charset taken from the response Content-Type.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using SurveyToGo.UserLogic.Interfaces;

namespace System.Net
{
    // a small client to make async requests to a given url.
    // read the result from response target stream once the Done event has fired.



    public class RequestDoneEventArgs : EventArgs
    {
        /// <summary>
        /// Null when the run finished normally; otherwise the exception from the stage that failed,
        /// or the TimeoutException created by the timeout watcher.
        /// </summary>
        private Exception mError;
        public Exception Error
        {
            get { return this.mError; }
            set { this.mError = value; }
        }
    }

    /// <summary>
    /// Per-request state lives in fields shared by callbacks that run on thread-pool threads. An
    /// instance serves one request, because WebRequest is created only in the constructors and set
    /// to null when the response arrives or the run ends.
    /// </summary>
    public class HttpClient
    {
        private const string kBoundary = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
        private const string kNewLine = "\r\n";

        public event EventHandler<RequestDoneEventArgs> Done;

        private string mUrl;
        private string mMethod;
        private byte[] mRequestData;
        private System.Net.WebRequest mWebRequest;
        private System.IO.Stream mResponseTargetStream;
        private System.Text.Encoding mResponseContentEncoding;
        private System.Net.HttpStatusCode mResponseStatusCode;
        private long mResponseContentLength;
        private string mResponseContentType;
        private object mTag;
        private SurveyToGo.UserLogic.Interfaces.IVariables mFormData;

        /// <summary>
        /// Set by StartAsync and cleared only inside OnDone under mDoneLock, so a timeout and a
        /// failing callback racing each other still produce a single completion.
        /// </summary>
        private bool mInProgress = false;
        private System.IO.Stream mReqStream;
        private System.IO.Stream mResponseStream;
        /// <summary>
        /// One 4096-byte buffer is reused by every read/write round of the response copy; only one
        /// round is in flight at a time.
        /// </summary>
        private byte[] mBuffer;
        /// <summary>
        /// Byte count of the last EndRead; zero marks the end of the response body and tells
        /// OnWroteTarget to finish instead of reading again.
        /// </summary>
        private int mLastReadCount;
        private readonly object mDoneLock = new object();

	    private SurveyToGo.UserLogic.Interfaces.IUserLogicSurveyInterface Engine { get; set; }
        public string Url { get { return this.mUrl; } private set { this.mUrl = value; } }
        public string Method { get { return this.mMethod; } private set { this.mMethod = value; } }
        public byte[] RequestData { get { return this.mRequestData; } private set { this.mRequestData = value; } }
        public SurveyToGo.UserLogic.Interfaces.IVariables FormData { get { return this.mFormData; } private set { this.mFormData = value; } }
        public System.Net.WebRequest WebRequest { get { return this.mWebRequest; } private set { this.mWebRequest = value; } }


        public System.IO.Stream ResponseTargetStream { get { return this.mResponseTargetStream; } private set { this.mResponseTargetStream = value; } }
        public System.Text.Encoding ResponseContentEncoding { get { return this.mResponseContentEncoding; } private set { this.mResponseContentEncoding = value; } }
        public System.Net.HttpStatusCode ResponseStatusCode { get { return this.mResponseStatusCode; } private set { this.mResponseStatusCode = value; } }
        public long ResponseContentLength { get { return this.mResponseContentLength; } private set { this.mResponseContentLength = value; } }
        public string ResponseContentType { get { return this.mResponseContentType; } private set { this.mResponseContentType = value; } }

        public object Tag { get { return this.mTag; } set { this.mTag = value; } }

        /// <summary>
        /// Raw-body form: RequestData is uploaded as is when not null; with null data the run goes
        /// straight to the response stage and sends no body.
        /// </summary>
        public HttpClient(IUserLogicSurveyInterface inEngine, string inUrl, string inMethod, byte[] inRequestData, System.IO.Stream inResponseTargetStream) {
            this.Engine = inEngine;
            this.Url = inUrl;
            this.Method = inMethod;
            this.RequestData = inRequestData;
            this.ResponseTargetStream = inResponseTargetStream;
            this.WebRequest = System.Net.WebRequest.Create(this.Url);
            this.WebRequest.Method = this.Method;
        }


        /// <summary>
        /// Form form: the method is always POST and the variables are written as a multipart body;
        /// with a null or empty collection StartAsync skips the upload entirely.
        /// </summary>
        public HttpClient(IUserLogicSurveyInterface inEngine, string inUrl, SurveyToGo.UserLogic.Interfaces.IVariables inRequestData, System.IO.Stream inResponseTargetStream) {
            this.Engine = inEngine;
            this.Url = inUrl;
            this.Method = "POST";
            this.FormData = inRequestData;
            this.ResponseTargetStream = inResponseTargetStream;
            this.WebRequest = System.Net.WebRequest.Create(this.Url);
            this.WebRequest.Method = this.Method;
        }

        public void StartAsync()
        {
            // Blocks overlapping runs on one instance; the flag is reset only by OnDone.
            if (this.mInProgress) {
                throw new Exception("A request is already in progress.");
            }
            this.mInProgress = true;

            try
            {
                this.mLastReadCount = 0;
                // The ?. makes a null FormData compare as false, so only non-null raw data or at
                // least one form variable opens the request stream.
                if (RequestData != null || this.FormData?.Count > 0) {
                    IAsyncResult asyncResult = this.WebRequest.BeginGetRequestStream(OnBeganReqStream, null);
                    this.RegisterTimeoutCallback(asyncResult);
                }
                else
                {
                    IAsyncResult asyncResult = this.WebRequest.BeginGetResponse(OnBeganResponse, null);
                    this.RegisterTimeoutCallback(asyncResult);
                }
            }
            catch (Exception ex)
            {
                // Synchronous failures from the Begin calls are reported through Done like the
                // asynchronous ones, so callers only need to handle the event.
                this.OnDone(ex);
            }
        }

        private void RegisterTimeoutCallback(IAsyncResult inAr)
        {
            // A Timeout of -1 means no watcher; otherwise a one-shot thread-pool wait is armed on
            // the operation's wait handle for Timeout milliseconds.
            if (this.WebRequest.Timeout != -1)
            {
                ThreadPool.RegisterWaitForSingleObject(
                    inAr.AsyncWaitHandle,
                    new WaitOrTimerCallback(this.TimeoutCallback),
                	null,
                    this.WebRequest.Timeout,
                	true);
            }
        }

        /// <summary>
        /// Runs either when the operation completes (timedOut is false, nothing to do) or when the
        /// wait expires; on expiry the request is aborted and the run ends with a TimeoutException,
        /// and any later failure from the aborted operation reaches OnDone after the flag is
        /// cleared and is ignored.
        /// </summary>
        private void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                try
                {
                    this.WebRequest.Abort();
                }
                catch { }
                System.TimeoutException tex = new TimeoutException("The web request timed out.");
                this.OnDone(tex);
            }
        }

        private void WriteLine(string inData)
        {
            this.Write(inData);
            this.Write(HttpClient.kNewLine);
        }

        /// <summary>
        /// Text parts of the multipart body are encoded as UTF-8 straight onto the open request
        /// stream, so these helpers work only between EndGetRequestStream and the stream's close in
        /// OnWroteReqStream.
        /// </summary>
        private void Write(string inData)
        {
            Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inData);
            this.mReqStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Copies a file into the request body in 4096-byte chunks; a missing file throws, which
        /// OnBeganReqStream turns into a failed run.
        /// </summary>
        private void WriteFile(string inPath)
        {
            using (System.IO.FileStream file = new System.IO.FileStream(inPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                byte[] buffer = new byte[4096];
                int readBytes;
                while ((readBytes = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    this.mReqStream.Write(buffer, 0, readBytes);
                }
                // The CRLF after the file bytes ends the part before the next delimiter line.
                this.Write(HttpClient.kNewLine);
            }
        }

        private void OnBeganReqStream(IAsyncResult inAsync)
        {
            try
            {
                this.mReqStream = this.WebRequest.EndGetRequestStream(inAsync);

                // Each variable becomes one part: a delimiter line, headers, a blank line, then
                // the content.
                if (this.FormData != null && this.FormData.Count > 0) {
                    foreach (string name in this.FormData.Names) {
                        // The delimiter is two dashes followed by the boundary value that
                        // SetWebServiceOptions puts into the Content-Type header; the two must
                        // match for the server to split the parts.
                        this.WriteLine("------WebKitFormBoundary7MA4YWxkTrZu0gW");
                        String value = this.FormData.GetValue(name);
                        if (value.ToLower().StartsWith("srvattach://")) {
                            string path = Engine.GetAttachmentFileName(value.Substring(12));
                            WriteLine("Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + value.Substring(12) + "\"");
                            WriteLine("Content-Type: application/octet-stream");
                            Write(kNewLine);
                            WriteFile(path);
                        } else if (value.ToLower().StartsWith("file://")) {
                            string path = value.Substring(7);
                            WriteLine("Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + Path.GetFileName(path) + "\"");
                            WriteLine("Content-Type: application/octet-stream");
                            Write(kNewLine);
                            WriteFile(path);
                        } else {
                            WriteLine("Content-Disposition: form-data; name=\"" + name + "\"");
                            Write(kNewLine);
                            WriteLine(value);
                        }
                    }

                    // The closing delimiter carries two trailing dashes to mark the end of the
                    // body.
                    WriteLine("------WebKitFormBoundary7MA4YWxkTrZu0gW--");

                    this.mReqStream.Flush();
                    // The form body was written synchronously, so OnWroteReqStream gets null and
                    // skips EndWrite.
                    this.OnWroteReqStream(null);
                } else {
                    // Raw-data path: the bytes are written asynchronously and OnWroteReqStream
                    // completes the write.
                    this.mReqStream.BeginWrite(this.RequestData, 0, this.RequestData.Length, this.OnWroteReqStream, null);
                }
            }
            catch (Exception ex)
            {
                this.OnDone(ex);
            }
        }

        private void OnWroteReqStream(IAsyncResult inAsync)
        {
            try
            {
                if (inAsync != null)
                {
                    this.mReqStream.EndWrite(inAsync);
                }
                // The request stream is closed before BeginGetResponse so the upload is complete
                // when the response is requested.
                this.mReqStream.Close();
                this.mReqStream = null;
                // A fresh timeout wait covers the response phase separately from the upload phase.
                IAsyncResult asyncResult = this.WebRequest.BeginGetResponse(this.OnBeganResponse, null);
                this.RegisterTimeoutCallback(asyncResult);
            }
            catch (Exception ex)
            {
                this.OnDone(ex);
            }
        }

        private void OnBeganResponse(IAsyncResult inAsync)
        {
            try
            {
                WebResponse resp = null;

                try
                {
                    // An HTTP error status still raises a WebException that carries the server's
                    // response; that response is used as a normal result so its body and
                    // ResponseStatusCode reach the caller, and only failures with no response are
                    // rethrown to the outer handler.
                    resp = this.WebRequest.EndGetResponse(inAsync);
                }
                catch (WebException wex)
                {
                    // wex.Response could be null if the server is down.
                    if (wex.Response != null)
                    {
                        resp = wex.Response;
                    }
                    else
                    {
                        throw;
                    }
                }


                try
                {
                    string[] contentTypeParts;
                    string[] charsetParts;
                    contentTypeParts = resp.ContentType.Split(';');
                    this.ResponseContentType = contentTypeParts[0];

                    // Charset parsing expects the second ';' segment to be charset=...; e.g.
                    // "text/html; charset=utf-8" gives type text/html and encoding utf-8. A
                    // missing parameter, a different parameter or an unknown encoding name throws,
                    // and the catch falls back to UTF-8.
                    charsetParts = contentTypeParts [1].Split ('=');
                    this.ResponseContentEncoding  = System.Text.Encoding.GetEncoding(charsetParts[1].Trim());
                }
                catch {
                    this.ResponseContentEncoding = System.Text.Encoding.UTF8;
                }

                this.ResponseContentLength = resp.ContentLength;	

                // From here on WebRequest is null, so SetWebServiceOptions and header setting no
                // longer work and the instance cannot be started again.
                this.WebRequest = null;

                HttpWebResponse httpResp = resp as HttpWebResponse;
                if (httpResp != null)
                {
                    // Left at its default for responses that are not HTTP.
                    this.ResponseStatusCode = httpResp.StatusCode;
                }

                this.mBuffer = new byte[4096];
                this.mResponseStream = resp.GetResponseStream();
                // The first read starts the copy loop that alternates between OnReadResponse and
                // OnWroteTarget.
                this.mResponseStream.BeginRead(this.mBuffer, 0, this.mBuffer.Length, this.OnReadResponse, null);
            }
            catch (Exception ex)
            {
                this.OnDone(ex);
            }
        }

        private void OnReadResponse(IAsyncResult inAsync)
        {
            try
            {
                // At end of stream EndRead returns 0 and a zero-length write is still issued, so
                // the finish check lives in one place, OnWroteTarget.
                this.mLastReadCount = this.mResponseStream.EndRead(inAsync);
                this.ResponseTargetStream.BeginWrite(this.mBuffer, 0, this.mLastReadCount, this.OnWroteTarget, null);
            }
            catch (Exception ex)
            {
                this.OnDone(ex);
            }
        }

        private void OnWroteTarget(IAsyncResult inAsync)
        {
            Exception err = null;
            try
            {
                this.ResponseTargetStream.EndWrite(inAsync);
                // Flushing after each chunk pushes the data through to the target before the next
                // read.
                this.ResponseTargetStream.Flush();
                if (this.mLastReadCount <= 0)
                {
                    // done reading
                    this.mResponseStream.Close();
                    this.mResponseStream = null;
                    this.OnDone(err);
                }
                else
                {
                    // Reads and writes alternate, so mBuffer is never overwritten while a
                    // BeginWrite is still using it.
                    this.mResponseStream.BeginRead(this.mBuffer, 0, this.mBuffer.Length, this.OnReadResponse, null);
                }
            }
            catch (Exception ex)
            {
                this.OnDone(ex);
            }
        }





        /// <summary>
        /// Single exit for success, failure and timeout: claims the run, releases streams and the
        /// buffer, then notifies subscribers.
        /// </summary>
        private void OnDone(Exception inError)
        {
            // Only the first caller past this check finishes the run; later calls, such as an End
            // failure arriving after a timeout, return without raising Done again.
            lock (this.mDoneLock)
            {
                if (!this.mInProgress)
                {
                    return;
                }
                this.mInProgress = false;
            }

            this.WebRequest = null;
            if (this.mReqStream != null)
            {
                // Close errors are swallowed so cleanup never prevents Done from being raised with
                // the original error.
                try { this.mReqStream.Close(); } catch { }
            }
            this.mReqStream = null;
            if (this.mResponseStream != null)
            {
                try { this.mResponseStream.Close(); } catch { }
            }
            this.mResponseStream = null;
            this.mBuffer = null;

            // Done is raised on whichever thread ended the run: a thread-pool thread for callbacks
            // and timeouts, or the StartAsync caller for synchronous failures.
            if (this.Done != null)
            {
                RequestDoneEventArgs evt = new RequestDoneEventArgs();
                evt.Error = inError;
                this.Done(this, evt);
            }
        }

        /// <summary>
        /// Headers that WebHeaderCollection.IsRestricted refuses for Headers.Add go through the
        /// matching request property instead; unknown restricted names and unparsable
        /// Content-Length or If-Modified-Since values return false with a message rather than
        /// throwing.
        /// </summary>
        private bool SetWebRequestHeader(String inHeaderName, String inHeaderValue, out String outError) {
            bool result = true;
            outError = null;

            if (!WebHeaderCollection.IsRestricted(inHeaderName)) {
                this.WebRequest.Headers.Add(inHeaderName, inHeaderValue);
            } else {
                bool found = true;
                switch (inHeaderName) {
                    // known restrictions
                    case "Content-Type":
                        this.WebRequest.ContentType = inHeaderValue;
                        break;
                    case "Content-Length":
                        try {
                            this.WebRequest.ContentLength = long.Parse(inHeaderValue);
                        } catch (System.Exception) {
                            outError = "Error in WebServicePost cannot set header: " + inHeaderName + " value is not numeric: " + inHeaderValue;
                            result = false;
                        }
                        break;
                    case "User-Agent":
                        ((System.Net.HttpWebRequest) this.WebRequest).UserAgent = inHeaderValue;
                        break;
                    case "Referer":
                        ((System.Net.HttpWebRequest) this.WebRequest).Referer = inHeaderValue;
                        break;
                    case "Accept":
                        ((System.Net.HttpWebRequest) this.WebRequest).Accept = inHeaderValue;
                        break;
                    case "Expect":
                        ((System.Net.HttpWebRequest) this.WebRequest).Expect = inHeaderValue;
                        break;
                    case "If-Modified-Since":
                        try {
                            ((System.Net.HttpWebRequest) this.WebRequest).IfModifiedSince = DateTime.Parse(inHeaderValue);
                        } catch (System.Exception) {
                            outError = "Error in WebServicePost cannot set header: " + inHeaderName + " value is not a valid date: " + inHeaderValue;
                            result = false;
                        }
                        break;
                    case "Transfer-Encoding":
                        ((System.Net.HttpWebRequest) this.WebRequest).TransferEncoding = inHeaderValue;
                        break;
                    default:
                        found = false;
                        break;
                }
                if (!found) {
                    outError = "Error in WebServicePost cannot set header: " + inHeaderName;
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies content type, headers and timeout to WebRequest and must run before StartAsync.
        /// Header failures are passed to inReportError when it is given and do not stop the
        /// remaining headers.
        /// </summary>
        public void SetWebServiceOptions(IWebServiceOptions inOptions, Action<string> inReportError) {
            if (inOptions != null) {
                if (!string.IsNullOrEmpty(inOptions.ContentType)) {
                    // Any multipart type gets the fixed boundary that OnBeganReqStream writes,
                    // replacing whatever boundary the options carried.
                    if (inOptions.ContentType.ToLower().Contains("multipart/form-data")) {
                        this.WebRequest.ContentType = "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW";
                    } else {
                        this.WebRequest.ContentType = inOptions.ContentType;
                    }
                }

                for (int i = 0; i < inOptions.Headers.Count; i++) {
                    string headName = inOptions.Headers.Names[i];
                    // Content-Encoding is sent only with a non-empty value; every other header is
                    // passed on even when its value is empty.
                    if (!headName.Equals("Content-Encoding") || !string.IsNullOrEmpty(inOptions.Headers.GetValue(headName))) {
                        string errorMsg;
                        bool isSuccess = SetWebRequestHeader(headName, inOptions.Headers[headName].ToString(), out errorMsg);
                        if (!isSuccess && inReportError != null) {
                            inReportError(errorMsg);
                        }
                    }
                }

                // -1 keeps the request's existing timeout.
                if (inOptions.WebServiceConnectionTimeout != -1) {
                    this.WebRequest.Timeout = inOptions.WebServiceConnectionTimeout;
                }
            }
        }

        /// <summary>
        /// Needs a seekable target stream, since it rewinds to the start before reading. On failure
        /// the exception message is returned in place of a body, so only e.Error tells the two
        /// apart.
        /// </summary>
        public string WebServiceResponse(RequestDoneEventArgs e) {
            string responseText;

            if (e.Error == null) {
                this.ResponseTargetStream.Seek(0, SeekOrigin.Begin);
                StreamReader sr = new StreamReader(this.ResponseTargetStream, this.ResponseContentEncoding);
                responseText = sr.ReadToEnd();
            } else {
                responseText = e.Error.Message;
            }
            return responseText;
        }
    }
}
