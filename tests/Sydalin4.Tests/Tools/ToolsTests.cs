using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Brush.Models;
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing.RenderSettings;
using Common.Core.Operations.Layers;
using Common.Erase.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Base;
using Common.RadialGradient.Models;
using Common.Transform.ViewModels;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin4.MainContent.Models;
using Sydalin4.Tests.Catalog;
using Sydalin4.Tests.Core;
using MiplWrapper;
using Unity;
using Unity.Injection;
using Xunit;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Matrix = System.Windows.Media.Matrix;
using Size = System.Windows.Size;
using Vector = System.Windows.Vector;

namespace Sydalin4.Tests.Tools
{
    /// <summary>
    /// The tools on an image the gallery opened in the editor, with the main content's commands.
    /// </summary>
    public class ToolsTests : IDisposable
    {
        private readonly IUnityContainer _container = CatalogEditTests.RegisterCatalogEditing();
        private DAMContainer _damContainer;

        /// <summary>
        /// Each tool's command goes to its module; the mask tools through the mask modes, which
        /// keep the last one for the layers' mask menu.
        /// </summary>
        [Fact]
        public async Task EachToolCommandOpensItsTool()
        {
            await OpenImageAsync();
            var tools = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ToolsCommands;
            NavigationManager.Instance.UnLockByLicense();
            try
            {
                Assert.Equal(NavigationToViewEnum.Crop, Open(tools.Crop));
                Assert.Equal(NavigationToViewEnum.Transform, Open(tools.Transform));
                Assert.Equal(NavigationToViewEnum.Erase, Open(tools.Erase));
                Assert.Equal(NavigationToViewEnum.Clone, Open(tools.CloneNStamp));
                Assert.Equal(NavigationToViewEnum.Brush, Open(tools.Brush));
                Assert.Equal(NavigationToViewEnum.GradientMask, Open(tools.Gradient));
                Assert.Equal(NavigationToViewEnum.RadialMask, Open(tools.Radial));
                Assert.Equal(NavigationToViewEnum.RadialMask, MaskModesManager.Instance.GetActualMode());
                Assert.Equal(NavigationToViewEnum.Move, Open(tools.Move));
            }
            finally
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
                NavigationManager.Instance.LockByLicense();
            }
        }

        /// <summary>
        /// The transform step prepares the layer on entering; Done leaves it, and leaving applies
        /// the matrix the frame set, in every processing, with a history step.
        /// </summary>
        [Fact]
        public async Task TransformDoneAppliesTheMatrixInEveryProcessing()
        {
            SydalinImageDocument document = await OpenImageAsync();
            int steps = document.HistoryService.GetHistoryList().Count();
            var transform = _container.Resolve<TransformViewModel>();
            var prepared = new TaskCompletionSource<bool>();
            transform.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(TransformViewModel.ForegroundImage) && transform.ForegroundImage != null)
                {
                    prepared.TrySetResult(true);
                }
            };
            transform.OnNavigateTo(document);
            await prepared.Task;

            var matrix = new Matrix(0.5, 0, 0, 0.5, 10, 5);
            transform.Transform = matrix;
            NavigationManager.Instance.UnLockByLicense();
            try
            {
                CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.TransformDone.Execute();
                Assert.Equal(NavigationToViewEnum.Move, NavigationManager.Instance.GetCurrentModule());
            }
            finally
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Preview);
                NavigationManager.Instance.LockByLicense();
            }
            await transform.OnNavigateFromAsync();

            uint layerId = document.CurrentLayer.ID;
            var processings = document.ProcessingManager;
            Assert.Equal(matrix, await processings.EnqueueOperationMainAsync(new GetTransformMatrixOperation(layerId, false)));
            Assert.Equal(matrix, await processings.EnqueueOperationFitToScreenAsync(new GetTransformMatrixOperation(layerId, false)));
            Assert.Equal(matrix, await processings.EnqueueOperationZoomAsync(new GetTransformMatrixOperation(layerId, false)));
            Assert.Equal(matrix, await processings.EnqueueOperationLowAsync(new GetTransformMatrixOperation(layerId, false)));
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// A stroke of the brush paints the current layer's mask in every processing; leaving the
        /// brush saves the strokes as a step.
        /// </summary>
        [Fact]
        public async Task BrushStrokesReachTheLayersMask()
        {
            SydalinImageDocument document = await OpenImageAsync();
            int steps = document.HistoryService.GetHistoryList().Count();
            // The brush view model's parts, joined as it joins them.
            var brush = new BrushModel(_damContainer.RenderManager, document.LayersManager);
            var toolbar = new ToolBarViewModel(brush, _damContainer.RenderManager);
            brush.NavigateTo(document);
            toolbar.OnNavigateTo(document);
            toolbar.SelectedOption.Size = 10;
            brush.StartStroke();
            brush.Stroke(new Point(20, 15));
            brush.StopStroke();
            toolbar.OnNavigateFrom();
            brush.NavigateFrom();

            foreach (Bitmap mask in await MasksAsync(document))
            {
                Assert.InRange(Enumerable.Range(0, 80 * 60).Count(i => mask.GetPixel(i % 80, i / 80).R > 0), 1, 80 * 60 - 1);
            }
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// A radial gradient dragged and let go masks the layer inside the ellipse; leaving adds
        /// its step, and a later visit without a drag adds none.
        /// </summary>
        [Fact]
        public async Task RadialGradientReachesTheLayersMaskOnce()
        {
            SydalinImageDocument document = await OpenImageAsync();
            int steps = document.HistoryService.GetHistoryList().Count();
            var radial = new RadialGradientModel(_damContainer.RenderManager, document.LayersManager);
            radial.NavigateTo(document);
            // As the view model sends the tool's drag and its release.
            radial.SetGradientChanged(true);
            radial.UpdateGradient(new Point(0.5, 0.5), 0, 0.1f, 0.3f, 1, true);
            radial.UpdateGradient(new Point(0.5, 0.5), 0, 0.1f, 0.3f, 1, false);
            radial.NavigateFrom();
            foreach (Bitmap mask in await MasksAsync(document))
            {
                Assert.Equal(255, mask.GetPixel(40, 30).R);
                Assert.Equal(0, mask.GetPixel(2, 2).R);
            }
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());

            radial.NavigateTo(document);
            radial.NavigateFrom();
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// The area painted and erased comes back as a new layer with a step when the erase tool
        /// is left.
        /// </summary>
        [Fact]
        public async Task EraseAddsItsLayer()
        {
            SydalinImageDocument document = await OpenImageAsync();
            int steps = document.HistoryService.GetHistoryList().Count();
            _container.RegisterType<IEraseSettings, EraseSettingsHelper>(new InjectionProperty("ImageInpaintMethod", ImageInpaintMethodEnum.L3));
            var erase = new EraseModel(_damContainer.RenderManager, document.LayersManager);
            erase.NavigateTo(document);
            await erase.PrepareEraseAsync();
            erase.SetBrushSize(20);
            erase.StartStroke();
            erase.Stroke(new Point(20, 15));
            erase.StopStroke();
            await erase.EraseAsync();
            await erase.CompleteErase();
            erase.NavigateFrom();

            Assert.Equal(2, document.Layers.Count);
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// The image view zooms and pans the render manager's image state: it is the document's,
        /// so the document renders the part shown.
        /// </summary>
        [Fact]
        public async Task ZoomAndPanMoveThePartOfTheDocumentRendered()
        {
            SydalinImageDocument document = await OpenImageAsync();
            var zoom = new Common.GLImageView.Models.ZoomImageModel(_damContainer.RenderManager);
            var move = new Common.GLImageView.Models.MoveModel(_damContainer.RenderManager);
            var imageState = _damContainer.RenderManager.ImageState;
            bool isCompareVisible = imageState.ImageStateInfo.IsCompareVisibile;
            // The image alone in the view, as when compare is off.
            imageState.SetIsCompareVisible(false);
            // As the editing view loads, with no preview shown before it.
            zoom.LoadModel();
            Assert.True(imageState.ImageStateInfo.IsUseDpiScale);
            zoom.SetParentGridSize(new Size(40, 30));
            try
            {
                Assert.Equal(new Rectangle(0, 0, 80, 60), document.ImageStorage.ImageState.GetVisibleImageRect());

                move.ZoomModeChange(ZoomModeEnum.Zoom100);
                Rectangle zoomed = document.ImageStorage.ImageState.GetVisibleImageRect();
                Assert.Equal(new Rectangle(20, 15, 40, 30), zoomed);

                move.MoveImage(new Vector(10, 5), new Point(zoomed.X, zoomed.Y));
                Assert.Equal(new Rectangle(10, 10, 40, 30), document.ImageStorage.ImageState.GetVisibleImageRect());
            }
            finally
            {
                // The render manager is the program's one; later tests find it without a view.
                move.ZoomModeChange(ZoomModeEnum.Fit);
                zoom.SetParentGridSize(Size.Empty);
                zoom.UnloadModel();
                imageState.SetIsCompareVisible(isCompareVisible);
            }
        }

        /// <summary>
        /// At 100% and panned, a 10-pixel brush at the pointer over pixel (45, 40) (on the whole
        /// image laid out at the view's scale, where the image view measures the pointer) paints
        /// a dab of radius 5 around that pixel.
        /// </summary>
        [Fact]
        public async Task BrushStrokeOnAZoomedPannedViewLandsUnderItsPoint()
        {
            SydalinImageDocument document = await OpenImageAsync();
            var zoom = new Common.GLImageView.Models.ZoomImageModel(_damContainer.RenderManager);
            var move = new Common.GLImageView.Models.MoveModel(_damContainer.RenderManager);
            var part = new Common.GLImageView.Models.PartImageModel(_damContainer.RenderManager);
            var rendered = new TaskCompletionSource<bool>();
            part.ImageCurrentChanged = image => rendered.TrySetResult(true);
            var brush = new BrushModel(_damContainer.RenderManager, document.LayersManager);
            var toolbar = new ToolBarViewModel(brush, _damContainer.RenderManager);
            var imageState = _damContainer.RenderManager.ImageState;
            bool isCompareVisible = imageState.ImageStateInfo.IsCompareVisibile;
            imageState.SetIsCompareVisible(false);
            zoom.LoadModel();
            part.LoadModel();
            zoom.SetParentGridSize(new Size(40, 30));
            try
            {
                move.ZoomModeChange(ZoomModeEnum.Zoom100);
                move.MoveImage(new Vector(10, 5), new Point(20, 15));
                // The drag ends as the image view ends it; the stroke comes once the part shown
                // is rendered.
                part.ImageStopChange();
                await rendered.Task;
                brush.NavigateTo(document);
                toolbar.OnNavigateTo(document);
                toolbar.SelectedOption.Size = 10;
                brush.StartStroke();
                brush.Stroke(new Point(45.5, 40.5));
                brush.StopStroke();
                toolbar.OnNavigateFrom();
                brush.NavigateFrom();
            }
            finally
            {
                move.ZoomModeChange(ZoomModeEnum.Fit);
                zoom.SetParentGridSize(Size.Empty);
                zoom.UnloadModel();
                part.UnloadModel();
                imageState.SetIsCompareVisible(isCompareVisible);
            }

            foreach (Bitmap mask in await MasksAsync(document))
            {
                Assert.Equal(new[] { true, true, true, false, false }, new[] { 45, 41, 49, 52, 38 }.Select(x => mask.GetPixel(x, 40).R > 0));
            }
        }

        public void Dispose()
        {
            if (_damContainer != null)
            {
                CatalogEditTests.CloseCatalog(_container);
            }
        }

        /// <summary>
        /// The current layer's mask in each processing (zoom, main, fit to screen, low); the zoom
        /// processing, where the brush works, is asked first, after the strokes queued there.
        /// </summary>
        private static async Task<List<Bitmap>> MasksAsync(IImageDocument document)
        {
            uint layerId = document.CurrentLayer.ID;
            IProcessingManager processings = document.ProcessingManager;
            var masks = new List<Bitmap>();
            foreach (Func<ProcessingOperationWaitable<List<byte>>, Task<List<byte>>> enqueue in new Func<ProcessingOperationWaitable<List<byte>>, Task<List<byte>>>[]
                { processings.EnqueueOperationZoomAsync, processings.EnqueueOperationMainAsync, processings.EnqueueOperationFitToScreenAsync, processings.EnqueueOperationLowAsync })
            {
                List<byte> mask = await enqueue(new PauseOperation<List<byte>>(processing => processing.GetMask(layerId)));
                masks.Add(new Bitmap(new MemoryStream(mask.ToArray())));
            }
            return masks;
        }

        private static NavigationToViewEnum Open(CommandMediator tool)
        {
            Assert.True(tool.CanExecute());
            tool.Execute();
            return NavigationManager.Instance.GetCurrentModule();
        }

        /// <summary>
        /// An 80 x 60 photo of a new catalog opened as the gallery opens it, with the main
        /// content's model joining the commands as at start.
        /// </summary>
        private async Task<SydalinImageDocument> OpenImageAsync()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            string root = Path.Combine(TestEnvironment.AppDataFolder, "Tools", Guid.NewGuid().ToString("N"));
            string photos = Path.Combine(root, "Photos");
            Directory.CreateDirectory(photos);
            CoreDocument.WriteImage(Path.Combine(photos, "pier.png"), 80, 60);
            _damContainer = await CatalogEditTests.OpenCatalogAsync(_container, root, photos);
            new MainContentModel(_container.Resolve<IImageLoader>(), _container.Resolve<IDAMPathsProvider>(), _damContainer, _container.Resolve<IDAMStateSettings>());
            return (SydalinImageDocument)await CatalogEditTests.SelectAsync(_damContainer, _damContainer.GalleryManager.Images.Single());
        }
    }
}
