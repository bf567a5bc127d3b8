namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors NodeTypeEnum.h
    /// </summary>
    public enum NodeTypeEnum
    {
        /// <summary>
        /// Mirrors NodeTypeBase
        /// </summary>
        BaseNode,

        /// <summary>
        /// Mirrors NodeTypeRefFolder
        /// </summary>
        RefFolder,

        /// <summary>
        /// Mirrors NodeTypeCollection
        /// </summary>
        Collection,

        /// <summary>
        /// Mirrors NodeTypeSmartFilter
        /// </summary>
        SmartFilter,

        /// <summary>
        /// Mirrors NodeTypeRecentlyAdded
        /// </summary>
        RecentlyAdded,

        /// <summary>
        /// Mirrors NodeTypeCalendar
        /// </summary>
        Calendar,

        /// <summary>
        /// Mirrors NodeTypeShortcut
        /// </summary>
        Shortcut,

        /// <summary>
        /// Mirrors NodeTypeOnThisDay
        /// </summary>
        OnThisDay,

        /// <summary>
        /// Mirrors NodeTypeLostEdits
        /// </summary>
        LostEdits,

        /// <summary>
        /// Mirrors NodeTypeSingleImageEdits
        /// </summary>
        SingleImageEdits,

        /// <summary>
        /// Mirrors NodeTypeRecentlyEdited
        /// </summary>
        RecentlyEdited
    }
}
