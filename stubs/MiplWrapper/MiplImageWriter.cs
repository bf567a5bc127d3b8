// Stand-in for the native image engine's file writer: System.Drawing writes the format that the
// file extension names (jpg at the parameters' quality, png, tif, bmp, gif); layers go into one
// multi-page TIFF.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace MiplWrapper
{
    public class MiplImageWriter : IImageWriter
    {
        private readonly IResultFactory _resultFactory;

        public MiplImageWriter(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        /// <summary>
        /// False for an extension that names no format the stand-in writes.
        /// </summary>
        public IResult<bool> WriteImageToFile(IMiplImage image, MiplExportParameters parameters)
        {
            return WriteImageToFile(new List<IMiplImage> { image }, parameters);
        }

        /// <summary>
        /// Formats other than TIFF hold one picture, so they get the last image of the list.
        /// </summary>
        public IResult<bool> WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters)
        {
            var result = _resultFactory.CreateResult<bool>();
            var format = GetFormat(parameters.FileName);
            if (format == null || layers.Count == 0)
            {
                return result.SetResult(false);
            }

            var bitmaps = (format.Equals(ImageFormat.Tiff) ? layers : layers.Skip(layers.Count - 1))
                .Select(layer => PixelBuffer.FromBitmapSource(layer.GetImage().GetData()).ToBitmap())
                .ToList();
            try
            {
                if (bitmaps.Count == 1 && format.Equals(ImageFormat.Jpeg))
                {
                    SaveJpeg(bitmaps[0], parameters.FileName, parameters.Quality);
                }
                else if (bitmaps.Count == 1)
                {
                    bitmaps[0].Save(parameters.FileName, format);
                }
                else
                {
                    SaveMultiPageTiff(bitmaps, parameters.FileName);
                }
            }
            finally
            {
                bitmaps.ForEach(bitmap => bitmap.Dispose());
            }
            return result.SetResult(true);
        }

        private static ImageFormat GetFormat(string fileName)
        {
            switch (Path.GetExtension(fileName)?.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                default:
                    return null;
            }
        }

        private static void SaveJpeg(Bitmap bitmap, string fileName, int quality)
        {
            var encoder = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                bitmap.Save(fileName, encoder, parameters);
            }
        }

        private static void SaveMultiPageTiff(List<Bitmap> pages, string fileName)
        {
            var encoder = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Tiff.Guid);
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                pages[0].Save(fileName, encoder, parameters);
                parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                foreach (var page in pages.Skip(1))
                {
                    pages[0].SaveAdd(page, parameters);
                }
                parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                pages[0].SaveAdd(parameters);
            }
        }
    }
}
