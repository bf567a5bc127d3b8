// Test-only stand-in for WPF (PresentationCore) under Mono: a scale (a flip) that holds its
// factors.
namespace System.Windows.Media
{
    public sealed class ScaleTransform : Transform
    {
        public ScaleTransform(double scaleX, double scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public double ScaleX { get; }

        public double ScaleY { get; }

        protected override Freezable CreateInstanceCore() => new ScaleTransform(ScaleX, ScaleY);
    }
}
