/*
 * Builds a catalog over one generated 80x60 image, opens that image in the editor by selecting it
 * in the gallery, adds one adjustment layer, and then checks that removing the last history step
 * reopens the image. The reopened document is a new one that holds only the base layer, and the
 * image reads as original again. A second removal returns false because no step is left. The
 * container, the mediator registration and InitManagersAsync all come before the main content
 * model is made. The finally block closes the catalog and deletes the file recorded as the last
 * catalog path.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.MainContent.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Catalog
{
    public class CatalogReloadTests
    {
        [Fact]
        public async Task RemovingTheLastStepOpensTheImageAgainWithoutItsLastEdit()
        {
            IUnityContainer container = CatalogEditTests.RegisterCatalogEditing();
            // The mediators are registered on the process-wide CommandMediatorContainer instance,
            // so every object that looks them up there sees this registration.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            string root = Path.Combine(TestEnvironment.AppDataFolder, "Reload");
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            CoreDocument.WriteImage(Path.Combine(photos, "pier.png"), 80, 60);
            DAMContainer damContainer = container.Resolve<DAMContainer>();
            // The path creator is given the test's root folder, which puts the catalog under the
            // test's own app data folder.
            await damContainer.InitManagersAsync(new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>(), root));
            try
            {
                // 016's main content as the program's main content makes it; its loader opens the selected image.
                var content = new MainContentModel(container.Resolve<IImageLoader>(), container.Resolve<IDAMPathsProvider>(), damContainer);
                await damContainer.NodeManager.InitNodesAsync();
                await damContainer.FolderImporter.AddNewFolderAsync(new[] { new AddFolderParameters(photos, damContainer.NodeManager.RootFolder, true, false, false, false) },
                    new CatalogEditTests.NullProgressReporter());
                damContainer.NodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
                damContainer.GalleryManager.RaiseReadyForImagesLoading();
                IDAMImageModel image = damContainer.GalleryManager.Images.Single();
                // The wait for the next opened document starts before SelectImage, so the document
                // the selection opens is not missed; it is awaited once the selection has been
                // made.
                Task<IImageDocument> opened = CatalogEditTests.NextDocument();
                damContainer.GalleryManager.SelectImage(image);
                IImageDocument document = await opened;
                // One adjustment layer is one history step past the original, which is why the
                // image state below is no longer original.
                document.LayersService.AddAdjustmentLayerAfterCurrent(document, CancellationToken.None);
                Assert.False(image.CurrentState.IsOriginal);

                // The same order is kept here: the wait begins before the reload that produces the
                // document.
                Task<IImageDocument> reopened = CatalogEditTests.NextDocument();
                Assert.True(content.RemoveLastStepAndReload(image));
                IImageDocument reloaded = await reopened;
                Assert.NotSame(document, reloaded);
                // The step removed was the adjustment layer, so only the base layer is left.
                Assert.Single(reloaded.Layers);
                Assert.True(image.CurrentState.IsOriginal);
                // The original is all that is left: there is no step to take away.
                Assert.False(content.RemoveLastStepAndReload(image));
            }
            finally
            {
                container.Resolve<IDBManager>().CloseCatalog();
                File.Delete(SettingsProvider.DAMSettings.LastCatalogPath);
            }
        }
    }
}
