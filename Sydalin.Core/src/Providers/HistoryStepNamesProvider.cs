/*
 * Builds localised history step names for deleting one filter or all the filters of a layer: a
 * translated format template with the filter or layer name put in its placeholder.
 */
using Common.Core.Interfaces.History;
using Common.Localizer.Helpers;

namespace Sydalin.Core.Providers
{
    /// <summary>
    /// The names of the history steps that remove filters.
    /// </summary>
    public class HistoryStepNamesProvider : IHistoryStepNamesProvider
    {
        public string GetDeleteFilterText(string filterName)
        {
            return string.Format(TranslatorExtension.Translate("Delete {0}"), filterName);
        }

        public string DeleteAllFiltersText(string layerName)
        {
            return string.Format(TranslatorExtension.Translate("Delete all filters of {0}"), layerName);
        }
    }
}
