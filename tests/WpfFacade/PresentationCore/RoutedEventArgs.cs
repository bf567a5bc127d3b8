// Test-only stand-in for WPF (PresentationCore) under Mono: the base of the key event that the
// shortcuts take, nothing more.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
