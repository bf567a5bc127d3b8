using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Sydalin.Filters.Models.Effects
{
    /// <summary>
    /// An on/off effect of a filter shown as a check box.
    /// </summary>
    public class CheckBoxModel : EffectModel
    {
        public CheckBoxModel(IFilterModel parent, IEffectDTO effect)
            : base(parent, effect)
        {
        }
    }
}
