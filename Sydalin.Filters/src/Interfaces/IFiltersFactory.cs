using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Sydalin.Filters.Models;

namespace Sydalin.Filters.Interfaces
{
    /// <summary>
    /// Makes the panel view of a filter: its model (the kind the filter's type needs), view model
    /// and view.
    /// </summary>
    public interface IFiltersFactory
    {
        IFilterView CreateFilterView(IFilterDTO filter, FiltersGroupModel filtersGroup, IImageDocument document, IEffectsFactory effectsFactory);
    }
}
