// Stand-in for the native image engine's white balance reading: the temperature in kelvin
// (6500 neutral) and the tint (0 neutral) that would make a colour grey.
using System;

namespace MiplWrapper
{
    public class TemperatureTintData
    {
        public float Temperature { get; set; }

        public float Tint { get; set; }

        /// <summary>
        /// A plain estimate: a bluish colour asks for a warmer temperature in proportion to blue
        /// over red, and a greenish one for a magenta tint. Grey gives 6500 and 0.
        /// </summary>
        internal static TemperatureTintData FromColor(PixelRGBFloat color)
        {
            const float epsilon = 1e-4f;
            var temperature = 6500f * Math.Max(color.B, epsilon) / Math.Max(color.R, epsilon);
            var tint = 150f * (color.G - (color.R + color.B) / 2) / Math.Max(color.G, epsilon);
            return new TemperatureTintData
            {
                Temperature = Math.Min(Math.Max(temperature, 2000f), 25000f),
                Tint = Math.Min(Math.Max(tint, -150f), 150f)
            };
        }
    }
}
