/*
 * Slider effect that shows its value with two decimal places, for example 0.5 is shown as "0.50".
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Sydalin.Filters.Models.Effects;

namespace Sydalin4.Filters.Models.Effects
{
	public class ToneEffectModel : SliderModel
	{
		/// <summary>
		/// Composite-format pattern that the slider applies to its numeric value.
		/// </summary>
		private const string DefaultValueFormat = "{0:0.00}";

		public ToneEffectModel(IFilterModel filter, IEffectDTO effect)
			: base(filter, effect)
		{

		}

		public override string ValueFormatString => DefaultValueFormat;
	}
}
