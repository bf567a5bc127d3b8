using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Files.Export
{
    /// <summary>
    /// How an image is exported: the file, its format and JPEG quality, its size (the original,
    /// a long or short edge, or explicit dimensions) and the sharpening added. The last ones used
    /// are kept in the settings.
    /// </summary>
    public class ExportParameters
    {
        private const int PluginQuality = 100;

        public string ExportFilePath { get; set; }

        public FileFormats FileFormat { get; set; } = FileFormats.JPEG;

        /// <summary>
        /// JPEG quality, 20 to 100.
        /// </summary>
        public int Quality { get; set; } = 90;

        public ResizeTypes ResizeType { get; set; } = ResizeTypes.ActualSize;

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// The long or the short edge in pixels, as ResizeType says.
        /// </summary>
        public int EdgeSize { get; set; }

        public SharpenTypes SharpenType { get; set; } = SharpenTypes.None;

        /// <summary>
        /// The original image a plugin export comes from.
        /// </summary>
        public string FilePathOriginalMiddle { get; set; }

        [XmlIgnore]
        public FlipRotateInfo FlipRotateInfo { get; set; }

        /// <summary>
        /// Where exports go when no earlier export folder exists.
        /// </summary>
        public static string GetFallbackDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        /// <summary>
        /// The last parameters used (or the defaults) for an image of the given size.
        /// </summary>
        public static ExportParameters GetDefaultParameters(ExportParameters lastParameters, Size imageSize)
        {
            var parameters = lastParameters == null ? new ExportParameters() : (ExportParameters)lastParameters.MemberwiseClone();
            parameters.Width = imageSize.Width;
            parameters.Height = imageSize.Height;
            return parameters;
        }

        /// <summary>
        /// A plugin gets the image back at full size and quality, without sharpening.
        /// </summary>
        public static ExportParameters GetPluginParameters(Size imageSize)
        {
            return new ExportParameters
            {
                FileFormat = FileFormats.TIFF,
                Quality = PluginQuality,
                ResizeType = ResizeTypes.ActualSize,
                Width = imageSize.Width,
                Height = imageSize.Height,
            };
        }

        /// <summary>
        /// The format of the file the host application gave; TIFF where the extension names none.
        /// </summary>
        public static FileFormats GetPluginFileFormat(string filePath)
        {
            switch (Path.GetExtension(filePath)?.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return FileFormats.JPEG;
                case ".png":
                    return FileFormats.PNG;
                case ".psd":
                    return FileFormats.PSD;
                default:
                    return FileFormats.TIFF;
            }
        }
    }
}
