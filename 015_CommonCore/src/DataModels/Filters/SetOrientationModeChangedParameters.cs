/*
 * Carries the layer and the filter for a change of the set-orientation mode.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
	public class SetOrientationModeChangedParameters
	{

		public ILayer Layer { get; set; }
		public IFilterDTO Filter { get; set; }

		public SetOrientationModeChangedParameters(ILayer layer, IFilterDTO filter)
		{
			this.Layer = layer;
			Filter = filter;
		}
	}
}
