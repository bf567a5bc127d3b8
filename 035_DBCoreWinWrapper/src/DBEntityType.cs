namespace DBCoreWinWrapper
{
    /// <summary>
    /// The kinds of catalog entities; DBEntityConverter maps them to the native ones.
    /// </summary>
    public enum DBEntityType
    {
        NoType,
        Image,
        Path,
        RefFolder,
        Resource,
        Filter,
        Tag,
        SmartFilter,
        UserImgAttrib,
        ExivImgAttrib,
        ImgHistoryState,
        RefFolderAttrib,
        FilterAttrib,
        SmartFilterAttrib,
        EntityFavoriteAlias,
        Volume,
        Preview
    }
}
