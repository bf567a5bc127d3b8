using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Sydalin.Filters.Models.Effects
{
    /// <summary>
    /// A slider of a filter.
    /// </summary>
    public class SliderModel : EffectModel
    {
        public SliderModel(IFilterModel parent, IEffectDTO effect)
            : base(parent, effect)
        {
        }
    }
}
