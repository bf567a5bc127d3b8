// Test-only stand-in for WPF (PresentationFramework) under Mono: the answers of a message box.
namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
