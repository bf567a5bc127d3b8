// Test-only stand-in for WPF (PresentationCore) under Mono: a frame over a bitmap's pixels.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapFrame : BitmapSource
    {
        public static BitmapFrame Create(BitmapSource source)
        {
            return new BitmapFrameOver(source);
        }

        /// <summary>
        /// A picture file; the icons the tested code loads are not read.
        /// </summary>
        public static BitmapFrame Create(Uri bitmapUri)
        {
            return null;
        }

        private sealed class BitmapFrameOver : BitmapFrame
        {
            public BitmapFrameOver(BitmapSource source)
            {
                CopyFrom(source);
            }
        }
    }
}
