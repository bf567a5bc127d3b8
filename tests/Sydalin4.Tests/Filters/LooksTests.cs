using System.Linq;
using System.Threading;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Models.Presets;
using Common.Core.Processing.Presets;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.PresetsList.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class LooksTests
    {
        /// <summary>
        /// What the looks list asks of the looks service (the list itself makes a file dialog at
        /// start, which Mono's WinForms cannot without a display): the layer's edit is saved as a
        /// user look under the new-look dialog's name and listed; chosen from its item, it is
        /// applied to a layer without the edit with its history step and set to 57 %; deleted, it
        /// is gone from the user's looks.
        /// </summary>
        [Fact]
        public void ALookIsCreatedAppliedAtAStrengthAndDeleted()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var token = CancellationToken.None;
            var filter = document.FiltersService.AddFilter(document, FilterType.Exposure, "Exposure");
            document.FiltersService.SetEffectParameter(document, filter.Name, filter.NameOriginal, filter.Effects.Single(), 2);
            var presets = CreatePresetsService(core);
            var name = "Bright " + System.Guid.NewGuid().ToString("N");

            var look = presets.SavePreset(document, name, false);

            Assert.True(presets.IsUserPresetExist(name));
            Assert.Contains(presets.GetGroupPreset((int)GroupPresets.User), x => x.Uuid == look.Uuid);
            Assert.Equal(FilterType.Exposure, look.Filters.Single().FilterType);

            document.FiltersService.DeleteFilter(document, filter, token);
            var item = new PresetItemModel(presets, look);
            presets.SetPreset(document, core.LayersManager, item.DTO.Clone(), document.HistoryService, "Look Bright: Activated");

            var applied = document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.Exposure);
            Assert.Equal(2, applied.Effects.Single().Value);
            Assert.Equal("Look Bright: Activated", ((HistoryStepInfo)document.HistoryService.GetHistoryList().First()).StepName);
            item.SetAmount(57);
            document.LayersService.SetCurrentFiltersAmount(document, item.DTO.Amount, token);
            Assert.Equal(0.57, document.CurrentLayer.FiltersAmount, 6);

            presets.DeletePreset(look);
            Assert.False(presets.IsUserPresetExist(name));
            Assert.DoesNotContain(presets.GetGroupPreset((int)GroupPresets.User), x => x.Uuid == look.Uuid);
        }

        /// <summary>
        /// The looks services as the program's container registers them (023's injection models).
        /// </summary>
        private static IPresetsService CreatePresetsService(CoreDocument core)
        {
            var container = core.Container.CreateChildContainer();
            container.RegisterSingleton<ITaskManager, TaskManager>(new Unity.Injection.InjectionConstructor());
            container.RegisterSingleton<IPresetProcessingModel, PresetProcessingModel>();
            container.RegisterSingleton<IPresetsManager, PresetsManager>();
            container.RegisterSingleton<IPresetsService, PresetsService>();
            return container.Resolve<IPresetsService>();
        }
    }
}
