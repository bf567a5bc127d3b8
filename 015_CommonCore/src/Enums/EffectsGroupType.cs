namespace Common.Core.Enums
{
    public enum EffectsGroupType
    {
        /// <summary>
        /// Effects shown under the group's header.
        /// </summary>
        Effects,

        /// <summary>
        /// A tab of effects (basic, or advanced when IsAdvanced).
        /// </summary>
        Groups,

        /// <summary>
        /// Effects shown under the group's header in the advanced settings.
        /// </summary>
        AdvGroups,

        /// <summary>
        /// Effects that another control shows; they get no control of their own.
        /// </summary>
        Virtual
    }
}
