using System;
using System.Linq;
using Common.Core.Operations.Layers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.Filters.Factories;
using Sydalin4.Filters.Models.Filters;
using Sydalin4.Filters.ViewModels;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;
using FiltersGroupModel = Sydalin.Filters.Models.FiltersGroupModel;

namespace Sydalin4.Tests.Filters
{
    public class FilterSliderTests : IDisposable
    {
        /// <summary>
        /// The filter models' pickers listen to the shared event aggregator through weak
        /// subscriptions; collecting them here keeps them from reacting to later tests' events.
        /// </summary>
        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// A filter of the panel that the layer does not have yet, as its view shows it: shown at
        /// its own value it stays off the layer; its slider moved, it joins the layer, the engine
        /// gets the value and the history a step each; its menu's reset brings the default back in
        /// a step and its delete takes it off the layer.
        /// </summary>
        [Fact]
        public void AFilterViewsSliderSetsTheValueOnTheLayerAndInTheEngine()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var processing = (DocumentProcessingManager)document.ProcessingManager;
            var filter = new FilterViewModel(CreateModel(core, FilterType.Exposure));
            var slider = filter.Items.OfType<SliderViewModel>().Single();
            var steps = document.HistoryService.GetHistoryList().Count();

            slider.PreviewValueChangedCommand.Execute(slider.Value);
            Assert.DoesNotContain(document.CurrentLayer.FiltersGroup.Filters, x => x.FilterType == FilterType.Exposure);

            slider.ChangeValueCommand.Execute(1.5);

            var added = document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.Exposure);
            var exposure = added.Effects.Single(x => x.ParamName == FilterCatalog.ExposureParam);
            Assert.Same(added, filter.GetModel().GetDTO());
            Assert.Equal(1.5, exposure.Value);
            var sent = processing.SingleOperations.OfType<SetEffectParameterOperation>().Last();
            Assert.Equal((added.ID, 1.5f), (sent.AdjustmentLayerID, sent.NewValue));
            Assert.Equal(steps + 2, document.HistoryService.GetHistoryList().Count());
            Assert.True(filter.IsFilterChanged);

            filter.ResetCommand.Execute();
            Assert.Equal(0, exposure.Value);
            Assert.Equal(steps + 3, document.HistoryService.GetHistoryList().Count());

            filter.DeleteCommand.Execute();
            Assert.DoesNotContain(document.CurrentLayer.FiltersGroup.Filters, x => x.FilterType == FilterType.Exposure);
        }

        /// <summary>
        /// The white balance filter's presets (what its picker's preset list applies) set
        /// temperature and tint on the document in one step; "As Shot" brings the defaults back.
        /// </summary>
        [Fact]
        public void AWhiteBalancePresetSetsTemperatureAndTint()
        {
            var core = new CoreDocument();
            FilterCatalog.AddWhiteBalancePresets();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var model = (DevelopFilterModel)CreateModel(core, FilterType.ColorTemperature);
            Assert.Equal("As Shot", model.CurrentPresetName);

            model.AddToDocumentIfNeed();
            model.ApplyPreset("Daylight", "Daylight");

            var filter = document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.ColorTemperature);
            Assert.Equal(5500, filter.Effects.Single(x => x.ParamName == "Temperature").Value);
            Assert.Equal(10, filter.Effects.Single(x => x.ParamName == "Tint").Value);

            model.ApplyPreset("As Shot", "As Shot");
            Assert.Equal(6500, filter.Effects.Single(x => x.ParamName == "Temperature").Value);
        }

        private static FilterModel CreateModel(CoreDocument core, FilterType filterType)
        {
            var dispatcher = core.Container.Resolve<IDispatcher>();
            return new FiltersFactory(core.RenderManager, dispatcher).CreateFilterModel(FilterCatalog.CreateFresh(core, filterType),
                new FiltersGroupModel(), core.Document, new EffectsFactory(dispatcher));
        }
    }
}
