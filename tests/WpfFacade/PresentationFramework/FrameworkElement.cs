// Test-only stand-in for WPF (PresentationFramework) under Mono: an element holds the data its
// bindings would read.
namespace System.Windows
{
    public class FrameworkElement : DependencyObject
    {
        public object DataContext { get; set; }
    }
}
