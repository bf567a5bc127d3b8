/*
 * Builds a working editor document for tests. The constructor ensures the environment, fills
 * AppStorages once, writes a two-colour image into a fresh folder, fills the shared IOContainer
 * once, and then opens that image. Open builds a PreviewImageDocument and hangs every manager and
 * service on it, with one HistoryService passed to the services that take one. It then loads the
 * image through the layers manager and, for a new document, records the first history step. Nested
 * classes give a dispatcher that runs work without a message loop, the serialize and deserialize
 * hooks that write and check MPOriginalImagePath, load results and bundle info.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using Common.Core.Containers;
using Common.Core.Containers.Models;
using Common.Core.DTO;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Presets;
using Common.Core.Models.Presets;
using Common.Core.Processing.Presets;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.MiplModels;
using Common.Core.Models;
using Common.Core.Models.Document;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Image;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.LoadImage.Models;
using Common.MVVM.Extensions;
using Common.Web.Interfaces;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using Prism.Events;
using Sydalin.Core.Providers;
using Sydalin.DAM.Core.Logics;
using Unity;

namespace Sydalin4.Tests.Core
{
    /// <summary>
    /// An editor document as the program's start and document load build it: the container
    /// registrations of 023's injection models, AppStorages as ApplicationBase.Init fills them, an
    /// image opened through the engine stand-in, and the managers and services over it. Where the
    /// program's class is still missing from the whole code (it lands with 023), a small double
    /// below stands in for it.
    /// </summary>
    /// <remarks>The container is filled once, under the test collection's serial run.</remarks>
    public sealed class CoreDocument
    {
        /// <summary>
        /// The order is needed: AppStorages must be set before Open reads ProcessingSettings, and
        /// the container must be filled before anything is resolved from it. The default size gives
        /// an 80x60 image.
        /// </summary>
        public CoreDocument(int width = 80, int height = 60)
        {
            TestEnvironment.EnsureInitialized();
            InitAppStorages();
            // The "N" format gives 32 hex digits with no hyphens, so each instance gets its own
            // folder and no two documents share files.
            Folder = Path.Combine(TestEnvironment.AppDataFolder, "core", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            ImagePath = WriteImage(Path.Combine(Folder, "photo.png"), width, height);
            Container = CreateContainer();
            LayersManager = Container.Resolve<ILayersManager>();
            RenderManager = Container.Resolve<IRenderManager>();
            // Opened last because Open uses Container, LayersManager and RenderManager, which are
            // all set above.
            Document = Open(ImagePath);
        }

        public string Folder { get; }

        public string ImagePath { get; }

        public IUnityContainer Container { get; }

        public ILayersManager LayersManager { get; }

        public IRenderManager RenderManager { get; }

        public PreviewImageDocument Document { get; }

        /// <summary>
        /// Clears the bitmap to one colour and paints the top-left quarter in another, so the image
        /// is not uniform. With integer halving, 80x60 gets a 40x30 rectangle at the origin, and
        /// 81x61 also gets 40x30. The path is returned so a caller can assign it directly.
        /// </summary>
        public static string WriteImage(string path, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                    graphics.FillRectangle(Brushes.Orange, 0, 0, width / 2, height / 2);
                }
                // Only a path ending in lower-case ".png" is saved as PNG; every other path,
                // ".PNG" or ".tif" included, gets JPEG data whatever its extension says.
                bitmap.Save(path, path.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
            }
            return path;
        }

        /// <summary>
        /// What ApplicationBase.Init sets before the main window.
        /// </summary>
        public static void InitAppStorages()
        {
            // AppSettings is assigned last, so it marks a finished setup: later calls do nothing
            // and the first call's settings stay for the whole process. If LoaderApp setup throws,
            // AppSettings is still null and the next call tries again.
            if (AppStorages.AppSettings != null)
            {
                return;
            }
            AppStorages.LoaderApp = new LoaderApp();
            AppStorages.LoaderApp.InitAppStorages();
            AppStorages.AppSettings = new AppSettings
            {
                ProcessingSettings = new ProcessingSettings(Color.FromArgb(0x212121), ".lmp", ".mplumpack", Color.FromArgb(0x454545)),
            };
        }

        public PreviewImageDocument Open(string path, bool isNewDocument = true, CancellationToken documentToken = default)
        {
            // Loads at full size (Size.Empty) with no cancellation; documentToken is handed only
            // to the document below.
            var image = Container.Resolve<IImageLoader>().LoadImage(path, Size.Empty, CancellationToken.None, false);
            var imageStorage = new ImageStorage { ImageState = new ImageState(), ImageInfo = new ImageInfo { FileInfo = new FileInfo(path), ImageSize = image.GetSize() } };
            imageStorage.ImageState.SetImageLoadState(new ImageLoadState());
            // Runs after ImageInfo has been given the loaded image's size.
            imageStorage.UpdateImageSize();
            // Each opened document gets its own cache manager, and so its own cache folder, even
            // when it shares one CoreDocument.
            var cacheManager = new CacheManager(Container.Resolve<IPathsProvider>(), new FiltersPreviewCollection());
            var document = new PreviewImageDocument(image, new DocumentProcessingManager(), cacheManager, imageStorage, documentToken);
            var uiController = Container.Resolve<IUIController>();
            var analytics = Container.Resolve<IAnalyticsHelper>();
            var settings = AppStorages.AppSettings.ProcessingSettings;
            // This one HistoryService is passed into the layers, flip/rotate, brush, masks,
            // clone-and-stamp and crop services, so their edits share one history.
            document.HistoryManager = Container.Resolve<HistoryManager>();
            document.HistoryService = new HistoryService(document.HistoryManager, document, RenderManager, LayersManager);
            // ILayersManager is a singleton in the shared static container, so every document from
            // every CoreDocument uses the same layers manager.
            document.LayersManager = LayersManager;
            document.LayersService = new LayersService(document.HistoryService, LayersManager, analytics);
            // The manager is assigned first because the flip/rotate service on the next line is
            // built over it.
            document.FlipRotateImageManager = new FlipRotateImageManager(imageStorage, uiController);
            document.FlipRotateImageService = new FlipRotateImageService(document.HistoryService, LayersManager, RenderManager, document.FlipRotateImageManager);
            document.BrushManager = new BrushManager(document.ProcessingManager, imageStorage);
            document.BrushService = new BrushService(document.HistoryService, document.BrushManager, analytics);
            document.MaskManager = new MaskManager(document.ProcessingManager, imageStorage);
            document.MasksService = new MasksService(document.HistoryService, document.MaskManager, LayersManager);
            document.CloneAndStampService = new CloneAndStampService(document.HistoryService, new CloneAndStampManager(document.ProcessingManager, imageStorage));
            document.CropManager = new CropManager(settings);
            document.CropService = new CropService(document.HistoryService, document.CropManager, analytics);
            document.ExportManager = new ExportManager(document.ProcessingManager, imageStorage, settings, document.NumberGeneratorService, Container.Resolve<IFiltersInfo>());
            // On save, SerializeSpecific writes this source path as MPOriginalImagePath, and
            // DocumentDeserializeSpecific checks it on load.
            document.SerializeSpecific = new SerializeSpecific(path);
            document.DocumentInfo = new DocumentInfo { CFBundleIdentifier = "com.sydalin.sydalin4", CFBundleName = "Sydalin 4", DocumentVersion = "1" };
            // A new document copies its image into its cache; a loaded one finds it in the package.
            var cachedImage = isNewDocument ? cacheManager.AddInitialImageFileToCache(path) : path;
            // Wait makes Open synchronous; if the load fails, the failure surfaces as an
            // AggregateException here.
            LayersManager.LoadImageWaitRenderAsync(document, cachedImage, Path.GetFileName(path), null, true, CancellationToken.None).Wait();
            // A loaded document (isNewDocument false) gets no first history step from Open.
            if (isNewDocument)
            {
                document.HistoryService.CreateFirstStep();
            }
            return document;
        }

        /// <summary>
        /// The registrations of 023's BaseInjectionModel, LibraryInjectionModel and DAMInjectionModel
        /// that a document needs.
        /// </summary>
        private static IUnityContainer CreateContainer()
        {
            // The program's parts resolve from IOContainer.Instance, so the registrations go there.
            var container = IOContainer.Instance;
            // The container is shared and static. ILayersManager is registered only after both
            // Load calls below, so it marks a completed run. If loading throws, the next call runs
            // all the registrations again.
            if (container.IsRegistered<ILayersManager>())
            {
                return container;
            }
            container.RegisterType<IResultFactory, ResultFactory>();
            container.RegisterType<IConvertImageHelper, ConvertImageHelper>();
            container.RegisterType<IPreviewReader, MiplPreviewReader>();
            container.RegisterType<IExifLoader, ExifLoader>();
            container.RegisterType<IImageReader, MiplImageReader>();
            container.RegisterType<IImageReaderWrapper, ImageReaderWrapper>();
            container.RegisterType<IMiplExifReader, MiplExifReader>();
            container.RegisterType<IImageWriter, MiplImageWriter>();
            container.RegisterType<IImageWriterWrapper, ImageWriterWrapper>();
            container.RegisterType<IPreviewLoader, PreviewLoader>();
            container.RegisterType<IImageLoader, ImageLoader>();
            // Dispatcher calls made by the program's parts resolve to the inline UIThread below.
            container.RegisterInstance<IDispatcher>(new UIThread());
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IUIController, UIController>();
            container.RegisterSingleton<IRenderManager, RenderManager>();
            container.RegisterSingleton<IFiltersInfoProvider, FiltersInfoProvider>();
            container.RegisterSingleton<IEffectsInfoParser, EffectsInfoParser>();
            container.RegisterSingleton<IFiltersInfo, FiltersInfo>();
            container.RegisterSingleton<IFiltersGroupFactory, FiltersGroupFactory<FiltersGroupDTO>>();
            container.RegisterType<IBindManager, BindManager>();
            container.RegisterSingleton<IHistoryStateLoader, HistoryStateLoader>();
            // The list is built at once as an instance, so IPathsProvider, which comes from the
            // environment setup, and the two registrations above it must already resolve.
            container.RegisterInstance<IWorkspacesList>(new WorkspacesList(container.Resolve<IPathsProvider>(), "quick_awesome", container.Resolve<IFiltersInfo>(), container.Resolve<IFiltersGroupFactory>()));
            // As ApplicationBase.Init does: the catalogue and the workspaces that ship beside the
            // program.
            container.Resolve<IFiltersInfo>().Load();
            // Runs after IFiltersInfo.Load, and the list was built over that same IFiltersInfo
            // singleton.
            container.Resolve<IWorkspacesList>().LoadWorkspaces();
            // Registered after the loading so that it marks a finished run for the guard above.
            container.RegisterSingleton<ILayersManager, SydalinLayersManager>();
            container.RegisterSingleton<IDocumentManager, DocumentManager>();
            container.RegisterType<INumberGeneratorService, NumberGeneratorService>();
            container.RegisterSingleton<IRuntimeInfoProvider, RuntimeInfo>();
            container.RegisterSingleton<IGroupPresetNamesCollection, SydalinGroupPresetNamesCollection>();
            container.RegisterSingleton<IPresetSerializer, PresetSerializer>();
            container.RegisterSingleton<IPresetLoader, PresetLoader>();
            container.RegisterSingleton<IPresetDeserializer, PresetDeserializer>();
            container.RegisterSingleton<IPresetsStorage, PresetsStorage>();
            return container;
        }

        /// <summary>
        /// Each read makes a new deserializer bound to this CoreDocument, its image path and its
        /// Document.
        /// </summary>
        public IDeserializeSpecific<PreviewImageDocument> DeserializeSpecific => new DocumentDeserializeSpecific(this);

        /// <summary>
        /// Every thread as the UI thread: Mono's WindowsBase has no Dispatcher.Invoke(Action, ...)
        /// and the test's thread runs no dispatcher loop.
        /// </summary>
        internal class UIThread : IDispatcher
        {
            /// <summary>
            /// The synchronous Invoke overloads run the delegate at once on the calling thread and
            /// ignore any priority.
            /// </summary>
            public TResult Invoke<TResult>(Func<TResult> func) => func();
            public void Invoke(Action action, DispatcherPriority priority) => action();
            public void Invoke(Action action) => action();
            /// <summary>
            /// The InvokeAsync overloads go to the thread pool instead, so that work can run
            /// alongside the caller.
            /// </summary>
            public Task InvokeAsync(Action action, DispatcherPriority priority) => Task.Run(action);
            public Task InvokeAsync(Action action) => Task.Run(action);
            /// <summary>
            /// No timer is made: any caller gets null.
            /// </summary>
            public DispatcherTimer CreateDispatcherTimer(DispatcherPriority dispatcherPriority) => null;
            public Task<TResult> InvokeAsync<TResult>(Func<TResult> func, DispatcherPriority priority) => Task.Run(func);
        }

        // Doubles for the program's classes that are still missing from the whole code.

        private class DocumentDeserializeSpecific : IDeserializeSpecific<PreviewImageDocument>
        {
            private readonly CoreDocument _core;

            public DocumentDeserializeSpecific(CoreDocument core) => _core = core;

            /// <summary>
            /// The document was opened over its original image already (Open with isNewDocument
            /// false); this checks that the saved original resolves to that image in the cache.
            /// </summary>
            public Task<ILoadDocumentResult<PreviewImageDocument>> LoadInitialAsync(DictionaryNode rootNode, PreviewImageDocument document, string documentName, IRenderManager renderManager, CancellationToken cancellationToken)
            {
                // Reads the path that SerializeSpecific stored and maps it through the document's
                // cache; the cast throws if the node is not a string node.
                var original = document.CacheManager.GetPathFileByKey(((StringNode)rootNode["MPOriginalImagePath"]).Value);
                // Compares every byte with this CoreDocument's image; if the cached file is
                // missing, the && stops before any read.
                var isSame = File.Exists(original) && File.ReadAllBytes(original).SequenceEqual(File.ReadAllBytes(_core.ImagePath));
                // A cached file that exists but differs is reported the same way as a missing one:
                // DocumentNotFound.
                return Task.FromResult<ILoadDocumentResult<PreviewImageDocument>>(new LoadDocumentResult(isSame, isSame ? DocumentErrorsEnum.OK : DocumentErrorsEnum.DocumentNotFound));
            }

            /// <summary>
            /// Plugin smart loading is not supported here and always throws.
            /// </summary>
            public Task<ILoadDocumentResult<PreviewImageDocument>> LoadInitialPluginSmartAsync(PreviewImageDocument document, IRenderManager renderManager, CancellationToken cancellationToken, string originalImagePath, string originalImageName)
                => throw new NotSupportedException();

            public IMiplImage LoadImage(string fileName, CancellationToken cancellationToken, long loaderId = -1)
                => _core.Container.Resolve<IImageLoader>().LoadImage(fileName, Size.Empty, cancellationToken, false);

            /// <summary>
            /// Gives the canvas of this CoreDocument's own Document, not of the document passed to
            /// the load.
            /// </summary>
            public Size GetCanvasSize() => _core.Document.ImageStorage.ImageInfo.ImageSize;

            public FilterType DeserializeFilterIdentifier(string filterIdentifier)
                => Enum.GetValues(typeof(FilterType)).Cast<FilterType>().FirstOrDefault(x => x.GetDescription() == filterIdentifier);

            public DictionaryNode GetEffectsListNode(ArrayNode effectsNode, string effectName, bool isRawSpecificFilter)
                => effectsNode?.OfType<DictionaryNode>().FirstOrDefault(x => x.ContainsKey(effectName));

            /// <summary>
            /// The optional data comes back unchanged, and the cache is not consulted.
            /// </summary>
            public string DeserializeEffectOptionalData(ICacheManager cacheManager, string optionalData) => optionalData;
        }

        public class LoadDocumentResult : ILoadDocumentResult<PreviewImageDocument>, ILoadDocumentResultFactory<PreviewImageDocument>
        {
            public LoadDocumentResult(bool isSuccess, DocumentErrorsEnum errorCode)
            {
                IsSuccess = isSuccess;
                ErrorCode = errorCode;
            }

            public bool IsSuccess { get; }

            public DocumentErrorsEnum ErrorCode { get; }

            /// <summary>
            /// Keeps only the success flag and the error code; errorInfo and the document are
            /// dropped.
            /// </summary>
            public ILoadDocumentResult<PreviewImageDocument> CreateResult(bool isSuccess, DocumentErrorsEnum errorCode, string errorInfo, PreviewImageDocument document)
                => new LoadDocumentResult(isSuccess, errorCode);
        }

        /// <summary>
        /// RuntimeInfoProvider reads the entry assembly, which under the test runner is the runner.
        /// </summary>
        private class RuntimeInfo : IRuntimeInfoProvider
        {
            /// <summary>
            /// The version comes from ApplicationHelper, and the assembly name is fixed, so neither
            /// depends on the test runner.
            /// </summary>
            public Version GetCurrentVersion() => ApplicationHelper.Instance.AppInfo.AppVersion;

            public string GetAssemblyName() => "Sydalin4";
        }

        private class BindManager : IBindManager
        {
            /// <summary>
            /// Document updates are ignored.
            /// </summary>
            public void DocumentUpdated(string documentGuid)
            {
            }
        }

        /// <summary>
        /// The fixed bundle values are defaults; Open sets the identifier, the name and
        /// DocumentVersion.
        /// </summary>
        private class DocumentInfo : IDocumentInfo
        {
            public string CFBundleIdentifier { get; set; }

            public string CFBundleInfoDictionaryVersion { get; set; } = "6.0";

            public string CFBundleName { get; set; }

            public string CFBundlePackageType { get; set; } = "BNDL";

            public string CFBundleShortVersionString { get; set; } = "4.0";

            public string CFBundleVersion { get; set; } = "4.0";

            public string MPMainBundleIdentifier { get; set; } = "com.sydalin.sydalin4";

            public string DocumentVersion { get; set; }
        }

        private class SerializeSpecific : ISerializeSpecific
        {
            private readonly string _imagePath;

            public SerializeSpecific(string imagePath) => _imagePath = imagePath;

            /// <summary>
            /// Starts empty, and nothing in this class adds to it.
            /// </summary>
            public List<string> CachedFilesNames { get; } = new List<string>();

            public void AdditionData(DictionaryNode rootNode, bool saveOriginalImage)
            {
                // The source path is written whether or not saveOriginalImage is set.
                rootNode.Add("MPOriginalImagePath", new StringNode(_imagePath));
            }
        }
    }
}
