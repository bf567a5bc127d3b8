/*
 * Runs the import dialog's model against a real catalog. The test migrates a new catalog file,
 * opens it, loads the node tree and adds the Photos folder as a library node. It then imports one
 * outside image into that folder and checks the copy on disk, the cleared file list, the current
 * node and the gallery. The catalog is closed in finally whatever the outcome.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Migration;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.ImportImagesDialog.ViewModels;
using Sydalin4.Tests.Catalog;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Screens
{
    public class ImportImagesTests
    {
        [Fact]
        public async Task ImportedImagesAreCopiedIntoTheFolderAndShownInItsGallery()
        {
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            string root = Path.Combine(TestEnvironment.AppDataFolder, "Import");
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            CoreDocument.WriteImage(Path.Combine(photos, "pier.png"), 8, 6);
            CoreDocument.WriteImage(Path.Combine(root, "harbour.png"), 8, 6);
            string catalogPath = Path.Combine(root, "Import.sydalin");
            // The catalog file is made by this migration before it is opened below.
            await container.Resolve<IMigrator>().MigrateCatalogAsync(catalogPath);

            IDBManager dbManager = container.Resolve<IDBManager>();
            INodeManager nodeManager = container.Resolve<INodeManager>();
            GalleryManager gallery = container.Resolve<GalleryManager>();
            dbManager.OpenCatalog(catalogPath);
            try
            {
                await nodeManager.InitNodesAsync();
                gallery.RaiseReadyForImagesLoading();
                // A folder of the library; its images are catalogued with those imported.
                FolderNodeModel photosNode = nodeManager.AddFolderNode(nodeManager.RootFolder, photos, new string[0]);

                // The dialog opened on a folder imports into it.
                var import = new ImportImagesViewModel(new NodeItemViewModel(photosNode, 1), container.Resolve<IFolderImporter>(), nodeManager);
                // With an empty file list the import command cannot run.
                Assert.False(import.ImportCommand.CanExecute());
                import.Files.Add(Path.Combine(root, "harbour.png"));
                await import.ImportAsync();

                Assert.True(File.Exists(Path.Combine(photos, "harbour.png")));
                Assert.Empty(import.Files);
                // After the import the current node is the Photos folder.
                Assert.Equal("Photos", nodeManager.CurrentNode.Name);
                // pier.png was in the folder already and harbour.png came by import; the names are
                // sorted so the gallery's own order does not matter.
                Assert.Equal(new[] { "harbour.png", "pier.png" }, gallery.Images.Select(image => image.FileName).OrderBy(name => name));
            }
            finally
            {
                dbManager.CloseCatalog();
            }
        }
    }
}
