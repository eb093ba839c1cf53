/*
 * A text box that, while touch is enabled, answers Windows UI Automation root-object requests with
 * its own provider; the provider is built on first request and reused. All other messages, and all
 * messages while touch is off, get default handling.
 */
using System.Windows.Forms;

using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace SurveyToGo.ControlLib.TouchTextBox
{
    public class TouchTextBox : TextBox
    {
        /// <summary>
        /// Win32 message number (0x3D) that accessibility clients send to ask a window for its
        /// object.
        /// </summary>
        private const int WM_GETOBJECT = 61;
        private TextBoxAutomationProvider mAutomationProvider;
        private bool mEnabled;

        public TouchTextBox()
            : base()
        {

        }

        /// <summary>
        /// The parameterless constructor leaves mEnabled false, so touch starts off unless
        /// requested here.
        /// </summary>
        public TouchTextBox(bool inTouchEnabled)
            : this()
        {
            mEnabled = inTouchEnabled;
        }

        /// <summary>
        /// Available for internal use. Provides the UI Automation Provider for this Text Box.
        /// </summary>
        /// <returns>IRawElementProviderSimple</returns>
        internal IRawElementProviderSimple GetUIAutomationProvider()
        {
            // Returns null while touch is off and no provider exists yet; once built, the provider
            // is kept even if TouchEnabled later turns false.
            if (mAutomationProvider == null && mEnabled)
            {
                mAutomationProvider = new TextBoxAutomationProvider(this);
            }

            return mAutomationProvider;
        }

        /// <summary>
        /// Gets or Sets the value returning whether this instance of the Text Box supports touch. 
        /// </summary>
        public bool TouchEnabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        protected override void WndProc(ref Message m)
        {
            if (mEnabled)
            {
                if (m.Msg == WM_GETOBJECT)
                {
                    // Only the root object ID gets the custom provider; other IDs fall through to
                    // default handling.
                    if (m.LParam.ToInt64() == AutomationInteropProvider.RootObjectId)
                    {
                        try
                        {
                            IRawElementProviderSimple provider = GetUIAutomationProvider();
                            // Setting m.Result without calling base makes this provider the reply.
                            m.Result = AutomationInteropProvider.ReturnRawElementProvider(this.Handle, m.WParam, m.LParam, provider);

                        }
                        catch
                        {
                            // Ignore exceptions in the automation code.
                            base.WndProc(ref m);
                            return;
                        }
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
