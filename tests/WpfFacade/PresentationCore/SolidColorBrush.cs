// Test-only stand-in for WPF (PresentationCore) under Mono: the type that a background-colour
// command carries, nothing more.
namespace System.Windows.Media
{
    public sealed class SolidColorBrush : Brush
    {
        protected override Freezable CreateInstanceCore() => new SolidColorBrush();
    }
}
