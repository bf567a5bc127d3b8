/*
 * Carries the added layer and the ID of the layer it follows.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
	public class LayerAddedParameters
	{
		public ILayer Layer { get; set; }
		public uint AfterLayerID { get; set; }

		public LayerAddedParameters(ILayer layer, uint afterLayerID)
		{
			this.Layer = layer;
			AfterLayerID = afterLayerID;
		}
	}
}
