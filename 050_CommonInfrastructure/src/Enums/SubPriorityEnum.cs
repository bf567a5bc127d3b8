namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Describes the constants of completeness of filters in HDR
    /// </summary>
    public enum SubPriorityEnum
    {
        /// <summary>
        /// Values run in steps of 200, interleaving with PriorityEnum.
        /// </summary>
        HighPriority = 200,
        NormalPriority = 400,
        LowPriority = 600
    }
}
