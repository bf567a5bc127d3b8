/*
 * Checks that a photo selected in the catalog's gallery opens as an editor document, and that an
 * edit on it is saved in the catalog and returns when the catalog is reopened.
 * RegisterCatalogEditing adds the editor and DAM registrations on top of the catalog side from
 * CatalogLibraryTests, in the same shared container. OpenCatalogAsync then builds a catalog under
 * a test folder and fills the gallery. SelectAsync and NextDocument wait for the document event
 * that the selection raises. Every test ends with CloseCatalog in a finally block, because the
 * container's singletons and the last-catalog setting outlive each test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Containers.Models;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Web.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.DataModels.Abstract;
using Common.Infrastructure.Logics;
using Prism.Events;
using Sydalin.Core.Documents;
using Sydalin.Core.Managers;
using Sydalin.Core.Providers;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Catalog
{
    public class CatalogEditTests
    {
        [Fact]
        public async Task SelectedCatalogImageOpensAsADocumentAndItsEditIsThereAfterReopening()
        {
            // The container is shared by every catalog test, and the registrations are made only
            // on the first call.
            IUnityContainer container = RegisterCatalogEditing();

            // Each test uses its own subfolder ("Edit" here, "Open" below), so the catalogs and
            // photos of different tests never share files.
            string root = Path.Combine(TestEnvironment.AppDataFolder, "Edit");
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            // The 80×60 size written here is the size that OpenEditAndReopenAsync expects in the
            // document and in its original.
            CoreDocument.WriteImage(Path.Combine(photos, "harbour.png"), 80, 60);

            try
            {
                await OpenEditAndReopenAsync(container, await OpenCatalogAsync(container, root, photos));
            }
            finally
            {
                // This runs even when an assertion fails, so the next test does not open this
                // catalog as the last one used.
                CloseCatalog(container);
            }
        }

        /// <summary>
        /// Two photos of the catalog opened one after the other as the gallery opens them: each
        /// document has its image's size and its initial layer, with the hidden filter every image
        /// gets, in each of its processings (main, fit to screen, zoom and low resolution).
        /// </summary>
        [Fact]
        public async Task EachCatalogImageOpensWithItsSizeAndItsLayerInEveryProcessing()
        {
            IUnityContainer container = RegisterCatalogEditing();
            string root = Path.Combine(TestEnvironment.AppDataFolder, "Open");
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            CoreDocument.WriteImage(Path.Combine(photos, "dune.jpg"), 120, 80);
            CoreDocument.WriteImage(Path.Combine(photos, "reef.jpg"), 64, 96);
            try
            {
                DAMContainer damContainer = await OpenCatalogAsync(container, root, photos);
                // Each file name is paired with the size it was written with above. Both photos
                // are opened in turn in the same catalog.
                foreach ((string name, Size size) in new[] { ("dune.jpg", new Size(120, 80)), ("reef.jpg", new Size(64, 96)) })
                {
                    // Images.Single picks the gallery entry by file name, and it throws if that
                    // name is missing or appears twice.
                    IImageDocument document = await SelectAsync(damContainer, damContainer.GalleryManager.Images.Single(image => image.FileName == name));
                    Assert.Equal(size, document.ImageStorage.ImageInfo.ImageSize);
                    ILayer layer = Assert.Single(document.Layers);
                    IFilterDTO initialFilter = Assert.Single(layer.FiltersGroup.Filters);
                    Assert.Equal(FilterType.DEVELOP, initialFilter.FilterType);
                    IProcessingManager processings = document.ProcessingManager;
                    // The four enqueue methods share one delegate type, so the same check runs
                    // once in each processing.
                    foreach (Func<ProcessingOperationWaitable<int[]>, Task<int[]>> enqueue in new Func<ProcessingOperationWaitable<int[]>, Task<int[]>>[]
                        { processings.EnqueueOperationMainAsync, processings.EnqueueOperationFitToScreenAsync, processings.EnqueueOperationZoomAsync, processings.EnqueueOperationLowAsync })
                    {
                        // The PauseOperation runs the lambda inside the processing and returns two
                        // positions. The layer and its initial filter are both expected at
                        // position 0.
                        Assert.Equal(new[] { 0, 0 }, await enqueue(new PauseOperation<int[]>(processing => new[] { processing.GetLayerPosition(layer.ID), processing.GetLayerPosition(initialFilter.ID) })));
                    }
                }
            }
            finally
            {
                CloseCatalog(container);
            }
        }

        /// <summary>
        /// The editor's registrations as in CoreDocument, then the catalog side and the DAM core's,
        /// once: one loader, the program's, follows the gallery's selection.
        /// </summary>
        internal static IUnityContainer RegisterCatalogEditing()
        {
            // Only the constructor's effect matters, since the instance is not kept; it runs on
            // every call, even when the method returns early below.
            new CoreDocument();
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            // DAMLoader is registered last, so finding it means every registration below was
            // already made; registering again would add a second set of singletons.
            if (container.IsRegistered<DAMLoader>())
            {
                return container;
            }

            // BindManager is registered per resolve, while the others are singletons that last as
            // long as the container.
            container.RegisterType<IBindManager, BindManager>();
            container.RegisterSingleton<IHistoryStateLoader, HistoryStateLoader>();
            container.RegisterSingleton<IHistoryStepNamesProvider, HistoryStepNamesProvider>();
            container.RegisterSingleton<ILoadManager<SydalinImageDocument>, SydalinLoadManager>();
            container.RegisterSingleton<IImagesManager, ImagesManager>();
            container.RegisterSingleton<IFilePathsModel, FilesBlackListManager>();
            container.RegisterInstance<ITaskManager>(new TaskManager());
            container.RegisterSingleton<DAMStorage>();
            container.RegisterSingleton<DAMContainer>();
            // The registration checked at the top of the method has to stay last.
            container.RegisterSingleton<DAMLoader>();
            return container;
        }

        /// <summary>
        /// A new catalog in the root folder with the photos folder added and all its photos in the
        /// gallery, as after the onboarding; the loader follows the gallery's selection. The test
        /// closes it with CloseCatalog.
        /// </summary>
        internal static async Task<DAMContainer> OpenCatalogAsync(IUnityContainer container, string root, string photos)
        {
            // DAMContainer is a singleton, so every test gets the same instance, and its managers
            // are initialised again with each new root.
            DAMContainer damContainer = container.Resolve<DAMContainer>();
            // With the root given, the catalog is created under it; CatalogLibraryTests shows the
            // path as root/Sydalin Catalog/Sydalin Catalog.sydalin.
            await damContainer.InitManagersAsync(new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>(), root));
            // Resolving the loader creates the singleton that follows the gallery's selection.
            // Without this call, selecting an image would open no document; the returned instance
            // is not needed.
            container.Resolve<DAMLoader>();
            await damContainer.NodeManager.InitNodesAsync();
            await damContainer.FolderImporter.AddNewFolderAsync(new[] { new AddFolderParameters(photos, damContainer.NodeManager.RootFolder, true, false, false, false) }, new NullProgressReporter());
            // Showing All Photos and raising ReadyForImagesLoading fills GalleryManager.Images,
            // which the tests pick their images from.
            damContainer.NodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
            damContainer.GalleryManager.RaiseReadyForImagesLoading();
            return damContainer;
        }

        /// <summary>
        /// The document of the image selected in the gallery, opened as the editor opens it.
        /// </summary>
        internal static Task<IImageDocument> SelectAsync(DAMContainer damContainer, IDAMImageModel image)
        {
            // The subscription is made before SelectImage, so a document created during that call
            // is not missed.
            Task<IImageDocument> opened = NextDocument();
            damContainer.GalleryManager.SelectImage(image);
            return opened;
        }

        /// <summary>
        /// The next start finds no catalog of the last session, as the other catalog tests expect.
        /// </summary>
        internal static void CloseCatalog(IUnityContainer container)
        {
            // File.Delete does not throw when the file is already gone.
            container.Resolve<IDBManager>().CloseCatalog();
            File.Delete(SettingsProvider.DAMSettings.LastCatalogPath);
        }

        private static async Task OpenEditAndReopenAsync(IUnityContainer container, DAMContainer damContainer)
        {
            // IsType requires exactly SydalinImageDocument, not a subclass, and returns it typed
            // for the checks below.
            SydalinImageDocument document = Assert.IsType<SydalinImageDocument>(await SelectAsync(damContainer, damContainer.GalleryManager.Images.Single()));
            Assert.Same(document, damContainer.CurrentImageDocument);
            Assert.Equal(new System.Drawing.Size(80, 60), document.ImageStorage.ImageInfo.ImageSize);
            // The document's original keeps the file's 80×60 size, as well as the image storage
            // does.
            Assert.Equal(new System.Drawing.Size(80, 60), document.Original.GetSize());
            Assert.Single(document.Layers);

            // An edit is written to the catalog as the image's state in use.
            document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
            // The adjustment layer joins the single initial layer, which makes two.
            Assert.Equal(2, document.Layers.Count);
            // The selected model's state is no longer the original, which shows the edit was
            // recorded in the catalog.
            Assert.False(damContainer.GalleryManager.CurrentSelectedModel.CurrentState.IsOriginal);

            // Reopening the catalog selects the image again, and its document comes with the edit.
            IDBManager dbManager = container.Resolve<IDBManager>();
            dbManager.CloseCatalog();
            dbManager.OpenCatalog(SettingsProvider.DAMSettings.LastCatalogPath);
            // The wait starts before InitNodesAsync because initialising the nodes selects the
            // image again, and the loader then opens the new document.
            Task<IImageDocument> reopened = NextDocument();
            await damContainer.NodeManager.InitNodesAsync();
            SydalinImageDocument reopenedDocument = Assert.IsType<SydalinImageDocument>(await reopened);
            // A new instance shows the document was built from the catalog again and not reused
            // from before.
            Assert.NotSame(document, reopenedDocument);
            Assert.Equal(2, reopenedDocument.Layers.Count);
            // Two history steps, with the current one at index 1 (counting from 0), mean that the
            // adjustment-layer step is the one in use.
            Assert.Equal(2, reopenedDocument.HistoryService.GetHistoryList().Count());
            Assert.Equal(1, reopenedDocument.HistoryService.GetIndexOfCurrentHistoryStep());
        }

        /// <summary>
        /// The next document the editor opens; a load failure fails the task with its exception.
        /// </summary>
        internal static Task<IImageDocument> NextDocument()
        {
            // RunContinuationsAsynchronously makes the awaiting test resume off the thread that
            // publishes the event, and not inside the subscriber.
            TaskCompletionSource<IImageDocument> opened = new TaskCompletionSource<IImageDocument>(TaskCreationOptions.RunContinuationsAsynchronously);
            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            NewDocumentCreated documentCreated = eventAggregator.GetEvent<NewDocumentCreated>();
            DAMEvents.ImageLoadFailed loadFailed = eventAggregator.GetEvent<DAMEvents.ImageLoadFailed>();
            // The tokens are declared before either Subscribe call, so each handler can remove
            // both subscriptions: whichever event comes first ends the wait.
            SubscriptionToken createdToken = null;
            SubscriptionToken failedToken = null;
            // The true argument keeps a strong reference to the lambda. Without it, the closure
            // could be garbage-collected before the event fires.
            createdToken = documentCreated.Subscribe(document =>
            {
                documentCreated.Unsubscribe(createdToken);
                loadFailed.Unsubscribe(failedToken);
                // TrySetResult ignores any later signal if the task has already ended.
                opened.TrySetResult(document);
            }, true);
            failedToken = loadFailed.Subscribe(failure =>
            {
                documentCreated.Unsubscribe(createdToken);
                loadFailed.Unsubscribe(failedToken);
                opened.TrySetException(failure.Exception);
            }, true);
            // If 30 seconds pass first, the task fails with TimeoutException. Otherwise Unwrap
            // passes on the opened task's document or its load exception.
            return Task.WhenAny(opened.Task, Task.Delay(TimeSpan.FromSeconds(30))).ContinueWith(done => opened.Task.IsCompleted ? opened.Task : throw new TimeoutException()).Unwrap();
        }

        /// <summary>
        /// This reporter discards the import's progress, which these tests do not check.
        /// </summary>
        internal class NullProgressReporter : ProgressReporter
        {
            protected override void ReportProgress(double progressPercentage)
            {
            }
        }
    }
}
