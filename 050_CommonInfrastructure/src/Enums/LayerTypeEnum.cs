namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors LayerTypeEnum.h
    /// </summary>
    public enum LayerTypeEnum
    {
        /// <summary>
        /// Implicit values 0 and 1 must match the header.
        /// </summary>
        Image,
        Adjustment
    }
}
