/*
 * Enables the Color effect only while RemovalMethod is 2 and disables it at 0 or 1. The rule runs
 * once in the constructor and again on each RemovalMethod change.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Sydalin.Filters.Models;

namespace Sydalin4.Filters.Models.Filters
{
    public class RemoveColorCastModel : FilterModel
    {
        public EffectModel RemovalMethod => GetEffect("RemovalMethod");

        public EffectModel Color => GetEffect("Color");

        public RemoveColorCastModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory) 
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            RemovalMethod.ValueChanged += OnValueChanged;
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            // Values are compared within 0.00001. Any other value, for example 1.5, leaves Color's
            // enabled state as it was.
            if (DoubleExtensions.IsCloseTo(RemovalMethod.Value, 0, 0.00001) || 
                DoubleExtensions.IsCloseTo(RemovalMethod.Value, 1, 0.00001))
            {
                Color.RaiseIsEnabledChanged(false);
            }

            if (DoubleExtensions.IsCloseTo(RemovalMethod.Value, 2, 0.00001))
            {
                Color.RaiseIsEnabledChanged(true);
            }
        }
    }
}
