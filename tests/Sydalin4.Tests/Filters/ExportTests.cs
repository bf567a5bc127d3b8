using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Sydalin4.Tests.Core;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class ExportTests
    {
        /// <summary>
        /// What the export dialog's model hands the exporter (its progress window needs WPF):
        /// the open document is written to a file in the chosen format and size, and the file gets
        /// the format's extension.
        /// </summary>
        [Fact]
        public void TheDocumentIsExportedToAFileOfTheChosenFormatAndSize()
        {
            var core = new CoreDocument(80, 60);
            var document = core.Document;
            var parameters = new ExportParameters
            {
                ExportFilePath = Path.Combine(core.Folder, "photo.jpg"),
                FileFormat = FileFormats.PNG,
                ResizeType = ResizeTypes.LongEdge,
                EdgeSize = 40,
                SharpenType = SharpenTypes.Medium,
            };

            new ImageExporter().Export(parameters, CancellationToken.None, (ICommonLayersManager)core.LayersManager,
                document.ExportManager, document).Wait();

            Assert.Equal(Path.Combine(core.Folder, "photo.png"), parameters.ExportFilePath);
            using (var image = Image.FromFile(parameters.ExportFilePath))
            {
                Assert.Equal(ImageFormat.Png, image.RawFormat);
                Assert.Equal(new Size(40, 30), image.Size);
            }
        }
    }
}
