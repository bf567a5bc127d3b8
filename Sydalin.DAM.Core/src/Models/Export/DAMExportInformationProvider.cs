using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models.FlipRotate;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Models.Export
{
    /// <summary>
    /// What an export of the image open in the editor needs: the document with its managers and
    /// the original file. The document stays the editor's, so disposing the provider leaves it
    /// open.
    /// </summary>
    public class DAMExportInformationProvider : IExportInformationProvider
    {
        private readonly ICommonLayersManager _layersManager;

        /// <summary>
        /// The loader and the paths are those a document built here would need; the open document
        /// already has its image.
        /// </summary>
        public DAMExportInformationProvider(IImageDocument document, IImageLoader imageLoader, IDAMPathsProvider pathsProvider, ILayersManager layersManager)
        {
            Document = document.OrThrowIfNull(nameof(document));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public IImageDocument Document { get; }

        public bool IsConstructed => Document != null;

        public string OriginalImagePath => Document?.ImagePath;

        public string ExportFileName => Path.GetFileName(OriginalImagePath);

        public int OriginalImageWidth => Document?.ImageStorage.ImageInfo.ImageSize.Width ?? 0;

        public int OriginalImageHeight => Document?.ImageStorage.ImageInfo.ImageSize.Height ?? 0;

        public FlipRotateInfo FlipRotateInfo => Document?.FlipRotateImageManager.FlipRotateInfo;

        public ICommonLayersManager GetLayersManager()
        {
            return _layersManager;
        }

        public IExportManager GetExportManager()
        {
            return Document?.ExportManager;
        }

        public void SetSaveCheckPoint()
        {
            Document?.SetSaveCheckPoint();
        }

        public void Dispose()
        {
        }
    }
}
