/*
 * Builds DTOs only for filters already on the layer whose type is in the Deprecated group, and
 * ignores the requested group type.
 */
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Unity;

namespace Sydalin4.RightPanel.Filters
{
    public class ModifiedFiltersDTOFactory : FiltersDTOFactory
    {
        [InjectionConstructor]
        public ModifiedFiltersDTOFactory(IFiltersIdentifiersProvider identifiersProvider, IFiltersInfo filtersInfo) :
            base(identifiersProvider, filtersInfo)
        {
        }

        public override System.Collections.Generic.List<IFilterDTO> CreateFilters(FilterGroupType type, ILayer layer)
        {
            // A null layer yields an empty list instead of an exception.
            var toReturn = new System.Collections.Generic.List<IFilterDTO>();
            // ReSharper disable once InvertIf
            if (layer != null)
            {
                System.Collections.Generic.List<FilterType> legacyFilterIdentifiers =
                    IdentifiersProvider.GetFilterIdentifiers(FilterGroupType.Deprecated);
                // The output follows the layer's filter order, and a type that appears twice on
                // the layer produces two DTOs; Contains does a linear scan of the Deprecated list
                // for each filter.
                toReturn = layer.FiltersGroup.Filters.Where(y =>
                                    legacyFilterIdentifiers.Contains(y.FilterType))
                                .Select(x => x.FilterType)
                                .Select(filterType => CreateFiltersGroupDTO(filterType, layer))
                                .ToList();
            }

            return toReturn;
        }
    }
}
