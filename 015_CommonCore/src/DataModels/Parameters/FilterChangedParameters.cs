/*
 * Carries a layer and a filter of it that changed.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
	public class FilterChangedParameters
	{
		public ILayer Layer { get; set; }
		public IFilterDTO Filter { get; set; }

		public FilterChangedParameters(ILayer layer, IFilterDTO filter)
		{
			this.Layer = layer;
			Filter = filter;
		}
	}
}
