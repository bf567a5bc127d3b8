namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors InternalFileTypeEnum.h
    /// </summary>
    public enum InternalFileTypeEnum
    {
        /// <summary>
        /// Only member, value 0.
        /// </summary>
        MAUPACK
    }
}
