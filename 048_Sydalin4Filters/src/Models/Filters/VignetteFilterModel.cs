/*
 * Vignette filter that puts a place-center control ahead of the base items and passes it the
 * layout-change callback received at construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using System;
using System.Collections.Generic;
using Sydalin4.Filters.Models.Effects;

namespace Sydalin4.Filters.Models.Filters
{
	public class VignetteFilterModel : FilterModel
	{
		/// <summary>
		/// Stored unchanged; this class never invokes it and only hands it to each new
		/// PlaceCenterViewModel.
		/// </summary>
		private readonly Action<ILayout> _layoutChanged;

		public VignetteFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory, Action<ILayout> layoutChanged)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_layoutChanged = layoutChanged;
		}

		public override List<ObservableItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			// A new view model on each call, placed before the base items.
			items.Insert(0, new PlaceCenterViewModel(this, _layoutChanged));
			return items;
		}
	}
}
