using System.IO;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models.FlipRotate;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Documents;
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
        private readonly IDAMImageModel _imageModel;
        private ICommonLayersManager _layersManager;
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
        /// A gallery image: the image open in the editor is its document; when the export asks for
        /// its managers it is the one open then, or it is opened as the catalog opens it, in place
        /// of the one open.
        /// An image that cannot be opened has no document, IsConstructed is false and an export
        /// writes nothing.
        /// </summary>
        public DAMExportInformationProvider(IDAMImageModel imageModel, IImageLoader imageLoader, IPathsProvider pathsProvider)
        {
            _imageModel = imageModel.OrThrowIfNull(nameof(imageModel));
            _originalImagePath = imageModel.FilePath;
            SydalinImageDocument document = IOContainer.Instance.Resolve<DAMStorage>().CurrentImageDocument;
            if (document != null && document.Guid == imageModel.Guid)
            {
                Document = document;
                _layersManager = document.LayersManager;
            }
        }

        public IImageDocument Document { get; private set; }

        public bool IsConstructed => Document != null;

        public string OriginalImagePath => _originalImagePath;

        public string ExportFileName => Path.GetFileName(_originalImagePath);

        public int OriginalImageWidth => Document?.ImageStorage.ImageInfo.CurrentImageSize.Width ?? 0;

        public int OriginalImageHeight => Document?.ImageStorage.ImageInfo.CurrentImageSize.Height ?? 0;

        public FlipRotateInfo FlipRotateInfo => Document?.FlipRotateImageManager.FlipRotateInfo;

        public ICommonLayersManager GetLayersManager()
        {
            if (_imageModel != null)
            {
                SydalinImageDocument document = IOContainer.Instance.Resolve<DAMStorage>().CurrentImageDocument;
                Document = document != null && document.Guid == _imageModel.Guid
                    ? document
                    : IOContainer.Instance.Resolve<DAMLoader>().LoadAsync(_imageModel).Result;
                _layersManager = Document?.LayersManager;
            }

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
