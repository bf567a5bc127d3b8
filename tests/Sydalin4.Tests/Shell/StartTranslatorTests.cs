/*
 * Writes a language file naming "fr" and a French translation file into a test folder, starts the
 * translator from that folder, and checks the culture, translated keys, fallback and <AppName>
 * filling. The finally block restarts the translator from a folder that is never created and
 * clears the default UI culture.
 */
using System.Globalization;
using System.IO;
using Common.Localizer;
using Common.Localizer.Helpers;
using Xunit;

namespace Sydalin4.Tests.Shell
{
    public class StartTranslatorTests
    {
        /// <summary>
        /// The start's translator (ApplicationBase.InitTranslator) takes the language chosen last
        /// and its translation file from the app settings folder.
        /// </summary>
        [Fact]
        public void TheChosenLanguageIsLoadedAtStart()
        {
            // The program's name comes from the app info the start sets first.
            TestEnvironment.EnsureInitialized();
            string folder = Path.Combine(TestEnvironment.AppDataFolder, "translations");
            Directory.CreateDirectory(Path.Combine(folder, "Translations"));
            File.WriteAllText(Path.Combine(folder, "Language.txt"), "fr");
            // Keys and texts are XML, so the key "About <AppName>" is written with &lt; and &gt;.
            File.WriteAllText(Path.Combine(folder, "Translations", "fr.xml"),
                "<texts><text key=\"Trash\">Corbeille</text><text key=\"All Photos\">Toutes les photos</text>" +
                "<text key=\"About &lt;AppName&gt;\">À propos de &lt;AppName&gt;</text></texts>");
            try
            {
                Translator.InitTranslateConverter(new TranslationHelper(folder), new ResourceHelper());

                Assert.Equal("fr", Translator.Instance.GetCurrentCulture().Name);
                Assert.Equal("Corbeille", "Trash".Translate());
                Assert.Equal("Toutes les photos", "All Photos".Translate());
                // No entry for "Gallery", so the key comes back as given.
                Assert.Equal("Gallery", "Gallery".Translate());
                Assert.Equal("À propos de Sydalin4", "About <AppName>".Translate());
                // Also untranslated, yet <AppName> is still filled in, so the filling does not
                // depend on a translation being found.
                Assert.Equal("Sydalin4 is in Trial Mode", "<AppName> is in Trial Mode".Translate());
            }
            finally
            {
                // The other tests read English texts.
                Translator.InitTranslateConverter(new TranslationHelper(Path.Combine(TestEnvironment.AppDataFolder, "no-translations")), new ResourceHelper());
                // Cleared so threads started later do not take a culture left from the French
                // start.
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }
    }
}
