using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Window = System.Windows.Window;
using Common.Core.Interfaces;
using Common.ExportDialog.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.OverwriteDialog.Views;
using Common.TabMenu.ViewModels;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.MainContent.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Catalog
{
    public class ExportDialogTests
    {
        /// <summary>
        /// The share popup's Export opens the export dialog for the image open in the editor; the
        /// file gets the format and size chosen there, and the next dialog starts in its folder. An
        /// export onto a file that exists under the name the format gives asks first; closing the
        /// question leaves the file as it was. A write that fails ends the export.
        /// </summary>
        [Fact]
        public async Task TheOpenImageIsExportedInTheFormatAndSizeChosenAndAnExistingFileIsAskedAbout()
        {
            string photos = await OpenCatalogAsync("Export", "harbour.png");
            try
            {
                string target = Path.Combine(photos, "Exported", "harbour.jpg");
                ExportDialogViewModel dialog = OpenExportDialog(() => new SelectActionViewModel().ExportCommand.Execute());
                dialog.FileFormat = FileFormats.PNG;
                dialog.ResizeType = ResizeTypes.LongEdge;
                dialog.Resize.EdgeSize = 40;
                dialog.FilePath = target;
                await dialog.ExportAsync();
                AssertImage(Path.ChangeExtension(target, ".png"), ImageFormat.Png, new Size(40, 30));

                await ReopenAsync();
                dialog = OpenExportDialog(() => new SelectActionViewModel().ExportCommand.Execute());
                Assert.Equal(Path.ChangeExtension(target, ".jpg"), dialog.FilePath);
                dialog.FileFormat = FileFormats.JPEG;
                dialog.ResizeType = ResizeTypes.ExplicitDimensions;
                dialog.Resize.Width = 20;
                await dialog.ExportAsync();
                AssertImage(target, ImageFormat.Jpeg, new Size(20, 15));

                await ReopenAsync();
                dialog = OpenExportDialog(() => new SelectActionViewModel().ExportCommand.Execute());
                dialog.FileFormat = FileFormats.PNG;
                dialog.ResizeType = ResizeTypes.ActualSize;
                dialog.FilePath = Path.ChangeExtension(target, ".tif");
                List<Window> questions = new List<Window>();
                SetShowing(questions.Add);
                await dialog.ExportAsync();
                Assert.IsType<FileOverwriteView>(Assert.Single(questions));
                AssertImage(Path.ChangeExtension(target, ".png"), ImageFormat.Png, new Size(40, 30));
                Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(target)).Length);

                // A write that fails (a folder stands at the path) still ends the export.
                await ReopenAsync();
                dialog = OpenExportDialog(() => new SelectActionViewModel().ExportCommand.Execute());
                dialog.FileFormat = FileFormats.PNG;
                dialog.FilePath = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(target), "taken.png")).FullName;
                Task export = dialog.ExportAsync();
                Assert.Same(export, await Task.WhenAny(export, Task.Delay(TimeSpan.FromSeconds(30))));
            }
            finally
            {
                SetShowing(null);
                CloseCatalog();
            }
        }

        /// <summary>
        /// The dialog offers the image as it is shown: the 80x60 image turned right is 60x80, and a
        /// width chosen keeps that shape.
        /// </summary>
        [Fact]
        public async Task TheDialogOffersTheSizeOfTheTurnedImage()
        {
            string photos = await OpenCatalogAsync("ExportTurned", "pier.png");
            try
            {
                CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().ImageCommands.RotateRight.Execute();
                ExportDialogViewModel dialog = OpenExportDialog(() => new SelectActionViewModel().ExportCommand.Execute());
                Assert.Equal((60, 80), (dialog.Resize.Width, dialog.Resize.Height));
                dialog.FileFormat = FileFormats.PNG;
                dialog.ResizeType = ResizeTypes.ExplicitDimensions;
                dialog.Resize.Width = 30;
                dialog.FilePath = Path.Combine(photos, "pier-export.png");
                await dialog.ExportAsync();
                AssertImage(dialog.FilePath, ImageFormat.Png, new Size(30, 40));
            }
            finally
            {
                CloseCatalog();
            }
        }

        /// <summary>
        /// An export the user cancels from the progress view hides the progress and ends quietly;
        /// nothing is written.
        /// </summary>
        [Fact]
        public async Task AnExportCancelledFromTheProgressHidesTheProgress()
        {
            string photos = await OpenCatalogAsync("ExportCancelled", "cove.png");
            var events = EventContainer.EventInstance.EventAggregator;
            var show = events.GetEvent<UIEvents.ShowProgress>().Subscribe(progress => progress.Cancel(), true);
            bool hidden = false;
            var hide = events.GetEvent<UIEvents.HideProgress>().Subscribe(() => hidden = true, true);
            try
            {
                ExportDialogViewModel dialog = OpenExportDialog(() => new SelectActionViewModel().ExportCommand.Execute());
                dialog.FileFormat = FileFormats.PNG;
                dialog.FilePath = Path.Combine(photos, "cove-export.png");
                await dialog.ExportAsync();

                Assert.True(hidden);
                Assert.False(File.Exists(dialog.FilePath));
            }
            finally
            {
                events.GetEvent<UIEvents.ShowProgress>().Unsubscribe(show);
                events.GetEvent<UIEvents.HideProgress>().Unsubscribe(hide);
                CloseCatalog();
            }
        }

        /// <summary>
        /// The batch (File > Batch) exports the gallery's selected images into the folder chosen,
        /// each opened as the catalog opens it, with the dialog's settings; the image selected is
        /// open in the editor again at the end.
        /// </summary>
        [Fact]
        public async Task TheBatchExportsTheSelectedImagesIntoOneFolder()
        {
            string photos = await OpenCatalogAsync("Batch", "beach.png", "dunes.png");
            try
            {
                GalleryManager gallery = CatalogLibraryTests.RegisterCatalogSide().Resolve<GalleryManager>();
                gallery.SelectAll();
                ExportDialogViewModel dialog = OpenExportDialog(() =>
                    CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().BatchCommands.ShowBatch.Execute());
                Assert.False(dialog.Visibility.IsSingleImageParametersVisible);
                string folder = Path.Combine(photos, "Batch");
                dialog.FilePath = folder;
                dialog.FileFormat = FileFormats.JPEG;
                dialog.ResizeType = ResizeTypes.LongEdge;
                dialog.Resize.EdgeSize = 20;
                await dialog.ExportAsync();

                AssertImage(Path.Combine(folder, "beach.jpg"), ImageFormat.Jpeg, new Size(20, 15));
                AssertImage(Path.Combine(folder, "dunes.jpg"), ImageFormat.Jpeg, new Size(20, 15));
                DAMContainer damContainer = CatalogLibraryTests.RegisterCatalogSide().Resolve<DAMContainer>();
                Assert.Equal(gallery.CurrentSelectedModel.Guid, damContainer.CurrentImageDocument.Guid);
            }
            finally
            {
                CloseCatalog();
            }
        }

        /// <summary>
        /// A catalog of the images given, generated in a folder of its own, with 016's main content
        /// as the program makes it; the first image is selected and open in the editor. Gives the
        /// images' folder.
        /// </summary>
        internal static async Task<string> OpenCatalogAsync(string name, params string[] images)
        {
            IUnityContainer container = CatalogEditTests.RegisterCatalogEditing();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            string root = Path.Combine(TestEnvironment.AppDataFolder, name);
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            foreach (string image in images)
            {
                CoreDocument.WriteImage(Path.Combine(photos, image), 80, 60);
            }

            DAMContainer damContainer = container.Resolve<DAMContainer>();
            await damContainer.InitManagersAsync(new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>(), root));
            new MainContentModel(container.Resolve<IImageLoader>(), container.Resolve<IDAMPathsProvider>(), damContainer);
            await damContainer.NodeManager.InitNodesAsync();
            await damContainer.FolderImporter.AddNewFolderAsync(new[] { new AddFolderParameters(photos, damContainer.NodeManager.RootFolder, true, false, false, false) },
                new CatalogEditTests.NullProgressReporter());
            damContainer.NodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
            damContainer.GalleryManager.RaiseReadyForImagesLoading();
            Task<IImageDocument> opened = CatalogEditTests.NextDocument();
            damContainer.GalleryManager.SelectImage(damContainer.GalleryManager.Images.OrderBy(image => image.FileName).First());
            await opened;
            return photos;
        }

        /// <summary>
        /// The tests' documents render nothing (CatalogEditTests' loader): their export writes from
        /// the document's own processing, which it then closes, so the image is opened again for the
        /// next export.
        /// </summary>
        internal static async Task ReopenAsync()
        {
            GalleryManager gallery = CatalogLibraryTests.RegisterCatalogSide().Resolve<GalleryManager>();
            Task<IImageDocument> opened = CatalogEditTests.NextDocument();
            gallery.SelectImage(gallery.CurrentSelectedModel);
            await opened;
        }

        internal static void CloseCatalog()
        {
            CatalogLibraryTests.RegisterCatalogSide().Resolve<IDBManager>().CloseCatalog();
            File.Delete(SettingsProvider.DAMSettings.LastCatalogPath);
        }

        /// <summary>
        /// The view model of the export dialog that the action shows (each main content made so far
        /// shows one; they are alike).
        /// </summary>
        internal static ExportDialogViewModel OpenExportDialog(Action open)
        {
            List<Window> shown = new List<Window>();
            SetShowing(shown.Add);
            try
            {
                open();
            }
            finally
            {
                SetShowing(null);
            }

            return Assert.IsType<ExportDialogViewModel>(shown.First().DataContext);
        }

        internal static void AssertImage(string path, ImageFormat format, Size size)
        {
            using (Image image = Image.FromFile(path))
            {
                Assert.Equal(format, image.RawFormat);
                Assert.Equal(size, image.Size);
            }
        }

        /// <summary>
        /// The test's WPF stand-in shows a window by handing it to Window.Showing.
        /// </summary>
        private static void SetShowing(Action<Window> showing)
        {
            typeof(Window).GetField("Showing").SetValue(null, showing);
        }
    }
}
