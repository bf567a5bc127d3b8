/*
 * Filter tab of the Deprecated group that shows only the legacy filters present on the layer.
 * InitFilters takes from the layer's group the filters whose types the identifiers provider lists
 * as deprecated and reports whether any were found. It then rebuilds the views from just those and
 * lets the base bind their DTOs. ChangeVisibility raises the event only on a real change, tracked
 * in _isVisible.
 */
using System.Linq;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Sydalin.Core.Containers;
using Sydalin.Filters.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;

namespace Sydalin4.RightPanel.ViewModels.Tabs
{
	public class ModifiedFiltersTabViewModel : FiltersTabViewModel
	{
		private readonly IFiltersIdentifiersProvider _filtersIdentifiersProvider;
		private bool _isVisible = false;

		public ModifiedFiltersTabViewModel(
			SydalinContainer container,
			IFiltersDTOFactory filtersDTOFactory,
			IFiltersFactory filtersFactory,
			IEffectsFactory effectsFactory,
			IFiltersIdentifiersProvider filtersIdentifiersProvider)
			: base(container, filtersDTOFactory, filtersFactory, effectsFactory, FilterGroupType.Deprecated)
		{
			_filtersIdentifiersProvider = filtersIdentifiersProvider;
		}

		protected override void InitFilters(IFiltersGroupDTO filtersGroup, ILayer currentLayer)
		{
			var legacyFilterIdentifiers = _filtersIdentifiersProvider.GetFilterIdentifiers(FilterGroupType.Deprecated);
			// filtersGroup must not be null here, unlike in the base InitFilters.
			var filters = filtersGroup.Filters.Where(x => legacyFilterIdentifiers.Contains(x.FilterType)).ToList();

		    ChangeVisibility(filters.Any());
            ReinitFilters(filters, currentLayer);
		    base.InitFilters(filtersGroup, currentLayer);
        }

        protected override void ChangeVisibility(bool isVisible)
        {
            // Two layers in a row with legacy filters raise the event once with true; moving to a
            // layer without them then raises false once.
            if (_isVisible != isVisible)
            {
                base.ChangeVisibility(isVisible);
                _isVisible = isVisible;
            }
        }
    }
}
