/*
 * Filter model that lays out split toning as an amount slider, then Highlights and Shadows groups,
 * each combining a hue and a saturation effect, and finally a balance slider. A single separator
 * instance divides these sections.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.Filters.ViewModels;
using Sydalin4.Filters.ViewModels.Sliders;
using System.Collections.Generic;
using Sydalin.Filters.Models;

namespace Sydalin4.Filters.Models.Filters
{
	internal class SplitToningFilterModel : FilterModel
	{
		/// <summary>
		/// One instance is placed three times in the list, so every gap shares the same view model.
		/// </summary>
		private readonly FilterSeparatorViewModel _separator;

		public SplitToningFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_separator = new FilterSeparatorViewModel();
		}

		public override List<ObservableItem> GetFilterItems()
		{
			return new List<ObservableItem>()
			{
				new SliderViewModel(GetEffect("Amount")),
				_separator, CreateGroup("Highlights"),
				_separator, CreateGroup("Shadows"),
				_separator, CreateBalanceSlider()
			};
		}

		private BalanceSliderViewModel CreateBalanceSlider()
		{
			var effectName = "Balance";

			// The "Shadows" and "Highlights" strings label the two ends of the slider.
			return new BalanceSliderViewModel(GetEffect(effectName), effectName, "Shadows", "Highlights");
		}

		private SplitToningGroupEffectViewModel CreateGroup(string name)
		{
			// Effect names are built from the group name, for example "Highlights" gives
			// "HighlightsHue" and "HighlightsSaturation".
			var hue = GetEffect(name + "Hue");
			var saturation = GetEffect(name + "Saturation");

			return new SplitToningGroupEffectViewModel(name, hue, saturation);
		}
	}
}
