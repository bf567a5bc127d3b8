// Test-only stand-in for WPF (PresentationCore) under Mono: what BitmapSource.Create gives back.
namespace System.Windows.Media.Imaging
{
    internal sealed class CachedBitmap : BitmapSource
    {
        public CachedBitmap(int pixelWidth, int pixelHeight, double dpiX, double dpiY, PixelFormat format, byte[] pixels)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            DpiX = dpiX;
            DpiY = dpiY;
            Format = format;
            Pixels = pixels;
        }
    }
}
