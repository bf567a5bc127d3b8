// Test-only stand-in for WPF (PresentationCore) under Mono: every facade bitmap is Bgra32, so the
// conversion is a copy; another format is refused.
namespace System.Windows.Media.Imaging
{
    public sealed class FormatConvertedBitmap : BitmapSource
    {
        public FormatConvertedBitmap(BitmapSource source, PixelFormat destinationFormat, BitmapPalette destinationPalette, double alphaThreshold)
        {
            if (source.Format != destinationFormat)
            {
                throw new NotSupportedException("The WPF test facade holds Bgra32 pixels only.");
            }
            CopyFrom(source);
        }
    }
}
