using System;
using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// The file and camera details of an image, read from its file on first need. Values the
    /// file does not give stay 0 or null.
    /// </summary>
    public class ImageAttributesModel
    {
        public bool IsFullFilled { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// The file's size in bytes.
        /// </summary>
        public long Size { get; private set; }

        /// <summary>
        /// When the file was last written.
        /// </summary>
        public DateTime? DateTime { get; private set; }

        public string CameraModel { get; private set; }

        public string LensPrettyName { get; private set; }

        public int ISO { get; private set; }

        public float Aperture { get; private set; }

        public float ExposureValue { get; private set; }

        public float FocalLength { get; private set; }

        public float ShutterSpeed { get; private set; }

        public int LightSource { get; private set; }

        public int MeteringMode { get; private set; }

        public LightSourceIconTypeEnum LightSourceIconType { get; private set; }

        /// <summary>
        /// The date in the format, or null when it is not known.
        /// </summary>
        public string GetImageDateTime(string format)
        {
            return DateTime?.ToString(format);
        }

        public void Fill(int width, int height, long size, DateTime? dateTime, string cameraModel)
        {
            Width = width;
            Height = height;
            Size = size;
            DateTime = dateTime;
            CameraModel = cameraModel;
            IsFullFilled = true;
        }

        /// <summary>
        /// The lens and the exposure: aperture as the f-number, exposure value as the exposure
        /// compensation in EV, focal length in millimetres, shutter speed in seconds.
        /// </summary>
        public void FillExposure(string lensPrettyName, int iso, float aperture, float exposureValue, float focalLength, float shutterSpeed)
        {
            LensPrettyName = lensPrettyName;
            ISO = iso;
            Aperture = aperture;
            ExposureValue = exposureValue;
            FocalLength = focalLength;
            ShutterSpeed = shutterSpeed;
        }
    }
}
