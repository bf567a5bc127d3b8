using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Common.Localizer
{
    /// <summary>
    /// Sets the culture the program's threads format and look up resources with.
    /// </summary>
    public class ResourceHelper
    {
        /// <summary>
        /// The system's language where a translation of it is at hand, else the first one.
        /// </summary>
        public CultureInfo GetSystemCulture(IEnumerable<CultureInfo> cultures)
        {
            var system = CultureInfo.InstalledUICulture;
            var list = cultures.ToList();

            return list.FirstOrDefault(culture => culture.Name == system.Name)
                   ?? list.FirstOrDefault(culture => culture.TwoLetterISOLanguageName == system.TwoLetterISOLanguageName)
                   ?? list.First();
        }

        public void ApplyCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
