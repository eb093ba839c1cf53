using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace SurveyToGo.ControlLib.TouchTextBox
{
    /// <summary>
    /// UI Automation provider of a TouchTextBox. It presents the box as an editable Edit control
    /// with the Value pattern, which is what makes the Windows touch keyboard appear when the box
    /// gets the focus. Everything else (bounds, focus, name) comes from the window's host provider.
    /// </summary>
    internal class TextBoxAutomationProvider : IRawElementProviderSimple, IValueProvider
    {
        #region Consts
        // UI Automation ids (the same numbers as ValuePatternIdentifiers.Pattern.Id and the like
        // of UIAutomationTypes, which Mono lacks).
        internal const int kValuePatternId = 10002;
        private const int kControlTypePropertyId = 30003;
        private const int kIsValuePatternAvailablePropertyId = 30043;
        private const int kEditControlTypeId = 50004;
        #endregion

        #region Privates
        private TextBox mTextBox;
        #endregion

        #region Constructor
        public TextBoxAutomationProvider(TextBox inTextBox)
        {
            mTextBox = inTextBox;
        }
        #endregion

        #region IRawElementProviderSimple Members
        /// <summary>
        /// Calls are marshalled to the box's UI thread.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading; }
        }

        public IRawElementProviderSimple HostRawElementProvider
        {
            get { return AutomationInteropProvider.HostProviderFromHandle(mTextBox.Handle); }
        }

        public object GetPatternProvider(int inPatternId)
        {
            if (inPatternId == kValuePatternId)
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Null leaves the property to the host provider.
        /// </summary>
        public object GetPropertyValue(int inPropertyId)
        {
            if (inPropertyId == kControlTypePropertyId)
            {
                return kEditControlTypeId;
            }
            if (inPropertyId == kIsValuePatternAvailablePropertyId)
            {
                return true;
            }
            return null;
        }
        #endregion

        #region IValueProvider Members
        public bool IsReadOnly
        {
            get { return mTextBox.ReadOnly; }
        }

        public string Value
        {
            get { return mTextBox.Text; }
        }

        public void SetValue(string inValue)
        {
            mTextBox.Text = inValue;
        }
        #endregion
    }
}
