/*
 * A slider with a main caption and captions for its two ends, all translated once at construction;
 * slider behaviour comes from the base class.
 */
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin.Filters.Models;
using Common.Localizer.Helpers;

namespace Sydalin4.Filters.ViewModels.Sliders
{
	public class BalanceSliderViewModel : SliderViewModel
	{
		public string MainCaption { get; }
		public string LeftCaption { get; }
		public string RightCaption { get; }

		public BalanceSliderViewModel(EffectModel effect, string mainCaption, string leftCaption, string rightCaption)
			: base(effect)
		{
			MainCaption = mainCaption.Translate();
			LeftCaption = leftCaption.Translate();
			RightCaption = rightCaption.Translate();
		}
	}
}
