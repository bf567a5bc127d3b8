using System;
using System.Globalization;
using System.Threading;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Info.ViewModels;
using Sydalin.DAM.Infrastructure.Enums;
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
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            GalleryManager gallery = CatalogLibraryTests.RegisterCatalogSide().Resolve<GalleryManager>();
            var info = new InfoViewModel(new CoreDocument().RenderManager, gallery);

            gallery.SelectImage(new ShotImage());
            Assert.Equal("shot.jpg", info.FileName);
            Assert.Equal("04 May 2021, 13:07:09", info.FileDate);
            Assert.Equal("6000 x 4000px", info.FileDimensions);
            Assert.Equal("3.3 MB", info.FileSize);
            Assert.Equal("Canon EOS R5", info.CameraModel);
            Assert.True(info.ExivPanelIsVisible);

            gallery.SelectImage(null);
            Assert.Null(info.FileName);
            Assert.Equal("0 x 0px", info.FileDimensions);
            Assert.Equal("0 KB", info.FileSize);
            Assert.Equal(new[] { "-", "-", "-", "-", "-" }, new[] { info.ISO, info.Aperture, info.ShutterSpeed, info.FocalLength, info.ExposureValue });
            Assert.False(info.ExivPanelIsVisible);
        }

        /// <summary>
        /// A catalog image whose file details are read on first need, as the catalog's image reads
        /// them from its file.
        /// </summary>
        private class ShotImage : IDAMImageModel
        {
            public string Guid => "6F1C3D2A-0000-0000-0000-000000000001";
            public string FilePath => @"C:\Photos\shot.jpg";
            public string FileName => "shot.jpg";
            public int Rating => 0;
            public ImageColorType Color => ImageColorType.UnColored;
            public ImageFlagType Flag => ImageFlagType.Unmarked;
            public bool IsTrashed => false;
            public IDBImageStateData CurrentState => null;
            public int Width => ImageAttributesModel.Width;
            public int Height => ImageAttributesModel.Height;
            public long Size => ImageAttributesModel.Size;
            public ImageAttributesModel ImageAttributesModel { get; } = new ImageAttributesModel();
            public bool GetIsImageExist() => true;
            public string GetFileName() => FileName;
            public ImagePathModel GetPath() => new ImagePathModel(FilePath);
            public void FillImageMetadata() => ImageAttributesModel.Fill(6000, 4000, 3500000, new DateTime(2021, 5, 4, 13, 7, 9), "Canon EOS R5");
            public void SetUserAttribute<T>(IAttributeValue<T> value) { }
        }
    }
}
