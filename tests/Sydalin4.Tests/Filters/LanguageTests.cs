using System.IO;
using System.Linq;
using Common.Localizer;
using Common.UserControls.Controls.Culture.ViewModels;
using Xunit;

namespace Sydalin4.Tests.Filters
{
    public class LanguageTests
    {
        /// <summary>
        /// The language window lists the languages that have translations; OK keeps the chosen
        /// one for the next start and closes the window.
        /// </summary>
        [Fact]
        public void TheChosenLanguageIsKeptForTheNextStart()
        {
            var folder = Path.Combine(TestEnvironment.AppDataFolder, "languages");
            Directory.CreateDirectory(Path.Combine(folder, "Translations"));
            File.WriteAllText(Path.Combine(folder, "Translations", "de.xml"), "<texts />");
            var translations = new TranslationHelper(folder);
            Translator.InitTranslateConverter(translations, new ResourceHelper());
            var closed = false;
            var viewModel = new SelectLanguageWindowViewModel(() => closed = true);
            Assert.Equal(new[] { "en", "de" }, viewModel.Cultures.Select(x => x.Name));

            viewModel.SelectedCulture = viewModel.Cultures.Last();
            viewModel.OkCommand.Execute(null);

            Assert.True(closed);
            Assert.Equal("de", translations.LoadCulture().Name);
        }
    }
}
