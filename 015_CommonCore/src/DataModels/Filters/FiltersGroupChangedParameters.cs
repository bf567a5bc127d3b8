/*
 * Carries a layer ID, its changed filter group and an optional filter to scroll to; all three are
 * fixed at construction.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class FiltersGroupChangedParameters
	{
		public uint LayerID { get; private set; }
		public IFiltersGroupDTO FiltersGroup { get; private set; }
		public IFilterDTO ScrollToFilter { get; private set; }

		/// <summary>
		/// scrollToFilter defaults to null when no scroll target is given.
		/// </summary>
		public FiltersGroupChangedParameters(uint layerID, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter = null)
		{
			LayerID = layerID;
			FiltersGroup = filtersGroup;
			ScrollToFilter = scrollToFilter;
		}
	}
}
