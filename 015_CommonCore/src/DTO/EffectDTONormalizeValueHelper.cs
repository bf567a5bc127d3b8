namespace Common.Core.DTO
{
    /// <summary>
    /// A normalized value is the distance of the value from the image's default, so the same
    /// shift applies on an image with another default.
    /// </summary>
    public static class EffectDTONormalizeValueHelper
    {
        public static double NormalizeValue(NormalizedEffectDTO effect)
        {
            return NormalizeValue(effect, effect.Default);
        }

        public static double NormalizeValue(NormalizedEffectDTO effect, double defaultValue)
        {
            return effect.Value - defaultValue;
        }

        public static double DenormalizeValue(NormalizedEffectDTO effect, double defaultValue)
        {
            return effect.NormalizedValue + defaultValue;
        }
    }
}
