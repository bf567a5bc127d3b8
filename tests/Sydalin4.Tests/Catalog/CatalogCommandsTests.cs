using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using DBCoreWinWrapper;
using MiplWrapper;
using Prism.Events;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Gallery.ViewModels;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin4.MainContent.Models;
using Sydalin4.Onboarding.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// The catalog commands as the main content joins them, on a catalog of three photos added
    /// with Add Folder.
    /// </summary>
    public class CatalogCommandsTests
    {
        [Fact]
        public async Task MarksGoToTheSelectedImagesTheGalleryMovesAndTheExitKeepsTheCatalog()
        {
            using (var catalog = await CommandsCatalog.OpenAsync("Marks"))
            {
                GalleryManager gallery = catalog.Container.GalleryManager;
                GalleryCommandManager moves = catalog.Commands.GalleryCommands;
                AttributesCommandManager marks = catalog.Commands.AttributesCommands;
                var view = new GalleryViewModel(gallery, catalog.Resolve<IPreviewManager>(), catalog.Resolve<IDAMSettings>());

                moves.NavigateToNextImage.Execute();
                Assert.Same(gallery.Images[0], gallery.CurrentSelectedModel);
                moves.NavigateToNextImage.Execute();
                Assert.Same(gallery.Images[1], gallery.CurrentSelectedModel);
                moves.NavigateToPreviousImage.Execute();
                moves.NavigateToPreviousImage.Execute();
                Assert.Same(gallery.Images[0], gallery.CurrentSelectedModel);
                moves.NavigateToPageDownImage.Execute();
                Assert.Same(gallery.Images[2], gallery.CurrentSelectedModel);

                // Five stars stay five, no stars stay none.
                marks.SetRating.Execute(5);
                moves.SelectAll.Execute();
                // The gallery tells that the marks go to all three, not only to the one it shows.
                Assert.Equal(3, view.SelectedImagesCount);
                marks.IncreaseCommand.Execute();
                marks.RejectOrSubtractCommand.Execute();
                Assert.Equal(new[] { 1, 1, 5 }, gallery.Images.Select(image => image.Rating));
                marks.DecreaseCommand.Execute();
                marks.DecreaseCommand.Execute();
                Assert.Equal(new[] { 0, 0, 3 }, gallery.Images.Select(image => image.Rating));
                moves.DeselectAll.Execute();
                Assert.Equal(0, view.SelectedImagesCount);
                marks.IncreaseCommand.Execute();
                Assert.Equal(new[] { 0, 0, 3 }, gallery.Images.Select(image => image.Rating));

                // The program's exit closes the catalog; the next start finds the marks.
                catalog.Container.CloseCatalog();
                await catalog.Container.InitManagersAsync(catalog.CreatePathCreator());
                await catalog.Container.NodeManager.InitNodesAsync();
                Assert.Equal(new[] { 0, 0, 3 }, gallery.Images.Select(image => image.Rating));
                Assert.All(gallery.Images, image => Assert.Equal(ImageFlagType.Rejected, image.Flag));
            }
        }

        [Fact]
        public async Task CopiedAdjustmentsGoToTheSelectedImagesAndResetTakesThemAway()
        {
            using (var catalog = await CommandsCatalog.OpenAsync("Adjustments"))
            {
                GalleryManager gallery = catalog.Container.GalleryManager;
                GalleryCommandManager commands = catalog.Commands.GalleryCommands;
                IDBManager dbManager = catalog.Resolve<IDBManager>();

                IImageDocument edited = await OpenedBy(commands.NavigateToFirstImage.Execute);
                edited.LayersService.AddAdjustmentLayerAfterCurrent(edited, CancellationToken.None);
                commands.CopyAdjustment.Execute();
                // Sync gives the edits of the image shown to the other images selected.
                commands.SelectAll.Execute();
                commands.SyncAdjustment.Execute();
                foreach (IDAMImageModel image in gallery.Images)
                {
                    Assert.Equal(2, dbManager.GetImageStates(image, out long currentStateIndex).Count);
                    Assert.Equal(1, currentStateIndex);
                }

                IImageDocument synced = await OpenedBy(commands.NavigateToNextImage.Execute);
                Assert.Equal(2, synced.Layers.Count);
                IImageDocument reset = await OpenedBy(commands.ResetAdjustment.Execute);
                Assert.Single(reset.Layers);
                Assert.Empty(dbManager.GetImageStates(gallery.Images[1], out _));
                Assert.Equal(2, dbManager.GetImageStates(gallery.Images[2], out _).Count);

                // Paste gives the edits copied back to the image shown.
                IImageDocument pasted = await OpenedBy(commands.PasteAdjustment.Execute);
                Assert.Equal(2, pasted.Layers.Count);
            }
        }

        [Fact]
        public async Task NewCatalogOpensAnEmptyCatalogThatTheExitWrites()
        {
            using (var catalog = await CommandsCatalog.OpenAsync("NewCatalog"))
            {
                string newCatalogPath = Path.Combine(catalog.Root, "Second", "Sydalin Catalog.sydalin");
                var galleryShown = new TaskCompletionSource<ImagesUpdatedArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
                DAMEvents.GalleryImagesAdded galleryImagesAdded = EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.GalleryImagesAdded>();
                SubscriptionToken token = galleryImagesAdded.Subscribe(args => galleryShown.TrySetResult(args), true);
                try
                {
                    catalog.Commands.DamFilesCommands.NewCatalog.Execute(newCatalogPath);
                    Assert.Empty((await galleryShown.Task).ChildImages);
                }
                finally
                {
                    galleryImagesAdded.Unsubscribe(token);
                }

                Assert.Equal(newCatalogPath, SettingsProvider.DAMSettings.LastCatalogPath);
                Assert.False(catalog.Container.ImagesManager.HasImages());
                Assert.False(catalog.Container.NodeManager.HasNodes());
                catalog.Container.CloseCatalog();
                Assert.True(File.Exists(newCatalogPath));
            }
        }

        /// <summary>
        /// The picture the program was started with, from outside the catalog, opens as File > Open
        /// opens it: catalogued with its folder, selected and in the editor.
        /// </summary>
        [Fact]
        public async Task ThePictureTheProgramWasStartedWithIsCataloguedSelectedAndOpened()
        {
            using (var catalog = await CommandsCatalog.OpenAsync("StartedWith"))
            {
                string picture = catalog.GivenFile("pier.png");
                CoreDocument.WriteImage(picture, 80, 60);
                var catalogContent = catalog.CreateCatalogContent();

                IImageDocument opened = await OpenedBy(() => Assert.True(catalog.Content.OpenImageFromArgs(new[] { "Sydalin4.exe", picture }, catalogContent.CommandManager)));
                GalleryManager gallery = catalog.Container.GalleryManager;
                Assert.Equal("pier.png", Assert.Single(gallery.Images).FileName);
                Assert.Same(gallery.Images[0], gallery.CurrentSelectedModel);
                Assert.Equal(picture, Path.GetFullPath(opened.ImagePath));
            }
        }

        /// <summary>
        /// The picture given on a new, empty catalog opens once the licence screen is passed: the
        /// onboarding shown ends, and the picture is catalogued with its folder, selected and shown.
        /// </summary>
        [Fact]
        public async Task ThePictureGivenOnAnEmptyCatalogOpensOnceTheLicenceScreenIsPassed()
        {
            using (var catalog = await CommandsCatalog.OpenEmptyAsync("StartedWithOnEmpty"))
            {
                string picture = catalog.GivenFile("pier.png");
                CoreDocument.WriteImage(picture, 80, 60);
                var catalogContent = catalog.CreateCatalogContent();
                GalleryManager gallery = catalog.Container.GalleryManager;
                // The picture is shown once the main content navigates to Preview, after the
                // selection that starts the document's creation on another thread.
                var previewShown = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // The onboarding's end lets the gallery load (OnboardingMainViewModel.OnNavigateFrom,
                // whose view model takes WPF).
                NavigationToModuleEvent navigation = EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>();
                SubscriptionToken token = navigation.Subscribe(module =>
                {
                    if (module == NavigationToViewEnum.Gallery)
                    {
                        gallery.RaiseReadyForImagesLoading();
                    }
                    else if (module == NavigationToViewEnum.Preview)
                    {
                        previewShown.TrySetResult(true);
                    }
                }, true);
                Assert.True(catalog.Content.IsOnboardingNeeded());
                NavigationManager.Instance.UnLockByLicense();
                try
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Onboarding);
                    IImageDocument opened = await OpenedBy(() => Assert.True(catalog.Content.OpenImageFromArgs(new[] { "Sydalin4.exe", picture }, catalogContent.CommandManager)));
                    Assert.Equal("pier.png", Assert.Single(gallery.Images).FileName);
                    Assert.Same(gallery.Images[0], gallery.CurrentSelectedModel);
                    Assert.Equal(picture, Path.GetFullPath(opened.ImagePath));
                    Assert.Same(previewShown.Task, await Task.WhenAny(previewShown.Task, Task.Delay(TimeSpan.FromSeconds(30))));
                    // The onboarding ended on the gallery, as its Add Folder ends it.
                    Assert.Equal(NavigationToViewEnum.Gallery, NavigationManager.Instance.GetPreviousModule());
                    Assert.Equal(NavigationToViewEnum.Preview, NavigationManager.Instance.GetCurrentModule());
                }
                finally
                {
                    navigation.Unsubscribe(token);
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
                    NavigationManager.Instance.LockByLicense();
                }
            }
        }

        /// <summary>
        /// A picture that cannot be read (a text file named .jpg) reaches the main content with
        /// the reader's message for the user.
        /// </summary>
        [Fact]
        public async Task APictureThatCannotBeReadReachesTheMainContentWithTheUsersMessage()
        {
            using (var catalog = await CommandsCatalog.OpenAsync("Unreadable"))
            {
                string notAPicture = catalog.GivenFile("notes.jpg");
                File.WriteAllText(notAPicture, "not a picture");
                var catalogContent = catalog.CreateCatalogContent();
                var failed = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                catalogContent.ImageLoadFailed += args => failed.TrySetResult(args.Exception.Message);

                Assert.True(catalog.Content.OpenImageFromArgs(new[] { "Sydalin4.exe", notAPicture }, catalogContent.CommandManager));
                Assert.Same(failed.Task, await Task.WhenAny(failed.Task, Task.Delay(TimeSpan.FromSeconds(30))));
                Assert.Equal(ImageLoadResultParseHelper.ParseError(MiplReaderErrorCode.IR_NOT_SUPPORTED_FORMAT, "notes.jpg"), await failed.Task);
            }
        }

        /// <summary>
        /// A switch to a location whose file is no catalog (the onboarding's change of location)
        /// fails, and the catalog open before stays open and the last catalog.
        /// </summary>
        [Fact]
        public async Task ACatalogThatCannotBeOpenedKeepsTheCatalogOpenAndTheLastCatalog()
        {
            using (var catalog = await CommandsCatalog.OpenAsync("FailedSwitch"))
            {
                string lastCatalogPath = SettingsProvider.DAMSettings.LastCatalogPath;
                string notACatalog = Path.Combine(catalog.Root, "Elsewhere", "Sydalin Catalog.sydalin");
                Directory.CreateDirectory(Path.GetDirectoryName(notACatalog));
                File.WriteAllText(notACatalog, "not a catalog");

                Assert.False(new OnboardingMainModel().TrySetNewCatalogPath(notACatalog));
                Assert.Equal(lastCatalogPath, SettingsProvider.DAMSettings.LastCatalogPath);
                Assert.Equal(3, catalog.Resolve<IDBManager>().GetImages().Count);
            }
        }

        /// <summary>
        /// The document the editor opens after the action.
        /// </summary>
        private static Task<IImageDocument> OpenedBy(Action action)
        {
            Task<IImageDocument> opened = CatalogEditTests.NextDocument();
            action();
            return opened;
        }

        /// <summary>
        /// A new catalog with three photos that Add Folder catalogued, the program's main content
        /// over it; disposing closes the catalog and deletes it, as the other catalog tests expect.
        /// </summary>
        private sealed class CommandsCatalog : IDisposable
        {
            private readonly IUnityContainer _container;

            private CommandsCatalog(IUnityContainer container, string root)
            {
                _container = container;
                Root = root;
                Container = container.Resolve<DAMContainer>();
            }

            public string Root { get; }

            public DAMContainer Container { get; }

            public IDAMCommandMediatorContainer Commands { get; } = new DAMCommandMediatorContainer();

            public MainContentModel Content { get; private set; }

            /// <summary>
            /// A path for a file given from outside the catalog, its folder made.
            /// </summary>
            public string GivenFile(string fileName)
            {
                string path = Path.Combine(Root, "Given", fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                return path;
            }

            /// <summary>
            /// 016's catalog content model, as the main content makes it.
            /// </summary>
            public Sydalin.DAM.MainContent.Models.MainContentModel CreateCatalogContent()
            {
                return new Sydalin.DAM.MainContent.Models.MainContentModel(Resolve<IImageLoader>(), Resolve<IPathsProvider>(), Container);
            }

            /// <summary>
            /// A new catalog, open as the start opens it for the onboarding: the gallery waits.
            /// </summary>
            public static async Task<CommandsCatalog> OpenEmptyAsync(string name)
            {
                var catalog = new CommandsCatalog(CatalogEditTests.RegisterCatalogEditing(), Path.Combine(TestEnvironment.AppDataFolder, name));
                CommandMediatorContainer.Instance.RegisterMediatorContainer(catalog.Commands);
                await catalog.Container.InitManagersAsync(catalog.CreatePathCreator());
                catalog.Content = new MainContentModel(catalog.Resolve<IImageLoader>(), catalog.Resolve<IPathsProvider>(), catalog.Container, catalog.Resolve<IDAMStateSettings>());
                await catalog.Container.NodeManager.InitNodesAsync();
                return catalog;
            }

            public static async Task<CommandsCatalog> OpenAsync(string name)
            {
                CommandsCatalog catalog = await OpenEmptyAsync(name);
                string photos = Path.Combine(catalog.Root, "Photos");
                Directory.CreateDirectory(photos);
                foreach (string photo in new[] { "a.png", "b.png", "c.png" })
                {
                    CoreDocument.WriteImage(Path.Combine(photos, photo), 80, 60);
                }

                catalog.Container.GalleryManager.RaiseReadyForImagesLoading();

                // Add Folder shows the progress while it catalogs the folder.
                IEventAggregator events = EventContainer.EventInstance.EventAggregator;
                var shown = new TaskCompletionSource<ProgressInfo>();
                var hidden = new TaskCompletionSource<bool>();
                SubscriptionToken showToken = events.GetEvent<ShowProgress>().Subscribe(info => shown.TrySetResult(info), true);
                SubscriptionToken hideToken = events.GetEvent<HideProgress>().Subscribe(() => hidden.TrySetResult(shown.Task.IsCompleted), true);
                try
                {
                    catalog.Commands.NodeCommands.AddRefFolderByPath.Execute(photos);
                    Assert.True(await hidden.Task);
                }
                finally
                {
                    events.GetEvent<ShowProgress>().Unsubscribe(showToken);
                    events.GetEvent<HideProgress>().Unsubscribe(hideToken);
                }

                Assert.Equal(new[] { "a.png", "b.png", "c.png" }, catalog.Container.GalleryManager.Images.Select(image => image.FileName).OrderBy(name => name));
                return catalog;
            }

            public T Resolve<T>() => _container.Resolve<T>();

            public CatalogPathCreator CreatePathCreator()
            {
                return new CatalogPathCreator(Resolve<IDAMPathsProvider>(), Resolve<ICatalogDialog>(), Root);
            }

            public void Dispose()
            {
                Container.GalleryManager.DeselectAll();
                Container.CloseCatalog();
                File.Delete(SettingsProvider.DAMSettings.LastCatalogPath);
            }
        }
    }
}
