/*
 * Filter model whose item list starts with a "Set Orientation" paint button and then continues
 * with the items the base FilterModel builds for this filter's effects.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using Sydalin4.Filters.ViewModels.Buttons;
using System.Collections.Generic;

namespace Sydalin4.Filters.Models.Filters
{
	internal class AdjustableGradientFilterModel : FilterModel
	{
		public AdjustableGradientFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}

		public override List<ObservableItem> GetFilterItems()
		{
			// The orientation button is placed first, so it appears above every base item.
			var items = new List<ObservableItem>
			{
				new AdjustableGradientButtonViewModel(this)
			};
			// The base items keep their own order after the button.
			items.AddRange(base.GetFilterItems());

			return items;
		}
	}
}
