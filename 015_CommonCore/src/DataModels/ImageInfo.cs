/*
 * Mutable metadata record for an image: its file, the stored and current pixel sizes, a count of
 * original images, ISO, shutter and f-number, focal lengths, minimum, average and maximum EV,
 * shutter and focal-length ranges, colour depth, and camera name and model. It does no work of its
 * own; callers fill and read the values.
 */
using System;
using System.Drawing;
using System.IO;

namespace Common.Core.DataModels
{
    public class ImageInfo
    {
        public FileInfo FileInfo { get; set; }
        public Size ImageSize { get; set; }
        public Size CurrentImageSize { get; set; }
        public int OriginalImagesCount { get; set; }
        public Single IsoSpeed { get; set; }
        public Single ShutterSpeed { get; set; }
        public Single FNumber { get; set; }
        public Single FocalLength { get; set; }
        public Single FocalLength35mm { get; set; }
        public Single AvgEV { get; set; }
        public Single MinEV { get; set; }
        public Single MaxEV { get; set; }
        public Single MinFocalLength { get; set; }
        public Single MaxFocalLength { get; set; }
        public Single MinShutter { get; set; }
        public Single MaxShutter { get; set; }
        public Int32 ColorDepth { get; set; }
        public String CameraName { get; set; }
        public String CameraModel { get; set; }
    }
}
