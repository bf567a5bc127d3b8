namespace Common.Infrastructure.Enums.FlipRotate
{
    /// <summary>
    /// Describes the flip direction.
    /// <para>Mirrors FlipDirection.h</para>
    /// </summary>
    public enum FlipDirection
    {
        /// <summary>
        /// Represents up-bottom flipping.
        /// <para>Mirrors FLIP_VERTICAL</para>
        /// </summary>
        Vertical,

        /// <summary>
        /// Represents right-left flipping.
        /// <para>Mirrors FLIP_HORIZONTAL</para>
        /// </summary>
        Horizontal
    }
}
