/*
 * Carries a layer and the blend mode it now uses.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.DataModels.Parameters
{
	public class LayerBlendModeChangedParameters
	{
		public ILayer Layer { get; set; }
		public MiplBlendMode BlendMode { get; set; }

		public LayerBlendModeChangedParameters(ILayer layer, MiplBlendMode blendMode)
		{
			this.Layer = layer;
			BlendMode = blendMode;
		}
	}
}
