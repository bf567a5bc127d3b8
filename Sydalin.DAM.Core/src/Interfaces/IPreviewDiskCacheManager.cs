namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The previews of images kept on disk beside the catalog; no member of it is called yet.
    /// </summary>
    public interface IPreviewDiskCacheManager
    {
    }
}
