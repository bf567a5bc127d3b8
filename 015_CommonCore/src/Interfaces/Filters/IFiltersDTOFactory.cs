using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Makes the descriptions of the filters a panel tab shows, for a layer, from the filter
    /// catalogue.
    /// </summary>
    public interface IFiltersDTOFactory
    {
        List<IFilterDTO> CreateFilters(FilterGroupType type, ILayer layer);

        IFilterDTO CreateFilter(ILayer layer, FilterType filterType);
    }
}
