namespace Common.Infrastructure.Enums.FlipRotate
{
    /// <summary>
    /// Describes the rotation direction.
    /// <para>Mirrors RotateDirection.h</para>
    /// </summary>
    public enum RotateDirection
    {
        /// <summary>
        /// Represents no rotation.
        /// <para>Mirrors ROTATE_NONE</para>
        /// </summary>
        None,

        /// <summary>
        /// Represents clockwise rotation.
        /// <para>Mirrors ROTATE_CLOCKWISE</para>
        /// </summary>
        Clockwise,

        /// <summary>
        /// Represents counter-clockwise rotation.
        /// <para>Mirrors ROTATE_COUNTERCLOCKWISE</para>
        /// </summary>
        CounterClockwise
    }
}
