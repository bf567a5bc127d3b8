/*
 * Filter model that shows its tabs in an HSL tab group; everything else comes from the base
 * FilterModel.
 */
using Sydalin4.Filters.ViewModels;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Sydalin.Filters.Models;

namespace Sydalin4.Filters.Models.Filters
{
	public class ColorFilterModel : FilterModel
	{
		public ColorFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}

		/// <summary>
		/// Hook that the base class calls with the built tabs, so only the container type changes.
		/// </summary>
		protected override TabGroupViewModel GetTabGroupViewModel(List<TabViewModel> tabViewModels)
		{
			return new HSLTabGroupViewModel(tabViewModels);
		}
	}
}
