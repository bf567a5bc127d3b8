/*
 * Carries the layer ID and the filter object that was updated on that layer.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class FilterUpdatedParameters
	{
		public uint LayerID { get; set; }
		public IFilterDTO Filter { get; set; }

		public FilterUpdatedParameters(uint layerID, IFilterDTO filter)
		{
			LayerID = layerID;
			Filter = filter;
		}
	}
}
