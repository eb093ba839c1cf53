using System.Windows.Automation.Provider;
using SurveyToGo.ControlLib.TouchTextBox;
using Xunit;

namespace SurveyToGo.Tests
{
    public class TouchTextBoxTests
    {
        [Fact]
        public void TouchBoxHandsOutValueProviderOfItsText()
        {
            using (TouchTextBox lBox = new TouchTextBox(true))
            {
                lBox.Text = "abc";
                IRawElementProviderSimple lProvider = lBox.GetUIAutomationProvider();
                IValueProvider lValue = (IValueProvider)lProvider.GetPatternProvider(TextBoxAutomationProvider.kValuePatternId);
                Assert.Equal("abc", lValue.Value);
                lValue.SetValue("xyz");
                Assert.Equal("xyz", lBox.Text);
            }
        }
    }
}
