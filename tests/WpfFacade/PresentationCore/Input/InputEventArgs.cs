// Test-only stand-in for WPF (PresentationCore) under Mono: a base of the key event that the
// shortcuts take, nothing more.
namespace System.Windows.Input
{
    public class InputEventArgs : RoutedEventArgs
    {
    }
}
