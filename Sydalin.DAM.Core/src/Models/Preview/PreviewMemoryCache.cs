using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Models.Preview
{
    /// <summary>
    /// The previews of images kept in memory; no member of it is called yet.
    /// </summary>
    public class PreviewMemoryCache : IPreviewMemoryCache
    {
    }
}
