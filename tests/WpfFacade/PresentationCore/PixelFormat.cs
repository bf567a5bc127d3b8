// Test-only stand-in for WPF (PresentationCore) under Mono: a pixel format known by its name and
// bits per pixel.
namespace System.Windows.Media
{
    public struct PixelFormat : IEquatable<PixelFormat>
    {
        private readonly string _name;

        internal PixelFormat(string name, int bitsPerPixel)
        {
            _name = name;
            BitsPerPixel = bitsPerPixel;
        }

        public int BitsPerPixel { get; }

        public static bool operator ==(PixelFormat left, PixelFormat right) => left.Equals(right);

        public static bool operator !=(PixelFormat left, PixelFormat right) => !left.Equals(right);

        public bool Equals(PixelFormat other) => _name == other._name;

        public override bool Equals(object obj) => obj is PixelFormat other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name;
    }
}
