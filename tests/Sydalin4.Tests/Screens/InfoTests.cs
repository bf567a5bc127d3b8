/*
 * Checks that the info panel's view model follows the gallery's selection. Once an image with
 * size, date, camera and exposure attributes is selected, the panel shows them formatted. Once the
 * selection is cleared, it falls back to zero sizes, dashes and a hidden exposure panel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Info.ViewModels;
using Sydalin4.Tests.Catalog;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Screens
{
    public class InfoTests
    {
        [Fact]
        public void InfoShowsTheSelectedImagesDetailsAndDashesWhenNothingIsSelected()
        {
            // Invariant culture keeps the English month name and the dots in "f/2.8" and "3.3 MB"
            // the same on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            GalleryManager gallery = CatalogLibraryTests.RegisterCatalogSide().Resolve<GalleryManager>();
            var info = new InfoViewModel(new CoreDocument().RenderManager, gallery);

            gallery.SelectImage(new CatalogImage(Path.Combine("Photos", "shot.jpg"),
                attributes =>
                {
                    attributes.Fill(6000, 4000, 3500000, new DateTime(2021, 5, 4, 13, 7, 9), "Canon EOS R5");
                    // The exposure time of 0.004 s is shown as 1/250, since 1 / 0.004 = 250. The
                    // 3500000 bytes above give 3500000 / 1048576 ≈ 3.34, shown as "3.3 MB".
                    attributes.FillExposure("RF50mm F1.8 STM", 400, 2.8f, 0.3f, 50, 0.004f);
                }));
            Assert.Equal("shot.jpg", info.FileName);
            Assert.Equal("04 May 2021, 13:07:09", info.FileDate);
            Assert.Equal("6000 x 4000px", info.FileDimensions);
            Assert.Equal("3.3 MB", info.FileSize);
            Assert.Equal("Canon EOS R5", info.CameraModel);
            Assert.Equal(new[] { "ISO 400", "f/2.8", "1/250", "50mm", "0.3 ev" }, new[] { info.ISO, info.Aperture, info.ShutterSpeed, info.FocalLength, info.ExposureValue });
            Assert.True(info.ExivPanelIsVisible);

            gallery.SelectImage(null);
            Assert.Null(info.FileName);
            Assert.Equal("0 x 0px", info.FileDimensions);
            Assert.Equal("0 KB", info.FileSize);
            Assert.Equal(new[] { "-", "-", "-", "-", "-" }, new[] { info.ISO, info.Aperture, info.ShutterSpeed, info.FocalLength, info.ExposureValue });
            Assert.False(info.ExivPanelIsVisible);
        }
    }
}
