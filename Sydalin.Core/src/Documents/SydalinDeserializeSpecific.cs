using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet.Nodes;
using Sydalin.Core.Storages;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// What restoring a Sydalin document or one of its history steps needs to know of this
    /// program: how its original image is found and loaded and how filters and effects are named
    /// in a saved state.
    /// </summary>
    public class SydalinDeserializeSpecific : IDeserializeSpecific<SydalinImageDocument>
    {
        private readonly IImageLoader _imageLoader;
        private readonly ILoadManager<SydalinImageDocument> _loadManager;
        private readonly SydalinStorage _storage;
        private readonly LoadDocumentResultFactory<SydalinImageDocument> _resultFactory = new LoadDocumentResultFactory<SydalinImageDocument>();

        public SydalinDeserializeSpecific(IImageLoader imageLoader, ILoadManager<SydalinImageDocument> loadManager, SydalinStorage storage)
        {
            _imageLoader = imageLoader;
            _loadManager = loadManager;
            _storage = storage;
        }

        /// <summary>
        /// The original image is the one the document recorded, from the package when it holds a
        /// copy.
        /// </summary>
        public Task<ILoadDocumentResult<SydalinImageDocument>> LoadInitialAsync(DictionaryNode rootNode, SydalinImageDocument document, string documentName,
            IRenderManager renderManager, CancellationToken cancellationToken)
        {
            string imageKey = rootNode.GetValueStringNode("MPOriginalImagePath");
            string cachedPath = document.CacheManager.GetPathFileByKey(imageKey);
            return LoadOriginalAsync(document, renderManager, string.IsNullOrEmpty(cachedPath) ? imageKey : cachedPath, cancellationToken);
        }

        public async Task<ILoadDocumentResult<SydalinImageDocument>> LoadInitialPluginSmartAsync(SydalinImageDocument document, IRenderManager renderManager,
            CancellationToken cancellationToken, string originalImagePath, string originalImageName)
        {
            ILoadDocumentResult<SydalinImageDocument> result = await LoadOriginalAsync(document, renderManager, originalImagePath, cancellationToken);
            document.Name = originalImageName;
            return result;
        }

        /// <summary>
        /// The image at its full size; null when it cannot be read.
        /// </summary>
        public IMiplImage LoadImage(string fileName, CancellationToken cancellationToken, long loaderId = -1)
        {
            return _imageLoader.LoadImage(fileName, Size.Empty, cancellationToken, AppStorages.AppSettings.IsRawDevelopApplyInLoadImage, loaderId: loaderId);
        }

        /// <summary>
        /// The size of the image of the document in the editor.
        /// </summary>
        public Size GetCanvasSize()
        {
            return _storage.CurrentImageDocument?.ImageStorage.ImageInfo?.ImageSize ?? Size.Empty;
        }

        /// <summary>
        /// A state names a filter by its type's description.
        /// </summary>
        public FilterType DeserializeFilterIdentifier(string filterIdentifier)
        {
            return filterIdentifier.ToFilterType();
        }

        public DictionaryNode GetEffectsListNode(ArrayNode effectsNode, string effectName, bool isRawSpecificFilter)
        {
            return effectsNode.SelectNodeFromArray("Identifier", effectName);
        }

        /// <summary>
        /// A file named in the effect's data is found in the document's cache by its key.
        /// </summary>
        public string DeserializeEffectOptionalData(ICacheManager cacheManager, string optionalData)
        {
            string cachedPath = cacheManager.GetPathFileByKey(optionalData);
            return string.IsNullOrEmpty(cachedPath) ? optionalData : cachedPath;
        }

        private async Task<ILoadDocumentResult<SydalinImageDocument>> LoadOriginalAsync(SydalinImageDocument document, IRenderManager renderManager,
            string imagePath, CancellationToken cancellationToken)
        {
            IMiplImage image = string.IsNullOrEmpty(imagePath) ? null : LoadImage(imagePath, cancellationToken);
            if (image == null)
            {
                return _resultFactory.CreateResult(false, DocumentErrorsEnum.DocumentNotFound, imagePath, document);
            }

            document.SetImage(image, imagePath);
            ImageInfo imageInfo = _imageLoader.CreateImageInfo(image, imagePath, cancellationToken);
            await _loadManager.InitDocumentWithImageAsync(document, renderManager, image, imageInfo, false, cancellationToken);
            return _resultFactory.CreateResult(true, DocumentErrorsEnum.OK, string.Empty, document);
        }
    }
}
