namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The previews the gallery and the single image view show; no member of it is called yet.
    /// </summary>
    public interface IPreviewManager
    {
    }
}
