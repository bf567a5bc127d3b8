/*
 * Carries the layer and the filter for a change of the sun light rays filter.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class SunLightRaysFilterChangedParameters
	{
		public ILayer Layer { get; set; }
		public IFilterDTO Filter { get; set; }

		public SunLightRaysFilterChangedParameters(ILayer layer, IFilterDTO filter)
		{
			this.Layer = layer;
			Filter = filter;
		}
	}
}
