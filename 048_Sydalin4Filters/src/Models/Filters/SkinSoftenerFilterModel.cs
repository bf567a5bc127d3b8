/*
 * Filter model that shows the base filter items in reverse order.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using System.Collections.Generic;

namespace Sydalin4.Filters.Models.Filters
{
	internal class SkinSoftenerFilterModel : FilterModel
	{
		public SkinSoftenerFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}
		
		public override List<ObservableItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			// The base list is reversed in place, so the last base-generated item appears first.
			items.Reverse();
			return items;
		}
	}
}
