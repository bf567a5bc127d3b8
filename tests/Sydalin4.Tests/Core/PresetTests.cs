using System.IO;
using System.Linq;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class PresetTests
    {
        [Fact]
        public void LookIsSavedAndReadBackWithItsFilters()
        {
            var core = new CoreDocument();
            var document = core.Document;
            core.LayersManager.AddFilter(document, document.CurrentLayer.ID, FilterType.BrightnessContrast);
            var storage = core.Container.Resolve<IPresetsStorage>();

            var saved = storage.AddNewPreset("Warm {evening}", document.CurrentLayer.FiltersGroup.Clone(), 0.8);

            Assert.NotNull(saved);
            Assert.True(File.Exists(saved.PresetFilePath));
            var read = storage.GetPresetFromFile(saved.PresetFilePath, saved.Name, 2);
            Assert.Equal(saved.Uuid, read.Uuid);
            Assert.Equal(FilterType.BrightnessContrast, read.Filters.Single().FilterType);
            Assert.Equal(saved.Filters.Single().BlendMode.ToString(), read.Filters.Single().BlendMode.ToString());
        }
    }
}
