/*
 * Dodge-and-burn filter whose controls are a paint button and an overall-amount slider built over
 * an opacity model. The brush target is a sub-filter two levels down, and the filter counts as
 * changed only once that target has a mask. After every FilterUpdated event, the opacity model is
 * refreshed from the current document.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Sydalin.Filters.Models;
using Sydalin.Filters.Models.Effects;
using Sydalin.Filters.ViewModels.BaseEffects;
using System.Collections.Generic;
using System.Linq;
using Sydalin4.Filters.ViewModels.Buttons;

namespace Sydalin4.Filters.Models.Filters
{
    internal class DodgeBurnFilterModel : FilterModel
    {
        private readonly OpacityModel _opacityModel;
        private readonly SliderViewModel _amount;

        public override bool IsMaskingEnabled => false;

        public DodgeBurnFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _opacityModel = new OpacityModel(this, "Overall Amount");
            // The slider is built over _opacityModel, so the refresh in OnFilterUpdate works on
            // the model behind it.
            _amount = new SliderViewModel(_opacityModel);

            FilterUpdated += OnFilterUpdate;
        }

        public override IFilterDTO GetBrushFilter()
        {
            // Finds the overlay-layer sub-filter, then its black-layer sub-filter; it returns null
            // if either level is missing.
            return GetDTO().SubFilters?.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnOverlayLayer)
                   ?.SubFilters?.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnBlackLayer);
        }

        /// <summary>
        /// Replaces the base items entirely rather than extending them.
        /// </summary>
        public override List<ObservableItem> GetFilterItems()
        {

            return new List<ObservableItem>
            {
                new PaintDodgeBurnButtonViewModel(this),
                _amount
            };
        }

        /// <summary>
        /// Ignores effect values; only the presence of a brush mask counts.
        /// </summary>
        protected override bool IsFilterChanged()
        {
            return IsMaskExist();
        }

        private void OnFilterUpdate()
        {
            _opacityModel.UpdateModel(null, _document);
        }

        private bool IsMaskExist()
        {
            return GetBrushFilter()?.Mask != null;
        }
    }
}
