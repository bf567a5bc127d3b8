/*
 * Checks that a catalog image reads camera, lens and exposure data from the EXIF in its file. The
 * test saves a tiny JPEG, splices a hand-built EXIF segment in after the start marker, fills a
 * DAMImageModel from the file and compares each value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Common.Core.MiplModels;
using Common.Core.Models;
using MiplWrapper;
using Sydalin.DAM.Core.Models;
using Xunit;

namespace Sydalin4.Tests.Screens
{
    public class ImageDetailsTests
    {
        [Fact]
        public void ACatalogImagesCameraLensAndExposureAreReadFromItsFile()
        {
            TestEnvironment.EnsureInitialized();
            string path = Path.Combine(TestEnvironment.AppDataFolder, "Details", "shot.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            WriteJpegWithExif(path);

            // The catalog's record of the image is not needed to read its file.
            var image = new DAMImageModel(null, path, new ExifLoader(new MiplExifReader(new ResultFactory())));
            image.FillImageMetadata();

            ImageAttributesModel attributes = image.ImageAttributesModel;
            // The size comes from the saved 8x6 bitmap, not from any EXIF field.
            Assert.Equal(new Size(8, 6), new Size(image.Width, image.Height));
            Assert.Equal("Canon EOS R5", attributes.CameraModel);
            Assert.Equal("RF50mm F1.8 STM", attributes.LensPrettyName);
            Assert.Equal(400, attributes.ISO);
            Assert.Equal(2.8f, attributes.Aperture, 3);
            Assert.Equal(0.004f, attributes.ShutterSpeed, 4);
            Assert.Equal(50f, attributes.FocalLength, 3);
            // Written as the signed rational -2/3, about -0.667, so it is compared to three
            // places.
            Assert.Equal(-2f / 3, attributes.ExposureValue, 3);
        }

        /// <summary>
        /// A small JPEG with the EXIF a camera writes: model, lens, ISO 400, f/2.8, 1/250 s, 50 mm,
        /// -2/3 EV.
        /// </summary>
        private static void WriteJpegWithExif(string path)
        {
            byte[] jpeg;
            using (var bitmap = new Bitmap(8, 6))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }

            // The first two bytes are the JPEG start-of-image marker; the APP1 segment goes right
            // after them, and the rest of the file follows unchanged.
            File.WriteAllBytes(path, jpeg.Take(2).Concat(ExifSegment("Canon EOS R5", "RF50mm F1.8 STM")).Concat(jpeg.Skip(2)).ToArray());
        }

        private static byte[] ExifSegment(string model, string lens)
        {
            // Little-endian TIFF: header, IFD0 (2 entries) at 8, the Exif IFD (6 entries) at 38, then the values.
            const int dataStart = 8 + 30 + 78;
            // dataStart = 8 for the header + 30 for IFD0 (2 + 2x12 + 4) + 78 for the Exif IFD (2 +
            // 6x12 + 4) = 116, the first byte after both directories.
            var data = new List<byte>();
            // Appends a value to the data area and returns its offset from the TIFF header; values
            // are written in the order Place is called, which keeps them in line with the offsets
            // handed out.
            int Place(byte[] bytes)
            {
                int offset = dataStart + data.Count;
                data.AddRange(bytes);
                return offset;
            }

            byte[] modelBytes = Encoding.ASCII.GetBytes(model + "\0");
            byte[] lensBytes = Encoding.ASCII.GetBytes(lens + "\0");
            // IFD0's second entry points to the Exif IFD at 38, right after the 8-byte header and
            // IFD0's 30 bytes.
            var ifd0 = new[] { Entry(0x0110, 2, modelBytes.Length, Place(modelBytes)), Entry(0x8769, 4, 1, 38) };
            // Rationals (type 5, and type 10 when signed) take 8 bytes, too many for the 4-byte
            // value field, so they go to the data area; the type-3 value 400 fits and is stored in
            // the entry itself.
            var exifIfd = new[]
            {
                Entry(0x829A, 5, 1, Place(Rational(1, 250))),
                Entry(0x829D, 5, 1, Place(Rational(28, 10))),
                Entry(0x8827, 3, 1, 400),
                Entry(0x9204, 10, 1, Place(Rational(-2, 3))),
                Entry(0x920A, 5, 1, Place(Rational(50, 1))),
                Entry(0xA434, 2, lensBytes.Length, Place(lensBytes))
            };

            // 'II' marks little-endian order, 42 is the TIFF identifier, and 8 is the offset of
            // IFD0.
            var tiff = new List<byte> { (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0 };
            tiff.AddRange(Ifd(ifd0));
            tiff.AddRange(Ifd(exifIfd));
            tiff.AddRange(data);
            byte[] body = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff).ToArray();
            // The JPEG segment length is big-endian and counts its own two length bytes but not
            // the FF E1 marker, hence the body length plus 2.
            int length = body.Length + 2;
            return new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }.Concat(body).ToArray();
        }

        private static byte[] Rational(int numerator, int denominator)
        {
            // BitConverter uses the machine's byte order, little-endian on x86 and x64, which
            // matches the 'II' header.
            return BitConverter.GetBytes(numerator).Concat(BitConverter.GetBytes(denominator)).ToArray();
        }

        private static byte[] Entry(int tag, int type, int count, int value)
        {
            // Each entry is 12 bytes: a 16-bit tag and type, then a 32-bit count and a 32-bit
            // value or offset.
            return BitConverter.GetBytes((ushort)tag).Concat(BitConverter.GetBytes((ushort)type))
                .Concat(BitConverter.GetBytes(count)).Concat(BitConverter.GetBytes(value)).ToArray();
        }

        private static IEnumerable<byte> Ifd(byte[][] entries)
        {
            // A directory is a 16-bit entry count, then the entries, then a 32-bit zero meaning no
            // next directory.
            return BitConverter.GetBytes((ushort)entries.Length).Concat(entries.SelectMany(entry => entry)).Concat(BitConverter.GetBytes(0));
        }
    }
}
