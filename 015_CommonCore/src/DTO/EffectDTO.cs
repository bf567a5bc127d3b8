using Common.Core.Interfaces.Filters;

namespace Common.Core.DTO
{
    public class EffectDTO : IEffectDTO
    {
    }
}
