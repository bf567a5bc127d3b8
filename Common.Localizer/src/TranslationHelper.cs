/*
 * Reads and writes the language choice and the translation files under one folder. The available
 * cultures are English plus one for each .xml file in the Translations subfolder. LoadCulture
 * returns the saved culture only when it is among them, and null otherwise. LoadTranslations turns
 * one culture's file into a dictionary keyed by the English text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Common.Localizer
{
    /// <summary>
    /// The translation files and the chosen language in one folder: Language.txt holds the
    /// culture name, Translations\&lt;culture&gt;.xml holds &lt;text key="English"&gt;translation&lt;/text&gt;
    /// entries. English needs no file.
    /// </summary>
    public class TranslationHelper
    {
        private const string LanguageFileName = "Language.txt";
        private const string TranslationsFolderName = "Translations";
        /// <summary>
        /// English is listed first whether or not a file exists for it.
        /// </summary>
        private static readonly CultureInfo DefaultCulture = CultureInfo.GetCultureInfo("en");

        private readonly string _folder;

        public TranslationHelper(string folder)
        {
            _folder = folder;
        }

        public CultureInfo LoadCulture()
        {
            var path = Path.Combine(_folder, LanguageFileName);
            if (!File.Exists(path))
            {
                // Null tells the caller that no choice has been saved yet, so it can fall back to
                // the system language.
                return null;
            }

            // Trimming drops a trailing newline. A saved name whose translation file has gone
            // yields null.
            var name = File.ReadAllText(path).Trim();
            return GetCultureInfos().FirstOrDefault(culture => culture.Name == name);
        }

        public void SaveCulture(CultureInfo culture)
        {
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, LanguageFileName), culture.Name);
        }

        public IEnumerable<CultureInfo> GetCultureInfos()
        {
            var folder = Path.Combine(_folder, TranslationsFolderName);
            // A file whose name is not a culture name makes GetCultureInfo throw
            // CultureNotFoundException.
            var translated = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.xml").Select(file => CultureInfo.GetCultureInfo(Path.GetFileNameWithoutExtension(file)))
                : Enumerable.Empty<CultureInfo>();

            // ToList reads the folder once, at the time of the call.
            return new[] { DefaultCulture }.Concat(translated).ToList();
        }

        public IDictionary<string, string> LoadTranslations(CultureInfo culture)
        {
            var path = Path.Combine(_folder, TranslationsFolderName, culture.Name + ".xml");
            if (!File.Exists(path))
            {
                // With no file the dictionary is empty, so every text stays in English.
                return new Dictionary<string, string>();
            }

            // Entries that share a key are grouped, and the first one's text wins.
            return XDocument.Load(path).Root.Elements("text")
                .GroupBy(element => (string)element.Attribute("key"))
                .ToDictionary(group => group.Key, group => group.First().Value);
        }
    }
}
