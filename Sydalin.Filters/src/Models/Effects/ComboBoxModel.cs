using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Sydalin.Filters.Models.Effects
{
    /// <summary>
    /// An effect of a filter that picks one of its named choices.
    /// </summary>
    public class ComboBoxModel : EffectModel
    {
        public ComboBoxModel(IFilterModel parent, IEffectDTO effect)
            : base(parent, effect)
        {
        }
    }
}
