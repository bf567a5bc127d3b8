// Test-only stand-in for WPF (PresentationCore) under Mono: the type that a background-colour
// command carries and the image views' background is made as, nothing more.
namespace System.Windows.Media
{
    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
        }

        protected override Freezable CreateInstanceCore() => new SolidColorBrush();
    }
}
