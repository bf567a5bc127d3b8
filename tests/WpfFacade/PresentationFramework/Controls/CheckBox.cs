// Test-only stand-in for WPF (PresentationFramework) under Mono: the type a view's named check box
// field has.
namespace System.Windows.Controls
{
    public class CheckBox : ContentControl
    {
    }
}
