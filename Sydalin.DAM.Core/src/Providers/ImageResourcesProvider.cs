using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// The image resources of the catalog side; no member of it is called yet.
    /// </summary>
    public class ImageResourcesProvider : IImageResourcesProvider
    {
    }
}
