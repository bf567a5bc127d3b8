/*
 * Checks several document-core rules, each fact building what it needs (a CoreDocument fixture or
 * plain values) and asserting on returned values and on files written to disk: image caching and
 * state validation, thumbnails, the load-state range, an uncached texture reference and crop
 * rescaling.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.Core.Models.Document;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Core
{
    /// <summary>
    /// The rules that the mended slips broke.
    /// </summary>
    public class SlipTests
    {
        [Fact]
        public void ImageLayerFileIsCachedOnceAndItsStateValidatesTwice()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var extra = CoreDocument.WriteImage(Path.Combine(core.Folder, "extra {1}.png"), 90, 70);
            var cached = document.CacheManager.AddImageFileToCache(extra);
            // Adding the same file twice must return the same cached path, so a duplicate is not
            // cached again.
            Assert.Equal(cached, document.CacheManager.AddImageFileToCache(extra));

            var image = document.LayersService.AddImageLayerAfterCurrent(document, core.Container.Resolve<IImageLoader>().LoadImage(extra, Size.Empty, CancellationToken.None, false),
                "Extra", extra, CancellationToken.None).ImageSource;
            Assert.NotNull(image);
            // Validating the newest step's state twice checks that a second run keeps what the
            // first left, including the cached image's name.
            var state = document.CacheManager.GetNameHistoryStepFile(((HistoryStepInfo)document.HistoryService.GetHistoryList().First()).Guid);
            DocumentStatesValidator.ValidateStates(document.CacheManager, state);
            DocumentStatesValidator.ValidateStates(document.CacheManager, state);
            Assert.Contains(Path.GetFileName(cached), File.ReadAllText(state));

            // The next free path adds " (1)" before the extension and leaves the braces in the
            // name unchanged.
            Assert.Equal(Path.Combine(core.Folder, "extra {1} (1).png"), FileOperationsHelper.NextAvailableFilePath(extra));
        }

        [Fact]
        public void ThumbnailOfAMissingFileIsNothingAndLoadStatesStayInRange()
        {
            var core = new CoreDocument(120, 90);
            var loader = core.Container.Resolve<IImageLoader>();

            // The 120 x 90 image's longer edge is its width, so the width is the edge brought down
            // to the 60 box.
            Assert.Equal(60, loader.OpenThumbnail(core.ImagePath, new Size(60, 60), CancellationToken.None, false).GetSize().Width);
            // A path with no file yields null rather than an exception.
            Assert.Null(loader.OpenThumbnail(Path.Combine(core.Folder, "gone.png"), new Size(60, 60), CancellationToken.None, false));

            Assert.True((ImageLoadState)2 == ImageLoadState.Quarter);
            // Besides mapping 2 to Quarter, the conversion must reject -1 and 4, which a plain
            // enum cast never does.
            Assert.Throws<ArgumentOutOfRangeException>(() => (ImageLoadState)4);
            Assert.Throws<ArgumentOutOfRangeException>(() => (ImageLoadState)(-1));
        }

        [Fact]
        public void TextureReferenceNotInTheCacheIsKeptByValidation()
        {
            var core = new CoreDocument();
            var state = Path.Combine(core.Folder, "state.plist");
            File.WriteAllText(state, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\"><dict><key>Texture</key><dict><key>OptionalData</key><string>grain.png</string></dict></dict></plist>");

            DocumentStatesValidator.ValidateStates(core.Document.CacheManager, state);

            // Validation must keep a reference the cache cannot resolve rather than drop it.
            Assert.Contains("grain.png", File.ReadAllText(state));
        }

        [Fact]
        public void ACropRescaledToAnotherCanvasKeepsItsCenterInTheCrop()
        {
            var crop = new CropAdjustment { CropSize = new Size(40, 30), CropLocation = new Point(10, 10), CropCenter = new Point(30, 25) };

            // Both edges double (100 to 200, 50 to 100), so the center (30, 25) becomes (60, 50).
            var rescaled = CropHelper.ChangeCropCanvasSize(crop, new Size(100, 50), new Size(200, 100));

            Assert.Equal(new Point(60, 50), rescaled.CropCenter);
        }
    }
}
