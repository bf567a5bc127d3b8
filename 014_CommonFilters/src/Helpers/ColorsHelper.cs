/*
 * Converts between RGB Colors and hue/saturation/lightness, with hue in degrees and saturation and
 * lightness on a 0 to 100 scale in both directions. ConvertHSLtoRGB evaluates each channel through
 * HueToRgb at the hue shifted by +120, 0 and -120 degrees, and always returns an opaque colour.
 * ConvertRGBtoHSL ignores alpha.
 */
using System;
using System.Windows.Media;

namespace Common.Filters.Helpers
{
    public static class ColorsHelper
    {
        /// <summary>
        /// The level ramps from q1 up to q2 over 0 to 60 degrees, holds q2 to 180, ramps back to q1
        /// by 240, and stays q1 after that. A single wrap by 360 is enough for h±120 when h is
        /// within 0 to 360.
        /// </summary>
        private static double HueToRgb(double q1, double q2, double hue)
        {
            if (hue > 360)
            {
                hue -= 360;
            }
            else if (hue < 0)
            {
                hue += 360;
            }
            if (hue < 60)
            {
                return q1 + (q2 - q1) * hue / 60;
            }
            if (hue < 180)
            {
                return q2;
            }
            return hue < 240 ? q1 + (q2 - q1) * (240 - hue) / 60 : q1;
        }

        public static Color ConvertHSLtoRGB(double h, double s, double l)
        {
            s /= 100;
            l /= 100;

            Color result = default(Color);

            // q and p are the upper and lower channel levels. For h=0, s=100, l=50: q=1 and p=0.
            // Red reads hue 120 and gets 1, green reads 0 and gets 0, blue reads -120, wraps to
            // 240 and gets 0, giving pure red.
            var q = l <= 0.5 ? l * (1 + s) : l + s - l * s;
            var p = 2 * l - q;

            double r, g, b;

            if (s == 0)
            {
                r = l;
                g = l;
                b = l;
            }
            else
            {
                r = HueToRgb(p, q, h + 120);
                g = HueToRgb(p, q, h);
                b = HueToRgb(p, q, h - 120);
            }

            // The byte casts truncate, so a channel of 0.999 becomes 254 rather than 255.
            result.R = (byte) (r * 255);
            result.G = (byte) (g*255);
            result.B = (byte) (b*255);
            result.A = 255;

            return result;
        }

        public static ColorHSL ConvertRGBtoHSL(Color color)
        {
            double hue = 0;
            double saturation = 0;
            double lightness = 0;

            double r = color.R/255.0;
            double g = color.G/255.0;
            double b = color.B/255.0;

            var max = Math.Max(Math.Max(r, g), b);
            var min = Math.Min(Math.Min(r, g), b);
            var d = max - min;

            lightness = (max + min) / 2;

            // Greys (max equal to min within tolerance) report hue 0 and saturation 0.
            if (Math.Abs(d) < 0.00001)
            {
                saturation = 0;
                hue = 0;
            }
            else
            {
                if (lightness <= 0.5)
                {
                    saturation = d/(max + min);
                }
                else
                {
                    saturation = d/(2 - max - min);
                }
                // dr, dg and db measure each channel's distance below the maximum. The sector base
                // of 0, 2 or 4 picks the hue region by the dominant channel before scaling by 60.
                // Pure red gives r=1, g=b=0, d=1, dg=db=1, hue 0, saturation 1, lightness 0.5:
                // that is (0, 100, 50), the inverse of the HSL example.
                var dr = (max - r)/d;
                var dg = (max - g)/d;
                var db = (max - b)/d;
                if (r == max)
                {
                    hue = db - dg;
                }
                else if (g == max)
                {
                    hue = 2.0 + dr - db;
                }
                else
                {
                    hue = 4.0 + dg - dr;
                }

                hue = hue * 60;
                if (hue < 0)
                {
                    hue += 360;
                }
            }

            return new ColorHSL
            {
                Hue = hue,
                Saturation = saturation * 100,
                Lightness = lightness * 100
            };
        }
    }
}
