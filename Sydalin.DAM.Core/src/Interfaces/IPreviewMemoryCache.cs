namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The previews of images kept in memory; no member of it is called yet.
    /// </summary>
    public interface IPreviewMemoryCache
    {
    }
}
