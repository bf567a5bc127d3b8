/*
 * Keeps a bitmap together with the color context its pixels are in, and can convert it to another
 * context in place.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
    public sealed class ImageContainer
    {
        public BitmapSource Image { get; private set; }
        public ColorContext ColorContext { get; private set; }

        public ImageContainer(BitmapSource image, ColorContext colorContext)
        {
            Image = image;
            ColorContext = colorContext;
        }

        /// <summary>
        /// Mutates this instance and returns it, so a second call converts from the context set by
        /// the first. The result is frozen when possible, so it can be shared across threads.
        /// </summary>
        public ImageContainer ConvertColorContext(ColorContext colorContext)
        {
            var convertedBitmap = new ColorConvertedBitmap();
            var wb = new WriteableBitmap(Image);
            convertedBitmap.BeginInit();
            convertedBitmap.SourceColorContext = ColorContext;
            convertedBitmap.Source = wb;
            convertedBitmap.DestinationColorContext = colorContext;
            convertedBitmap.EndInit();
            if (convertedBitmap.CanFreeze)
            {
                convertedBitmap.Freeze();
            }
            Image = convertedBitmap;
            ColorContext = colorContext;
            return this;
        }
    }
}
