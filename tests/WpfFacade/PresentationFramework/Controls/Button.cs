// Test-only stand-in for WPF (PresentationFramework) under Mono: the type a view's named button
// field has.
namespace System.Windows.Controls
{
    public class Button : ContentControl
    {
    }
}
