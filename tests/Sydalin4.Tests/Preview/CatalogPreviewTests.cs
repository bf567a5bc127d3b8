/*
 * Tests the preview path of catalog images. IPreviewManager reads a preview from the image file at
 * the size asked for and keeps it in memory. The gallery view model shows added images by their
 * small preview and follows the zoom height. Both tests build the catalog-side container from
 * CatalogLibraryTests and write a new image into the test data folder first.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Gallery.ViewModels;
using Sydalin4.Tests.Catalog;
using Sydalin4.Tests.Core;
using Sydalin4.Tests.Screens;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Preview
{
    public class CatalogPreviewTests
    {
        [Fact]
        public void PreviewOfACatalogImageIsReadAtTheSizeAskedAndThenServedFromMemory()
        {
            new CoreDocument();
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            string folder = Path.Combine(TestEnvironment.AppDataFolder, "Preview");
            Directory.CreateDirectory(folder);
            string path = CoreDocument.WriteImage(Path.Combine(folder, "dunes.png"), 600, 400);
            var image = new CatalogImage(path);
            IPreviewManager previews = container.Resolve<IPreviewManager>();
            // Nothing has been read yet, so memory holds no preview of any size.
            Assert.Null(previews.GetEqualOrLesserPreviewFromMemoryCache(image, PreviewSizeEnum.Max));

            // The smallest preview is the image fitted into 256 pixels; it tells the image's own size.
            IImagePreviewDataModel small = previews.GetPreview(image, PreviewSizeEnum.Min);
            Assert.Equal(256, small.Preview.GetData().PixelWidth);
            // Fitting 600x400 into 256 keeps the 3:2 ratio: 400 x 256 / 600 = 170.67, which comes
            // out as 171.
            Assert.Equal(171, small.Preview.GetData().PixelHeight);
            Assert.Equal(new Size(600, 400), small.CurrentImageSize);
            Assert.Equal(image.Guid, small.ImageGuid);

            // With the file gone, what memory holds is still served; a larger size cannot be read.
            File.Delete(path);
            // The same instance shows that this request was answered from memory rather than by
            // reading the deleted file.
            Assert.Same(small, previews.GetPreview(image, PreviewSizeEnum.Min));
            // Asking memory for Max falls back to the smaller Min preview it holds.
            Assert.Same(small, previews.GetEqualOrLesserPreviewFromMemoryCache(image, PreviewSizeEnum.Max));
            // A Max preview would have to be read from the file, which is gone, so null comes
            // back.
            Assert.Null(previews.GetPreview(image, PreviewSizeEnum.Max));
        }

        /// <summary>
        /// The gallery shows each image of the node by its small preview, at the height the gallery
        /// zoom sets.
        /// </summary>
        [Fact]
        public void GalleryShowsEachImageByItsSmallPreviewAtTheZoomHeight()
        {
            new CoreDocument();
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            string folder = Path.Combine(TestEnvironment.AppDataFolder, "Gallery");
            Directory.CreateDirectory(folder);
            var image = new CatalogImage(CoreDocument.WriteImage(Path.Combine(folder, "cliffs.png"), 400, 600));
            IDAMSettings settings = container.Resolve<IDAMSettings>();
            var gallery = new GalleryViewModel(container.Resolve<GalleryManager>(), container.Resolve<IPreviewManager>(), settings);

            // UI-thread messages go to the context the aggregator was made on; the test runs on it.
            var events = EventContainer.EventInstance.EventAggregator;
            // The runner's context is kept so the finally block can restore it.
            var testContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(events.GetEvent<DAMEvents.GalleryImagesAdded>().SynchronizationContext);
            // The zoom manager gets the same settings instance as the gallery; the asserts below
            // show that its zoom changes the gallery's ItemHeight.
            var zoom = new PreferredItemHeightManager(settings);
            try
            {
                events.GetEvent<DAMEvents.GalleryImagesAdded>().Publish(new ImagesUpdatedArgs(new IDAMImageModel[] { image }));
                GalleryItemViewModel item = Assert.Single(gallery.Images);
                Assert.Same(image, item.Image);
                // The image is 400x600, upright, so the small preview fitted into 256 is 256 high
                // and about 171 wide.
                Assert.Equal(256, item.Preview.PixelHeight);

                bool heightChanged = false;
                // The |= keeps the flag true once any ItemHeight change has been seen, whatever
                // property changes come later.
                gallery.PropertyChanged += (sender, e) => heightChanged |= e.PropertyName == nameof(GalleryViewModel.ItemHeight);
                zoom.Zoom(PreferredItemHeightEnum.Largest, CancellationToken.None);
                Assert.True(heightChanged);
                Assert.Equal(256, gallery.ItemHeight);
                zoom.Zoom(PreferredItemHeightEnum.Small, CancellationToken.None);
                Assert.Equal(96, gallery.ItemHeight);
            }
            finally
            {
                // Medium is set back in finally so that the last zoom does not stay in the shared
                // settings for other tests.
                zoom.Zoom(PreferredItemHeightEnum.Medium, CancellationToken.None);
                SynchronizationContext.SetSynchronizationContext(testContext);
            }
        }
    }
}
