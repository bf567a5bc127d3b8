/*
 * Carries the layer and the filter for a change of the place-center mode.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class PlaceCenterModeChangedParameters
	{

		public ILayer Layer { get; set; }
		public IFilterDTO Filter { get; set; }

		public PlaceCenterModeChangedParameters(ILayer layer, IFilterDTO filter)
		{
			this.Layer = layer;
			Filter = filter;
		}
	}
}
