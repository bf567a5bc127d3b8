namespace Common.Infrastructure.Enums.FlipRotate
{
    /// <summary>
    /// Describes the rotation angle.
    /// <para>Mirrors RotationAngle.h</para>
    /// </summary>
    public enum RotationAngle
    {
        /// <summary>
        /// Represents no rotation.
        /// <para>Mirrors Rotate_0</para>
        /// </summary>
        Rotate0 = 0,

        /// <summary>
        /// Represents 90 degrees normal(clockwise) rotation.
        /// <para>Mirrors Rotate_90</para>
        /// </summary>
        Rotate90 = 1,

        /// <summary>
        /// Represents 180 degrees normal(clockwise) rotation.
        /// <para>Mirrors Rotate_180</para>
        /// </summary>
        Rotate180 = 2,

        /// <summary>
        /// Represents 270 degrees normal(clockwise) rotation.
        /// <para>Mirrors Rotate_270</para>
        /// </summary>
        Rotate270 = 3,
    }
}
