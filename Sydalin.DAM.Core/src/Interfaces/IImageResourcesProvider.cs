namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The image resources of the catalog side; no member of it is called yet.
    /// </summary>
    public interface IImageResourcesProvider
    {
    }
}
