/*
 * Pairs a parent and a child effect as two sliders under one translated name, each slider wrapping
 * its own effect model.
 */
using Common.Localizer.Helpers;
using Common.MVVM;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;

namespace Sydalin4.Filters.ViewModels
{
	public class SplitToningGroupEffectViewModel : ObservableItem
	{
		public string Name { get; }
		public SliderViewModel ChildEffect { get; }
		public SliderViewModel ParentEffect { get; }

		public SplitToningGroupEffectViewModel(string name, EffectModel parentEffect, EffectModel childEffect)
		{
			Name = name.Translate();
			ParentEffect = new SliderViewModel(parentEffect);
			ChildEffect = new SliderViewModel(childEffect);
		}
	}
}
