/*
 * Registers the library's services in a Unity container for the main application or, when the
 * plugin flag is set, for a plugin host, and optionally swaps some services for logging versions
 * when performance profiling is on. Most services are container singletons. A few are built by
 * factory methods that cache their own result in a field, because a factory registered without a
 * lifetime manager runs again on every resolve. Those factories resolve other registrations only
 * when called, so a factory may rely on types that are registered further down in InitIOC.
 */
using System.Windows.Threading;
using Common.Core.Containers.Models;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.Presets;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.PresetsList.Models;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.Logs;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Helpers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Managers.Fake;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Models.Preview;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Gallery.Interfaces;
using Sydalin.DAM.Gallery.Menu.Images;
using Sydalin.DAM.Gallery.MenuItems;
using Sydalin.DAM.Gallery.MenuItems.GalleryHeader.Filtering;
using Sydalin.DAM.Gallery.MenuItems.Providers;
using Sydalin.DAM.Gallery.ViewModels;
using Sydalin.DAM.Infrastructure.Common;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.Library.ViewModels;
using Sydalin.DAM.CatalogWasNotFoundDialog;
using Unity;
using Unity.Lifetime;

namespace Common.App
{
    public abstract class LibraryInjectionModel : BaseInjectionModel
    {
        /// <summary>
        /// Cached paths provider. GetPathsProvider fills it on its first call, and later calls
        /// return the same object. A derived class that assigns it before the first resolve makes
        /// that object the one every consumer receives.
        /// </summary>
        protected IPathsProvider PathsProvider;

        /// <summary>
        /// Chooses plugin or full variants in InitPluginTypes, GetPathsProvider and
        /// GetIgnorePathsProvider.
        /// </summary>
        protected readonly bool IsPlugin;
        /// <summary>
        /// When true, the node manager, folder importer, presets list model and preset processing
        /// model are registered as their WithLog variants.
        /// </summary>
        protected readonly bool IsProfilePerformance;
        /// <summary>
        /// Holds the ignore-paths provider after its first creation, so the factory returns a
        /// single shared instance.
        /// </summary>
        private IIgnorePathsProvider _ignorePathsProvider;
        /// <summary>
        /// Holds the event mediator container after its first creation, so every consumer shares
        /// the same registered event groups.
        /// </summary>
        private IEventMediatorContainer _eventMediatorContainer;


        protected LibraryInjectionModel(Dispatcher dispatcher, string applicationName, bool isPlugin, bool isProfilePerformance) : base(dispatcher, applicationName)
        {
            IsPlugin = isPlugin;
            IsProfilePerformance = isProfilePerformance;
        }

        /// <summary>
        /// RegisterSingleton keeps one instance per container. RegisterType, used here for the
        /// operation factory and the bind manager, creates a new instance on each resolve.
        /// Dependencies are resolved only when a type is first requested, so the order of these
        /// calls does not have to follow the dependency order.
        /// </summary>
        protected override void InitIOC(IUnityContainer container)
        {
            // The factory runs on each resolve. GetPathsProvider's cached field is what makes
            // every resolve return the same provider.
            container.RegisterFactory<IDAMPathsProvider>(GetPathsProvider);
            container.RegisterType<IOperationFactory,DAMRevertibleOperationFactory>();
            container.RegisterSingleton<IOperationManager, OperationManager>();
            
            container.RegisterSingleton<DAMController>();
            container.RegisterSingleton<DAMStorage>();
            
            // These calls register one of two mutually exclusive sets for the same interfaces,
            // depending on the two flags. InitPluginTypes is virtual, so a derived class can
            // replace the plugin or full set.
            InitPluginTypes(container);
            InitPerfomanceTypes(container);

            // No separate object is created here: each resolve asks the shared paths provider for
            // its CatalogPathsProvider property.
            container.RegisterFactory<IDAMCatalogPathsProvider>(GetCatalogPathsProvider);

            container.RegisterSingleton<IBackupManager, SimpleBackupManager>();

            container.RegisterSingleton<IPreviewMemoryCache, PreviewMemoryCache>();
            container.RegisterSingleton<IPreviewDiskCacheManager, DAMPreviewDiskCacheManager>();
            container.RegisterSingleton<IPreviewGetter, PreviewGetter>();
            container.RegisterFactory<IIgnorePathsProvider>(GetIgnorePathsProvider);
            container.RegisterSingleton<IPathManager, PathManager>();
            container.RegisterSingleton<IFilePathsModel, FilesBlackListManager>();
            container.RegisterSingleton<IPreviewManager, PreviewManager>();
            container.RegisterSingleton<IImageResourcesProvider, ImageResourcesProvider>();
            container.RegisterSingleton<IFilterMenuItemsCollection, SingleFilterSettingsMenuItemsCollection>();
            container.RegisterSingleton<FilterMenuItemsCreator, SingleFilterMenuItemsCreator>();
            container.RegisterSingleton<FiltersPreviewCollection>();
            container.RegisterFactory<IEventMediatorContainer>(GetEventMediatorContainer);

            container.RegisterSingleton<ImportForQuickEditsManager>();
            container.RegisterSingleton<ICacheManager, DAMCacheManager>();
            container.RegisterType<IBindManager, BindManager>();
            container.RegisterSingleton<IGroupPresetNamesCollection, SydalinGroupPresetNamesCollection>();
            container.RegisterSingleton<IPresetsManager, PresetsManager>();
            container.RegisterSingleton<IPresetsService, PresetsService>();

            container.RegisterSingleton<DAMContainer>();
            container.RegisterSingleton<ImportManager>();
            container.RegisterSingleton<AdjustmentManager>();
            container.RegisterSingleton<FileSystemManager>();
            container.RegisterSingleton<FileSystemWatcherEventsManager>();
            container.RegisterSingleton<GalleryManager>();
            container.RegisterSingleton<IDAMSettings, DAMSettings>();
            container.RegisterSingleton<IDAMStateSettings, DAMStateSettings>();
            container.RegisterSingleton<IImageMenuItemsProvider, ImageMenuItemsProvider>();
            container.RegisterSingleton<IContextMenuItemsFactory, ContextMenuItemsFactory>();
            container.RegisterSingleton<CatalogHelper>();
            container.RegisterSingleton<CatalogsHistoryManager>();
            container.RegisterSingleton<CatalogOperationsManager>();
            container.RegisterSingleton<ICatalogDialog, CatalogDialog>();
            container.RegisterSingleton<IRawJpgPairManager, RawJpgPairManager>();

            container.RegisterSingleton<GalleryViewModel>();
            container.RegisterSingleton<LibraryViewModel>();

            container.RegisterSingleton<IDocumentManager, DocumentManager>();
            container.RegisterSingleton<DAMLoader>();

            container.RegisterSingleton<ILoadManager<SydalinImageDocument>, SydalinLoadManager>();
        }

        /// <summary>
        /// The first call builds the provider, and later calls return the cached one. For example,
        /// with IsPlugin true the first call creates a PluginPathsProvider for ApplicationName.
        /// </summary>
        protected override IPathsProvider GetPathsProvider(IUnityContainer container)
        {
            return PathsProvider ?? (PathsProvider = IsPlugin ? (IPathsProvider)new PluginPathsProvider(ApplicationName) : new DAMPathsProvider(ApplicationName));
        }

        protected virtual void InitPluginTypes(IUnityContainer container)
        {
            if(IsPlugin)
            {
                // In plugin mode the DB manager is a fake and no DBContext is registered.
                // IMigrator is registered only in this branch.
                container.RegisterSingleton<IDBManager, DBManagerFake>();
                container.RegisterSingleton<IImagesManager, ImagesManagerPlugin>();
                container.RegisterSingleton<IMigrator, DAMMigrator>();
            }
            else
            {
                container.RegisterSingleton<IDBManager, DBManager>();
                container.RegisterSingleton<DBContext>();
                container.RegisterSingleton<IImagesManager, ImagesManager>();
            }
        }

        private void InitPerfomanceTypes(IUnityContainer container)
        {
            if (IsProfilePerformance)
            {
                container.RegisterSingleton<INodeManager, NodeManagerWithLog>();
                container.RegisterSingleton<IFolderImporter, FolderImporterWithLog>();
                container.RegisterSingleton<IPresetsListModel, PresetsListModelWithLog>();
                container.RegisterSingleton<IPresetProcessingModel, PresetProcessingModelWithLog>();
            }
            else
            {
                container.RegisterSingleton<IPresetProcessingModel, PresetProcessingModel>();
                container.RegisterSingleton<INodeManager, NodeManager>();
                container.RegisterSingleton<IFolderImporter, FolderImporter>();
                container.RegisterSingleton<IPresetsListModel, PresetsListModel>();
            }
        }

        /// <summary>
        /// The non-plugin provider receives the current catalog file path once, at the first
        /// resolve, and keeps it afterward. The paths provider is resolved in both branches, but
        /// only the non-plugin branch uses it.
        /// </summary>
        private IIgnorePathsProvider GetIgnorePathsProvider(IUnityContainer container)
        {
            if (_ignorePathsProvider == null)
            {
                var provider = container.Resolve<IDAMPathsProvider>();
                if (IsPlugin)
                {
                    _ignorePathsProvider = new PluginIgnorePathProvider();
                }
                else
                {
                    _ignorePathsProvider = new IgnorePathsProvider(provider.CatalogPathsProvider.CurrentCatalogFilePath);
                }
            }
            return _ignorePathsProvider;
        }

        private IDAMCatalogPathsProvider GetCatalogPathsProvider(IUnityContainer container)
        {
            return container.Resolve<IDAMPathsProvider>().CatalogPathsProvider;
        }

        /// <summary>
        /// Builds the container on the first call and registers two event groups, each keyed by its
        /// own type. It then caches the container so that later resolves share those same groups.
        /// </summary>
        private IEventMediatorContainer GetEventMediatorContainer(IUnityContainer container)
        {
            if (_eventMediatorContainer != null)
            {
                return _eventMediatorContainer;
            }

            var result = new EventMediatorContainer();
            result.RegisterEventGroup(typeof(ImageModelEventsGroup), new ImageModelEventsGroup());
            result.RegisterEventGroup(typeof(RawJpgPairEventsGroup), new RawJpgPairEventsGroup());
            _eventMediatorContainer = result;
            return _eventMediatorContainer;
        }
    }
}
