using Common.Core.Interfaces.Filters;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Web.Interfaces;
using Sydalin.Core.Providers;
using Sydalin4.RightPanel.Filters;
using Sydalin4.Tests.Core;
using Unity;

namespace Sydalin4.Tests.Filters
{
    /// <summary>
    /// The filters of the catalogue that ships with the program, as the panel's tabs make them.
    /// </summary>
    public static class FilterCatalog
    {
        public const string ExposureParam = "Exposure";

        /// <summary>
        /// The program's editor document (SydalinImageDocument) gives its documents a filters
        /// service; the core fixture's preview document has none, so it gets the same one here.
        /// </summary>
        public static void AddFiltersService(CoreDocument core)
        {
            var document = core.Document;
            document.FiltersService = new FiltersService(document.HistoryService, core.LayersManager,
                core.Container.Resolve<IAnalyticsHelper>(), new HistoryStepNamesProvider());
        }

        /// <summary>
        /// A filter of the panel as the tab's factory makes it: the catalogue's, not on the layer.
        /// </summary>
        public static IFilterDTO CreateFresh(CoreDocument core, FilterType filterType)
        {
            return new FiltersDTOFactory(new FiltersIdentifiersProvider(), core.Container.Resolve<IFiltersInfo>()).CreateFilter(core.Document.CurrentLayer, filterType);
        }
    }
}
