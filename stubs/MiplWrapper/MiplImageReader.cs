// Stand-in for the native image engine's file reader: it decodes every format System.Drawing
// reads (jpg, png, tif, bmp, gif) into a pixel buffer, fitted into the requested size.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace MiplWrapper
{
    public class MiplImageReader : IImageReader
    {
        /// <summary>
        /// The smallest side the engine accepts, in pixels.
        /// </summary>
        private const int MinimumSide = 50;

        private readonly IResultFactory _resultFactory;

        public MiplImageReader(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        /// <summary>
        /// A size with a side of 0 or less leaves that side free, and an empty size opens the
        /// image whole. The flags ask for decoding details the stand-in does not have.
        /// </summary>
        public IResult<MiplImageLoadResult> OpenImage(string path, Size size, ImageOpenFlagWrapper flags, CancellationToken cancellationToken)
        {
            return _resultFactory.CreateResult<MiplImageLoadResult>().SetResult(Open(path, size, cancellationToken));
        }

        private MiplImageLoadResult Open(string path, Size size, CancellationToken cancellationToken)
        {
            if (!File.Exists(path))
            {
                return new MiplImageLoadResult(MiplReaderErrorCode.IR_FILE_NOT_EXIST, null);
            }

            PixelBuffer pixels;
            ExifDataWrapper exifData;
            try
            {
                using (var bitmap = PixelBuffer.OpenBitmap(path))
                {
                    pixels = PixelBuffer.FromBitmap(bitmap);
                    exifData = ExifDataWrapper.FromImage(bitmap);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is ExternalException)
            {
                return new MiplImageLoadResult(MiplReaderErrorCode.IR_NOT_SUPPORTED_FORMAT, null);
            }

            if (pixels.Width < MinimumSide || pixels.Height < MinimumSide)
            {
                return new MiplImageLoadResult(MiplReaderErrorCode.IR_NOT_SUPPORTED_IMAGE_SIZE, null);
            }

            cancellationToken.ThrowIfCancellationRequested();
            return new MiplImageLoadResult(MiplReaderErrorCode.IR_OK, new MiplImage(_resultFactory, pixels.Resize(pixels.FitInto(size)), exifData));
        }
    }
}
