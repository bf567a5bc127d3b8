namespace DBCoreWinWrapper
{
    /// <summary>
    /// The columns of an image's user attributes.
    /// </summary>
    public enum UserAttributeColumnNameEnum
    {
        Rating,
        Color,
        Trash,
        Marker,
        TrashedDate,
        Lost
    }
}
