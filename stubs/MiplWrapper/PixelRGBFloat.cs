// Stand-in for the native image engine's colour sample, channels from 0 to 1.
namespace MiplWrapper
{
    public class PixelRGBFloat
    {
        public float R { get; set; }

        public float G { get; set; }

        public float B { get; set; }
    }
}
