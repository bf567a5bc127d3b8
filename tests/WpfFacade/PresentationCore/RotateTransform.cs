// Test-only stand-in for WPF (PresentationCore) under Mono: a rotation that holds its angle.
namespace System.Windows.Media
{
    public sealed class RotateTransform : Transform
    {
        public RotateTransform(double angle)
        {
            Angle = angle;
        }

        public double Angle { get; }

        protected override Freezable CreateInstanceCore() => new RotateTransform(Angle);
    }
}
