using System.Linq;
using System.Threading;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Managers;
using Common.Core.Models.Presets;
using Common.Core.Processing.Presets;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.PresetsList.Models;
using Sydalin4.Tests.Core;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class LooksTests
    {
        /// <summary>
        /// A look (made from the layer's filters as a user look is; storing it writes a file through
        /// code that needs WPF) is applied from its list item to a layer with only its hidden initial
        /// filter, with its history step, and its strength is set through the item.
        /// </summary>
        [Fact]
        public void ALookIsAppliedToTheLayerAndItsStrengthSet()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var token = CancellationToken.None;
            var filter = document.FiltersService.AddFilter(document, FilterType.Exposure, "Exposure");
            document.FiltersService.SetEffectParameter(document, filter.Name, filter.NameOriginal, filter.Effects.Single(), 2);
            var look = core.LayersManager.CloneFiltersGroupForNewPreset(document, document.CurrentLayer.ID);
            look.Name = "Bright";
            look.Uuid = "bright";
            var presets = CreatePresetsService(core);
            document.FiltersService.DeleteFilter(document, filter, token);
            Assert.Equal(FilterType.DEVELOP, Assert.Single(document.CurrentLayer.FiltersGroup.Filters).FilterType);

            var item = new PresetItemModel(presets, look);
            presets.SetPreset(document, core.LayersManager, item.DTO.Clone(), document.HistoryService, "Look Bright: Activated");

            var applied = document.CurrentLayer.FiltersGroup.Filters.Single(x => x.FilterType == FilterType.Exposure);
            Assert.Equal(2, applied.Effects.Single().Value);
            Assert.Equal("Look Bright: Activated", ((HistoryStepInfo)document.HistoryService.GetHistoryList().First()).StepName);

            item.SetAmount(57);
            document.LayersService.SetCurrentFiltersAmount(document, item.DTO.Amount, token);
            Assert.Equal(0.57, document.CurrentLayer.FiltersAmount, 6);
        }

        /// <summary>
        /// A user look is made from the layer's filters as the new-look dialog asks (its name and
        /// whether to keep the camera profile), stored, and listed among the user's looks.
        /// </summary>
        [Fact]
        public void AUserLookIsCreatedFromTheLayerAndListed()
        {
            var core = new CoreDocument();
            FilterCatalog.AddFiltersService(core);
            var document = core.Document;
            var filter = document.FiltersService.AddFilter(document, FilterType.Exposure, "Exposure");
            document.FiltersService.SetEffectParameter(document, filter.Name, filter.NameOriginal, filter.Effects.Single(), 2);
            var presets = CreatePresetsService(core);
            var name = "Bright " + System.Guid.NewGuid().ToString("N");

            var look = presets.SavePreset(document, name, false);

            Assert.True(presets.IsUserPresetExist(name));
            Assert.Contains(presets.GetGroupPreset((int)GroupPresets.User), x => x.Uuid == look.Uuid);
            Assert.Equal(FilterType.Exposure, look.Filters.Single().FilterType);
        }

        /// <summary>
        /// The looks services as the program's container registers them (023's injection models).
        /// </summary>
        private static IPresetsService CreatePresetsService(CoreDocument core)
        {
            var container = core.Container.CreateChildContainer();
            container.RegisterSingleton<ITaskManager, TaskManager>(new Unity.Injection.InjectionConstructor());
            container.RegisterType<INumberGeneratorService, NumberGeneratorService>();
            container.RegisterSingleton<IGroupPresetNamesCollection, SydalinGroupPresetNamesCollection>();
            container.RegisterSingleton<IPresetSerializer, PresetSerializer>();
            container.RegisterSingleton<IPresetLoader, PresetLoader>();
            container.RegisterSingleton<IPresetDeserializer, PresetDeserializer>();
            container.RegisterInstance<IRuntimeInfoProvider>(new ProgramRuntimeInfo());
            container.RegisterSingleton<IPresetProcessingModel, PresetProcessingModel>();
            container.RegisterSingleton<IPresetsStorage, PresetsStorage>();
            container.RegisterSingleton<IPresetsManager, PresetsManager>();
            container.RegisterSingleton<IPresetsService, PresetsService>();
            return container.Resolve<IPresetsService>();
        }

        /// <summary>
        /// The program runs as Sydalin4.exe of the application's version (under the test runner the
        /// entry assembly is the runner's); the looks it stores carry that version.
        /// </summary>
        private class ProgramRuntimeInfo : IRuntimeInfoProvider
        {
            public System.Version GetCurrentVersion() => ApplicationHelper.Instance.AppInfo.AppVersion;

            public string GetAssemblyName() => "Sydalin4";
        }
    }
}
