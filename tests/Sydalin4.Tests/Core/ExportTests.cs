/*
 * Exports the fixture's 120 by 90 image through the export manager to a JPEG at 60 by 45, then
 * reads the file back to check its size and that a sample pixel is orange within a tolerance.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Common.Core.Managers;
using MiplWrapper;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class ExportTests
    {
        [Fact]
        public void ImageIsExportedToAFileOfTheAskedSize()
        {
            var core = new CoreDocument(120, 90);
            var document = core.Document;
            var target = Path.Combine(core.Folder, "export.jpg");

            ((ExportManager)document.ExportManager).ExportImage(new MiplExportParameters { FileName = target, OriginalFileName = core.ImagePath },
                new Size(60, 45), document.CurrentLayer, new List<KeyValuePair<string, double>>());

            Assert.True(File.Exists(target));
            using (var exported = new Bitmap(target))
            {
                Assert.Equal(new Size(60, 45), exported.Size);
                // The comparer buckets channels by 16, so 255 and 240 both give 15 and match,
                // while 239 gives 14 and does not; blue is not compared.
                Assert.Equal(Color.Orange.ToArgb(), exported.GetPixel(10, 10).ToArgb(), new PixelComparer());
            }
        }

        private class PixelComparer : IEqualityComparer<int>
        {
            // JPEG is lossy: a pixel counts as the same within a few steps a channel.
            public bool Equals(int x, int y) => Color.FromArgb(x).R / 16 == Color.FromArgb(y).R / 16 && Color.FromArgb(x).G / 16 == Color.FromArgb(y).G / 16;

            /// <summary>
            /// A constant hash never disagrees with the bucketed Equals, since values that compare
            /// equal must hash alike.
            /// </summary>
            public int GetHashCode(int obj) => 0;
        }
    }
}
