// Stand-in for the native image engine's layer and filter blend modes: a value type named by its
// identifier, which ToString gives and TryParse reads back.
using System;

namespace MiplWrapper
{
    public struct MiplBlendMode
    {
        public static readonly MiplBlendMode Normal = new MiplBlendMode("Normal");
        public static readonly MiplBlendMode Darken = new MiplBlendMode("Darken");
        public static readonly MiplBlendMode Multiply = new MiplBlendMode("Multiply");
        public static readonly MiplBlendMode ColorBurn = new MiplBlendMode("ColorBurn");
        public static readonly MiplBlendMode Lighten = new MiplBlendMode("Lighten");
        public static readonly MiplBlendMode Screen = new MiplBlendMode("Screen");
        public static readonly MiplBlendMode Overlay = new MiplBlendMode("Overlay");
        public static readonly MiplBlendMode SoftLight = new MiplBlendMode("SoftLight");
        public static readonly MiplBlendMode HardLight = new MiplBlendMode("HardLight");
        public static readonly MiplBlendMode Difference = new MiplBlendMode("Difference");
        public static readonly MiplBlendMode Subtract = new MiplBlendMode("Subtract");
        public static readonly MiplBlendMode Hue = new MiplBlendMode("Hue");
        public static readonly MiplBlendMode Color = new MiplBlendMode("Color");
        public static readonly MiplBlendMode Luminosity = new MiplBlendMode("Luminosity");

        private static readonly MiplBlendMode[] _all =
        {
            Normal, Darken, Multiply, ColorBurn, Lighten, Screen, Overlay, SoftLight, HardLight,
            Difference, Subtract, Hue, Color, Luminosity
        };

        private readonly string _identifier;

        private MiplBlendMode(string identifier)
        {
            _identifier = identifier;
        }

        /// <summary>
        /// Gives the mode whose identifier matches, ignoring case, or null for any other text.
        /// </summary>
        public static MiplBlendMode? TryParse(string identifier)
        {
            foreach (var mode in _all)
            {
                if (string.Equals(mode._identifier, identifier, StringComparison.OrdinalIgnoreCase))
                {
                    return mode;
                }
            }

            return null;
        }

        public static bool operator ==(MiplBlendMode left, MiplBlendMode right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(MiplBlendMode left, MiplBlendMode right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// The default value of the struct counts as Normal.
        /// </summary>
        public override string ToString()
        {
            return _identifier ?? Normal._identifier;
        }

        public override bool Equals(object obj)
        {
            return obj is MiplBlendMode other && ToString() == other.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
