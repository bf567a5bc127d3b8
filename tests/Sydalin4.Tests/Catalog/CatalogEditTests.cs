using System;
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
            IUnityContainer container = RegisterCatalogEditing();

            string root = Path.Combine(TestEnvironment.AppDataFolder, "Edit");
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            CoreDocument.WriteImage(Path.Combine(photos, "harbour.png"), 80, 60);

            DAMContainer damContainer = container.Resolve<DAMContainer>();
            await damContainer.InitManagersAsync(new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>(), root));
            try
            {
                await OpenEditAndReopenAsync(container, damContainer, photos);
            }
            finally
            {
                // The next start finds no catalog of the last session, as the other catalog tests expect.
                container.Resolve<IDBManager>().CloseCatalog();
                File.Delete(SettingsProvider.DAMSettings.LastCatalogPath);
            }
        }

        /// <summary>
        /// The editor's registrations as in CoreDocument, then the catalog side and the DAM core's,
        /// once: one loader follows the gallery's selection.
        /// </summary>
        internal static IUnityContainer RegisterCatalogEditing()
        {
            new CoreDocument();
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            if (container.IsRegistered<DAMLoader>())
            {
                return container;
            }

            container.RegisterType<IBindManager, BindManager>();
            container.RegisterSingleton<IHistoryStateLoader, HistoryStateLoader>();
            container.RegisterSingleton<IHistoryStepNamesProvider, HistoryStepNamesProvider>();
            container.RegisterSingleton<ILoadManager<SydalinImageDocument>, SydalinLoadManager>();
            container.RegisterSingleton<IImagesManager, ImagesManager>();
            container.RegisterSingleton<IFilePathsModel, FilesBlackListManager>();
            container.RegisterInstance<ITaskManager>(new TaskManager());
            container.RegisterSingleton<DAMStorage>();
            container.RegisterSingleton<DAMContainer>();
            container.RegisterSingleton<DAMLoader, RenderlessDAMLoader>();
            return container;
        }

        private static async Task OpenEditAndReopenAsync(IUnityContainer container, DAMContainer damContainer, string photos)
        {
            // The loader follows the gallery's selection from here on.
            container.Resolve<DAMLoader>();
            await damContainer.NodeManager.InitNodesAsync();
            await damContainer.FolderImporter.AddNewFolderAsync(new[] { new AddFolderParameters(photos, damContainer.NodeManager.RootFolder, true, false, false, false) }, new NullProgressReporter());
            damContainer.NodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
            damContainer.GalleryManager.RaiseReadyForImagesLoading();

            // Selecting the image in the gallery opens it in the editor.
            Task<IImageDocument> opened = NextDocument();
            damContainer.GalleryManager.SelectImage(damContainer.GalleryManager.Images.Single());
            SydalinImageDocument document = Assert.IsType<SydalinImageDocument>(await opened);
            Assert.Same(document, damContainer.CurrentImageDocument);
            Assert.Equal(new System.Drawing.Size(80, 60), document.ImageStorage.ImageInfo.ImageSize);
            Assert.Equal(new System.Drawing.Size(80, 60), document.Original.GetSize());
            Assert.Single(document.Layers);

            // An edit is written to the catalog as the image's state in use.
            document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
            Assert.Equal(2, document.Layers.Count);
            Assert.False(damContainer.GalleryManager.CurrentSelectedModel.CurrentState.IsOriginal);

            // Reopening the catalog selects the image again, and its document comes with the edit.
            IDBManager dbManager = container.Resolve<IDBManager>();
            dbManager.CloseCatalog();
            dbManager.OpenCatalog(SettingsProvider.DAMSettings.LastCatalogPath);
            Task<IImageDocument> reopened = NextDocument();
            await damContainer.NodeManager.InitNodesAsync();
            SydalinImageDocument reopenedDocument = Assert.IsType<SydalinImageDocument>(await reopened);
            Assert.NotSame(document, reopenedDocument);
            Assert.Equal(2, reopenedDocument.Layers.Count);
            Assert.Equal(2, reopenedDocument.HistoryService.GetHistoryList().Count());
            Assert.Equal(1, reopenedDocument.HistoryService.GetIndexOfCurrentHistoryStep());
        }

        /// <summary>
        /// The next document the editor opens; a load failure fails the task with its exception.
        /// </summary>
        internal static Task<IImageDocument> NextDocument()
        {
            TaskCompletionSource<IImageDocument> opened = new TaskCompletionSource<IImageDocument>(TaskCreationOptions.RunContinuationsAsynchronously);
            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            NewDocumentCreated documentCreated = eventAggregator.GetEvent<NewDocumentCreated>();
            DAMEvents.ImageLoadFailed loadFailed = eventAggregator.GetEvent<DAMEvents.ImageLoadFailed>();
            SubscriptionToken createdToken = null;
            SubscriptionToken failedToken = null;
            createdToken = documentCreated.Subscribe(document =>
            {
                documentCreated.Unsubscribe(createdToken);
                loadFailed.Unsubscribe(failedToken);
                opened.TrySetResult(document);
            }, true);
            failedToken = loadFailed.Subscribe(failure =>
            {
                documentCreated.Unsubscribe(createdToken);
                loadFailed.Unsubscribe(failedToken);
                opened.TrySetException(failure.Exception);
            }, true);
            return Task.WhenAny(opened.Task, Task.Delay(TimeSpan.FromSeconds(30))).ContinueWith(done => opened.Task.IsCompleted ? opened.Task : throw new TimeoutException()).Unwrap();
        }

        /// <summary>
        /// The renders draw histograms and bitmaps with WPF, which Mono has only the test facade's
        /// few types of: the documents get the core tests' processing manager, whose queues are one
        /// processing and whose renders complete with no result.
        /// </summary>
        private class RenderlessDAMLoader : DAMLoader
        {
            public RenderlessDAMLoader(DAMContainer container, DAMStorage storage, IDBManager dbManager, IImageLoader imageLoader,
                ILoadManager<SydalinImageDocument> loadManager, IBindManager bindManager, IFilePathsModel blackListManager, ILayersManager layersManager, IUIController uiController,
                IAnalyticsHelper analyticsHelper, IHistoryStepNamesProvider stepNamesProvider, IFiltersInfo filtersInfo,
                IHistoryStateLoader historyStateLoader, IDAMPathsProvider pathsProvider, FiltersPreviewCollection previewCollection)
                : base(container, storage, dbManager, imageLoader, loadManager, bindManager, blackListManager, layersManager, uiController, analyticsHelper,
                    stepNamesProvider, filtersInfo, historyStateLoader, pathsProvider, previewCollection)
            {
            }

            protected override IProcessingManager CreateProcessingManager()
            {
                return new DocumentProcessingManager();
            }
        }

        internal class NullProgressReporter : ProgressReporter
        {
            protected override void ReportProgress(double progressPercentage)
            {
            }
        }
    }
}
