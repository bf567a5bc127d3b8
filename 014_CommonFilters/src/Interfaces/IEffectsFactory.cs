/*
 * Builds an effect model from an effect DTO, its image document and the owning filter model.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Filters.Interfaces
{
    public interface IEffectsFactory
    {
        IEffectModel CreateEffect(IEffectDTO effect, IImageDocument document, IFilterModel parent);
    }
}
