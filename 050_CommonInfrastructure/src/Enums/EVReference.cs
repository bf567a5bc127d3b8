namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Class EVReference.
    /// </summary>
    public enum EVReference
    {
        /// <summary>
        /// The lowest e v
        /// </summary>
        LowestEV,
        /// <summary>
        /// The medium e v
        /// </summary>
        MediumEV,
        /// <summary>
        /// The highest e v
        /// </summary>
        HighestEV
    }
}
