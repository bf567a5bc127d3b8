namespace Sydalin.DAM.Core.Enums
{
    /// <summary>
    /// The sizes a catalog image's preview is read at, smallest first, so a larger preview
    /// compares greater. DBSmall is the small preview the catalog keeps on disk.
    /// </summary>
    public enum PreviewSizeEnum
    {
        Min,
        DBSmall,
        Max
    }
}
