using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models.FlipRotate;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;

namespace Sydalin.DAM.Core.Models.Export
{
    /// <summary>
    /// What an export of a catalog image needs: the image's document with its managers and the
    /// original file. The document stays the editor's, so disposing the provider leaves it open.
    /// </summary>
    public class DAMExportInformationProvider : IExportInformationProvider
    {
        private readonly ICommonLayersManager _layersManager;
        private readonly string _originalImagePath;

        /// <summary>
        /// The image open in the editor. The loader and the paths are those a document built here
        /// would need; the open document already has its image.
        /// </summary>
        public DAMExportInformationProvider(IImageDocument document, IImageLoader imageLoader, IDAMPathsProvider pathsProvider, ILayersManager layersManager)
        {
            Document = document.OrThrowIfNull(nameof(document));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _originalImagePath = document.ImagePath;
        }

        /// <summary>
        /// A gallery image: the catalog opens the gallery's selected image in the editor, and its
        /// document is that one. While it is still loading there is no document, IsConstructed is
        /// false and an export writes nothing.
        /// </summary>
        public DAMExportInformationProvider(IDAMImageModel imageModel, IImageLoader imageLoader, IPathsProvider pathsProvider)
        {
            imageModel.OrThrowIfNull(nameof(imageModel));
            _originalImagePath = imageModel.FilePath;
            SydalinImageDocument document = IOContainer.Instance.Resolve<DAMStorage>().CurrentImageDocument;
            if (document != null && document.Guid == imageModel.Guid)
            {
                Document = document;
                _layersManager = document.LayersManager;
            }
        }

        public IImageDocument Document { get; }

        public bool IsConstructed => Document != null;

        public string OriginalImagePath => _originalImagePath;

        public string ExportFileName => Path.GetFileName(_originalImagePath);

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
