// Test-only stand-in for WPF (PresentationCore) under Mono: reads a colour written as #RRGGBB or
// #AARRGGBB.
using System.Globalization;

namespace System.Windows.Media
{
    public sealed class ColorConverter
    {
        public static object ConvertFromString(string value)
        {
            uint argb = uint.Parse(value.TrimStart('#'), NumberStyles.HexNumber);
            byte alpha = value.Length == 7 ? (byte)255 : (byte)(argb >> 24);
            return Color.FromArgb(alpha, (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
