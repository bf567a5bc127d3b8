using System;
using System.Drawing;

namespace Common.Native.Models
{
    /// <summary>
    /// Image sizes that fit the display.
    /// </summary>
    public class ImageResizing
    {
        /// <summary>
        /// The largest size with the image's aspect ratio that fits the screen; an image that
        /// already fits keeps its size.
        /// </summary>
        public Size GetFitToScreenImageSize(Size imageSize)
        {
            var screen = MonitorInfo.CurrentResolution;
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                return imageSize;
            }

            var scale = Math.Min(1d, Math.Min((double)screen.Width / imageSize.Width, (double)screen.Height / imageSize.Height));
            return new Size(Math.Max(1, (int)Math.Round(imageSize.Width * scale)), Math.Max(1, (int)Math.Round(imageSize.Height * scale)));
        }

        /// <summary>
        /// The size with the image's aspect ratio that fits the box, smaller or larger: 400x300
        /// into 19x19 gives 19x14.
        /// </summary>
        public Size GetMaxImageSize(Size imageSize, int maxWidth, int maxHeight)
        {
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                return imageSize;
            }

            var scale = Math.Min((double)maxWidth / imageSize.Width, (double)maxHeight / imageSize.Height);
            return new Size(Math.Max(1, (int)Math.Round(imageSize.Width * scale)), Math.Max(1, (int)Math.Round(imageSize.Height * scale)));
        }
    }
}
