/*
 * Carries the layer ID and the ID of the filter that was removed.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class FilterRemovedParameters
	{
		public uint LayerID { get; set; }
		public uint FilterID { get; set; }

		public FilterRemovedParameters(uint layerID, uint filterID)
		{
			LayerID = layerID;
			FilterID = filterID;
		}
	}
}
