using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Pictures for the share windows: the service's icon and a small copy of the image shared.
    /// </summary>
    public static class PrepareImageHelper
    {
        public static ImageSource IconForShare(string packUri)
        {
            return new BitmapImage(new Uri(packUri, UriKind.Absolute));
        }

        /// <summary>
        /// Scales the image down so that its longer edge is maxEdge pixels; a smaller image is
        /// kept as it is.
        /// </summary>
        public static BitmapSource ConvertToSmallImage(BitmapSource image, int maxEdge)
        {
            if (image == null)
            {
                return null;
            }

            var scale = maxEdge / Math.Max(image.PixelWidth, (double)image.PixelHeight);
            if (scale >= 1)
            {
                return image;
            }

            var small = new TransformedBitmap(image, new ScaleTransform(scale, scale));
            small.Freeze();
            return small;
        }
    }
}
