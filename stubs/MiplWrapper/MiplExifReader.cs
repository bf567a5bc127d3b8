// Stand-in for the native image engine's metadata reader: it reads the file header and EXIF tags
// with System.Drawing, without decoding the pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace MiplWrapper
{
    public class MiplExifReader : IMiplExifReader
    {
        private readonly IResultFactory _resultFactory;

        public MiplExifReader(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        /// <summary>
        /// Size.Empty when the file is missing or not an image.
        /// </summary>
        public IResult<Size> GetImageSize(string fileName)
        {
            return _resultFactory.CreateResult<Size>().SetResult(ReadHeader(fileName, image => image.Size, Size.Empty));
        }

        /// <summary>
        /// Bits per channel: 16 for the 16-bit pixel formats, 8 for the others, 0 when the file
        /// cannot be read.
        /// </summary>
        public IResult<int> GetColorDepth(string fileName)
        {
            return _resultFactory.CreateResult<int>().SetResult(ReadHeader(fileName, image => GetBitsPerChannel(image.PixelFormat), 0));
        }

        public IResult<BatchExifData> ReadBatchExif(string fileName)
        {
            return _resultFactory.CreateResult<BatchExifData>().SetResult(ReadHeader(fileName, image => new BatchExifData(), null));
        }

        public IResult<ExifDataWrapper> ReadMetadata(string path)
        {
            return _resultFactory.CreateResult<ExifDataWrapper>().SetResult(ReadHeader(path, ExifDataWrapper.FromImage, null));
        }

        /// <summary>
        /// Reads the image's header and tags, its pixels are decoded only on demand; fallback is
        /// given when the file is missing or not an image. Opened by path, as libgdiplus (Mono)
        /// reads the EXIF tags of a file but not of a stream; GDI+ tells of a file that is not an
        /// image as out of memory.
        /// </summary>
        internal static T ReadHeader<T>(string path, Func<Image, T> read, T fallback)
        {
            try
            {
                using (var image = Image.FromFile(path))
                {
                    return read(image);
                }
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException || e is OutOfMemoryException)
            {
                return fallback;
            }
        }

        /// <summary>
        /// An ASCII tag without its trailing zeros, or null when the image lacks the tag.
        /// </summary>
        internal static string GetText(Image image, int tag)
        {
            var item = Array.Find(image.PropertyItems, p => p.Id == tag);
            return item?.Value == null ? null : Encoding.ASCII.GetString(item.Value).TrimEnd('\0', ' ');
        }

        /// <summary>
        /// An unsigned rational tag (or a short for ISO), or null when the image lacks it.
        /// </summary>
        internal static double? GetNumber(Image image, int tag)
        {
            var item = Array.Find(image.PropertyItems, p => p.Id == tag);
            if (item?.Value == null)
            {
                return null;
            }

            const short rationalType = 5;
            if (item.Type == rationalType && item.Value.Length >= 8)
            {
                double denominator = BitConverter.ToUInt32(item.Value, 4);
                return denominator == 0 ? (double?)null : BitConverter.ToUInt32(item.Value, 0) / denominator;
            }
            return item.Value.Length >= 2 ? BitConverter.ToUInt16(item.Value, 0) : (double?)null;
        }

        private static int GetBitsPerChannel(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 16;
                default:
                    return 8;
            }
        }
    }
}
