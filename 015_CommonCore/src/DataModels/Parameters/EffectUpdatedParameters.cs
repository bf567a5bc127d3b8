/*
 * Carries the layer ID, the filter ID and the effect object that was updated in that filter.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
	public class EffectUpdatedParameters
	{
		public uint LayerID { get; set; }
		public uint FilterID { get; set; }
		public IEffectDTO Effect { get; set; }

		public EffectUpdatedParameters(uint layerID, uint filterID, IEffectDTO effect)
		{
			LayerID = layerID;
			FilterID = filterID;
			Effect = effect;
		}
	}
}
