// Test-only stand-in for WPF (PresentationCore) under Mono: the 32-bit formats the code names.
namespace System.Windows.Media
{
    public static class PixelFormats
    {
        public static PixelFormat Bgra32 { get; } = new PixelFormat("Bgra32", 32);

        public static PixelFormat Pbgra32 { get; } = new PixelFormat("Pbgra32", 32);

        public static PixelFormat Bgr32 { get; } = new PixelFormat("Bgr32", 32);
    }
}
