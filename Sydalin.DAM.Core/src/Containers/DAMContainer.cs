/*
 * Extends the editor's container with the catalog side's managers. Each manager is handed in by
 * the constructor and exposed read-only, except the database manager, which stays private. The
 * render, dispatch, task, storage, image-loading and load managers go on to the base container.
 * The catalog is opened only through InitManagersAsync, which awaits a path from the given creator
 * before opening it, and closed through CloseCatalog; both calls go to the same database manager.
 */
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.Core.Containers;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Services;
using Sydalin.DAM.Core.Storages;

namespace Sydalin.DAM.Core.Containers
{
    /// <summary>
    /// The editor's container with the catalog's managers; InitManagersAsync opens the catalog and
    /// CloseCatalog closes it.
    /// </summary>
    public class DAMContainer : SydalinContainer
    {
        /// <summary>
        /// Used in this class only by InitManagersAsync and CloseCatalog.
        /// </summary>
        private readonly IDBManager _dbManager;

        public DAMContainer(IRenderManager renderManager, IDispatcher uiDispatcher, ITaskManager taskManager, DAMStorage storage,
            IImageLoader imageLoader, ILoadManager<SydalinImageDocument> loadManager, IDBManager dbManager, INodeManager nodeManager,
            GalleryManager galleryManager, IImagesManager imagesManager, IFolderImporter folderImporter, IFilePathsModel blackListManager,
            PreferredItemHeightManager preferredItemHeightManager, IPreviewManager previewManager, PreviewPredictionService previewPredictionService)
            : base(renderManager, uiDispatcher, taskManager, storage, imageLoader, loadManager)
        {
            _dbManager = dbManager;
            // The same DAMStorage instance is also passed to the base constructor, so the base
            // container and this property refer to one storage.
            Storage = storage;
            NodeManager = nodeManager;
            GalleryManager = galleryManager;
            ImagesManager = imagesManager;
            FolderImporter = folderImporter;
            BlackListManager = blackListManager;
            PreferredItemHeightManager = preferredItemHeightManager;
            PreviewManager = previewManager;
            PreviewPredictionService = previewPredictionService;
        }

        public DAMStorage Storage { get; }

        public INodeManager NodeManager { get; }

        public GalleryManager GalleryManager { get; }

        public IImagesManager ImagesManager { get; }

        public IFolderImporter FolderImporter { get; }

        /// <summary>
        /// The image files that stopped the program while they were being opened.
        /// </summary>
        public IFilePathsModel BlackListManager { get; }

        public PreferredItemHeightManager PreferredItemHeightManager { get; }

        public IPreviewManager PreviewManager { get; }

        public PreviewPredictionService PreviewPredictionService { get; }

        /// <summary>
        /// Opens the catalog at the path the creator decides.
        /// </summary>
        public async Task InitManagersAsync(ICatalogPathCreator pathCreator)
        {
            // The path is awaited before the catalog is opened. If the creator throws, OpenCatalog
            // is never reached and no catalog is opened.
            string catalogPath = await pathCreator.CreateCatalogPathAsync();
            _dbManager.OpenCatalog(catalogPath);
        }

        /// <summary>
        /// Closes the catalog, which writes it (at the program's exit).
        /// </summary>
        public void CloseCatalog()
        {
            // Goes to the same database manager that InitManagersAsync opened the catalog with.
            _dbManager.CloseCatalog();
        }
    }
}
