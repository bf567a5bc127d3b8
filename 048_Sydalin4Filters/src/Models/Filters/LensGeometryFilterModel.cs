/*
 * Lens geometry filter that hides its menu and disables masking. When the current layer is not
 * raw, it also drops the auto lens correction and chromatic aberration toggles. It builds grid
 * sliders for every slider except the two vignette sliders, which keep the base slider.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Sydalin.Filters.Models;
using Sydalin4.Filters.ViewModels.Sliders;
using Sydalin4.Filters.ViewModels.Buttons;

namespace Sydalin4.Filters.Models.Filters
{
	public class LensGeometryFilterModel : FilterModel 
	{
		private ToggleButtonViewModel _button;

		public LensGeometryFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
			: base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}

		public override bool IsMenuVisible => false;
		public override bool IsMaskingEnabled => false;

		/// <summary>
		/// The base condition always applies; a non-raw layer adds the two parameter exclusions.
		/// </summary>
		protected override bool CheckCondition(IEffectModel effectModel)
		{
			if (!IsCurrentLayerRaw())
			{
				return GetNotRawCondition(effectModel);
			}
			return base.CheckCondition(effectModel);
		}

		private bool GetNotRawCondition(IEffectModel effectModel)
		{
			return base.CheckCondition(effectModel) && effectModel.ParamName != "AutoLensCorrectionOn" && effectModel.ParamName != "ChromaticAberrationOn";
		}

		private bool IsVignette(ISliderEffectModel sliderModel)
		{
			// Exact, case-sensitive names select the sliders that keep the base view model.
			return sliderModel.ParamName == "Vignette" || sliderModel.ParamName == "Vignette Midpoint";
		}

		protected override Sydalin.Filters.ViewModels.BaseEffects.SliderViewModel CreateSliderViewModel(ISliderEffectModel slider)
		{
			if (IsVignette(slider))
			{
				return base.CreateSliderViewModel(slider);
			}

			return new GridSliderViewModel(slider);
		}
    }
}
