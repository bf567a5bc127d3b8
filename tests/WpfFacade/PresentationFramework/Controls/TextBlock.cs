// Test-only stand-in for WPF (PresentationFramework) under Mono: the type a view's named text
// field has.
namespace System.Windows.Controls
{
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }
}
