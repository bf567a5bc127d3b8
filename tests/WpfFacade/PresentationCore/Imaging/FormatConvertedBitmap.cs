// Test-only stand-in for WPF (PresentationCore) under Mono: converts between the 32-bit BGR
// layouts only (Bgr32 gets opaque alpha; premultiplied pixels are kept as they are).
namespace System.Windows.Media.Imaging
{
    public sealed class FormatConvertedBitmap : BitmapSource
    {
        public FormatConvertedBitmap(BitmapSource source, PixelFormat destinationFormat, BitmapPalette destinationPalette, double alphaThreshold)
        {
            CopyFrom(source);
            if (source.Format == PixelFormats.Bgr32 && destinationFormat != PixelFormats.Bgr32)
            {
                Pixels = (byte[])source.Pixels.Clone();
                for (int index = 3; index < Pixels.Length; index += 4)
                {
                    Pixels[index] = 255;
                }
            }
            Format = destinationFormat;
        }
    }
}
