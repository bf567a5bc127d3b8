// Test-only stand-in for WPF (PresentationFramework) under Mono: the base of the named buttons and
// check boxes, which holds their content.
namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }
}
