// Stand-in for the native image engine's decoded image data: a pixel buffer that renders to WPF
// bitmaps of any size.
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplImageData : IMiplImageData
    {
        private readonly IResultFactory _resultFactory;

        internal MiplImageData(IResultFactory resultFactory, PixelBuffer pixels)
        {
            _resultFactory = resultFactory;
            Pixels = pixels;
        }

        internal PixelBuffer Pixels { get; }

        public Size GetSize()
        {
            return Pixels.Size;
        }

        /// <summary>
        /// Scaled to exactly the given size; an empty size gives the full image.
        /// </summary>
        public IResult<BitmapSource> GetImage(Size size)
        {
            return _resultFactory.CreateResult<BitmapSource>().SetResult(Pixels.Resize(size).ToBitmapSource());
        }
    }
}
