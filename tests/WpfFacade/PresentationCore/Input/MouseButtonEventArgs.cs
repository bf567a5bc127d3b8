// Test-only stand-in for WPF (PresentationCore) under Mono: the mouse button event that the image
// views' commands take; the tests raise none.
namespace System.Windows.Input
{
    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}
