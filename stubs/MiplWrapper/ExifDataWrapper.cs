// Stand-in for the native image engine's metadata record: the camera, the lens and the exposure
// from the EXIF tags; a value the file does not give is null or 0.
using System;
using System.Drawing;

namespace MiplWrapper
{
    public class ExifDataWrapper
    {
        private const int MakeTag = 0x010F;
        private const int ModelTag = 0x0110;
        private const int LensModelTag = 0xA434;
        private const int IsoTag = 0x8827;
        private const int FNumberTag = 0x829D;
        private const int ExposureTimeTag = 0x829A;
        private const int ExposureBiasTag = 0x9204;
        private const int FocalLengthTag = 0x920A;

        public string CameraName { get; private set; }

        public string CameraModel { get; private set; }

        public string LensModel { get; private set; }

        public int IsoSpeed { get; private set; }

        public float FNumber { get; private set; }

        /// <summary>
        /// In seconds, e.g. 0.004 for 1/250.
        /// </summary>
        public float ExposureTime { get; private set; }

        /// <summary>
        /// The exposure compensation in EV, e.g. -0.7.
        /// </summary>
        public float ExposureBias { get; private set; }

        /// <summary>
        /// In millimetres.
        /// </summary>
        public float FocalLength { get; private set; }

        internal static ExifDataWrapper FromImage(Image image)
        {
            return new ExifDataWrapper
            {
                CameraName = MiplExifReader.GetText(image, MakeTag),
                CameraModel = MiplExifReader.GetText(image, ModelTag),
                LensModel = MiplExifReader.GetText(image, LensModelTag),
                IsoSpeed = (int)(MiplExifReader.GetNumber(image, IsoTag) ?? 0),
                FNumber = (float)(MiplExifReader.GetNumber(image, FNumberTag) ?? 0),
                ExposureTime = (float)(MiplExifReader.GetNumber(image, ExposureTimeTag) ?? 0),
                ExposureBias = GetSignedRational(image, ExposureBiasTag),
                FocalLength = (float)(MiplExifReader.GetNumber(image, FocalLengthTag) ?? 0)
            };
        }

        /// <summary>
        /// A signed rational tag, or 0 when the image lacks it.
        /// </summary>
        private static float GetSignedRational(Image image, int tag)
        {
            var item = Array.Find(image.PropertyItems, p => p.Id == tag);
            if (item?.Value == null || item.Value.Length < 8)
            {
                return 0;
            }

            int denominator = BitConverter.ToInt32(item.Value, 4);
            return denominator == 0 ? 0 : (float)BitConverter.ToInt32(item.Value, 0) / denominator;
        }
    }
}
