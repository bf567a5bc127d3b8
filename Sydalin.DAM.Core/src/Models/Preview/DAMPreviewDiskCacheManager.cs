/*
 * Stores and reads back preview images as PNG files in a Previews folder under the current
 * catalog's folder, one file for each image guid and size. Save creates that folder if needed and
 * writes through the image writer. Load reads the file back through the preview loader at the
 * size's pixel size, keeping the aspect ratio. Both build the path at call time, so after the
 * catalog changes they see that catalog's files.
 */
using System.IO;
using Common.Core.Interfaces;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Extensions;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Models.Preview
{
    /// <summary>
    /// The catalog's previews kept on disk in the Previews folder beside it, a PNG file an image
    /// and size.
    /// </summary>
    public class DAMPreviewDiskCacheManager : IPreviewDiskCacheManager
    {
        private const string PreviewsFolderName = "Previews";

        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IPreviewLoader _previewLoader;
        private readonly IImageWriter _imageWriter;

        public DAMPreviewDiskCacheManager(IDAMPathsProvider pathsProvider, IPreviewLoader previewLoader, IImageWriter imageWriter)
        {
            _pathsProvider = pathsProvider;
            _previewLoader = previewLoader;
            _imageWriter = imageWriter;
        }

        public IMiplImage Load(string imageGuid, PreviewSizeEnum size)
        {
            string path = GetPreviewPath(imageGuid, size);
            // Gives null when no file exists for this guid and size or when the loader returns no
            // result; GetData is only called on a result that is not null.
            return File.Exists(path) ? _previewLoader.GetThumbnail(path, size.GetPixelSize(), ImageOpenFlagWrapper.ASPECT_RATIO)?.GetData() : null;
        }

        public void Save(string imageGuid, PreviewSizeEnum size, IMiplImage preview)
        {
            string path = GetPreviewPath(imageGuid, size);
            // The writer needs the folder to exist on the first save; CreateDirectory does nothing
            // when it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            _imageWriter.WriteImageToFile(preview, new MiplExportParameters { FileName = path });
        }

        private string GetPreviewPath(string imageGuid, PreviewSizeEnum size)
        {
            // For guid "abc" and DBSmall the interpolation writes the enum's name, giving <catalog
            // folder>\Previews\abc_DBSmall.png.
            return Path.Combine(_pathsProvider.CatalogPathsProvider.GetCurrentCatalogFolderPath(), PreviewsFolderName, $"{imageGuid}_{size}.png");
        }
    }
}
