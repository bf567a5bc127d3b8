using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using FiltersGroupModel = Sydalin.Filters.Models.FiltersGroupModel;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.Filters.Factories;
using Sydalin4.Filters.Models.Filters;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class FilterSliderTests
    {
        /// <summary>
        /// A filter of the panel that the layer does not have yet: moving its slider adds it to the
        /// layer and sets the value there, with a history step each.
        /// </summary>
        [Fact]
        public void MovingASliderAddsTheFilterToTheLayerAndSetsItsValue()
        {
            var core = new CoreDocument();
            FilterCatalog.EnsureExposure(core);
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var info = core.Container.Resolve<IFiltersInfo>().GetAdjustmentLayerInfo(FilterType.Exposure);
            // A filter of the panel as the tab's factory makes it: the catalogue's, not on the layer.
            var fresh = new FilterDTO(info.FilterType, info.Name, info.NameOriginal, info.Order, info.EffectsGroups, 0, 0, false, document.CurrentLayer.ID);
            fresh.Effects.AddRange(info.GetEffects(document.CurrentLayer.LayerType).Select(x => new NormalizedEffectDTO((EffectDTO)x.Clone())));
            var model = new FilterModel(new FiltersGroupModel(), fresh, document, core.RenderManager,
                new EffectsFactory(core.Container.Resolve<IDispatcher>()));
            var slider = model.GetFilterItems().OfType<SliderViewModel>().Single();
            var steps = document.HistoryService.GetHistoryList().Count();

            slider.ChangeValueCommand.Execute(1.5);

            var filter = document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.Exposure);
            Assert.Same(filter, model.GetDTO());
            Assert.Equal(1.5, filter.Effects.Single(x => x.ParamName == FilterCatalog.ExposureParam).Value);
            Assert.Equal(1.5, slider.Value);
            Assert.Equal(steps + 2, document.HistoryService.GetHistoryList().Count());
        }
    }
}
