/*
 * Exports the fixture document through ImageExporter and checks the written file's path, format
 * and size. A nested provider adapts the CoreDocument fixture to IExportInformationProvider,
 * handing the exporter the fixture's layers manager, export manager and document.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class ExportTests
    {
        /// <summary>
        /// What the export dialog's model hands the exporter (its progress window needs WPF's
        /// dispatcher): the open document is written to a file in the chosen format and size, and
        /// the file gets the format's extension.
        /// </summary>
        [Fact]
        public void TheDocumentIsExportedToAFileOfTheChosenFormatAndSize()
        {
            // An 80 x 60 image with a long-edge target of 40 halves both edges, giving 40 x 30.
            var core = new CoreDocument(80, 60);
            var provider = new DocumentExportInformation(core);
            // The path ends in .jpg while the format is PNG, so the test can see the exporter
            // replace the extension in ExportFilePath.
            var parameters = new ExportParameters
            {
                ExportFilePath = Path.Combine(core.Folder, "photo.jpg"),
                FileFormat = FileFormats.PNG,
                ResizeType = ResizeTypes.LongEdge,
                EdgeSize = 40,
                SharpenType = SharpenTypes.Medium,
            };

            // Wait blocks until the export task ends, so the file exists before the assertions
            // read it.
            new ImageExporter().Export(parameters, CancellationToken.None, provider.GetLayersManager(),
                provider.GetExportManager(), provider.Document).Wait();

            Assert.Equal(Path.Combine(core.Folder, "photo.png"), parameters.ExportFilePath);
            // Disposing the image releases the file, which Image.FromFile holds open while the
            // image lives.
            using (var image = Image.FromFile(parameters.ExportFilePath))
            {
                Assert.Equal(ImageFormat.Png, image.RawFormat);
                Assert.Equal(new Size(40, 30), image.Size);
            }
        }

        /// <summary>
        /// The editor's export information for its open document (the program's is the catalog
        /// side's DAMExportInformationProvider).
        /// </summary>
        private class DocumentExportInformation : IExportInformationProvider
        {
            private readonly CoreDocument _core;

            public DocumentExportInformation(CoreDocument core) => _core = core;

            public IImageDocument Document => _core.Document;

            public bool IsConstructed => true;

            public string OriginalImagePath => _core.ImagePath;

            public string ExportFileName => Path.GetFileName(_core.ImagePath);

            /// <summary>
            /// The original size comes from the document's image storage, 80 x 60 in this test.
            /// </summary>
            public int OriginalImageWidth => _core.Document.ImageStorage.ImageInfo.ImageSize.Width;

            public int OriginalImageHeight => _core.Document.ImageStorage.ImageInfo.ImageSize.Height;

            public FlipRotateInfo FlipRotateInfo => _core.Document.FlipRotateImageManager.FlipRotateInfo;

            /// <summary>
            /// The cast throws InvalidCastException if the fixture's layers manager is not an
            /// ICommonLayersManager.
            /// </summary>
            public ICommonLayersManager GetLayersManager() => (ICommonLayersManager)_core.LayersManager;

            public IExportManager GetExportManager() => _core.Document.ExportManager;

            public void SetSaveCheckPoint() => _core.Document.SetSaveCheckPoint();

            /// <summary>
            /// The provider owns nothing: the CoreDocument stays with the test, so disposing the
            /// provider leaves it alone.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
