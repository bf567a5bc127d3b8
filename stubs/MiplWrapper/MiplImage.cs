// Stand-in for the native image engine's image: a decoded pixel buffer with its thumbnails, its
// compressed cache form and simple white balance readings. No filter is applied to it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplImage : IMiplImage, IMiplImageData
    {
        /// <summary>
        /// Half the side of the square that a picked point is averaged over.
        /// </summary>
        private const int PickRadius = 2;

        private readonly IResultFactory _resultFactory;
        private readonly ExifDataWrapper _exifData;
        private PixelBuffer _pixels;

        /// <summary>
        /// Rebuilds an image from the bytes GetCompressedData gave; cached images carry no
        /// metadata.
        /// </summary>
        public MiplImage(IResultFactory resultFactory, IConvertImageHelper convertImageHelper, List<byte> compressedData)
            : this(resultFactory, PixelBuffer.Decode(compressedData), null)
        {
        }

        internal MiplImage(IResultFactory resultFactory, PixelBuffer pixels, ExifDataWrapper exifData)
        {
            _resultFactory = resultFactory;
            _pixels = pixels;
            _exifData = exifData;
        }

        private PixelBuffer Pixels => _pixels ?? throw new ObjectDisposedException(nameof(MiplImage));

        /// <summary>
        /// Always false: the stand-in decodes through System.Drawing, which reads no raw files.
        /// </summary>
        public bool GetIsRaw()
        {
            return false;
        }

        public Size GetSize()
        {
            return Pixels.Size;
        }

        public IResult<BitmapSource> GetImage()
        {
            return CreateResult(Pixels.ToBitmapSource());
        }

        /// <summary>
        /// The stand-in does no colour management, so the profiles do not change the pixels.
        /// </summary>
        public IResult<BitmapSource> GetImage(System.Windows.Media.ColorContext colorContext, MiplColorProfile colorProfile)
        {
            return GetImage();
        }

        /// <summary>
        /// The stand-in keeps no separate embedded thumbnail, so this is the whole image.
        /// </summary>
        public IResult<BitmapSource> GetThumbnail()
        {
            return GetImage();
        }

        public IResult<BitmapSource> GetThumbnail(Size size)
        {
            return CreateResult(Pixels.Resize(Pixels.FitInto(size)).ToBitmapSource());
        }

        public IResult<BitmapSource> GetThumbnailWithRawDevelop(Size size)
        {
            return GetThumbnail(size);
        }

        public List<byte> GetCompressedData()
        {
            return Pixels.Encode();
        }

        /// <summary>
        /// Files are always decoded whole.
        /// </summary>
        public MiplImageLoadStateEnum GetLoadState()
        {
            return MiplImageLoadStateEnum.Full;
        }

        public MiplImageData GetImageData()
        {
            return new MiplImageData(_resultFactory, Pixels);
        }

        public ExifDataWrapper GetExifData()
        {
            return _exifData;
        }

        /// <summary>
        /// The grey-world reading: the white balance that would make the mean colour grey.
        /// </summary>
        public TemperatureTintData GetTemperatureTintForImage()
        {
            return TemperatureTintData.FromColor(Pixels.GetAverageColor(new Rectangle(Point.Empty, Pixels.Size)));
        }

        public TemperatureTintData GetTemperatureTintForImagePoint(Point point)
        {
            var area = new Rectangle(point.X - PickRadius, point.Y - PickRadius, 2 * PickRadius + 1, 2 * PickRadius + 1);
            return TemperatureTintData.FromColor(Pixels.GetAverageColor(area));
        }

        public TemperatureTintData GetTemperatureTintForImagePixel(PixelRGBFloat pixel)
        {
            return TemperatureTintData.FromColor(pixel);
        }

        /// <summary>
        /// Only the white balance has an image-specific default here; every other parameter
        /// gives 0.
        /// </summary>
        public float GetImageSpecificDefaultParameter(string effectName, string parameterName)
        {
            switch (parameterName)
            {
                case "Temperature":
                    return GetTemperatureTintForImage().Temperature;
                case "Tint":
                    return GetTemperatureTintForImage().Tint;
                default:
                    return 0;
            }
        }

        public void Dispose()
        {
            _pixels = null;
        }

        private IResult<BitmapSource> CreateResult(BitmapSource source)
        {
            return _resultFactory.CreateResult<BitmapSource>().SetResult(source);
        }
    }
}
