namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors ViewModesEnum.h
    /// </summary>
    public enum ViewModesEnum
    {
        /// <summary>
        /// Mirrors Gallery
        /// </summary>
        Gallery,

        /// <summary>
        /// Mirrors SingleImage
        /// </summary>
        SingleImage
    }
}
