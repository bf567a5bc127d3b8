namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Describes the constants of completeness of filters in HDR
    /// </summary>
    public enum PriorityEnum
    {
        /// <summary>
        /// Lower numbers mean higher priority; the gaps leave room for values in between.
        /// </summary>
        HighestPriority = 100,
        HighPriority = 200,
        NormalPriority = 300,
        LowPriority = 500,
        LowestPriority = 900
    }
}
