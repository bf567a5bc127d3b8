/*
 * Checks the catalog library on its own: where a default catalog file goes, and a full run of
 * onboarding, folder import, gallery listing, folder navigation, rating and colour marks, and a
 * restart. RegisterCatalogSide puts the catalog services into the shared program container once;
 * CatalogEditTests builds on it. TemporaryDAMPathsProvider keeps app data and the pictures folder
 * inside the test folder. The onboarding test depends on its order: settings first, then
 * migration, catalog creation, opening, node initialisation, import, navigation and marking, and
 * finally close and reopen.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Core.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Abstract;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Sydalin.DAM.CatalogWasNotFoundDialog;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models.Preview;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Common;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.Onboarding.Models;
using MiplWrapper;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Catalog
{
    public class CatalogLibraryTests
    {
        /// <summary>
        /// These bytes are the content of every photo in the onboarding test, so forest.jpg holds
        /// the same bytes as the .png files.
        /// </summary>
        private static readonly byte[] OnePixelPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
            0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x00, 0x02, 0x00,
            0x00, 0x05, 0x00, 0x01, 0x7A, 0x5E, 0xAB, 0x3F, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
            0xAE, 0x42, 0x60, 0x82
        };

        [Fact]
        public void DefaultCatalogIsInItsOwnFolderUnderTheChosenFolderOrPictures()
        {
            DAMPathsProvider provider = new TemporaryDAMPathsProvider();

            // A chosen folder gets a "Sydalin Catalog" subfolder holding "Sydalin
            // Catalog.sydalin". With null, the provider's pictures folder is used instead, which
            // the override below puts under the test folder.
            Assert.Equal(Path.Combine("Photos", "Sydalin Catalog", "Sydalin Catalog.sydalin"), provider.CreateDefaultDBCatalogFilePath("Photos"));
            Assert.Equal(Path.Combine(provider.GetPicturesFolderPath(), "Sydalin Catalog", "Sydalin Catalog.sydalin"), provider.CreateDefaultDBCatalogFilePath(null));
        }

        [Fact]
        public async Task OnboardingFoldersAreCataloguedListedMarkedAndKeptAcrossARestart()
        {
            IUnityContainer container = RegisterCatalogSide();
            // The settings are loaded before the migrator works on them.
            SettingsProvider.DAMSettings.Load();
            IMigrator migrator = container.Resolve<IMigrator>();
            migrator.MigrateSettings();
            Assert.Equal(MigrationStatus.MigratedNotNeed, (await migrator.MigrateInitialCatalogAsync()).Status);

            // Onboarding: a catalog folder and the photo folders chosen.
            string root = Path.Combine(TestEnvironment.AppDataFolder, "Onboarding");
            string photos = Path.Combine(root, "Photos");
            // This makes three images (two in Photos and city.png in Trip) and one text file,
            // which the importer must not count.
            Directory.CreateDirectory(Path.Combine(photos, "Trip"));
            File.WriteAllBytes(Path.Combine(photos, "beach.png"), OnePixelPng);
            File.WriteAllBytes(Path.Combine(photos, "forest.jpg"), OnePixelPng);
            File.WriteAllBytes(Path.Combine(photos, "Trip", "city.png"), OnePixelPng);
            File.WriteAllText(Path.Combine(photos, "notes.txt"), "not an image");
            List<ImageFolderModel> folders = new List<ImageFolderModel> { new ImageFolderModel { FolderName = "Photos", FolderPath = photos } };

            // The root stands for the folder chosen at onboarding.
            string catalogPath = await new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>(), root).CreateCatalogPathAsync();
            Assert.Equal(Path.Combine(root, "Sydalin Catalog", "Sydalin Catalog.sydalin"), catalogPath);
            // Migrating a path that has no catalog yet creates one, and the file then exists.
            Assert.Equal(MigrationStatus.CreateNewCatalog, (await migrator.MigrateCatalogAsync(catalogPath)).Status);
            Assert.True(File.Exists(catalogPath));

            IDBManager dbManager = container.Resolve<IDBManager>();
            INodeManager nodeManager = container.Resolve<INodeManager>();
            GalleryManager gallery = container.Resolve<GalleryManager>();
            dbManager.OpenCatalog(catalogPath);
            await nodeManager.InitNodesAsync();
            // A new catalog has no nodes until a folder is imported.
            Assert.False(nodeManager.HasNodes());

            TestProgressReporter progress = new TestProgressReporter();
            await container.Resolve<IFolderImporter>().AddNewFolderAsync(
                folders.Select(folder => new AddFolderParameters(folder.FolderPath, nodeManager.RootFolder, true, false, false, true)), progress);
            // A total of 3 counts the three image files but not notes.txt. The last report reaches
            // 100 percent.
            Assert.Equal(3, progress.TotalCount);
            Assert.Equal(100d, progress.LastPercentage);

            nodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
            gallery.RaiseReadyForImagesLoading();
            // All Photos includes city.png from the Trip subfolder. The names are sorted because
            // the gallery's own order is not checked.
            Assert.Equal(new[] { "beach.png", "city.png", "forest.jpg" }, gallery.Images.Select(image => image.FileName).OrderBy(name => name));

            // The root holds a single node for the imported folder, and its one child is Trip.
            FolderNodeModel photosNode = Assert.IsType<FolderNodeModel>(Assert.Single(nodeManager.RootFolder.Children));
            Assert.Equal("Photos", photosNode.Name);
            Assert.Equal("Trip", Assert.Single(photosNode.Children).Name);
            nodeManager.NodeNavigator.SetCurrentNode(photosNode);
            // A folder node lists only the images directly in it, so city.png in Trip is left out.
            Assert.Equal(new[] { "beach.png", "forest.jpg" }, gallery.Images.Select(image => image.FileName).OrderBy(name => name));

            // The image is selected before the handler is added, so the selection's own
            // notifications are not counted.
            gallery.SelectImage(gallery.Images.Single(image => image.FileName == "beach.png"));
            // The gallery showing the marks is told of each one set.
            int marksAnnounced = 0;
            ((INotifyPropertyChanged)gallery.CurrentSelectedModel).PropertyChanged += (sender, e) => marksAnnounced++;
            gallery.SetRating(4);
            gallery.SetColor(ImageColorType.Red);
            // Exactly 2 means each mark raised one property change on the selected model.
            Assert.Equal(2, marksAnnounced);
            Assert.Equal(4, gallery.CurrentSelectedModel.Rating);
            Assert.Equal(ImageColorType.Red, gallery.CurrentSelectedModel.Color);

            // Restart: the catalog is written and read back, the folder selected last is selected again.
            dbManager.CloseCatalog();
            // Reopening from the saved last-catalog path also checks that closing recorded that
            // path.
            dbManager.OpenCatalog(SettingsProvider.DAMSettings.LastCatalogPath);
            await nodeManager.InitNodesAsync();
            // The node that was current before the restart, Photos, is current again.
            Assert.Equal("Photos", nodeManager.CurrentNode.Name);
            // Photos' direct images are beach.png and forest.jpg.
            Assert.Equal(2, gallery.Images.Count);
            Assert.Equal(4, gallery.Images.Single(image => image.FileName == "beach.png").Rating);
            Assert.Equal(ImageColorType.Red, gallery.Images.Single(image => image.FileName == "beach.png").Color);
            // forest.jpg was never marked, so it keeps the uncoloured default.
            Assert.Equal(ImageColorType.UnColored, gallery.Images.Single(image => image.FileName == "forest.jpg").Color);
            dbManager.CloseCatalog();
        }

        /// <summary>
        /// The catalog side as the program's container model registers it, once for the test run:
        /// its singletons follow the program's events, so a second set would answer them too.
        /// </summary>
        internal static IUnityContainer RegisterCatalogSide()
        {
            // The test environment is set up before the shared container is used.
            TestEnvironment.EnsureInitialized();
            // This is the program's static container, so CatalogEditTests registers into the same
            // one.
            IUnityContainer container = IOContainer.Instance;
            // IDBManager marks that this set of registrations is already in place.
            if (container.IsRegistered<IDBManager>())
            {
                return container;
            }

            // The paths provider is registered as an instance so that the catalog side's paths
            // point into the test folder.
            container.RegisterInstance<IDAMPathsProvider>(new TemporaryDAMPathsProvider());
            container.RegisterSingleton<IDAMSettings, DAMSettings>();
            container.RegisterSingleton<IDAMStateSettings, DAMStateSettings>();
            container.RegisterSingleton<IMigrator, DAMMigrator>();
            container.RegisterSingleton<ICatalogDialog, CatalogDialog>();
            // These three are created anew on each resolve; the other registrations are
            // singletons.
            container.RegisterType<IResultFactory, ResultFactory>();
            container.RegisterType<IMiplExifReader, MiplExifReader>();
            container.RegisterType<IExifLoader, ExifLoader>();
            container.RegisterSingleton<IDBManager, DBManager>();
            container.RegisterSingleton<DBContext>();
            container.RegisterSingleton<INodeManager, NodeManager>();
            container.RegisterSingleton<IFolderImporter, FolderImporter>();
            container.RegisterSingleton<GalleryManager>();
            container.RegisterSingleton<IPreviewMemoryCache, PreviewMemoryCache>();
            container.RegisterSingleton<IPreviewDiskCacheManager, DAMPreviewDiskCacheManager>();
            container.RegisterSingleton<IPreviewGetter, PreviewGetter>();
            container.RegisterSingleton<IPreviewManager, PreviewManager>();
            return container;
        }

        private class TemporaryDAMPathsProvider : DAMPathsProvider
        {
            public TemporaryDAMPathsProvider()
                : base("Sydalin4")
            {
            }

            /// <summary>
            /// App data goes to the test folder, so the settings and caches written by the catalog
            /// side stay inside it.
            /// </summary>
            public override string GetSystemAppDataFolderPath() => TestEnvironment.AppDataFolder;

            /// <summary>
            /// This is the folder that CreateDefaultDBCatalogFilePath(null) uses in the first test.
            /// </summary>
            public override string GetPicturesFolderPath() => Path.Combine(TestEnvironment.AppDataFolder, "Pictures");
        }

        private class TestProgressReporter : ProgressReporter
        {
            /// <summary>
            /// The value the import reported last; the onboarding test expects 100.
            /// </summary>
            public double LastPercentage { get; private set; }

            protected override void ReportProgress(double progressPercentage)
            {
                LastPercentage = progressPercentage;
            }
        }
    }
}
