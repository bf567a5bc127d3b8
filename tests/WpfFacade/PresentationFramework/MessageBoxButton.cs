// Test-only stand-in for WPF (PresentationFramework) under Mono: the buttons a message box offers,
// with WPF's values.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4
    }
}
