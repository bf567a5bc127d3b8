using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Sydalin.Filters.Models.Effects
{
    /// <summary>
    /// An on/off effect of a filter shown as a toggle button.
    /// </summary>
    public class ToggleButtonModel : EffectModel
    {
        public ToggleButtonModel(IFilterModel parent, IEffectDTO effect)
            : base(parent, effect)
        {
        }
    }
}
