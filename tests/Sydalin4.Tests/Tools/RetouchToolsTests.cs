using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.CloneAndStamp.Models;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.DodgeBurn.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.LinearGradient.Models;
using Common.PlaceCenter.Models;
using MiplWrapper;
using Sydalin.Filters.Models;
using Sydalin4.Filters.Factories;
using Sydalin4.Filters.ViewModels.Buttons;
using Sydalin4.Tests.Core;
using Sydalin4.Tests.Filters;
using Unity;
using Xunit;
using Point = System.Windows.Point;

namespace Sydalin4.Tests.Tools
{
    public class RetouchToolsTests : IDisposable
    {
        /// <summary>
        /// The tools' models and the filter panel's buttons listen through weak subscriptions;
        /// collecting them keeps them from reacting to later tests' events.
        /// </summary>
        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// A horizontal band across the middle: previewed while dragged, applied on release, kept
        /// on leaving with a history step; the layer's mask is white above the band, black below.
        /// </summary>
        [Fact]
        public void LinearGradientMaskReachesTheLayer()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var steps = document.HistoryService.GetHistoryList().Count();
            var tool = new LinearGradientModel();

            tool.NavigateTo(document);
            tool.UpdateGradient(new Point(0.5, 0.5), 0, 0.1, false, true);
            tool.UpdateGradient(new Point(0.5, 0.5), 0, 0.1, false, false);
            tool.NavigateFrom();
            Settle(document);

            using (var mask = Decode(document.CurrentLayer.Mask))
            {
                Assert.Equal(255, mask.GetPixel(40, 5).R);
                Assert.Equal(0, mask.GetPixel(40, 55).R);
                Assert.InRange(mask.GetPixel(40, 30).R, 100, 155);
            }
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// Cancelled, the gradient leaves the whole layer showing and the history as it was.
        /// </summary>
        [Fact]
        public void CancelledLinearGradientLeavesNoMask()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var steps = document.HistoryService.GetHistoryList().Count();
            var tool = new LinearGradientModel();

            tool.NavigateTo(document);
            tool.UpdateGradient(new Point(0.5, 0.5), 0, 0.1, false, false);
            tool.Cancel();
            tool.NavigateFrom();
            Settle(document);

            var layerMask = document.CurrentLayer.Mask;
            using (var mask = layerMask == null ? null : Decode(layerMask))
            {
                Assert.True(mask == null || mask.GetPixel(40, 55).R == 255);
            }
            Assert.Equal(steps, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// The source is picked on the orange quarter, a stroke on the blue part stamps orange
        /// there; leaving adds the result as a new layer with a history step.
        /// </summary>
        [Fact]
        public async Task CloneAndStampStrokesAddTheStampedLayer()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var steps = document.HistoryService.GetHistoryList().Count();
            var tool = new CloneAndStampModel();

            await tool.NavigateToAsync(document);
            tool.SetSource(new Point(10, 10));
            tool.StartStroke(new Point(60, 45));
            tool.Stroke(new Point(62, 45));
            tool.StopStroke();
            await tool.NavigateFromAsync();

            Assert.Equal(2, document.Layers.Count);
            Assert.Same(document.Layers.Last(), document.CurrentLayer);
            using (var image = Decode(document.CurrentLayer.ImageSource.GetCompressedData()))
            {
                Assert.Equal(Color.Orange.ToArgb(), image.GetPixel(61, 45).ToArgb());
                Assert.Equal(Color.SteelBlue.ToArgb(), image.GetPixel(70, 55).ToArgb());
            }
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// With no stroke (or cancelled) the working layer goes and nothing is added.
        /// </summary>
        [Fact]
        public async Task CloneAndStampWithoutStrokeAddsNothing()
        {
            var core = new CoreDocument();
            var document = core.Document;
            var tool = new CloneAndStampModel();

            await tool.NavigateToAsync(document);
            tool.StartStroke(new Point(60, 45));
            await tool.NavigateFromAsync();

            Assert.Single(document.Layers);
        }

        /// <summary>
        /// The dodge and burn filter's paint button opens the tool and names the filter: its dodge
        /// mask starts grey, a dodge stroke paints it white, a burn stroke black, and leaving
        /// keeps the strokes with a history step.
        /// </summary>
        [Fact]
        public void DodgeAndBurnStrokesPaintTheFiltersMask()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var tool = new DodgeBurnModel();
            tool.NavigateTo(document);
            var filterModel = CreateModel(core, FilterType.DodgeBurn);
            filterModel.GetFilterItems().OfType<CheckButtonViewModel>().Single().CheckCommand.Execute();
            var steps = document.HistoryService.GetHistoryList().Count();

            tool.StartStroke(new Point(10, 10));
            tool.StopStroke();
            tool.SetBrushMode(BrushModeEnum.ERASER);
            tool.StartStroke(new Point(70, 50));
            tool.StopStroke();
            tool.NavigateFrom();
            Settle(document);

            var filter = document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.DodgeBurn);
            using (var mask = Decode(filter.SubFilters.Single().SubFilters.Single(x => x.FilterType == FilterType.DodgeBurnBlackLayer).Mask))
            {
                Assert.Equal(255, mask.GetPixel(10, 10).R);
                Assert.Equal(0, mask.GetPixel(70, 50).R);
                Assert.InRange(mask.GetPixel(40, 30).R, 127, 128);
            }
            Assert.Equal(steps + 1, document.HistoryService.GetHistoryList().Count());
        }

        /// <summary>
        /// The vignette's place-centre button names the filter; a click at the image's right edge,
        /// a quarter up from its centre (the behaviour's 100, -50), sets the centre's shifts to
        /// 100 and 25 percent.
        /// </summary>
        [Fact]
        public void PlacedCenterReachesTheFiltersShifts()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var tool = new PlaceCenterModel();
            tool.NavigateTo(core.Document);
            var filterModel = CreateModel(core, FilterType.Vignette);
            filterModel.GetFilterItems().OfType<CheckButtonViewModel>().Single().CheckCommand.Execute();

            tool.PlaceCenter(new Point(100, -50));

            var filter = core.Document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.Vignette);
            Assert.Equal(100, filter.Effects.Single(x => x.ParamName == "HorizontalShift").Value);
            Assert.Equal(25, filter.Effects.Single(x => x.ParamName == "VerticalShift").Value);
        }

        /// <summary>
        /// The core fixture runs every queue but clone and stamp's on its main processing: an
        /// operation waited there comes after all the tool sent.
        /// </summary>
        private static void Settle(IImageDocument document)
        {
            document.ProcessingManager.EnqueueOperationMainAsync(new PauseOperation<bool>(_ => true)).Wait();
        }

        private static Bitmap Decode(List<byte> png)
        {
            return new Bitmap(new MemoryStream(png.ToArray()));
        }

        private static Sydalin4.Filters.Models.Filters.FilterModel CreateModel(CoreDocument core, FilterType filterType)
        {
            var dispatcher = core.Container.Resolve<IDispatcher>();
            return new FiltersFactory(core.RenderManager, dispatcher).CreateFilterModel(FilterCatalog.CreateFresh(core, filterType),
                new FiltersGroupModel(), core.Document, new EffectsFactory(dispatcher));
        }
    }
}
