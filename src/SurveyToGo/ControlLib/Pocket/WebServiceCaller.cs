/*
 * Runs a SOAP proxy method by reflection, either directly or through its Begin and End pair, and
 * reports the outcome on the UI thread. Begin resets the state, shows a wait cursor, disables the
 * listed components and then either invokes the method and finishes at once, or starts the
 * asynchronous call. The callback invokes End on its own thread, stores the return value or
 * exception, and sets mIsComplete. A 20 ms Forms timer polls that flag and runs the shared
 * completion step, which re-enables components, raises Completed and shows a message. Abort only
 * sets a flag, and nothing in this class cancels the request itself.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Reflection;

namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// Calls a SOAP proxy method by name, sync or async, disabling given components meanwhile and
    /// showing a result message.
    /// </summary>
    public class WebServiceCaller
    {
        /// <summary>
        /// When false, Begin blocks its caller until the method returns.
        /// </summary>
        private bool mIsAsynchronous = true;

        private System.Windows.Forms.Timer mTimer = null;

        /// <summary>
        /// Starts empty so the enable and disable loop has nothing to do until a list is assigned.
        /// </summary>
        private Component[] mDisabledComponents = new Component[] { };

        private String mSuccessMessage = "Success calling Web Service";
        private String mFailureMessage = "Failure calling Web Service";

        private AsyncCallback mAsyncCallback = null;

        /// <summary>
        /// Written on the callback thread and read by the timer tick; it is the only signal passed
        /// between them.
        /// </summary>
        private bool mIsComplete = false;
        private bool mIsAborted = false;
        /// <summary>
        /// A null value selects the success message; MethodInfo.Invoke wraps the method's own
        /// exception in a TargetInvocationException.
        /// </summary>
        private Exception mFailureException = null;

        private string methodName;
        private MethodInfo mMethodInfo = null;
        private MethodInfo mBeginMethodInfo = null;
        private MethodInfo mEndMethodInfo = null;

        private Object mReturnValue = null;
        /// <summary>
        /// Only the asynchronous path sets this; on the synchronous path Invoke writes out and ref
        /// values back into the caller's argument array instead.
        /// </summary>
        private Object[] mRefOutArguments = null;

        private SoapHttpClientProtocol mWebService = null;

        public WebServiceCaller(SoapHttpClientProtocol inWebService)
        {
            mTimer = new Timer();
            // The completion is polled on a Forms timer so the final steps run on the UI thread
            // and not on the callback thread.
            mTimer.Tick += new EventHandler(timer_WebServiceCallCompleted);
            mTimer.Interval = 20;
            mWebService = inWebService;
        }

        protected virtual void OnCompleted(EventArgs e)
        {
            if (Completed != null)
            {
                Completed(this, e);
            }
        }
        public event EventHandler Completed = null;

        public String SuccessMessage
        {
            get { return mSuccessMessage; }
            set { mSuccessMessage = value; }
        }
        public String FailureMessage
        {
            get { return mFailureMessage; }
            set { mFailureMessage = value; }
        }

        /// <summary>
        /// If End has not run yet, the callback skips it; in every case completion skips Completed
        /// and the message.
        /// </summary>
        public void Abort()
        {
            mIsAborted = true;
        }

        /// <summary>
        /// Returns false only when assigning the Url raises UriFormatException; any other exception
        /// propagates to the caller.
        /// </summary>
        public bool SetUrl(string url)
        {
            try
            {
                WebService.Url = url;
                return true ;
            }
            catch (UriFormatException)
            {
                MessageBox.Show("Invalid URL");
                return false;
            }
        }


        public Component[] DisabledComponents
        {
            get { return mDisabledComponents; }
            set { mDisabledComponents = value; }
        }

        /// <summary>
        /// True disables; only Control and MenuItem instances are touched, and other component
        /// types are skipped.
        /// </summary>
        private void SetDisabledComponents(bool value)
        {
            foreach (Component component in mDisabledComponents)
            {
                if (component is Control)
                    ((Control)component).Enabled = !value;
                if (component is MenuItem)
                    ((MenuItem)component).Enabled = !value;
            }
        }

        /// <summary>
        /// The proxy must expose methodName plus Begin and End versions; the lookup is by name via
        /// reflection.
        /// </summary>
        public void Begin(string methodName, params Object[] webServiceArguments)
        {
            this.methodName = methodName;
            
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            SetDisabledComponents(true);

            mFailureException = null;
            mIsComplete = false;
            mIsAborted = false;

            // Each name must match exactly one public method; an overloaded name makes GetMethod
            // throw, and a missing one gives null.
            mMethodInfo = mWebService.GetType().GetMethod(methodName);
            mBeginMethodInfo = mWebService.GetType().GetMethod("Begin" + methodName);
            mEndMethodInfo = mWebService.GetType().GetMethod("End" + methodName);
            if (!IsAsynchronous)
            {
                try
                {
                    // Any failure is stored rather than thrown, and completion then runs right
                    // away on the calling thread.
                    mReturnValue = mMethodInfo.Invoke(mWebService, webServiceArguments);
                }
                catch (Exception e)
                {
                    mFailureException = e;
                }
                WebServiceCallCompleted();
            }
            else
            {
                mAsyncCallback = new System.AsyncCallback(AsyncWebServiceCallReturned);
                mTimer.Enabled = true;
                // The async Begin method takes the normal arguments followed by a callback and a
                // state object, which here is null.
                Object[] beginArguments = new Object[webServiceArguments.Length + 2];
                // For example, arguments (a, b) become (a, b, callback, null).
                webServiceArguments.CopyTo(beginArguments, 0);
                beginArguments[webServiceArguments.Length] = mAsyncCallback;
                beginArguments[webServiceArguments.Length + 1] = null;
                mBeginMethodInfo.Invoke(mWebService, beginArguments);
            }
        }
        private void AsyncWebServiceCallReturned(IAsyncResult ar)
        {
            try
            {
                if (!mIsAborted)
                {
                    // For example, an End method with one out parameter has two parameters: slot 0
                    // receives the out value and slot 1 holds ar.
                    mRefOutArguments = new Object[mEndMethodInfo.GetParameters().Length];
                    // The IAsyncResult is the last End parameter; earlier slots receive out and
                    // ref values.
                    mRefOutArguments[mRefOutArguments.Length - 1] = ar;
                    mReturnValue = mEndMethodInfo.Invoke(mWebService, mRefOutArguments);
                }
            }
            catch (Exception e)
            {
                mFailureException = e;
            }
            finally
            {
                // Set in finally so the polling timer finishes even when End throws.
                mIsComplete = true;
            }
        }
        /// <summary>
        /// The timer is stopped before completion runs, so completion runs once per call.
        /// </summary>
        private void timer_WebServiceCallCompleted(Object sender, EventArgs e)
        {
            if (mIsComplete)
            {
                mTimer.Enabled = false;
                WebServiceCallCompleted();
            }
        }
        /// <summary>
        /// Shared by both paths: the synchronous path calls it inside Begin, and the asynchronous
        /// path calls it from the timer tick.
        /// </summary>
        private void WebServiceCallCompleted()
        {

            
            SetDisabledComponents(false);

            // After an abort, Completed and the message are skipped, but components are still
            // re-enabled and the cursor restored.
            if (!mIsAborted)
            {
                // Completed runs before the message is chosen, so a handler that sets
                // FailureException changes which message is shown.
                OnCompleted(EventArgs.Empty);
            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            if (!mIsAborted)
            {
                if (mFailureException == null)
                {
                    MessageBox.Show(mSuccessMessage, "",  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(mFailureMessage);
                }
            }
        }

        public SoapHttpClientProtocol WebService
        {
            get { return mWebService; }
        }

        public bool IsAsynchronous
        {
            get { return mIsAsynchronous; }
            set { mIsAsynchronous = value; }
        }
        public bool IsComplete
        {
            get { return mIsComplete; }
        }
        public Exception FailureException
        {
            get { return mFailureException; }
            set { mFailureException = value; }
        }
        public Object ReturnValue
        {
            get { return mReturnValue; }
        }
        public Object[] RefOutArguments
        {
            get { return mRefOutArguments; }
        }

        public string MethodName
        {
            get { return methodName; }
        }
    }

}
