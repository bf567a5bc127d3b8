// Test-only stand-in for WPF (PresentationCore) under Mono: the named colours the tested code
// draws with.
namespace System.Windows.Media
{
    public static class Colors
    {
        public static Color Red => Color.FromRgb(255, 0, 0);

        public static Color Lime => Color.FromRgb(0, 255, 0);

        public static Color Blue => Color.FromRgb(0, 0, 255);

        public static Color White => Color.FromRgb(255, 255, 255);
    }
}
