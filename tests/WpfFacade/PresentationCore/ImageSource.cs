// Test-only stand-in for WPF (PresentationCore) under Mono: the base of the bitmap types.
using System.Windows.Media.Animation;

namespace System.Windows.Media
{
    public abstract class ImageSource : Animatable
    {
        public abstract double Width { get; }

        public abstract double Height { get; }
    }
}
