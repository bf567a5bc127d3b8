using System;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Operations.Layers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;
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
        /// The white balance filter's presets from the shipped catalogue (what its picker's preset
        /// list applies) set temperature and tint on the document in one step; "As Shot" brings
        /// the defaults back.
        /// </summary>
        [Fact]
        public void AWhiteBalancePresetSetsTemperatureAndTint()
        {
            var core = new CoreDocument();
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

        /// <summary>
        /// A parameter the catalogue gives choices is a combo box of them, not a slider: the
        /// remove colour cast's third method is set on the layer and turns the colour slider on.
        /// </summary>
        [Fact]
        public void ADiscreteParameterIsAChoiceOfItsItems()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var items = CreateModel(core, FilterType.RemoveColorCast).GetFilterItems();
            var method = items.OfType<ComboboxViewModel>().Single();
            var color = items.OfType<SliderViewModel>().Single(x => x.Caption == "Color");
            Assert.Equal(new[] { "Automatic", "Neutral Gray", "Custom Color" }, method.Items);
            Assert.False(color.IsEnabled);

            method.SelectedIndex = 2;

            var filter = core.Document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.RemoveColorCast);
            Assert.Equal(2, filter.Effects.Single(x => x.ParamName == "RemovalMethod").Value);
            Assert.True(color.IsEnabled);
        }

        /// <summary>
        /// The black-and-white filter on the layer follows an effect the layer reports changed:
        /// its slider shows the new value.
        /// </summary>
        [Fact]
        public void TheBlackAndWhiteFilterFollowsAnUpdatedEffect()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var model = CreateModel(core, FilterType.BWConversion);
            var red = model.GetFilterItems().OfType<SliderViewModel>().Single(x => x.Caption == "Red");
            red.ChangeValueCommand.Execute(10);
            var updated = (EffectDTO)((EffectDTO)model.GetDTO().Effects.Single(x => x.ParamName == "Red")).Clone();
            updated.Value = 30;

            model.UpdateEffect(updated);

            Assert.Equal(30, red.Value);
        }

        /// <summary>
        /// The HSL filter shows its sliders in the catalogue's hue, saturation and luminance tabs
        /// only, and the panel command of each part shows its tab.
        /// </summary>
        [Fact]
        public void TheHslPartsShowTheirTabs()
        {
            var core = new CoreDocument();
            var mediators = new DAMCommandMediatorContainer();
            CommandMediatorContainer.Instance.RegisterMediatorContainer<ICommonCommandMediatorContainer>(mediators);
            var tabs = Assert.IsType<HSLTabGroupViewModel>(CreateModel(core, FilterType.HSL).GetFilterItems().Single());
            Assert.Equal(new[] { "Hue", "Saturation", "Luminance" }, tabs.Tabs.Cast<TabViewModel>().Select(x => x.Caption));
            Assert.All(tabs.Tabs.Cast<TabViewModel>(), tab => Assert.IsType<SliderViewModel>(tab.Items.Single()));

            mediators.PanelsVisibilityCommands.HSLSetLuminanceVisible.Execute();

            Assert.Equal("Luminance", Assert.IsType<TabViewModel>(tabs.SelectedTab).Caption);
        }

        /// <summary>
        /// The sky replacement's picker, its original sky picked: the title names it and its menu
        /// entry is ticked.
        /// </summary>
        [Fact]
        public void TheOriginalSkyPickedIsNamedAndTicked()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var sky = CreateModel(core, FilterType.SkyReplacementAdjustmentLayer).GetFilterItems().OfType<SkyTexturesViewModel>().Single();
            var original = sky.MenuItems.Single(x => x.Command == sky.LoadOriginalSkyCommand);

            sky.LoadOriginalSkyCommand.Execute(original);

            Assert.Equal(original.Name, sky.Title);
            Assert.True(original.IsChecked);
        }

        private static FilterModel CreateModel(CoreDocument core, FilterType filterType)
        {
            var dispatcher = core.Container.Resolve<IDispatcher>();
            return new FiltersFactory(core.RenderManager, dispatcher).CreateFilterModel(FilterCatalog.CreateFresh(core, filterType),
                new FiltersGroupModel(), core.Document, new EffectsFactory(dispatcher));
        }
    }
}
