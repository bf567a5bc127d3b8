// Test-only stand-in for WPF (PresentationCore) under Mono: a base of the mouse events that the
// image views' commands take; the tests raise none.
namespace System.Windows.Input
{
    public class MouseEventArgs : InputEventArgs
    {
    }
}
