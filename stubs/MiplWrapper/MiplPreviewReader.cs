// Stand-in for the native image engine's preview reader: previews are the decoded file fitted
// into the requested size, thumbnails are the ones embedded in the EXIF data. No colour
// management is done.
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Size = System.Drawing.Size;

namespace MiplWrapper
{
    public class MiplPreviewReader : IPreviewReader
    {
        private const int ThumbnailDataTag = 0x501B;

        private readonly IResultFactory _resultFactory;

        public MiplPreviewReader(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        public IResult<BitmapFrame> GetPreview(string fileName, Size requestedSize, bool isFastPreview, MiplColorProfile colorProfile, ColorContext colorContext)
        {
            return CreateFrame(Load(fileName, requestedSize));
        }

        public IResult<BitmapFrame> GetResizedPreviewFromImageData(MiplImageData data, Size size, MiplColorProfile colorProfile, ColorContext colorContext)
        {
            return CreateFrame(data.Pixels.Resize(data.Pixels.FitInto(size)));
        }

        public IResult<IMiplImage> GetThumbnail(string fileName, Size requestedSize)
        {
            return _resultFactory.CreateResult<IMiplImage>().SetResult(new MiplImage(_resultFactory, Load(fileName, requestedSize), null));
        }

        /// <summary>
        /// The result holds no image when the file has no embedded thumbnail.
        /// </summary>
        public IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize)
        {
            var result = _resultFactory.CreateResult<IMiplImage>();
            var thumbnailData = MiplExifReader.ReadHeader(fileName, image => System.Array.Find(image.PropertyItems, p => p.Id == ThumbnailDataTag)?.Value, null);
            if (thumbnailData != null)
            {
                using (var bitmap = new Bitmap(new MemoryStream(thumbnailData)))
                {
                    var pixels = PixelBuffer.FromBitmap(bitmap);
                    result.SetResult(new MiplImage(_resultFactory, pixels.Resize(pixels.FitInto(requestedSize)), null));
                }
            }
            return result;
        }

        private static PixelBuffer Load(string fileName, Size requestedSize)
        {
            using (var bitmap = PixelBuffer.OpenBitmap(fileName))
            {
                var pixels = PixelBuffer.FromBitmap(bitmap);
                return pixels.Resize(pixels.FitInto(requestedSize));
            }
        }

        private IResult<BitmapFrame> CreateFrame(PixelBuffer pixels)
        {
            var frame = BitmapFrame.Create(pixels.ToBitmapSource());
            if (frame.CanFreeze) frame.Freeze();
            return _resultFactory.CreateResult<BitmapFrame>().SetResult(frame);
        }
    }
}
