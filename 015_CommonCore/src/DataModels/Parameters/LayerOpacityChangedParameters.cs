/*
 * Carries a layer and its new opacity value.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
	public class LayerOpacityChangedParameters
	{
		public ILayer Layer { get; set; }
		public double Opacity { get; set; }

		public LayerOpacityChangedParameters(ILayer layer, double opacity)
		{
			this.Layer = layer;
			Opacity = opacity;
		}
	}
}
