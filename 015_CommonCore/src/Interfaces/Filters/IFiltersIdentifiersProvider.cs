using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Which filters each panel tab shows.
    /// </summary>
    public interface IFiltersIdentifiersProvider
    {
        List<FilterType> GetFilterIdentifiers(FilterGroupType groupType);
    }
}
