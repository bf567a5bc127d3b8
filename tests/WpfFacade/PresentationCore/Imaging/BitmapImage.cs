// Test-only stand-in for WPF (PresentationCore) under Mono: a bitmap named by its address; there
// is no application to read its resource from, so it holds no pixels.
namespace System.Windows.Media.Imaging
{
    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}
