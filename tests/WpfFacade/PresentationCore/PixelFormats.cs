// Test-only stand-in for WPF (PresentationCore) under Mono: the one format the engine stand-in
// uses.
namespace System.Windows.Media
{
    public static class PixelFormats
    {
        public static PixelFormat Bgra32 { get; } = new PixelFormat("Bgra32", 32);
    }
}
