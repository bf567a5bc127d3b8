// Stand-in for the native image engine's file writer: System.Drawing writes the format that the
// file extension names (jpg at the parameters' quality, png, tif, bmp, gif); layers go into one
// multi-page TIFF. PSD (one flat RGB image) and PDF (one page holding the image) are written here in
// their plainest valid form, uncompressed. JPEG 2000 is not written.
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
            var extension = Path.GetExtension(parameters.FileName)?.ToLowerInvariant();
            if (layers.Count > 0 && (extension == ".psd" || extension == ".pdf"))
            {
                var image = PixelBuffer.FromBitmapSource(layers.Last().GetImage().GetData());
                using (var stream = File.Create(parameters.FileName))
                {
                    if (extension == ".psd")
                    {
                        WritePsd(image, stream);
                    }
                    else
                    {
                        WritePdf(image, stream);
                    }
                }
                return result.SetResult(true);
            }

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

        /// <summary>
        /// The image's R, G and B samples (from BGRA), one plane a channel or interleaved.
        /// </summary>
        private static byte[] GetRgb(PixelBuffer image, bool planar)
        {
            int count = image.Width * image.Height;
            var samples = new byte[count * 3];
            for (int i = 0; i < count; i++)
            {
                for (int channel = 0; channel < 3; channel++)
                {
                    samples[planar ? channel * count + i : i * 3 + channel] = image.Pixels[i * 4 + 2 - channel];
                }
            }
            return samples;
        }

        /// <summary>
        /// The header (8 bits a channel, RGB), empty colour mode, resource and layer sections, and
        /// the image data raw, a plane a channel; numbers are big-endian.
        /// </summary>
        private static void WritePsd(PixelBuffer image, Stream stream)
        {
            var writer = new BinaryWriter(stream);
            void WriteBigEndian(int value, int size)
            {
                for (int shift = (size - 1) * 8; shift >= 0; shift -= 8)
                {
                    writer.Write((byte)(value >> shift));
                }
            }

            writer.Write(System.Text.Encoding.ASCII.GetBytes("8BPS"));
            WriteBigEndian(1, 2);
            writer.Write(new byte[6]);
            WriteBigEndian(3, 2);
            WriteBigEndian(image.Height, 4);
            WriteBigEndian(image.Width, 4);
            WriteBigEndian(8, 2);
            WriteBigEndian(3, 2);
            WriteBigEndian(0, 4);
            WriteBigEndian(0, 4);
            WriteBigEndian(0, 4);
            WriteBigEndian(0, 2);
            writer.Write(GetRgb(image, true));
            writer.Flush();
        }

        /// <summary>
        /// One page the image's size (a pixel a point) that draws the image, an RGB image object
        /// with its samples uncompressed.
        /// </summary>
        private static void WritePdf(PixelBuffer image, Stream stream)
        {
            void Write(string text)
            {
                var bytes = System.Text.Encoding.ASCII.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }

            var content = System.Text.Encoding.ASCII.GetBytes($"q {image.Width} 0 0 {image.Height} 0 0 cm /Im0 Do Q");
            var samples = GetRgb(image, false);
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {image.Width} {image.Height}] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>",
                $"<< /Type /XObject /Subtype /Image /Width {image.Width} /Height {image.Height} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length {samples.Length} >>",
                $"<< /Length {content.Length} >>",
            };
            var streams = new[] { null, null, null, samples, content };
            var offsets = new List<long>();
            Write("%PDF-1.4\n");
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(stream.Position);
                Write($"{i + 1} 0 obj\n{objects[i]}\n");
                if (streams[i] != null)
                {
                    Write("stream\n");
                    stream.Write(streams[i], 0, streams[i].Length);
                    Write("\nendstream\n");
                }
                Write("endobj\n");
            }

            long xref = stream.Position;
            Write($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => Write($"{offset:D10} 00000 n \n"));
            Write($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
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
