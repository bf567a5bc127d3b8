namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// The effect parameters consts
    /// </summary>
    public static class EffectParametersConsts
    {
        /// <summary>
        /// The default minimum value
        /// </summary>
        public const float DefaultMinimumValue = -100;
        /// <summary>
        /// The default maximum value
        /// </summary>
        public const float DefaultMaximumValue = 100;

    }
}
