// Stand-in for the native image engine's colour sample under the picker: one pixel's channels
// from 0 to 1.
namespace MiplWrapper
{
    public class ColorData
    {
        public float R { get; set; }

        public float G { get; set; }

        public float B { get; set; }
    }
}
