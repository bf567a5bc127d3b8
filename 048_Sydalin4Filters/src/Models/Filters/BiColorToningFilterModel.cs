/*
 * Filter model for two-colour toning that exposes each of its effects, such as hue, saturation and
 * lightness for the top and bottom colours, the enable flags and the preset, as named properties.
 * Its item list replaces the base list with just an amount control and a single combined toning
 * view model. That view model receives this model and the layout callback.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.MVVM;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using Sydalin4.Filters.ViewModels;
using System.Collections.Generic;

namespace Sydalin4.Filters.Models.Filters
{
	public class BiColorToningFilterModel : FilterModel
	{
		/// <summary>
		/// Layout callback given to each new BiColorToningViewModel.
		/// </summary>
		private Action<ILayout> _layoutChanged;

		public BiColorToningFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, Action<ILayout> layoutChanged)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_layoutChanged = layoutChanged;
		}

		public override List<ObservableItem> GetFilterItems()
		{
			// Only these two items are shown; the other effects are edited through
			// BiColorToningViewModel using the properties below.
			return new List<ObservableItem>
			{
				CreateItem(Amount),
				new BiColorToningViewModel(this, _layoutChanged)
			};
		}

		/// <summary>
		/// Each property looks the effect up by name on every access instead of caching it.
		/// </summary>
		public EffectModel Amount => GetEffect("Amount");
		public EffectModel HueTop => GetEffect("HueTop");
		public EffectModel SaturationTop => GetEffect("SaturationTop");
		public EffectModel LightnessTop => GetEffect("LightnessTop");
		public EffectModel HueBottom => GetEffect("HueBottom");
		public EffectModel SaturationBottom => GetEffect("SaturationBottom");
		public EffectModel LightnessBottom => GetEffect("LightnessBottom");
		public EffectModel TopColorEnabled => GetEffect("TopColorEnabled");
		public EffectModel BottomColorEnabled => GetEffect("BottomColorEnabled");
		public EffectModel Preset => GetEffect("Preset");
	}
}
