/*
 * GenerateHistograms converts the image to BGRA, tallies 256 bins per channel plus a weighted
 * brightness bin, and then Draw renders each set of bins into a 256 by 100 bitmap. Draw is static
 * and shares no state; the instance holds only the two background colours.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using MiplWrapper;
using DrawingColor = System.Drawing.Color;

namespace Common.Core.MiplModels
{
    /// <summary>
    /// Counts the pixels of an image per channel value and draws the counts as histogram images:
    /// one per channel, one for brightness and one with the three channels blended, each on the
    /// histogram background and again on the curves background.
    /// </summary>
    public class HistogramWrapper
    {
        private const int HistogramWidth = 256;
        private const int HistogramHeight = 100;

        private readonly DrawingColor _histogramBackground;
        private readonly DrawingColor _curvesBackground;

        public HistogramWrapper(IResultFactory resultFactory, IConvertImageHelper convertImageHelper, DrawingColor histogramBackground, DrawingColor? curvesBackground = null)
        {
            _histogramBackground = histogramBackground;
            // A null curves colour falls back to the histogram background, so both sets of images
            // then look alike.
            _curvesBackground = curvesBackground ?? histogramBackground;
        }

        public HistogramImages GenerateHistograms(IMiplImage image)
        {
            // A null image gives null, just as a null bitmap does in the other overload.
            return image == null ? null : GenerateHistograms(image.GetImage().GetData());
        }

        /// <summary>
        /// Fully transparent pixels are not counted.
        /// </summary>
        public HistogramImages GenerateHistograms(BitmapSource source)
        {
            if (source == null)
            {
                return null;
            }

            // Converting to Bgra32 fixes the byte order at blue, green, red, alpha per pixel and
            // packs rows tightly at width times four bytes.
            var converted = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            var pixels = new byte[converted.PixelWidth * converted.PixelHeight * 4];
            converted.CopyPixels(pixels, converted.PixelWidth * 4, 0);

            var red = new int[256];
            var green = new int[256];
            var blue = new int[256];
            var gray = new int[256];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                if (pixels[i + 3] == 0)
                {
                    continue;
                }

                blue[pixels[i]]++;
                green[pixels[i + 1]]++;
                red[pixels[i + 2]]++;
                // The weights 299, 587 and 114 sum to 1000, so the result stays in 0 to 255; for
                // red 200, green 100, blue 50 it is (59800 + 58700 + 5700) / 1000 = 124.
                gray[(pixels[i + 2] * 299 + pixels[i + 1] * 587 + pixels[i] * 114) / 1000]++;
            }

            // The mix image passes all three channels to one Draw, so they share one scale.
            return new HistogramImages
            {
                HistogramRed = Draw(_histogramBackground, (red, Colors.Red)),
                HistogramGreen = Draw(_histogramBackground, (green, Colors.Lime)),
                HistogramBlue = Draw(_histogramBackground, (blue, Colors.Blue)),
                HistogramGray = Draw(_histogramBackground, (gray, Colors.White)),
                HistogramCurvesRed = Draw(_curvesBackground, (red, Colors.Red)),
                HistogramCurvesGreen = Draw(_curvesBackground, (green, Colors.Lime)),
                HistogramCurvesBlue = Draw(_curvesBackground, (blue, Colors.Blue)),
                HistogramCurvesGray = Draw(_curvesBackground, (gray, Colors.White)),
                HistogramMix = Draw(_histogramBackground, (red, Colors.Red), (green, Colors.Lime), (blue, Colors.Blue))
            };
        }

        /// <summary>
        /// Each column is one channel value, its bar as high as its count relative to the largest
        /// count drawn. Where bars of several channels overlap, their colours are added.
        /// </summary>
        private static BitmapSource Draw(DrawingColor background, params (int[] counts, Color color)[] channels)
        {
            // Starting at 1 keeps the scale positive; with every count zero, no bar is drawn and
            // the image is all background.
            var max = 1;
            foreach (var channel in channels)
            {
                for (int i = 0; i < channel.counts.Length; i++)
                {
                    max = Math.Max(max, channel.counts[i]);
                }
            }

            var stride = HistogramWidth * 4;
            var pixels = new byte[stride * HistogramHeight];
            for (int x = 0; x < HistogramWidth; x++)
            {
                for (int y = 0; y < HistogramHeight; y++)
                {
                    int r = 0, g = 0, b = 0;
                    var isBar = false;
                    // Row 0 is the top, so heightFromBottom runs from 100 at the top row down to 1
                    // at the bottom row.
                    var heightFromBottom = HistogramHeight - y;
                    foreach (var channel in channels)
                    {
                        // Compares count / max with height / 100 without dividing, in long so
                        // large counts do not overflow; with max 1000 and count 500, the bar fills
                        // the rows whose height from bottom is at most 50.
                        if (channel.counts[x] * (long)HistogramHeight >= heightFromBottom * (long)max)
                        {
                            r += channel.color.R;
                            g += channel.color.G;
                            b += channel.color.B;
                            isBar = true;
                        }
                    }

                    var offset = y * stride + x * 4;
                    // Sums clamp at 255, so red and lime overlapping give yellow, and all three
                    // give white.
                    pixels[offset] = isBar ? (byte)Math.Min(255, b) : background.B;
                    pixels[offset + 1] = isBar ? (byte)Math.Min(255, g) : background.G;
                    pixels[offset + 2] = isBar ? (byte)Math.Min(255, r) : background.R;
                    // Bars are opaque; elsewhere the background's own alpha is kept.
                    pixels[offset + 3] = isBar ? (byte)255 : background.A;
                }
            }

            var bitmap = BitmapSource.Create(HistogramWidth, HistogramHeight, 96, 96, PixelFormats.Bgra32, null, pixels, stride);
            // A frozen bitmap can be read from threads other than the one that created it.
            if (bitmap.CanFreeze) bitmap.Freeze();
            return bitmap;
        }
    }
}
