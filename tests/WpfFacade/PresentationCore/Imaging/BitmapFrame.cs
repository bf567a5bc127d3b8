// Test-only stand-in for WPF (PresentationCore) under Mono: a frame over a bitmap's pixels.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapFrame : BitmapSource
    {
        public static BitmapFrame Create(BitmapSource source)
        {
            return new BitmapFrameOver(source);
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
