/*
 * Carries the ID of the moved layer and of the layer it moved over.
 */
namespace Common.Core.DataModels.Parameters
{
	public class LayerMovedParameters
	{
		public uint MovedLayerID { get; set; }
		public uint MovedOverLayerID { get; set; }

		public LayerMovedParameters(uint movedLayerID, uint movedOverLayerID)
		{
			MovedLayerID = movedLayerID;
			MovedOverLayerID = movedOverLayerID;
		}
	}
}
