using System.Drawing;
using System.IO;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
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
            Assert.Null(previews.GetEqualOrLesserPreviewFromMemoryCache(image, PreviewSizeEnum.Max));

            // The smallest preview is the image fitted into 256 pixels; it tells the image's own size.
            IImagePreviewDataModel small = previews.GetPreview(image, PreviewSizeEnum.Min);
            Assert.Equal(256, small.Preview.GetData().PixelWidth);
            Assert.Equal(171, small.Preview.GetData().PixelHeight);
            Assert.Equal(new Size(600, 400), small.CurrentImageSize);
            Assert.Equal(image.Guid, small.ImageGuid);

            // With the file gone, what memory holds is still served; a larger size cannot be read.
            File.Delete(path);
            Assert.Same(small, previews.GetPreview(image, PreviewSizeEnum.Min));
            Assert.Same(small, previews.GetEqualOrLesserPreviewFromMemoryCache(image, PreviewSizeEnum.Max));
            Assert.Null(previews.GetPreview(image, PreviewSizeEnum.Max));
        }
    }
}
