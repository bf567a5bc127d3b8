using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using MiplWrapper;

namespace Common.Core.Models.Export
{
    /// <summary>
    /// Writes a document to a file as the export parameters say: the format (the file gets its
    /// extension), the size and the sharpening.
    /// </summary>
    public class ImageExporter
    {
        private const string SharpeningFilterIdentifier = "MicroSharpnessAdjustmentLayer";

        public Task Export(ExportParameters parameters, CancellationToken token, ICommonLayersManager layersManager,
            IExportManager exportManager, IImageDocument document)
        {
            return Task.Run(() =>
            {
                token.ThrowIfCancellationRequested();

                parameters.ExportFilePath = ApplyExtension(parameters.ExportFilePath, parameters.FileFormat);
                var layer = document.Layers.Last();
                var size = GetExportSize(parameters, document.ImageStorage.ImageInfo.CurrentImageSize);
                var miplParameters = new MiplExportParameters
                {
                    FileName = parameters.ExportFilePath,
                    OriginalFileName = document.ImagePath,
                    Quality = parameters.Quality,
                };

                exportManager.ExportImage(miplParameters, size, layer,
                    SharpenTypeCollections.GetEffectParamsForSharpen(parameters.SharpenType, layer.IsRaw));

                token.ThrowIfCancellationRequested();
            }, token);
        }

        /// <summary>
        /// Keeps the image's proportions except for explicit dimensions: a 4000x3000 image with a
        /// long edge of 2000 gives 2000x1500, with a short edge of 2000 gives 2667x2000.
        /// </summary>
        public static Size GetExportSize(ExportParameters parameters, Size imageSize)
        {
            double longEdge = Math.Max(imageSize.Width, imageSize.Height);
            double shortEdge = Math.Min(imageSize.Width, imageSize.Height);

            switch (parameters.ResizeType)
            {
                case ResizeTypes.LongEdge:
                    return Scale(imageSize, parameters.EdgeSize / longEdge);
                case ResizeTypes.ShortEdge:
                    return Scale(imageSize, parameters.EdgeSize / shortEdge);
                case ResizeTypes.ExplicitDimensions:
                    return new Size(parameters.Width, parameters.Height);
                default:
                    return imageSize;
            }
        }

        /// <summary>
        /// The path with the format's extension, as the file is written; the path is checked in
        /// this form before the export.
        /// </summary>
        public static string ApplyExtension(string filePath, FileFormats fileFormat)
        {
            return Path.ChangeExtension(filePath, GetExtension(fileFormat));
        }

        private static Size Scale(Size size, double scale)
        {
            return new Size((int)Math.Round(size.Width * scale), (int)Math.Round(size.Height * scale));
        }

        private static string GetExtension(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.PNG:
                    return ".png";
                case FileFormats.TIFF:
                    return ".tif";
                case FileFormats.JPEG_2000:
                    return ".jp2";
                case FileFormats.PSD:
                    return ".psd";
                case FileFormats.PDF:
                    return ".pdf";
                default:
                    return ".jpg";
            }
        }
    }
}
