namespace Common.Core.DTO
{
    public class NormalizedEffectDTO : EffectDTO
    {
    }
}
