namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Gets an image's preview from the caches or makes it; no member of it is called yet.
    /// </summary>
    public interface IPreviewGetter
    {
    }
}
