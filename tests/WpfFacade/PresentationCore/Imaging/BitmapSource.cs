// Test-only stand-in for WPF (PresentationCore) under Mono: a bitmap as packed 32-bit pixels;
// Create keeps a copy of the given pixels and CopyPixels hands them out again.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public virtual int PixelWidth { get; protected set; }

        public virtual int PixelHeight { get; protected set; }

        public virtual double DpiX { get; protected set; } = 96;

        public virtual double DpiY { get; protected set; } = 96;

        public virtual PixelFormat Format { get; protected set; } = PixelFormats.Bgra32;

        public override double Width => PixelWidth * 96 / DpiX;

        public override double Height => PixelHeight * 96 / DpiY;

        internal byte[] Pixels { get; set; }

        public static BitmapSource Create(int pixelWidth, int pixelHeight, double dpiX, double dpiY, PixelFormat pixelFormat, BitmapPalette palette, Array pixels, int stride)
        {
            if (pixelFormat != PixelFormats.Bgra32)
            {
                throw new NotSupportedException("The WPF test facade holds Bgra32 pixels only.");
            }
            var copy = new byte[pixelWidth * 4 * pixelHeight];
            for (int y = 0; y < pixelHeight; y++)
            {
                Buffer.BlockCopy(pixels, y * stride, copy, y * pixelWidth * 4, pixelWidth * 4);
            }
            return new CachedBitmap(pixelWidth, pixelHeight, dpiX, dpiY, pixelFormat, copy);
        }

        public virtual void CopyPixels(Array pixels, int stride, int offset)
        {
            for (int y = 0; y < PixelHeight; y++)
            {
                Buffer.BlockCopy(Pixels, y * PixelWidth * 4, pixels, offset + y * stride, PixelWidth * 4);
            }
        }

        protected void CopyFrom(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            DpiX = source.DpiX;
            DpiY = source.DpiY;
            Format = source.Format;
            Pixels = source.Pixels;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)MemberwiseClone();

        /// <summary>
        /// Mono's WindowsBase cannot freeze (Freeze throws), so these bitmaps say they cannot be
        /// frozen; code that checks CanFreeze first then leaves them as they are.
        /// </summary>
        protected override bool FreezeCore(bool isChecking) => false;
    }
}
