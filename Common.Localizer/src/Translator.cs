using System.Collections.Generic;
using System.Globalization;
using Common.Infrastructure.Logics;

namespace Common.Localizer
{
    /// <summary>
    /// Translates the program's English texts into the chosen language. Until it is initialized,
    /// and for texts a translation file does not hold, the English text is kept; "<AppName>" in a
    /// text becomes the program's name.
    /// </summary>
    public class Translator
    {
        private static readonly Translator _instance = new Translator();

        private TranslationHelper _translationHelper;
        private ResourceHelper _resourceHelper;
        private CultureInfo _currentCulture = CultureInfo.GetCultureInfo("en");
        private IDictionary<string, string> _translations = new Dictionary<string, string>();

        public static Translator Instance => _instance;

        public static void InitTranslateConverter(TranslationHelper translationHelper, ResourceHelper resourceHelper)
        {
            _instance._translationHelper = translationHelper;
            _instance._resourceHelper = resourceHelper;
            _instance._currentCulture = translationHelper.LoadCulture() ?? resourceHelper.GetSystemCulture(translationHelper.GetCultureInfos());
            _instance._translations = translationHelper.LoadTranslations(_instance._currentCulture);
            resourceHelper.ApplyCulture(_instance._currentCulture);
        }

        public string Translate(string text)
        {
            if (text == null)
            {
                return null;
            }

            string translated = _translations.TryGetValue(text, out var translation) ? translation : text;
            // The texts name the program "<AppName>" ("About <AppName>").
            string appName = ApplicationHelper.Instance?.AppInfo.AppName;
            return appName == null ? translated : translated.Replace("<AppName>", appName);
        }

        public CultureInfo GetCurrentCulture() => _currentCulture;

        public IEnumerable<CultureInfo> GetCultureInfos()
        {
            return _translationHelper?.GetCultureInfos() ?? new[] { _currentCulture };
        }

        /// <summary>
        /// Keeps the choice for the next start; the texts already shown stay as they are.
        /// </summary>
        public void SaveCulture(CultureInfo culture)
        {
            _translationHelper?.SaveCulture(culture);
        }
    }
}
