/*
 * Turns a toolbar brush size into the brush settings the imaging wrapper takes, with softness
 * fixed at 0 and opacity at 1. The radius is half the size, divided by the view scale and by the
 * shorter side of the current image's processed rectangle, then multiplied by
 * MonitorInfo.ScaleDpi.
 */
using Common.Core.Interfaces;
using Common.Native.Models;
using MiplWrapper;
using System.Windows;

namespace Common.Erase.Models
{
    class BrushSettingsConverter
    {
        public BrushSettingWrapper ToMiplType(int size, IRenderManager renderManager)
        {
            System.Drawing.Rectangle rect = renderManager.GetImageCurrent().ProcessedRect;
            Size processedRectSize = new Size(rect.Width, rect.Height);

            // The shorter side of the processed rectangle sets the range, so the radius does not
            // depend on which side is longer.
            return ToMiplType(size, GetMinSide(processedRectSize), renderManager.ImageStorage.ImageState.ImageStateInfo.Scale);
        }

        private BrushSettingWrapper ToMiplType(int size, double width, double scale)
        {
            float radius = ToImageSize(size, width, scale);
            float softness = 0.0f;
            float opacity = 1.0f;

            return new BrushSettingWrapper
            {
                Radius = radius,
                Softness = softness,
                Opacity = opacity
            };
        }

        private float Normalize(double value, double min, double max)
        {
            return (float)((value - min) / (max - min));
        }

        /// <summary>
        /// Example: diameter 20, processed rectangle 1000x800 and scale 2 give radius 10, then 10 /
        /// 2 = 5, then 5 / 800 = 0.00625, and that is multiplied by ScaleDpi.
        /// </summary>
        private float ToImageSize(double diameter, double imageZoomWidth, double scale = 1.0)
        {
            double min = 0;
            double max = imageZoomWidth;
            double radius = diameter / 2.0;
            return (float)(Normalize(radius / scale, min, max) * MonitorInfo.ScaleDpi);
        }

        private static double GetMinSide(Size size)
        {
            return System.Math.Min(size.Height, size.Width);
        }
    }
}
