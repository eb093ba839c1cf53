// Stand-in for UIAutomationProvider.dll (System.Windows.Automation.Provider), the .NET Framework's
// UI Automation provider API, which Mono lacks. It holds only what TouchTextBox and its
// TextBoxAutomationProvider use. There is no UI Automation client under Mono, so no window is
// ever asked for a provider: ReturnRawElementProvider answers 0 (not handled) and a window has no
// host provider.
using System;

namespace System.Windows.Automation.Provider
{
    [Flags]
    public enum ProviderOptions
    {
        ClientSideProvider = 1,
        ServerSideProvider = 2,
        NonClientAreaProvider = 4,
        OverrideProvider = 8,
        ProviderOwnsSetFocus = 16,
        UseComThreading = 32
    }

    public interface IRawElementProviderSimple
    {
        ProviderOptions ProviderOptions { get; }
        object GetPatternProvider(int patternId);
        object GetPropertyValue(int propertyId);
        IRawElementProviderSimple HostRawElementProvider { get; }
    }

    public interface IValueProvider
    {
        void SetValue(string value);
        string Value { get; }
        bool IsReadOnly { get; }
    }

    public static class AutomationInteropProvider
    {
        public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el)
        {
            return IntPtr.Zero;
        }

        public static IRawElementProviderSimple HostProviderFromHandle(IntPtr hwnd)
        {
            return null;
        }
    }
}
