/*
 * Carries the layer and the filter for a dodge and burn layer filter change.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class DodgeBurnLayerFilterChangedParameters
	{

		public ILayer Layer { get; set; }
		public IFilterDTO Filter { get; set; }

		public DodgeBurnLayerFilterChangedParameters(ILayer layer, IFilterDTO filter)
		{
			this.Layer = layer;
			Filter = filter;
		}
	}
}
