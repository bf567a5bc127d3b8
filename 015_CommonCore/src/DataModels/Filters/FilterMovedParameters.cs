/*
 * Carries the layer ID, the moved filter's ID and the ID of the filter it was moved over.
 */
namespace Common.Core.DataModels.Filters
{
	public class FilterMovedParameters
	{
		public uint LayerID { get; set; }
		public uint MovedFilterID { get; set; }
		public uint MovedOverFilterID { get; set; }

		public FilterMovedParameters(uint layerID, uint movedFilterID, uint movedOverFilterID)
		{
			LayerID = layerID;
			MovedFilterID = movedFilterID;
			MovedOverFilterID = movedOverFilterID;
		}
	}
}
