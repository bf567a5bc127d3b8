namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors OptionalDataTypes.h
    /// </summary>
    public enum OptionalDataTypes
    {
        /// <summary>
        /// Mirrors TYPE_NONE
        /// </summary>
        None,

        /// <summary>
        /// Mirrors TYPE_ARRAY_REAL
        /// </summary>
        ArrayReal,

        /// <summary>
        /// Mirrors TYPE_IMAGE
        /// </summary>
        Image,

        /// <summary>
        /// Mirrors TYPE_ARRAY_PARAMETER
        /// </summary>
        ArrayParameter,

        /// <summary>
        /// Mirrors TYPE_STRING
        /// </summary>
        String,

        /// <summary>
        /// Mirrors TYPE_NAMED_STRING
        /// </summary>
        NamedString
    }
}
